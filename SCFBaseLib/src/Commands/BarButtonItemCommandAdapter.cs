/*
 * Adapts CAB commands to DevExpress bar buttons: whenever the bound command changes, every
 * attached button is enabled only when the command is Enabled and hidden only when it is
 * Unavailable, so a Disabled command still shows, greyed out.
 */
using DevExpress.XtraBars;
using Microsoft.Practices.CompositeUI.Commands;

namespace SCFBaseLib.Commands
{
    public class BarButtonItemCommandAdapter : EventCommandAdapter<BarButtonItem>
    {
        public BarButtonItemCommandAdapter()
        {
        }

        public BarButtonItemCommandAdapter(BarButtonItem item, string eventName)
            : base(item, eventName)
        {
        }
        protected override void OnCommandChanged(Command command)
        {
            base.OnCommandChanged(command);
            foreach (var info in this.Invokers)
            {
                info.Key.Enabled = (command.Status == CommandStatus.Enabled);
                info.Key.Visibility = (command.Status != CommandStatus.Unavailable) ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
        }
    }
}
