/*
 * Runs a staged background pipeline. A start delegate maps a TParameter to a task value of type T,
 * and an ordered chain of stage delegates, each paired with a concurrency limit, is built into a
 * PipelineWorkLinkedList. Configuration happens while the state is Initialization. Start checks
 * that the start delegate and the three callbacks are set, moves to Started and builds the list;
 * after that, configuration members throw and AddWork becomes legal. The internal Notification
 * methods hand results to the single registered callback asynchronously, SyncRoot guards the
 * shared fields, and Dispose disposes the list and clears the delegates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RenleRix.Common;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline {

    /// <summary>
    /// 流水线后台对象，根据给定的流元素完成运行操作，并完成异常处理
    /// </summary>
    /// <typeparam name="T">流水线任务标记类型</typeparam>
    public sealed class PipelineBackgroundWorker<T, TParameter> : IDisposable {

        /// <summary>
        /// Set only by Dispose. Both AddWork overloads read it under the lock and drop their input
        /// silently once it is true.
        /// </summary>
        private Boolean _isDisposed = false;

        /// <summary>
        /// 流水线处理任务链
        /// </summary>
        private List<KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>> _works;

        /// <summary>
        /// 开始初始化任务委托
        /// </summary>
        private KeyValueItem<int, Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T>> _startInitWork;

        /// <summary>
        /// 完成操作事件，完成流水线操作后回调此方法
        /// </summary>
        private PipelineWorkDelegate<T, TParameter> _completeCallback;

        /// <summary>
        /// 过程中异常事件，过程中发生错误回调此方法
        /// </summary>
        private PipelineWorkExceptionDelegate<T, TParameter> _exceptionDelegate;

        /// <summary>
        /// 开始初始化，启动流水线任务时向数据引擎写数据的错误提示事件
        /// </summary>
        private EventHandler<PipelineWorkStartInitExceptionEventArgs<TParameter>> _startInitExceptionEventHandler;

        /// <summary>
        /// 流水线操作用户标记
        /// </summary>
        public Object Tag { get;set; }

        /// <summary>
        /// 当任务队列全部执行成功后的回调方法
        /// </summary>
        public event PipelineWorkDelegate<T, TParameter> CompleteEvent {
            // Adding replaces the stored callback instead of combining delegates, so only the most
            // recent subscriber is kept. Start requires one to be present.
            add {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    this._completeCallback = value;
                }
            }
            remove {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    // Removal clears the callback only when the stored delegate is passed. Any
                    // other delegate is ignored without error.
                    if(this._completeCallback == value)
                        this._completeCallback = null;
                }
            }
        }

        /// <summary>
        /// 当任务队列执行过程中发生异常
        /// </summary>
        public event PipelineWorkExceptionDelegate<T, TParameter> ExceptionEvent {
            // Same single-subscriber rule as CompleteEvent: a new handler overwrites the previous
            // one.
            add {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    this._exceptionDelegate = value;
                }
            }
            remove {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    if(this._exceptionDelegate == value)
                        this._exceptionDelegate = null;
                }
            }
        }

        /// <summary>
        /// 开始初始化元素委托，初始化任务链生成后触发此方法
        /// </summary>
        public Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> StartWorkDelegate {
            get {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    return _startInitWork.Value;
                }
            }
            set {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    // Writes only the Value half of the shared pair. The Key half is the start
                    // concurrency limit, handled by StartInitWorkLimit.
                    _startInitWork.Value = value;
                }
            }
        }

        /// <summary>
        /// 开始初始化任务错误此事件回调
        /// </summary>
        public event EventHandler<PipelineWorkStartInitExceptionEventArgs<TParameter>> StartInitExceptionEvent {
            // No constructor parameter sets this handler, so it must be attached through this
            // event before Start, or Start throws.
            add {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改开始初始化任务错误回调委托。");

                    this._startInitExceptionEventHandler = value;
                }
            }
            remove {
                lock(SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改开始初始化任务错误回调委托。");

                    if(this._startInitExceptionEventHandler == value)
                        this._startInitExceptionEventHandler = null;
                }
            }
        }

        /// <summary>
        /// 获取或设置 开始初始化任务并发数量 默认为 1
        /// </summary>
        /// <value>大于0以上的整数值</value>
        public int StartInitWorkLimit {

            // Readable in any state, while the setter is rejected once Started.
            get {
                lock(this.SyncRoot) {
                    return _startInitWork.Key;
                }
            }
            set {
                lock(this.SyncRoot) {
                    if(this.PipelineWorkState == PipelineWorkState.Started)
                        throw new InvalidOperationException("当前流水线已经启动，无法再更改任务完成操作。");

                    // Zero or negative limits are rejected. For example, setting 0 throws
                    // ArgumentOutOfRangeException and leaves the previous limit (1 by default) in
                    // place.
                    if(value < 1)
                        throw new ArgumentOutOfRangeException("value", "开始线程控制不能小于1。（默认为1）");

                    if(this._startInitWork.Key != value)
                        this._startInitWork.Key = value;
                }
            }
        }

        /// <summary>
        /// 执行流水线
        /// </summary>
        internal PipelineWorkLinkedList<T, TParameter> PopelineWorkLinkedList { get; private set; }

        /// <summary>
        /// 同步锁定对象
        /// </summary>
        public Object SyncRoot{ get; private set; }

        /// <summary>
        /// 对象析构标识
        /// </summary>
        public Boolean IsDisposed {
            get {
                lock(SyncRoot) {
                    return _isDisposed;
                }
            }
        }

        /// <summary>
        /// 获取或设置 任务完成模式
        /// </summary>
        public PipelineWorkCompleteMode PipelineWorkCompleteMode { get;private set; }

        /// <summary>
        /// 流水线任务状态
        /// </summary>
        public PipelineWorkState PipelineWorkState { get; private set; }

        /// <summary>
        /// 构造流水线后台处理异步元素操作对象
        /// </summary>
        public PipelineBackgroundWorker()
            : this(PipelineWorkCompleteMode.DisorderBeginInvoke, 1, null,
                    null, null) {
        }

        /// <summary>
        /// 构造流水线后台处理异步元素操作对象
        /// </summary>
        /// <param name="pipelineWorkCompleteMode">任务完成模式</param>
        /// <param name="startInitLimit">开始初始化任务并发线程数量控制</param>
        /// <param name="startInitDelegate">开始初始化任务委托</param>
        /// <param name="completeCallback">流水线任务操作完成，通知触发事件</param>
        /// <param name="exceptionDelegate">流水线任务过程中错误异常信息触发事件</param>
        public PipelineBackgroundWorker(PipelineWorkCompleteMode pipelineWorkCompleteMode, int startInitLimit,
                                        Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> startInitDelegate,
                                        PipelineWorkDelegate<T, TParameter> completeCallback, PipelineWorkExceptionDelegate<T, TParameter> exceptionDelegate)
            : this(pipelineWorkCompleteMode, startInitLimit, startInitDelegate, completeCallback, exceptionDelegate,
                        new KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>[0]) {
        }

        /// <summary>
        /// 构造流水线后台处理异步元素操作对象
        /// </summary>
        /// <param name="pipelineWorkCompleteMode">任务完成模式</param>
        /// <param name="startInitLimit">开始初始化任务并发线程数量控制</param>
        /// <param name="startInitDelegate">开始初始化任务委托</param>
        /// <param name="completeCallback">流水线任务操作完成，通知触发事件</param>
        /// <param name="exceptionDelegate">流水线任务过程中错误异常信息触发事件</param>
        /// <param name="works">任务链</param>
        public PipelineBackgroundWorker(PipelineWorkCompleteMode pipelineWorkCompleteMode, int startInitLimit,
                                        Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> startInitDelegate,
                                        PipelineWorkDelegate<T, TParameter> completeCallback, PipelineWorkExceptionDelegate<T, TParameter> exceptionDelegate, 
                                        params KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>[] works) {

            if(startInitLimit < 1)
                throw new ArgumentOutOfRangeException("startInitLimit", "开始任务线程控制不能小于1。（默认为1）");

            // ToList copies the array into a new list, so AddWorkDelegate can append stages
            // without touching the caller's array. A null array yields an empty chain.
            this._works = works != null ? works.ToList() : new List<KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>>();

            this.Tag = null;
            SyncRoot = new object();
            this._completeCallback = completeCallback;
            this._exceptionDelegate = exceptionDelegate;
            this.PipelineWorkCompleteMode = pipelineWorkCompleteMode;

            // Every instance starts in Initialization, where AddWork throws until Start has run.
            this.PipelineWorkState = PipelineWorkState.Initialization;
            // The list is created here but only built from the stages later, when Start calls
            // Initialize.
            PopelineWorkLinkedList = new PipelineWorkLinkedList<T, TParameter>(this);
            // Key holds the start concurrency limit and Value the start delegate.
            // StartInitWorkLimit and StartWorkDelegate both read and write this one pair.
            _startInitWork = new KeyValueItem<int, Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T>>(startInitLimit, startInitDelegate);
        }


        /// <summary>
        /// 外部类型异常通知
        /// </summary>
        /// <remarks>
        ///         流水线某个工作节点发生异常回调
        /// </remarks>
        /// <param name="work">工作节点</param>
        /// <param name="args">流水线持有参数</param>
        internal void NotificationException(PipelineWorkLinkedListItem<T, TParameter> work, AbstractPipelineExceptionDelegateArgs<T> args) {
            // Read once, as Dispose may clear the field on another thread meanwhile.
            var exceptionDelegate = this._exceptionDelegate;
            if(exceptionDelegate != null) {
                // BeginInvoke queues the handler asynchronously, so the calling pipeline thread
                // does not wait for it to finish.
                exceptionDelegate.BeginInvoke(this, args, null, null);
            }
        }

        /// <summary>
        /// 外部类型完成通知
        /// </summary>
        /// <remarks>
        ///         流水线某个工作节点完成操作回调
        /// </remarks>
        /// <param name="work">工作节点</param>
        /// <param name="args">流水线持有参数</param>
        internal void NotificationSuccess(PipelineWorkLinkedListItem<T, TParameter> work, AbstractPipelineExceptionDelegateArgs<T> args) {
            // Copied into a local for the same reason as in NotificationException, so the null
            // check and the call see the same delegate.
            var completeCallback = this._completeCallback;
            if(completeCallback != null) {
                completeCallback.BeginInvoke(this, args, null, null);
            }
        }

        /// <summary>
        /// 外部类型开始元素初始化时息出现错误通知
        /// </summary>
        /// <param name="work">工作节点</param>
        /// <param name="parameter">选项参数</param>
        /// <param name="ex">异常对象</param>
        internal void NotificationStartException(PipelineBackgroundWorkerStartParameter<T, TParameter> work, TParameter parameter, Exception ex) {
            var startInitExceptionEventHandler = this._startInitExceptionEventHandler;
            if(startInitExceptionEventHandler != null) {
                // Wraps the failed parameter and its exception in new event args for the handler.
                startInitExceptionEventHandler.BeginInvoke(this, new PipelineWorkStartInitExceptionEventArgs<TParameter>(parameter, ex), null, null);
            }
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="limit">线程控制上限</param>
        /// <param name="workDelegate">工作操作</param>
        public void AddWorkDelegate(int limit, PipelineWorkDelegate<T, TParameter> workDelegate) {
            lock(this.SyncRoot) {
                if(this.PipelineWorkState == PipelineWorkState.Started)
                    throw new InvalidOperationException("当前流水线已经启动，无法再添加流水线单元操作，请在Start方法调用前或者任务数据加载前完成流水线单元操作初始化绑定。");

                // Stages are appended in call order after those passed to the constructor. This
                // list is what Start hands to Initialize.
                this._works.Add(new KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>(limit, workDelegate));
            }
        }

        /// <summary>
        /// 添加流水任务
        /// </summary>
        /// <param name="data">流水线处理的委托数据</param>        
        public void AddWork(TParameter data) {

            lock(this.SyncRoot) {

                // After Dispose, the data is dropped without an error.
                if(this._isDisposed)
                    return;

                // Data can only be added once Start has run. Calling earlier throws rather than
                // queueing the data.
                if(this.PipelineWorkState == PipelineWorkState.Initialization)
                    throw new InvalidOperationException("流水线主控实例当前状态为初始化，请显式调用Start方法后再进行任务添加执行操作。");

                // The data goes to the list's start parameter, not straight to a stage.
                this.PopelineWorkLinkedList.AbstractPipelineBackgroundWorkerStartParameter.AddParameter(data);
            }
        }

        /// <summary>
        /// 重启异常处理流程
        /// </summary>
        /// <param name="args">异常处理对象</param>
        public void AddWork(AbstractPipelineExceptionDelegateArgs<T> args) {
            lock(this.SyncRoot) {
                if(this._isDisposed)
                    return;

                if(this.PipelineWorkState == PipelineWorkState.Initialization)
                    throw new InvalidOperationException("流水线主控实例当前状态为初始化，请显式调用Start方法后再进行任务添加执行操作。");

                // Only the concrete PipelineExceptionDelegateArgs carries the HasException flag,
                // so other subclasses are rejected.
                var exceptionArgs = args as PipelineExceptionDelegateArgs<T>;
                if(exceptionArgs == null)
                    throw new ArgumentException("错误的类型。", "args");

                // Restart is allowed only for a task that has recorded an exception.
                if(!exceptionArgs.HasException)
                    throw new ArgumentException("没有错误的任务，无法执行重启，请检查调用逻辑。", "args");

                // Clears only the flag. Earlier exceptions stay in Errors, so a task that fails
                // again reports old and new errors together.
                exceptionArgs.OperateException();
                // The task is handed back to the first stage rather than to the stage that failed.
                var first = this.PopelineWorkLinkedList.PopelineWorkLinkedListItemCollection.FirstOrDefault();
                if(first != null) {
                    first.AddWork(args);
                }
                else {
                    // With no stages there is nothing to redo, so the task is reported complete at
                    // once.
                    this.NotificationSuccess(null, args);
                }
            }
        }

        /// <summary>
        /// 启动流水线操作
        /// </summary>
        public void Start() {

            lock(this.SyncRoot) {

                // A second Start, once the state is Started, does nothing.
                if(this.PipelineWorkState != PipelineWorkState.Started) {

                    // The checks run in this order, so a worker built with the parameterless
                    // constructor fails first on the missing StartWorkDelegate.
                    if(this._startInitWork.Value == null)
                        throw new NullReferenceException("流水线开始初始化任务委托不能为空，请赋值 StartWorkDelegate。");

                    if(this._completeCallback == null)
                        throw new NullReferenceException("流水线完成元子任务委托不能为空，请绑定 CompleteEvent。");

                    if(this._exceptionDelegate == null)
                        throw new NullReferenceException("流水线错误处理委托不能为空，请绑定 ExceptionEvent。");

                    if(this._startInitExceptionEventHandler == null)
                        throw new NullReferenceException("流水线开始初始化任务失败回调事件不能为空，请绑定 StartInitExceptionEvent。");

                    // The state changes before the chain is built. From here every configuration
                    // setter and AddWorkDelegate throw, which freezes _startInitWork and _works as
                    // they were handed to Initialize.
                    this.PipelineWorkState = PipelineWorkState.Started;
                    this.PopelineWorkLinkedList.Initialize(_startInitWork, _works);
                }
            }
        }

        /// <summary>
        /// 释放占用的资源
        /// </summary>
        public void Dispose() {
            lock(SyncRoot) {
                // The flag is set under the lock, so AddWork calls waiting on SyncRoot see it and
                // return.
                this._isDisposed = true;

                this.PopelineWorkLinkedList.Dispose();

                // With the callbacks nulled, later Notification calls find nothing to invoke and
                // do nothing.
                this._completeCallback = null;
                this._works = null;
                this._startInitWork = null;
                this._exceptionDelegate = null;
                this._startInitExceptionEventHandler = null;
            }
        }
    }
}
