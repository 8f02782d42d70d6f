/*
 * Tests for the editor controls that put each control on a shown form and drive it through its own
 * protected mouse, key and key-press handlers, which are reached by reflection instead of real
 * Windows input. OnForm hosts the control and always closes the form. Call and Field reach
 * non-public members up the type hierarchy. Click, Press, Key and Type build on Call, and Popup
 * and Find locate the controls inside an opened popup. Most tests set ProviderData before
 * DataSource, then check DataProvider.Value, Text, ValidateAll results and the text of the
 * control's DXErrorProvider; xUnit runs tests in the one "WinForms" collection one after another,
 * never in parallel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraScheduler;
using RenleRix.Common.ControlLibrary;
using RenleRix.Common.ControlLibrary.Core;
using Xunit;

namespace RenleRix.Tests
{
    /// <summary>
    /// 编辑控件：在窗体上经控件自身的鼠标、按键和按钮处理操作
    /// </summary>
    [Collection("WinForms")]
    public class ControlTests
    {
        public class Person
        {
            public string Name { get; set; }
            public string Id { get; set; }
        }

        private static List<Person> People()
        {
            return new List<Person> { new Person { Name = "中国", Id = "1" }, new Person { Name = "北京", Id = "2" }, new Person { Name = "上海", Id = "3" } };
        }

        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Code");
            table.Rows.Add("原告", "1");
            table.Rows.Add("被告", "2");
            return table;
        }

        private static void OnForm(Control control, Action test)
        {
            // Manual start position keeps the form where it is created; the using block disposes
            // the form and the control added to it.
            using (Form form = new Form { Size = new Size(420, 320), StartPosition = FormStartPosition.Manual })
            {
                // Press assumes 20-pixel buttons on a 24-high edit, so shorter controls are raised
                // to 24, and a fixed width of 240 gives known pixel positions (Press index 0
                // clicks x = 229).
                if (control.Height < 24) control.Height = 24;
                control.Width = 240;
                form.Controls.Add(control);
                // Showing the form and pumping messages creates the window handles and lays out
                // the control, so child text boxes and button areas exist before the test runs.
                form.Show();
                Application.DoEvents();
                // The finally closes the form even when an assertion throws, so a failed test
                // leaves no window open for the next one.
                try { test(); }
                finally { form.Close(); }
            }
        }

        internal static object Call(object target, string method, params object[] args)
        {
            // Walks from the runtime type down through each base type with DeclaredOnly, so
            // protected handlers such as OnMouseDown that are declared on a base class are found
            // on the type that declares them.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // Only the name, the parameter count and the first parameter's type are compared,
                // so among overloads that differ only in later parameters the first one listed
                // wins; an exception thrown inside the method reaches the caller wrapped in
                // TargetInvocationException.
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length && (args.Length == 0 || x.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
                if (m != null) return m.Invoke(target, args);
            }
            throw new MissingMethodException(method);
        }

        private static T Field<T>(object target, string name)
        {
            // Private fields declared on a base type are not returned by GetField on a derived
            // type, hence the walk up the hierarchy; the cast throws InvalidCastException when the
            // field holds another type.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// 用户在控件的某点按下并抬起左键
        /// </summary>
        private static void Click(Control control, int x, int y)
        {
            // The handlers are called directly in the order a real click raises them (down, up,
            // click); no Windows message is sent, so only the control's own overrides run.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Call(control, "OnMouseDown", e);
            Call(control, "OnMouseUp", e);
            Call(control, "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// 按编辑框右起第index个按钮（高24的编辑框上按钮宽20）
        /// </summary>
        private static void Press(ButtonEdit edit, int index)
        {
            // Aims 11 pixels in from the right edge and then 20 pixels further left per index, at
            // half the height; on a 240-wide edit index 0 clicks x = 229, index 1 x = 209 and
            // index 2 x = 189, so the index counts buttons from the right.
            Click(edit, edit.Width - 11 - 20 * index, edit.Height / 2);
        }

        private static void Key(Control control, Keys key)
        {
            // No OnKeyPress is raised, so Key moves, spins or confirms but never enters a
            // character.
            Call(control, "OnKeyDown", new KeyEventArgs(key));
            Call(control, "OnKeyUp", new KeyEventArgs(key));
        }

        /// <summary>
        /// 逐字键入：先是按键，再是文本框里的文字变化
        /// </summary>
        private static void Type(TextEdit edit, string text)
        {
            // Each character goes first to OnKeyPress; when a handler sets Handled (for example a
            // mask refusing the character) it is dropped, otherwise it replaces the selection of
            // the single inner TextBox at the caret, which fires the box's text change; Single
            // throws when the edit hosts no TextBox or more than one.
            foreach (char c in text)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                Call(edit, "OnKeyPress", e);
                if (!e.Handled)
                {
                    TextBox box = edit.Controls.OfType<TextBox>().Single();
                    box.SelectedText = c.ToString();
                }
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Depth-first search in Controls order, so the first match wins; Find<Button> on a
            // popup returns its first button found this way.
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        private static PopupBaseForm Popup(PopupBaseEdit edit)
        {
            // Returns null once the popup is closed or hidden, which is how tests assert that
            // choosing a value or pressing a popup button closed it.
            return Application.OpenForms.OfType<PopupBaseForm>().FirstOrDefault(f => f.OwnerEdit == edit && f.Visible);
        }

        /// <summary>
        /// 代码打开文件对话框（模态）时由计时器填入文件名并按“Open”
        /// </summary>
        private static void PickFileWhenAsked(string file)
        {
            // Must be started before the Press that opens the dialog, because Press does not
            // return while the modal dialog is open; the dialog's own message loop keeps running
            // the timer's Tick on the UI thread meanwhile.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Any visible open form with a Button whose text is "Open" counts as the dialog;
                // other forms are passed over until one appears.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                {
                    Button open = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Open");
                    if (open == null) continue;
                    // Disposing the timer before answering means it answers only one dialog; tests
                    // that open the dialog twice call this helper again.
                    timer.Dispose();
                    // The exact-type test skips ComboBox subclasses, and the DropDown style picks
                    // the editable name box, which gets the full path.
                    box.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    open.PerformClick();
                    return;
                }
            };
            timer.Start();
        }

        private static string Png(int bytes = 0)
        {
            string file = Path.Combine(Path.GetTempPath(), "ctl" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(30, 20))
            {
                // Saves a real 30 by 20 PNG, whose size the picture test checks.
                bitmap.Save(file, ImageFormat.Png);
            }
            if (bytes > 0)
            {
                // With bytes above zero the PNG is overwritten by that many zero bytes, giving a
                // file of that exact length; the size test needs only the length, not a valid
                // image.
                File.WriteAllBytes(file, new byte[bytes]);
            }
            return file;
        }

        /// <summary>
        /// Checks typing, rule checking, the error icon text and the Copy item of the inner text
        /// box's menu.
        /// </summary>
        [Fact]
        public void ExTextEditCopyItemCopiesTheTextAndRulesShowTheIcon()
        {
            ExTextEdit edit = new ExTextEdit();
            edit.Validators.Add(new ExpressionValidator { Expression = @"\d+", Message = "只能输入数字" });
            OnForm(edit, () =>
            {
                // The test expects "12a" to fail although \d+ matches its first two digits, so the
                // rule is expected to cover the whole text.
                Type(edit, "12a");
                Assert.Equal("12a", edit.DataProvider.Value);
                Assert.Equal("只能输入数字", edit.ValidateAll(true).Cast<ValidateResult>().Single().ErrorInfo);
                // Each failing message appears in the provider's text followed by a line break.
                Assert.Equal("只能输入数字\r\n", Field<DXErrorProvider>(edit, "dxErrorProvider").GetError(edit));

                ContextMenuStrip menu = edit.Controls.OfType<TextBox>().Single().ContextMenuStrip;
                menu.Show(edit, Point.Empty);
                Assert.Equal(new[] { "撤销", "剪切", "复制", "粘贴", "删除", "全选" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // Setting the clipboard to another text first proves that the Copy item, not an
                // earlier copy, put "12a" there.
                Clipboard.SetText("旧");
                menu.Items[2].PerformClick();
                menu.Close();
                Assert.Equal("12a", Clipboard.GetText());
                // Typing leaves the caret at the end with nothing selected, so a selection length
                // of 3 means Copy selects the whole text before copying.
                Assert.Equal(3, edit.SelectionLength);

                edit.PropertyOperator.SetPropertyValue("Text", "34");
                Assert.Empty(edit.ValidateAll(true));
                // A passing check is expected to clear the icon text to an empty string.
                Assert.Equal("", Field<DXErrorProvider>(edit, "dxErrorProvider").GetError(edit));
            });
        }

        [Fact]
        public void ExCheckEditTogglesByClickAndSpace()
        {
            ExCheckEdit check = new ExCheckEdit { Text = "同意" };
            // The rule is checked against the value True, so an unchecked box gives exactly one
            // failure.
            check.Validators.Add(new ExpressionValidator { Expression = "True", Message = "请勾选" });
            int changed = 0;
            check.CheckedChanged += delegate { changed++; };
            OnForm(check, () =>
            {
                Assert.Equal(false, check.DataProvider.Value);
                Assert.Single(check.ValidateAll(false));
                // The point (5, 10) lies at the left of the 240 by 24 control, over the check
                // glyph.
                Click(check, 5, 10);
                Assert.Equal(true, check.DataProvider.Value);
                Assert.Empty(check.ValidateAll(false));
                Key(check, Keys.Space);
                Assert.False(check.Checked);
                // One change from the click and one from Space.
                Assert.Equal(2, changed);
                Assert.Equal("同意", check.PropertyOperator.GetPropertyValue("Text"));
            });
        }

        [Fact]
        public void ExCheckedComboBoxEditTakesTheChecksMadeInItsPopup()
        {
            ExCheckedComboBoxEdit edit = new ExCheckedComboBoxEdit();
            edit.ProviderData = new DataProviderData(DataSourceType.String);
            // The comma-separated string becomes three items.
            edit.DataSource = "民事,刑事,行政";
            OnForm(edit, () =>
            {
                Assert.Equal(3, edit.Properties.Items.Count);
                Press(edit, 0);
                // Press 0 opens the popup; Find locates its checked list, and its first button is
                // clicked to accept the checks.
                CheckedListBox list = Find<CheckedListBox>(Popup(edit));
                list.SetItemChecked(0, true);
                list.SetItemChecked(2, true);
                Find<Button>(Popup(edit)).PerformClick();
                Assert.Null(Popup(edit));
                // Checked items 0 and 2 are joined in list order with a comma and a space, in both
                // Value and Text.
                Assert.Equal("民事, 行政", edit.Value);
                Assert.Equal("民事, 行政", edit.Text);

                // Setting Value the other way must recheck the items, leaving only the middle one
                // checked.
                edit.Value = "刑事";
                Assert.Equal(new[] { CheckState.Unchecked, CheckState.Checked, CheckState.Unchecked }, edit.Properties.Items.Select(i => i.CheckState).ToArray());
            });
        }

        [Fact]
        public void ExCheckedComboBoxEditBindsCollectionsAndTablesByValueMember()
        {
            // Needs no form: binding alone fills the items, and ValueMember picks which member of
            // each record becomes an item's value.
            ExCheckedComboBoxEdit edit = new ExCheckedComboBoxEdit();
            edit.ProviderData = new ValueDataProviderData { EnumDataType = DataSourceType.Collection, ValueMember = "Name" };
            edit.DataSource = People();
            Assert.Equal(new object[] { "中国", "北京", "上海" }, edit.Properties.Items.Select(i => i.Value).ToArray());
            edit.ProviderData = new ValueDataProviderData { EnumDataType = DataSourceType.DataTable, ValueMember = "Code" };
            edit.DataSource = Table();
            Assert.Equal(new object[] { "1", "2" }, edit.Properties.Items.Select(i => i.Value).ToArray());
            // A null source is expected to empty the items, not keep the table's rows.
            edit.DataSource = null;
            Assert.Empty(edit.Properties.Items);
        }

        [Fact]
        public void ExComboBoxEditBindsEachSourceAndSearchesByPinyin()
        {
            ExComboBoxEdit combo = new ExComboBoxEdit();
            OnForm(combo, () =>
            {
                combo.ProviderData = new DataProviderData(DataSourceType.String);
                combo.DataSource = "甲,乙";
                Assert.Equal(new object[] { "甲", "乙" }, combo.Properties.Items.ToArray());

                combo.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.DataTable, DisplayMember = "Name", ValueMember = "Code" };
                combo.DataSource = Table();
                // The value "'2'" is given in quotes; the test expects the key 2 to be found,
                // showing "被告" with a plain "2" as the provider value.
                combo.Value = "'2'";
                Assert.Equal("被告", combo.Text);
                Assert.Equal("2", combo.DataProvider.Value);

                combo.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.Collection, DisplayMember = "Name", ValueMember = "Id" };
                combo.IsPinyinSearch = true;
                combo.DataSource = People();
                combo.EditValue = null;
                // "zg" are the pinyin initials of 中国; with IsPinyinSearch on, typing them is
                // expected to filter the list to that one item and open the popup.
                Type(combo, "zg");
                Assert.True(combo.IsPopupOpen);
                Assert.Equal(new[] { "中国" }, combo.Properties.Items.Select(i => i.ToString()).ToArray());
                Key(combo, Keys.Down);
                // Down selects the only filtered item and Enter accepts it, closing the popup and
                // giving the Id "1" as Value.
                Key(combo, Keys.Enter);
                Assert.False(combo.IsPopupOpen);
                Assert.Equal("中国", combo.Text);
                Assert.Equal("1", combo.Value);

                combo.Text = "";
                Type(combo, "北");
                Assert.Equal(new[] { "北京" }, combo.Properties.Items.Select(i => i.ToString()).ToArray());
                combo.Text = "";
                // With empty text, pressing the drop-down button is expected to bring back all
                // three people.
                Press(combo, 0);
                Assert.Equal(3, combo.Properties.Items.Count);

                // 列表项直接加入、尚未留底时，删光文字不丢列表
                combo.DataSource = null;
                combo.Properties.Items.AddRange(new object[] { "甲", "乙" });
                combo.Text = "甲";
                // '\b' is sent straight to OnKeyPress because Type would write a backspace
                // character into the box.
                Call(combo, "OnKeyPress", new KeyPressEventArgs('\b'));
                combo.Text = "";
                Assert.Equal(new object[] { "甲", "乙" }, combo.Properties.Items.ToArray());
            });
        }

        [Fact]
        public void ExComboBoxEditKeyValueRules()
        {
            ExComboBoxEdit combo = new ExComboBoxEdit();
            combo.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.Collection, DisplayMember = "Name", ValueMember = "Name" };
            combo.DataSource = People();
            // 显示与取值同一成员：普通值，Value 即 EditValue
            combo.Value = "北京";
            Assert.Equal("北京", combo.Value);

            List<object> items = new List<object> { new { Name = "一", Id = 1 } };
            combo.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.Collection, DisplayMember = "Name", ValueMember = "Id" };
            combo.DataSource = items;
            // 字符串"1"与整数1不相等，不选中
            combo.Value = "1";
            Assert.Equal(-1, combo.SelectedIndex);
            Assert.Null(combo.Value);
            combo.Value = 1;
            Assert.Equal(0, combo.SelectedIndex);
            Assert.Equal(1, combo.Value);

            // Without ProviderData, setting DataSource is expected to add no items at all.
            combo.ProviderData = null;
            combo.DataSource = "a,b";
            Assert.Empty(combo.Properties.Items);
        }

        [Fact]
        public void ExDateEditTakesTheDayPickedInTheCalendar()
        {
            ExDateEdit date = new ExDateEdit();
            // An empty date edit holds DateTime.MinValue, which this rule counts as empty, giving
            // one failure.
            date.Validators.Add(new NotNullValidator());
            OnForm(date, () =>
            {
                Assert.Equal(DateTime.MinValue, date.DataProvider.Value);
                Assert.Single(date.ValidateAll(false));
                Press(date, 0);
                DateNavigator calendar = Find<DateNavigator>(Popup(date));
                // Right moves the calendar one day, from 5 to 6 March, and Enter commits that day
                // and closes the popup.
                calendar.DateTime = new DateTime(2024, 3, 5);
                Key(calendar, Keys.Right);
                Key(calendar, Keys.Enter);
                Assert.Null(Popup(date));
                Assert.Equal(new DateTime(2024, 3, 6), date.DataProvider.Value);
                Assert.Empty(date.ValidateAll(false));

                date.DataProvider.Value = "2023-01-02 08:30";
                // A date string is expected to become an EditValue string with seconds added,
                // 08:30 becoming 08:30:00.
                Assert.Equal("2023-01-02 08:30:00", date.EditValue);
                date.DataProvider.Value = "不是日期";
                // Text that is not a date is expected to leave the field empty.
                Assert.Equal("", date.Text);
            });
        }

        [Fact]
        public void ExTimeEditTakesTypedTimesAndSpins()
        {
            ExTimeEdit time = new ExTimeEdit();
            OnForm(time, () =>
            {
                // Typing "10:30" and pressing Enter commits 10:30:00.
                Type(time, "10:30");
                Key(time, Keys.Enter);
                Assert.Equal(new TimeSpan(10, 30, 0), ((DateTime)time.DataProvider.Value).TimeOfDay);
                Assert.Equal("10:30:00", time.Text);
                // Caret 0 is in the hour part, so spin button 0 adds an hour: 10:30 becomes 11:30.
                time.SelectionStart = 0;
                Press(time, 0);
                Assert.Equal(new TimeSpan(11, 30, 0), ((DateTime)time.DataProvider.Value).TimeOfDay);
                // Caret 4 is in the minute part, so Down takes a minute off: 11:30 becomes 11:29.
                time.SelectionStart = 4;
                Key(time, Keys.Down);
                Assert.Equal("11:29:00", time.Text);
                // An impossible time is expected to be refused on Enter, keeping the last valid
                // 11:29:00.
                time.Text = "25:99";
                Key(time, Keys.Enter);
                Assert.Equal("11:29:00", time.Text);
            });
        }

        [Fact]
        public void ExSpinEditMaskAndSpin()
        {
            ExSpinEdit spin = new ExSpinEdit { Decimals = 2 };
            OnForm(spin, () =>
            {
                spin.Text = "";
                // With 2 decimals the fifth character '5' would be a third decimal and 'x' is not
                // a digit, so both are expected to be dropped, leaving "3.14".
                Type(spin, "3.145x");
                Assert.Equal("3.14", spin.Text);
                Key(spin, Keys.Enter);
                Assert.Equal(3.14m, spin.DataProvider.Value);
                // Spin button 0 adds 1, from 3.14 to 4.14.
                Press(spin, 0);
                Assert.Equal(4.14m, spin.Value);
                // 整数也是完整的输入
                Assert.Matches("^(?:" + spin.Properties.Mask.EditMask + ")$", "7");
                // After IsFloatValue is turned off, setting Decimals again must still leave a
                // Numeric mask; Down from 4.14 is then expected to give the integer 3, while the
                // Decimals property still reads back as 2.
                spin.Properties.IsFloatValue = false;
                spin.Decimals = 2;
                Assert.Equal(DevExpress.XtraEditors.Mask.MaskType.Numeric, spin.Properties.Mask.MaskType);
                Key(spin, Keys.Down);
                Assert.Equal(3m, spin.Value);
                Assert.Equal(2, spin.PropertyOperator.GetPropertyValue("Decimals"));
            });
        }

        [Fact]
        public void ExRadioGroupChoosesTheClickedItem()
        {
            ExRadioGroup radio = new ExRadioGroup();
            radio.Validators.Add(new NotNullValidator());
            OnForm(radio, () =>
            {
                radio.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.DataTable, DisplayMember = "Name", ValueMember = "Code" };
                radio.DataSource = Table();
                Assert.Equal(new[] { "原告", "被告" }, radio.Properties.Items.Select(i => i.Description).ToArray());
                Assert.Single(radio.ValidateAll(false));
                // The two items sit side by side, so three quarters of the width hits the second
                // one, "被告", whose Code is "2"; Left then moves back to the first.
                Click(radio, radio.Width * 3 / 4, radio.Height / 2);
                Assert.Equal("2", radio.Value);
                Assert.Empty(radio.ValidateAll(false));
                Key(radio, Keys.Left);
                Assert.Equal("1", radio.Value);

                // 新数据源替换旧项
                radio.ProviderData = new DataProviderData(DataSourceType.String);
                radio.DataSource = "男,女";
                Assert.Equal(new object[] { "男", "女" }, radio.Properties.Items.Select(i => i.Value).ToArray());

                // 显示成员不是字符串时显示其文字
                radio.ProviderData = new KeyValueDataProviderData { EnumDataType = DataSourceType.Collection, DisplayMember = "Name", ValueMember = "Id" };
                radio.DataSource = new List<object> { new { Name = 1, Id = "a" } };
                Assert.Equal("1", radio.Properties.Items.Single().Description);

                // 外来的数据提供者有绑定规则而控件自身没有：不绑定
                radio.DataProvider = new ExComboBoxEditDataProvider(new ComboBoxEdit()) { ProviderData = new DataProviderData(DataSourceType.String) };
                radio.ProviderData = null;
                radio.DataSource = "甲";
                Assert.Empty(radio.Properties.Items);
            });
        }

        [Fact]
        public void ExPictureEditHoldsTheImageAndItsMenuDeletesIt()
        {
            ExPictureEdit picture = new ExPictureEdit();
            picture.Validators.Add(new NotNullValidator());
            OnForm(picture, () =>
            {
                Assert.Single(picture.ValidateAll(false));
                using (Bitmap bitmap = new Bitmap(10, 10))
                {
                    picture.DataProvider.Value = bitmap;
                    Assert.Same(bitmap, picture.Image);
                    Assert.Empty(picture.ValidateAll(false));

                    // A right-button mouse-up opens the context menu kept in the private field
                    // "menu".
                    Call(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                    ContextMenuStrip menu = Field<ContextMenuStrip>(picture, "menu");
                    Assert.True(menu.Visible);
                    menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "删除").PerformClick();
                    // The bitmap is disposed when the using block ends, after Delete has already
                    // taken it out of the edit.
                    menu.Close();
                }
                Assert.Null(picture.DataProvider.Value);
                Assert.Single(picture.ValidateAll(false));

                // 关掉菜单后右键不再弹出
                picture.Properties.ShowMenu = false;
                Call(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                Assert.False(Field<ContextMenuStrip>(picture, "menu").Visible);
            });
        }

        [Fact]
        public void ExDateNavigateEditPicksFromItsCalendarPopup()
        {
            ExDateNavigateEdit edit = new ExDateNavigateEdit();
            // Press needs a button at the right edge, so the test adds a Combo button for it to
            // click.
            edit.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
            OnForm(edit, () =>
            {
                edit.DataProvider.Value = new DateTime(2024, 3, 5, 14, 30, 0);
                // The text is expected to show only the date part; the time 14:30 is dropped.
                Assert.Equal("2024-03-05", edit.Text);
                Press(edit, 0);
                PopupBaseForm popup = Popup(edit);
                DateNavigator calendar = Find<DateNavigator>(popup);
                Assert.Equal(new DateTime(2024, 3, 5), calendar.DateTime);
                // Down moves the calendar one week, from 5 to 12 March, and Enter commits that
                // day.
                Key(calendar, Keys.Down);
                Key(calendar, Keys.Enter);
                Assert.Null(Popup(edit));
                Assert.Equal("2024-03-12", edit.Text);
                Assert.Equal(new DateTime(2024, 3, 12), edit.DataProvider.Value);

                Press(edit, 0);
                // The popup form found on the first opening is used again; the first SimpleButton
                // in it leads to its sibling buttons, among which "清除" is picked.
                Find<SimpleButton>(popup).Parent.Controls.OfType<SimpleButton>().Single(b => b.Text == "清除").PerformClick();
                Assert.Equal("", edit.Text);
                // Clearing is expected to give DateTime.MinValue, not null.
                Assert.Equal(DateTime.MinValue, edit.DateTime);

                // 掩码放过的不存在日期（4月31日）不是日期，也不沿用上一个
                edit.DataProvider.Value = new DateTime(2024, 3, 12);
                edit.Text = "";
                Type(edit, "2024-04-31");
                Assert.Equal("2024-04-31", edit.Text);
                Assert.Equal(DateTime.MinValue, edit.DataProvider.Value);

                // 掩码：月份 13 不被接受
                edit.Text = "";
                Type(edit, "2024-13");
                // After "2024-1" the mask is expected to refuse the "3" that would make month 13.
                Assert.Equal("2024-1", edit.Text);
            });
        }

        [Fact]
        public void ExFileUploadAddsShowsAndDeletesFiles()
        {
            // LimitLength is in megabytes: the 2000-byte file exceeds 0.001 MB whether a megabyte
            // is counted as 1,000,000 or 1,048,576 bytes.
            ExFileUpload upload = new ExFileUpload { LimitLength = 0.001 };
            string big = Png(2000);
            string text = Path.Combine(Path.GetTempPath(), "ctl" + Guid.NewGuid().ToString("N") + ".txt");
            // File.WriteAllText writes UTF-8 without a byte order mark, three bytes for each of
            // these two characters, hence the stream length of 6 checked below.
            File.WriteAllText(text, "案卷");
            OnForm(upload, () =>
            {
                PickFileWhenAsked(big);
                Press(upload, 0);
                Assert.Equal("文件不能超过0.001MB,请重新选择文件", Field<DXErrorProvider>(upload, "dxErrorProvider").GetError(upload));
                // A file over the limit is expected to set the error text and leave no value.
                Assert.Null(upload.Value);

                PickFileWhenAsked(text);
                Press(upload, 0);
                Assert.Equal("", Field<DXErrorProvider>(upload, "dxErrorProvider").GetError(upload));
                Assert.Equal(text, upload.Text);
                // After a pick the edit is expected to show two buttons in place of one.
                Assert.Equal(2, upload.Properties.Buttons.Count);
                Assert.Equal(6L, ((Stream)upload.Value).Length);

                // 只有盘符或 UNC 路径的图片才算图片（代码自己的规则），这里以这种路径交给它
                using (Stream png = File.OpenRead(Png()))
                {
                    Call(upload, "SetStream", png, @"C:\案卷\照片.png");
                    // A picture is expected to bring four buttons; index 2, the third from the
                    // right, opens a preview popup holding a PictureEdit.
                    Assert.Equal(4, upload.Properties.Buttons.Count);
                    Press(upload, 2);
                    Assert.NotNull(Find<PictureEdit>(Popup(upload)).Image);
                    upload.ClosePopup();
                }

                // Index 1 is expected to remove the file, leaving empty text, one button and a
                // null value.
                Press(upload, 1);
                Assert.Equal("", upload.Text);
                Assert.Single(upload.Properties.Buttons);
                Assert.Null(upload.DataProvider.Value);
            });
        }

        [Fact]
        public void ExFileUploadPictureShowsThePickedPicture()
        {
            ExFileUploadPicture picture = new ExFileUploadPicture();
            // The .jpg file is written later with text in it, so its name claims a picture that it
            // is not.
            string file = Png(), bad = Path.Combine(Path.GetTempPath(), "ctl" + Guid.NewGuid().ToString("N") + ".jpg");
            OnForm(picture, () =>
            {
                PickFileWhenAsked(file);
                Press(picture.ButtonEditEx, 0);
                Assert.Equal(file, picture.PathUrl);
                // 30 by 20 is the size Png draws, so the picked file itself is what is shown.
                Assert.Equal(new Size(30, 20), picture.Image.Size);
                Assert.NotNull(picture.DataProvider.Value);

                // Button 1 of the inner button edit is expected to clear the picture, the path
                // text and the value.
                Press(picture.ButtonEditEx, 1);
                Assert.Null(picture.Image);
                Assert.Equal("", picture.ButtonEditEx.Text);
                Assert.Null(picture.DataProvider.Value);

                // 不是图片的文件：不留路径和文件流，并提示原因
                File.WriteAllText(bad, "不是图片");
                PickFileWhenAsked(bad);
                Press(picture.ButtonEditEx, 0);
                Assert.Equal("", picture.ButtonEditEx.Text);
                Assert.Null(picture.DataProvider.Value);
                Assert.NotEmpty(Field<DXErrorProvider>(picture, "dxErrorProvider").GetError(picture));
            });
        }

        [Fact]
        public void UcLabelButtonEidtRaisesTheButtonOfItsEdit()
        {
            ucLabelButtonEidt edit = new ucLabelButtonEidt();
            edit.SetLabelText("案号：");
            EditorButton clear = new EditorButton(ButtonPredefines.Delete);
            edit.TxtButton.Properties.Buttons.Add(clear);
            EditorButton pressed = null;
            // The handler records which button was raised and empties the text, so the test sees
            // both effects.
            edit.TxtButton.ButtonClick += (s, e) => { pressed = e.Button; edit.TxtButton.Text = ""; };
            OnForm(edit, () =>
            {
                Type(edit.TxtButton, "（2024）民初1号");
                Assert.Equal("（2024）民初1号", edit.TxtButton.EditValue);
                // The test expects the rightmost button, index 0, to be the Delete button it
                // added.
                Press(edit.TxtButton, 0);
                Assert.Same(clear, pressed);
                Assert.Equal("", edit.TxtButton.Text);
                // The label set by SetLabelText is expected to be the control's only LabelControl.
                Assert.Equal("案号：", edit.Controls.OfType<LabelControl>().Single().Text);
            });
        }

        [Fact]
        public void ValidateAllOperatorShowsFailingRulesAndClearsPassingOnes()
        {
            ExTextEdit edit = new ExTextEdit();
            edit.Validators.Add(new NotNullValidator());
            edit.Validators.Add(new ExpressionValidator { Expression = "x+" });
            edit.Validators.Add(new LengthValidator { MaxLength = 2 });
            // A null entry among the validators is expected to be skipped rather than throw.
            edit.Validators.Add(null);
            DXErrorProvider provider = null;
            OnForm(edit, () =>
            {
                ValidateAllOperator op = new ValidateAllOperator();
                // The rules are expected to run in list order and report only the first failure:
                // an empty text fails NotNull, and the provider is created because it was null and
                // icons are wanted.
                Assert.Single(op.ValidateAll(edit, edit, true, ref provider));
                Assert.Equal("此项内容不能为空\r\n", provider.GetError(edit));

                edit.Text = "y";
                // "y" passes NotNull but fails "x+", giving the expression rule's message.
                Assert.Single(op.ValidateAll(edit, edit, true, ref provider));
                Assert.Equal("表达式验证未通过\r\n", provider.GetError(edit));

                // 不显示图标时不新建提供者，但清除已有的图标
                DXErrorProvider none = null;
                // With icons off and a null provider, one failure is still returned but no
                // provider is created.
                Assert.Single(op.ValidateAll(edit, edit, false, ref none));
                Assert.Null(none);
                // With icons off and an existing provider, its earlier icon text is expected to be
                // cleared.
                op.ValidateAll(edit, edit, false, ref provider);
                Assert.Equal("", provider.GetError(edit));

                edit.Text = "xx";
                op.ValidateAll(edit, edit, true, ref provider);
                Assert.Equal("", provider.GetError(edit));
                // "xx" passes all rules; "xxx" still matches "x+" but is 3 characters against a
                // MaxLength of 2, so only the length rule fails.
                edit.Text = "xxx";
                Assert.Single(op.ValidateAll(edit, edit, true, ref provider));
                Assert.Equal("内容长度过长，不能超过2个字符\r\n", provider.GetError(edit));
                edit.Validators = null;
                // With no validator list at all the result is empty, not null.
                Assert.Empty(op.ValidateAll(edit, edit, true, ref provider));
            });
        }
    }
}
