namespace RenleRix.LawyerReadDigitalDossier.Client.Unzip
{
    /// <summary>
    /// 解压状态
    /// </summary>
    public enum EnumUnZipType
    {
        /// <summary>
        /// 等待
        /// </summary>
        等待 = 0,
        /// <summary>
        /// 正在解压
        /// </summary>
        正在解压 = 1,

        /// <summary>
        /// 解压完成
        /// </summary>
        解压完成 = 2,

        /// <summary>
        /// 错误
        /// </summary>
        错误 = 3
    }
}
