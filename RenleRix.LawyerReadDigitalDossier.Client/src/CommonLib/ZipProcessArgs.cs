using System;

namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    /// <summary>
    /// 【类名】ZipProcessArgs
    /// 【功能】压缩目录处理回调参数：总数、当前序号、文件名、异常；回调中置 IsContinue 为 false 即中止压缩
    /// </summary>
    public class ZipProcessArgs
    {
        /// <summary>
        /// 文件总数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 已处理文件数
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 当前文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 错误异常，无错误为 null
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// 是否继续压缩
        /// </summary>
        public bool IsContinue { get; set; }
    }
}
