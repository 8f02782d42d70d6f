// Stand-in for DevExpress.XtraEditors CheckEdit, RadioGroup, PictureEdit, SpinEdit and TimeEdit (DevExpress WinForms): drawn editors of a check, a choice, a picture, a number and a time.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A check box with its caption (Text); EditValue is true or false.</summary>
    public class CheckEdit : BaseEdit
    {
        public CheckEdit()
        {
            EditValue = false;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public bool Checked
        {
            get { return EditValue is bool && (bool)EditValue; }
            set { EditValue = value; }
        }

        public event EventHandler CheckedChanged;

        internal override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The caption stays the Text; a change of the value only redraws the box.</summary>
        internal override void UpdateDisplayText() { Invalidate(); }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Space) Checked = !Checked;
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            int y = (Height - 13) / 2;
            ControlPaint.DrawCheckBox(e.Graphics, 2, y, 13, 13, (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive));
            Rectangle text = new Rectangle(18, 0, Math.Max(0, Width - 18), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, text, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            if (Focused) ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(16, 1, Math.Min(text.Width, TextRenderer.MeasureText(Text, Font).Width + 4), Height - 2));
        }
    }

    /// <summary>A row of radio buttons, one per item; EditValue is the chosen item's Value.</summary>
    public class RadioGroup : BaseEdit
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemRadioGroup(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }

        protected override Size DefaultSize { get { return new Size(200, 25); } }

        private int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Properties.Items.Count; i++)
                    if (Equals(Properties.Items[i].Value, EditValue)) return i;
                return -1;
            }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null; }
        }

        /// <summary>
        /// This stub splits the width equally among all items in a single row, unlike DevExpress,
        /// where RadioGroup lays its items out in the columns set by Properties.Columns.
        /// </summary>
        private Rectangle ItemBounds(int i)
        {
            int n = Math.Max(1, Properties.Items.Count), w = (Width - 4) / n;
            return new Rectangle(2 + i * w, 2, w, Height - 4);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int i = 0; i < Properties.Items.Count; i++)
                if (ItemBounds(i).Contains(e.Location)) SelectedIndex = i;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down) SelectedIndex = Math.Min(SelectedIndex + 1, Properties.Items.Count - 1);
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up) SelectedIndex = Math.Max(SelectedIndex - 1, 0);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & Keys.KeyCode) >= Keys.Left && (keyData & Keys.KeyCode) <= Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int selected = SelectedIndex;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                Rectangle r = ItemBounds(i);
                int y = r.Y + (r.Height - 13) / 2;
                ControlPaint.DrawRadioButton(e.Graphics, r.X + 2, y, 13, 13, (i == selected ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive));
                Rectangle t = new Rectangle(r.X + 18, r.Y, Math.Max(0, r.Width - 18), r.Height);
                TextRenderer.DrawText(e.Graphics, Properties.Items[i].Description, Font, t, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                if (Focused && i == selected) ControlPaint.DrawFocusRectangle(e.Graphics, t);
            }
        }
    }

    /// <summary>Shows an image (EditValue) by Properties.SizeMode; a right-click menu copies, pastes and deletes it when ShowMenu is on.</summary>
    public class PictureEdit : BaseEdit
    {
        private readonly ContextMenuStrip menu = new ContextMenuStrip();

        public PictureEdit()
        {
            // This stub's menu has only these three items, unlike DevExpress, whose picture menu
            // also offers cut, load and save.
            menu.Items.Add("复制", null, delegate { if (Image != null) Clipboard.SetImage(Image); });
            menu.Items.Add("粘贴", null, delegate { if (Clipboard.ContainsImage()) Image = Clipboard.GetImage(); });
            menu.Items.Add("删除", null, delegate { Image = null; });
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPictureEdit(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        protected override Size DefaultSize { get { return new Size(100, 96); } }

        [Browsable(false)]
        public Image Image
        {
            get { return EditValue as Image; }
            set { EditValue = value; }
        }

        internal override void UpdateDisplayText() { Invalidate(); }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && Properties.ShowMenu) menu.Show(this, e.Location);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image img = Image;
            if (img == null) return;
            Rectangle area = Rectangle.Inflate(ClientRectangle, -1, -1);
            // Clip shows the image at its own size, Squeeze shrinks a larger one to fit; both centred.
            float scale = Properties.SizeMode == PictureSizeMode.Squeeze ? Math.Min(1f, Math.Min((float)area.Width / img.Width, (float)area.Height / img.Height)) : 1f;
            int w = (int)(img.Width * scale), h = (int)(img.Height * scale);
            e.Graphics.SetClip(area);
            e.Graphics.DrawImage(img, new Rectangle(area.X + (area.Width - w) / 2, area.Y + (area.Height - h) / 2, w, h));
            e.Graphics.ResetClip();
        }
    }

    /// <summary>A number editor with spin buttons and the Up/Down keys; EditValue is a decimal.</summary>
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit()
        {
            EditValue = 0m;
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        public decimal Value
        {
            get { return EditValue is decimal ? (decimal)EditValue : Convert.ToDecimal(EditValue ?? 0m); }
            set { EditValue = Limit(value); }
        }

        /// <summary>
        /// This stub only rounds here, unlike DevExpress, where SpinEdit also clamps the value to
        /// Properties.MinValue and MaxValue when they are set.
        /// </summary>
        private decimal Limit(decimal v)
        {
            return Properties.IsFloatValue ? v : Math.Round(v);
        }

        /// <summary>Text that is no number leaves the value as it was.</summary>
        internal override object ParseEditText(string text)
        {
            decimal d;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out d) ? (object)Limit(d) : EditValue;
        }

        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            // This stub always steps by 1, unlike DevExpress, where the step is
            // Properties.Increment.
            if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp) Value += 1m;
            else if (buttonInfo.Button.Kind == ButtonPredefines.SpinDown) Value -= 1m;
            base.OnPressButton(buttonInfo);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up) { Value += 1m; e.Handled = true; }
            else if (e.KeyCode == Keys.Down) { Value -= 1m; e.Handled = true; }
            base.OnKeyDown(e);
        }
    }

    /// <summary>A time editor ("HH:mm:ss"); spin buttons and Up/Down change the part at the caret. EditValue is a DateTime.</summary>
    public class TimeEdit : ButtonEdit
    {
        public TimeEdit()
        {
            Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinUp));
            Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinDown));
            // This stub fixes the format to HH:mm:ss, unlike DevExpress, where TimeEdit by default
            // follows the current culture's long time pattern.
            Properties.DisplayFormat.FormatType = FormatType.DateTime;
            Properties.DisplayFormat.FormatString = "HH:mm:ss";
            Properties.EditFormat.FormatType = FormatType.DateTime;
            Properties.EditFormat.FormatString = "HH:mm:ss";
        }

        private DateTime Time
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.Today; }
            set { EditValue = value; }
        }

        internal override bool ParsesWhileTyping { get { return false; } }

        /// <summary>Text that is no time leaves the value as it was.</summary>
        internal override object ParseEditText(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime d;
            if (DateTime.TryParseExact(text, new[] { "H:m:s", "H:m" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return DateTime.Today + d.TimeOfDay;
            return EditValue;
        }

        private void Spin(int sign)
        {
            int caret = SelectionStart;
            TimeSpan step = caret <= 2 ? TimeSpan.FromHours(sign) : (caret <= 5 ? TimeSpan.FromMinutes(sign) : TimeSpan.FromSeconds(sign));
            DateTime t = Time;
            Time = t.Date + TimeSpan.FromTicks(((t.TimeOfDay + step).Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
            SelectionStart = caret;
        }

        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp) Spin(1);
            else if (buttonInfo.Button.Kind == ButtonPredefines.SpinDown) Spin(-1);
            base.OnPressButton(buttonInfo);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up) { Spin(1); e.Handled = true; }
            else if (e.KeyCode == Keys.Down) { Spin(-1); e.Handled = true; }
            base.OnKeyDown(e);
        }
    }
}
