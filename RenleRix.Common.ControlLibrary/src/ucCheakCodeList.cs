/*
 * Shows a list of AYCode entries as a one-column tree whose cells can be edited in place and carry
 * confirm, restore, delete, up and down buttons. CheckCodes is the live list bound to the tree,
 * and oldCodes keeps what CopyData returned when each code was added. EditCodes marks codes whose
 * text was changed but not yet confirmed, and AYCodeErrlist collects trimmed contents found to be
 * duplicated. Typing updates the focused record and marks it pending; confirming, restoring or
 * moving raises EditNewValueChangedEvent with the comma-joined text. Delete only raises
 * DelAYCodeEvent with the code, while DelAYCode does the removal from the lists.
 */
#region Using References
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraEditors;
using RenleRix.Common.ControlLibrary.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.Drawing.Drawing2D;
#endregion Using References
namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// ucCheakCodeList
    /// </summary>
    ///<Method name="UcCheakCodeList" param="">相关表</Method>
    public partial class ucCheakCodeList : XtraUserControl
    {
        /// <summary>
        /// Matched to live rows by Code; Redo reads its content back, and GetNewText and
        /// GetNewAYCodes use it in place of a pending row.
        /// </summary>
        private AYCodeList oldCodes;

        /// <summary>
        /// Background of rows listed in EditCodes, read by treeCodeList_CustomDrawNodeCell.
        /// </summary>
        private Color _editNodeBackColor = Color.LightBlue;

        public ucCheakCodeList()
        {
            this.InitializeComponent();
            // The tree is used as a flat list: no expand buttons, header, horizontal lines, row
            // indicator or root lines.
            this.treeCodeList.OptionsView.ShowButtons = false;
            this.treeCodeList.OptionsView.ShowColumns = false;
            this.treeCodeList.OptionsView.ShowHorzLines = false;
            this.treeCodeList.OptionsView.ShowIndicator = false;
            this.treeCodeList.OptionsView.ShowRoot = false;

            // All four collections start empty rather than null, since the handlers and getters
            // enumerate them without checks.
            this.CheckCodes = new AYCodeList();
            this.AYCodeErrlist = new List<string>();
            this.oldCodes = new AYCodeList();
            this.EditCodes = new AYCodeList();

            // The designer's single default button is replaced by five; the click handler tells
            // them apart by Kind, and the two Glyph buttons by their Tag of "Up" or "Down".
            this.repositoryItemButtonEdit1.Buttons.Clear();
            EditorButton edButton = new EditorButton()
            { Caption = "修改", Kind = ButtonPredefines.OK, ToolTip = "确定修改的内容" };
            EditorButton reButton = new EditorButton()
            { Caption = "恢复", Kind = ButtonPredefines.Redo, ToolTip = "恢复修改前的内容" };
            EditorButton delButton = new EditorButton()
            { Caption = "删除", Kind = ButtonPredefines.Delete, ToolTip = "删除此项" };
            EditorButton upButton = new EditorButton()
            { Caption = "↑", Kind = ButtonPredefines.Glyph, ToolTip = "向上移动顺序", Tag = "Up" };
            EditorButton downButton = new EditorButton()
            { Caption = "↓", Kind = ButtonPredefines.Glyph, ToolTip = "向下移动顺序", Tag = "Down" };
            this.repositoryItemButtonEdit1.Buttons.Add(edButton);
            this.repositoryItemButtonEdit1.Buttons.Add(reButton);
            this.repositoryItemButtonEdit1.Buttons.Add(delButton);
            this.repositoryItemButtonEdit1.Buttons.Add(upButton);
            this.repositoryItemButtonEdit1.Buttons.Add(downButton);
            this.repositoryItemButtonEdit1.ButtonClick += new ButtonPressedEventHandler(repositoryItemButtonEdit1_ButtonClick);
            this.repositoryItemButtonEdit1.EditValueChanged += new EventHandler(repositoryItemButtonEdit1_EditValueChanged);
            // Every cell is painted by the handler below, so pending rows stand out.
            this.treeCodeList.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(treeCodeList_CustomDrawNodeCell);
        }

        #region Events

        /// <summary>
        /// EditNewValueChangedEvent
        /// </summary>
        public event EditNewValueChanged EditNewValueChangedEvent;

        /// <summary>
        /// OnEditNewValueChangedEvent
        /// </summary>
        /// <Method name="OnEditNewValueChangedEvent" param="">相关表</Method>
        private void OnEditNewValueChangedEvent()
        {
            // Subscribers receive the joined text from GetNewText, in which pending rows show
            // their earlier content.
            if (EditNewValueChangedEvent != null)
            {
                EditNewValueChangedEvent(this.GetNewText());
            }
        }

        /// <summary>
        /// DelAYCodeEvent
        /// </summary>
        public event DelAYCodeChanged DelAYCodeEvent;

        /// <summary>
        /// CloseBasePopup
        /// </summary>
        public event ClosePopup CloseBasePopup;

        /// <summary>
        /// OnDelAYCodeEvent
        /// </summary>
        /// <Method name="OnDelAYCodeEvent" param="">相关表</Method>
        private void OnDelAYCodeEvent(string code)
        {
            if (this.DelAYCodeEvent != null)
            {
                // Only the code is reported; nothing is removed here, that is done by DelAYCode
                // when it is called.
                this.DelAYCodeEvent(code);
            }
        }

        /// <summary>
        /// OnCloseBasePopup
        /// </summary>
        /// <Method name="OnCloseBasePopup" param="">相关表</Method>
        private void OnCloseBasePopup()
        {
            if (this.CloseBasePopup != null)
            {
                this.CloseBasePopup();
            }
        }

        /// <summary>
        /// OldCodes
        /// </summary>
        public AYCodeList OldCodes
        {
            get
            {
                return this.oldCodes;
            }
            set
            {
                // A list set here replaces the one filled by AddAYCode and is what Redo and the
                // getters then read.
                this.oldCodes = value;
            }
        }

        #endregion

        #region Methods public

        /// <summary>
        /// 增加案由
        /// </summary>
        /// <param name="ayCode"></param>
        /// <Method name="addAYCode" param="">相关表</Method>
        public void AddAYCode(AYCode ayCode)
        {
            // Codes are compared trimmed, so "01" and "01 " count as one; a repeated code is
            // ignored without any message.
            IEnumerable<AYCode> codes = this.CheckCodes.Where(data => data.Code.Trim() == ayCode.Code.Trim());

            if (codes.Count() <= 0)
            {
                this.CheckCodes.Add(ayCode);
                // oldCodes gets what CopyData returns rather than ayCode itself; Redo and the
                // getters later read this entry as the earlier content.
                this.oldCodes.Add(ayCode.CopyData());
                DataBind();
            }
        }

        /// <summary>
        /// 增减案由
        /// </summary>
        /// <param name="id">codeID</param>
        public void DelAYCode(string id)
        {
            // Unlike AddAYCode, codes must match exactly here, and only the first match in each
            // list is removed.
            List<AYCode> codes = this.CheckCodes.Where(code => code.Code == id).ToList();
            List<AYCode> oldcodes = this.oldCodes.Where(code => code.Code == id).ToList();
            List<AYCode> editcodes = this.EditCodes.Where(code => code.Code == id).ToList();
            if (codes.Count > 0)
            {
                this.CheckCodes.Remove(codes[0]);
                // The rows are checked again after the removal, so a duplicate error that involved
                // the deleted row can clear.
                this.CheckAllText();
            }
            if (oldcodes.Count > 0)
            {
                this.oldCodes.Remove(oldcodes[0]);
            }
            if (editcodes.Count > 0)
            {
                this.EditCodes.Remove(editcodes[0]);
            }
            // Rebinding shows the removal; it runs even when the code was in none of the lists.
            this.DataBind();
        }

        #endregion

        #region 事件

        /// <summary>
        /// IsEditNode
        /// </summary>
        /// <param name="ayCode">ac</param>
        /// <returns>True / False</returns>
        /// <Method name="IsEditNode" param="">相关表</Method>
        private bool IsEditNode(AYCode ayCode)
        {
            // Matched by Code rather than by reference, so a row replaced by a copy in MoveIndex
            // still counts as pending.
            IEnumerable<AYCode> editCodes = this.EditCodes.Where(code => code.Code == ayCode.Code);
            if (editCodes.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// treeCodeList_CustomDrawNodeCell
        /// </summary>
        private void treeCodeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            Brush brush;
            // The record is null when a node has no AYCode behind it; such a cell is painted
            // white.
            AYCode ayCode = treeCodeList.GetDataRecordByNode(e.Node) as AYCode;
            if (ayCode != null && this.IsEditNode(ayCode))
            {
                // Both gradient ends use the same color, so the fill is flat.
                brush = new LinearGradientBrush(e.Bounds,
this.EditNodeBackColor, this.EditNodeBackColor,
LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            else
            {
                brush = new LinearGradientBrush(e.Bounds,
Color.White, Color.White,
LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // One brush is made in either branch and disposed here, as GDI+ brushes hold native
            // resources.
            brush.Dispose();
        }

        /// <summary>
        /// 网格颜色
        /// </summary>
        [Browsable(true)]
        [Description("未确定行颜色")]
        [DisplayName("未确定行颜色")]
        public Color EditNodeBackColor
        {
            get
            {
                return this._editNodeBackColor;
            }
            set
            {
                this._editNodeBackColor = value;
            }
        }

        /// <summary>
        /// repositoryItemButtonEdit1_EditValueChanged
        /// 案由项内容检查
        /// </summary>
        private void repositoryItemButtonEdit1_EditValueChanged(object sender, EventArgs e)
        {
            ButtonEdit edit = (ButtonEdit)sender;
            // Empty text is refused: the label shows a hint and the editor goes back to its value
            // before the edit, leaving the record untouched.
            if (string.IsNullOrEmpty(edit.Text))
            {
                this.lblErr.Text = "提示:案由名称不可为空";
                edit.Text = edit.OldEditValue as string;
            }
            else
            {
                AYCode ayCode = treeCodeList.GetDataRecordByNode(this.treeCodeList.FocusedNode) as AYCode;
                // The record is changed at once, so CheckText below counts it among CheckCodes
                // with its new, trimmed content.
                ayCode.Content = edit.Text.Trim();
                this.CheckText(ayCode,false);

                // A code is listed once in EditCodes, also after a move has replaced its record by
                // a copy. Being listed marks the row as pending, which both drives the highlight
                // and makes the getters return the original.
                if (!this.IsEditNode(ayCode))
                {
                    this.EditCodes.Add(ayCode);
                }
            }
        }

        /// <summary>
        /// 改变案由顺序
        /// </summary>
        /// <param name="moveCode">moveCode</param>
        /// <param name="isUp">isUp</param>
        /// <param name="content">content</param>
        /// <Method name="MoveIndex" param="">相关表</Method>
        public void MoveIndex(AYCode moveCode, bool isUp, string content)
        {
            // With one row or none there is nothing to swap.
            if (this.CheckCodes.Count() > 1)
            {
                // index ends at the position of moveCode's code; for codes [A, B, C] and B it is
                // 1.
                int index = 0;
                foreach (AYCode code in CheckCodes)
                {
                    if (code.Code == moveCode.Code)
                    {
                        break;
                    }
                    index = index + 1;
                }
                if (isUp)
                {
                    if (index > 0)
                    {
                        // Moving B up in [A, B, C] gives [B, A, C]; the row goes back in as a copy
                        // carrying the given text, so an unconfirmed edit shown in the cell
                        // travels with it.
                        this.CheckCodes.RemoveAt(index);
                        this.CheckCodes.Insert(index - 1, moveCode.CopyData(content));

                        this.DataBind();
                        // DataBind rebuilds the nodes, so focus is set again by position onto the
                        // moved row.
                        this.treeCodeList.SetFocusedNode(this.treeCodeList.Nodes[index - 1]);
                        this.OnEditNewValueChangedEvent();
                    }
                }
                else
                {
                    // The last row cannot move down.
                    if (this.CheckCodes.Count - 1 != index)
                    {
                        this.CheckCodes.RemoveAt(index);
                        this.CheckCodes.Insert(index + 1, moveCode.CopyData(content));

                        this.DataBind();
                        this.treeCodeList.SetFocusedNode(this.treeCodeList.Nodes[index + 1]);
                        this.OnEditNewValueChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// 修改案由
        /// </summary>
        private void repositoryItemButtonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Every button acts on the record of the focused row.
            AYCode ayCode = treeCodeList.GetDataRecordByNode(this.treeCodeList.FocusedNode) as AYCode;

            //↑↓
            if (e.Button.Kind == ButtonPredefines.Glyph && e.Button.Tag.ToString() == "Up")
            {
                // Column 0's displayed text is passed so the moved copy keeps what the cell
                // currently shows.
                this.MoveIndex(ayCode, true, this.treeCodeList.FocusedNode.GetDisplayText(0));
            }
            else if (e.Button.Kind == ButtonPredefines.Glyph && e.Button.Tag.ToString() == "Down")
            {
                this.MoveIndex(ayCode, false, this.treeCodeList.FocusedNode.GetDisplayText(0));
            }
            else if (e.Button.Kind == ButtonPredefines.OK)
            {
                // Confirm ends the pending state only when the content is not duplicated;
                // otherwise the row stays highlighted and the error stays shown.
                if (this.CheckText(ayCode, false))
                {
                    this.RemoveEditCode(ayCode);
                    this.OnEditNewValueChangedEvent();
                }

            }
            else if (e.Button.Kind == ButtonPredefines.Redo)
            {
                if (ayCode != null)
                {
                    // oldCodes normally holds one entry per code, as AddAYCode adds one entry for
                    // each new code.
                    IEnumerable<string> oldContents = this.oldCodes.Where(code => code.Code == ayCode.Code).Select(code => code.Content);
                    foreach (string oldContent in oldContents)
                    {
                        AYCode newCode = ayCode.CopyData(oldContent);
                        // The earlier content is checked against the other rows; restoring to a
                        // text another row now uses is refused with the restore hint.
                        if (this.CheckText(newCode, true))
                        {
                            // Column 0 is bound to the Content field, so this writes the earlier
                            // text back into the record.
                            this.treeCodeList.FocusedNode.SetValue(0, oldContent);
                            this.DataBind();
                            this.RemoveEditCode(ayCode);
                            // The rows are checked again, so an error of the abandoned text goes.
                            this.CheckAllText();
                            this.OnEditNewValueChangedEvent();
                        }
                    }
                }
            }
            else if (e.Button.Kind == ButtonPredefines.Delete)
            {
                if (ayCode != null)
                {
                    this.OnDelAYCodeEvent(ayCode.Code);
                }
            }
        }

        /// <summary>
        /// CheckText
        /// </summary>
        /// <param name="aycode">aycode</param>
        /// <returns>True / False</returns>
        /// <Method name="CheckText" param="">相关表</Method>
        private bool CheckText(AYCode aycode, bool isRestore)
        {
            // Contents are compared untrimmed here, while the error list stores trimmed text. "A"
            // and "A " count as different contents.
            // Undo checks a copy of the row, so the row itself, with the same code, is left out.
            IEnumerable<AYCode> codes = this.CheckCodes.Where(code => code.Content == aycode.Content && (!isRestore || code.Code != aycode.Code));
            // An edited row already sits in CheckCodes, so a single match is itself and
            // duplication needs more than one. For undo any one match is a clash.
            if ((!isRestore && codes.Count() > 1) || (isRestore && codes.Count() > 0))
            {
                if (isRestore)
                {
                    this.lblErr.Text = "提示:恢复内容[" + aycode.Content.Trim() + "]已存在";
                }
                else
                {
                    this.lblErr.Text = "提示:内容[" + aycode.Content.Trim() + "]已存在";
                }
                // Duplicate contents are kept once each, trimmed, so two rows sharing "X" leave a
                // single "X" in the list.
                if (!this.AYCodeErrlist.Contains(aycode.Content.Trim()))
                {
                    this.AYCodeErrlist.Add(aycode.Content.Trim());
                }
                return false;
            }
            else
            {
                // On success this row's trimmed content leaves the list, and the label falls back
                // to the first error still listed, or clears.
                if (this.AYCodeErrlist.Contains(aycode.Content.Trim()))
                {
                    this.AYCodeErrlist.Remove(aycode.Content.Trim());
                }
                if (this.AYCodeErrlist.Count > 0)
                {
                    this.lblErr.Text = "提示:内容[" + AYCodeErrlist[0] + "]已存在";
                }
                else
                {
                    this.lblErr.Text = "";
                }
                return true;
            }
        }

        /// <summary>
        /// RemoveEditCode
        /// </summary>
        /// <param name="ayCode">ayCode</param>
        /// <Method name="RemoveEditCode" param="">相关表</Method>
        private void RemoveEditCode(AYCode ayCode)
        {
            // Only the first match is removed; EditValueChanged adds at most one entry per code.
            List<AYCode> editCodes = this.EditCodes.Where(code => code.Code == ayCode.Code).ToList();
            if (editCodes.Count > 0)
            {
                this.EditCodes.Remove(editCodes[0]);
            }
        }

        /// <summary>
        /// 拼接案由
        /// </summary>
        /// <returns></returns>
        /// <Method name="GetNewText" param="">相关表</Method>
        public string GetNewText()
        {
            string result = "";

            List<AYCode> editMatches, oldMatches;


            // Example: rows A and B2, where B2 is pending and its OldCodes entry holds B, give
            // ",A,B", trimmed to "A,B"; an empty list gives "".
            foreach (AYCode ayCode in CheckCodes)
            {
                editMatches = this.EditCodes.Where(code => code.Code == ayCode.Code).ToList();
                if (editMatches.Count > 0)
                {
                    oldMatches = this.OldCodes.Where(code => code.Code == ayCode.Code).ToList();
                    if (oldMatches.Count > 0)
                    {
                        // A pending row contributes the content of its OldCodes entry, not a later
                        // confirmed edit, since confirming leaves OldCodes as it is.
                        result = result + "," + oldMatches[0].Content;
                        continue;
                    }
                }
                // Rows not pending, or pending without an OldCodes entry, contribute their live
                // content.
                result = result + "," + ayCode.Content;

            }
            // Trim strips every leading and trailing comma, so commas at the ends of the first or
            // last content go too.
            return result.Trim(new char[] { ','});

        }


        /// <summary>
        /// 获取修改的案值
        /// </summary>
        /// <returns></returns>
        public AYCodeList GetNewAYCodes()
        {
            AYCodeList result = new AYCodeList();
            List<AYCode> editMatches, oldMatches;

            foreach (AYCode ayCode in CheckCodes)
            {
                editMatches = this.EditCodes.Where(code => code.Code == ayCode.Code).ToList();
                if (editMatches.Count > 0)
                {
                    oldMatches = this.OldCodes.Where(code => code.Code == ayCode.Code).ToList();
                    if (oldMatches.Count > 0)
                    {
                        // For a pending row the OldCodes entry itself is added; other rows add the
                        // live record from CheckCodes.
                        result.Add(oldMatches[0]);
                        continue;
                    }
                }
                result.Add(ayCode);

            }
            return result;
        }

        /// <summary>
        /// 案由集合
        /// </summary>
        public AYCodeList CheckCodes { get; set; }

        /// <summary>
        /// 案由集合
        /// </summary>
        public AYCodeList EditCodes { get; set; }

        //检查出现的错误信息
        public List<string> AYCodeErrlist;

        #endregion

        #region 网格事件绑定

        /// <summary>
        /// 网格数据绑定
        /// </summary>
        public void DataBind()
        {
            // Clearing the source first makes reassigning the same list object a change, so the
            // nodes are rebuilt in the list's current order.
            this.treeCodeList.DataSource = null;
            // Code is the key field of each record.
            this.treeCodeList.KeyFieldName = "Code";
            this.treeCodeList.DataSource = this.CheckCodes;
        }

        /// <summary>
        /// 退出并获取新的案由拼接
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // All rows are rechecked; only without errors are pending edits accepted and the
            // joined text raised, while the popup is asked to close either way.
            this.CheckAllText();
            if (AYCodeErrlist.Count <= 0)
            {
                this.EditCodes.Clear();
                this.OnEditNewValueChangedEvent();
            }
            this.OnCloseBasePopup();

        }

        /// <summary>
        /// 检查界面上的所有错误
        /// </summary>
        private void CheckAllText()
        {
            // Clearing first drops entries left by contents no longer in the list before every row
            // is checked again.
            AYCodeErrlist.Clear();
            foreach (AYCode aycode in CheckCodes)
            {
                this.CheckText(aycode,false);
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void DelALLAYCode()
        {
            // Every collection and the hint are reset and the empty list is rebound, so nothing
            // pending or in error remains.
            this.CheckCodes.Clear();
            this.AYCodeErrlist.Clear();
            this.OldCodes.Clear();
            this.EditCodes.Clear();
            this.lblErr.Text = "";
            this.DataBind();
        }
        #endregion
    }
}
