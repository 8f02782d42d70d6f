// Stand-in for DevExpress.XtraEditors PopupBaseEdit, PopupContainerEdit and PopupContainerControl (DevExpress WinForms): editors whose content opens in a window below them.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>The borderless window that holds an editor's popup content, shown below the editor.</summary>
    public class PopupBaseForm : Form
    {
        private readonly PopupBaseEdit owner;
        private Control content;

        internal PopupBaseForm(PopupBaseEdit owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        protected override bool ShowWithoutActivation { get { return true; } }

        /// <summary>
        /// Brings the popup to the front. The popup never takes the keyboard from its editor: the editor keeps
        /// the typing and passes navigation keys on (a control inside the popup may still be focused itself).
        /// </summary>
        public new bool Focus()
        {
            BringToFront();
            return Visible;
        }

        public PopupBaseEdit OwnerEdit { get { return owner; } }

        internal Control Content
        {
            get { return content; }
            set
            {
                if (content == value) return;
                if (content != null)
                {
                    content.SizeChanged -= OnContentSizeChanged;
                    Controls.Remove(content);
                }
                content = value;
                if (content != null)
                {
                    content.Location = Point.Empty;
                    Controls.Add(content);
                    content.SizeChanged += OnContentSizeChanged;
                }
            }
        }

        private void OnContentSizeChanged(object sender, EventArgs e)
        {
            ClientSize = content.Size;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Escape) owner.ClosePopup(false);
        }

        internal bool PreFilterMouseDown(Control target)
        {
            return target != null && (target == this || Contains(target));
        }
    }

    /// <summary>A button editor with a popup: the first Combo button, F4 and Alt+Down open and close it.</summary>
    public class PopupBaseEdit : ButtonEdit, IMessageFilter
    {
        private PopupBaseForm popupForm;
        private bool filtering;

        /// <summary>The popup window, created when the popup first opens.</summary>
        protected PopupBaseForm PopupForm { get { return popupForm; } }

        [Browsable(false)]
        public bool IsPopupOpen { get { return popupForm != null && popupForm.Visible; } }

        public event ClosedEventHandler Closed;

        /// <summary>The control shown in the popup; null means there is nothing to show.</summary>
        internal virtual Control GetPopupContent() { return null; }

        public virtual void ShowPopup()
        {
            Control content = GetPopupContent();
            if (content == null) return;
            if (popupForm == null || popupForm.IsDisposed) popupForm = new PopupBaseForm(this);
            if (content.Width < Width) content.Width = Width;
            popupForm.Content = content;
            content.Visible = true;
            popupForm.ClientSize = content.Size;
            if (IsPopupOpen) { popupForm.BringToFront(); return; }
            Point p = PointToScreen(new Point(0, Height));
            Rectangle screen = Screen.FromControl(this).WorkingArea;
            if (p.Y + popupForm.Height > screen.Bottom && p.Y - Height - popupForm.Height >= screen.Top)
                p.Y -= Height + popupForm.Height;
            popupForm.Location = p;
            Form owner = FindForm();
            if (owner != null && owner != popupForm.Owner) popupForm.Owner = owner;
            bool hadFocus = ContainsFocus;
            int selStart = SelectionStart, selLength = SelectionLength;
            popupForm.Show();
            if (hadFocus && owner != null)
            {
                // The editor keeps the typing (and the caret) while its popup shows.
                owner.Activate();
                Focus();
                SelectionStart = selStart;
                SelectionLength = selLength;
            }
            if (!filtering) { Application.AddMessageFilter(this); filtering = true; }
        }

        /// <summary>Closes the popup, taking what was chosen in it.</summary>
        public virtual void ClosePopup() { ClosePopup(true); }

        /// <summary>Closes the popup, taking the choice made in it (accept) or not (Escape).</summary>
        internal void ClosePopup(bool accept)
        {
            if (!IsPopupOpen) return;
            if (accept) AcceptPopupValue();
            popupForm.Hide();
            if (filtering) { Application.RemoveMessageFilter(this); filtering = false; }
            if (popupForm.Content != null) popupForm.Content.Visible = false;
            Closed?.Invoke(this, new ClosedEventArgs());
        }

        /// <summary>Takes the choice made in the popup as the value.</summary>
        internal virtual void AcceptPopupValue() { }

        /// <summary>The user pressed the mouse outside the popup: it closes, taking what was chosen in it.</summary>
        protected virtual void OnMouseDownClosePopup() { ClosePopup(true); }

        /// <summary>Watches mouse presses while the popup is open: one outside the popup and the editor is a press outside.</summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x201, WM_RBUTTONDOWN = 0x204, WM_MBUTTONDOWN = 0x207;
            if ((m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN) && IsPopupOpen)
            {
                Control target = Control.FromChildHandle(m.HWnd);
                if (!popupForm.PreFilterMouseDown(target) && target != this && !Contains(target)) OnMouseDownClosePopup();
            }
            return false;
        }

        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            if (Properties.Buttons.Count > 0 && buttonInfo.Button == Properties.Buttons[0] && buttonInfo.Button.Kind == ButtonPredefines.Combo)
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
            }
            base.OnPressButton(buttonInfo);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape && IsPopupOpen)
            {
                ClosePopup(false);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (filtering) { Application.RemoveMessageFilter(this); filtering = false; }
            if (disposing && popupForm != null)
            {
                popupForm.Content = null;
                popupForm.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A popup editor showing Properties.PopupControl.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupContainerEdit(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }

        internal override Control GetPopupContent() { return Properties.PopupControl; }

        internal override void OnPropertiesChanged()
        {
            // A popup control taken away while open closes the popup.
            if (PopupForm != null && PopupForm.Visible && PopupForm.Content != Properties.PopupControl) ClosePopup(false);
            base.OnPropertiesChanged();
        }
    }

    /// <summary>The panel whose controls a PopupContainerEdit shows; hidden until its popup opens.</summary>
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerControl()
        {
            Visible = false;
            Size = new Size(200, 100);
        }
    }
}
