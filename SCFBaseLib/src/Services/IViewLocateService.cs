namespace SCFBaseLib.Services
{
    /// <summary>
    /// 视图实例化服务
    /// </summary>
    public interface IViewLocateService
    {
        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <typeparam name="TViewInterface">视图接口类型</typeparam>
        /// <param name="viewId">视图标识符</param>
        /// <param name="newInstance">是否新实例，true生成新实例，false判断实例存在，存在直接返回，不存在新生成</param>
        /// <returns>视图接口</returns>
        TViewInterface Create<TViewInterface>(string viewId, bool newInstance);

        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <typeparam name="TViewInterface">视图接口类型</typeparam>
        /// <param name="viewId">视图标识符</param>
        /// <returns>视图接口</returns>
        TViewInterface Create<TViewInterface>(string viewId);

        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <typeparam name="TViewInterface">视图接口类型</typeparam>
        /// <param name="viewInterfaceType">视图接口类型名称</param>
        /// <param name="viewId">视图标识符</param>
        /// <param name="newInstance">是否新实例，true生成新实例，false判断实例存在，存在直接返回，不存在新生成</param>
        /// <returns>视图接口</returns>
        TViewInterface Create<TViewInterface>(string viewInterfaceType, string viewId, bool newInstance);

        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <typeparam name="TViewInterface">视图接口类型</typeparam>
        /// <param name="viewInterfaceType">视图接口类型名称</param>
        /// <param name="viewId">视图标识符</param>
        /// <returns>视图接口</returns>
        TViewInterface Create<TViewInterface>(string viewInterfaceType, string viewId);

        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <param name="viewInterfaceType">视图接口类型名称</param>
        /// <param name="viewId">视图标识符</param>
        /// <param name="newInstance">是否新实例，true生成新实例，false判断实例存在，存在直接返回，不存在新生成</param>
        /// <returns>视图接口</returns>
        object Create(string viewInterfaceType, string viewId, bool newInstance);

        /// <summary>
        /// 实例化视图（新实例）
        /// </summary>
        /// <param name="viewInterfaceType">视图接口类型名称</param>
        /// <param name="viewId">视图标识符</param>
        /// <returns>视图接口</returns>
        object Create(string viewInterfaceType, string viewId);

        /// <summary>
        /// 释放视图
        /// </summary>
        /// <param name="viewId">视图标识符</param>
        void Remove(string viewId);

        /// <summary>
        /// 释放视图
        /// </summary>
        /// <param name="view">视图</param>
        void Remove(object view);
    }
}
