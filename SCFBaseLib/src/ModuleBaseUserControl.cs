/*
 * Base control for modules hosted in the shell: it owns a set of toolbar items, publishes them to
 * the shell toolbar site, and shows or hides them as the module gains or loses focus. Focus on any
 * direct child control calls Activate, which shows the items and raises Activated; InActivate
 * hides them and raises InActivated. Close raises Closing and, unless a handler cancels, hides the
 * items, removes them from the toolbar site, then raises Closed and tears down handlers and child
 * controls. Static helpers show information, error, warning and question messages, and send them
 * to ProgressForm while its splash form is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using SCFBaseLib;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using Microsoft.Practices.CompositeUI.Services;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Alerter;

namespace SCFBaseLib
{
    /// <summary>
    /// Derived modules call RegistToolBarItem during setup and rely on the focus hooks installed by
    /// OnControlAdded to switch their toolbar between shown and hidden.
    /// </summary>
    public class ModuleBaseUserControl : XtraUserControl
    {
        /// <summary>
        /// Items registered through RegistToolBarItem; Activate, InActivate and Close act on all of
        /// them.
        /// </summary>
        private List<BarItem> _toolBarItems;
        /// <summary>
        /// Set by RegistToolBarItem, so it stays null, and Close removes nothing from the toolbar
        /// site, until an item is registered; each registration overwrites it with the latest
        /// WorkItem.
        /// </summary>
        private WorkItem _rootWorkItem;

        public ModuleBaseUserControl()
        {
            _toolBarItems = new List<BarItem>();
        }

        string functionName;
        public string FunctionName
        {
            get { return functionName; }
            set { functionName = value; }
        }

        object currentHelpObject;
        public object CurrentHelpObject
        {
            get { return currentHelpObject; }
            protected set { currentHelpObject = value; }
        }

        /// <summary>
        /// Records the item for later show, hide and removal, and adds it to the given WorkItem's
        /// shell toolbar extension site.
        /// </summary>
        protected void RegistToolBarItem(WorkItem rootWorkItem, BarItem barItem)
        {
            _rootWorkItem = rootWorkItem;
            _toolBarItems.Add(barItem);
            rootWorkItem.UIExtensionSites["uisite://shellform/toolbar"].Add(barItem);
        }

        /// <summary>
        /// Order matters: a Closing handler may set Cancel, and then nothing else happens;
        /// otherwise the items are hidden and InActivated fires before they leave the toolbar site,
        /// and Closed fires last.
        /// </summary>
        public void Close()
        {
            CancelEventArgs closingArgs = this.OnClosing();
            if (!closingArgs.Cancel)
            {
                this.InActivate();
                if (_rootWorkItem != null)
                {
                    foreach (BarItem barItem in _toolBarItems)
                    {
                        _rootWorkItem.UIExtensionSites["uisite://shellform/toolbar"].Remove(barItem);
                    }
                }
                this.OnClosed();
            }
        }

        private EventHandler closed;
        public event EventHandler Closed
        {
            add
            {
                // Lock-free subscribe: combine onto the snapshot that was read, and retry if
                // another thread replaced the delegate before CompareExchange could swap the new
                // one in.
                EventHandler snapshot;
                EventHandler current = this.closed;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closed, updated, snapshot);
                }
                while (current != snapshot);
            }
            // Removing a handler that was never added leaves the delegate unchanged, so the loop
            // ends after one pass.
            remove
            {
                EventHandler snapshot;
                EventHandler current = this.closed;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closed, updated, snapshot);
                }
                while (current != snapshot);
            }
        }
        /// <summary>
        /// Teardown runs only when at least one Closed handler is attached: the handlers run first,
        /// the GotFocus hooks on children are undone, the children are removed, and the Closing,
        /// Closed and Activated lists are emptied. InActivated handlers are kept.
        /// </summary>
        protected virtual void OnClosed()
        {
            if (this.closed != null)
            {
                this.closed(this, EventArgs.Empty);
                if (this.Controls != null && this.Controls.Count > 0)
                {
                    foreach (Control c in this.Controls)
                    {
                        c.GotFocus -= Control_GotFocus;
                    }
                }
                this.Controls.Clear();
                this.closing = null;
                this.closed = null;
                this.activated = null;
            }
        }

        public event EventHandler<CancelEventArgs> Closing
        {
            add
            {
                EventHandler<CancelEventArgs> snapshot;
                EventHandler<CancelEventArgs> current = this.closing;
                do
                {
                    snapshot = current;
                    EventHandler<CancelEventArgs> updated = (EventHandler<CancelEventArgs>)Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref this.closing, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                EventHandler<CancelEventArgs> snapshot;
                EventHandler<CancelEventArgs> current = this.closing;
                do
                {
                    snapshot = current;
                    EventHandler<CancelEventArgs> updated = (EventHandler<CancelEventArgs>)Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref this.closing, updated, snapshot);
                }
                while (current != snapshot);
            }
        }
        /// <summary>
        /// Returns fresh args with Cancel false; all handlers share this one args object, so the
        /// last handler to set Cancel decides.
        /// </summary>
        protected virtual CancelEventArgs OnClosing()
        {
            CancelEventArgs e = new CancelEventArgs(false);
            if (this.closing != null)
            {
                this.closing(this, e);
            }
            return e;
        }

        private EventHandler<CancelEventArgs> closing;
        public event EventHandler Activated
        {
            add
            {
                EventHandler snapshot;
                EventHandler current = this.activated;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.activated, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                EventHandler snapshot;
                EventHandler current = this.activated;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.activated, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        /// <summary>
        /// Hooks only direct children: controls nested deeper are added to their own parents and
        /// never reach this override, so focusing them does not call Activate.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.GotFocus += Control_GotFocus;
            base.OnControlAdded(e);
        }
        void Control_GotFocus(object sender, EventArgs e)
        {
            this.Activate();
        }
        /// <summary>
        /// Mirrors OnControlAdded so that a child removed from this control no longer activates it.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            e.Control.GotFocus -= Control_GotFocus;
            base.OnControlRemoved(e);
        }
        /// <summary>
        /// Shows every registered item, then raises Activated; it runs on every GotFocus of a
        /// child, so handlers may see repeated calls.
        /// </summary>
        public void Activate()
        {
            foreach (BarItem barItem in _toolBarItems)
            {
                barItem.Visibility = BarItemVisibility.Always;
            }
            this.OnActivate();
        }
        /// <summary>
        /// Virtual hook; an override that skips the base call suppresses Activated, although the
        /// items have already been shown by then.
        /// </summary>
        protected virtual void OnActivate()
        {
            if (this.activated != null)
            {
                this.activated(this, EventArgs.Empty);
            }
        }

        private EventHandler activated;
        public event EventHandler InActivated
        {
            add
            {
                EventHandler snapshot;
                EventHandler current = this.inActivated;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.inActivated, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                EventHandler snapshot;
                EventHandler current = this.inActivated;
                do
                {
                    snapshot = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.inActivated, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        /// <summary>
        /// Hides every registered item, then raises InActivated; Close calls it before removing the
        /// items from the site.
        /// </summary>
        public void InActivate()
        {
            foreach (BarItem barItem in _toolBarItems)
            {
                barItem.Visibility = BarItemVisibility.Never;
            }
            this.OnInActivate();
        }

        /// <summary>
        /// Raised by InActivate, whether it is called from outside or by Close.
        /// </summary>
        protected virtual void OnInActivate()
        {
            if (this.inActivated != null)
            {
                this.inActivated(this, EventArgs.Empty);
            }
        }

        private EventHandler inActivated;

        /// <summary>
        /// While ProgressForm reports its splash form visible, the text goes to ProgressForm and
        /// the caption is dropped; otherwise a modal XtraMessageBox with the default look and feel
        /// and an OK button is shown. The other Show helpers follow the same routing.
        /// </summary>
        public static void ShowInfomation(string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowInfomation(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowInfomation(string text)
        {
            ShowInfomation(text, "提示");
        }

        /// <summary>
        /// Same as the ownerless overload, but the box is modal to owner when it is shown.
        /// </summary>
        public static void ShowInfomation(IWin32Window owner, string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowInfomation(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowInfomation(IWin32Window owner, string text)
        {
            ShowInfomation(owner, text, "提示");
        }

        public static void ShowError(IWin32Window owner, string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowError(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowError(IWin32Window owner, string text)
        {
            ShowError(owner, text, "错误");
        }

        public static void ShowError(string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowError(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowError(string text)
        {
            ShowError(text, "错误");
        }

        public static void ShowWarning(IWin32Window owner, string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowWarning(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowWarning(IWin32Window owner, string text)
        {
            ShowWarning(owner, text, "警告");
        }

        public static void ShowWarning(string text, string caption)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                ProgressForm.ShowWarning(text);
            }
            else
            {
                XtraMessageBox.Show(UserLookAndFeel.Default, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        public static void ShowWarning(string text)
        {
            ShowWarning(text, "警告");
        }

        /// <summary>
        /// With the splash form visible, the buttons, caption and default button are ignored and
        /// ProgressForm's answer is returned as it is, so a caller comparing against
        /// DialogResult.Yes cannot rely on the requested button set having been shown.
        /// </summary>
        public static DialogResult ShowQuestion(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                return ProgressForm.ShowQuestion(text);
            }
            else
            {
                return XtraMessageBox.Show(UserLookAndFeel.Default, owner, text, caption, buttons, MessageBoxIcon.Question, defaultButton);
            }
        }

        /// <summary>
        /// Defaults to Yes/No with the first button, Yes, preselected.
        /// </summary>
        public static DialogResult ShowQuestion(IWin32Window owner, string text, string caption)
        {
            return ShowQuestion(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowQuestion(IWin32Window owner, string text)
        {
            return ShowQuestion(owner, text, "问题");
        }

        /// <summary>
        /// Ownerless counterpart with the same splash routing.
        /// </summary>
        public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            if (ProgressForm.IsSplashFormVisible)
            {
                return ProgressForm.ShowQuestion(text);
            }
            else
            {
                return XtraMessageBox.Show(UserLookAndFeel.Default, text, caption, buttons, MessageBoxIcon.Question, defaultButton);
            }
        }

        public static DialogResult ShowQuestion(string text, string caption)
        {
            return ShowQuestion(text, caption, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1);
        }
        public static DialogResult ShowQuestion(string text)
        {
            return ShowQuestion(text, "问题");
        }

        /// <summary>
        /// Shows the alert for the form that hosts this control, found through ParentForm; it is
        /// virtual, so a subclass can supply a different form.
        /// </summary>
        public virtual void ShowAlertControl(AlertControl alertCtl, AlertInfo alertInfo)
        {
            alertCtl.Show(this.ParentForm, alertInfo);
        }
    }
}
