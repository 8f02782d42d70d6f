/*
 * A popup editor that hosts an ExTreeList inside a PopupContainerControl and keeps the edit box
 * text in step with the tree. In checkbox mode that text is the comma-joined first-column values
 * of the checked nodes. Keys typed into the box are forwarded to the tree's search box and open
 * the popup. Left, Right and mouse clicks select one comma-separated segment at a time, and Back
 * or Delete unchecks nodes whose values have left the text. Value and SetDefaultVaulesByID leave
 * pending IDs that the next ShowPopup applies, and DataSourceIn and DataSourceIns narrow the bound
 * data by code lists or ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

using RenleRix.Common.ControlLibrary.Core;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// Most designer-visible properties here only forward to the hosted ExTreeList, so their
    /// behaviour and defaults are decided there.
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(PopupContainerEdit))]
    public class ExTreeListComboBoxEdit : PopupContainerEdit, IControl, IDataProvider, IDisposable, IValidatorOperator,
                                          ICodeDom
    {
        #region Instance variables

        /// <summary>
        /// Holds exTreeList and is the editor's PopupControl; the DataSource setter also adds it to
        /// this control's Controls, and Dispose sets it to null.
        /// </summary>
        protected PopupContainerControl popupContainerControl;
        /// <summary>
        /// Created on first read of PropertyOperator and reused afterwards.
        /// </summary>
        protected IPropertyOperator propertyOperator;

        /// <summary>
        /// Passed by ref into ValidateAllOperator.ValidateAll, so that call can assign the provider
        /// that is kept here.
        /// </summary>
        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;
        /// <summary>
        /// Stays null until DataProvider is assigned; until then the DataProvider getter stores and
        /// returns this editor itself.
        /// </summary>
        protected IDataProvider dataProvider;
        /// <summary>
        /// Source of the editor's text: its search box txtSecrch receives typed keys and its
        /// CheckNodes list is joined into the text.
        /// </summary>
        protected ExTreeList exTreeList;

        /// <summary>
        /// 允许自动弹出
        /// </summary>
        private bool _allowAutoPopup = false;
        /// <summary>
        /// 允许自动弹出
        /// </summary>
        public bool AllowAutoPopup
        {
            get { return _allowAutoPopup; }
            set { _allowAutoPopup = value; }
        }

        /// <summary>
        /// When true, GotFocus neither sets focusFlag nor opens the popup automatically.
        /// </summary>
        private bool _isRightClick = false;

        private bool IsRightClick
        {
            get { return _isRightClick; }
            set { _isRightClick = value; }
        }

        /// <summary>
        /// Set false while the tree's check text is written into Text and true afterwards; GotFocus
        /// sets it to the opposite of IsAY.
        /// </summary>
        public bool IsUseCopySetting
        {
            set { _isUseCopySetting = value; }
            get { return _isUseCopySetting; }
        }
        #endregion Instance variables


        public ExTreeListComboBoxEdit()
            : base()
        {
            // Every flag starts cleared, with segment 0 as the selected segment and no pending
            // default IDs.
            focusFlag = false;
            _isUseCopySetting = false;
            selectedIndex = 0;
            IsAY = false;
            IsAlreadySearch = false;
            _vaulesID = null;
            isShowDefVaule = false;

            // The tree fills the popup container, which becomes the control that base ShowPopup
            // displays.
            exTreeList = new ExTreeList();
            exTreeList.Dock = DockStyle.Fill;

            popupContainerControl = new PopupContainerControl();
            popupContainerControl.Controls.Add(exTreeList);
            this.Properties.PopupControl = popupContainerControl;
            // Only the width at construction; ShowPopup later widens the popup to at least the
            // editor width.
            popupContainerControl.Width = this.Width;

            TextChanged += new EventHandler(ExTreeListComboBoxEdit_TextChanged);
            // Standard style keeps the box editable, so keys reach the KeyPress handler that
            // redirects them to the search box.
            this.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

            this.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(ExTreeListComboBoxEdit_Closed);
            this.MouseUp += new MouseEventHandler(ExTreeListComboBoxEdit_MouseUp);
            this.KeyUp += new KeyEventHandler(ExTreeListComboBoxEdit_KeyUp);
            this.KeyPress += new KeyPressEventHandler(ExTreeListComboBoxEdit_KeyPress);
            this.GotFocus += new EventHandler(ExTreeListComboBoxEdit_GotFocus);
            this.LostFocus += new EventHandler(ExTreeListComboBoxEdit_LostFocus);

            // In the search box Down moves into the tree and Up returns to the editor and closes
            // the popup.
            exTreeList.txtSecrch.KeyDown += new KeyEventHandler(txtSecrch_KeyDown);
            // Fires when the tree's checked text changes and copies it into Text.
            exTreeList.OnCheckTextChanged += _exTreeList_OnCheckTextChanged;
            this.TreeListEx.MouseDoubleClick += new MouseEventHandler(TreeListEx_MouseDoubleClick);

            this.TreeListEx.KeyDown += new KeyEventHandler(TreeListEx_KeyDown);

            AllowAutoPopup = false;
            // Hides four base context menu entries, then adds the two custom ones. Paste is
            // inserted at 3 first so indices 0 to 2 are unchanged, and Items[2] still refers to
            // the same entry when Copy is inserted. Each image argument is read before its
            // insertion, so each new item takes the image of the entry it is placed before.
            this.Menu.Items[1].Visible = false;
            this.Menu.Items[4].Visible = false;
            this.Menu.Items[2].Visible = false;
            this.Menu.Items[3].Visible = false;
            this.Menu.Items.Insert(3, new DXMenuItem("粘贴", new EventHandler(PasteMenuItem_Click),
                                                   this.Menu.Items[3].Image));
            this.Menu.Items.Insert(2, new DXMenuItem("复制", new EventHandler(CopyMenuItem_Click),
                                                    this.Menu.Items[2].Image));
        }
        private void PasteMenuItem_Click(object sender, EventArgs e)
        {
            // Raising the flag lets the TextChanged handler copy the pasted text into the tree's
            // search box.
            IsAlreadySearch = true;
            base.Paste();
        }

        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is copied when the box is empty. The SelectAll call binds to this class's
            // own SelectAll, which forwards to the tree, and the true argument keeps the clipboard
            // data after the application exits.
            if (!string.IsNullOrEmpty(this.Text))
            {
                this.SelectAll();
                Clipboard.SetDataObject(this.Text, true);
            }
        }

        protected override DXPopupMenu Menu
        {
            get
            {
                return base.Menu;
            }
        }

        /// <summary>
        /// True from GotFocus (unless right-click) until LostFocus. It decides whether a button
        /// press is passed to the base and whether a typed key starts a new search.
        /// </summary>
        private bool focusFlag;

        private bool _isUseCopySetting;

        /// <summary>
        /// Index of the comma-separated segment last selected in Text; Left and Right step from it
        /// and wrap around.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// When true, GotFocus clears IsUseCopySetting and ShowPopup applies pending default IDs
        /// only when the box already holds text.
        /// </summary>
        public bool IsAY;

        /// <summary>
        /// Set by Paste or a Control-modified key press and cleared by the next TextChanged, which
        /// then mirrors Text into the search box.
        /// </summary>
        bool IsAlreadySearch;

        /// <summary>
        /// IDs from the last Value or SetDefaultVaulesByID call; ShowDefValeState passes them back
        /// to the tree when the popup opens.
        /// </summary>
        protected object[] _vaulesID;
        /// <summary>
        /// Set together with _vaulesID and cleared by ShowDefValeState, so pending IDs are applied
        /// on at most one popup opening per assignment.
        /// </summary>
        protected bool isShowDefVaule;//是否显示默认值

        private void TreeListEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Up on the first visible root node leaves the tree: to the end of the search text
            // when the search box is shown, else back to the editor. Return closes the popup,
            // which in checkbox mode rewrites Text.
            if (e.KeyCode == Keys.Up)
            {
                if (IsFirstVisibleRootFocused())
                {
                    if (exTreeList.txtSecrch.Visible)
                    {
                        exTreeList.txtSecrch.Focus();
                        exTreeList.txtSecrch.SelectionStart = exTreeList.txtSecrch.Text.Length;
                    }
                    else
                    {
                        this.Focus();
                    }
                }
            }
            else if (e.KeyCode == Keys.Return)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Hook run on Back or Delete key up with the text after the deletion; overrides can change
        /// how removed segments are handled.
        /// </summary>
        protected virtual void BackDelText()
        {
            DelText(this.Text);
        }

        private bool IsFirstVisibleRootFocused()
        {
            // Only root-level nodes are considered. First throws when no root node is visible and
            // FocusedNode.Id throws when no node is focused; both land in the catch and give
            // false.
            try
            {
                TreeListNode node = TreeListEx.Nodes.Cast<TreeListNode>().Where(z => z.Visible).First();
                if (node != null && node.Id == TreeListEx.FocusedNode.Id)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private void TreeListEx_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // In checkbox mode a double-click expands a node that has children; a leaf, or no
            // focused node, closes the popup, which also syncs Text to the checked nodes.
            TreeListNode node = TreeListEx.FocusedNode;
            if (!IsCheckBoxes)
            {
                if (!IsSelectedParentNode)
                {
                    if (node != null && node.Nodes.Count > 0)
                    {
                        node.Expanded = node.Expanded;
                    }
                }
            }
            else
            {
                if (node != null && node.Nodes.Count > 0)
                {
                    node.Expanded = true;
                }
                else ClosePopup();
            }
        }

        protected virtual void _exTreeList_OnCheckTextChanged(string text, bool isClick, TreeListNode checkNode)
        {
            // IsUseCopySetting is lowered only while Text is assigned. A change made by clicking
            // also closes the popup.
            IsUseCopySetting = false;
            this.Text = text;
            IsUseCopySetting = true;
            if (isClick)
            {
                this.ClosePopup();
            }
        }

        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            // While the popup is shown and the editor does not hold focus, the button press is
            // swallowed; otherwise base handling runs.
            if (popupContainerControl.Visible && !focusFlag)
            {
            }
            else
            {
                base.OnPressButton(buttonInfo);
            }


        }

        /// <summary>
        /// Empty override, so the base handling that runs on this mouse-down event is skipped.
        /// </summary>
        protected override void OnMouseDownClosePopup()
        {
        }

        private void txtSecrch_KeyDown(object sender, KeyEventArgs e)
        {
            // Down hands focus to the tree so arrow keys can walk the matches; Up returns to the
            // editor and closes the popup.
            if (e.KeyCode == Keys.Down)
            {
                TreeListEx.Focus();
            }
            else if (e.KeyCode == Keys.Up)
            {
                this.Focus();
                ClosePopup();
            }
        }

        private void ExTreeListComboBoxEdit_GotFocus(object sender, EventArgs e)
        {
            // A right-click focus leaves both focusFlag and the popup untouched.
            IsUseCopySetting = !IsAY; //获得焦点时，是否从复制文本
            if (IsRightClick)
            {

            }
            else
            {
                focusFlag = true;
                if (!this.popupContainerControl.Visible)
                {
                    // Auto popup is off by default and opens only if the popup is not already
                    // visible.
                    if (AllowAutoPopup)
                    {
                        this.ShowPopup();
                    }
                }
            }

        }

        private void ExTreeListComboBoxEdit_LostFocus(object sender, EventArgs e)
        {
            // Cleared so that OnPressButton passes a later button press to the base class and
            // KeyPress extends the search text rather than restarting it.
            focusFlag = false;
        }

        private void ExTreeListComboBoxEdit_TextChanged(object sender, EventArgs e)
        {
            // One-shot: after a paste or Control-key change the whole Text becomes the search text
            // with the caret at its end. IsChecks is raised only while the search text is
            // assigned.
            if (IsAlreadySearch)
            {
                exTreeList.IsChecks = true;
                exTreeList.txtSecrch.Text = this.Text;
                exTreeList.txtSecrch.Focus();
                exTreeList.txtSecrch.SelectionStart = exTreeList.txtSecrch.Text.Length;
                exTreeList.IsChecks = false;
                IsAlreadySearch = false;
            }
        }

        private void ExTreeListComboBoxEdit_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The flag is raised first so that a Control-modified key, such as a paste shortcut,
            // leaves it set for the following TextChanged.
            IsAlreadySearch = true;
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {

            }
            else
            {
                IsAlreadySearch = false;
                // While the editor holds focus the search text is cleared, so the typed character
                // starts a new search rather than extending an old one.
                if (focusFlag)
                {
                    exTreeList.txtSecrch.Text = "";
                }

                // Backspace and Enter stay in the editor; any other character is marked handled,
                // so it is not inserted into Text, and is appended to the search box before the
                // popup opens.
                char[] passThroughChars = { '\b', '\r' };

                if (!passThroughChars.Contains(e.KeyChar))
                {
                    e.Handled = true;
                    exTreeList.txtSecrch.Text = exTreeList.txtSecrch.Text + e.KeyChar.ToString();
                    exTreeList.txtSecrch.Focus();
                    exTreeList.txtSecrch.SelectionStart = exTreeList.txtSecrch.Text.Length;
                    ShowPopup();
                }
            }
        }

        private void ExTreeListComboBoxEdit_KeyUp(object sender, KeyEventArgs e)
        {
            // Right and Left step through the comma segments and wrap. With Text "01,02,03": Right
            // from segment 2 goes to 0, and Left from 0 gives -1, so the last segment 2 is
            // selected. If selectedIndex lies past the end after the text shrank, Left selects
            // nothing and Right selects segment 0.
            if (!string.IsNullOrEmpty(this.Text))
            {
                string[] codes = this.Text.Split(',');
                if (e.KeyCode == Keys.Right)
                {
                    if (codes.Length > selectedIndex + 1)
                    {
                        SelectText(codes, selectedIndex + 1);
                    }
                    else
                    {
                        SelectText(codes, 0);
                    }
                }
                else if (e.KeyCode == Keys.Left)
                {
                    if ((selectedIndex - 1) >= 0 && codes.Length > (selectedIndex - 1))
                    {
                        SelectText(codes, selectedIndex - 1);
                    }
                    else if ((selectedIndex - 1) < 0)
                    {
                        SelectText(codes, codes.Length - 1);
                    }
                }
            }
            // Runs on key up, so Text already lacks the deleted characters when it is compared
            // with the checked nodes.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                BackDelText();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Down opens the popup after base key handling has run.
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Down)
            {
                ShowPopup();
            }
        }

        private void SelectText(string[] codes, int index)
        {
            // The offset of each segment is the sum of the earlier lengths plus one per comma. For
            // codes {"01","002","3"} and index 2: start goes 0, 3, 7 and the selection is (7, 1).
            // An index outside the array selects nothing and leaves selectedIndex as it was.
            int start = 0;
            for (int i = 0; i < codes.Length; i++)
            {
                if (index == i)
                {
                    this.Select(start, codes[i].Length);
                    selectedIndex = i;
                    this.SelectionStart = start;
                    break;
                }
                else if (i != codes.Length - 1)
                {
                    start += codes[i].Length + 1;
                }
                else
                {
                    start += codes[i].Length;
                }
            }
        }

        private void ExTreeListComboBoxEdit_MouseUp(object sender, MouseEventArgs e)
        {
            // A left click selects the whole segment under the caret.
            if (e.Button == MouseButtons.Left)
            {
                SetSelectText();

            }
        }

        private void SetSelectText()
        {
            // Segment bounds are inclusive at both ends. For "01,02", segment 0 spans 0..2 and
            // segment 1 spans 3..5, so caret 2 selects "01" and caret 3 selects "02". Empty text
            // selects nothing.
            int index = this.SelectionStart;
            if (!string.IsNullOrEmpty(this.Text))
            {
                string[] codes = this.Text.Split(',');
                int start = 0, end = 0;
                for (int i = 0; i < codes.Length; i++)
                {
                    end = start + codes[i].Length;
                    if (start <= index && index <= end)
                    {
                        this.Select(start, codes[i].Length);
                        selectedIndex = i;
                        break;
                    }
                    start = end + 1;
                }
            }
        }

        protected virtual void DelText(string text)
        {
            // Non-empty text unchecks the nodes missing from it, repaints and reselects the
            // segment at the caret; empty text clears every value in the tree.
            if (!string.IsNullOrEmpty(text))
            {
                SetVaules(text);
                Refresh();
                SetSelectText();
            }
            else
            {
                exTreeList.DelAllValues();
            }
        }

        /// <summary>
        /// 设置选择状态
        /// </summary>
        /// <param name="vaule"></param>
        private void SetVaules(string vaule)
        {
            // Checked nodes whose values are missing from the text are gathered first and
            // unchecked in a second loop, so CheckNodes is not changed while it is enumerated.
            // Text is then rebuilt from the nodes still checked: with "01","02","03" checked and
            // the text edited to "01,,03", node "02" is unchecked and Text becomes "01,03".
            if (!string.IsNullOrEmpty(vaule))
            {
                List<TreeListNode> nodes = new List<TreeListNode>();

                if (TreeListEx.Nodes.Count > 0 && IsCheckBoxes)
                {
                    string[] arrVaule = vaule.Split(',');
                    foreach (TreeListNode node in exTreeList.CheckNodes)
                    {
                        if (CheckIsDel(node, arrVaule))
                        {
                            nodes.Add(node);
                        }
                    }
                    foreach (TreeListNode node in nodes)
                    {
                        node.Checked = false;
                        exTreeList.AfterCheckNode(node);
                    }
                }
                string text = GetCheckedVaules();
                if (!string.IsNullOrEmpty(text))
                {
                    this.Text = text.Trim(',');
                }
                else
                {
                    this.Text = text;
                }
            }

        }

        /// <summary>
        /// 根据编码,删除已选择节点
        /// </summary>
        /// <param name="code"></param>
        protected void DelCheckedNode(string code)
        {
            // Matches on the key code from GetAYCodeByNode rather than the display value, and
            // unchecks only the first match, running AfterCheckNode so the tree updates its own
            // state.
            TreeListNode selectedNode = null;
            foreach (TreeListNode node in exTreeList.CheckNodes)
            {
                var ay = GetAYCodeByNode(node);
                if (ay.Code == code)
                {
                    selectedNode = node;
                    break;
                }
            }
            if (selectedNode != null)
            {
                selectedNode.Checked = false;
                exTreeList.AfterCheckNode(selectedNode);
            }
        }

        private bool CheckIsDel(TreeListNode node, string[] arrVaule)
        {
            // True when the node's first-column value equals no text entry. A value that is not a
            // string reads as null and matches nothing, so such a node counts as removed.
            var selectedVaule = arrVaule.Where(vaule => vaule == node.GetValue(0) as string);
            if (selectedVaule.Count() > 0)
            {
                return false;
            }
            return true;
        }

        private void ExTreeListComboBoxEdit_Closed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
            // Routes every close through the override so that in checkbox mode Text is rewritten
            // from the checked nodes.
            ClosePopup();
        }

        public override void ShowPopup()
        {
            // The popup is never narrower than the editor but may stay wider. After base show,
            // focus goes to the search box with the caret at the end, or to the tree when no
            // search box is shown.
            if (popupContainerControl.Width < this.Width)
            {
                popupContainerControl.Width = this.Width;
            }
            base.ShowPopup();
            if (exTreeList.txtSecrch.Visible)
            {
                exTreeList.txtSecrch.Focus();
                exTreeList.txtSecrch.SelectionStart = exTreeList.txtSecrch.Text.Length;
            }
            else
            {
                TreeListEx.Focus();
            }
            // Pending default IDs are applied here; in IsAY mode only when the box already holds
            // text.
            if (IsAY)
            {
                if (!string.IsNullOrEmpty(this.Text))
                {
                    ShowDefValeState();
                }
            }
            else
            {
                ShowDefValeState();
            }
        }

        private void ShowDefValeState()
        {
            // IDs are reapplied only when the tree already has checked nodes. The flag is cleared
            // after the call because SetDefaultVaulesByID raises it again.
            if (isShowDefVaule)
            {
                if (exTreeList.CheckNodes.Count > 0) //设置选中项目
                {
                    SetDefaultVaulesByID(_vaulesID);
                }
                isShowDefVaule = false;
            }
        }

        public override void ClosePopup()
        {
            // In checkbox mode Text is rewritten from the checked nodes before closing, which
            // discards any half-typed text.
            if (IsCheckBoxes)
            {
                this.Text = GetCheckedVaules();
            }

            base.ClosePopup();
        }

        public virtual void ClosePopupByBase()
        {
            // Closes without rewriting Text from the checked nodes.
            base.ClosePopup();
        }

        private string GetCheckedVaules()
        {
            // Joins the first-column values with a trailing comma and trims it: values 01 and 02
            // give "01,02", and no checked nodes give an empty string.
            string text = "";
            foreach (TreeListNode node in exTreeList.CheckNodes)
            {
                text = text + node.GetValue(0) + ",";
            }
            return text.Trim(',');
        }



        [Browsable(false)]
        public TreeList TreeListEx
        {
            get
            {
                // The inner TreeList, used here for focus, key handling and reading node records.
                return exTreeList.TreeListEx;
            }
        }

        [Browsable(true)]
        [Description("是否使用特殊选中状态")]
        [DisplayName("是否使用特殊选中状态")]
        public virtual bool IsTakeSpecialCheckStatus
        {
            get
            {
                return exTreeList.IsTakeSpecialCheckStatus;
            }
            set
            {
                exTreeList.IsTakeSpecialCheckStatus = value;
            }
        }

        /// <summary>
        /// 是否复选
        /// </summary>
        [Browsable(true)]
        [DisplayName("是否复选")]
        [Description("是否复选")]
        public virtual bool IsCheckBoxes
        {
            get
            {
                // Checkbox mode is the tree's ShowCheckBoxes option. It switches ClosePopup,
                // SetVaules and the double-click handler to their checkbox paths.
                return TreeListEx.OptionsView.ShowCheckBoxes;
            }
            set
            {
                TreeListEx.OptionsView.ShowCheckBoxes = value;
            }
        }

        /// <summary>
        /// 是否拼音检索
        /// </summary>
        [Browsable(true)]
        [Description("是否拼音检索")]
        [DisplayName("是否检索")]
        public virtual bool IsPinyinSearch
        {
            get
            {
                return exTreeList.IsPinyinSearch;
            }
            set
            {
                exTreeList.IsPinyinSearch = value;
            }
        }
        [DisplayName("可选父节点")]
        [Browsable(true)]
        [Description("是否可以选择父节点")]
        public virtual bool IsSelectedParentNode
        {
            get
            {
                return exTreeList.IsSelectedParentNode;
            }
            set
            {
                exTreeList.IsSelectedParentNode = value;
            }
        }
        /// <summary>
        /// 最大可以选择的节点数
        /// </summary>
        [Browsable(true)]
        [Description("复选时最多可以选择多少个节点")]
        [DisplayName("最大选中节点")]
        public virtual int MaxCheckedNum
        {
            get
            {
                return exTreeList.MaxCheckedNum;
            }
            set
            {
                // Zero or negative values are ignored and leave the previous limit.
                if (value > 0)
                {
                    exTreeList.MaxCheckedNum = value;
                }
            }
        }

        /// <summary>
        /// 数据监听者
        /// </summary>
        [Browsable(false)]
        public IDataProvider DataProvider { get { return dataProvider ?? (dataProvider = this); } set { dataProvider = value; } }
       
        /// <summary>
        /// 数据标记
        /// </summary>
        [Browsable(false)]
        public ExDataObject DataTag { get; set; }

        /// <summary>
        /// 属性操作器
        /// </summary>
        [Browsable(false)]
        public IPropertyOperator PropertyOperator { get { return propertyOperator ?? (propertyOperator = new PropertyOperator(this)); } }
 
        /// <summary>
        /// 自定义序列化接口实现
        /// </summary>
        [Browsable(false)]
        public ICustomSerializer CustomSerializer { get; set; }

        public virtual object DataSource
        {
            get
            {
                return exTreeList.DataSource;
            }
            set
            {
                // The popup is added to this control and shown at zero size while the tree
                // receives the data, then hidden and given the editor width and 240 pixels of
                // height.
                popupContainerControl.Size = new Size(0, 0);
                if (!this.Controls.Contains(popupContainerControl))
                {
                    this.Controls.Add(popupContainerControl);
                }
                popupContainerControl.Show();
                exTreeList.DataSource = value;
                popupContainerControl.Visible = false;
                popupContainerControl.Size = new Size(this.Width, 240);
            }
        }

        public virtual object Value
        {
            get
            {
                return exTreeList.Value;
            }
            set
            {
                // Accepts an object array or a comma-separated string, so "01,02" becomes
                // {"01","02"}. Null, an empty string or any other type clears the tree's values,
                // forgets pending IDs and stores the raw value as EditValue. Otherwise the tree
                // takes the values, the IDs wait for the next popup and Text is copied from the
                // tree.
                object[] vaules = value as object[];
                if (vaules == null && !string.IsNullOrEmpty(value as string))
                {
                    vaules = value.ToString().Split(',');
                }
                if (vaules == null)
                {
                    _vaulesID = vaules;
                    exTreeList.DelAllValues();
                    base.EditValue = value;
                }
                else
                {
                    exTreeList.Value = vaules;
                    _vaulesID = vaules;
                    isShowDefVaule = true;
                    this.Text = exTreeList.Text;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first. The null check on the popup keeps the tree and popup
            // from being disposed twice.
            base.Dispose(disposing);
            if (disposing)
            {
                if (popupContainerControl != null)
                {
                    exTreeList.Dispose();
                    popupContainerControl.Dispose();
                    popupContainerControl = null;
                }
            }
        }
       
        [Browsable(false)]
        public DataProviderData ProviderData
        {
            // Forwarded to the tree; DataSourceIn, DataSourceIns and GetAYCodeByNode read its data
            // type and field names.
            get { return exTreeList.ProviderData; }
            set { exTreeList.ProviderData = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DisplayName("验证方式集合")]
        [Browsable(true)]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        [Description("验证方式集合")]
        [Category("验证")]
        public virtual ValidatorCollection Validators { get { return exTreeList.Validators; } set { exTreeList.Validators = value; } }
        [Browsable(false)]
        public IValidatorOperator ValidatorOperator { get { return this; } }

        /// <summary>
        /// 全部验证,并且显示验证结果在DXErrorProvider控件上
        /// </summary>
        /// <param name="IsShowErrIco">是否显示错误图标</param>
        /// <returns>验证结果</returns>
        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            // This editor is passed both as the control and as the validator source, with the
            // error provider passed by ref.
            ValidateAllOperator op = new ValidateAllOperator();
            return op.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);
        }
        /// <summary>
        /// 通过ID设置默认选中值,设置默认值的前提条件是IsSpecialSelected,false为选中状态，true为特殊选择状态
        /// </summary>
        /// <param name="vaulesID"></param>
        public void SetDefaultVaulesByID(object[] vaulesID)
        {
            // Raising the flag makes the next ShowPopup pass the same IDs to the tree again; Text
            // takes the tree's text right away.
            _vaulesID = vaulesID;
            isShowDefVaule = true;
            exTreeList.SetDefaultVaulesByID(vaulesID);
            this.Text = exTreeList.Text;
        }

        [DisplayName("焦点行颜色")]
        [Browsable(true)]
        [Description("焦点行显示的背景颜色")]
        public virtual Color FocusedBackColor
        {
            get
            {
                return exTreeList.FocusedBackColor;
            }
            set
            {
                exTreeList.FocusedBackColor = value;
            }
        }
        [DisplayName("检索节点颜色")]
        [Description("检索到节点的颜色")]
        [Browsable(true)]
        public virtual Color SearchNodeBackColor
        {
            get
            {
                return exTreeList.SearchNodeBackColor;
            }
            set
            {
                exTreeList.SearchNodeBackColor = value;
            }
        }

        [Browsable(true)]
        [Description("是否绘制检索节点和焦点节点颜色")]
        [DisplayName("绘制节点颜色")]
        public virtual bool IsBrushNodeBackColor
        {
            get
            {
                return exTreeList.IsBrushNodeBackColor;
            }
            set
            {
                exTreeList.IsBrushNodeBackColor = value;
            }
        }

        public void ClearSearchNode()
        {
            // Forwarded to the tree.
            exTreeList.ClearSearchNode();
        }
        protected AYCode GetAYCodeByNode(TreeListNode node)
        {
            // Builds key, first display column and parent codes for a node. DataTable sources read
            // DataRowView columns and entity sources read properties by reflection. Non-string
            // values read as null. The result is null when ProviderData is not
            // TreeDataProviderData, when the data type is neither kind, or when the record is not
            // a DataRowView.
            AYCode ay = null;
            TreeDataProviderData treeData = ProviderData as TreeDataProviderData;
            if (treeData != null)
            {
                if (ProviderData.EnumDataType == DataSourceType.DataTableResource)
                {

                    var dataRecord = TreeListEx.GetDataRecordByNode(node) as DataRowView;
                    if (dataRecord != null)
                    {
                        ay = new AYCode();
                        ay.Code = dataRecord[treeData.KeyFieldName] as string;
                        if (treeData.ColumnNames.Length > 0)
                        {
                            ay.Content = dataRecord[treeData.ColumnNames[0]] as string;
                        }
                        ay.ParentCode = dataRecord[treeData.ParentFieldName] as string;
                    }
                }
                else if (ProviderData.EnumDataType == DataSourceType.EntityResource)
                {
                    ay = new AYCode();
                    ay.Code = GetObjNodeValue(node, treeData.KeyFieldName) as string;
                    if (treeData.ColumnNames.Length > 0)
                    {
                        ay.Content = GetObjNodeValue(node, treeData.ColumnNames[0]) as string;
                    }
                    ay.ParentCode = GetObjNodeValue(node, treeData.ParentFieldName) as string;
                }
            }
            return ay;
        }

        private object GetObjNodeValue(TreeListNode node, string name)
        {
            // A missing property gives an empty string rather than null.
            var item = TreeListEx.GetDataRecordByNode(node);
            var propInfo = item.GetType().GetProperty(name);

            if (propInfo != null)
            {
                return propInfo.GetValue(item, null);
            }
            return "";
        }

        [Browsable(true)]
        [Description("是否显示编码和内容")]
        [DisplayName("显示编码")]
        public bool IsShowCode
        {
            get
            {
                // Forwarded to the tree.
                return exTreeList.IsShowCode;
            }
            set
            {
                exTreeList.IsShowCode = value;
            }
        }

        [Description("是否显示全选")]
        [DisplayName("显示全选")]
        [Browsable(true)]
        public bool IsShowAllCheck
        {
            get
            {
                return exTreeList.IsShowAllCheckButton;
            }
            set
            {
                exTreeList.IsShowAllCheckButton = value;
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll()
        {
            // Hides the base SelectAll, so every call on this editor, including the Copy menu
            // item, forwards to the tree.
            exTreeList.SelectAll();
        }


        /// <summary>
        /// 树数据过滤IN
        /// </summary>
        /// <param name="condition">数据范围过滤条件</param>
        public void DataSourceIn(string condition)
        {
            // An empty condition or a None data type leaves the data unchanged.
            if (string.IsNullOrEmpty(condition))
            {
                return;
            }
            switch (ProviderData.EnumDataType)
            {
                case DataSourceType.None:
                    {
                        return;
                    }
                case DataSourceType.EntityResource:
                    {
                        // Only root-level nodes are tested. A record without the key property is
                        // neither hidden nor kept, and the kept records are rebound through the
                        // DataSource setter, which replaces the tree's contents.
                        List<object> vaules = new List<object>();

                        var nodes = exTreeList.TreeListEx.Nodes.Cast<TreeListNode>().ToList();
                        foreach (TreeListNode node in nodes)
                        {
                            var item = exTreeList.TreeListEx.GetDataRecordByNode(node);
                            var propInfo = item.GetType().GetProperty(exTreeList.TreeListEx.KeyFieldName);

                            if (propInfo != null)
                            {
                                // The key must equal one of the listed codes, which may be quoted
                                // as in the table filter ("01,03" or "'01','03'"); a null key
                                // matches none.
                                if (!condition.Split(',').Select(code => code.Trim().Trim('\'')).Contains(propInfo.GetValue(item, null) as string))
                                {
                                    node.Visible = false;
                                }
                                else
                                {
                                    vaules.Add(item);
                                }
                            }
                        }
                        DataSource = vaules;
                    }
                    break;
                case DataSourceType.DataTableResource:
                    {
                        // The condition is placed as-is inside an IN list on the DM column, so it
                        // must already be valid DataTable filter syntax, for example "'01','02'".
                        // When no row matches, the tree gets an empty table of the same columns.
                        DataRow[] rows = (DataSource as DataTable).Select("DM in("
                                                                      + condition + ")");
                        DataSource = rows.Length > 0 ? rows.CopyToDataTable() : (DataSource as DataTable).Clone();
                    }
                    break;
            }
        }


        /// <summary>
        /// 树数据过滤BETWEEN AND 
        /// </summary>
        /// <param name="condition">数据范围过滤条件</param>
        public void DataSourceIns(string condition)
        {
            // The condition lists inclusive ranges as "low,high" pairs joined by '|', for example
            // "100,199|300,300". Empty pairs are dropped, and a None data type leaves the data
            // unchanged.
            if (string.IsNullOrEmpty(condition))
            {
                return;
            }
            var conditions = condition.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            switch (ProviderData.EnumDataType)
            {
                case DataSourceType.None:
                    {
                        return;
                    }
                case DataSourceType.EntityResource:
                    {
                        // Each key must parse as a long and each pair needs two numeric parts, or
                        // long.Parse or the index throws. A record is kept when its key lies in
                        // any range: with the example above, key "150" is kept and "250" is left
                        // out. Unlike DataSourceIn, left-out nodes are not hidden before the
                        // rebind.
                        List<object> vaules = new List<object>();

                        var nodes = exTreeList.TreeListEx.Nodes.Cast<TreeListNode>().ToList();
                        foreach (TreeListNode node in nodes)
                        {
                            var item = exTreeList.TreeListEx.GetDataRecordByNode(node);
                            var propInfo = item.GetType().GetProperty(exTreeList.TreeListEx.KeyFieldName);
                            if (propInfo != null)
                            {
                                bool isShow = false;
                                long code = long.Parse(propInfo.GetValue(item, null) as string);
                                foreach (var cd in conditions)
                                {
                                    string[] cds = cd.Split(',');
                                    if (code >= long.Parse(cds[0]) && code <= long.Parse(cds[1]))
                                    {
                                        isShow = true;
                                    }
                                }
                                if (isShow)
                                {
                                    vaules.Add(item);
                                }

                            }

                        }
                        DataSource = vaules;
                    }
                    break;
                case DataSourceType.DataTableResource:
                    {
                        // Builds "1=2 or (DM >=100 and DM<=199) or ...". "1=2" is always false, so
                        // the filter is simply the OR of the ranges. A condition made only of '|'
                        // yields no pairs, and the table is then left as it is.
                        string conditionD = string.Empty;
                        foreach (var cd in conditions)
                        {
                            string[] cds = cd.Split(',');
                            conditionD += " or (DM >=" + cds[0] + " and DM<=" + cds[1] + ")";
                        }
                        if (!string.IsNullOrEmpty(conditionD))
                        {
                            DataRow[] rows = (DataSource as DataTable).Select("1=2" + conditionD);
                            DataSource = rows.Length > 0 ? rows.CopyToDataTable() : (DataSource as DataTable).Clone();
                        }
                    }
                    break;
            }
        }



    }
}
