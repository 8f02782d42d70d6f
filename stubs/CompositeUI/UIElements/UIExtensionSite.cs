// Stand-in for the UI extension sites of Microsoft.Practices.CompositeUI (Composite UI Application Block): named places of the shell (a toolbar, a menu) that hold what modules add, through an adapter the host registers.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI.UIElements
{
    /// <summary>
    /// Puts UI elements into a shell element (e.g. buttons on a toolbar) and takes them out again.
    /// </summary>
    public interface IUIElementAdapter
    {
        object Add(object uiElement);

        void Remove(object uiElement);
    }

    public class UIExtensionSite
    {
        private readonly IUIElementAdapter adapter;
        private readonly List<object> elements = new List<object>();

        internal UIExtensionSite(IUIElementAdapter adapter)
        {
            this.adapter = adapter;
        }

        public TElement Add<TElement>(TElement uiElement)
        {
            adapter.Add(uiElement);
            elements.Add(uiElement);
            return uiElement;
        }

        public void Remove(object uiElement)
        {
            if (elements.Remove(uiElement))
                adapter.Remove(uiElement);
        }
    }

    public class UIExtensionSiteCollection
    {
        private readonly Dictionary<string, UIExtensionSite> sites = new Dictionary<string, UIExtensionSite>();

        public void RegisterSite(string siteName, IUIElementAdapter adapter)
        {
            sites.Add(siteName, new UIExtensionSite(adapter));
        }

        /// <summary>
        /// Throws KeyNotFoundException for a site that was never registered.
        /// </summary>
        public UIExtensionSite this[string siteName]
        {
            get { return sites[siteName]; }
        }
    }
}
