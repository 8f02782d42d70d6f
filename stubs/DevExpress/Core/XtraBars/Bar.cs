// Stand-in for DevExpress.XtraBars.Bar (DevExpress WinForms): a bar of its manager, shown as a ToolStrip on the manager's form.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class Bar
    {
        public Bar(BarManager manager, string barName)
        {
            Manager = manager;
            Strip = new ToolStrip();
            Strip.Text = barName;
            Strip.Name = barName;
            OptionsBar = new BarOptions(this);
            LinksPersistInfo = new LinksInfo(this);
            manager.Bars.Add(this);
        }

        public BarManager Manager { get; private set; }

        public bool IsMainMenu
        {
            get { return Manager.MainMenu == this; }
        }

        private bool visible = true;

        internal bool Visible
        {
            get { return visible; }
            set { visible = value; Strip.Visible = value; Manager.FitPanel(); }
        }

        public BarOptions OptionsBar { get; private set; }

        public LinksInfo LinksPersistInfo { get; private set; }

        internal ToolStrip Strip { get; private set; }

        internal void UpdateStrip()
        {
            Strip.GripStyle = OptionsBar.DrawDragBorder && Manager.AllowMoveBarOnToolbar ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
            Strip.AllowItemReorder = Manager.AllowCustomization;
        }
    }

    public class BarOptions
    {
        private readonly Bar bar;
        private bool drawDragBorder = true;

        internal BarOptions(Bar bar)
        {
            this.bar = bar;
        }

        public bool DrawDragBorder
        {
            get { return drawDragBorder; }
            set { drawDragBorder = value; bar.UpdateStrip(); }
        }
    }
}
