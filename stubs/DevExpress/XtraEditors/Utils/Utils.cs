// Stand-in for DevExpress.Utils (DevExpress WinForms): appearance settings and value formatting of the editors.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum FormatType { None, DateTime }

    /// <summary>How an editor turns its value into text: FormatString applied to formattable values.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        internal string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return "";
            IFormattable f = value as IFormattable;
            if (FormatType != FormatType.None && f != null && !string.IsNullOrEmpty(FormatString))
                return f.ToString(FormatString, null);
            return value.ToString();
        }
    }

    /// <summary>Fore colour and font of an element; unset colour is Color.Empty, unset font null.</summary>
    public class AppearanceObject
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>The drawn state of an editor button (this namespace, which callers import, holds it).</summary>
    public enum ObjectState { Normal, Pressed, Disabled }
}
