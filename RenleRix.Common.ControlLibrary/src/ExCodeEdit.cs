/*
 * Single-choice code picker built on the tree-list combo box: the popup tree has no check boxes,
 * and a label-and-text-box strip docked at the popup's bottom shows the chosen node's text. Tree
 * check changes reach _exTreeList_OnCheckTextChanged, which keeps the editor text, the strip's box
 * and the stored AYCode in step. The strip's confirm button writes the box text back as that
 * code's content and closes the popup. SetVauleCode and GetVauleCode set and read the stored code
 * from outside, and Value exchanges node ids with the tree.
 */
namespace RenleRix.Common.ControlLibrary
{
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTreeList.Nodes;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Data;

    [Serializable, ToolboxBitmap(typeof(PopupContainerEdit))]
    public class ExCodeEdit : ExTreeListComboBoxEdit
    {
        protected ucLabelButtonEidt _ucBtnEdit;
        /// <summary>
        /// Set once the confirm button is pressed and never cleared here; the check handler tests
        /// its own parameter of the same name instead.
        /// </summary>
        private bool isClick = false;
        /// <summary>
        /// Currently chosen code; null means nothing is chosen, and both DMValue and the check
        /// handler branch on that.
        /// </summary>
        private RenleRix.Common.ControlLibrary.Core.AYCode _vauleCode;

        public ExCodeEdit()
        {
            base.IsAY = true;
            base.IsCheckBoxes = false;
            base.IsPinyinSearch = true;

            this._ucBtnEdit = new ucLabelButtonEidt();
            this._ucBtnEdit.Dock = DockStyle.Bottom;
            this._vauleCode = new RenleRix.Common.ControlLibrary.Core.AYCode();

            this.popupContainerControl.Controls.Add(this._ucBtnEdit);

            // The box's default buttons are removed so the glyph button added next is its only
            // one, which TxtButton_ButtonClick recognises by its Glyph kind.
            this._ucBtnEdit.TxtButton.Properties.Buttons.Clear();
            DevExpress.XtraEditors.Controls.EditorButton btn = new DevExpress.XtraEditors.Controls.EditorButton() { Caption = "确定", Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, ToolTip = "确定修改的内容" };
            this._ucBtnEdit.TxtButton.Properties.Buttons.Add(btn);
            this._ucBtnEdit.TxtButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(TxtButton_ButtonClick);
       
            this.TreeListEx.DoubleClick += new EventHandler(TreeListEx_DoubleClick);
        }

        /// <summary>
        /// Closes the popup when parent nodes may be chosen, or when something is checked and the
        /// focused node is a leaf; double-clicking a branch otherwise leaves it open.
        /// </summary>
        private void TreeListEx_DoubleClick(object sender, EventArgs e)
        {
            if ((this.exTreeList.IsSelectedParentNode) || (this.exTreeList.CheckNodes.Count > 0 && this.exTreeList.TreeListEx.FocusedNode.HasChildren == false))
            {
                base.ClosePopup();
            }
        }

        private void TxtButton_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
            {
                this.isClick = true;
                // With nothing checked in the tree the press is ignored and the popup stays open.
                if (this.exTreeList.CheckNodes.Count == 0)
                {
                    return;
                }

                // The box text may have been edited by hand, so it overrides both the editor text
                // and the stored code's content while the code itself is kept.
                this.Text = this._ucBtnEdit.TxtButton.Text;
                _vauleCode.Content = _ucBtnEdit.TxtButton.Text;
                base.ClosePopup();
             
            }
        }

        protected override void _exTreeList_OnCheckTextChanged(string text, bool isClick, TreeListNode checkNode)
        {
            // The isClick parameter hides the field of the same name, so only the argument passed
            // in is tested.
            if (!isClick) return;
            // No code stored yet: the new text is taken as is, and the first checked node, if any,
            // becomes the code.
            if (_vauleCode == null)
            {
                this.Text = text;
                this._ucBtnEdit.TxtButton.Text = text;
                if (exTreeList.CheckNodes.Count > 0)
                {
                    _vauleCode = GetAYCodeByNode(exTreeList.CheckNodes[0]);
                }
            }
            else
            {
                if (exTreeList.CheckNodes.Count > 0)
                {
                    RenleRix.Common.ControlLibrary.Core.AYCode nowAYCode = GetAYCodeByNode(exTreeList.CheckNodes[0]);
                    // Re-reporting the same code changes nothing, so wording typed into the box
                    // for that code is kept; e.g. stored code K with edited content and first
                    // checked node still K leaves the text alone.
                    if (nowAYCode.Code != _vauleCode.Code)
                    {
                        this.Text = text;
                        this._ucBtnEdit.TxtButton.Text = text;
                        _vauleCode = nowAYCode;
                    }
                }
                else
                {
                    // Nothing checked any more: text, box and code are all cleared.
                    this.Text = string.Empty;
                    this._ucBtnEdit.TxtButton.Text = string.Empty;
                    _vauleCode = null;
                   
                }
            }
        }

