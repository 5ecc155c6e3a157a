using System;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// A command of the program: a name in a group, with the text and image the menus show.
	/// </summary>
	public class Command : ICommand
	{
		private Image image;
		private bool imageLoaded;

		public Command(string name, string group, string category, string text, string toolTip, int imageId, CommandBehaviour behaviour)
		{
			Name = name;
			Group = group;
			Category = category;
			Text = text;
			ToolTip = toolTip;
			ImageId = imageId;
			Behaviour = behaviour;
			Enabled = true;
			Visible = true;
		}

		public string Name { get; private set; }
		public string Group { get; private set; }
		public string Category { get; private set; }
		public string Text { get; set; }
		public string ToolTip { get; set; }
		public int ImageId { get; private set; }
		public CommandBehaviour Behaviour { get; private set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }

		/// <summary>
		/// The image of ImageId from the program's image repository; null when it has none.
		/// </summary>
		public Image Image
		{
			get
			{
				if (!imageLoaded) {
					imageLoaded = true;
					if (ImageId >= 0 && ServiceManager.Images != null) {
						try {
							image = ServiceManager.Images.GetImage(ImageId);
						}
						catch (ArgumentException) {
						}
					}
				}
				return image;
			}
		}
	}

	/// <summary>
	/// Keeps the program's commands and hands their updates and invocations to the command
	/// target, which asks its filters first.
	/// </summary>
	public class CommandService : ICommandService, IFilterCommands
	{
		private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
		private readonly Utils.CommandTargetHelper target;

		public CommandService(Utils.CommandTargetHelper target)
		{
			this.target = target;
		}

		private static string Key(string commandName, string commandGroup)
		{
			return commandGroup + "\n" + commandName;
		}

		public ICommand AddCommand(string commandName, string commandGroup, string category, string text, string toolTip, int imageId, CommandBehaviour behaviour)
		{
			var command = new Command(commandName, commandGroup, category, text, toolTip, imageId, behaviour);
			commands[Key(commandName, commandGroup)] = command;
			return command;
		}

		public ICommand FindCommand(string commandName, string commandGroup)
		{
			Command command;
			commands.TryGetValue(Key(commandName, commandGroup), out command);
			return command;
		}

		/// <summary>
		/// The command starts enabled and visible; the filters and handlers asked then set its
		/// state.
		/// </summary>
		public CommandStatus UpdateCommand(ICommand command, object parameter)
		{
			command.Enabled = true;
			command.Visible = true;
			return target.UpdateCommand(command, parameter);
		}

		public CommandStatus InvokeCommand(ICommand command, object parameter)
		{
			return target.InvokeCommand(command, parameter);
		}

		/// <summary>
		/// NotSupported when no command has the name in the group.
		/// </summary>
		public CommandStatus InvokeCommand(string commandName, string commandGroup, object parameter)
		{
			ICommand command = FindCommand(commandName, commandGroup);
			return command != null ? InvokeCommand(command, parameter) : CommandStatus.NotSupported;
		}

		public void AddCommandsFilter(ICommandTarget filter)
		{
			target.AddCommandsFilter(filter);
		}

		public void RemoveCommandsFilter(ICommandTarget filter)
		{
			target.RemoveCommandsFilter(filter);
		}
	}
}
