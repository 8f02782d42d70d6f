namespace RenleRix.LawyerReadDigitalDossier.Client.PasswordExchange {
    /// <summary>
    /// 加密算法交换助手
    /// </summary>
    /// <remarks>
    ///     离线包压缩文件，集中存储密码文件
    /// </remarks>
    class ZipFileYWPasswordExchangeHelper {

        /// <summary>
        /// 密码文件
        /// </summary>
        public const string PASSWORDFILE = "IDENTITY.dat"; 
    }
}
