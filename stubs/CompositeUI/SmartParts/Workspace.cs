// Stand-in for Microsoft.Practices.CompositeUI.SmartParts.Workspace (Composite UI Application Block): the base of workspaces, keeping the shown smart parts and the active one and raising the workspace events; subclasses do the showing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public class SmartPartInfo
    {
        public string Title { get; set; }
    }

    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(object smartPart)
        {
            SmartPart = smartPart;
        }

        public object SmartPart { get; private set; }
    }

    public class WorkspaceCancelEventArgs : CancelEventArgs
    {
        public WorkspaceCancelEventArgs(object smartPart)
        {
            SmartPart = smartPart;
        }

        public object SmartPart { get; private set; }
    }

    public abstract class Workspace<TSmartPart, TSmartPartInfo>
        where TSmartPartInfo : SmartPartInfo, new()
    {
        private readonly List<TSmartPart> smartParts = new List<TSmartPart>();
        private object activeSmartPart;

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        public ReadOnlyCollection<object> SmartParts
        {
            get { return smartParts.ConvertAll(p => (object)p).AsReadOnly(); }
        }

        public object ActiveSmartPart
        {
            get { return activeSmartPart; }
        }

        protected List<TSmartPart> InnerSmartParts
        {
            get { return smartParts; }
        }

        /// <summary>
        /// A new smart part is added and shown (a modal show returns when it is closed); one already
        /// held gets the info, when given, and is activated.
        /// </summary>
        public void Show(object smartPart, SmartPartInfo smartPartInfo)
        {
            // This stub lets a null part through the cast and turns a null info into a default
            // one. The Composite UI Application Block throws ArgumentNullException for either.
            TSmartPart part = (TSmartPart)smartPart;
            TSmartPartInfo info = ToInfo(smartPartInfo);
            if (smartParts.Contains(part))
            {
                if (smartPartInfo != null)
                    OnApplySmartPartInfo(part, info);
                Activate(smartPart);
                return;
            }
            smartParts.Add(part);
            OnShow(part, info);
            if (smartParts.Contains(part) && activeSmartPart != smartPart)
            {
                RaiseSmartPartActivated(smartPart);
                SetActiveSmartPart(smartPart);
            }
        }

        public void Show(object smartPart)
        {
            Show(smartPart, null);
        }

        public void Activate(object smartPart)
        {
            TSmartPart part = CheckHeld(smartPart);
            OnActivate(part);
            RaiseSmartPartActivated(smartPart);
            SetActiveSmartPart(smartPart);
        }

        public void Hide(object smartPart)
        {
            TSmartPart part = CheckHeld(smartPart);
            OnHide(part);
            if (activeSmartPart == smartPart)
                activeSmartPart = null;
        }

        /// <summary>
        /// Raises SmartPartClosing; unless a handler cancels, the smart part is closed and dropped.
        /// </summary>
        public void Close(object smartPart)
        {
            TSmartPart part = CheckHeld(smartPart);
            WorkspaceCancelEventArgs e = new WorkspaceCancelEventArgs(smartPart);
            RaiseSmartPartClosing(e);
            if (!e.Cancel)
                CloseInternal(part);
        }

        public void ApplySmartPartInfo(object smartPart, SmartPartInfo smartPartInfo)
        {
            OnApplySmartPartInfo(CheckHeld(smartPart), ToInfo(smartPartInfo));
        }

        protected void CloseInternal(TSmartPart smartPart)
        {
            OnClose(smartPart);
            smartParts.Remove(smartPart);
            if (activeSmartPart == (object)smartPart)
                activeSmartPart = null;
        }

        protected void RaiseSmartPartActivated(object smartPart)
        {
            if (SmartPartActivated != null)
                SmartPartActivated(this, new WorkspaceEventArgs(smartPart));
        }

        protected void RaiseSmartPartClosing(WorkspaceCancelEventArgs e)
        {
            if (SmartPartClosing != null)
                SmartPartClosing(this, e);
        }

        protected void SetActiveSmartPart(object smartPart)
        {
            activeSmartPart = smartPart;
        }

        protected abstract void OnShow(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        protected abstract void OnActivate(TSmartPart smartPart);
        protected abstract void OnHide(TSmartPart smartPart);
        protected abstract void OnClose(TSmartPart smartPart);
        protected abstract void OnApplySmartPartInfo(TSmartPart smartPart, TSmartPartInfo smartPartInfo);

        private TSmartPart CheckHeld(object smartPart)
        {
            if (!(smartPart is TSmartPart) || !smartParts.Contains((TSmartPart)smartPart))
                throw new ArgumentException("The smart part is not in this workspace.", "smartPart");
            return (TSmartPart)smartPart;
        }

        /// <summary>
        /// Info of another type gives a new TSmartPartInfo with its title.
        /// </summary>
        private static TSmartPartInfo ToInfo(SmartPartInfo smartPartInfo)
        {
            TSmartPartInfo info = smartPartInfo as TSmartPartInfo;
            if (info == null)
            {
                info = new TSmartPartInfo();
                if (smartPartInfo != null)
                    info.Title = smartPartInfo.Title;
            }
            return info;
        }
    }
}
