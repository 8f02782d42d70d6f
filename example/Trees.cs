/*
 * Demonstrates ControlLibrary tree controls fed from one two-level code table. Each row of Codes
 * holds a key, a name and a parent key, and top-level rows have an empty parent. CodeTable and
 * CodeList turn the rows into a DataTable and an AYCode list. TableProvider and ListProvider
 * supply the matching key, parent and display field names for each shape. CreatePanel puts a
 * checkable ExTreeList in the left half and the drop-down tree, code editors and code list in the
 * right half.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RenleRix.Common.ControlLibrary;
using RenleRix.Common.ControlLibrary.Core;

namespace Example
{
    /// <summary>
    /// 树控件示例：两级案由编码（表和对象列表两种数据）
    /// </summary>
    public static class Trees
    {
        /// <summary>
        /// Rows are {code, name, parent code}: a child's code is its parent's code plus two digits,
        /// so "0102" sits under "01".
        /// </summary>
        private static readonly string[,] Codes =
        {
            { "01", "刑事案件", "" }, { "0101", "盗窃罪", "01" }, { "0102", "诈骗罪", "01" }, { "0103", "故意伤害罪", "01" },
            { "02", "民事案件", "" }, { "0201", "合同纠纷", "02" }, { "0202", "婚姻家庭纠纷", "02" }, { "0203", "劳动争议", "02" },
            { "03", "行政案件", "" }, { "0301", "行政处罚", "03" }, { "0302", "行政许可", "03" }
        };

        /// <summary>
        /// 编码表：DM编码、MC名称、PDM上级编码
        /// </summary>
        public static DataTable CodeTable()
        {
            // Columns are added without a type, so each one holds strings.
            DataTable table = new DataTable("AY");
            table.Columns.Add("DM");
            table.Columns.Add("MC");
            table.Columns.Add("PDM");
            // GetLength(0) is the row count (11 here), and each row becomes one DataRow with the
            // columns in DM, MC, PDM order.
            for (int i = 0; i < Codes.GetLength(0); i++) table.Rows.Add(Codes[i, 0], Codes[i, 1], Codes[i, 2]);
            return table;
        }

        public static List<AYCode> CodeList()
        {
            List<AYCode> list = new List<AYCode>();
            for (int i = 0; i < Codes.GetLength(0); i++)
            {
                list.Add(new AYCode { Code = Codes[i, 0], Content = Codes[i, 1], ParentCode = Codes[i, 2] });
            }
            return list;
        }

        public static TreeDataProviderData TableProvider()
        {
            // The field names match the CodeTable columns: DM is the key, PDM the parent, and MC
            // the text shown.
            return new TreeDataProviderData { EnumDataType = DataSourceType.DataTable, KeyFieldName = "DM", ParentFieldName = "PDM", ColumnNames = new[] { "MC" } };
        }

        public static TreeDataProviderData ListProvider()
        {
            // The field names match the AYCode properties filled in CodeList: Code is the key,
            // ParentCode the parent, and Content the text shown.
            return new TreeDataProviderData { EnumDataType = DataSourceType.Collection, KeyFieldName = "Code", ParentFieldName = "ParentCode", ColumnNames = new[] { "Content" } };
        }

        /// <summary>
        /// 面板：左边带检索和复选的ExTreeList，右边各下拉树与案由列表
        /// </summary>
        public static Control CreatePanel()
        {
            GroupBox box = new GroupBox { Text = "ControlLibrary 树控件", Width = 860, Height = 380 };
            TableLayoutPanel panel = new TableLayoutPanel { ColumnCount = 2, RowCount = 1, Dock = DockStyle.Fill };
            box.Controls.Add(panel);
            // Two 50% columns split the width evenly between the tree and the right-hand stack.
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            ExTreeList tree = new ExTreeList { Name = "exTreeList", Dock = DockStyle.Fill, IsPinyinSearch = true, IsCheckBoxes = true, IsShowAllCheckButton = true, IsShowCode = true, IsSelectedParentNode = true };
            tree.ProviderData = TableProvider();
            tree.DataSource = CodeTable();
            tree.Validators.Add(new NotNullValidator());
            panel.Controls.Add(tree, 0, 0);

            // Top-down flow without wrapping keeps the right-hand controls in a single column, and
            // AutoScroll scrolls it when the controls are taller than the space.
            FlowLayoutPanel right = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            ExTreeListComboBoxEdit combo = new ExTreeListComboBoxEdit { Name = "exTreeListComboBoxEdit", Width = 220, IsPinyinSearch = true };
            combo.ProviderData = ListProvider();
            combo.DataSource = CodeList();
            ExCodeEdit code = new ExCodeEdit { Name = "exCodeEdit", Width = 220 };
            code.ProviderData = TableProvider();
            // TableProvider returns a new object on each call, so changing EnumDataType here
            // leaves the tree's provider untouched.
            code.ProviderData.EnumDataType = DataSourceType.DataTableResource;
            code.DataSource = CodeTable();
            // 下拉框与编辑框同宽，这个宽度下右边的案由列表（行按钮与关闭）才完整
            ExCodeListEdit codes = new ExCodeListEdit { Name = "exCodeListEdit", Width = 416 };
            codes.ProviderData = ListProvider();
            // ListProvider also returns a fresh object, so the combo box keeps the Collection type
            // while this editor uses EntityResource.
            codes.ProviderData.EnumDataType = DataSourceType.EntityResource;
            codes.DataSource = CodeList();
            // With AutoSize off, the list keeps the fixed 266 by 160 size.
            ucCheakCodeList list = new ucCheakCodeList { Name = "ucCheakCodeList", Size = new Size(266, 160), AutoSize = false };
            list.AddAYCode(new AYCode { Code = "0101", Content = "盗窃罪" });
            list.AddAYCode(new AYCode { Code = "0201", Content = "合同纠纷" });
            list.AddAYCode(new AYCode { Code = "0203", Content = "劳动争议" });
            list.DelAYCodeEvent += list.DelAYCode;

            right.Controls.Add(new Label { Text = "ExTreeListComboBoxEdit 单选", AutoSize = true });
            right.Controls.Add(combo);
            right.Controls.Add(new Label { Text = "ExCodeEdit 案由", AutoSize = true });
            right.Controls.Add(code);
            right.Controls.Add(new Label { Text = "ExCodeListEdit 多个案由", AutoSize = true });
            right.Controls.Add(codes);
            right.Controls.Add(new Label { Text = "ucCheakCodeList", AutoSize = true });
            right.Controls.Add(list);
            panel.Controls.Add(right, 1, 0);
            return box;
        }
    }
}
