using System.Threading;
using Microsoft.Practices.CompositeUI;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 后台服务接口（由LoadBackgroundService加载、启动、停止）
    /// </summary>
    public interface IBackgroundService
    {
        /// <summary>
        /// 加载该服务的工作项
        /// </summary>
        WorkItem MyWorkItem { get; set; }

        /// <summary>
        /// 启动后台服务
        /// </summary>
        void Start();

        /// <summary>
        /// 请求后台服务停止
        /// </summary>
        void Stop();

        /// <summary>
        /// 后台服务的工作线程，未启动时为null
        /// </summary>
        Thread WorkThread { get; }
    }
}
