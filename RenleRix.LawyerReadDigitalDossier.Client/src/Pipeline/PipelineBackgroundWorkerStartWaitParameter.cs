/*
 * Feeds waiting parameters into the pipeline's first stage only while that stage has free room,
 * starting each one as an asynchronous call to the start delegate. Three things call StartWork
 * again: adding parameters, finishing a call, and the first stage's OneWorkComplete event. This
 * keeps waiting work draining as room frees up. Initialize must run to hook that event, and
 * Dispose unhooks it before disposing the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 【类名】PipelineBackgroundWorkerStartWaitParameter
    /// 【功能】管线工作线程开始参数，开始等待参数
    /// 【创建时间】2013-3-11
    /// 【修改记录】无
    /// </summary>
    class PipelineBackgroundWorkerStartWaitParameter<T, TParameter> : AbstractPipelineBackgroundWorkerStartParameter<T, TParameter>
    {
        public PipelineBackgroundWorkerStartWaitParameter(PipelineWorkLinkedList<T, TParameter> popelineWorkLinkedList,
            int limit, Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> workStartDelegate) :
            base(popelineWorkLinkedList, limit, workStartDelegate) { }

        public override void StartWork()
        {
            // With no first pipeline stage there is no capacity to measure, so nothing starts.
            var item = PopelineWorkLinkedList.PopelineWorkLinkedListItemCollection.FirstOrDefault();
            if (item == null)
                return;

            // The lock keeps concurrent triggers from each claiming the same free slots.
            lock (SyncRoot)
            {
                if (_waitQueue.Length == 0)
                    return;
                //开始当前后面工作管线工作线程
                int itemCanAddWaitQueueCount = item.CanAddWaitQueueCount;

                // The first stage's free slots set how many can start, capped by how many are
                // waiting. With capacity 5, 2 running and 10 waiting, count is 3. With only 2
                // waiting it is 2. If the running count already meets capacity, it is 0.
                int count = itemCanAddWaitQueueCount > _workList.Count
                    ? itemCanAddWaitQueueCount - _workList.Count >= _waitQueue.Length
                        ? _waitQueue.Length
                        : itemCanAddWaitQueueCount - _workList.Count
                    : 0;
                for (int i = 0; i < count; i++)
                {
                    var parameter = _waitQueue.Pull();
                    // Runs the start delegate asynchronously; OneWorkCallback fires when it ends,
                    // with the same parameter as its state.
                    _workStartDelegate.BeginInvoke(PopelineWorkLinkedList.PipelineBackgroundWorker,
                        parameter, OneWorkCallback, parameter);
                    _workList.Add(parameter);
                }
            }
        }



        public override void AddParameter(TParameter parameter)
        {
            base.AddParameter(parameter);
            StartWork();
        }

        public override void AddParameterRange(
            IEnumerable<TParameter> parameters)
        {
            base.AddParameterRange(parameters);
            StartWork();
        }

        protected override void OneWorkCallback(IAsyncResult ar)
        {
            base.OneWorkCallback(ar);
            StartWork();
        }

        public override void Initialize()
        {
            var item = PopelineWorkLinkedList.PopelineWorkLinkedListItemCollection.FirstOrDefault();
            if (item == null)
                return;

            //清除重复事件附加后，再附加进处理程序
            item.OneWorkComplete -= firstPipeline_OneWorkComplete;
            // Removing the handler first means repeated Initialize calls leave exactly one handler
            // attached.
            item.OneWorkComplete += firstPipeline_OneWorkComplete;
        }

        void firstPipeline_OneWorkComplete(object sender, EventArgs e)
        {
            StartWork();
        }

        public override void Dispose()
        {
            // Unhooking under the same lock as StartWork keeps it from racing a start that is
            // under way.
            lock (SyncRoot)
            {
                var item = PopelineWorkLinkedList.PopelineWorkLinkedListItemCollection.FirstOrDefault();
                if (item == null) return;

                item.OneWorkComplete -= firstPipeline_OneWorkComplete;
            }
            base.Dispose();
        }


    }
}
