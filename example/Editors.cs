/*
 * Builds a demo panel of ControlLibrary editors, each given validators and laid out by Place as
 * label/control pairs in two columns. Add widens an editor to at least 150, places it and records
 * it as IControl. The Validate button sums ValidateAll(true).Count over that list and shows the
 * total. ucLabelButtonEidt and the button are only placed, not recorded, so they take no part in
 * validation. Place derives the column from how many controls the panel already holds, so the
 * result label is added only after the last placement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using RenleRix.Common.ControlLibrary;
using RenleRix.Common.ControlLibrary.Core;

namespace Example
{
    /// <summary>
    /// 示例面板：ControlLibrary 的编辑控件，每个带一个验证器；“验证”按钮对全部控件执行 ValidateAll(true)
    /// </summary>
    public static class Editors
    {
        public class Person
        {
            public string Name { get; set; }
            public int Id { get; set; }
        }

        public static Control CreatePanel()
        {
            // The group box has a fixed size, and the AutoScroll panel inside it scrolls to
            // editors placed below its height.
            GroupBox box = new GroupBox() { Text = "ControlLibrary 编辑控件", Width = 690, Height = 330 };
            Panel table = new Panel() { Dock = DockStyle.Fill, AutoScroll = true };
            box.Controls.Add(table);
            List<IControl> controls = new List<IControl>();

            ExTextEdit text = new ExTextEdit();
            // Each validator added counts as its own rule in the total the Validate button
            // reports, so this box can add up to two.
            text.Validators.Add(new ExpressionValidator() { Expression = @"\d+", Message = "只能输入数字" });
            text.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExTextEdit", text);

            ExComboBoxEdit combo = new ExComboBoxEdit() { IsPinyinSearch = true };
            combo.ProviderData = new KeyValueDataProviderData() { EnumDataType = DataSourceType.Collection, DisplayMember = "Name", ValueMember = "Id" };
            // Items are Person objects: DisplayMember "Name" is the text shown, and ValueMember
            // "Id" is the value, matching the property names on Person.
            combo.DataSource = new List<Person>() { new Person() { Name = "中国", Id = 1 }, new Person() { Name = "北京", Id = 2 }, new Person() { Name = "上海", Id = 3 }, new Person() { Name = "广州", Id = 4 } };
            combo.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExComboBoxEdit", combo);

            ExCheckedComboBoxEdit checkedCombo = new ExCheckedComboBoxEdit();
            checkedCombo.ProviderData = new DataProviderData(DataSourceType.String);
            // The data source is one comma-separated string, matching the String data source type
            // set on the line before.
            checkedCombo.DataSource = "民事,刑事,行政";
            checkedCombo.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExCheckedComboBoxEdit", checkedCombo);

            ExCheckEdit check = new ExCheckEdit() { Text = "同意" };
            check.Validators.Add(new ExpressionValidator() { Expression = "True", Message = "请勾选" });
            Add(table, controls, "ExCheckEdit", check);

            ExDateEdit date = new ExDateEdit();
            date.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExDateEdit", date);

            ExTimeEdit time = new ExTimeEdit();
            time.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExTimeEdit", time);

            ExSpinEdit spin = new ExSpinEdit() { Decimals = 2 };
            spin.Validators.Add(new ExpressionValidator() { Expression = @"[1-9]\d*(\.\d+)?", Message = "须为正数" });
            Add(table, controls, "ExSpinEdit", spin);

            ExRadioGroup radio = new ExRadioGroup() { Width = 190 };
            DataTable table1 = new DataTable();
            table1.Columns.Add("Name", typeof(string));
            table1.Columns.Add("Code", typeof(string));
            table1.Rows.Add("原告", "1");
            table1.Rows.Add("被告", "2");
            table1.Rows.Add("第三人", "3");
            radio.ProviderData = new KeyValueDataProviderData() { EnumDataType = DataSourceType.DataTable, DisplayMember = "Name", ValueMember = "Code" };
            radio.DataSource = table1;
            radio.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExRadioGroup", radio);

            ExDateNavigateEdit navigate = new ExDateNavigateEdit();
            // 设计器为下拉编辑框加的下拉按钮
            navigate.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
            navigate.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExDateNavigateEdit", navigate);

            ExFileUpload upload = new ExFileUpload() { Extensions = ".png.jpg.txt" };
            upload.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExFileUpload", upload);

            ucLabelButtonEidt labelButton = new ucLabelButtonEidt();
            labelButton.SetLabelText("案号：");
            labelButton.Width = 190;
            labelButton.TxtButton.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Delete));
            // The handler ignores which button raised ButtonClick, so a click on any of
            // TxtButton's buttons clears the text.
            labelButton.TxtButton.ButtonClick += delegate { labelButton.TxtButton.Text = ""; };
            // Place is called instead of Add, so this control is neither widened to 150 nor
            // recorded for validation.
            Place(table, "ucLabelButtonEidt", labelButton);

            ExPictureEdit picture = new ExPictureEdit() { Size = new Size(150, 90) };
            picture.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExPictureEdit", picture);

            ExFileUploadPicture uploadPicture = new ExFileUploadPicture() { Size = new Size(150, 90) };
            uploadPicture.Validators.Add(new NotNullValidator());
            Add(table, controls, "ExFileUploadPicture", uploadPicture);

            Label result = new Label() { AutoSize = true, ForeColor = Color.DarkRed };
            Button validate = new Button() { Text = "验证", AutoSize = true };
            validate.Click += delegate
            {
                int failed = 0;
                foreach (IControl c in controls)
                {
                    // Each control's count of failed rules is added in, so one control with two
                    // failing validators adds 2.
                    failed += c.ValidatorOperator.ValidateAll(true).Count;
                }
                result.Text = failed == 0 ? "全部通过" : "未通过的规则：" + failed;
            };
            Place(table, "", validate);
            // The result label sits 8 pixels right of the button that Place has just positioned;
            // it is added straight to the panel, which leaves an odd control count and is why
            // nothing is placed after it.
            result.Location = new Point(validate.Right + 8, validate.Top + 4);
            table.Controls.Add(result);
            return box;
        }

        private static void Add(Panel table, List<IControl> controls, string name, Control control)
        {
            // Narrow editors are widened to 150 so each value column has at least that width.
            if (control.Width < 150)
            {
                control.Width = 150;
            }
            Place(table, name, control);
            controls.Add((IControl)control);
        }

        /// <summary>
        /// 两列排放：名称在左，控件在右，各列自上而下
        /// </summary>
        private static void Place(Panel table, string name, Control control)
        {
            // Each placement adds two controls, so Count / 2 is the number of pairs placed and % 2
            // alternates the columns: 0 controls gives column 0, 2 gives column 1, 4 gives column
            // 0 again.
            int column = table.Controls.Count / 2 % 2;
            int top = 4;
            foreach (Control c in table.Controls)
            {
                // A control's column comes from Left / 340: x of 4 or 150 falls in column 0, and
                // 344 or 490 falls in column 1; top becomes 6 pixels below the lowest control
                // already in that column.
                if (c.Left / 340 == column)
                {
                    top = Math.Max(top, c.Bottom + 6);
                }
            }
            table.Controls.Add(new Label() { Text = name, AutoSize = true, Location = new Point(column * 340 + 4, top + 3) });
            // The control starts 150 pixels into its column, while the name label sits at +4 and 3
            // pixels lower so its text lines up with the editor.
            control.Location = new Point(column * 340 + 150, top);
            table.Controls.Add(control);
        }
    }
}
