// Stand-in for Microsoft.Practices.CompositeUI.Commands.Command / CommandStatus (Composite UI Application Block): a named command whose status reaches its adapters and whose execution runs its handlers.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public enum CommandStatus
    {
        Enabled,
        Disabled,
        Unavailable
    }

    public class Command
    {
        private CommandStatus status = CommandStatus.Enabled;
        private readonly List<CommandAdapter> adapters = new List<CommandAdapter>();

        internal Command()
        {
        }

        public CommandStatus Status
        {
            get { return status; }
            set
            {
                if (status == value)
                    return;
                status = value;
                foreach (CommandAdapter adapter in adapters.ToArray())
                    adapter.CommandChanged(this);
            }
        }

        /// <summary>
        /// The handlers that Execute runs.
        /// </summary>
        public event EventHandler ExecuteAction;

        /// <summary>
        /// Runs the handlers only while the command is Enabled.
        /// </summary>
        public void Execute()
        {
            if (status == CommandStatus.Enabled && ExecuteAction != null)
                ExecuteAction(this, EventArgs.Empty);
        }

        public void AddCommandAdapter(CommandAdapter adapter)
        {
            adapters.Add(adapter);
            adapter.BindCommand(this);
        }
    }

    public class CommandCollection
    {
        private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();

        /// <summary>
        /// The named command, created on first use.
        /// </summary>
        public Command this[string name]
        {
            get
            {
                Command command;
                if (!commands.TryGetValue(name, out command))
                {
                    command = new Command();
                    commands.Add(name, command);
                }
                return command;
            }
        }
    }
}
