namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 管道完成模式
    /// </summary>
    public enum PipelineWorkCompleteMode
    {
        /// <summary>
        /// 顺序
        /// </summary>
        Order = 1,
        /// <summary>
        /// 乱序主线程调用 
        /// </summary>
        DisorderInvoke,
        /// <summary>
        /// 乱序异步调用
        /// </summary>
        DisorderBeginInvoke,
    }
}
