// Stands in for the DevExpress.XtraTreeList option, hit-test and event types that the tree's callers use.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        internal NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; private set; }
    }

    /// <summary>
    /// 勾选前：State为将要设置的状态，可改
    /// </summary>
    public class CheckNodeEventArgs : NodeEventArgs
    {
        internal CheckNodeEventArgs(TreeListNode node, CheckState prevState, CheckState state) : base(node)
        {
            PrevState = prevState;
            State = state;
        }

        public CheckState PrevState { get; private set; }
        public CheckState State { get; set; }
    }

    /// <summary>
    /// 绘制单元格：处理程序可在Bounds内先画背景、改CellText；Handled为true时不再画文本
    /// </summary>
    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        internal CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node, object cellValue, string cellText)
        {
            Graphics = graphics;
            Bounds = bounds;
            Node = node;
            CellValue = cellValue;
            CellText = cellText;
        }

        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public TreeListNode Node { get; private set; }
        public object CellValue { get; private set; }
        public string CellText { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// None：表头、空白、行号或缩进处（后两者仍带所在节点）
    /// </summary>
    public enum HitInfoType
    {
        /// <summary>
        /// DevExpress's own HitInfoType has further members, such as Column, RowIndicator and
        /// Empty, for column headers, the row indicator and blank space; this stub has only these
        /// four, so hits in those places come back as None.
        /// </summary>
        None,
        Button,
        NodeCheckBox,
        Cell
    }

    public class TreeListHitInfo
    {
        internal TreeListHitInfo(HitInfoType type, TreeListNode node)
        {
            HitInfoType = type;
            Node = node;
        }

        public HitInfoType HitInfoType { get; private set; }
        public TreeListNode Node { get; private set; }
    }

    /// <summary>
    /// 选项改变后树重新布局和绘制
    /// </summary>
    public abstract class TreeListOptions
    {
        internal TreeList TreeList;

        internal void Set(ref bool field, bool value)
        {
            if (field == value) return;
            field = value;
            if (TreeList != null) TreeList.OnNodesChanged();
        }
    }

    public class TreeListOptionsView : TreeListOptions
    {
        private bool showCheckBoxes;
        private bool showColumns = true;
        private bool showIndicator = true;
        private bool showButtons = true;
        private bool showHorzLines = true;
        private bool showRoot = true;

        public bool ShowCheckBoxes { get { return showCheckBoxes; } set { Set(ref showCheckBoxes, value); } }
        public bool ShowColumns { get { return showColumns; } set { Set(ref showColumns, value); } }
        public bool ShowIndicator { get { return showIndicator; } set { Set(ref showIndicator, value); } }
        public bool ShowButtons { get { return showButtons; } set { Set(ref showButtons, value); } }
        public bool ShowHorzLines { get { return showHorzLines; } set { Set(ref showHorzLines, value); } }
        public bool ShowRoot { get { return showRoot; } set { Set(ref showRoot, value); } }
    }

    public class TreeListOptionsBehavior : TreeListOptions
    {
        private bool editable = true;
        private bool allowIndeterminateCheckState;
        private bool allowRecursiveNodeChecking;

        public bool Editable { get { return editable; } set { Set(ref editable, value); } }
        public bool AllowIndeterminateCheckState { get { return allowIndeterminateCheckState; } set { Set(ref allowIndeterminateCheckState, value); } }
        public bool AllowRecursiveNodeChecking { get { return allowRecursiveNodeChecking; } set { Set(ref allowRecursiveNodeChecking, value); } }
    }

    /// <summary>
    /// 焦点行与焦点单元格的背景色（Empty时用浅的系统选中色）
    /// </summary>
    public class TreeListAppearance
    {
        internal TreeListAppearance()
        {
            FocusedCell = new TreeListAppearanceObject();
            FocusedRow = new TreeListAppearanceObject();
        }

        public TreeListAppearanceObject FocusedCell { get; private set; }
        public TreeListAppearanceObject FocusedRow { get; private set; }
    }

    public class TreeListAppearanceObject
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
    }
}
