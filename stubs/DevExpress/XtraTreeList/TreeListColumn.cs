// Stands in for DevExpress.XtraTreeList.Columns (TreeListColumn, TreeListColumnCollection): the tree's columns.
using System.Collections.ObjectModel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// 树的列：FieldName指向数据记录的字段，VisibleIndex小于0时不显示
    /// </summary>
    public class TreeListColumn
    {
        private int visibleIndex = -1;
        private int width = 75;

        public TreeListColumn()
        {
            OptionsColumn = new TreeListOptionsColumn();
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public int MinWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }
        internal TreeList TreeList;

        public int Width
        {
            get { return width; }
            set { width = value < MinWidth ? MinWidth : value; Changed(); }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value < 0 ? -1 : value; Changed(); }
        }

        /// <summary>
        /// 显示时排在已显示的列之后
        /// </summary>
        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                if (!value) { VisibleIndex = -1; return; }
                int next = 0;
                if (TreeList != null)
                {
                    foreach (TreeListColumn col in TreeList.Columns) if (col.visibleIndex >= next) next = col.visibleIndex + 1;
                }
                VisibleIndex = next;
            }
        }

        private void Changed()
        {
            if (TreeList != null) TreeList.OnNodesChanged();
        }
    }

    public class TreeListOptionsColumn
    {
        internal TreeListOptionsColumn() { AllowEdit = true; }
        public bool AllowEdit { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList treeList;

        internal TreeListColumnCollection(TreeList treeList) { this.treeList = treeList; }

        public TreeListColumn Add()
        {
            TreeListColumn col = new TreeListColumn();
            Add(col);
            return col;
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (TreeListColumn col in columns) Add(col);
        }

        /// <summary>
        /// 按列对象、序号或字段名找列
        /// </summary>
        internal TreeListColumn Find(object column)
        {
            TreeListColumn col = column as TreeListColumn;
            if (col != null) return col;
            if (column is int) return (int)column >= 0 && (int)column < Count ? this[(int)column] : null;
            string name = column as string;
            foreach (TreeListColumn c in this) if (name != null && c.FieldName == name) return c;
            return null;
        }

        /// <summary>
        /// Only adding and clearing link a column to the tree and redraw it. Removing a column does
        /// neither in this stub, unlike DevExpress.
        /// </summary>
        protected override void InsertItem(int index, TreeListColumn item)
        {
            item.TreeList = treeList;
            base.InsertItem(index, item);
            treeList.OnNodesChanged();
        }

        protected override void ClearItems()
        {
            foreach (TreeListColumn col in this) col.TreeList = null;
            base.ClearItems();
            treeList.OnNodesChanged();
        }
    }
}
