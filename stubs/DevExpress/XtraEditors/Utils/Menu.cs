// Stand-in for DevExpress.Utils.Menu (DevExpress WinForms): the editors' popup menu, shown as a WinForms ContextMenuStrip.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() : this("") { }

        public DXMenuItem(string caption) : this(caption, null, null) { }

        public DXMenuItem(string caption, EventHandler click, Image image)
        {
            Caption = caption;
            Image = image;
            Visible = true;
            Enabled = true;
            if (click != null) Click += click;
        }

        public string Caption { get; set; }
        public Image Image { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;

        public void GenerateClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        private readonly DXMenuItemCollection items = new DXMenuItemCollection();

        public DXSubMenuItem() { }

        public DXSubMenuItem(string caption) : base(caption) { }

        public DXMenuItemCollection Items { get { return items; } }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        /// <summary>Puts the visible items into a WinForms context menu; clicking one runs the item's Click.</summary>
        public void FillStrip(ContextMenuStrip strip)
        {
            strip.Items.Clear();
            foreach (DXMenuItem item in Items)
            {
                if (!item.Visible) continue;
                DXMenuItem it = item;
                ToolStripMenuItem mi = new ToolStripMenuItem(it.Caption, it.Image, delegate { it.GenerateClick(); });
                mi.Enabled = it.Enabled;
                strip.Items.Add(mi);
            }
        }
    }
}
