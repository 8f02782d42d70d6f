// Stand-in for Microsoft.Practices.CompositeUI.WorkItem (Composite UI Application Block): the root container of a shell, holding its UI extension sites, commands and services.
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Microsoft.Practices.CompositeUI
{
    public class WorkItem
    {
        public WorkItem()
        {
            UIExtensionSites = new UIExtensionSiteCollection();
            Commands = new CommandCollection();
            Services = new ServiceCollection();
        }

        public UIExtensionSiteCollection UIExtensionSites { get; private set; }

        public CommandCollection Commands { get; private set; }

        public ServiceCollection Services { get; private set; }
    }
}
