/*
 * Shows each workspace control in its own DevExpress window and keeps a map from control to host
 * form. OnShow calls GetOrCreateForm, which reuses or builds a ModuleBaseForm and wires its events
 * and the control's Disposed event, and then ShowForm applies the smart part info and shows the
 * form modally or modelessly. The form's activation, closing and closed events come back as
 * workspace activation, cancellable closing, and removal of the mapping and the smart part.
 * OnActivate, OnHide and OnApplySmartPartInfo expect a form that OnShow has already created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using SCFBaseLib;
using SCFBaseLib.SmartPartInfos;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace SCFBaseLib.Workspaces
{
    /// <summary>
    /// A serializable set of tab-header options for a tabbed MDI manager, with each field
    /// defaulting to the value shown.
    /// </summary>
    [Serializable]
    public class XtraTabbedMdiManagerConfig
    {
        public DefaultBoolean AllowDragDrop = DefaultBoolean.True;
        public DevExpress.XtraTab.ClosePageButtonShowMode ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageHeaderAndOnMouseHover;
        public DevExpress.XtraTab.TabButtons HeaderButtons = DevExpress.XtraTab.TabButtons.Close | DevExpress.XtraTab.TabButtons.DropDown | DevExpress.XtraTab.TabButtons.Next;
        public DevExpress.XtraTab.TabButtonShowMode HeaderButtonShowMode = DevExpress.XtraTab.TabButtonShowMode.Always;
    }

    /// <summary>
    /// A workspace which creates a seperate <see cref="Form"/> when showing to contain the SmartPart.
    /// </summary>
    public class XtraWindowWorkspace : Workspace<Control, XtraWindowSmartPartInfo>
    {
        #region Protecteds

        /// <summary>
        /// The owner passed to Show and ShowDialog. The parameterless constructor leaves it null,
        /// so those windows have no owner.
        /// </summary>
        protected readonly IWin32Window ownerForm;
        /// <summary>
        /// Maps each shown control to its host form. A control that is itself a ModuleBaseForm maps
        /// to itself.
        /// </summary>
        protected readonly Dictionary<Control, XtraForm> windowDictionary = new Dictionary<Control, XtraForm>();
        protected WorkItem workItem = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XtraWindowWorkspace"/> class without an owner.
        /// </summary>
        public XtraWindowWorkspace()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtraWindowWorkspace"/> class with windows
        /// owned by the specified form.
        /// </summary>
        /// <param name="ownerForm">
        /// The top-level window to own the shown windows.
        /// </param>
        public XtraWindowWorkspace(IWin32Window ownerForm)
        {
            this.ownerForm = ownerForm;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a read-only version of the dictionary mapping <see cref="Control"/> to <see cref="Form"/>.
        /// </summary>
        /// <value>A read-only dictionary mapping <see cref="Control"/> to <see cref="Form"/>.</value>
        [Browsable(false)]
        public ReadOnlyDictionary<Control, XtraForm> Windows
        {
            // Each get returns a new ReadOnlyDictionary built over windowDictionary.
            get { return new ReadOnlyDictionary<Control, XtraForm>(windowDictionary); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// An existing entry is reused, so showing the same control again neither opens a second
        /// window nor wires its handlers twice. The cast holds because this method adds only
        /// ModuleBaseForm instances.
        /// </summary>
        protected Form GetOrCreateForm(Control control)
        {
            ModuleBaseForm form = null;
            if (windowDictionary.ContainsKey(control))
            {
                form = (ModuleBaseForm)windowDictionary[control];
            }
            else
            {
                if (control is ModuleBaseForm)
                {
                    form = control as ModuleBaseForm;
                    windowDictionary.Add(control, form);
                }
                else
                {
                    form = new ModuleBaseForm(control);
                    windowDictionary.Add(control, form);
                    // Fill docking makes the wrapped control follow the form's client area.
                    control.Dock = DockStyle.Fill;
                    form.Controls.Add(control);
                }
                // When the control is disposed, ControlDisposed closes it in the workspace.
                control.Disposed += new EventHandler(ControlDisposed);
                WireUpForm(form);
            }

            return form;
        }

        /// <summary>
        /// The form always opens maximized, with no control, maximize or minimize boxes. A Width or
        /// Height of 0 keeps the form's current value: Width 0 leaves the width unchanged, while
        /// Width 800 sets it to 800.
        /// </summary>
        protected static void SetWindowProperties(Form form, XtraWindowSmartPartInfo info)
        {
            form.WindowState = FormWindowState.Maximized;
            form.Text = info.Title;
            form.Width = (info.Width != 0 ? info.Width : form.Width);
            form.Height = (info.Height != 0 ? info.Height : form.Height);
            form.ControlBox = false;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.Icon = info.Icon;
            form.AcceptButton = info.AcceptButton;
            form.CancelButton = info.CancelButton;
            form.FormBorderStyle = info.FormBorderStyle;

            form.StartPosition = info.StartPosition;
            form.ShowInTaskbar = info.ShowInTaskbar;
        }

        protected static void SetWindowLocation(Form form, XtraWindowSmartPartInfo info)
        {
            // With CenterParent the framework places the form, so an explicit Location is applied
            // only for other start positions.
            if (info.StartPosition != FormStartPosition.CenterParent)
                form.Location = info.Location;
        }

        private void ControlDisposed(Object sender, EventArgs e)
        {
            Control control = sender as Control;

            // Only controls the workspace still lists as smart parts are closed. Any other
            // disposed sender is ignored.
            if (control != null && SmartParts.Contains(sender))
            {
                CloseInternal(control);
            }
        }

        /// <summary>
        /// Subscribes to the form's four events. RemoveEntry removes these handlers only when the
        /// smart part is itself a ModuleBaseForm.
        /// </summary>
        protected virtual void WireUpForm(ModuleBaseForm form)
        {
            form.WindowFormActivated += WindowFormActivated;
            form.WindowFormClosing += WindowFormClosing;
            form.WindowFormClosed += WindowFormClosed;
            form.WindowFormLoad += WindowFormLoad;
        }

        // Called by Load event of Form
        protected virtual void WindowFormLoad(object sender, WorkspaceEventArgs e)
        {
        }

        // Called by Activated event of Form
        protected virtual void WindowFormActivated(object sender, WorkspaceEventArgs e)
        {
            // Activating a window raises the workspace activation event and makes that window's
            // smart part the active one.
            RaiseSmartPartActivated(e.SmartPart);
            SetActiveSmartPart(e.SmartPart);
        }

        // Called by Closing event of Form
        protected virtual void WindowFormClosing(object sender, WorkspaceCancelEventArgs e)
        {
            // We raise the closing event.
            RaiseSmartPartClosing(e);
        }

        // Called by Closed event of Form
        protected virtual void WindowFormClosed(object sender, WorkspaceEventArgs e)
        {
            // Drops both the form mapping and the smart part, so a later Show of the same control
            // builds a new window.
            RemoveEntry(e.SmartPart as Control);
            InnerSmartParts.Remove(e.SmartPart as Control);
        }

        private static void CalculateSize(Control smartPart, Form form)
        {
            form.ClientSize = smartPart.Size;
        }

        protected void RemoveEntry(Control spcontrol)
        {
            // Handlers are detached only when the smart part is itself the form. The dictionary
            // entry is removed in both cases.
            if (spcontrol is ModuleBaseForm)
            {       
                ((ModuleBaseForm)spcontrol).WindowFormActivated -= WindowFormActivated;
                ((ModuleBaseForm)spcontrol).WindowFormClosed -= WindowFormClosed;
                ((ModuleBaseForm)spcontrol).WindowFormClosing -= WindowFormClosing;
                ((ModuleBaseForm)spcontrol).WindowFormLoad -= WindowFormLoad;
            }
            windowDictionary.Remove(spcontrol);
        }

        /// <summary>
        /// Reads the private smartParts list by reflection from the immediate base type of the
        /// runtime type, and returns null when that type has no such field.
        /// </summary>
        private List<Control> GetSmartParts()
        {
            Type baseType = this.GetType().BaseType;
            FieldInfo field = baseType.GetField("smartParts", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
            {
                return (List<Control>)field.GetValue(this);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Overridden Methods

        private void ShowForm(Form form, XtraWindowSmartPartInfo smartPartInfo)
        {
            SetWindowProperties(form, smartPartInfo);

            // In the modal case, the location is set before ShowDialog, which blocks until the
            // dialog closes. In the non-modal case, the form is shown first, then positioned and
            // brought to the front.
            if (smartPartInfo.Modal)
            {
                SetWindowLocation(form, smartPartInfo);
                form.ShowDialog(ownerForm);
            }
            else
            {
                if (ownerForm != null)
                {
                    form.Show(ownerForm);
                }
                else
                {
                    form.Show();
                }

                SetWindowLocation(form, smartPartInfo);

                form.BringToFront();
            }
        }

        protected override void OnActivate(Control smartPart)
        {          
            try
            {                            
                // The indexer throws KeyNotFoundException if OnShow never created a form for this
                // control. The same holds in OnHide and OnApplySmartPartInfo.
                Form form = windowDictionary[smartPart];
                form.BringToFront();
                form.Show();
            }
            finally
            {
             
            }
        }

        protected override void OnHide(Control smartPart)
        {          
            // Hiding keeps both the form and its mapping, so OnActivate can show the form again.
            Form form = windowDictionary[smartPart];
            form.Hide();          
        }

        protected override void OnClose(Control smartPart)
        {
            if (windowDictionary.ContainsKey(smartPart))
            {
                Form form = windowDictionary[smartPart];
                // Detaching first stops a later disposal of the control from triggering a second
                // close.
                smartPart.Disposed -= ControlDisposed;
                // Removing the control before Close keeps it from being disposed along with a
                // non-modal form. For a wrapping ModuleBaseForm, Controls is then empty, so the
                // form raises no closing or closed events.
                form.Controls.Remove(smartPart);
                form.Close();
                // The entry is removed here because, for wrapped controls, WindowFormClosed and
                // its RemoveEntry call do not run.
                windowDictionary.Remove(smartPart);
            }
        }

        protected override void OnApplySmartPartInfo(Control smartPart, XtraWindowSmartPartInfo smartPartInfo)
        {
            Form form = windowDictionary[smartPart];
            // Reapplies every window setting to the existing form, which also forces it back to
            // maximized.
            SetWindowProperties(form, smartPartInfo);
            SetWindowLocation(form, smartPartInfo);
        }

        protected override void OnShow(Control smartPart, XtraWindowSmartPartInfo smartPartInfo)
        {
            // The control is shown explicitly because a previous closing of its wrapping form may
            // have hidden it.
            Form form = GetOrCreateForm(smartPart);

            smartPart.Show();
            ShowForm(form, smartPartInfo);
        }
        #endregion
    }
}
