// Stands in for DevExpress.XtraTreeList.TreeList: a tree grid drawn on a WinForms Control (rows, checks, keys, data binding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// 树列表：可见节点逐行绘制（缩进、展开按钮、复选框、各可见列单元格），响应鼠标和键盘
    /// </summary>
    public class TreeList : Control, ISupportInitialize
    {
        private const int LevelIndent = 18;
        private const int CheckWidth = 18;
        private const int IndicatorWidth = 12;

        private readonly TreeListNodes nodes;
        private readonly VScrollBar vScroll;
        private List<TreeListNode> rows;
        private TreeListNode focusedNode;
        private object dataSource;
        private string keyFieldName = "ID";
        private string parentFieldName = "ParentID";
        private int nextId;
        private int topIndex;
        private int initCount;
        private bool syncingScroll;

        public TreeList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = SystemColors.Window;
            nodes = new TreeListNodes(this, null);
            Columns = new TreeListColumnCollection(this);
            RepositoryItems = new RepositoryItemCollection();
            OptionsView = new TreeListOptionsView { TreeList = this };
            OptionsBehavior = new TreeListOptionsBehavior { TreeList = this };
            Appearance = new TreeListAppearance();
            vScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
            vScroll.ValueChanged += (s, e) => { if (!syncingScroll) ScrollTo(vScroll.Value); };
            Controls.Add(vScroll);
            Size = new Size(200, 200);
        }

        public TreeListNodes Nodes { get { return nodes; } }
        public TreeListColumnCollection Columns { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; private set; }
        public TreeListOptionsView OptionsView { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; private set; }
        public TreeListAppearance Appearance { get; private set; }

        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;

        #region 数据

        /// <summary>
        /// 数据源：DataTable/DataView（记录为DataRowView）或对象列表；按KeyFieldName/ParentFieldName建成树
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; PopulateFromSource(); }
        }

        public string KeyFieldName
        {
            get { return keyFieldName; }
            set { keyFieldName = value; if (dataSource != null) PopulateFromSource(); }
        }

        public string ParentFieldName
        {
            get { return parentFieldName; }
            set { parentFieldName = value; if (dataSource != null) PopulateFromSource(); }
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            return node == null ? null : node.Record;
        }

        /// <summary>
        /// 非绑定方式加节点：nodeData为各列的值（数组按列序号）
        /// </summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            TreeListNode node = new TreeListNode(nextId++, this, null);
            object[] cells = nodeData as object[] ?? new object[] { nodeData };
            for (int i = 0; i < cells.Length && i < Columns.Count; i++) node.SetValue(i, cells[i]);
            (parentNode == null ? nodes : parentNode.Nodes).Add(node);
            OnNodesChanged();
            return node;
        }

        internal void ClearNodes()
        {
            nodes.RemoveAll();
            nextId = 0;
            topIndex = 0;
            SetFocus(null);
            OnNodesChanged();
        }

        private void PopulateFromSource()
        {
            ClearNodes();
            IEnumerable records = GetRecords(dataSource);
            if (records == null) return;
            List<TreeListNode> all = new List<TreeListNode>();
            Dictionary<object, TreeListNode> byKey = new Dictionary<object, TreeListNode>();
            foreach (object record in records)
            {
                TreeListNode node = new TreeListNode(nextId++, this, record);
                all.Add(node);
                object key = TreeListNode.ReadField(record, keyFieldName);
                if (key != null && key != DBNull.Value && !byKey.ContainsKey(key)) byKey.Add(key, node);
            }
            foreach (TreeListNode node in all)
            {
                object parentKey = TreeListNode.ReadField(node.Record, parentFieldName);
                TreeListNode parent;
                if (parentKey != null && byKey.TryGetValue(parentKey, out parent) && parent != node)
                {
                    parent.Nodes.Add(node);
                }
                else
                {
                    nodes.Add(node);
                }
            }
            OnNodesChanged();
            SetFocus(nodes.FirstNode);
        }

        private static IEnumerable GetRecords(object source)
        {
            DataTable table = source as DataTable;
            if (table != null) return table.DefaultView;
            IListSource listSource = source as IListSource;
            if (listSource != null) return listSource.GetList();
            return source is string ? null : source as IEnumerable;
        }

        #endregion

        #region 焦点与勾选

        /// <summary>
        /// FocusedNode is read-only in this stub. In DevExpress, FocusedNode can also be assigned.
        /// Here, focus moves only through SetFocusedNode, mouse clicks and arrow or paging keys.
        /// </summary>
        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
        }

        public void SetFocusedNode(TreeListNode node)
        {
            SetFocus(node);
        }

        /// <summary>
        /// 焦点移到节点：展开其上级并滚动到可见
        /// </summary>
        private void SetFocus(TreeListNode node)
        {
            if (node != null)
            {
                for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode) p.Expanded = true;
                MakeRowVisible(node);
            }
            if (node == focusedNode) return;
            focusedNode = node;
            OnNodesChanged();
        }

        /// <summary>
        /// 用户勾选：BeforeCheckNode可改状态，递归勾选时子节点随之、父节点按子节点计算，然后AfterCheckNode
        /// </summary>
        private void UserToggleCheck(TreeListNode node)
        {
            CheckState prev = node.CheckState;
            CheckNodeEventArgs e = new CheckNodeEventArgs(node, prev, prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
            if (BeforeCheckNode != null) BeforeCheckNode(this, e);
            node.CheckState = e.State;
            if (OptionsBehavior.AllowRecursiveNodeChecking && node.CheckState != CheckState.Indeterminate)
            {
                SetChildrenState(node, node.CheckState);
                for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode) p.CheckState = StateOfChildren(p);
            }
            if (AfterCheckNode != null) AfterCheckNode(this, new NodeEventArgs(node));
        }

        private static void SetChildrenState(TreeListNode node, CheckState state)
        {
            foreach (TreeListNode child in node.Nodes)
            {
                child.CheckState = state;
                SetChildrenState(child, state);
            }
        }

        private static CheckState StateOfChildren(TreeListNode node)
        {
            bool any = false, all = true;
            foreach (TreeListNode child in node.Nodes)
            {
                any |= child.CheckState != CheckState.Unchecked;
                all &= child.CheckState == CheckState.Checked;
            }
            return all ? CheckState.Checked : any ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        #endregion

        #region 布局

        public void BeginInit() { initCount++; }

        public void EndInit()
        {
            if (initCount > 0) initCount--;
            OnNodesChanged();
        }

        internal void OnNodesChanged()
        {
            rows = null;
            if (initCount == 0)
            {
                Invalidate();
                UpdateEditor();
            }
        }

        internal void OnCellChanged(TreeListNode node)
        {
            if (node == editorNode) editorNode = null;
            OnNodesChanged();
        }

        /// <summary>
        /// 当前显示的行：可见节点，展开的节点下接其可见子节点
        /// </summary>
        private List<TreeListNode> Rows
        {
            get
            {
                List<TreeListNode> list = rows;
                if (list == null)
                {
                    rows = list = new List<TreeListNode>();
                    AddRows(list, nodes);
                    UpdateScrollBar(list);
                }
                return list;
            }
        }

        private static void AddRows(List<TreeListNode> list, TreeListNodes level)
        {
            foreach (TreeListNode node in level)
            {
                if (!node.Visible) continue;
                list.Add(node);
                if (node.Expanded) AddRows(list, node.Nodes);
            }
        }

        private int RowHeight { get { return Math.Max(18, Font.Height + 4); } }
        private int HeaderHeight { get { return OptionsView.ShowColumns ? RowHeight : 0; } }
        private int VisibleRowCount { get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight); } }

        private void UpdateScrollBar(List<TreeListNode> list)
        {
            int max = Math.Max(0, list.Count - VisibleRowCount);
            if (topIndex > max) topIndex = max;
            syncingScroll = true;
            try
            {
                vScroll.Visible = max > 0;
                vScroll.Maximum = Math.Max(0, list.Count - 1);
                vScroll.LargeChange = VisibleRowCount;
                vScroll.Value = topIndex;
            }
            finally { syncingScroll = false; }
        }

        private void MakeRowVisible(TreeListNode node)
        {
            int index = Rows.IndexOf(node);
            if (index < 0) return;
            if (index < topIndex) topIndex = index;
            else if (index >= topIndex + VisibleRowCount) topIndex = index - VisibleRowCount + 1;
            rows = null;
        }

        private List<TreeListColumn> VisibleColumns
        {
            get
            {
                List<TreeListColumn> cols = new List<TreeListColumn>();
                foreach (TreeListColumn col in Columns) if (col.Visible) cols.Add(col);
                cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
                return cols;
            }
        }

        /// <summary>
        /// 行的各部分位置（第一列从缩进、按钮和复选框之后开始，各列按宽度比例占满）
        /// </summary>
        private RowInfo GetRowInfo(TreeListNode node, int rowIndex)
        {
            int height = RowHeight;
            int left = OptionsView.ShowIndicator ? IndicatorWidth : 0;
            int right = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
            RowInfo info = new RowInfo(node, new Rectangle(left, HeaderHeight + (rowIndex - topIndex) * height, right - left, height));
            int level = node.Level + (OptionsView.ShowRoot ? 1 : 0);
            int x = left + level * LevelIndent;
            if (level > 0 && OptionsView.ShowButtons && node.HasChildren)
            {
                info.ButtonBounds = new Rectangle(x - LevelIndent + 4, info.Bounds.Y + (height - 9) / 2, 9, 9);
            }
            if (OptionsView.ShowCheckBoxes)
            {
                info.CheckBounds = new Rectangle(x + 2, info.Bounds.Y + (height - 13) / 2, 13, 13);
                x += CheckWidth;
            }
            List<TreeListColumn> cols = VisibleColumns;
            int total = 0;
            foreach (TreeListColumn col in cols) total += Math.Max(1, col.Width);
            int colX = left;
            foreach (TreeListColumn col in cols)
            {
                int w = col == cols[cols.Count - 1] ? right - colX : (right - left) * Math.Max(1, col.Width) / total;
                int start = col == cols[0] ? Math.Max(colX, x) : colX;
                info.Cells.Add(new KeyValuePair<TreeListColumn, Rectangle>(col, new Rectangle(start, info.Bounds.Y, Math.Max(0, colX + w - start), height)));
                colX += w;
            }
            return info;
        }

        /// <summary>
        /// This stub reports only four hit types: Button, NodeCheckBox, Cell or None. A point over
        /// the column header or the row indicator gives None. DevExpress gives those areas their
        /// own hit types, such as Column and RowIndicator.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            int index = topIndex + (pt.Y - HeaderHeight) / RowHeight;
            List<TreeListNode> list = Rows;
            if (pt.Y < HeaderHeight || index >= list.Count)
            {
                return new TreeListHitInfo(HitInfoType.None, null);
            }
            RowInfo info = GetRowInfo(list[index], index);
            TreeListNode node = info.Node;
            if (pt.X < info.Bounds.X) return new TreeListHitInfo(HitInfoType.None, node);
            if (info.ButtonBounds.Contains(pt)) return new TreeListHitInfo(HitInfoType.Button, node);
            if (info.CheckBounds.Contains(pt)) return new TreeListHitInfo(HitInfoType.NodeCheckBox, node);
            foreach (KeyValuePair<TreeListColumn, Rectangle> cell in info.Cells)
            {
                if (cell.Value.Contains(pt)) return new TreeListHitInfo(HitInfoType.Cell, node);
            }
            return new TreeListHitInfo(HitInfoType.None, node);
        }

        #endregion

        #region 绘制

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            List<TreeListNode> visibleRows = Rows;
            int right = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
            if (OptionsView.ShowColumns)
            {
                Rectangle header = new Rectangle(0, 0, right, HeaderHeight);
                g.FillRectangle(SystemBrushes.Control, header);
                if (visibleRows.Count > 0 || Columns.Count > 0)
                {
                    RowInfo layout = GetRowInfo(new TreeListNode(-1, this, null), topIndex);
                    foreach (KeyValuePair<TreeListColumn, Rectangle> cell in layout.Cells)
                    {
                        int x = cell.Key == layout.Cells[0].Key ? 0 : cell.Value.X;
                        Rectangle r = new Rectangle(x, 0, cell.Value.Right - x, HeaderHeight);
                        ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
                        TextRenderer.DrawText(g, cell.Key.Caption, Font, r, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                }
            }
            for (int i = topIndex; i < visibleRows.Count && i < topIndex + VisibleRowCount + 1; i++)
            {
                PaintRow(g, GetRowInfo(visibleRows[i], i));
            }
        }

        private void PaintRow(Graphics g, RowInfo info)
        {
            TreeListNode node = info.Node;
            bool focused = node == focusedNode;
            Color rowBack = focused ? Pick(Appearance.FocusedRow.BackColor, ControlPaint.Light(SystemColors.Highlight)) : BackColor;
            Fill(g, info.Bounds, rowBack, focused ? Appearance.FocusedRow.BackColor2 : Color.Empty);
            if (OptionsView.ShowIndicator)
            {
                Rectangle ind = new Rectangle(0, info.Bounds.Y, IndicatorWidth, info.Bounds.Height);
                g.FillRectangle(SystemBrushes.Control, ind);
                if (focused)
                {
                    int cy = ind.Y + ind.Height / 2;
                    g.FillPolygon(Brushes.Black, new[] { new Point(3, cy - 4), new Point(8, cy), new Point(3, cy + 4) });
                }
            }
            if (!info.ButtonBounds.IsEmpty)
            {
                Rectangle b = info.ButtonBounds;
                g.FillRectangle(Brushes.White, b);
                g.DrawRectangle(Pens.Gray, b);
                int cy = b.Y + b.Height / 2, cx = b.X + b.Width / 2;
                g.DrawLine(Pens.Black, b.X + 2, cy, b.Right - 2, cy);
                if (!node.Expanded) g.DrawLine(Pens.Black, cx, b.Y + 2, cx, b.Bottom - 2);
            }
            if (!info.CheckBounds.IsEmpty)
            {
                if (node.CheckState == CheckState.Indeterminate)
                {
                    ControlPaint.DrawCheckBox(g, info.CheckBounds, ButtonState.Normal | ButtonState.Flat);
                    Rectangle mark = info.CheckBounds;
                    mark.Inflate(-3, -3);
                    g.FillRectangle(Brushes.DimGray, mark);
                }
                else
                {
                    ControlPaint.DrawCheckBox(g, info.CheckBounds, (node.Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
                }
            }
            foreach (KeyValuePair<TreeListColumn, Rectangle> cell in info.Cells)
            {
                if (focused && !Appearance.FocusedCell.BackColor.IsEmpty)
                {
                    Fill(g, cell.Value, Appearance.FocusedCell.BackColor, Appearance.FocusedCell.BackColor2);
                }
                CustomDrawNodeCellEventArgs args = new CustomDrawNodeCellEventArgs(g, cell.Value, node, node.GetValue(cell.Key), node.GetDisplayText(cell.Key));
                if (CustomDrawNodeCell != null) CustomDrawNodeCell(this, args);
                if (!args.Handled)
                {
                    TextRenderer.DrawText(g, args.CellText, Font, cell.Value, ForeColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
            if (OptionsView.ShowHorzLines)
            {
                g.DrawLine(SystemPens.ControlLight, info.Bounds.X, info.Bounds.Bottom - 1, info.Bounds.Right, info.Bounds.Bottom - 1);
            }
        }

        private static Color Pick(Color color, Color fallback)
        {
            return color.IsEmpty ? fallback : color;
        }

        private static void Fill(Graphics g, Rectangle r, Color color, Color color2)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            using (Brush brush = color2.IsEmpty || color2 == color
                ? (Brush)new SolidBrush(color) : new LinearGradientBrush(r, color, color2, LinearGradientMode.Horizontal))
            {
                g.FillRectangle(brush, r);
            }
        }

        #endregion

        #region 鼠标与键盘

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus && !ContainsFocus) Focus();
            TreeListHitInfo hit = CalcHitInfo(e.Location);
            if (hit.Node != null && e.Button == MouseButtons.Left)
            {
                if (hit.HitInfoType == HitInfoType.Button)
                {
                    hit.Node.Expanded = !hit.Node.Expanded;
                }
                else
                {
                    SetFocus(hit.Node);
                    if (hit.HitInfoType == HitInfoType.NodeCheckBox) UserToggleCheck(hit.Node);
                }
            }
            else if (hit.Node != null)
            {
                SetFocus(hit.Node);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollTo(topIndex - Math.Sign(e.Delta) * 3);
        }

        private void ScrollTo(int index)
        {
            topIndex = Math.Max(0, Math.Min(index, Rows.Count - VisibleRowCount));
            OnNodesChanged();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnNodesChanged();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// 上下键移动焦点，右键展开、左键收起，空格切换勾选（先触发KeyDown事件，Handled时不处理）
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            List<TreeListNode> list = Rows;
            int index = focusedNode == null ? -1 : list.IndexOf(focusedNode);
            switch (e.KeyCode)
            {
                case Keys.Down: MoveFocus(list, index + 1); break;
                case Keys.Up: MoveFocus(list, index - 1); break;
                case Keys.PageDown: MoveFocus(list, index + VisibleRowCount); break;
                case Keys.PageUp: MoveFocus(list, index - VisibleRowCount); break;
                case Keys.Home: MoveFocus(list, 0); break;
                case Keys.End: MoveFocus(list, list.Count - 1); break;
                case Keys.Right: if (focusedNode != null && focusedNode.HasChildren) focusedNode.Expanded = true; break;
                case Keys.Left: if (focusedNode != null) focusedNode.Expanded = false; break;
                case Keys.Space:
                    if (focusedNode != null && OptionsView.ShowCheckBoxes) UserToggleCheck(focusedNode);
                    break;
                default: return;
            }
            e.Handled = true;
        }

        private void MoveFocus(List<TreeListNode> list, int index)
        {
            if (list.Count == 0) return;
            SetFocus(list[Math.Max(0, Math.Min(index, list.Count - 1))]);
        }

        #endregion

        #region 单元格编辑器

        private BaseEdit editor;
        private TreeListColumn editorColumn;
        private TreeListNode editorNode;

        /// <summary>
        /// 可编辑时，焦点行中第一个带ColumnEdit的可编辑列显示该编辑器；编辑器的事件由其RepositoryItem发出
        /// </summary>
        private void UpdateEditor()
        {
            // This stub keeps one editor shown at all times. It sits over the first editable
            // column of the focused row whenever that row is on screen. DevExpress creates an
            // in-place editor only when a cell is activated, for example by a click or a
            // ShowEditor call.
            TreeListColumn column = null;
            int index = focusedNode == null ? -1 : Rows.IndexOf(focusedNode);
            if (OptionsBehavior.Editable && index >= 0)
            {
                column = VisibleColumns.Find(c => c.ColumnEdit != null && c.OptionsColumn.AllowEdit && !c.OptionsColumn.ReadOnly);
            }
            if (column == null) index = -1;
            if (index < topIndex || index >= topIndex + VisibleRowCount)
            {
                if (editor != null) editor.Visible = false;
                editorNode = null;
                return;
            }
            if (editor == null || editorColumn != column || editor.Properties != column.ColumnEdit)
            {
                if (editor != null && IsHandleCreated) BeginInvoke((Action)editor.Dispose);
                else if (editor != null) editor.Dispose();
                editor = column.ColumnEdit.CreateEditor();
                editorColumn = column;
                editorNode = null;
                Controls.Add(editor);
            }
            if (editorNode != focusedNode)
            {
                // 换行时先用临时设置写入单元格的值，不触发列编辑器的EditValueChanged
                RepositoryItem item = editor.Properties;
                editor.UseProperties((RepositoryItem)Activator.CreateInstance(item.GetType()));
                editor.EditValue = focusedNode.GetValue(column);
                editor.UseProperties(item);
                editorNode = focusedNode;
            }
            foreach (KeyValuePair<TreeListColumn, Rectangle> cell in GetRowInfo(focusedNode, index).Cells)
            {
                if (cell.Key == column) editor.Bounds = cell.Value;
            }
            editor.Visible = true;
        }

        #endregion
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>
    /// 一行的布局：行、展开按钮、复选框和各单元格的位置
    /// </summary>
    internal class RowInfo
    {
        public RowInfo(TreeListNode node, Rectangle bounds)
        {
            Node = node;
            Bounds = bounds;
            Cells = new List<KeyValuePair<TreeListColumn, Rectangle>>();
        }

        public TreeListNode Node { get; private set; }
        public Rectangle Bounds { get; private set; }
        public Rectangle ButtonBounds { get; set; }
        public Rectangle CheckBounds { get; set; }
        public List<KeyValuePair<TreeListColumn, Rectangle>> Cells { get; private set; }
    }
}
