using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	public enum CommandStatus
	{
		/// <summary>No target knows the command.</summary>
		NotSupported,
		/// <summary>The command is known but can't run now.</summary>
		Disabled,
		/// <summary>A handler saw the command and left it to others.</summary>
		NotHandled,
		/// <summary>A handler updated or ran the command.</summary>
		Succeeded
	}

	public interface ICommand
	{
		string Name { get; }
		string Group { get; }
		string Text { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		System.Drawing.Image Image { get; }
	}

	public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);

	public interface ICommandTarget
	{
		string ShortcutContext { get; }
		void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update);
		CommandStatus UpdateCommand(ICommand command, object instance);
		CommandStatus InvokeCommand(ICommand command, object instance);
	}

	public interface IFilterCommands
	{
		void AddCommandsFilter(ICommandTarget filter);
		void RemoveCommandsFilter(ICommandTarget filter);
	}

	public enum CommandBarControlType
	{
		Button,
		Command,
		Caption,
		Menu,
		Separator,
		SplitButton,
		DropDown,
		DropDownButton,
		ComboBox,
		DropDownList,
		ConnectionComboBox
	}

	/// <summary>
	/// A command placed in a popup menu at a position, shown as a control of a type.
	/// </summary>
	public class CommandInfo
	{
		public CommandInfo(ICommand command, int position, CommandBarControlType controlType)
		{
			Command = command;
			Position = position;
			ControlType = controlType;
		}

		public ICommand Command { get; private set; }
		public int Position { get; private set; }
		public CommandBarControlType ControlType { get; private set; }
	}
}

namespace Devart.Shell.Interfaces
{
	public interface IPopupProvider : ICommandTarget
	{
		IList<CommandInfo> GetPopupCommands(object item, ICommand command);
	}
}
