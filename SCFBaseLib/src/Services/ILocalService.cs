using Microsoft.Practices.CompositeUI;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 本地服务接口（由LoadLocalService按类型名加载）
    /// </summary>
    public interface ILocalService
    {
        /// <summary>
        /// 加载该服务的工作项
        /// </summary>
        WorkItem MyWorkItem { get; set; }
    }
}
