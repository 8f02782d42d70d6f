namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 管线线程工作状态
    /// </summary>
    public enum PipelineWorkState
    {
        /// <summary>
        /// 工作线程初始化中
        /// </summary>
        Initialization = 1,
        /// <summary>
        /// 工作线程开始工作
        /// </summary>
        Started,
    }
}
