// Stands in for DevExpress.XtraTreeList.Nodes (TreeListNode, TreeListNodes): the node model of the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>
    /// 树节点：绑定时值取自数据记录（按列的FieldName），非绑定时值存于节点自身
    /// </summary>
    public class TreeListNode
    {
        private readonly TreeListNodes nodes;
        private readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
        private CheckState checkState;
        private bool expanded;
        private bool visible = true;
        internal object Record;

        internal TreeListNode(int id, TreeList treeList, object record)
        {
            Id = id;
            TreeList = treeList;
            Record = record;
            nodes = new TreeListNodes(treeList, this);
        }

        public int Id { get; private set; }
        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; internal set; }
        public TreeListNodes Nodes { get { return nodes; } }
        public bool HasChildren { get { return nodes.Count > 0; } }

        public TreeListNode RootNode
        {
            get
            {
                TreeListNode node = this;
                while (node.ParentNode != null) node = node.ParentNode;
                return node;
            }
        }

        internal int Level
        {
            get
            {
                int level = 0;
                for (TreeListNode p = ParentNode; p != null; p = p.ParentNode) level++;
                return level;
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { if (expanded != value) { expanded = value; TreeList.OnNodesChanged(); } }
        }

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; TreeList.OnNodesChanged(); } }
        }

        public bool Checked
        {
            get { return checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>
        /// 中间状态只在AllowIndeterminateCheckState打开时保留，否则按选中保存
        /// </summary>
        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (value == CheckState.Indeterminate && !TreeList.OptionsBehavior.AllowIndeterminateCheckState)
                {
                    value = CheckState.Checked;
                }
                if (checkState != value) { checkState = value; TreeList.Invalidate(); }
            }
        }

        /// <summary>
        /// 列可以是TreeListColumn、列序号或字段名
        /// </summary>
        public object GetValue(object column)
        {
            TreeListColumn col = TreeList.Columns.Find(column);
            if (Record != null)
            {
                string field = col != null ? col.FieldName : column as string;
                return ReadField(Record, field);
            }
            object value;
            return col != null && values.TryGetValue(col, out value) ? value : null;
        }

        public void SetValue(object column, object value)
        {
            TreeListColumn col = TreeList.Columns.Find(column);
            if (Record != null)
            {
                WriteField(Record, col != null ? col.FieldName : column as string, value);
            }
            else if (col != null)
            {
                values[col] = value;
            }
            TreeList.OnCellChanged(this);
        }

        public object this[object column]
        {
            get { return GetValue(column); }
        }

        /// <summary>
        /// The text here is the value's ToString, or empty for null and DBNull. DevExpress formats
        /// display text through the column's format and editor settings.
        /// </summary>
        public string GetDisplayText(object column)
        {
            object value = GetValue(column);
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        internal static object ReadField(object record, string field)
        {
            if (record == null || string.IsNullOrEmpty(field)) return null;
            DataRowView drv = record as DataRowView;
            if (drv != null)
            {
                return drv.Row.Table.Columns.Contains(field) ? drv.Row[field] : null;
            }
            PropertyDescriptor pd = TypeDescriptor.GetProperties(record).Find(field, false);
            return pd != null ? pd.GetValue(record) : null;
        }

        private static void WriteField(object record, string field, object value)
        {
            if (string.IsNullOrEmpty(field)) return;
            DataRowView drv = record as DataRowView;
            if (drv != null)
            {
                if (drv.Row.Table.Columns.Contains(field)) drv.Row[field] = value ?? DBNull.Value;
                return;
            }
            PropertyDescriptor pd = TypeDescriptor.GetProperties(record).Find(field, false);
            if (pd != null && !pd.IsReadOnly) pd.SetValue(record, value);
        }
    }

    /// <summary>
    /// 一层的子节点集合（树的根节点集合或某节点的子节点）
    /// </summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> list = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        internal readonly TreeList TreeList;
        internal readonly TreeListNode ParentNode;
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        public TreeListNode FirstNode { get { return list.Count > 0 ? list[0] : null; } }
        public TreeListNode LastNode { get { return list.Count > 0 ? list[list.Count - 1] : null; } }
        public int IndexOf(TreeListNode node) { return list.IndexOf(node); }

        public void Clear()
        {
            if (ParentNode == null)
            {
                TreeList.ClearNodes();
            }
            else
            {
                list.Clear();
                TreeList.OnNodesChanged();
            }
        }

        internal void Add(TreeListNode node)
        {
            node.ParentNode = ParentNode;
            list.Add(node);
        }

        internal void RemoveAll() { list.Clear(); }

        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}
