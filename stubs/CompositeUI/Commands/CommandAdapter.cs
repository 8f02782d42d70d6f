// Stand-in for Microsoft.Practices.CompositeUI.Commands.CommandAdapter / EventCommandAdapter (Composite UI Application Block): binds UI elements to commands, so an element's event executes them and their status reaches the element.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public abstract class CommandAdapter
    {
        private readonly List<Command> commands = new List<Command>();

        internal void BindCommand(Command command)
        {
            commands.Add(command);
            OnCommandChanged(command);
        }

        internal void CommandChanged(Command command)
        {
            OnCommandChanged(command);
        }

        /// <summary>
        /// Called when the adapter is bound to a command and whenever that command's status changes.
        /// </summary>
        protected virtual void OnCommandChanged(Command command)
        {
        }

        /// <summary>
        /// Executes every command the adapter is bound to.
        /// </summary>
        internal void FireCommand()
        {
            foreach (Command command in commands.ToArray())
                command.Execute();
        }
    }

    public class EventCommandAdapter<TInvoker> : CommandAdapter
    {
        private readonly Dictionary<TInvoker, List<string>> invokers = new Dictionary<TInvoker, List<string>>();

        public EventCommandAdapter()
        {
        }

        public EventCommandAdapter(TInvoker invoker, string eventName)
        {
            AddInvoker(invoker, eventName);
        }

        /// <summary>
        /// The invokers and, for each, the names of the events that fire the command.
        /// </summary>
        public IDictionary<TInvoker, List<string>> Invokers
        {
            get { return invokers; }
        }

        /// <summary>
        /// Subscribes to the named event of the invoker; throws ArgumentException if it has no such event.
        /// </summary>
        private void AddInvoker(TInvoker invoker, string eventName)
        {
            EventInfo eventInfo = invoker.GetType().GetEvent(eventName);
            if (eventInfo == null)
                throw new ArgumentException(string.Format("{0} has no event {1}.", invoker.GetType(), eventName), "eventName");
            MethodInfo handler = typeof(EventCommandAdapter<TInvoker>).GetMethod("InvokerEventHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            eventInfo.AddEventHandler(invoker, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
            if (!invokers.ContainsKey(invoker))
                invokers.Add(invoker, new List<string>());
            invokers[invoker].Add(eventName);
        }

        private void InvokerEventHandler(object sender, EventArgs e)
        {
            FireCommand();
        }
    }
}
