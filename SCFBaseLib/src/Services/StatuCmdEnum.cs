using System;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 状态条事件枚举
    /// </summary>
    [Serializable]
    public enum StatuCmdEnum
    {
        /// <summary>
        /// 系统信息
        /// </summary>
        SysInfo,
        /// <summary>
        /// 消息更新
        /// </summary>
        Message,
    }
}
