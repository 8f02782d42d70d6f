/*
 * Hosts a DevExpress TreeList under a search bar and lets the user pick nodes, either one by focus
 * and click or several by checkboxes. Chosen nodes are kept in CheckNodes, and Text mirrors them
 * as a comma-joined list of first-column values; OnCheckTextChanged reports each change. When
 * pinyin search is on, typing fills dicSearchNodeInfo with matches grouped by root position, and
 * that same dictionary drives which rows are shown, expanded and tinted when painted. Value reads
 * the chosen data records, or Text for other source types, and assigning Value reselects nodes by
 * key. ProviderData must be set before DataSource, because DataBinding reads it to build the
 * columns and the key and parent fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.Text;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 树和查找
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(TreeList))]
    public class ExTreeList : PanelControl, IControl, IValidatorOperator, IDataProvider
    {
        /// <summary>
        /// Passed by reference into ValidateAllOperator.ValidateAll, so the validator works on this
        /// control's own error provider field.
        /// </summary>
        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;
        /// <summary>
        /// The text box inside ucTxtSecrch: its TextChanged runs the search, and its Down key moves
        /// focus into the tree.
        /// </summary>
        public TextEdit txtSecrch;
        public ucLabelEidt ucTxtSecrch;
        /// <summary>
        /// The search term in the form that IsContain compares: the raw input when it holds
        /// Chinese, otherwise the SpellTable-converted input. It is rewritten on each non-empty
        /// search.
        /// </summary>
        private string searchPYStr;
        /// <summary>
        /// Selected nodes. In single-select mode GetValue clears the list before adding, so it
        /// holds one node. In checkbox mode GetChecksValue adds and removes nodes, and
        /// OnAfterCheckNode compares its count with MaxCheckedNum.
        /// </summary>
        public List<TreeListNode> CheckNodes;
        /// <summary>
        /// Scratch list that ReturnVaules refills on every read of Value; callers get a copy, never
        /// this list.
        /// </summary>
        private List<object> listObj;
        /// <summary>
        /// Visible columns of the tree. The Name of the first one picks the value that goes into
        /// Text, so the list must be filled before any node is checked or chosen by ID. DataSource
        /// fills it, and GetColumnNameList fills it if it is still empty.
        /// </summary>
        private List<TreeListColumn> columnList;
        /// <summary>
        /// Search hits keyed by the position of their root among _treeListEx.Nodes. Each value
        /// holds the matched nodes in that root's subtree, the root included. Example: if root 0
        /// and a grandchild of root 2 match, the keys are 0 and 2.
        /// </summary>
        private Dictionary<int, List<TreeListNode>> dicSearchNodeInfo;
        private TreeList _treeListEx;

        /// <summary>
        /// 是否已检查
        /// </summary>
        public bool IsChecks { get; set; }

        /// <summary>
        /// Backing field for IsTakeSpecialCheckStatus.
        /// </summary>
        bool _isTakeSpecialCheckStatus = false;
        /// <summary>
        /// Set on each search. IsContain uses it to choose between a direct substring test and a
        /// pinyin test.
        /// </summary>
        private bool IsChineseSearch = false;
        /// <summary>
        /// Chooses how node values are read: by reflection on a property for DataCollection, or
        /// through a DataRowView column for DataTable. DataBinding, ReturnVaules and
        /// SetDefaultVaulesByID refresh it from ProviderData.
        /// </summary>
        private DataSourceType EDataSourceType = DataSourceType.DataCollection;
        /// <summary>
        /// Zero means no limit on checked nodes. The MaxCheckedNum setter ignores values that are
        /// not positive.
        /// </summary>
        private int _maxCheckedNum = 0;

        public ExTreeList()
            : base()
        {
            this.Validators = new ValidatorCollection();
            dicSearchNodeInfo = new Dictionary<int, List<TreeListNode>>();
            CheckNodes = new List<TreeListNode>();
            columnList = new List<TreeListColumn>();
            listObj = new List<object>();
            // The tree must exist before the next lines copy its default focused-cell colors.
            // SetFocusedBackColor restores those copies when IsBrushNodeBackColor is turned off.
            _treeListEx = new TreeList();
            //树中选中节点背景色
            _dFocusedBackColor = _treeListEx.Appearance.FocusedCell.BackColor;
            _dFocusedBackColor2 = _treeListEx.Appearance.FocusedCell.BackColor2;

            // ucLabelEidt supplies both the search text box and the "check all" box that
            // ucCheck_Changed listens to.
            ucTxtSecrch = new ucLabelEidt();
            txtSecrch = ucTxtSecrch.ucTxtSecrch;
            ucTxtSecrch.Dock = DockStyle.Top;
            ucTxtSecrch.Location = new Point(0, 0);
            // IsShowAllCheckButton still holds its field default here, so the check-all box starts
            // hidden until the property is set.
            ucTxtSecrch.IsShowCheck = this.IsShowAllCheckButton;

            // Dock Fill below overrides this location.
            _treeListEx.Location = new Point(0, 23);
            _treeListEx.Dock = DockStyle.Fill;
            // Lets nodes show the third, partly-checked state that SetParentNodesState and
            // AfterCheckNode give to parents.
            _treeListEx.OptionsBehavior.AllowIndeterminateCheckState = true;
            _treeListEx.OptionsView.ShowColumns = false;
            _treeListEx.OptionsView.ShowIndicator = false;//设置行号（即序列）
            _treeListEx.OptionsBehavior.Editable = false;
            // The tree is added before the search bar. WinForms docks from the end of the Controls
            // collection, so the Top-docked bar takes its strip first and the Fill-docked tree
            // gets the space left below it.
            Controls.Add(_treeListEx);
            Controls.Add(ucTxtSecrch);
            txtSecrch.TextChanged += new EventHandler(txtSecrch_TextChanged);
            ucTxtSecrch.ucCheckEdit.CheckedChanged += new EventHandler(ucCheck_Changed);

            // BeforeCheckNode decides the state a checkbox click produces, and AfterCheckNode then
            // updates CheckNodes, Text and the parent states.
            _treeListEx.AfterCheckNode += new NodeEventHandler(_treeListEx_AfterCheckNode);
            _treeListEx.BeforeCheckNode += new CheckNodeEventHandler(_treeListEx_BeforeCheckNode);
            _treeListEx.MouseClick += new MouseEventHandler(_treeListEx_MouseClick);
            _treeListEx.MouseDoubleClick += new MouseEventHandler(_treeListEx_MouseDoubleClick);

            // Custom drawing both tints search hits and the focused row and, with IsShowCode,
            // rewrites the cell text as "[key]name".
            _treeListEx.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(_treeListEx_CustomDrawNodeCell);
            _treeListEx.KeyDown += new KeyEventHandler(_treeListEx_KeyDown);
            txtSecrch.KeyDown += new KeyEventHandler(txtSecrch_KeyDown);
            _treeListEx.KeyUp += new KeyEventHandler(_treeListEx_KeyUp);
            // Field initializers have already run, so isPinyinSearch is false here and the search
            // bar starts hidden.
            if (IsPinyinSearch)
            {
                ucTxtSecrch.Visible = true;
            }
            else
            {
                ucTxtSecrch.Visible = false;
            }
            // Parent state updates in SetParentNodesState are on by default; clearing
            // UseCheckState turns them off.
            this.UseCheckState = true;
        }

        void _treeListEx_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && IsCheckBoxes && IsTakeSpecialCheckStatus && _treeListEx.FocusedNode != null)
            {
                // This repeats the box-click handling of the subtree and parent for keyboard
                // toggling of the focused node, which Space does.
                SetChildNodeCheckedAndChangeText(_treeListEx.FocusedNode.Nodes, _treeListEx.FocusedNode.Checked);
                // The parent follows the change only when all its children now share the new
                // state. Example: a parent with three children becomes checked when the third
                // child is checked, and OnAfterCheckNode then updates Text and the ancestors for
                // it.
                if (_treeListEx.FocusedNode.ParentNode != null && IsAllCheckedAsCustom(_treeListEx.FocusedNode.ParentNode.Nodes, _treeListEx.FocusedNode.Checked))
                {
                    _treeListEx.FocusedNode.ParentNode.Checked = _treeListEx.FocusedNode.Checked;
                    OnAfterCheckNode(_treeListEx.FocusedNode.ParentNode);
                }
            }
        }

        /// <summary>
        /// 判断节点状态是否全和指定状态相同
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="isChecked"></param>
        /// <returns></returns>
        private bool IsAllCheckedAsCustom(TreeListNodes nodes, bool isChecked)
        {
            // The first child whose Checked differs ends the scan with false; an empty collection
            // gives true.
            foreach (TreeListNode node in nodes)
            {
                if (node.Checked != isChecked)
                {
                    return false;
                }
            }
            return true;
        }

        #region 编码名称选择

        /// <summary>
        /// 文本值改变事件
        /// </summary>
        public event CheckTextChanged OnCheckTextChanged;

        /// <summary>
        /// isClick is true when a choice is finished (a click in single-select mode, or Enter) and
        /// false for the per-node updates from AfterCheckNode. checkNode is null except on those
        /// per-node updates.
        /// </summary>
        private void OnCheckTextChangedEvent(string text, bool isClick, TreeListNode checkNode)
        {
            if (OnCheckTextChanged != null)
            {
                OnCheckTextChanged(text, isClick, checkNode);
            }
        }

        #endregion

        private void SetFocusedBackColor()
        {
            // Both gradient ends get the same custom color, so the focused cell and row are filled
            // solid.
            if (_IsBrushNodeBackColor)
            {
                _treeListEx.Appearance.FocusedCell.BackColor = _focusedBackColor;
                _treeListEx.Appearance.FocusedCell.BackColor2 = _focusedBackColor;
                _treeListEx.Appearance.FocusedRow.BackColor = _focusedBackColor;
                _treeListEx.Appearance.FocusedRow.BackColor2 = _focusedBackColor;
            }
            else
            {
                // Restores the colors copied from the tree in the constructor.
                _treeListEx.Appearance.FocusedCell.BackColor = _dFocusedBackColor;
                _treeListEx.Appearance.FocusedCell.BackColor2 = _dFocusedBackColor2;
                _treeListEx.Appearance.FocusedRow.BackColor = _dFocusedBackColor2;
                _treeListEx.Appearance.FocusedRow.BackColor2 = _dFocusedBackColor2;
            }
        }

        /// <summary>
        /// 树上按键选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeListEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Raises this panel's own KeyDown with the tree's key arguments, so handlers on the
            // control also see keys pressed inside the tree.
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Right && _treeListEx.FocusedNode != null)
            {
                _treeListEx.FocusedNode.Expanded = true;
            }
            else if (e.KeyCode == Keys.Left && _treeListEx.FocusedNode != null)
            {
                _treeListEx.FocusedNode.Expanded = false;
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Enter commits the focused node in single-select mode. Listeners get isClick
                // false when that node is a branch that cannot be chosen, and true otherwise,
                // including in checkbox mode.
                bool isClose = CheckClose();
                OnCheckTextChangedEvent(this.Text, isClose, null);

            }
            else if (e.KeyCode == Keys.Up)
            {
                // Up on the first visible root hands focus back to the search box with the caret
                // at the end; this pairs with Down in txtSecrch_KeyDown.
                if (txtSecrch.Visible && IsFirstVisibleRootFocused())
                {
                    txtSecrch.Focus();
                    txtSecrch.SelectionStart = txtSecrch.Text.Length;
                }
            }
        }

        private bool IsFirstVisibleRootFocused()
        {
            // First throws when no root is visible, and a null FocusedNode throws on Id; the catch
            // turns both cases into false.
            try
            {
                //第一个可视
                var firstNode = _treeListEx.Nodes.Cast<TreeListNode>().Where(node => node.Visible).First();
                if (firstNode != null && firstNode.Id == _treeListEx.FocusedNode.Id)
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

        /// <summary>
        /// 检查编码名称是否关闭
        /// </summary>
        /// <returns></returns>
        private bool CheckClose()
        {
            // In single-select mode a focused branch that cannot be chosen gives false and leaves
            // the selection unchanged. Otherwise GetValue stores the focused node. Checkbox mode
            // returns true without touching the selection.
            if (!IsCheckBoxes)
            {
                if (!isSelectedParentNode && _treeListEx.FocusedNode != null && _treeListEx.FocusedNode.Nodes.Count > 0)
                {
                    return false;
                }
                GetValue();
            }
            return true;
        }

        private void txtSecrch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                _treeListEx.Focus();
            }
        }

        /// <summary>
        /// 选中行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeListEx_MouseClick(object sender, MouseEventArgs e)
        {
            // The focused node is read before hit-testing the click point; nothing happens when no
            // node has focus.
            TreeListNode focust = _treeListEx.FocusedNode;
            TreeListHitInfo hit = _treeListEx.CalcHitInfo(new Point(e.X, e.Y));

            if (focust != null)
            {
                if (hit.HitInfoType == HitInfoType.Cell)
                {
                    if (!IsCheckBoxes)
                    {
                        // With parent selection off, a click on a branch is ignored so only leaves
                        // can be chosen; double-click then toggles its expansion instead.
                        if (!isSelectedParentNode && _treeListEx.FocusedNode != null && _treeListEx.FocusedNode.Nodes.Count > 0)
                        {
                            return;
                        }
                        GetValue();

                        OnCheckTextChangedEvent(this.Text, true, null);

                    }
                    else
                    {
                        // OnAfterCheckNode is called directly here, so the MaxCheckedNum limit and
                        // the Text update also apply to toggles made by clicking the cell.
                        if (IsClickCellChecked)
                        {
                            focust.Checked = !focust.Checked;
                            OnAfterCheckNode(focust);
                        }
                    }
                }
                else if (hit.HitInfoType == HitInfoType.NodeCheckBox)//单击复选框
                {
                    if (IsCheckBoxes && IsTakeSpecialCheckStatus)
                    {
                        // Pushes the clicked box's new state to every descendant, each through
                        // OnAfterCheckNode, and then to the parent under the same rule as the
                        // Space key.
                        SetChildNodeCheckedAndChangeText(hit.Node.Nodes, hit.Node.Checked);
                        if (hit.Node.ParentNode != null && IsAllCheckedAsCustom(hit.Node.ParentNode.Nodes, hit.Node.Checked))
                        {
                            hit.Node.ParentNode.Checked = hit.Node.Checked;
                            OnAfterCheckNode(hit.Node.ParentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取选中的值
        /// </summary>
        private void GetValue()
        {
            // Nothing happens when no node has focus.
            if (_treeListEx.FocusedNode != null)
            {
                if (!IsCheckBoxes)//单选
                {
                    // With parent selection off, only a focused leaf replaces the selection, and
                    // Text becomes its column-0 value.
                    if (!isSelectedParentNode)
                    {
                        if (_treeListEx.FocusedNode.Nodes.Count <= 0)
                        {

                            CheckNodes.Clear();
                            CheckNodes.Add(_treeListEx.FocusedNode);
                            this.Text = _treeListEx.FocusedNode.GetValue(0).ToString();

                        }
                    }
                    else
                    {
                        CheckNodes.Clear();
                        CheckNodes.Add(_treeListEx.FocusedNode);
                        this.Text = _treeListEx.FocusedNode.GetValue(0).ToString();

                    }
                }
                else
                {
                    // In checkbox mode the values are taken from search hits, and only while
                    // IsChecks is set: every hit in dicSearchNodeInfo is checked and run through
                    // the same steps as AfterCheckNode.
                    if (IsChecks)
                    {
                        CheckNodes.Clear();

                        foreach (var item in dicSearchNodeInfo)
                        {
                            foreach (var treeNode in item.Value)
                            {
                                treeNode.Checked = true;
                                if (IsCheckBoxes)
                                {
                                    GetChecksValue(treeNode);
                                }
                                if (IsSelectedParentNode)
                                {

                                }
                                else
                                {
                                    // When parents cannot be chosen, a matched branch is unchecked
                                    // again unless it is partly checked.
                                    if (treeNode.Nodes.Count > 0)
                                    {
                                        if (treeNode.CheckState != CheckState.Indeterminate)
                                        {
                                            treeNode.Checked = false;

                                        }

                                    }
                                }
                                if (treeNode.Checked)
                                {
                                    SetParentNodesState(treeNode, true);
                                }
                                else if (!IsSelectedParentNode && treeNode.Nodes.Count > 0)
                                {

                                }
                                else
                                {
                                    if (IsSelectedParentNode && treeNode.Nodes.Count > 0)
                                    {
                                        if (isChildNodeHaveChecked(treeNode))
                                        {
                                            treeNode.CheckState = CheckState.Indeterminate;
                                            // A selectable branch with checked or partly checked
                                            // children is shown as partly checked, and the return
                                            // leaves GetValue at once.
                                            return;
                                        }
                                    }
                                    // Ancestors are cleared only when no sibling of this node is
                                    // checked or partly checked.
                                    if (!IsCheckedChild(treeNode))
                                    {
                                        SetParentNodesState(treeNode, false);
                                    }
                                }
                            }
                        }



                    }
                }
            }
        }

        /// <summary>
        /// 双击行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeListEx_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-click only matters in single-select mode. There it expands or collapses a
            // branch that cannot be chosen, since a single click on it does nothing.
            TreeListNode focust = _treeListEx.FocusedNode;
            TreeListHitInfo hit = _treeListEx.CalcHitInfo(new Point(e.X, e.Y));
            if (focust != null)
            {
                if (hit.HitInfoType == HitInfoType.Cell)
                {
                    if (!IsCheckBoxes)
                    {
                        if (!isSelectedParentNode && _treeListEx.FocusedNode != null && _treeListEx.FocusedNode.Nodes.Count > 0)
                        {
                            if (_treeListEx.FocusedNode.Expanded)
                            {
                                _treeListEx.FocusedNode.Expanded = false;
                            }
                            else
                            {
                                _treeListEx.FocusedNode.Expanded = true;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 复选Before
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeListEx_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            // e.State sets the state the click produces. With parent selection off, a branch keeps
            // its previous state, so its box ignores clicks, and a leaf flips between Checked and
            // Unchecked; a partly checked leaf becomes Checked.
            if (!IsSelectedParentNode)
            {
                e.State = e.Node.Nodes.Count > 0 ? e.PrevState : ((e.PrevState == CheckState.Checked) ? CheckState.Unchecked : CheckState.Checked);
            }
            else
            {
                if (e.Node.Nodes.Count > 0)
                {
                    if (e.PrevState == CheckState.Indeterminate)
                    {
                        // A partly checked branch stays partly checked once CheckNodes has reached
                        // a positive MaxCheckedNum.
                        if (_maxCheckedNum > 0 && CheckNodes.Count >= _maxCheckedNum)
                        {
                            e.State = CheckState.Indeterminate;
                            return;
                        }
                        e.State = CheckState.Checked;
                    }
                }
                // Otherwise this overwrites any earlier choice: Checked becomes Unchecked and any
                // other state becomes Checked. Example: a partly checked branch under the limit
                // becomes Checked.
                e.State = ((e.PrevState == CheckState.Checked) ? CheckState.Unchecked : CheckState.Checked);
            }
        }

        /// <summary>
        /// 复选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeListEx_AfterCheckNode(object sender, NodeEventArgs e)
        {
            OnAfterCheckNode(e.Node);

        }

        /// <summary>
        /// Runs for both user and code-driven checks. It enforces the limit before AfterCheckNode
        /// updates anything.
        /// </summary>
        private void OnAfterCheckNode(TreeListNode node)
        {
            if (IsCheckBoxes)
            {
                if (node.Checked)
                {
                    // CheckNodes still holds the count before this check. Example: with
                    // MaxCheckedNum 3 and three nodes chosen, checking a fourth reverts it and
                    // nothing else changes.
                    if (_maxCheckedNum > 0 && CheckNodes.Count >= _maxCheckedNum)
                    {
                        node.Checked = false;
                        return;
                    }
                }
            }
            AfterCheckNode(node);
        }

        /// <summary>
        /// Public step that syncs one node's check with the selection and the tree.
        /// SetDefaultCheaked calls it directly, so it does not apply the MaxCheckedNum limit.
        /// </summary>
        public void AfterCheckNode(TreeListNode node)
        {
            if (IsCheckBoxes)
            {
                // Adds the node to CheckNodes and Text, or removes it, then reports the change
                // with isClick false.
                GetChecksValue(node);

                OnCheckTextChangedEvent(this.Text, false, node);
            }
            if (IsSelectedParentNode)
            {

            }
            else
            {
                // With parent selection off, a branch cannot stay checked: unless it is partly
                // checked, it is unchecked again.
                if (node.Nodes.Count > 0)
                {
                    if (node.CheckState != CheckState.Indeterminate)
                    {
                        node.Checked = false;

                    }

                }
            }
            // Checking marks the ancestors as partly checked.
            if (node.Checked)
            {
                SetParentNodesState(node, true);
            }
            else if (!IsSelectedParentNode && node.Nodes.Count > 0)
            {

            }
            else
            {
                // A selectable branch that is unchecked but still has checked or partly checked
                // children is shown as partly checked, and its ancestors are left alone.
                if (IsSelectedParentNode && node.Nodes.Count > 0)
                {
                    if (isChildNodeHaveChecked(node))
                    {
                        node.CheckState = CheckState.Indeterminate;
                        return;
                    }
                }
                if (!IsCheckedChild(node))
                {
                    SetParentNodesState(node, false);
                }
            }
        }

        /// <summary>
        /// 设置父节点
        /// </summary>
        /// <param name="node"></param>
        private void SetParentNodesState(TreeListNode node, bool check)
        {
            // UseCheckState false turns off all ancestor updates.
            if (!UseCheckState)
            {
                return;
            }
            if (node.ParentNode != null)
            {
                if (check)
                {
                    // The walk upward stops at the first partly checked ancestor, since the ones
                    // above it were marked when it was.
                    if (node.ParentNode.CheckState == CheckState.Indeterminate)
                    {
                        return;
                    }
                    // An unchecked parent becomes partly checked. A checked parent keeps its
                    // state, but the walk goes on above it.
                    if (node.ParentNode.Checked == false && node.ParentNode.CheckState != CheckState.Indeterminate)
                    {
                        node.ParentNode.CheckState = CheckState.Indeterminate;
                    }
                }
                else
                {
                    // Clearing happens only when none of the node's siblings, the node included,
                    // is checked or partly checked.
                    if (!IsCheckedChild(node))
                    {
                        if (node.ParentNode.CheckState == CheckState.Unchecked)
                        {
                            return;
                        }
                        if (!node.Checked)
                        {
                            // A partly checked parent drops to Unchecked, and the recursion then
                            // tests the parent's own siblings. Example: in A>B>C with C the only
                            // checked node, unchecking C leaves B Unchecked and then A Unchecked
                            // if no sibling of B is checked.
                            node.ParentNode.CheckState = node.ParentNode.CheckState == CheckState.Indeterminate ? CheckState.Unchecked : node.ParentNode.CheckState;
                        }
                    }
                }
                SetParentNodesState(node.ParentNode, check);
            }
        }

        /// <summary>
        /// 是否有选中的子节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool IsCheckedChild(TreeListNode node)
        {
            // This looks at the siblings of node, not its children: the children of its parent,
            // node included. A root counts as having one, which keeps AfterCheckNode from walking
            // upward from a root.
            if (node.ParentNode != null)
            {
                IEnumerable<int> checkedIds = from TreeListNode cNode in node.ParentNode.Nodes
                                              where cNode.Checked || cNode.CheckState == CheckState.Indeterminate
                                              select cNode.Id;
                if (checkedIds.Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否有选中或中间状态的子节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool isChildNodeHaveChecked(TreeListNode node)
        {
            // Unlike IsCheckedChild, this inspects the node's own direct children.
            IEnumerable<int> checkedIds = from TreeListNode childNode in node.Nodes
                                          where childNode.Checked || childNode.CheckState == CheckState.Indeterminate
                                          select childNode.Id;
            if (checkedIds.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void GetChecksValue(TreeListNode node)
        {
            // A newly checked node appends its first-column value. Example: Text "A" becomes
            // "A,B"; from an empty Text, ",B" is trimmed to "B".
            if (node.Checked)
            {
                if (!CheckNodes.Contains(node))
                {
                    CheckNodes.Add(node);
                    // columnList[0] throws when the column list is empty, so DataSource must have
                    // been set first.
                    this.Text = this.Text + "," + GetNodeValue(node, this.columnList[0].Name).ToString();
                    this.Text = this.Text.Trim(',');
                }
            }
            else
            {
                if (CheckNodes.Contains(node))
                {
                    CheckNodes.Remove(node);
                    //取消值
                    this.Text = "," + this.Text + ",";
                    this.Text = this.Text.Replace("," + node[0].ToString() + ",", ",");
                    this.Text = this.Text.Trim(',');
                }
            }
        }

        #region 重绘后背景节点颜色

        /// <summary>
        /// 节点焦点、检索节点背景色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _treeListEx_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Painting runs only when IsBrushNodeBackColor is on. A gradient brush with equal
            // start and end colors fills the cell solid, and it is disposed after use.
            if (_IsBrushNodeBackColor)
            {
                Brush myBrush = null;
                //绘制检索到的节点背景色
                if (e.Node != (sender as TreeList).FocusedNode && IsSearchNode(e.Node))
                {
                    myBrush = new LinearGradientBrush(e.Bounds, SearchNodeBackColor, SearchNodeBackColor, LinearGradientMode.Horizontal);
                    e.Graphics.FillRectangle(myBrush, e.Bounds);
                }
                else if (e.Node == (sender as TreeList).FocusedNode)//绘制焦点节点背景色
                {
                    // A focused branch that cannot be chosen is painted white, so it does not look
                    // selected.
                    if (!isSelectedParentNode && e.Node.Nodes.Count > 0)
                    {
                        myBrush = new LinearGradientBrush(e.Bounds, Color.White, Color.White, LinearGradientMode.Horizontal);
                        e.Graphics.FillRectangle(myBrush, e.Bounds);
                    }
                    else
                    {
                        myBrush = new LinearGradientBrush(e.Bounds, _focusedBackColor, _focusedBackColor, LinearGradientMode.Horizontal);
                        e.Graphics.FillRectangle(myBrush, e.Bounds);
                    }
                }
                if (myBrush != null)
                    myBrush.Dispose();
            }
            // The code prefix is applied whether or not backgrounds are painted.
            ShowCodeAndText(e);
        }

        private void ShowCodeAndText(CustomDrawNodeCellEventArgs e)//绘制编码和文本
        {
            if (IsShowCode)
            {
                // Cells with no value or blank text keep their normal text.
                if (e.CellValue == null || e.Node == null) return;
                if (!string.IsNullOrEmpty(e.CellValue.ToString().Trim()))
                {
                    if (EDataSourceType == DataSourceType.DataTable)
                    {
                        // Display text becomes "[key]name". Example: key "01" and name "Food" give
                        // "[01]Food".
                        e.CellText = GetCodeNameByTable(e.Node);
                    }
                    else if (EDataSourceType == DataSourceType.DataCollection)
                    {
                        e.CellText = GetCodeNameByCollection(e.Node);
                    }
                }
            }

        }

        private string GetCodeNameByTable(TreeListNode node)
        {
            var data = TreeListEx.GetDataRecordByNode(node);
            DataRowView dv = data as DataRowView;
            if (dv != null)
            {
                // The key comes from the KeyFieldName column of the row and is trimmed; the name
                // is column 0. A record that is not a DataRowView gives an empty string.
                return "[" + dv[TreeListEx.KeyFieldName].ToString().Trim() + "]" + node.GetValue(0);
            }
            return "";
        }

        private string GetCodeNameByCollection(TreeListNode node)
        {
            var data = TreeListEx.GetDataRecordByNode(node);
            if (data != null)
            {
                // For collections the key comes from a public property named KeyFieldName, read by
                // reflection.
                return "[" + GetCollectionItemValue(data, TreeListEx.KeyFieldName).ToString().Trim() + "]" + node.GetValue(0);
            }
            return "";
        }

        private object GetCollectionItemValue(object obj, string fieldName)
        {
            // GetProperty matches a public property by its exact name. A missing property gives an
            // empty string, so the text shows as "[]name".
            PropertyInfo pi = obj.GetType().GetProperty(fieldName);
            if (pi != null) //该属性存在
            {
                return pi.GetValue(obj, null);
            }
            return "";
        }

        /// <summary>
        /// 是否是检索节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool IsSearchNode(TreeListNode node)
        {
            // True when the node is in any root's hit list. It runs for each painted cell and
            // scans all lists.
            IEnumerable<int> hits = from matches in this.dicSearchNodeInfo.Values
                                    where matches.Contains(node)
                                    select 1;
            if (hits.Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 全部选中

        private void SetChildNodeCheckedAndChangeText(TreeListNodes nodes, bool isChecked)
        {
            // Depth-first: each descendant is set, passed through OnAfterCheckNode so the limit,
            // Text and parents follow, and then its own children are visited. A node reverted by
            // the limit still passes isChecked on to its children.
            foreach (TreeListNode childNode in nodes)
            {
                childNode.Checked = isChecked;
                OnAfterCheckNode(childNode);
                SetChildNodeCheckedAndChangeText(childNode.Nodes, isChecked);
            }
        }
        /// <summary>
        /// 取消所有值
        /// </summary>
        public void DelAllValues()
        {
            // Clears the selection without raising OnCheckTextChanged.
            this.Text = "";
            listObj.Clear();
            if (IsCheckBoxes)
            {
                // Boxes are cleared with SetChildNodeChecked, which skips OnAfterCheckNode, so
                // Text is not rebuilt node by node and the parent states are not recomputed.
                SetChildNodeChecked(_treeListEx.Nodes, false);
            }
            CheckNodes.Clear();
        }

        private void SetChildNodeChecked(TreeListNodes nodes, bool isChecked)
        {
            // Plain recursive set of every descendant, with no selection or parent updates.
            foreach (TreeListNode childNode in nodes)
            {
                childNode.Checked = isChecked;
                SetChildNodeChecked(childNode.Nodes, isChecked);
            }
        }

        private void SetAllChecked(TreeListNodes nodes, bool isChecked)
        {
            foreach (TreeListNode childNode in nodes)
            {
                // With parent selection on, every node is set. Otherwise only leaves are set, and
                // branch states follow through SetParentNodesState. Recursion runs either way.
                if (IsSelectedParentNode)
                {
                    childNode.Checked = isChecked;
                    OnAfterCheckNode(childNode);
                }
                else
                {
                    if (childNode.Nodes.Count == 0)
                    {
                        childNode.Checked = isChecked;
                        OnAfterCheckNode(childNode);
                    }
                }

                SetAllChecked(childNode.Nodes, isChecked);
            }
        }

        void ucCheck_Changed(object sender, EventArgs e)
        {
            // Mirrors the check-all box into the whole tree. Layout is suspended during the walk
            // and resumed without forcing an immediate layout pass.
            _treeListEx.SuspendLayout();
            SetAllChecked(this._treeListEx.Nodes, ucTxtSecrch.ucCheckEdit.Checked);
            _treeListEx.ResumeLayout(false);
        }

        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll()
        {
            // Same walk as the check-all box, with true; a positive MaxCheckedNum still caps how
            // many nodes end up checked.
            _treeListEx.SuspendLayout();
            SetAllChecked(this._treeListEx.Nodes, true);
            _treeListEx.ResumeLayout(false);
        }

        #endregion

        #region 树查找相关代码
        void txtSecrch_TextChanged(object sender, EventArgs e)
        {
            // Typing does nothing while pinyin search is off.
            if (IsPinyinSearch)
            {
                // Hits from the previous text are dropped before each search.
                dicSearchNodeInfo.Clear();
                if (!string.IsNullOrEmpty(txtSecrch.Text.Trim()))
                {
                    //判断输入的是否为中文
                    IsChineseSearch = IsContainsChinese(txtSecrch.Text.Trim());
                    if (IsChineseSearch)
                    {
                        searchPYStr = txtSecrch.Text.Trim();
                    }
                    else
                    {
                        // Non-Chinese input goes through SpellTable.FormatToChineseSpell, the same
                        // conversion IsContain applies to node text, so both sides are compared in
                        // one form.
                        searchPYStr = SpellTable.FormatToChineseSpell(txtSecrch.Text.Trim());
                    }
                    // Visible columns are needed before matching, since GetTreeListNodeText joins
                    // their values.
                    GetColumnNameList();
                    SearchNodes();
                    // Visibility and expansion change for many nodes, so the tree is held in init
                    // and layout suspension until ShowSearchRootNodes finishes.
                    _treeListEx.BeginInit();
                    _treeListEx.SuspendLayout();
                    ShowSearchRootNodes();
                    _treeListEx.EndInit();
                    _treeListEx.ResumeLayout(false);
                    if (dicSearchNodeInfo.Count > 0)
                    {
                        IsMatchAnyNodes = true;
                        // Focuses the first hit of the first list in the dictionary's enumeration.
                        // GetValue then makes it the single selection, or, in checkbox mode with
                        // IsChecks, checks every hit.
                        TreeListNode firstNode = dicSearchNodeInfo.Values.First()[0];
                        _treeListEx.SetFocusedNode(firstNode);
                        //同步值
                        GetValue();
                    }
                    else
                    {
                        IsMatchAnyNodes = false;
                    }
                }
                else
                {
                    //清空所有节点
                    IsMatchAnyNodes = false;
                    _treeListEx.BeginInit();
                    _treeListEx.SuspendLayout();
                    // Clearing the box undoes the filter: every root and descendant becomes
                    // visible and collapsed.
                    foreach (TreeListNode rootNode in _treeListEx.Nodes)
                    {
                        SetChildNode(rootNode);
                        rootNode.Visible = true;
                        rootNode.Expanded = false;
                    }
                    _treeListEx.EndInit();
                    _treeListEx.ResumeLayout(false);
                }
            }
        }

        /// <summary>
        /// 判断输入的是否为中文
        /// </summary>
        /// <returns></returns>
        private bool IsContainsChinese(string words)
        {
            // A character counts as Chinese when GB2312 encodes it in two bytes. That covers
            // Chinese characters and also GB2312's full-width symbols; ASCII takes one byte. One
            // such character is enough.
            for (int i = 0; i < words.Length; i++)
            {
                string text = words.Substring(i, 1);
                byte[] bytes = System.Text.Encoding.GetEncoding("GB2312").GetBytes(text);
                if (bytes.Length == 2)
                {
                    return true;
                }
            }
            return false;
        }

        private void GetColumnNameList()
        {
            // Filled only when empty, so a list already built by DataSource is kept.
            if (columnList.Count <= 0)
            {
                columnList = new List<TreeListColumn>();

                IEnumerable<TreeListColumn> visibleColumns = from TreeListColumn col in _treeListEx.Columns
                                                             where col.Visible
                                                             select col;
                columnList = visibleColumns.ToList();
            }
        }

        /// <summary>
        /// 查找节点
        /// </summary>
        private void SearchNodes()
        {
            // rootIndex counts every root in order, hidden ones included, so it matches the
            // counting in ShowSearchRootNodes.
            int rootIndex = 0;
            foreach (TreeListNode node in _treeListEx.Nodes)
            {
                // The root itself is tested and then all its descendants, with every hit filed
                // under that root's index.
                if (IsContain(node, searchPYStr))
                {
                    AddSearchNodeInfo(rootIndex, node);
                }
                SearchChildNodes(node, rootIndex);
                rootIndex++;
            }
        }

        /// <summary>
        /// 按指定关键字，过滤匹配到的节点
        /// </summary>
        /// <param name="searchWord">汉字或拼音关键字</param>
        /// <returns></returns>
        public List<TreeListNode> SearchNodesByWord(string searchWord)
        {
            // Independent of the search box and dicSearchNodeInfo: returns all matching nodes
            // depth-first without changing visibility. An empty word gives an empty list.
            List<TreeListNode> matchList = new List<TreeListNode>();
            if (string.IsNullOrEmpty(searchWord))
            {
                return matchList;
            }
            SearchChildByWord(searchWord, _treeListEx.Nodes, ref matchList);
            return matchList;
        }

        private void SearchChildByWord(string searchWord, TreeListNodes nodes, ref List<TreeListNode> matchList)
        {
            foreach (TreeListNode node in nodes)
            {
                string nodeText = GetTreeListNodeText(node);
                if (!string.IsNullOrEmpty(nodeText))
                {
                    // Chinese detection runs on the whole search word, so a word with any
                    // double-byte character is matched directly against the node text.
                    if (IsContainsChinese(searchWord))  //说明是汉字
                    {
                        // Empty terms, as from a trailing comma, are skipped, and a node is listed once
                        // however many terms it holds.
                        foreach (string word in searchWord.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (nodeText.Contains(word))
                            {
                                matchList.Add(node);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A non-Chinese word is compared, unconverted, with the pinyin form of the
                        // node text, and it is not split on commas.
                        string pinyinNodeText = SpellTable.FormatToChineseSpell(nodeText.Trim());
                        if (pinyinNodeText.Contains(searchWord))
                        {
                            matchList.Add(node);
                        }
                    }
                }
                SearchChildByWord(searchWord, node.Nodes, ref matchList);
            }
        }

        /// <summary>
        /// 查找子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="index"></param>
        private void SearchChildNodes(TreeListNode parentNode, int index)
        {
            // Descendants at every depth are filed under the same root index.
            foreach (TreeListNode node in parentNode.Nodes)
            {
                if (IsContain(node, searchPYStr))
                {
                    AddSearchNodeInfo(index, node);
                }
                SearchChildNodes(node, index);
            }
        }

        private string GetTreeListNodeText(TreeListNode node)
        {
            string itemText = "";
            // With IsShowCode on, searching sees the "[key]name" text, so codes can be matched
            // too.
            if (IsShowCode)
            {
                if (EDataSourceType == DataSourceType.DataTable)
                {
                    itemText = GetCodeNameByTable(node);
                }
                else if (EDataSourceType == DataSourceType.DataCollection)
                {
                    itemText = GetCodeNameByCollection(node);
                }
                return itemText.Trim(',');
            }
            else
            {
                // Otherwise the searchable text is the visible column values joined by commas,
                // with nulls skipped. Example: "Apple" and "A1" give "Apple,A1" once the trailing
                // comma is trimmed.
                foreach (var item in columnList)
                {
                    if (node[item] == null) continue;
                    itemText += node[item].ToString() + ",";
                }
                return itemText.Trim(',');
            }
        }

        /// <summary>
        /// 是否包含
        /// </summary>
        /// <param name="node"></param>
        /// <param name="searchPY"></param>
        /// <returns></returns>
        private bool IsContain(TreeListNode node, string searchPY)
        {
            string itemText = GetTreeListNodeText(node);

            // A node whose text is blank never matches.
            if (!string.IsNullOrEmpty(itemText))
            {
                if (IsChineseSearch)
                {
                    // A Chinese search may hold several terms separated by commas, and a node
                    // matches if its text contains any one of them; empty terms are skipped.
                    string[] words = searchPY.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string word in words)
                    {
                        if (itemText.Contains(word))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // searchPY has already been converted in txtSecrch_TextChanged, so only the
                    // node text is converted here.
                    string itemPYText = SpellTable.FormatToChineseSpell(itemText.Trim());
                    if (itemPYText.Contains(searchPY))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void AddSearchNodeInfo(int index, TreeListNode node)
        {
            // Appends to the root's list or starts a new one. A null node still registers the root
            // index, with an empty list.
            if (dicSearchNodeInfo.Keys.Contains(index))
            {
                dicSearchNodeInfo[index].Add(node);
            }
            else
            {
                List<TreeListNode> matches = new List<TreeListNode>();
                if (node != null)
                {
                    matches.Add(node);
                    dicSearchNodeInfo.Add(index, matches);
                }
                else
                {
                    dicSearchNodeInfo.Add(index, matches);
                }
            }
        }

        /// <summary>
        /// 展现检索到的根节点
        /// </summary>
        private void ShowSearchRootNodes()
        {
            int index = 0;
            foreach (TreeListNode rootNode in _treeListEx.Nodes)
            {
                // Roots without hits are hidden; the index keeps pace with SearchNodes.
                if (dicSearchNodeInfo.Keys.Contains(index))
                {
                    rootNode.Visible = true;
                    // When the root is its own only hit, it is shown collapsed with its subtree
                    // reset. Any hit below it expands the root and reveals the path. Example: hits
                    // [root] give a collapsed root, and hits [child] an expanded one.
                    if (dicSearchNodeInfo[index].Count > 1 || (dicSearchNodeInfo[index].Count == 1 && dicSearchNodeInfo[index][0].Id != rootNode.Id))
                    {
                        rootNode.Expanded = true;
                        SetChildNodeExpanded(rootNode, index);
                    }
                    else
                    {
                        rootNode.Expanded = false;
                        SetChildNode(rootNode);
                    }
                }
                else
                {
                    rootNode.Visible = false;
                }
                index++;
            }
        }

        /// <summary>
        /// 展现子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="rootIndex"></param>
        private void SetChildNodeExpanded(TreeListNode parentNode, int rootIndex)
        {
            // For each child: when a hit lies below it, it is shown, expanded and walked; when it
            // is a hit itself, it is shown collapsed; otherwise it is hidden and its subtree reset
            // for later.
            foreach (TreeListNode childNode in parentNode.Nodes)
            {
                //判断该节点是否是要搜索的节点
                bool isHave = false;
                CheckChildNodes(childNode, rootIndex, ref isHave);
                if (isHave)
                {
                    childNode.Visible = true;
                    childNode.Expanded = true;
                    SetChildNodeExpanded(childNode, rootIndex);
                }
                else if (CheckCurrNodes(childNode, rootIndex))
                {
                    childNode.Visible = true;
                    childNode.Expanded = false;
                }
                else
                {
                    childNode.Visible = false;
                    childNode.Expanded = false;
                    SetChildNode(childNode);
                }
            }
        }

        /// <summary>
        /// 当前节点是否匹配
        /// </summary>
        /// <param name="node"></param>
        /// <param name="rootIndex"></param>
        /// <returns></returns>
        private bool CheckCurrNodes(TreeListNode node, int rootIndex)
        {

            // Matches by node Id against this root's hits.
            IEnumerable<TreeListNode> matches =
                from match in dicSearchNodeInfo[rootIndex]
                where match.Id == node.Id
                select match;
            if (matches.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets isHave when any hit lies strictly below node: a hit whose parent is node, or,
        /// through recursion, one deeper down. It only ever sets the flag to true, so the caller
        /// starts it at false.
        /// </summary>
        private void CheckChildNodes(TreeListNode node, int rootIndex, ref bool isHave)
        {
            IEnumerable<TreeListNode> childMatches =
                from match in dicSearchNodeInfo[rootIndex]
                where match.ParentNode != null && match.ParentNode.Id == node.Id
                select match;
            if (childMatches.Count() > 0)
            {
                isHave = true;
            }
            else
            {
                foreach (TreeListNode childNode in node.Nodes)
                {
                    CheckChildNodes(childNode, rootIndex, ref isHave);
                }
            }
        }

        /// <summary>
        /// 检索节点后设置子节点
        /// </summary>
        /// <param name="parentNode"></param>
        private void SetChildNode(TreeListNode parentNode)
        {
            // Makes every descendant visible and collapsed, undoing the hiding done by a search.
            foreach (TreeListNode childNode in parentNode.Nodes)
            {
                childNode.Visible = true;
                childNode.Expanded = false;
                SetChildNode(childNode);
            }
        }
        #endregion

        public void ClearSearchNode()
        {
            // Drops the hits and repaints so the tints go away; visibility and expansion stay as
            // they are.
            dicSearchNodeInfo.Clear();
            _treeListEx.Refresh();
        }

        #region 树View/基本信息

        #region 树下拉选择查询功能

        /// <summary>
        /// 检索到的节点中保存当前节点
        /// </summary>
        [Browsable(false)]
        public bool IsMatchAnyNodes { get; set; }
        /// <summary>
        /// Backing fields for the designer properties below.
        /// </summary>
        private bool isPinyinSearch = false;
        private bool isSelectedParentNode = false;
        private bool isShowAllCheckButton = false;

        /// <summary>
        /// Focus fill used when IsBrushNodeBackColor is on.
        /// </summary>
        private Color _focusedBackColor = Color.Teal;
        private Color _dFocusedBackColor = Color.White;
        private Color _dFocusedBackColor2 = Color.White;
        /// <summary>
        /// Last IDs passed to SetDefaultVaulesByID, stored as they are.
        /// </summary>
        private object[] _vaulesID = null;
        /// <summary>
        /// Counts IDs matched during SetDefaultCheaked so the walk can stop once all are found.
        /// </summary>
        private int vauleCount = 0;
        private Color _searchNodeBackColor = Color.LightBlue;
        bool _IsBrushNodeBackColor = true;
        /// <summary>
        /// The constructor sets UseCheckState to true, so this false default does not last.
        /// </summary>
        private bool useCheckState = false;
        /// <summary>
        /// 使用节点状态
        /// </summary>
        [Browsable(true)]
        [DisplayName("是否使用节点选中状态")]
        public bool UseCheckState
        {
            get { return useCheckState; }
            set { useCheckState = value; }
        }
        #endregion

        /// <summary>
        /// 数据绑定的类型
        /// </summary>
        [Browsable(false)]
        public DataProviderData ProviderData { get; set; }

        #region IDataProvider 接口实现

        /// <summary>
        /// 数据处理程序
        /// </summary>
        private IDataProvider dataProvider;
        [Browsable(false)]
        public IDataProvider DataProvider
        {
            // Defaults lazily to this control. ReturnVaules and SetDefaultVaulesByID read
            // ProviderData through it, so assigning another provider changes where EDataSourceType
            // comes from.
            get { return dataProvider ?? (dataProvider = this); }
            set { dataProvider = value; }
        }

        /// <summary>
        /// 取得或设置数据标签
        /// </summary>
        ExDataObject dataTag;
        [Browsable(false)]
        public ExDataObject DataTag
        {
            get { return dataTag; }
            set { dataTag = value; }
        }
        #endregion

        #region IPropertyOperator 接口实现
        /// <summary>
        /// TreeViwe的属性操作
        /// </summary>
        private IPropertyOperator propertyOperator;
        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            // Created on first use and kept.
            get { return propertyOperator ?? (propertyOperator = new PropertyOperator(this)); }
        }

        #endregion

        #region 自定义序列化操作器接口

        /// <summary>
        /// 自定义序列化操作器
        /// </summary>
        /// <remarks>建议IDE中对此属性拒绝读写操作。如果有需求，也可覆盖此属性。</remarks>
        ICustomSerializer customSerializer;
        [Browsable(false)]
        public ICustomSerializer CustomSerializer
        {
            get { return customSerializer; }
            set { customSerializer = value; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The panel's own disposal runs first; the tree is then disposed through the field as
            // well.
            base.Dispose(disposing);
            if (disposing)
            {
                if (_treeListEx != null)
                {
                    _treeListEx.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取树
        /// </summary>
        public TreeList TreeListEx { get { return _treeListEx; } }

        #endregion

        #region 验证
        /// <summary>
        /// 验证方式集合
        /// </summary>
        [Description("验证方式集合")]
        [Browsable(true)]
        [DisplayName("验证方式集合")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("验证")]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        public ValidatorCollection Validators { get; set; }

        /// <summary>
        /// 对所有项目进行验证
        /// </summary>
        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            // Validates this control as both target and validator operator, handing over the error
            // provider field by reference.
            ValidateAllOperator validateAllOp = new ValidateAllOperator();
            return validateAllOp.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);
        }

        /// <summary>
        /// 验证操作器
        /// </summary>
        [Browsable(false)]
        public IValidatorOperator ValidatorOperator { get { return this; } }

        #endregion 验证

        #region 数据处理
        /// <summary>
        /// 对象数据源（适用于数据集和数据表）
        /// </summary>
        public object DataSource
        {
            get
            {
                return _treeListEx.DataSource;
            }
            set
            {
                // DataBinding builds the columns from ProviderData, and the visible ones are then
                // copied so the first column can feed Text.
                DataBinding(value);
                columnList.Clear();
                IEnumerable<TreeListColumn> visibleColumns = from TreeListColumn col in _treeListEx.Columns
                                                             where col.Visible
                                                             select col;
                columnList = visibleColumns.ToList();
            }
        }

        /// <summary>
        /// 选中的值（取值返回选中的数据，赋值按ID设置选中节点）
        /// </summary>
        public virtual object Value
        {
            get
            {
                // Reading runs ReturnVaules, which rebuilds its result on each call.
                return ReturnVaules();
            }
            set
            {
                object[] vaulesID = value as object[];
                // A comma-separated string, or a single ID of another type, is split into IDs as
                // text, so "3,7" selects the nodes whose key is "3" and "7", and 5 the one keyed
                // "5". An empty string or null clears the selection.
                if (vaulesID == null && !string.IsNullOrEmpty(Convert.ToString(value)))
                {
                    vaulesID = value.ToString().Split(',');
                }
                // Null or an empty array clears the selection inside SetDefaultVaulesByID.
                SetDefaultVaulesByID(vaulesID);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="value"></param>
        public void DataBinding(object value)
        {
            // Columns and key/parent fields are rebuilt only for a TreeDataProviderData of
            // collection or table type; without one, the value is just bound.
            TreeDataProviderData tdp = ProviderData as TreeDataProviderData;
            if (tdp != null)
            {
                if (tdp.EnumDataType == DataSourceType.DataCollection || tdp.EnumDataType == DataSourceType.DataTable)
                {
                    this._treeListEx.Columns.Clear();
                    CheckNodes.Clear();
                    // The old source is detached before the new columns and key/parent fields are
                    // set, so they apply when the new value is bound. CheckNodes is cleared here,
                    // but Text is left unchanged.
                    _treeListEx.DataSource = null;
                    foreach (var item in tdp.ColumnNames)
                    {
                        // One read-only visible column per name, with Name, Caption and FieldName
                        // all equal to it; this is why columnList[0].Name works as a field name in
                        // GetNodeValue.
                        TreeListColumn colum = _treeListEx.Columns.Add();
                        colum.Name = item;
                        colum.Caption = item;
                        colum.FieldName = item;
                        colum.OptionsColumn.AllowEdit = false;
                        colum.OptionsColumn.ReadOnly = true;
                        colum.Visible = true;
                    }
                    _treeListEx.ParentFieldName = tdp.ParentFieldName;
                    _treeListEx.KeyFieldName = tdp.KeyFieldName;
                }
                // The source type is copied from any TreeDataProviderData, whatever its type.
                this.EDataSourceType = tdp.EnumDataType;
            }
            _treeListEx.DataSource = value;
        }

        /// <summary>
        /// 判断绑定树的类型（数据集或数据表或非关联数据），将结果返回。
        /// </summary>
        /// <returns></returns>
        private object ReturnVaules()
        {
            // The source type is refreshed first, so the branch below matches the current
            // provider.
            if (DataProvider.ProviderData != null)
            {
                this.EDataSourceType = DataProvider.ProviderData.EnumDataType;
            }
            listObj.Clear();//清空
            // Records follow the order of CheckNodes.
            foreach (TreeListNode node in CheckNodes)
            {
                listObj.Add(_treeListEx.GetDataRecordByNode(node));
            }
            if (this.EDataSourceType == DataSourceType.DataCollection || EDataSourceType == DataSourceType.DataTable)
            {
                // For bound data, the chosen records are returned as a new list of data records,
                // which later reads leave as it is, or null when nothing is chosen. Other source
                // types return Text instead.
                return listObj.Count == 0 ? null : new List<object>(listObj);
            }
            // Other source types return Text.
            return this.Text;
        }

        /// <summary>
        /// 根据ID设置默认选中的节点
        /// </summary>
        /// <param name="vaulesID">id列表</param>
        public void SetDefaultVaulesByID(object[] vaulesID)
        {
            this._vaulesID = vaulesID;
            // IDs given to an empty tree change nothing, not even the current selection.
            if (vaulesID != null && vaulesID.Length > 0)
            {
                if (_treeListEx.Nodes.Count > 0)
                {
                    // The old selection is cleared and the match counter reset before reselecting.
                    DelAllValues();
                    vauleCount = 0;
                    if (DataProvider.ProviderData != null)
                    {
                        this.EDataSourceType = DataProvider.ProviderData.EnumDataType;
                    }
                    if (IsCheckBoxes)
                    {
                        SetDefaultCheaked(_treeListEx.Nodes, vaulesID);
                    }
                    else
                    {
                        // Single-select mode uses only the first ID.
                        SetDefaultVaule(_treeListEx.Nodes, vaulesID[0]);
                    }
                }
            }
            else
            {
                DelAllValues();
            }
        }

        /// <summary>
        /// 设置默认选中项
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="vauleID"></param>
        private void SetDefaultVaule(TreeListNodes nodes, object vauleID)
        {
            foreach (TreeListNode node in nodes)
            {
                // Keys are compared as strings, so 5 and "5" match. The first match becomes the
                // selection, Text takes its first-column value and the node gets focus; no event
                // is raised.
                object value = GetNodeValue(node, _treeListEx.KeyFieldName);
                if (value.ToString() == vauleID.ToString())
                {
                    CheckNodes.Add(node);
                    this.Text = GetNodeValue(node, this.columnList[0].Name).ToString();

                    _treeListEx.SetFocusedNode(node);
                    return;
                }
                SetDefaultVaule(node.Nodes, vauleID);
            }
        }

        /// <summary>
        /// 设置默认选中项
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="vaulesID"></param>
        private void SetDefaultCheaked(TreeListNodes nodes, object[] vaulesID)
        {
            foreach (TreeListNode node in nodes)
            {
                // The key is trimmed text and is compared with Enumerable.Contains, which uses
                // Equals. The IDs must therefore be strings, as they are when split from a
                // comma-separated Value; an array of numbers finds no match here.
                object value = GetNodeValue(node, _treeListEx.KeyFieldName).ToString().Trim();
                if (IsCheakedVaule(vaulesID, value))
                {
                    node.Checked = true;
                    // AfterCheckNode is called rather than OnAfterCheckNode, so IDs are checked
                    // regardless of MaxCheckedNum.
                    AfterCheckNode(node);
                    // The walk at this level ends once as many nodes have matched as IDs were
                    // given.
                    if (vauleCount == vaulesID.Length)
                    {
                        return;
                    }
                }
                SetDefaultCheaked(node.Nodes, vaulesID);
            }
        }

        /// <summary>
        /// 判断是否为选中值
        /// </summary>
        /// <param name="vaulesID">值集合</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        private bool IsCheakedVaule(object[] vaulesID, object value)
        {
            // Each match bumps vauleCount, so two nodes sharing one key count twice.
            if (vaulesID.Contains(value))
            {
                vauleCount++;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取集合对象节点值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private object GetObjNodeValue(TreeListNode node, string name)
        {
            object rowObj = _treeListEx.GetDataRecordByNode(node);
            // A node with no record or no such property gives an empty string.
            if (rowObj == null) return "";
            PropertyInfo pi = rowObj.GetType().GetProperty(name);
            if (pi != null) //该属性存在
            {
                return pi.GetValue(rowObj, null);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取数据库表对象的值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private object GetRowNodeValue(TreeListNode node, string name)
        {
            object rowObj = _treeListEx.GetDataRecordByNode(node);
            DataRowView drv = rowObj as DataRowView;
            // Only rows bound through a DataRowView have a value; other records give an empty
            // string.
            if (drv != null)
            {
                return drv[name];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取树上选中节点的值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private object GetNodeValue(TreeListNode node, string name)
        {
            // Dispatches on EDataSourceType; other source types give an empty string.
            if (EDataSourceType == DataSourceType.DataCollection)
            {
                return GetObjNodeValue(node, name);
            }
            else if (EDataSourceType == DataSourceType.DataTable)
            {
                return GetRowNodeValue(node, name);
            }
            else
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// 是否用特殊的选中状态（根节点下有选中节点时，根节点状态为中间状态）
        /// </summary>
        [DisplayName("是否使用特殊选中状态")]
        [Description("是否使用特殊选中状态")]
        [Browsable(true)]
        public bool IsTakeSpecialCheckStatus
        {
            get { return _isTakeSpecialCheckStatus; }
            set
            {
                _isTakeSpecialCheckStatus = value;
                // Turning the option on also turns on the tree's recursive checking; turning it
                // off leaves that setting unchanged.
                if (value)
                {
                    _treeListEx.OptionsBehavior.AllowRecursiveNodeChecking = value;
                }
            }
        }

        /// <summary>
        /// 是否有checkbox
        /// </summary>
        [Browsable(true)]
        [Description("是否复选")]
        [DisplayName("是否复选")]
        public bool IsCheckBoxes
        {
            // No field of its own: the flag lives in the tree's ShowCheckBoxes option.
            get { return _treeListEx.OptionsView.ShowCheckBoxes; }
            set { _treeListEx.OptionsView.ShowCheckBoxes = value; }
        }

        /// <summary>
        /// 是否拼音检索
        /// </summary>
        [Description("是否拼音检索")]
        [Browsable(true)]
        [DisplayName("是否检索")]
        public bool IsPinyinSearch
        {
            get { return isPinyinSearch; }
            set
            {
                isPinyinSearch = value;
                // Only shows or hides the bar; hits and the tree's filtered visibility are left as
                // they are.
                if (isPinyinSearch)
                {
                    ucTxtSecrch.Visible = true;
                }
                else
                {
                    ucTxtSecrch.Visible = false;
                }
            }
        }
        /// <summary>
        /// 可选择父节点
        /// </summary>
        [DisplayName("可选父节点")]
        [Browsable(true)]
        [Description("是否可以选择父节点")]
        public bool IsSelectedParentNode
        {
            get { return isSelectedParentNode; }
            set { isSelectedParentNode = value; }
        }

        [Description("是否显示全选")]
        [DisplayName("显示示全选")]
        [Browsable(true)]
        public bool IsShowAllCheckButton
        {
            get { return isShowAllCheckButton; }
            set
            {
                // Pushed on to the search bar, which shows or hides its check-all box.
                isShowAllCheckButton = value;
                ucTxtSecrch.IsShowCheck = value;
            }
        }

        /// <summary>
        /// 节点最多可选择个数 
        /// </summary>
        [Browsable(true)]
        [Description("复选时最多可以选择多少个节点")]
        [DisplayName("最多可选节点数")]
        public int MaxCheckedNum
        {
            get { return _maxCheckedNum; }
            set
            {
                // Values that are not positive are ignored. Example: setting 0 after 5 keeps 5, so
                // the limit cannot be removed through this setter.
                if (value > 0)
                {
                    _maxCheckedNum = value;
                }
            }
        }

        /// <summary>
        /// 树获得焦点时颜色
        /// </summary>
        [Browsable(true)]
        [DisplayName("焦点行颜色")]
        [Description("焦点行显示的背景颜色")]
        public Color FocusedBackColor
        {
            get { return _focusedBackColor; }
            set
            {
                _focusedBackColor = value;
                // Applied right away to the tree's focused cell and row appearance.
                SetFocusedBackColor();
            }
        }

        /// <summary>
        /// 树检查到节点颜色
        /// </summary>
        [Browsable(true)]
        [Description("检索到节点的颜色")]
        [DisplayName("检索节点颜色")]
        public Color SearchNodeBackColor
        {
            get { return _searchNodeBackColor; }
            // Read at paint time; no repaint is triggered here.
            set { _searchNodeBackColor = value; }
        }

        /// <summary>
        /// 是否绘制树节点颜色（检索和焦点节点）
        /// </summary>
        [DisplayName("绘制节点颜色")]
        [Description("是否绘制检索节点和焦点节点颜色")]
        [Browsable(true)]
        public bool IsBrushNodeBackColor { get { return _IsBrushNodeBackColor; }
            set 
            { _IsBrushNodeBackColor = value;
             // Switching this swaps the focus colors between the custom color and the copied
             // defaults.
             SetFocusedBackColor();
            } }

        /// <summary>
        /// 是否显示编码
        /// </summary>
        [Description("是否显示编码和内容")]
        [Browsable(true)]
        [DisplayName("显示编码")]
        public bool IsShowCode { get; set; }
        /// <summary>
        /// 是否点击单元格选中节点
        /// </summary>
        [DisplayName("点击单元格选中节点")]
        [Description("是否点击单元格时选中节点")]
        [Browsable(true)]
        public bool IsClickCellChecked { get; set; }
    }


}
