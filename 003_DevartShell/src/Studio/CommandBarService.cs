/*
 * Records bars and controls as plain data and turns them into WinForms tool strip items only when
 * Build runs, so commands must exist by then. Build makes one top menu per main-menu bar and one
 * ToolStrip per top-level toolbar, recursing through child bars and popups via BuildItems,
 * BuildMenu and BuildControl. Each command item built is kept in items and each toolbar in
 * toolbars. UpdateItems walks those lists to refresh enabled, visible and text state from the
 * command service, after Build and each time a menu drops down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// Keeps the command bars and the controls placed in them, and builds them into the main
	/// form's menu bar and toolbars. A control names its bar and a popup by name, so the order in
	/// which bars and controls are added does not matter; a control whose command or bar does not
	/// exist is not shown.
	/// </summary>
	public class CommandBarService : ICommandBarService
	{
		private class Bar
		{
			public CommandBarType Type;
			public string Name, Caption, ParentName, CommandName, CommandGroup;
			public int Position;
			public bool Visible;
		}

		private class BarControl
		{
			public CommandBarControlType Type;
			public string CommandName, CommandGroup, BarName, PopupName;
			public int Position, Width;
			public CommandBarItemFlags Flags;
		}

		private readonly Dictionary<string, Bar> bars = new Dictionary<string, Bar>();
		private readonly List<BarControl> controls = new List<BarControl>();
		private readonly List<KeyValuePair<ToolStripItem, ICommand>> items = new List<KeyValuePair<ToolStripItem, ICommand>>();
		private readonly List<KeyValuePair<ToolStrip, string>> toolbars = new List<KeyValuePair<ToolStrip, string>>();

		public void AddCommandBar(CommandBarType type, string name, string caption, string parentName, int position, bool visible, string commandName, string commandGroup, Guid uiContext)
		{
			// Bars are keyed by name, so adding a bar under an existing name replaces it.
			bars[name] = new Bar {
				Type = type, Name = name, Caption = caption, ParentName = parentName, Position = position,
				Visible = visible, CommandName = commandName, CommandGroup = commandGroup
			};
		}

		public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position)
		{
			AddBarControl(type, commandName, commandGroup, barName, position, null, CommandBarItemFlags.None);
		}

		public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, string popupName)
		{
			AddBarControl(type, commandName, commandGroup, barName, position, popupName, CommandBarItemFlags.None);
		}

		public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, CommandBarItemFlags flags)
		{
			AddBarControl(type, commandName, commandGroup, barName, position, null, flags);
		}

		public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, string popupName, CommandBarItemFlags flags)
		{
			controls.Add(new BarControl {
				Type = type, CommandName = commandName, CommandGroup = commandGroup, BarName = barName,
				Position = position, PopupName = string.IsNullOrEmpty(popupName) ? null : popupName, Flags = flags
			});
		}

		public void AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string barName, int position, int width, bool editable)
		{
			controls.Add(new BarControl {
				Type = type, CommandName = commandName, CommandGroup = commandGroup, BarName = barName, Position = position, Width = width
			});
		}

		private static bool IsToolbar(CommandBarType type)
		{
			switch (type) {
				case CommandBarType.Toolbar:
				case CommandBarType.MenuBar:
				case CommandBarType.Docked:
				case CommandBarType.Floating:
				case CommandBarType.COMMANDBAR:
				case CommandBarType.ToolBarRouter:
				case CommandBarType.MenuContextToolbar:
					return true;
			}
			return false;
		}

		#region Building

		/// <summary>
		/// Fills the menu bar from the main menus and the toolbar panel from the toolbars.
		/// </summary>
		public void Build(MenuStrip menuStrip, ToolStripPanel toolbarPanel)
		{
			foreach (Bar main in bars.Values.Where(b => b.Type == CommandBarType.MainMenu).OrderBy(b => b.Position))
				menuStrip.Items.AddRange(BuildItems(main, false).ToArray());
			// A toolbar whose parent name is empty or names no known bar is top level. The empty
			// check comes first because ContainsKey throws on null. A toolbar that ends up with no
			// items gets no strip.
			foreach (Bar bar in bars.Values.Where(b => IsToolbar(b.Type) && (string.IsNullOrEmpty(b.ParentName) || !bars.ContainsKey(b.ParentName))).OrderBy(b => b.Position)) {
				List<ToolStripItem> barItems = BuildItems(bar, true);
				if (barItems.Count == 0)
					continue;
				var toolStrip = new ToolStrip { Name = bar.Name, Text = bar.Caption };
				toolStrip.Items.AddRange(barItems.ToArray());
				toolbarPanel.Join(toolStrip);
				toolbars.Add(new KeyValuePair<ToolStrip, string>(toolStrip, bar.Name));
			}
			UpdateItems();
		}

		/// <summary>
		/// The items of a bar by position: its child menus and its controls.
		/// </summary>
		private List<ToolStripItem> BuildItems(Bar bar, bool toolbar)
		{
			var entries = new List<KeyValuePair<int, ToolStripItem>>();
			if (!toolbar) {
				// Only menus take child bars, and only child bars that are not toolbar types
				// become submenus. Names are compared case-sensitively.
				foreach (Bar child in bars.Values.Where(b => b.ParentName == bar.Name && !IsToolbar(b.Type))) {
					ToolStripMenuItem menu = BuildMenu(child);
					if (menu != null)
						entries.Add(new KeyValuePair<int, ToolStripItem>(child.Position, menu));
				}
			}
			foreach (BarControl control in controls.Where(c => c.BarName == bar.Name)) {
				ToolStripItem item = BuildControl(control, toolbar);
				if (item == null)
					continue;
				// The separator gets the same position as its item and is added first, and OrderBy
				// is stable, so it stays just before that item. For example, B at 1 and A at 2
				// with BeginGroup give B, separator, A.
				if ((control.Flags & CommandBarItemFlags.BeginGroup) != 0)
					entries.Add(new KeyValuePair<int, ToolStripItem>(control.Position, new ToolStripSeparator()));
				entries.Add(new KeyValuePair<int, ToolStripItem>(control.Position, item));
			}
			return entries.OrderBy(e => e.Key).Select(e => e.Value).ToList();
		}

		private ToolStripMenuItem BuildMenu(Bar bar)
		{
			List<ToolStripItem> children = BuildItems(bar, false);
			// A menu whose items are all missing or are only separators is dropped, so a menu with
			// no existing commands does not appear at all.
			if (children.Count == 0 || children.All(c => c is ToolStripSeparator))
				return null;
			var menu = new ToolStripMenuItem(bar.Caption) { Name = bar.Name };
			menu.DropDownItems.AddRange(children.ToArray());
			// Opening any submenu refreshes every recorded item, not just this menu's items.
			menu.DropDownOpening += (s, e) => UpdateItems();
			return menu;
		}

		private ToolStripItem BuildControl(BarControl control, bool toolbar)
		{
			// Separators are returned before they reach items, so UpdateItems never touches them.
			if (control.Type == CommandBarControlType.Separator)
				return new ToolStripSeparator();
			ICommand command = ServiceManager.Commands.FindCommand(control.CommandName, control.CommandGroup);
			if (command == null)
				return null;
			ToolStripItem item;
			switch (control.Type) {
				case CommandBarControlType.ComboBox:
				case CommandBarControlType.DropDownList:
				case CommandBarControlType.ConnectionComboBox:
					// Combo box types are built only on toolbars and skipped in menus. A width of
					// zero or less falls back to 100.
					if (!toolbar)
						return null;
					item = new ToolStripComboBox { Width = control.Width > 0 ? control.Width : 100, ToolTipText = command.Text };
					break;
				default:
					Bar popup;
					// With a known popup bar, the control becomes a split button on a toolbar or a
					// submenu item in a menu, filled from the popup's own items. Otherwise a
					// toolbar button shows the image alone when the command has one.
					if (control.PopupName != null && bars.TryGetValue(control.PopupName, out popup)) {
						List<ToolStripItem> popupItems = BuildItems(popup, false);
						var dropDown = toolbar ? (ToolStripDropDownItem)new ToolStripSplitButton(command.Text, command.Image) : new ToolStripMenuItem(command.Text, command.Image);
						dropDown.DropDownItems.AddRange(popupItems.ToArray());
						item = dropDown;
					}
					else if (toolbar)
						item = new ToolStripButton(command.Text, command.Image) { DisplayStyle = command.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text };
					else
						item = new ToolStripMenuItem(command.Text, command.Image);
					item.Click += (s, e) => ServiceManager.Commands.InvokeCommand(command, null);
					break;
			}
			// Combo boxes also reach this point, so UpdateItems refreshes them like buttons,
			// though they get no Click handler.
			item.Name = control.CommandGroup + "." + control.CommandName;
			items.Add(new KeyValuePair<ToolStripItem, ICommand>(item, command));
			return item;
		}

		/// <summary>
		/// Asks the command target for each command's state and shows it: a command runs only
		/// when a handler has updated it and left it enabled.
		/// </summary>
		public void UpdateItems()
		{
			foreach (KeyValuePair<ToolStripItem, ICommand> entry in items) {
				ICommand command = entry.Value;
				CommandStatus status = ServiceManager.Commands.UpdateCommand(command, null);
				// An item is enabled only when the update reports Succeeded and the command is
				// still enabled afterwards; any other status disables it even when Enabled is
				// true.
				entry.Key.Enabled = status == CommandStatus.Succeeded && command.Enabled;
				entry.Key.Available = command.Visible;
				entry.Key.Text = command.Text;
			}
			// Toolbar visibility is updated only when the UI contexts service is the concrete
			// UIContextsService, and a strip is also hidden when it has no items.
			var contexts = ServiceManager.UIContexts as UIContextsService;
			if (contexts != null) {
				foreach (KeyValuePair<ToolStrip, string> toolbar in toolbars)
					toolbar.Key.Visible = contexts.IsCommandBarVisible(toolbar.Value) && toolbar.Key.Items.Count > 0;
			}
		}

		#endregion
	}
}
