namespace Devart.Shell.Utils
{
	using System;
	using System.Collections.Generic;

	using Interfaces;
	using System.Globalization;

	/// <summary>
	/// Базовый класс провайдеров всплывающих меню для контекстных меню иерархий.
	/// </summary>
	public class PopupProvider : CommandTargetHelper, IPopupProvider
	{
		/// <summary>
		/// Maps a parent key to the commands shown under it. The key is the parent ICommand, or
		/// string.Empty for commands placed directly in the hierarchy context menu.
		/// </summary>
		private Dictionary<object, List<CommandInfo>> objectCommands;
		private string commandPrefix;
		private bool initialized;

		/// <summary>
		/// Класс PopupProvider.
		/// </summary>
		/// <param name="objectType">Тип данных.</param>
		/// <param name="commandGroup">Группа команд.</param>
		/// <param name="commandPrefix">Префикс команды.</param>
		public PopupProvider(Type objectType, string commandGroup, string commandPrefix)
		{
			// Capacity 1 is only an initial size; the dictionary grows as parent keys are
			// registered.
			this.objectCommands = new Dictionary<object, List<CommandInfo>>(1);
			this.CommandGroup = commandGroup;
			this.CommandPrefix = commandPrefix;
		}


		/// <summary>
		/// Имя группы команд.
		/// </summary>
		protected string CommandGroup { get; private set; }

		/// <summary>
		/// Префикс имен команд.
		/// </summary>
		protected string CommandPrefix { get; private set; }


		/// <summary>
		/// Метод инициализации провайдера.
		/// </summary>
		/// <param name="commandGroup">Имя группы команд.</param>
		/// <param name="commandPrefix">Префика имен команд.</param>
		protected virtual void Initialize(string commandGroup, string commandPrefix)
		{
			this.CommandGroup = commandGroup;
			this.CommandPrefix = commandPrefix;
		}

		/// <summary>
		/// Метод регистрации команды в контекстном меню иерархии.
		/// </summary>
		/// <param name="commandName">Имя команды.</param>
		/// <param name="commandGroup">Имя группы команд.</param>
		/// <param name="parentCommandName">Имя родительской команды. Если имя не указано, то команда будет отображена непосредственно в контекстном меню иерархии.</param>
		/// <param name="parentCommandGroup">Имя группы команд родительской команды.</param>
		/// <param name="position">Позиция команды в меню иерархии.</param>
		/// <param name="controlType">Тип элемента управления.</param>
		protected void RegisterCommandInfo(string commandName, string commandGroup, string parentCommandName, string parentCommandGroup, int position, CommandBarControlType controlType)
		{
			RegisterCommandInfo(commandName, commandGroup, parentCommandName, parentCommandGroup, position, controlType, false);
		}

		/// <summary>
		/// Метод регистрации команды в контекстном меню иерархии.
		/// </summary>
		/// <param name="commandName">Имя команды.</param>
		/// <param name="commandGroup">Имя группы команд.</param>
		/// <param name="parentCommandName">Имя родительской команды. Если имя не указано, то команда будет отображена непосредственно в контекстном меню иерархии.</param>
		/// <param name="parentCommandGroup">Имя группы команд родительской команды.</param>
		/// <param name="position">Позиция команды в меню иерархии.</param>
		/// <param name="controlType">Тип элемента управления.</param>
		protected void RegisterCommandInfo(string commandName, string commandGroup, string parentCommandName, string parentCommandGroup, int position, CommandBarControlType controlType, bool complexRegistration)
		{
			// string.Empty stands for the top level of the menu, so it must match the key that
			// GetPopupCommands uses when no command is given.
			object parentCommand = string.Empty;
			if (parentCommandName != null)
			{
				parentCommand = ServiceManager.Commands.FindCommand(parentCommandName, parentCommandGroup);
				// The registration fails at once if the parent is not found, rather than placing
				// the command somewhere else.
				if (parentCommand == null)
				{
					throw new MessageException(String.Format(CultureInfo.InvariantCulture, "Cannot find command '{0}' in the group '{1}'", parentCommandName, parentCommandGroup));
				}
			}


			ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
			if (command == null)
			{
				throw new MessageException(String.Format(CultureInfo.InvariantCulture, "Cannot find command '{0}' in the group '{1}'", commandName, commandGroup));
			}
			CommandInfo info = new CommandInfo(command, position, controlType);
			RegisterCommand(info, parentCommand);
			// With complexRegistration, a command under a real parent is also added to the top
			// level, so it appears in both menus. With no parent it is registered only once.
			if (complexRegistration && parentCommand is ICommand)
			{
				RegisterCommand(info, string.Empty);
			}
		}

