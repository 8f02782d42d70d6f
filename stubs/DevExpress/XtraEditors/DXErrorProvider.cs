// Stand-in for DevExpress.XtraEditors.DXErrorProvider (DevExpress WinForms): error icons with their text, handed on to WinForms' ErrorProvider.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : System.ComponentModel.Component
    {
        private readonly ErrorProvider provider = new ErrorProvider();
        private readonly List<Control> controls = new List<Control>();

        public DXErrorProvider()
        {
            provider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>Shows the error icon beside the control with the text as its tooltip; empty text removes it.</summary>
        public void SetError(Control control, string errorText)
        {
            Control parent = control.Parent;
            bool inside = control is BaseEdit && parent != null && control.Right + 18 > parent.ClientSize.Width;
            if (inside)
            {
                // No room beside the editor: the icon goes inside it, before its buttons.
                ButtonEdit buttonEdit = control as ButtonEdit;
                provider.SetIconPadding(control, -(18 + (buttonEdit == null ? 0 : buttonEdit.Width - buttonEdit.ViewInfo.TextBounds.Right)));
            }
            provider.SetError(control, errorText ?? "");
            if (inside)
            {
                // Where the icon is a child control (Mono), it is put in front of the editor.
                foreach (Control c in parent.Controls)
                    if (c.GetType().DeclaringType == typeof(ErrorProvider)) c.BringToFront();
            }
            if (!controls.Contains(control)) controls.Add(control);
        }

        public string GetError(Control control)
        {
            return provider.GetError(control);
        }

        public void SetIconAlignment(Control control, ErrorIconAlignment alignment)
        {
            provider.SetIconAlignment(control, alignment);
        }

        /// <summary>Removes every error set through this provider.</summary>
        public void ClearErrors()
        {
            foreach (Control c in controls) provider.SetError(c, "");
            controls.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) provider.Dispose();
            base.Dispose(disposing);
        }
    }
}
