/*
 * Runs one stage of the pipeline. Work items arrive as AbstractPipelineExceptionDelegateArgs, wait
 * in a queue and are started on the thread pool through _workDelegate, with at most _limit running
 * at once, or with no cap when _limit is 0. AddWork and AddWorkRange enqueue items and then call
 * StartWorkByLimit, which fills the free slots. Each finished item comes back through
 * OneWorkCallback, which reports success or failure to the owning PipelineWorkLinkedList, raises
 * OneWorkComplete and starts the next waiting items. Queue and list state is guarded by SyncRoot,
 * and after Dispose, adding, starting and callbacks return without doing work.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 流水线工作链表节点 T:任务开始返回值类型 TParameter:任务开始输入类型
    /// </summary>
    /// <typeparam name="T">任务开始返回值类型 TParameter:任务开始输入类型</typeparam>
    /// <typeparam name="TParameter">任务开始输入类型</typeparam>
    internal class PipelineWorkLinkedListItem<T, TParameter> : IDisposable
    {
        #region 成员
        /// <summary>
        /// 事件 一个任务完成
        /// </summary>
        public event EventHandler OneWorkComplete;

        private bool _isDisposed;
        /// <summary>
        /// A value of 0 means no cap: StartWorkByLimit then starts everything that is waiting.
        /// </summary>
        private int _limit;
        private PipelineWorkDelegate<T, TParameter> _workDelegate;
        private LycanQueue<AbstractPipelineExceptionDelegateArgs<T>> _waitQueue;
        /// <summary>
        /// Items whose delegate has been begun and whose callback has not yet removed them.
        /// </summary>
        private List<AbstractPipelineExceptionDelegateArgs<T>> _workList;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数 初始化流水线工作链表节点
        /// </summary>
        /// <param name="limit">工作任务量限制</param>
        /// <param name="workDelegate">工作任务委托</param>
        public PipelineWorkLinkedListItem(PipelineWorkLinkedList<T, TParameter> popelineWorkLinkedList,
            int limit, PipelineWorkDelegate<T, TParameter> workDelegate)
        {

            PopelineWorkLinkedList = popelineWorkLinkedList;
            _isDisposed = false;
            _limit = limit;
            _workDelegate = workDelegate;
            _waitQueue = new LycanQueue<AbstractPipelineExceptionDelegateArgs<T>>();
            _workList = new List<AbstractPipelineExceptionDelegateArgs<T>>(limit);
            SyncRoot = new object();
        }
        #endregion

        #region 公有函数

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        { }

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
        /// 可再向等待队列中加入的工作数
        /// </summary>
        public int CanAddWaitQueueCount
        {
            get
            {
                lock (SyncRoot)
                {
                    if (_isDisposed)
                        return 0;
                    // Example: a limit of 5 with 7 waiting gives -2, which is clamped to 0. With
                    // limit 0, the start parameter's Limit is the cap instead, so a Limit of 4
                    // with 1 waiting gives 3.
                    int canAdd = _limit != 0 ?
                        _limit - _waitQueue.Length :
                        this.PopelineWorkLinkedList.AbstractPipelineBackgroundWorkerStartParameter.Limit - _waitQueue.Length;
                    return canAdd >= 0 ? canAdd : 0;
                }
            }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsComplete
        {
            get
            {
                lock (SyncRoot)
                {
                    return _waitQueue.Length + _workList.Count == 0;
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

        /// <summary>
        /// 是否已被释放
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isDisposed;
                }
            }
        }

        #region private PipelineWorkLinkedList<T, TParameter> _popelineWorkLinkedList;

        private PipelineWorkLinkedList<T, TParameter> _popelineWorkLinkedList;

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

        /// <summary>
        /// 添加工作
        /// </summary>
        /// <param name="args">开始任务委托返回值,开始任务输入值</param>
        public void AddWork(AbstractPipelineExceptionDelegateArgs<T> args)
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;
                _waitQueue.Push(args);
            }

            // Called after the lock is released. StartWorkByLimit takes the lock again itself.
            StartWorkByLimit();
        }

        /// <summary>
        /// 批量添加工作
        /// </summary>
        /// <param name="argsCollection">开始任务委托返回值,开始任务输入值集合</param>
        public void AddWorkRange(IEnumerable<AbstractPipelineExceptionDelegateArgs<T>> argsCollection)
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;
                foreach (var item in argsCollection)
                {
                    _waitQueue.Push(item);
                }
            }

            StartWorkByLimit();
        }

        /// <summary>
        /// 开始工作 根据限制
        /// </summary>
        public void StartWorkByLimitBeginInvoke()
        {
            // Queues StartWorkByLimit on a thread-pool thread, so the caller does not block on
            // SyncRoot.
            new Action(StartWorkByLimit).BeginInvoke(null, null);
        }

        /// <summary>
        /// 开始工作 根据限制
        /// </summary>
        private void StartWorkByLimit()
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;
                // Returns when nothing is waiting, or when every slot is taken; the slot check
                // applies only when a limit is set.
                if ((_limit != 0 && _workList.Count >= _limit)
                    || _waitQueue.Length == 0)
                    return;
                // Example: limit 3 with 1 running and 5 waiting gives min(3 − 1, 5) = 2 starts.
                // Limit 0 with 4 waiting starts all 4.
                int limitCount = _limit == 0 ? _waitQueue.Length :
                    _limit - _workList.Count >= _waitQueue.Length ? _waitQueue.Length :
                    _limit - _workList.Count;
                for (int i = 0; i < limitCount; i++)
                {
                    AbstractPipelineExceptionDelegateArgs<T> userState = _waitQueue.Pull();
                    // The args object is both the delegate's input and the async state, which is
                    // how OneWorkCallback learns which item finished.
                    _workDelegate.BeginInvoke
                        (
                            PopelineWorkLinkedList.PipelineBackgroundWorker,
                            userState,
                            OneWorkCallback,
                            userState
                        );
                    // Added while still under the lock. Even if the callback runs first, it blocks
                    // on SyncRoot until this Add completes and then removes the entry.
                    _workList.Add(userState);
                }
            }

        }

        /// <summary>
        /// 本次工作完成后，工作回调
        /// </summary>
        /// <param name="ar"></param>
        private void OneWorkCallback(IAsyncResult ar)
        {
            AbstractPipelineExceptionDelegateArgs<T> parameter =
                (AbstractPipelineExceptionDelegateArgs<T>)ar.AsyncState;
            lock (SyncRoot)
            {
                // Items still running at Dispose end here, without being reported and without
                // raising OneWorkComplete.
                if (_isDisposed)
                    return;
                if (_workList.Contains(parameter))
                    _workList.Remove(parameter);
                try
                {
                    // Rethrows any exception from the work delegate, so the catch reports it
                    // through ExceptionWork.
                    _workDelegate.EndInvoke(ar);
                    new Action<PipelineWorkLinkedListItem<T, TParameter>, AbstractPipelineExceptionDelegateArgs<T>>
                        (PopelineWorkLinkedList.SuccessWork).BeginInvoke(this, parameter, null, null);
                }
                catch (Exception e)
                {
                    new Action<PipelineWorkLinkedListItem<T, TParameter>,
                        AbstractPipelineExceptionDelegateArgs<T>, Exception>
                        (PopelineWorkLinkedList.ExceptionWork).BeginInvoke(this, parameter, e, null, null);
                }
            }
            // OneWorkComplete is raised with BeginInvoke, which takes a single handler, so each
            // attached handler is begun on its own. The event is read once, as Dispose may detach
            // its handler on another thread meanwhile.
            EventHandler oneWorkComplete = OneWorkComplete;
            if (oneWorkComplete != null)
                foreach (EventHandler handler in oneWorkComplete.GetInvocationList())
                    handler.BeginInvoke(this, EventArgs.Empty, null, null);
            // Refills the slot this item freed from the wait queue, which keeps the stage draining
            // without further AddWork calls.
            StartWorkByLimit();
        }
        #endregion

        #region 公有函数 IDisposable<PipelineWorkLinkedListItem<T,TParameter>> 成员

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            lock (SyncRoot)
            {
                // Stops further starts and reports. Work already begun keeps running, but its
                // callback returns early.
                _isDisposed = true;
                _limit = 0;
                _waitQueue.Clear();
                _waitQueue = null;
                _workList.Clear();
                _workList = null;
                _workDelegate = null;
                PopelineWorkLinkedList = null;
            }
        }

        #endregion
    }
}
