/*
 * Adapts a DevExpress Bar to a CAB UI extension site. Add registers a BarItem with the bar's
 * manager and links it onto the bar, and Remove undoes both steps. Elements must be BarItem, since
 * any other type makes the cast throw InvalidCastException.
 */
using DevExpress.XtraBars;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Example
{
    /// <summary>
    /// 把模块注册的工具条按钮放到壳窗体的工具条上
    /// </summary>
    public class BarUIAdapter : IUIElementAdapter
    {
        private readonly Bar bar;

        public BarUIAdapter(Bar bar)
        {
            this.bar = bar;
        }

        public object Add(object uiElement)
        {
            BarItem item = (BarItem)uiElement;
            bar.Manager.Items.Add(item);
            bar.LinksPersistInfo.Add(new LinkPersistInfo(item));
            return item;
        }

        public void Remove(object uiElement)
        {
            // The loop walks backward so RemoveAt does not shift entries not yet visited, and it
            // removes every link to the item, including duplicates left by repeated Add calls.
            for (int i = bar.LinksPersistInfo.Count - 1; i >= 0; i--)
            {
                if (bar.LinksPersistInfo[i].Item == uiElement)
                    bar.LinksPersistInfo.RemoveAt(i);
            }
            bar.Manager.Items.Remove((BarItem)uiElement);
        }
    }
}
