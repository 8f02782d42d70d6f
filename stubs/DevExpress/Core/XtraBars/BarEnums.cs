// Stand-in for the DevExpress.XtraBars item enums (DevExpress WinForms): whether an item shows, and on which side of its bar.
namespace DevExpress.XtraBars
{
    public enum BarItemVisibility
    {
        Always,
        Never
    }

    public enum BarItemLinkAlignment
    {
        Left,
        Right
    }
}
