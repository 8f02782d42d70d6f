/*
 * Holds the ordered stages of one pipeline run and passes work from stage to stage under a single
 * lock. Initialize builds a start parameter and one item per pipeline delegate, then initializes
 * them. SuccessStart hands the start result to the first stage, SuccessWork passes a finished
 * stage's args to the next, and the last stage, or the start when there are no stages, reports
 * success to the owning worker. Errors are added to the args and reported to the worker. After
 * Dispose every callback returns without effect and IsComplete reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleRix.Common;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    internal class PipelineWorkLinkedList<T, TParameter> : IDisposable
    {
        /// <summary>
        /// Guards the item list, the disposed flag and the worker reference; worker notifications
        /// run while it is held.
        /// </summary>
        public object SyncRoot { get; private set; }

        protected bool _isDisposed;
        public bool IsDisposed
        {
            get
            {
                lock (SyncRoot)
                {
                    return this._isDisposed;
                }
            }
        }

        public PipelineWorkLinkedList(PipelineBackgroundWorker<T, TParameter> pipelineBackgroundWorker): this(pipelineBackgroundWorker, default(int))
        {
        }

        public PipelineWorkLinkedList(PipelineBackgroundWorker<T, TParameter> pipelineBackgroundWorker, int capacity)
        {
            this.SyncRoot = new object();
            // Negative capacities become 0, since List rejects them.
            this.PopelineWorkLinkedListItemCollection = new List<PipelineWorkLinkedListItem<T, TParameter>>(capacity < 0 ? 0 : capacity);
            this.PipelineBackgroundWorker = pipelineBackgroundWorker;
            this._isDisposed = false;
        }

        /// <summary>
        /// All returns true on an empty list, so a run with no stages counts as complete.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                lock (SyncRoot)
                {
                    if (this._isDisposed)
                        return true;
                    return PopelineWorkLinkedListItemCollection.All(item => item.IsComplete);
                }
            }
        }

        public List<PipelineWorkLinkedListItem<T, TParameter>> PopelineWorkLinkedListItemCollection { get; private set; }

        public PipelineBackgroundWorker<T, TParameter> PipelineBackgroundWorker { get; private set; }

        protected PipelineWorkLinkedListItem<T, TParameter> GetParentItem(PipelineWorkLinkedListItem<T, TParameter> currentItem)
        {
            throw new NotImplementedException("GetParentItem暂未实现");
        }

        /// <summary>
        /// Gives the item after currentItem in list order, or null for the last item. For three
        /// items, index 0 gives item 1 and index 2 gives null.
        /// </summary>
        protected PipelineWorkLinkedListItem<T, TParameter> GetChildItem(PipelineWorkLinkedListItem<T, TParameter> currentItem)
        {
            var i = this.PopelineWorkLinkedListItemCollection.IndexOf(currentItem);
            return i < this.PopelineWorkLinkedListItemCollection.Count - 1 ? this.PopelineWorkLinkedListItemCollection[i + 1] : null;
        }

        /// <summary>
        /// The same args object travels down the chain, so later stages see what earlier stages
        /// stored in it.
        /// </summary>
        public void SuccessWork(PipelineWorkLinkedListItem<T, TParameter> item, AbstractPipelineExceptionDelegateArgs<T> args)
        {
            PipelineWorkLinkedListItem<T, TParameter> next;
            lock (SyncRoot)
            {
                if (_isDisposed) return;

                next = GetChildItem(item);
                if (next == null)
                {
                    this.PipelineBackgroundWorker.NotificationSuccess(item, args);
                }
                else
                {
                    next.AddWork(args);
                }
            }
        }

        public void SuccessStart(AbstractPipelineBackgroundWorkerStartParameter<T, TParameter> startParameter, T data)
        {
            AbstractPipelineExceptionDelegateArgs<T> args;
            PipelineWorkLinkedListItem<T, TParameter> first;
            lock (SyncRoot)
            {
                if (_isDisposed) return;

                // The start result travels as UserToken in a new args object that the stages
                // share.
                args = new PipelineExceptionDelegateArgs<T>() { UserToken = data };
                first = PopelineWorkLinkedListItemCollection.FirstOrDefault();
                if (first == null)
                {
                    this.PipelineBackgroundWorker.NotificationSuccess(null, args);
                }
                else
                {
                    first.AddWork(args);
                }
            }
        }

        public void ExceptionWork(PipelineWorkLinkedListItem<T, TParameter> item, AbstractPipelineExceptionDelegateArgs<T> args, Exception ex)
        {
            PipelineExceptionDelegateArgs<T> exceptionArgs;
            lock (SyncRoot)
            {
                if (_isDisposed) return;

                // The cast requires args to be a PipelineExceptionDelegateArgs; exceptions
                // accumulate in it across calls.
                exceptionArgs = (PipelineExceptionDelegateArgs<T>)args;
                exceptionArgs.AddException(ex);
                this.PipelineBackgroundWorker.NotificationException(item, exceptionArgs);
            }
        }

        public void ExceptionStart(AbstractPipelineBackgroundWorkerStartParameter<T, TParameter> startParameter, TParameter parameter, Exception ex)
        {
            lock (SyncRoot)
            {
                if (_isDisposed) return;

                this.PipelineBackgroundWorker.NotificationStartException(null, parameter, ex);
            }
        }

        /// <summary>
        /// After Dispose sets the flag, other members return early before touching the list or the
        /// worker, which are now null.
        /// </summary>
        public void Dispose()
        {
            lock (SyncRoot)
            {
                if (_isDisposed)
                    return;

                _isDisposed = true;
                foreach (var item in this.PopelineWorkLinkedListItemCollection)
                {
                    item.Dispose();
                }
                this.PopelineWorkLinkedListItemCollection.Clear();
                this.PopelineWorkLinkedListItemCollection = null;
                this.PipelineBackgroundWorker = null;
            }
        }

        public AbstractPipelineBackgroundWorkerStartParameter<T, TParameter> AbstractPipelineBackgroundWorkerStartParameter { get; set; }

        /// <summary>
        /// Chooses the start parameter: the plain kind when there are no stages, otherwise the
        /// waiting kind. That one uses the first stage's key unless it is 0, in which case it uses
        /// start's key: start key 4 with first key 0 gives 4, and first key 2 gives 2. Stages run
        /// in list order, and the start parameter is initialized before the items.
        /// </summary>
        public void Initialize(KeyValueItem<int, Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T>> start, List<KeyValueItem<int, PipelineWorkDelegate<T, TParameter>>> pipelines)
        {
            if (pipelines.Count == 0)
            {
                this.AbstractPipelineBackgroundWorkerStartParameter = new PipelineBackgroundWorkerStartParameter<T, TParameter>(this, start.Key, start.Value);
            }
            else
            {
                this.AbstractPipelineBackgroundWorkerStartParameter = new PipelineBackgroundWorkerStartWaitParameter<T, TParameter>(this, pipelines.First().Key == 0 ? start.Key : pipelines.First().Key, start.Value);
            }
            foreach (var pipeline in pipelines)
            {
                this.PopelineWorkLinkedListItemCollection.Add(new PipelineWorkLinkedListItem<T, TParameter>(this, pipeline.Key, pipeline.Value));
            }
            if (this.AbstractPipelineBackgroundWorkerStartParameter != null)
            {
                this.AbstractPipelineBackgroundWorkerStartParameter.Initialize();
            }
            if (this.PopelineWorkLinkedListItemCollection != null)
            {
                foreach (var pipeline in this.PopelineWorkLinkedListItemCollection)
                {
                    pipeline.Initialize();
                }
            }
        }
    }
}
