/*
 * Starts queued pipeline work asynchronously, up to a concurrency limit, using the wait queue,
 * running list, limit and start delegate inherited from the base start-wait parameter. StartWork
 * holds SyncRoot while it pulls parameters, launches the delegate for each and records each as
 * running, and it returns at once after disposal or when nothing waits.
 */
using System;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 【类名】PipelineBackgroundWorkerStartParameter
    /// 【功能】管线工作线程开始参数：没有后续管线时单独运行开始任务，同时最多运行 Limit 个，每完成一个再开始下一个；加入与完成回调沿用开始等待参数
    /// </summary>
    class PipelineBackgroundWorkerStartParameter<T, TParameter> : PipelineBackgroundWorkerStartWaitParameter<T, TParameter>
    {
        public PipelineBackgroundWorkerStartParameter(PipelineWorkLinkedList<T, TParameter> popelineWorkLinkedList,
            int limit, Func<PipelineBackgroundWorker<T, TParameter>, TParameter, T> workStartDelegate) :
            base(popelineWorkLinkedList, limit, workStartDelegate) { }

        public override void StartWork()
        {
            lock (SyncRoot)
            {
                if (_isDisposed || _waitQueue.Length == 0)
                    return;
                // 空闲数 = 限制数 - 运行数，且不超过等待数
                int count = _limit - _workList.Count >= _waitQueue.Length ? _waitQueue.Length : _limit - _workList.Count;
                for (int i = 0; i < count; i++)
                {
                    var parameter = _waitQueue.Pull();
                    // BeginInvoke runs the delegate on a thread-pool thread and hands the same
                    // parameter to OneWorkCallback as its async state.
                    _workStartDelegate.BeginInvoke(PopelineWorkLinkedList.PipelineBackgroundWorker,
                        parameter, OneWorkCallback, parameter);
                    _workList.Add(parameter);
                }
            }
        }
    }
}
