/*
 * Hosts a workspace smart part in a DevExpress form and reports the form's load, activation,
 * closing and closed steps as workspace events. A form built around another control reports that
 * control, taken as Controls[0], as the smart part. A form built without one reports itself.
 * Closing subscribers can cancel the close through the shared cancel args.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Practices.CompositeUI.SmartParts;


namespace SCFBaseLib
{
    public class ModuleBaseForm : XtraForm
    {
        /// <summary>
        /// Each constructor replaces the empty value with a new Guid, so each instance carries a
        /// distinct value.
        /// </summary>
        public Guid MyGuid = Guid.Empty;
          
        /// <summary>
        /// Null when the form is itself the smart part. When it is non-null, the form wraps that
        /// control, and events name Controls[0] instead of the form.
        /// </summary>
        private Control srcControl = null;
        /// <summary>
        /// This constructor does not call InitializeComponent, so wrapping forms keep the default
        /// Name and AutoScroll values.
        /// </summary>
        public ModuleBaseForm(Control srcControl)
        {
            this.srcControl = srcControl;
            MyGuid = Guid.NewGuid();
        }
        public ModuleBaseForm()
        {
            InitializeComponent();
            MyGuid = Guid.NewGuid();
        }

        public event EventHandler<WorkspaceEventArgs> WindowFormLoad;
        public event EventHandler<WorkspaceEventArgs> WindowFormActivated;
        public event EventHandler<WorkspaceCancelEventArgs> WindowFormClosing;
        public event EventHandler<WorkspaceEventArgs> WindowFormClosed;

        protected override void OnLoad(EventArgs e)
        {
            // Load subscribers receive null event args rather than a WorkspaceEventArgs.
            if (WindowFormLoad != null)
                WindowFormLoad(this, null);
            base.OnLoad(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            if (WindowFormActivated != null)
            {
                if (srcControl == null)
                    WindowFormActivated(this, new WorkspaceEventArgs(this));
                else
                {
                    // A wrapping form with no child controls raises nothing here.
                    if (Controls.Count > 0)
                        WindowFormActivated(this, new WorkspaceEventArgs(Controls[0]));
                }
            }
            base.OnActivated(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // If an earlier handler has already cancelled, it returns without raising
            // WindowFormClosing and without calling base.
            if (e.Cancel)
            {
                return;
            }

            if (srcControl == null)
            {
                WorkspaceCancelEventArgs args = FireWindowFormClosing(this);
                e.Cancel = args.Cancel;
            }
            else
            {
                if (Controls.Count > 0)
                {
                    WorkspaceCancelEventArgs args = FireWindowFormClosing(Controls[0]);
                    e.Cancel = args.Cancel;
                    // The wrapped control is hidden only after every closing handler has let the
                    // close go ahead.
                    if (!args.Cancel)
                        Controls[0].Hide();
                }
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Builds the args around the given smart part. With no subscribers, Cancel stays false and
        /// the close proceeds.
        /// </summary>
        private WorkspaceCancelEventArgs FireWindowFormClosing(object smartPart)
        {
            WorkspaceCancelEventArgs args = new WorkspaceCancelEventArgs(smartPart);
            if (WindowFormClosing != null)
                WindowFormClosing(this, args);
            return args;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (WindowFormClosed != null)
            {
                if (srcControl == null)
                    WindowFormClosed(this, new WorkspaceEventArgs(this));
                else
                {
                    if (Controls.Count > 0)
                        WindowFormClosed(this, new WorkspaceEventArgs(Controls[0]));
                }
            }
            base.OnClosed(e);
        }
       
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ModuleBaseForm
            // 
            this.Name = "ModuleBaseForm";
            this.AutoScroll = true;
            this.ResumeLayout(false);
        }
    }
}
