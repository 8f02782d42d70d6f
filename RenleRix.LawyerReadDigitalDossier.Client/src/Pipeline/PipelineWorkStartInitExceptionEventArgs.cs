/*
 * Carries the parameter whose work failed to start, together with the exception raised, as event
 * data set once in the constructor.
 */
using System;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 【类名】PipelineWorkStartInitExceptionEventArgs
    /// 【功能】管道工作开始过程异常事件参数
    /// 【创建时间】2013-3-11
    /// 【修改记录】无
    /// </summary>
    public sealed class PipelineWorkStartInitExceptionEventArgs<TParameter> : EventArgs
    {
        public PipelineWorkStartInitExceptionEventArgs(TParameter parameter, Exception exception)
        {
            Parameter = parameter;
            Exception = exception;
        }

        /// <summary>
        /// The setters are private, so handlers can read these values but not replace them.
        /// </summary>
        public TParameter Parameter { get; private set; }

        public Exception Exception { get; private set; }
    }
}
