using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell.Docking;

namespace Devart.Shell
{
	public enum CommandBehaviour
	{
		None,
		Standard
	}

	[Flags]
	public enum CommandBarItemFlags
	{
		None = 0,
		BeginGroup = 1
	}

	/// <summary>
	/// What a command bar is: the main menu bar, a menu in another bar, a popup shown by a
	/// control or as a context menu, or a toolbar.
	/// </summary>
	public enum CommandBarType
	{
		MainMenu,
		MenuBar,
		Menu,
		MenuEmbedded,
		DocumentPopup,
		Mdi,
		Popup,
		MenuPopup,
		Context,
		ContextMenu,
		Toolbar,
		Docked,
		Floating,
		COMMANDBAR,
		ToolBarRouter,
		MenuContextToolbar
	}

	public interface ICommandBarService
	{
		void AddCommandBar(CommandBarType type, string name, string caption, string parentName, int position, bool visible, string commandName, string commandGroup, Guid uiContext);
		void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position);
		void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, string popupName);
		void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, CommandBarItemFlags flags);
		void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, string popupName, CommandBarItemFlags flags);
		void AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, int width, bool editable);
	}

	/// <summary>
	/// The features the program is started with; a feature turns on the commands and windows
	/// that need it.
	/// </summary>
	public interface IFeaturesContainer
	{
		void AddFeature(string feature);
	}

	public interface IFeatureService
	{
		bool IsAvailable(string feature);
	}

	public interface IModuleService
	{
		bool IsModuleRegistered(Guid moduleId);
	}

	/// <summary>
	/// Shows that the program is busy from Start to the matching Stop.
	/// </summary>
	public interface IWaitService
	{
		void Start();
		void Stop();
	}

	public interface IUIContextsService
	{
		void RegisterUIContext(string name, Guid id);
		void SetCommandBarAutoVisibility(string commandBarName, string uiContextName);
		void SetToolWindowAutoVisibility(Guid toolWindowId, string uiContextName);
	}

	/// <summary>
	/// An event that subscribers hear with its payload.
	/// </summary>
	public class ShellEvent<TPayload>
	{
		private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

		public void Subscribe(Action<TPayload> action)
		{
			lock (subscribers)
				subscribers.Add(action);
		}

		public void Unsubscribe(Action<TPayload> action)
		{
			lock (subscribers)
				subscribers.Remove(action);
		}

		public void Publish(TPayload payload)
		{
			Action<TPayload>[] current;
			lock (subscribers)
				current = subscribers.ToArray();
			foreach (Action<TPayload> action in current)
				action(payload);
		}
	}

	public interface IEventService
	{
		TEvent GetEvent<TEvent>() where TEvent : new();
	}

	public enum WindowVisibility
	{
		Hidden,
		Full
	}

	public interface IToolWindow : IWindow
	{
		Guid Id { get; }
		bool Visible { get; }
		bool AutoHides { get; }
		bool Tabbed { get; set; }
		System.Windows.Forms.Control HostedControl { get; }
		void Show();
		void ShowNoActivate();
	}

	public interface IStudioToolWindow : IToolWindow
	{
		WindowVisibility Visibility { get; set; }
	}

	public enum SkinColors
	{
		Purple,
		Orange,
		Magenta,
		Green
	}

	public interface IVisualStyleService
	{
		event EventHandler StyleChanged;
		Color GetColor(SkinColors color);
	}

	/// <summary>
	/// The files opened last, most recent first; opening one goes through the shell.
	/// </summary>
	public interface IRecentFileProvider
	{
		event EventHandler ListChanged;
		IEnumerable<string> RecentFiles { get; }
		bool OpenRecentFile(string path, string view);
	}

	/// <summary>
	/// Usage analytics; the program asks for it once it is idle.
	/// </summary>
	public interface IAnalyticsService
	{
	}
}
