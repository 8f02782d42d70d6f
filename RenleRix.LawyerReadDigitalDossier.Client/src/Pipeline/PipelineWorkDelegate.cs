namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 【类名】PipelineWorkDelegate
    /// 【功能】管道工作线程工作委托
    /// 【创建时间】2013-3-11
    /// 【修改记录】无
    /// </summary>
    /// <typeparam name="T">工作量返回值类型</typeparam>
    /// <typeparam name="TParameter">工作量参数类型</typeparam>
    /// <param name="backgroundWorker">管道工作线程对象</param>
    /// <param name="args">当前工作线程传入参数对象</param>
    public delegate void PipelineWorkDelegate<T, TParameter>(PipelineBackgroundWorker<T, TParameter> backgroundWorker, AbstractPipelineDelegateArgs<T> args);

    /// <summary>
    /// 【类名】PipelineWorkExceptionDelegate
    /// 【功能】管道工作线程异常工作委托
    /// 【创建时间】2013-3-11
    /// 【修改记录】无
    /// </summary>
    public delegate void PipelineWorkExceptionDelegate<T, TParameter>(PipelineBackgroundWorker<T, TParameter> backgroundWorker,
        AbstractPipelineExceptionDelegateArgs<T> args);
}
