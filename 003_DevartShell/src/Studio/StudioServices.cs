using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The features the program was started with.
	/// </summary>
	public class FeatureService : IFeaturesContainer, IFeatureService
	{
		private readonly HashSet<string> features = new HashSet<string>(StringComparer.Ordinal);

		public void AddFeature(string feature)
		{
			features.Add(feature);
		}

		public bool IsAvailable(string feature)
		{
			return feature != null && features.Contains(feature);
		}
	}

	/// <summary>
	/// The modules loaded into the program, by id.
	/// </summary>
	public class ModuleService : IModuleService
	{
		private readonly HashSet<Guid> modules = new HashSet<Guid>();

		public void RegisterModule(Guid moduleId)
		{
			modules.Add(moduleId);
		}

		public bool IsModuleRegistered(Guid moduleId)
		{
			return modules.Contains(moduleId);
		}
	}

	/// <summary>
	/// Shows the wait cursor from the first Start to the matching last Stop.
	/// </summary>
	public class WaitService : IWaitService
	{
		private int count;

		public void Start()
		{
			if (count++ == 0)
				Application.UseWaitCursor = true;
		}

		public void Stop()
		{
			if (count > 0 && --count == 0)
				Application.UseWaitCursor = false;
		}
	}

	public class EventService : IEventService
	{
		private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

		public TEvent GetEvent<TEvent>() where TEvent : new()
		{
			lock (events) {
				object shellEvent;
				if (!events.TryGetValue(typeof(TEvent), out shellEvent))
					events.Add(typeof(TEvent), shellEvent = new TEvent());
				return (TEvent)shellEvent;
			}
		}
	}

	public class GlobalsService : IGlobalsService
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public object this[string name]
		{
			get
			{
				object value;
				values.TryGetValue(name, out value);
				return value;
			}
			set { values[name] = value; }
		}
	}

	/// <summary>
	/// UI contexts by name; a command bar bound to a context shows only while the context is
	/// active.
	/// </summary>
	public class UIContextsService : IUIContextsService
	{
		private readonly Dictionary<string, Guid> contexts = new Dictionary<string, Guid>();
		private readonly HashSet<string> active = new HashSet<string>();
		private readonly Dictionary<string, string> barContexts = new Dictionary<string, string>();
		private readonly Dictionary<Guid, string> toolWindowContexts = new Dictionary<Guid, string>();

		public void RegisterUIContext(string name, Guid id)
		{
			contexts[name] = id;
		}

		public void SetCommandBarAutoVisibility(string commandBarName, string uiContextName)
		{
			barContexts[commandBarName] = uiContextName;
		}

		public void SetToolWindowAutoVisibility(Guid toolWindowId, string uiContextName)
		{
			toolWindowContexts[toolWindowId] = uiContextName;
		}

		/// <summary>
		/// Shows or hides the tool windows bound to the context; the command bars bound to it
		/// follow when the menus and toolbars are next updated.
		/// </summary>
		public void SetContextActive(string name, bool value)
		{
			if (value ? active.Add(name) : active.Remove(name)) {
				foreach (KeyValuePair<Guid, string> binding in toolWindowContexts) {
					var window = binding.Value == name && ServiceManager.Windows != null ? ServiceManager.Windows.FindToolWindow(binding.Key) as ToolWindow : null;
					if (window != null)
						window.Visibility = value ? WindowVisibility.Full : WindowVisibility.Hidden;
				}
			}
		}

		public bool IsCommandBarVisible(string commandBarName)
		{
			string context;
			return !barContexts.TryGetValue(commandBarName, out context) || active.Contains(context);
		}
	}
}
