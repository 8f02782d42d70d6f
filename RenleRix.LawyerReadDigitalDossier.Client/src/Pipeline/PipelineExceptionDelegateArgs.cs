/*
 * Concrete task arguments that record exceptions and keep a flag saying whether the task has an
 * error not yet dealt with. The worker's restart path requires the flag, then clears it with
 * OperateException while keeping the recorded exceptions.
 */
using System;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline {
    internal class PipelineExceptionDelegateArgs<T> : AbstractPipelineExceptionDelegateArgs<T>, IDisposable {

        Boolean _hasException = false;

        public PipelineExceptionDelegateArgs() {
            _hasException = false;
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        /// <param name="ex">错误异常</param>
        public void AddException(Exception ex) {

            lock(SyncRoot) {
                // The exception is appended and the flag raised under one lock, so HasException is
                // true whenever a new exception has been recorded.
                this.errors.Add(ex);
                _hasException = true;
            }
        }

        /// <summary>
        /// 操作错误指令处理
        /// </summary>
        /// <remarks> 标记处理操作，本次操作已经视作执行成功，由Process方法进行解线程，切换到主线程提交完成事件 </remarks>
        public void OperateException() {
            lock(SyncRoot) {
                _hasException = false;
            }
        }
        
        /// <summary>
        /// 获取 标识 是否此委托执行过程中存在异常
        /// </summary>
        public bool HasException {
            get {
                lock(SyncRoot) {
                    return _hasException;
                }
            }
        }

        /// <summary>
        /// 释放已占用资源
        /// </summary>
        public void Dispose() {
            this.errors.Clear();
            this.errors = null;
        }
    }
}
