/*
 * Enumerates the DevExpress bar item event kinds: three Item-prefixed, three On-prefixed, and
 * None.
 */
using DevExpress.XtraBars;

namespace SCFBaseLib.UIElements
{
    /// <summary>
    /// DX中Item的事件类型
    /// </summary>
    public enum DXItemEvents
    {
        /// <summary>
        /// None is the first member, so it has value 0 and is the default of any unset DXItemEvents
        /// field.
        /// </summary>
        None,
        /// <summary>ItemClick</summary>
        ItemClick,
        /// <summary>ItemDoubleClick</summary>
        ItemDoubleClick,
        /// <summary>ItemPress</summary>
        ItemPress,
        /// <summary>OnClick</summary>
        OnClick,
        /// <summary>OnDoubleClick</summary>
        OnDoubleClick,
        /// <summary>OnPress</summary>
        OnPress,
    }
}
