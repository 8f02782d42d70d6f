/*
 * Delegate types for the events passed between the tree list, the code side list and the code
 * editors.
 */
namespace RenleRix.Common.ControlLibrary
{
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Drawing;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using System.Windows.Forms;

    /// <summary>
    /// Same shape as the editors' _exTreeList_OnCheckTextChanged overrides.
    /// </summary>
    public delegate void CheckTextChanged(string text, bool isClick, TreeListNode checkNode);
    public delegate void ClosePopup();
    public delegate void DateClosePopup();
    public delegate void DelAYCodeChanged(string code);
    public delegate void EditNewValueChanged(string text);
}
