using System;

namespace RenleRix.Dossier.Client.ExternalEntity.LawerReadDigitalDossier
{
    /// <summary>
    /// 律师阅卷数据包身份信息，以 XML（UTF-8）保存在数据包的 IDENTITY.dat 中
    /// </summary>
    public class LawerReadIdentityInfo
    {
        public LawerReadIdentityInfo()
        {
            Guid = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            BMSAH = string.Empty;
            Name = string.Empty;
        }

        /// <summary>
        /// 数据包标识
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public DateTime ValidDatetime { get; set; }

        /// <summary>
        /// 可打开此数据包的登录用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 登录密码，也是数据包内卷宗文件的解压密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 部门受案号
        /// </summary>
        public string BMSAH { get; set; }

        /// <summary>
        /// 案件名称
        /// </summary>
        public string Name { get; set; }
    }
}