		/// <summary>
		/// Метод регистрации команды в контекстном меню иерархии.
		/// </summary>
		/// <param name="commandName">Имя команды.</param>
		/// <param name="commandGroup">Имя группы команд.</param>
		/// <param name="position">Позиция команды в меню иерархии.</param>
		/// <param name="controlType">Тип элемента управления.</param>
		protected void RegisterCommandInfo(string commandName, string commandGroup, int position, CommandBarControlType controlType)
		{
			RegisterCommandInfo(commandName, commandGroup, null, null, position, controlType);
		}

		/// <summary>
		/// Метод, вызываемый при определении доступности команды в меню иерархии.
		/// </summary>
		/// <param name="info">Генерируемая команда.</param>
		/// <param name="objectItem">Объект, выделенный в панели.</param>
		/// <param name="command">Команда, чье меню запрашивается.</param>
		/// <returns><b>true</b>, если команда доступна и должна быть отображена в панели, иначе - <b>false</b>.</returns>
		protected virtual bool IsCommandInfoValid(CommandInfo info, object objectItem, ICommand command)
		{
			return true;
		}


		/// <summary>
		/// Внутренний метод инициализации.
		/// </summary>
		private void Initialize()
		{
			// The flag is set before the virtual Initialize runs, so a command call made during
			// initialization does not start initialization again. The flag is never reset, so
			// registrations happen once per provider.
			if (!initialized)
			{
				this.initialized = true;

				// The virtual overload performs the real registration; overrides can register
				// commands here because the flag is already set.
				Initialize(CommandGroup, CommandPrefix);
			}
		}

		/// <summary>
		/// Метод регистрации.
		/// </summary>
		/// <param name="commandInfo">Информация о команде.</param>
		/// <param name="parentCommand">Родительская команда.</param>
		private void RegisterCommand(CommandInfo commandInfo, object parentCommand)
		{
			List<CommandInfo> infos = null;
			// Commands under one parent keep their registration order; nothing here sorts them by
			// position or removes duplicates.
			if (objectCommands.ContainsKey(parentCommand))
			{
				infos = objectCommands[parentCommand];
			}

			if (infos == null)
				infos = new List<CommandInfo>();
			infos.Add(commandInfo);
			objectCommands[parentCommand] = infos;
		}

		/// <summary>
		/// Виртуальный метод, определяющий список позиций и команд в меню иерархии.
		/// </summary>
		/// <param name="item">Объект панели.</param>
		/// <param name="command">Команда.</param>
		public virtual IList<CommandInfo> GetPopupCommands(object item, ICommand command)
		{
			// Registration is lazy, so the first menu request or command call triggers it.
			Initialize();

			object parentCommand = string.Empty;
			if (command != null)
			{
				parentCommand = command;
			}

			// Returns null, not an empty list, when nothing is registered under the parent.
			// Callers must handle null.
			List<CommandInfo> infos = null;
			List<CommandInfo> sourceInfos = null;
			if (objectCommands.ContainsKey(parentCommand))
			{
				sourceInfos = objectCommands[parentCommand];
			}

			if (sourceInfos != null)
			{
				// A filtered copy is returned, so callers cannot change the registered list.
				infos = new List<CommandInfo>(sourceInfos.Count);
				foreach (CommandInfo info in sourceInfos)
				{
					if (IsCommandInfoValid(info, item, command))
						infos.Add(info);
				}
			}

			return infos;
		}

		/// <summary>
		/// Update command.
		/// </summary>
		/// <param name="commandName">Command name.</param>
		/// <param name="commandGroup">Command group.</param>
		/// <param name="instance">Instance.</param>
		/// <returns>Update status.</returns>
		public CommandStatus UpdateCommand(string commandName, string commandGroup, object instance)
		{
			// NotSupported is returned when the command name and group do not resolve.
			CommandStatus status = CommandStatus.NotSupported;
			ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
			if (command != null)
			{
				status = UpdateCommand(command, instance);
			}

			return status;
		}

		public CommandStatus InvokeCommand(string commandName, string commandGroup, object instance)
		{
			CommandStatus status = CommandStatus.NotSupported;
			ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
			if (command != null)
			{
				status = InvokeCommand(command, instance);
			}

			return status;
		}

		/// <summary>
		/// Update command status.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <param name="instance">Instance.</param>
		/// <returns>Status.</returns>
		override public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			// Initialization must run before the base lookup so that the handlers registered in
			// Initialize exist.
			Initialize();
			return base.UpdateCommand(command, instance);
		}

		/// <summary>
		/// Invokes the specific command.
		/// </summary>
		/// <param name="command">Command name.</param>
		/// <param name="instance">Instance.</param>
		/// <returns>Status.</returns>
		public override CommandStatus InvokeCommand(ICommand command, object instance)
		{
			Initialize();
			return base.InvokeCommand(command, instance);
		}
	}
}
