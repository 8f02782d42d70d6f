// Stand-in for DevExpress.XtraEditors.Controls (DevExpress WinForms): editor buttons, their events, list items and editor enums.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo, Glyph, Delete, OK, Close, Right, Redo, SpinUp, SpinDown }

    public enum TextEditStyles { Standard }

    public enum PictureSizeMode { Clip, Squeeze }

    public class EditorButton
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public bool IsLeft { get; set; }
        public object Tag { get; set; }
        public AppearanceObject Appearance { get { return appearance; } }

        /// <summary>Text drawn on the button: the caption for Glyph buttons, else the kind's sign.</summary>
        internal string DisplayText
        {
            get
            {
                switch (Kind)
                {
                    case ButtonPredefines.Glyph: return Caption ?? "";
                    case ButtonPredefines.Combo: return "▼";
                    case ButtonPredefines.Ellipsis: return "...";
                    case ButtonPredefines.Delete:
                    case ButtonPredefines.Close: return "×";
                    case ButtonPredefines.OK: return "✓";
                    case ButtonPredefines.Redo: return "↷";
                    case ButtonPredefines.Right: return "►";
                    case ButtonPredefines.SpinUp: return "▲";
                    case ButtonPredefines.SpinDown: return "▼";
                }
                return "";
            }
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler CollectionChanged;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton b in buttons) Add(b);
        }

        protected override void InsertItem(int index, EditorButton item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        protected override void SetItem(int index, EditorButton item) { base.SetItem(index, item); OnChanged(); }

        private void OnChanged()
        {
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        internal ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        internal ClosedEventArgs() { }
    }

    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    /// <summary>One choice of a RadioGroup: the stored value and the text shown.</summary>
    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; private set; }
        public string Description { get; private set; }
    }

    public class RadioGroupItemCollection : Collection<RadioGroupItem>
    {
        internal event EventHandler Changed;
        protected override void InsertItem(int index, RadioGroupItem item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }
}
