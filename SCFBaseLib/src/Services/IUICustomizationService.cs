using DevExpress.XtraBars;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// UI自定义服务接口
    /// </summary>
    public interface IUICustomizationService
    {
        /// <summary>
        /// 更改菜单项是否可用
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="menuItemCaption">菜单项标题</param>
        /// <param name="menuItemEnable">菜单项是否可用</param>
        void SetMenuItemEnable(string parentMenuItemCaption, string menuItemCaption, bool menuItemEnable);

        /// <summary>
        /// 更改菜单项是否可见
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="menuItemCaption">菜单项标题</param>
        /// <param name="menuItemVisible">菜单项是否可见</param>
        void SetMenuItemVisible(string parentMenuItemCaption, string menuItemCaption, bool menuItemVisible);

        /// <summary>
        /// 更改菜单项是否是大图标（需要自定义菜单项LargeGlyph属性）
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="menuItemCaption">菜单项标题</param>
        /// <param name="menuItemBigIcon">菜单项是否是大图标</param>
        void SetMenuItemBigIcon(string parentMenuItemCaption, string menuItemCaption, bool menuItemBigIcon);

        /// <summary>
        /// 更改菜单项标题
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="oldMenuItemCaption">旧菜单项标题</param>
        /// <param name="newMenuItemCaption">新菜单项标题</param>
        void SetMenuItemCaption(string parentMenuItemCaption, string oldMenuItemCaption, string newMenuItemCaption);

        /// <summary>
        /// 增加菜单项
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题（父菜单项不存在，将自动生成）</param>
        /// <param name="barItem">菜单项</param>
        void AddMenuItem(string parentMenuItemCaption, BarItem barItem);

        /// <summary>
        /// 删除菜单项
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="menuItemCaption">菜单项标题</param>
        void DeleteMenuItem(string parentMenuItemCaption, string menuItemCaption);

        /// <summary>
        /// 更改菜单提示
        /// </summary>
        /// <param name="parentMenuItemCaption">父菜单项标题</param>
        /// <param name="menuItemCaption">菜单项标题</param>
        /// <param name="menuItemHint">菜单项提示</param>
        void SetMenuItemHint(string parentMenuItemCaption, string menuItemCaption, string menuItemHint);

        /// <summary>
        /// 更改工具条按钮是否可用
        /// </summary>
        /// <param name="toolBarItemName">工具条按钮名称</param>
        /// <param name="toolBarItemEnable">工具条按钮是否可用</param>
        void SetToolBarItemEnable(string toolBarItemName, bool toolBarItemEnable);

        /// <summary>
        /// 更改工具条按钮是否可见
        /// </summary>
        /// <param name="toolBarItemName">工具条按钮名称</param>
        /// <param name="toolBarItemVisible">工具条按钮是否可见</param>
        void SetToolBarItemVisible(string toolBarItemName, bool toolBarItemVisible);

        /// <summary>
        /// 更改工具条按钮提示
        /// </summary>
        /// <param name="toolBarItemName">工具条按钮名称</param>
        /// <param name="toolBarItemHint">工具条按钮提示</param>
        void SetToolBarItemHint(string toolBarItemName, string toolBarItemHint);

        /// <summary>
        /// 增加工具条按钮
        /// </summary>
        /// <param name="barItem">菜单项</param>
        /// <param name="index">增加索引，-1，在最后增加</param>
        void AddToolBarItem(BarItem barItem, int index);

        /// <summary>
        /// 删除工具条按钮
        /// </summary>
        /// <param name="toolBarItemName">工具条按钮名称</param>
        void DeleteToolBarItem(string toolBarItemName);

        /// <summary>
        /// 更改状态条按钮是否可用
        /// </summary>
        /// <param name="statusBarItemName">状态条按钮名称</param>
        /// <param name="statusBarItemEnable">状态条按钮是否可用</param>
        void SetStatusBarItemEnable(string statusBarItemName, bool statusBarItemEnable);

        /// <summary>
        /// 更改状态条按钮是否可见
        /// </summary>
        /// <param name="statusBarItemName">状态条按钮名称</param>
        /// <param name="statusBarItemVisible">状态条按钮是否可见</param>
        void SetStatusBarItemVisible(string statusBarItemName, bool statusBarItemVisible);

        /// <summary>
        /// 更改状态条按钮提示
        /// </summary>
        /// <param name="statusBarItemName">状态条按钮名称</param>
        /// <param name="statusBarItemHint">状态条按钮提示</param>
        void SetStatusBarItemHint(string statusBarItemName, string statusBarItemHint);

        /// <summary>
        /// 增加状态条按钮
        /// </summary>
        /// <param name="barItem">菜单项</param>
        /// <param name="index">增加索引，-1，在最后增加</param>
        /// <param name="beginGroup">是否分组</param>
        void AddStatusBarItem(BarItem barItem, int index, bool beginGroup);

        /// <summary>
        /// 删除状态条按钮
        /// </summary>
        /// <param name="statusBarItemName">状态条按钮名称</param>
        void DeleteStatusBarItem(string statusBarItemName);

        /// <summary>
        /// 更新状态条按钮文本
        /// </summary>
        /// <param name="statusBarItemName">状态条按钮名称</param>
        /// <param name="statusBarItemText">状态条按钮文本</param>
        void SetStatusBarItemText(string statusBarItemName, string statusBarItemText);
    }
}
