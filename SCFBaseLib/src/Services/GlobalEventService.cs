using System;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 状态命令类型的事件参数
    /// </summary>
    /// <typeparam name="TData">状态数据的类型</typeparam>
    [Serializable]
    public class StatuCmdEventArgs<TData> : Microsoft.Practices.CompositeUI.Utility.DataEventArgs<TData>
    {
        /// <summary>
        /// 状态命令的类型
        /// </summary>
        public StatuCmdEnum cmdType = StatuCmdEnum.SysInfo;

        /// <summary>
        /// 构造新的状态命令事件参数
        /// </summary>
        /// <param name="cmdType">状态命令类型</param>
        /// <param name="tdata">状态数据</param>
        public StatuCmdEventArgs(StatuCmdEnum cmdType, TData tdata) : base(tdata)
        {
            this.cmdType = cmdType;
        }
    }

    /// <summary>
    /// 全局的统一事件服务类
    /// </summary>
    public class GlobalEventService
    {
        /// <summary>
        /// 更新状态说明文字的委托
        /// </summary>
        private EventHandler<StatuCmdEventArgs<string>> UpdateStatusTextEvent;

        /// <summary>
        /// 构造新的全局事件服务类实例
        /// </summary>
        /// <param name="UpdateStatusTextEvent">更新状态说明文字的委托</param>
        public GlobalEventService(EventHandler<StatuCmdEventArgs<string>> UpdateStatusTextEvent)
        {
            // The handler is fixed at construction and cannot be added to or replaced later. A
            // null handler makes every update do nothing.
            this.UpdateStatusTextEvent = UpdateStatusTextEvent;
        }

        /// <summary>
        /// 更新状态说明文字
        /// </summary>
        /// <param name="statuCmd">状态命令类型</param>
        /// <param name="statuText">状态说明文字</param>
        public void UpdateStatusText(StatuCmdEnum statuCmd, string statuText)
        {
            if (UpdateStatusTextEvent != null)
            {
                // The sender is always null, so handlers must take both the command type and the
                // text from the event args.
                UpdateStatusTextEvent(null, new StatuCmdEventArgs<string>(statuCmd, statuText));
            }
        }
    }
}
