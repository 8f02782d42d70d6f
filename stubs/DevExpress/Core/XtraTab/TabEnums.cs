// Stand-in for the DevExpress.XtraTab enums (DevExpress WinForms) that XtraTabbedMdiManagerConfig names.
using System;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode
    {
        InActiveTabPageHeaderAndOnMouseHover
    }

    [Flags]
    public enum TabButtons
    {
        Close = 1,
        DropDown = 2,
        Next = 4
    }

    public enum TabButtonShowMode
    {
        Always
    }
}
