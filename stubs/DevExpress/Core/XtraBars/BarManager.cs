// Stand-in for DevExpress.XtraBars.BarManager (DevExpress WinForms): owns the bars and items of a form and shows the bars at the top of that form.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarManager : Component
    {
        private Form form;
        private readonly Panel panel = new Panel();
        private bool allowCustomization = true;
        private bool allowMoveBarOnToolbar = true;

        public BarManager()
        {
            Bars = new Bars(this);
            Items = new BarItems();
            panel.Dock = DockStyle.Top;
        }

        public Bars Bars { get; private set; }

        public BarItems Items { get; private set; }

        /// <summary>
        /// 显示各工具条的窗体
        /// </summary>
        public Form Form
        {
            get { return form; }
            set
            {
                if (form != null)
                    form.Controls.Remove(panel);
                form = value;
                if (form != null)
                {
                    form.Controls.Add(panel);
                    panel.SendToBack();
                }
            }
        }

        public Bar MainMenu { get; set; }

        public bool AllowCustomization
        {
            get { return allowCustomization; }
            set { allowCustomization = value; UpdateBars(); }
        }

        public bool AllowMoveBarOnToolbar
        {
            get { return allowMoveBarOnToolbar; }
            set { allowMoveBarOnToolbar = value; UpdateBars(); }
        }

        /// <summary>
        /// 右键工具条时弹出各工具条的显示开关
        /// </summary>
        public bool AllowShowToolbarsPopup { get; set; } = true;

        /// <summary>
        /// 右键工具条时弹出该条各项的显示开关
        /// </summary>
        public bool AllowQuickCustomization { get; set; } = true;

        internal void Attach(Bar bar)
        {
            bar.UpdateStrip();
            bar.Strip.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowPopup(bar, e.Location); };
            bar.Strip.Dock = DockStyle.Top;
            bar.Strip.SizeChanged += delegate { FitPanel(); };
            panel.Controls.Add(bar.Strip);
            // 后加入的条排在先加入的条下面
            bar.Strip.BringToFront();
            FitPanel();
        }

        /// <summary>
        /// 条所在的区域高度随显示的条变化
        /// </summary>
        internal void FitPanel()
        {
            int height = 0;
            foreach (Bar bar in Bars)
            {
                if (bar.Visible)
                    height += bar.Strip.Height;
            }
            panel.Height = height;
        }

        private void UpdateBars()
        {
            foreach (Bar bar in Bars)
                bar.UpdateStrip();
        }

        private void ShowPopup(Bar bar, System.Drawing.Point location)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            if (AllowShowToolbarsPopup)
            {
                foreach (Bar b in Bars)
                {
                    Bar target = b;
                    ToolStripMenuItem mi = new ToolStripMenuItem(b.Strip.Text) { Checked = b.Visible };
                    mi.Click += delegate { target.Visible = !target.Visible; };
                    menu.Items.Add(mi);
                }
            }
            if (AllowQuickCustomization)
            {
                foreach (LinkPersistInfo info in bar.LinksPersistInfo)
                {
                    BarItem item = info.Item;
                    ToolStripMenuItem mi = new ToolStripMenuItem(item.Caption) { Checked = item.Visibility == BarItemVisibility.Always };
                    mi.Click += delegate { item.Visibility = item.Visibility == BarItemVisibility.Always ? BarItemVisibility.Never : BarItemVisibility.Always; };
                    menu.Items.Add(mi);
                }
            }
            if (menu.Items.Count > 0)
                menu.Show(bar.Strip, location);
        }
    }

    public class Bars : Collection<Bar>
    {
        private readonly BarManager manager;

        internal Bars(BarManager manager)
        {
            this.manager = manager;
        }

        protected override void InsertItem(int index, Bar bar)
        {
            base.InsertItem(index, bar);
            manager.Attach(bar);
        }
    }

    public class BarItems : Collection<BarItem>
    {
    }
}
