// Stand-in for DevExpress.XtraBars.LinkPersistInfo and a bar's LinksPersistInfo (DevExpress WinForms): each entry puts a link of its item on the bar.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class LinkPersistInfo
    {
        internal ToolStripItem Link;

        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly Bar bar;

        internal LinksInfo(Bar bar)
        {
            this.bar = bar;
        }

        protected override void InsertItem(int index, LinkPersistInfo info)
        {
            info.Link = info.Item.CreateLink();
            bar.Strip.Items.Insert(index, info.Link);
            base.InsertItem(index, info);
        }

        protected override void RemoveItem(int index)
        {
            LinkPersistInfo info = this[index];
            bar.Strip.Items.Remove(info.Link);
            info.Item.RemoveLink(info.Link);
            info.Link.Dispose();
            base.RemoveItem(index);
        }
    }
}