        /// <summary>
        /// After DelText removes the editor text, the stored code and box are dropped only when no
        /// node is left checked.
        /// </summary>
        protected override void BackDelText()
        {
            DelText(this.Text);
            if (this.exTreeList.CheckNodes.Count == 0)
            {
                _vauleCode = null;
                this._ucBtnEdit.TxtButton.Text = string.Empty;
            }
        }

        /// <summary>
        /// Forced off: the getter always returns false and the setter ignores its value, since this
        /// editor picks a single node.
        /// </summary>
        [Browsable(false)]
        public override bool IsCheckBoxes
        {
            get
            {
                return false;
            }
            set
            {
                base.IsCheckBoxes = false;
            }
        }

        [Browsable(false)]
        public override int MaxCheckedNum
        {
            get
            {
                return base.MaxCheckedNum;
            }
            set
            {
                base.MaxCheckedNum = value;
            }
        }

        /// <summary>
        /// The stored code's ToString, or an empty string when no code is chosen.
        /// </summary>
        public object DMValue
        {
            get { return (_vauleCode != null) ? _vauleCode.ToString() : string.Empty; }
        }

        public override object Value
        {
            get
            {
                return this.exTreeList.Value;
            }
            set
            {
       
                // Accepts an object array of node ids or a comma-separated string of them, e.g.
                // "a,b" becomes { "a", "b" }; null, an empty string or any other type leaves ids
                // null.
                object[] ids = value as object[];
                if (ids == null && !string.IsNullOrEmpty(value as string))
                {
                    ids = value.ToString().Split(new char[] { ',' });
                }
           
                // No ids: all tree values are removed and the raw value goes to EditValue.
                if(ids==null)
                {
                    _vaulesID = ids;
                    exTreeList.DelAllValues();
                    this.EditValue = value;
                }
                else
                {
                    // The tree checks the nodes for the ids, the ids are kept in _vaulesID, and
                    // the editor shows the tree's resulting text.
                    exTreeList.Value = ids;
                    _vaulesID = ids;
                    isShowDefVaule = true;
              
                    this.Text = exTreeList.Text;
                }
               
            }
        }

        public override bool IsSelectedParentNode
        {
            get
            {
                return base.IsSelectedParentNode;
            }
            set
            {
                base.IsSelectedParentNode = value;
            }
        }


        /// <summary>
        /// Selects the tree node whose id is the code's Code and shows the code's Content rather
        /// than the node's own text; a null code is stored, but text and selection are left
        /// unchanged.
        /// </summary>
        public void SetVauleCode(RenleRix.Common.ControlLibrary.Core.AYCode ayCode)
        {
            _vauleCode = ayCode;
            if (_vauleCode != null)
            {
                SetDefaultVaulesByID(new object[] { _vauleCode.Code });
               
                this.Text = _vauleCode.Content;
                this._ucBtnEdit.TxtButton.Text = _vauleCode.Content;
            }
        }

        public RenleRix.Common.ControlLibrary.Core.AYCode GetVauleCode()
        {
            return _vauleCode;
        }

        /// <summary>
        /// Reads a public property of the given name from the node's bound record by reflection,
        /// returning an empty string when the record type has no such property.
        /// </summary>
        private object GetObjNodeValue(TreeListNode node, string name)
        {
            object record = TreeListEx.GetDataRecordByNode(node);
            PropertyInfo pInfo = record.GetType().GetProperty(name);
            if (pInfo != null)
            {
                return pInfo.GetValue(record, null);
            }
            return "";
        }

        /// <summary>
        /// Same lookup for records bound as DataRowView, reading the named column; other record
        /// types give an empty string.
        /// </summary>
        private object GetRowNodeValue(TreeListNode node, string name)
        {
            object record = TreeListEx.GetDataRecordByNode(node);
            DataRowView dr = record as DataRowView;
            if (dr != null)
            {
                return dr[name];
            }
            return "";
        }
    }

 
}
