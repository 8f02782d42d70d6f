// Stand-in for the DevExpress.XtraTab enums (DevExpress WinForms) that XtraTabbedMdiManagerConfig names.
using System;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode
    {
        Default,
        InActiveTabPageHeaderAndOnMouseHover
    }

    [Flags]
    public enum TabButtons
    {
        None = 0,
        Close = 1,
        DropDown = 2,
        Next = 4
    }

    public enum TabButtonShowMode
    {
        Default,
        Always
    }
}
