/*
 * Holds the pending and running start parameters of a pipeline and reports each finished start to
 * the owning PipelineWorkLinkedList. Parameters enter a wait queue through AddParameter or
 * AddParameterRange, and Initialize and StartWork are empty virtual hooks. OneWorkCallback expects
 * to be the completion callback of a BeginInvoke on _workStartDelegate. It removes the parameter
 * from the running list, collects the result and hands it to SuccessStart or ExceptionStart on the
 * thread pool. Every field is read and written under SyncRoot, and once disposed the object
 * ignores new parameters and reports itself complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 抽象流水线后台开始参数 T:任务开始返回值类型 TParameter:任务开始输入类型
    /// </summary>
    /// <typeparam name="T">T:任务开始返回值类型 TParameter:任务开始输入类型</typeparam>
    /// <typeparam name="TParameter">任务开始输入类型</typeparam>
    internal abstract class AbstractPipelineBackgroundWorkerStartParameter<T, TParameter> : IDisposable
    {
        #region 成员
        /// <summary>
        /// Set only by Dispose. Members that use the queue, list or delegate check it under
        /// SyncRoot before touching them, since Dispose nulls them.
        /// </summary>
        protected bool _isDisposed;
        protected int _limit;
        /// <summary>
        /// Parameters not yet started. IsComplete counts these together with _workList.
        /// </summary>
        protected LycanQueue<TParameter> _waitQueue;
        /// <summary>
        /// Parameters already started whose callback has not yet removed them.
        /// </summary>
        protected List<TParameter> _workList;
        /// <summary>
        /// Takes the worker and one parameter and returns the start result that OneWorkCallback
        /// forwards to SuccessStart.
        /// </summary>
        protected Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> _workStartDelegate; 
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数 初始化流水线后台开始参数
        /// </summary>
        /// <param name="limit">工作限制量</param>
        /// <param name="workStartDelegate">开始任务委托</param>
        protected AbstractPipelineBackgroundWorkerStartParameter
            (
                PipelineWorkLinkedList<T, TParameter> popelineWorkLinkedList,
                int limit,
                Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> workStartDelegate
            )
        {
            // Limit must be at least 1. PipelineWorkLinkedListItem.CanAddWaitQueueCount also uses
            // it as the cap when an item's own limit is 0.
            if (limit < 1)
                throw new ArgumentOutOfRangeException("limit", "流水线初始化开始任务限制必须大于等于1。");
            if (workStartDelegate == null)
                throw new ArgumentNullException("workStartDelegate", "流水线初始化开始任务委托不能为空。");
            _isDisposed = false;
            _limit = limit;
            _waitQueue = new LycanQueue<TParameter>(limit);
            _workStartDelegate = workStartDelegate;
            _workList = new List<TParameter>();
            SyncRoot = new object();
            PopelineWorkLinkedList = popelineWorkLinkedList;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 限制工作数
        /// </summary>
        public int Limit
        {
            get
            {
                lock (SyncRoot)
                {
                    return _limit;
                }
            }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public virtual bool IsComplete
        {
            get
            {
                lock (SyncRoot)
                {
                    if (_isDisposed)
                        return true;
                    // Example: 2 waiting and 1 running make 3, so false. It is true only when both
                    // are empty.
                    return _waitQueue.Length + _workList.Count == 0;
                }
            }
        }

        /// <summary>
        /// 是否已被释放
        /// </summary>
        public virtual int IsDisposed
        {
            get
            {
                lock (SyncRoot)
                {
                    // Reported as 1 or 0 rather than as a bool.
                    return _isDisposed ? 1 : 0;
                }
            }
        }

        #region private object _syncRoot;

        private object _syncRoot;

        public object SyncRoot
        {
            get
            {

                return _syncRoot;
            }
            private set
            {

                _syncRoot = value;
            }
        }
        #endregion

        #region private PipelineWorkLinkedList<T, TParameter> _popelineWorkLinkedList

        private PipelineWorkLinkedList<T, TParameter> _popelineWorkLinkedList;
        /// <summary>
        /// 流水线工作链表的引用
        /// </summary>
        public PipelineWorkLinkedList<T, TParameter> PopelineWorkLinkedList
        {
            get
            {
                return _popelineWorkLinkedList;
            }
            private set
            {
                _popelineWorkLinkedList = value;
            }
        }
        #endregion 

        #endregion 

        #region 公有函数
        /// <summary>
        /// 添加开始任务参数
        /// </summary>
        /// <param name="parameter">开始任务参数</param>
        public virtual void AddParameter(TParameter parameter)
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;
                _waitQueue.Push(parameter);
            }
        }
        /// <summary>
        /// 批量添加开始任务参数
        /// </summary>
        /// <param name="parameters">开始任务参数集合</param>
        public virtual void AddParameterRange(IEnumerable<TParameter> parameters)
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;
                // The whole batch is pushed under one lock, so no other thread's parameters are
                // interleaved within it. A null sequence throws here.
                foreach (TParameter item in parameters)
                {
                    _waitQueue.Push(item);
                }
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            lock (SyncRoot)
            {
                // Repeated calls return here, so disposing twice has no further effect.
                if (_isDisposed)
                    return;
                _isDisposed = true;
                PopelineWorkLinkedList = null;
                _waitQueue.Clear();
                _waitQueue = null;
                _workStartDelegate = null;
                _workList.Clear();
                _workList = null;
                _limit = 0;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Initialize()
        { }

        /// <summary>
        /// 开始工作
        /// </summary>
        public virtual void StartWork()
        { }

        /// <summary>
        /// 本次工作完成后，工作回调
        /// </summary>
        /// <param name="ar"></param>
        protected virtual void OneWorkCallback(IAsyncResult ar)
        {
            // AsyncState must be the parameter, and ar must come from BeginInvoke on
            // _workStartDelegate; otherwise the cast or EndInvoke below throws.
            TParameter parameter = (TParameter)ar.AsyncState;
            T result;
            lock (SyncRoot)
            {
                // After Dispose the fields are null, so late callbacks return without reporting
                // anything.
                if (_isDisposed)
                    return;
                // List.Remove removes only the first equal entry, so a parameter started twice
                // stays listed once until its second callback.
                if (_workList.Contains(parameter))
                    _workList.Remove(parameter);
                try
                {
                    // EndInvoke rethrows any exception from the start delegate, and the catch
                    // routes it to ExceptionStart together with the parameter that caused it.
                    result = _workStartDelegate.EndInvoke(ar);
                    // Begun on the thread pool, so this callback, which still holds SyncRoot, does
                    // not wait for the linked list's handling.
                    new Action<AbstractPipelineBackgroundWorkerStartParameter<T, TParameter>, T>
                        (PopelineWorkLinkedList.SuccessStart).BeginInvoke(this, result, null, null);
                }
                catch (Exception e)
                {
                    new Action<AbstractPipelineBackgroundWorkerStartParameter<T, TParameter>, TParameter, Exception>
                        (PopelineWorkLinkedList.ExceptionStart).BeginInvoke(this, parameter, e, null, null);
                }
            }
        } 
        #endregion
    }
}
