/*
 * Exercises the tree-based code pickers by driving them the way a user would: each test binds an
 * eight-row code hierarchy, shows the control on a real form, and clicks or types into it. Clicks
 * are found by hit-testing for a point over the wanted cell or check box. The mouse and key
 * handlers then run in the order a real click or key press produces. Private parts of the controls
 * are reached through small subclasses or by reading fields through reflection. The tests cover
 * check and single-choice rules, pinyin and code search, filtering by code lists and ranges, and
 * the side list that edits and reorders picked codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using RenleRix.Common.ControlLibrary;
using RenleRix.Common.ControlLibrary.Core;
using Xunit;
using static RenleRix.Tests.ControlTests;

namespace RenleRix.Tests
{
    /// <summary>
    /// 树控件：在窗体上通过控件本身操作，点击与按键走TreeList的鼠标和键盘处理
    /// </summary>
    [Collection("WinForms")]
    public class TreeTests
    {
        /// <summary>
        /// Each row is code, name and parent code, and an empty parent marks a root. This gives
        /// three roots (01, 02, 03), each with children whose four-digit codes start with the
        /// parent's code.
        /// </summary>
        private static readonly string[,] Codes =
        {
            { "01", "刑事案件", "" }, { "0101", "盗窃罪", "01" }, { "0102", "诈骗罪", "01" },
            { "02", "民事案件", "" }, { "0201", "合同纠纷", "02" }, { "0202", "婚姻家庭纠纷", "02" },
            { "03", "行政案件", "" }, { "0301", "行政处罚", "03" }
        };

        /// <summary>
        /// The columns are added without a type, so they hold strings. Rows follow the array order,
        /// which fixes the order of the nodes in the tree.
        /// </summary>
        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("DM");
            table.Columns.Add("MC");
            table.Columns.Add("PDM");
            for (int i = 0; i < Codes.GetLength(0); i++) table.Rows.Add(Codes[i, 0], Codes[i, 1], Codes[i, 2]);
            return table;
        }

        /// <summary>
        /// Holds the same rows as Table as AYCode objects, for the collection-bound cases.
        /// </summary>
        private static List<AYCode> List()
        {
            List<AYCode> list = new List<AYCode>();
            for (int i = 0; i < Codes.GetLength(0); i++) list.Add(new AYCode { Code = Codes[i, 0], Content = Codes[i, 1], ParentCode = Codes[i, 2] });
            return list;
        }

        /// <summary>
        /// The key and parent field names must match the bound data: DM/PDM for the table and
        /// Code/ParentCode for AYCode. Only the single name column is shown.
        /// </summary>
        private static TreeDataProviderData Provider(bool table)
        {
            return table
                ? new TreeDataProviderData { EnumDataType = DataSourceType.DataTable, KeyFieldName = "DM", ParentFieldName = "PDM", ColumnNames = new[] { "MC" } }
                : new TreeDataProviderData { EnumDataType = DataSourceType.Collection, KeyFieldName = "Code", ParentFieldName = "ParentCode", ColumnNames = new[] { "Content" } };
        }

        /// <summary>
        /// The form is closed in finally, so a failed assertion still tears the window down before
        /// the next test in the WinForms collection.
        /// </summary>
        private static void OnForm(Control control, Action test)
        {
            using (Form form = new Form { Size = new Size(420, 420), StartPosition = FormStartPosition.Manual })
            {
                control.Dock = DockStyle.Top;
                // The tree gets room for all eight rows. Any other control only needs an editor
                // line.
                control.Height = control is ExTreeList ? 300 : 24;
                form.Controls.Add(control);
                form.Show();
                // Pending messages are pumped so the control is created and laid out before the
                // test hit-tests its rows.
                Application.DoEvents();
                try { test(); }
                finally { form.Close(); }
            }
        }

        /// <summary>
        /// Walks up the base types because GetField with NonPublic does not return private fields
        /// declared on a base class. It throws MissingFieldException when no type in the chain has
        /// the name.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Depth-first, pre-order search on column 0, including collapsed branches. It returns the
        /// first match or null. The names in Codes are unique, so each text finds exactly one node.
        /// </summary>
        private static TreeListNode Node(TreeList tree, string text, TreeListNodes nodes = null)
        {
            foreach (TreeListNode node in nodes ?? tree.Nodes)
            {
                if (node.GetDisplayText(0) == text) return node;
                TreeListNode found = Node(tree, text, node.Nodes);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// 用户在节点的某处（单元格或复选框）单击：找到该处的坐标，依次发出按下、抬起、单击
        /// </summary>
        private static void Click(TreeList tree, TreeListNode node, HitInfoType where = HitInfoType.Cell, bool twice = false)
        {
            // A node under a collapsed parent has no row on screen, so CalcHitInfo could never
            // report it.
            for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode) p.Expanded = true;
            Point? at = null;
            // Probes every third pixel from (1,1) until a point hits the wanted node in the wanted
            // region (cell or check box). The first such point becomes the click position.
            for (int y = 1; y < tree.Height && at == null; y += 3)
                for (int x = 1; x < tree.Width && at == null; x += 3)
                {
                    TreeListHitInfo hit = tree.CalcHitInfo(new Point(x, y));
                    if (hit.Node == node && hit.HitInfoType == where) at = new Point(x, y);
                }
            Assert.True(at.HasValue, "no " + where + " of " + node.GetDisplayText(0));
            // The click count of 2 lets the handlers tell a double click from a single one.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, twice ? 2 : 1, at.Value.X, at.Value.Y, 0);
            Call(tree, "OnMouseDown", e);
            Call(tree, "OnMouseUp", e);
            Call(tree, "OnMouseClick", e);
            if (twice)
            {
                // A double click raises the extra double-click handlers after the single-click
                // sequence, as Windows does.
                Call(tree, "OnDoubleClick", EventArgs.Empty);
                Call(tree, "OnMouseDoubleClick", e);
            }
        }

        private static void Key(Control control, Keys key)
        {
            // Down then up, both with the same key and no modifiers.
            Call(control, "OnKeyDown", new KeyEventArgs(key));
            Call(control, "OnKeyUp", new KeyEventArgs(key));
        }

        /// <summary>
        /// Pinyin search is always on here. Check boxes select between multi-check and
        /// single-choice behaviour. The provider is assigned before the data source.
        /// </summary>
        private static ExTreeList BoundTree(bool table, bool checks)
        {
            ExTreeList tree = new ExTreeList { IsCheckBoxes = checks, IsPinyinSearch = true };
            tree.ProviderData = Provider(table);
            tree.DataSource = table ? (object)Table() : List();
            return tree;
        }

        [Fact]
        public void ExTreeListChecksSearchesAndGivesTheCheckedRows()
        {
            ExTreeList tree = BoundTree(true, true);
            tree.Validators.Add(new NotNullValidator());
            OnForm(tree, () =>
            {
                TreeList tl = tree.TreeListEx;
                Assert.Equal(3, tl.Nodes.Count);
                // With nothing checked the NotNullValidator reports an error. After two checks it
                // reports none.
                Assert.NotEmpty(tree.ValidateAll(false));
                Click(tl, Node(tl, "盗窃罪"), HitInfoType.NodeCheckBox);
                Click(tl, Node(tl, "合同纠纷"), HitInfoType.NodeCheckBox);
                // Only leaves are checked. The text joins the checked names with commas, and a
                // parent with one of two children checked shows Indeterminate.
                Assert.Equal("盗窃罪,合同纠纷", tree.Text);
                Assert.Equal(CheckState.Indeterminate, Node(tl, "刑事案件").CheckState);
                List<object> held = (List<object>)tree.Value;
                // For a table source, Value holds the DataRowView of each checked row.
                Assert.Equal(new[] { "0101", "0201" }, held.Select(r => ((DataRowView)r)["DM"]).ToArray());
                Assert.Empty(tree.ValidateAll(false));

                // Typing in the search box focuses the first match and hides roots with no
                // matching node.
                tree.txtSecrch.Text = "诈骗";
                Assert.Equal("诈骗罪", tl.FocusedNode.GetDisplayText(0));
                Assert.False(Node(tl, "民事案件").Visible);
                // The letters only match 合同纠纷 through pinyin search. The match's parent is
                // expanded, while its sibling and the other roots are hidden.
                tree.txtSecrch.Text = "htjf";
                Assert.Equal("合同纠纷", tl.FocusedNode.GetDisplayText(0));
                Assert.True(Node(tl, "民事案件").Expanded);
                Assert.False(Node(tl, "刑事案件").Visible);
                Assert.False(Node(tl, "婚姻家庭纠纷").Visible);
                // Emptying the search restores every root and collapses them again.
                tree.txtSecrch.Text = "";
                Assert.True(tl.Nodes.All(n => n.Visible && !n.Expanded));

                Click(tl, Node(tl, "盗窃罪"), HitInfoType.NodeCheckBox);
                Assert.Equal("合同纠纷", tree.Text);
                Assert.Equal(CheckState.Unchecked, Node(tl, "刑事案件").CheckState);
                // 先前取走的值不随之改变
                Assert.Single((List<object>)tree.Value);
                Assert.Equal(2, held.Count);
            });
        }

        [Fact]
        public void ExTreeListSingleChoiceTakesLeavesOrParentsWhenAllowed()
        {
            // Without check boxes the tree acts as a single choice over the collection source.
            ExTreeList tree = BoundTree(false, false);
            List<string> raised = new List<string>();
            tree.OnCheckTextChanged += (text, isClick, node) => raised.Add(text + ":" + isClick);
            OnForm(tree, () =>
            {
                TreeList tl = tree.TreeListEx;
                // A parent cannot be chosen while IsSelectedParentNode is false. The click leaves
                // the text empty and raises no event.
                Click(tl, Node(tl, "民事案件"));
                Assert.Equal("", tree.Text);
                Assert.Empty(raised);
                Click(tl, Node(tl, "婚姻家庭纠纷"));
                Assert.Equal("婚姻家庭纠纷", tree.Text);
                // A mouse pick reports isClick as True.
                Assert.Equal(new[] { "婚姻家庭纠纷:True" }, raised);
                Assert.Equal("0202", ((AYCode)((List<object>)tree.Value)[0]).Code);

                // Up moves the focus to the sibling, and Return picks it without a click.
                Key(tl, Keys.Up);
                Key(tl, Keys.Return);
                Assert.Equal("合同纠纷", tree.Text);
                // Up now reaches the parent, and Left collapses it. Return on a parent must not
                // replace the pick, so the last event is still the keyboard pick of 合同纠纷 with
                // isClick False.
                Key(tl, Keys.Up);
                Key(tl, Keys.Left);
                Assert.False(Node(tl, "民事案件").Expanded);
                Key(tl, Keys.Return);
                Assert.Equal("合同纠纷:False", raised.Last());

                // Once parents are allowed, a root can be picked like a leaf.
                tree.IsSelectedParentNode = true;
                Click(tl, Node(tl, "行政案件"));
                Assert.Equal("行政案件", tree.Text);

                // Assigning a code string finds the node by code, shows its name and focuses it.
                tree.Value = "0102";
                Assert.Equal("诈骗罪", tree.Text);
                Assert.Same(Node(tl, "诈骗罪"), tl.FocusedNode);
            });
        }

        [Fact]
        public void ExTreeListCheckRulesLimitSelectAllAndDefaults()
        {
            ExTreeList tree = BoundTree(true, true);
            OnForm(tree, () =>
            {
                TreeList tl = tree.TreeListEx;
                // A parent's box cannot be checked while parents are not selectable.
                Click(tl, Node(tl, "刑事案件"), HitInfoType.NodeCheckBox);
                Assert.False(Node(tl, "刑事案件").Checked);
                Assert.Empty(tree.CheckNodes);

                // With a limit of 2, the third check is refused and the first two stay.
                tree.MaxCheckedNum = 2;
                foreach (string name in new[] { "盗窃罪", "诈骗罪", "合同纠纷" }) Click(tl, Node(tl, name), HitInfoType.NodeCheckBox);
                Assert.False(Node(tl, "合同纠纷").Checked);
                Assert.Equal("盗窃罪,诈骗罪", tree.Text);

                tree.DelAllValues();
                Assert.Equal("", tree.Text);
                Assert.False(Node(tl, "盗窃罪").Checked);

                tree.MaxCheckedNum = 10;
                // SelectAll checks only leaves. 行政案件 stays Indeterminate even though its only
                // child is checked.
                tree.SelectAll();
                Assert.Equal("盗窃罪,诈骗罪,合同纠纷,婚姻家庭纠纷,行政处罚", tree.Text);
                Assert.Equal(CheckState.Indeterminate, Node(tl, "行政案件").CheckState);

                // A comma-separated code list replaces the checks rather than adding to them. Null
                // clears them all.
                tree.Value = "0202,0301";
                Assert.Equal("婚姻家庭纠纷,行政处罚", tree.Text);
                Assert.Equal(2, tree.CheckNodes.Count);
                tree.Value = null;
                Assert.Empty(tree.CheckNodes);
            });
        }

        [Fact]
        public void ExTreeListSpecialStatusChecksTheBranchAndShowsCodes()
        {
            // Parents become selectable, checking a parent takes its whole branch, and codes are
            // shown beside names.
            ExTreeList tree = BoundTree(true, true);
            tree.IsSelectedParentNode = true;
            tree.IsTakeSpecialCheckStatus = true;
            tree.IsShowCode = true;
            List<string> drawn = new List<string>();
            OnForm(tree, () =>
            {
                TreeList tl = tree.TreeListEx;
                // Checking a parent also checks its two children. The text lists the parent before
                // them in tree order.
                Click(tl, Node(tl, "民事案件"), HitInfoType.NodeCheckBox);
                Assert.True(Node(tl, "合同纠纷").Checked && Node(tl, "婚姻家庭纠纷").Checked);
                Assert.Equal("民事案件,合同纠纷,婚姻家庭纠纷", tree.Text);

                // 方向键移到部分勾选的父节点，不改动其子节点的勾选
                Click(tl, Node(tl, "盗窃罪"), HitInfoType.NodeCheckBox);
                Assert.Equal(CheckState.Indeterminate, Node(tl, "刑事案件").CheckState);
                Assert.Same(Node(tl, "盗窃罪"), tl.FocusedNode);
                Key(tl, Keys.Up);
                Assert.Same(Node(tl, "刑事案件"), tl.FocusedNode);
                Assert.True(Node(tl, "盗窃罪").Checked);

                // The handler records cell text as painted. Expanding 民事案件 and refreshing makes
                // the child rows draw.
                tl.CustomDrawNodeCell += (s, e) => drawn.Add(e.CellText);
                Node(tl, "民事案件").Expanded = true;
                tl.Refresh();
                Application.DoEvents();
                // The code appears in brackets before the name only when the cell is painted.
                Assert.Contains("[0201]合同纠纷", drawn);

                // Search also matches codes. The expected array adds the bracketed code to
                // GetDisplayText, so the node's own text holds only the name.
                tree.txtSecrch.Text = "0102";
                Assert.Equal("诈骗罪", tl.FocusedNode.GetDisplayText(0));
                Assert.Equal(new[] { "[0102]诈骗罪" }, tree.SearchNodesByWord("0102").Select(n => "[0102]" + n.GetDisplayText(0)).ToArray());
            });
        }

        /// <summary>
        /// Exposes the protected node-to-AYCode lookup so tests can check what a node maps back to.
        /// </summary>
        private class TreeCombo : ExTreeListComboBoxEdit
        {
            public AYCode Code(TreeListNode node) { return GetAYCodeByNode(node); }
        }

        [Fact]
        public void ExTreeListComboBoxEditPicksInItsPopup()
        {
            TreeCombo combo = new TreeCombo { IsPinyinSearch = true };
            OnForm(combo, () =>
            {
                // The collection provider is reused with EnumDataType switched to EntityResource,
                // and List objects are still bound as the source.
                combo.ProviderData = Provider(false);
                combo.ProviderData.EnumDataType = DataSourceType.EntityResource;
                combo.DataSource = List();
                combo.ShowPopup();
                Assert.True(combo.IsPopupOpen);
                TreeList tl = combo.TreeListEx;
                // In single-choice mode, picking a leaf closes the popup and puts the name in the
                // editor.
                Click(tl, Node(tl, "诈骗罪"));
                Assert.False(combo.IsPopupOpen);
                Assert.Equal("诈骗罪", combo.Text);
                AYCode code = combo.Code(Node(tl, "诈骗罪"));
                // Code, content and parent code all come from the picked AYCode.
                Assert.Equal("0102|诈骗罪|01", code.Code + "|" + code.Content + "|" + code.ParentCode);

                combo.Value = "0201";
                Assert.Equal("合同纠纷", combo.Text);
                // The pair 2,3 keeps codes 02 and 03 as roots. 0201 and 0301 are dropped, since as
                // numbers they lie outside 2 to 3.
                combo.DataSourceIns("2,3");
                Assert.Equal(new[] { "民事案件", "行政案件" }, tl.Nodes.Select(n => n.GetDisplayText(0)).ToArray());
                // 只留编码列在其中的节点（"02" 只是 "0201" 的一部分）
                combo.DataSourceIn("0201,03");
                Assert.Equal("行政案件", tl.Nodes.Single().GetDisplayText(0));
            });
        }

        [Fact]
        public void ExTreeListComboBoxEditFiltersATable()
        {
            TreeCombo combo = new TreeCombo();
            OnForm(combo, () =>
            {
                combo.ProviderData = Provider(true);
                combo.DataSource = Table();
                // The quoted list keeps rows 01, 0101 and 03. So 01 has the one child 0101, and 03
                // has none because 0301 is not listed.
                combo.DataSourceIn("'01','0101','03'");
                TreeList tl = combo.TreeListEx;
                Assert.Equal(2, tl.Nodes.Count);
                Assert.Equal("盗窃罪", tl.Nodes[0].Nodes.Single().GetDisplayText(0));
                Assert.Equal("0101", combo.Code(tl.Nodes[0].Nodes[0]).Code);
                // A null node maps to a null code.
                Assert.Null(combo.Code(null));
                // 没有相符的行：空树
                combo.DataSourceIn("'99'");
                Assert.Empty(tl.Nodes);

                // The source is bound again, so the range filter starts from all eight rows rather
                // than the empty result above.
                combo.DataSource = Table();
                // Pairs are separated by '|'. Read as numbers, 0101 and 0102 lie in 100–199 and
                // 0301 in 300–399, while 01, 0201 and the other codes fall outside. The kept
                // children have no kept parent, so they show as roots.
                combo.DataSourceIns("100,199|300,399");
                Assert.Equal(new[] { "盗窃罪", "诈骗罪", "行政处罚" }, tl.Nodes.Select(n => n.GetDisplayText(0)).ToArray());
                // A range no code falls in gives an empty tree.
                combo.DataSourceIns("900,999");
                Assert.Empty(tl.Nodes);
            });
        }

        [Fact]
        public void ExTreeListComboBoxEditRoutesTypingToTheSearchAndDropsDeletedCodes()
        {
            TreeCombo combo = new TreeCombo { IsPinyinSearch = true, IsCheckBoxes = true };
            OnForm(combo, () =>
            {
                combo.ProviderData = Provider(true);
                combo.DataSource = Table();
                combo.Focus();
                // Typed characters open the popup and go to the inner tree's private search box,
                // not the editor text. The focus moves to the first match, and the combo text
                // stays empty.
                Call(combo, "OnKeyPress", new KeyPressEventArgs('z'));
                Call(combo, "OnKeyPress", new KeyPressEventArgs('p'));
                Assert.True(combo.IsPopupOpen);
                Assert.Equal("zp", Field<ExTreeList>(combo, "exTreeList").txtSecrch.Text);
                Assert.Equal("诈骗罪", combo.TreeListEx.FocusedNode.GetDisplayText(0));
                Assert.Equal("", combo.Text);
                combo.ClosePopup();

                combo.Value = "0101,0201,0301";
                Assert.Equal("盗窃罪,合同纠纷,行政处罚", combo.Text);
                // Removing a name from the text and pressing Backspace unchecks that node. The
                // text and Value then hold the remaining two codes.
                combo.Text = "盗窃罪,行政处罚";
                Key(combo, Keys.Back);
                Assert.False(Node(combo.TreeListEx, "合同纠纷").Checked);
                Assert.Equal("盗窃罪,行政处罚", combo.Text);
                Assert.Equal(2, ((List<object>)combo.Value).Count);
            });
        }

        private class CodeEdit : ExCodeEdit
        {
            /// <summary>
            /// Exposes the button editor inside the private _ucBtnEdit so a test can type into it
            /// and press its first button.
            /// </summary>
            public ButtonEdit Box { get { return _ucBtnEdit.TxtButton; } }
        }

        [Fact]
        public void ExCodeEditEditsThePickedCodesText()
        {
            CodeEdit edit = new CodeEdit();
            OnForm(edit, () =>
            {
                edit.ProviderData = Provider(true);
                edit.DataSource = Table();
                edit.ShowPopup();
                // After ShowPopup, pressing the first button still leaves the popup open.
                edit.Box.PerformClick(edit.Box.Properties.Buttons[0]);
                Assert.True(edit.IsPopupOpen);
                TreeList tl = edit.TreeListEx;
                Click(tl, Node(tl, "合同纠纷"));
                Assert.Equal("合同纠纷", edit.Text);
                Assert.Equal("合同纠纷", edit.Box.Text);
                // The edited text replaces the shown name. Pressing the button then closes the
                // popup, and the code stays 0201 while DMValue holds the new wording.
                edit.Box.Text = "买卖合同纠纷";
                edit.Box.PerformClick(edit.Box.Properties.Buttons[0]);
                Assert.False(edit.IsPopupOpen);
                Assert.Equal("买卖合同纠纷", edit.Text);
                Assert.Equal("0201", edit.GetVauleCode().Code);
                Assert.Equal("买卖合同纠纷", edit.DMValue);

                edit.ShowPopup();
                // Picking the same node again keeps the custom wording instead of restoring the
                // tree name.
                Click(tl, Node(tl, "合同纠纷"));
                Assert.Equal("买卖合同纠纷", edit.Text);
                // The text comes from the given Content, and the focus moves to the node with that
                // code.
                edit.SetVauleCode(new AYCode { Code = "0301", Content = "行政处罚（罚款）" });
                Assert.Equal("行政处罚（罚款）", edit.Text);
                Assert.Same(Node(tl, "行政处罚"), tl.FocusedNode);
            });
        }

        private class CodeListEdit : ExCodeListEdit
        {
            /// <summary>
            /// Exposes the private side list that holds the codes checked in the popup.
            /// </summary>
            public ucCheakCodeList Side { get { return _ucCheakCodeList; } }
        }

        [Fact]
        public void ExCodeListEditKeepsTheCheckedCodesInItsSideList()
        {
            CodeListEdit edit = new CodeListEdit();
            OnForm(edit, () =>
            {
                edit.ProviderData = Provider(false);
                edit.DataSource = List();
                edit.ShowPopup();
                TreeList tl = edit.TreeListEx;
                Click(tl, Node(tl, "盗窃罪"), HitInfoType.NodeCheckBox);
                Click(tl, Node(tl, "行政处罚"), HitInfoType.NodeCheckBox);
                Assert.Equal("盗窃罪,行政处罚", edit.Text);
                // The side list keeps the checked codes in the order they were checked.
                Assert.Equal(new[] { "0101", "0301" }, edit.Side.CheckCodes.Select(c => c.Code).ToArray());
                Click(tl, Node(tl, "盗窃罪"), HitInfoType.NodeCheckBox);
                Assert.Equal("行政处罚", edit.Text);
                edit.ClosePopup();

                AYCodeList codes = new AYCodeList();
                codes.Add(new AYCode { Code = "0102", Content = "诈骗罪（合同）" });
                codes.Add(new AYCode { Code = "0202", Content = "婚姻家庭纠纷" });
                // Nodes are checked by code, so custom contents show in the text, while the side
                // list's OldCodes keep the tree names.
                edit.SetValueCodeList(codes);
                Assert.Equal("诈骗罪（合同）,婚姻家庭纠纷", edit.Text);
                Assert.True(Node(tl, "诈骗罪").Checked && !Node(tl, "行政处罚").Checked);
                Assert.Equal(new[] { "诈骗罪", "婚姻家庭纠纷" }, edit.Side.OldCodes.Select(c => c.Content).ToArray());
                // false maps custom contents back to tree names, and true maps tree names to the
                // custom contents.
                Assert.Equal("诈骗罪,婚姻家庭纠纷", edit.GetCoventText(edit.Text, false));
                Assert.Equal("诈骗罪（合同）,婚姻家庭纠纷", edit.GetCoventText("诈骗罪,婚姻家庭纠纷", true));
                Assert.Equal(new[] { "诈骗罪（合同）", "婚姻家庭纠纷" }, edit.GetValueCodeList().Select(c => c.Content).ToArray());

                TreeList side = Field<TreeList>(edit.Side, "treeCodeList");
                // Clicking a side row opens its in-place editor. Its ↑ button moves the row up,
                // which reorders the main text, and 删除 removes the code and unchecks it in the
                // tree.
                Click(side, side.Nodes[1]);
                Press(RowEditor(edit.Side), "↑");
                Assert.Equal("婚姻家庭纠纷,诈骗罪（合同）", edit.Text);
                Press(RowEditor(edit.Side), "删除");
                Assert.False(Node(tl, "婚姻家庭纠纷").Checked);
                Assert.Equal("诈骗罪（合同）", edit.Text);
            });
        }

        /// <summary>
        /// The row editor is the one ButtonEdit inside treeCodeList. Single fails when no row is
        /// being edited.
        /// </summary>
        private static ButtonEdit RowEditor(ucCheakCodeList list)
        {
            return Field<TreeList>(list, "treeCodeList").Controls.OfType<ButtonEdit>().Single();
        }

        /// <summary>
        /// First fails when no button has that caption.
        /// </summary>
        private static void Press(ButtonEdit editor, string caption)
        {
            editor.PerformClick(editor.Properties.Buttons.First(b => b.Caption == caption));
        }

        [Fact]
        public void UcCheakCodeListRowButtonsEditUndoDeleteAndMove()
        {
            // The side list is tested on its own, watching its edit, delete and close events.
            ucCheakCodeList list = new ucCheakCodeList();
            List<string> texts = new List<string>(), deleted = new List<string>();
            bool closed = false;
            list.EditNewValueChangedEvent += t => texts.Add(t);
            list.DelAYCodeEvent += c => deleted.Add(c);
            list.CloseBasePopup += () => closed = true;
            OnForm(list, () =>
            {
                list.Height = 200;
                list.AddAYCode(new AYCode { Code = "0101", Content = "盗窃罪" });
                list.AddAYCode(new AYCode { Code = "0201", Content = "合同纠纷" });
                list.AddAYCode(new AYCode { Code = "0301", Content = "行政处罚" });
                TreeList tl = Field<TreeList>(list, "treeCodeList");
                // Clicking a row puts its text in the row editor. Nothing is pending until the
                // text changes.
                Click(tl, tl.Nodes[1]);
                ButtonEdit editor = RowEditor(list);
                Assert.Equal("合同纠纷", editor.Text);
                Assert.Empty(list.EditCodes);

                // Moving a row raises the new joined text and keeps the focus on the moved record.
                Press(editor, "↑");
                Assert.Equal("合同纠纷,盗窃罪,行政处罚", texts.Last());
                Assert.Equal("0201", ((AYCode)tl.GetDataRecordByNode(tl.FocusedNode)).Code);
                // Two moves down take 合同纠纷 from first to last place.
                Press(RowEditor(list), "↓");
                Press(RowEditor(list), "↓");
                Assert.Equal("盗窃罪,行政处罚,合同纠纷", list.GetNewText());

                // 改过的行移动后再改，仍只算一条待定
                editor = RowEditor(list);
                // A row edited, moved away and back, then edited again still counts as a single
                // pending edit. GetNewText ignores it until 修改 is pressed.
                editor.Text = "劳动争议";
                Press(editor, "↑");
                Press(RowEditor(list), "↓");
                editor = RowEditor(list);
                editor.Text = "劳动合同纠纷";
                Assert.Single(list.EditCodes);
                Assert.Equal("盗窃罪,行政处罚,合同纠纷", list.GetNewText());
                Press(editor, "修改");
                Assert.Equal("盗窃罪,行政处罚,劳动合同纠纷", texts.Last());

                // A name already in the list shows the error label, and 修改 then raises nothing.
                editor.Text = "盗窃罪";
                Assert.Equal("提示:内容[盗窃罪]已存在", Field<LabelControl>(list, "lblErr").Text);
                int before = texts.Count;
                Press(editor, "修改");
                Assert.Equal(before, texts.Count);
                // 恢复 brings back the row's first content, not the last applied one, raises the
                // restored text and clears the pending edits.
                Press(editor, "恢复");
                Assert.Equal("合同纠纷", tl.Nodes[2].GetDisplayText(0));
                Assert.Equal("盗窃罪,行政处罚,合同纠纷", texts.Last());
                Assert.Empty(list.EditCodes);

                Click(tl, tl.Nodes[2]);
                // Deleting the last row raises its code. Invoking btnOk_Click then raises
                // CloseBasePopup.
                Press(RowEditor(list), "删除");
                Assert.Equal(new[] { "0201" }, deleted);
                Call(list, "btnOk_Click", list, EventArgs.Empty);
                Assert.True(closed);
            });
        }
    }
}
