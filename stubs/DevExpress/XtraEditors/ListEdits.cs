// Stand-in for DevExpress.XtraEditors ComboBoxEdit, CheckedComboBoxEdit and DateEdit (DevExpress WinForms): popup editors with a list, a checked list and a calendar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : Collection<object>
    {
        internal event EventHandler Changed;

        public void AddRange(ICollection items)
        {
            foreach (object o in items) Items.Add(o);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class CheckedListBoxItem
    {
        internal CheckedListBoxItem(object value) { Value = value; }

        public object Value { get; private set; }
        public CheckState CheckState { get; internal set; }

        public override string ToString()
        {
            return Value == null ? "" : Value.ToString();
        }
    }

    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        public void Add(object value) { base.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }

        public void AddRange(object[] values)
        {
            foreach (object v in values) Add(v);
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A text editor with a drop-down list of Properties.Items; choosing an item makes it the value.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        private ListBox list;

        public ComboBoxEdit()
        {
            Properties.Items.Changed += delegate { if (IsPopupOpen) FillList(); };
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        [Browsable(false)]
        public int SelectedIndex
        {
            get { return EditValue == null ? -1 : Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        /// <summary>Typed text that is an item's text selects that item; other text stays the value.</summary>
        internal override object ParseEditText(string text)
        {
            foreach (object item in Properties.Items)
                if (item != null && item.ToString() == text) return item;
            return text;
        }

        internal override Control GetPopupContent()
        {
            if (list == null)
            {
                list = new ListBox();
                list.IntegralHeight = false;
                list.BorderStyle = BorderStyle.FixedSingle;
                list.MouseClick += delegate (object s, MouseEventArgs e)
                {
                    if (list.IndexFromPoint(e.Location) >= 0) ClosePopup();
                };
            }
            FillList();
            list.Width = Width;
            return Properties.Items.Count > 0 ? list : null;
        }

        private void FillList()
        {
            list.BeginUpdate();
            list.Items.Clear();
            foreach (object item in Properties.Items) list.Items.Add(item == null ? "" : item.ToString());
            list.EndUpdate();
            list.Height = Math.Min(Math.Max(Properties.Items.Count, 1), 8) * list.ItemHeight + 4;
            list.SelectedIndex = SelectedIndex;
        }

        internal override void AcceptPopupValue()
        {
            if (list.SelectedIndex >= 0 && list.SelectedIndex < Properties.Items.Count) SelectedIndex = list.SelectedIndex;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While the list is open, the arrows move in it and Enter takes the highlighted item.
            if (IsPopupOpen && !e.Alt && list.Items.Count > 0)
            {
                if (e.KeyCode == Keys.Down) { list.SelectedIndex = Math.Min(list.SelectedIndex + 1, list.Items.Count - 1); e.Handled = true; return; }
                if (e.KeyCode == Keys.Up) { list.SelectedIndex = Math.Max(list.SelectedIndex - 1, 0); e.Handled = true; return; }
                if (e.KeyCode == Keys.Enter) { ClosePopup(); e.Handled = true; return; }
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>A popup editor with a checked list; the checked values joined by ", " are the value.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        private const char Separator = ',';
        private Panel panel;
        private CheckedListBox list;

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckedComboBoxEdit(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCheckedComboBoxEdit Properties { get { return (RepositoryItemCheckedComboBoxEdit)base.Properties; } }

        /// <summary>Sets the items' checks from the value's text.</summary>
        internal override void OnEditValueChanged()
        {
            List<string> values = new List<string>();
            foreach (string s in (EditValue == null ? "" : EditValue.ToString()).Split(Separator))
                if (s.Trim().Length > 0) values.Add(s.Trim());
            foreach (CheckedListBoxItem item in Properties.Items)
                item.CheckState = item.Value != null && values.Contains(item.Value.ToString()) ? CheckState.Checked : CheckState.Unchecked;
            base.OnEditValueChanged();
        }

        internal override Control GetPopupContent()
        {
            if (panel == null)
            {
                panel = new Panel();
                panel.BorderStyle = BorderStyle.FixedSingle;
                list = new CheckedListBox();
                list.CheckOnClick = true;
                list.IntegralHeight = false;
                list.BorderStyle = BorderStyle.None;
                list.Dock = DockStyle.Fill;
                Button ok = new Button();
                ok.Text = "确定";
                ok.Dock = DockStyle.Bottom;
                ok.Click += delegate { ClosePopup(); };
                panel.Controls.Add(list);
                panel.Controls.Add(ok);
            }
            list.Items.Clear();
            foreach (CheckedListBoxItem item in Properties.Items) list.Items.Add(item.ToString(), item.CheckState == CheckState.Checked);
            panel.Size = new Size(Width, Math.Min(Math.Max(Properties.Items.Count, 1), 8) * list.ItemHeight + 34);
            return Properties.Items.Count > 0 ? panel : null;
        }

        /// <summary>The checks made in the list become the value.</summary>
        internal override void AcceptPopupValue()
        {
            List<string> values = new List<string>();
            for (int i = 0; i < Properties.Items.Count && i < list.Items.Count; i++)
                if (list.GetItemChecked(i) && Properties.Items[i].Value != null) values.Add(Properties.Items[i].Value.ToString());
            EditValue = string.Join(Separator + " ", values.ToArray());
        }
    }

    /// <summary>A date editor: typed dates, and a calendar in its popup.</summary>
    public class DateEdit : PopupBaseEdit
    {
        private Panel panel;
        private DevExpress.XtraScheduler.DateNavigator calendar;
        private DateTimePicker timePicker;

        public DateEdit()
        {
            Properties.DisplayFormat.FormatType = FormatType.DateTime;
            Properties.DisplayFormat.FormatString = "d";
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemDateEdit(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }

        /// <summary>The value as a date; DateTime.MinValue when there is none.</summary>
        [Browsable(false)]
        public DateTime DateTime
        {
            get
            {
                if (EditValue is DateTime) return (DateTime)EditValue;
                DateTime d;
                return EditValue != null && System.DateTime.TryParse(EditValue.ToString(), out d) ? d : DateTime.MinValue;
            }
            set { EditValue = value; }
        }

        internal override bool ParsesWhileTyping { get { return false; } }

        /// <summary>Text that is no date leaves the value as it was.</summary>
        internal override object ParseEditText(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime d;
            return System.DateTime.TryParse(text, out d) ? (object)d : EditValue;
        }

        internal override Control GetPopupContent()
        {
            if (panel == null)
            {
                panel = new Panel();
                panel.BorderStyle = BorderStyle.FixedSingle;
                calendar = new DevExpress.XtraScheduler.DateNavigator();
                calendar.Location = new Point(0, 0);
                calendar.DateSelected += delegate { ClosePopup(); };
                timePicker = new DateTimePicker();
                timePicker.Format = DateTimePickerFormat.Time;
                timePicker.ShowUpDown = true;
                panel.Controls.Add(calendar);
                panel.Controls.Add(timePicker);
            }
            bool withTime = Properties.VistaDisplayMode == DefaultBoolean.True && Properties.VistaEditTime == DefaultBoolean.True;
            DateTime d = DateTime == DateTime.MinValue ? System.DateTime.Today : DateTime;
            calendar.DateTime = d.Date;
            timePicker.Value = d;
            timePicker.Visible = withTime;
            timePicker.SetBounds(2, calendar.Bottom + 2, calendar.Width - 4, timePicker.Height);
            panel.Size = new Size(calendar.Width + 2, (withTime ? timePicker.Bottom : calendar.Bottom) + 4);
            return panel;
        }

        /// <summary>The day picked in the calendar (with the time, when it is edited) becomes the value.</summary>
        internal override void AcceptPopupValue()
        {
            DateTime d = calendar.DateTime;
            if (timePicker.Visible) d = d + timePicker.Value.TimeOfDay;
            EditValue = d;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While the calendar is open, the arrows, PageUp, PageDown and Enter work in it; the typing stays in the editor.
            if (IsPopupOpen && !e.Alt && calendar.Navigate(e.KeyCode)) { e.Handled = true; return; }
            base.OnKeyDown(e);
        }
    }
}
