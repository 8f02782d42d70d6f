// Stand-in for DevExpress.XtraBars.BarItem / BarButtonItem (DevExpress WinForms): a command item whose links (ToolStrip buttons on bars) follow its Caption, Enabled, Visibility and Alignment.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> links = new List<ToolStripItem>();
        private string caption = string.Empty;
        private bool enabled = true;
        private BarItemVisibility visibility = BarItemVisibility.Always;
        private BarItemLinkAlignment alignment = BarItemLinkAlignment.Left;

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; links.ForEach(l => l.Name = value); }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; links.ForEach(l => l.Text = value); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; links.ForEach(l => l.Enabled = value); }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; links.ForEach(l => l.Visible = value == BarItemVisibility.Always); }
        }

        public BarItemLinkAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; links.ForEach(l => l.Alignment = value == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left); }
        }

        public event EventHandler ItemClick;

        /// <summary>
        /// 如同用户点击了该项：可用时触发ItemClick
        /// </summary>
        public void PerformClick()
        {
            if (enabled && ItemClick != null)
                ItemClick(this, EventArgs.Empty);
        }

        internal ToolStripItem CreateLink()
        {
            ToolStripButton link = new ToolStripButton(caption);
            link.Name = name;
            link.Enabled = enabled;
            link.Visible = visibility == BarItemVisibility.Always;
            link.Alignment = alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            link.Click += delegate { PerformClick(); };
            links.Add(link);
            return link;
        }

        internal void RemoveLink(ToolStripItem link)
        {
            links.Remove(link);
        }
    }

    public class BarButtonItem : BarItem
    {
    }
}
