// Stand-in for DevExpress.Utils.Menu (DevExpress WinForms): the editors' popup menu, shown as a WinForms ContextMenuStrip.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        internal DXMenuItem() : this("", null, null) { }

        public DXMenuItem(string caption, EventHandler click, Image image)
        {
            Caption = caption;
            Image = image;
            Visible = true;
            this.click = click;
        }

        private readonly EventHandler click;

        /// <summary>
        /// Caption is internal here and set only by the constructor, unlike DevExpress, where
        /// DXMenuItem.Caption is a public property that can be changed after construction.
        /// </summary>
        internal string Caption { get; private set; }
        public Image Image { get; private set; }
        public bool Visible { get; set; }

        internal void GenerateClick()
        {
            click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        private readonly DXMenuItemCollection items = new DXMenuItemCollection();

        internal DXSubMenuItem() { }

        public DXMenuItemCollection Items { get { return items; } }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        internal DXPopupMenu() { }

        /// <summary>Puts the visible items into a WinForms context menu; clicking one runs the item's handler.</summary>
        internal void FillStrip(ContextMenuStrip strip)
        {
            strip.Items.Clear();
            foreach (DXMenuItem item in Items)
            {
                if (!item.Visible) continue;
                DXMenuItem it = item;
                strip.Items.Add(new ToolStripMenuItem(it.Caption, it.Image, delegate { it.GenerateClick(); }));
            }
        }
    }
}
