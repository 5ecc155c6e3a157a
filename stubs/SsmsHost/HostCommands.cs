// Stands in for SQL Server Management Studio's named commands (EnvDTE.Commands and EnvDTE.Command): an add-in's
// named command is found by its full name, shows in the Tools menu with the status the add-in reports through
// IDTCommandTarget.QueryStatus, and runs through IDTCommandTarget.Exec. The members that the add-in does not use
// throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;

namespace SsmsHost
{
    /// <summary>
    /// Keeps the commands that add-ins add, in the order they were added, and puts each one in the
    /// Tools menu. Every time that menu opens, each command refreshes its status from its add-in
    /// before it is shown. A command is found by its full name, ignoring case, and runs when its
    /// menu item is clicked.
    /// </summary>
    internal sealed class HostCommands : Commands
    {
        private readonly List<HostCommand> commands = new List<HostCommand>();
        private readonly ToolStripMenuItem toolsMenu;

        public HostCommands(ToolStripMenuItem toolsMenu)
        {
            this.toolsMenu = toolsMenu;
            toolsMenu.DropDownOpening += (sender, e) => commands.ForEach(command => command.UpdateStatus());
        }

        /// <summary>
        /// Finds a command by its full name; throws when there is none.
        /// </summary>
        public Command Item(object index, int ID)
        {
            string name = index as string;
            if (name == null)
            {
                // Only a name is taken here, whereas Visual Studio's Commands.Item also accepts a
                // numeric index.
                throw new NotSupportedException();
            }
            HostCommand found = commands.Find(command => string.Equals(command.Name, name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                throw new ArgumentException("There is no command named " + name + ".");
            }
            return found;
        }

        /// <summary>
        /// The command's full name is the add-in's ProgID and the name, joined by a dot.
        /// </summary>
        public Command AddNamedCommand(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue)
        {
            HostCommand command = new HostCommand(AddInInstance, AddInInstance.ProgID + "." + Name, ButtonText, Tooltip, (vsCommandDisabledFlags)vsCommandDisabledFlagsValue);
            commands.Add(command);
            // In Visual Studio, AddNamedCommand only creates the command and Command.AddControl
            // places it on a bar; here the command goes straight into the Tools menu, and
            // AddControl throws.
            toolsMenu.DropDownItems.Add(command.MenuItem);
            toolsMenu.Owner.Visible = true;
            return command;
        }

        public DTE DTE { get { throw new NotSupportedException(); } }
        public DTE Parent { get { throw new NotSupportedException(); } }
        public int Count { get { throw new NotSupportedException(); } }
        public void Add(string Guid, int ID, ref object Control) { throw new NotSupportedException(); }
        public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut) { throw new NotSupportedException(); }
        public void CommandInfo(object CommandBarControl, out string Guid, out int ID) { throw new NotSupportedException(); }
        public IEnumerator GetEnumerator() { throw new NotSupportedException(); }
        public object AddCommandBar(string Name, vsCommandBarType Type, object CommandBarParent, int Position) { throw new NotSupportedException(); }
        public void RemoveCommandBar(object CommandBar) { throw new NotSupportedException(); }
    }

    internal sealed class HostCommand : Command
    {
        private readonly AddIn addIn;
        private readonly string name;
        private readonly vsCommandStatus defaultStatus;
        private readonly ToolStripMenuItem menuItem;

        /// <summary>
        /// The disabled flags give the status the command has until the add-in reports another.
        /// </summary>
        public HostCommand(AddIn addIn, string name, string buttonText, string tooltip, vsCommandDisabledFlags disabledFlags)
        {
            this.addIn = addIn;
            this.name = name;
            defaultStatus = vsCommandStatus.vsCommandStatusSupported;
            if ((disabledFlags & vsCommandDisabledFlags.vsCommandDisabledFlagsHidden) != 0)
            {
                defaultStatus |= vsCommandStatus.vsCommandStatusInvisible;
            }
            else if ((disabledFlags & vsCommandDisabledFlags.vsCommandDisabledFlagsGrey) == 0)
            {
                defaultStatus |= vsCommandStatus.vsCommandStatusEnabled;
            }
            menuItem = new ToolStripMenuItem(buttonText);
            menuItem.ToolTipText = tooltip;
            menuItem.Click += (sender, e) => Execute();
        }

        public string Name
        {
            get { return name; }
        }

        internal ToolStripMenuItem MenuItem
        {
            get { return menuItem; }
        }

        internal void UpdateStatus()
        {
            vsCommandStatus status = defaultStatus;
            IDTCommandTarget target = addIn.Object as IDTCommandTarget;
            if (target != null)
            {
                object commandText = null;
                target.QueryStatus(name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref commandText);
            }
            menuItem.Enabled = (status & vsCommandStatus.vsCommandStatusEnabled) != 0;
            menuItem.Visible = (status & vsCommandStatus.vsCommandStatusInvisible) == 0;
        }

        private void Execute()
        {
            IDTCommandTarget target = addIn.Object as IDTCommandTarget;
            if (target != null)
            {
                object variantIn = null;
                object variantOut = null;
                bool handled = false;
                target.Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref variantIn, ref variantOut, ref handled);
            }
        }

        public Commands Collection { get { throw new NotSupportedException(); } }
        public DTE DTE { get { throw new NotSupportedException(); } }
        public string Guid { get { throw new NotSupportedException(); } }
        public int ID { get { throw new NotSupportedException(); } }
        public bool IsAvailable { get { throw new NotSupportedException(); } }
        public object Bindings { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string LocalizedName { get { throw new NotSupportedException(); } }
        public object AddControl(object Owner, int Position) { throw new NotSupportedException(); }
        public void Delete() { throw new NotSupportedException(); }
    }
}
