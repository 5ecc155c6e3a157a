/*
 * Keeps every window, tool or document, as a TabPage of one TabControl. A window counts as visible
 * exactly while its page is in that control. Each page's Tag points back to its window, which is
 * how ActiveWindow and GetWindowFromControl map pages to windows. Tool windows create their
 * content on first show. A document window shows its active view's control, and tab selection
 * switches that view's UI context on and off through UIContextsService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell.Docking;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The windows of the main form: tool windows registered by id and document windows, each a
	/// tab of the form's window area.
	/// </summary>
	public class WindowService : IWindowService
	{
		private readonly TabControl tabs;
		private readonly IWin32Window owner;
		private readonly Dictionary<Guid, ToolWindow> toolWindows = new Dictionary<Guid, ToolWindow>();

		public WindowService(TabControl tabs, IWin32Window owner)
		{
			this.tabs = tabs;
			this.owner = owner;
			// Selecting fires before the change, while SelectedTab is still the old tab, so the
			// old view's context is switched off. Selected then switches the new tab's context on.
			tabs.Selecting += (s, e) => SetViewContext(tabs.SelectedTab, false);
			tabs.Selected += (s, e) => SetViewContext(e.TabPage, true);
		}

		/// <summary>
		/// The UI context of the active document view is active while its window is selected.
		/// </summary>
		private static void SetViewContext(TabPage page, bool active)
		{
			var window = page != null ? page.Tag as DocumentWindow : null;
			var contexts = ServiceManager.UIContexts as UIContextsService;
			// Nothing happens for tool-window pages, for views without a UI context, or when the
			// registered contexts service is not a UIContextsService.
			if (window != null && window.ActiveView != null && !string.IsNullOrEmpty(window.ActiveView.UIContext) && contexts != null)
				contexts.SetContextActive(window.ActiveView.UIContext, active);
		}

		internal TabControl Tabs
		{
			get { return tabs; }
		}

		public IWin32Window DialogOwner
		{
			get { return owner; }
		}

		/// <summary>
		/// Makes a tool window whose content is created when it is first shown.
		/// </summary>
		public IToolWindow RegisterToolWindow(Guid id, string caption, Func<Control> createContent)
		{
			var window = new ToolWindow(this, id, caption, createContent);
			// Registering an id again replaces the dictionary entry. The earlier window's page
			// stays in the tabs if it was shown.
			toolWindows[id] = window;
			return window;
		}

		public IToolWindow FindToolWindow(Guid id)
		{
			ToolWindow window;
			toolWindows.TryGetValue(id, out window);
			return window;
		}

		internal IEnumerable<ToolWindow> ToolWindows
		{
			get { return toolWindows.Values; }
		}

		public IWindow ActiveWindow
		{
			// This is null when no tab is selected or the selected page's Tag is not an IWindow.
			get { return tabs.SelectedTab != null ? tabs.SelectedTab.Tag as IWindow : null; }
			set
			{
				if (value != null)
					value.Activate();
			}
		}

		public IDocumentWindow CreateDocumentWindow(IDocument document)
		{
			var window = new DocumentWindow(this, document);
			// The document's Window is set before Activate, so code that runs during activation
			// already finds it.
			document.Window = window;
			window.Activate();
			return window;
		}

		public IWindow GetWindowFromControl(Control control)
		{
			// The loop walks up the parent chain to the first TabPage that sits directly in this
			// tab control. Pages nested inside window content are passed over.
			for (Control c = control; c != null; c = c.Parent) {
				var page = c as TabPage;
				if (page != null && page.Parent == tabs)
					return page.Tag as IWindow;
			}
			return null;
		}
	}

	/// <summary>
	/// A window shown as a tab of the main form's window area.
	/// </summary>
	public abstract class TabWindow : IWindow
	{
		protected readonly WindowService service;
		protected readonly TabPage page;

		protected TabWindow(WindowService service, string caption)
		{
			this.service = service;
			// The Tag back-reference is what ActiveWindow and GetWindowFromControl read.
			page = new TabPage(caption) { Tag = this };
		}

		public string Caption
		{
			get { return page.Text; }
		}

		public bool Visible
		{
			get { return page.Parent == service.Tabs; }
		}

		protected abstract Control Content { get; }

		public void ShowNoActivate()
		{
			if (!Visible) {
				Control content = Content;
				// The Parent check keeps content that is already on the page from being added
				// again. The content is placed before the page joins the tabs.
				if (content != null && content.Parent != page) {
					content.Dock = DockStyle.Fill;
					page.Controls.Add(content);
				}
				service.Tabs.TabPages.Add(page);
			}
		}

		public void Show()
		{
			ShowNoActivate();
			service.Tabs.SelectedTab = page;
		}

		public virtual void Activate()
		{
			Show();
			// The first control is the content added in ShowNoActivate, so it receives focus.
			if (page.Controls.Count > 0)
				page.Controls[0].Focus();
		}

		public void Hide()
		{
			// Mono's tab control can keep the index of a removed page selected and fail on it, so
			// nothing is selected while the page goes.
			TabPage selected = service.Tabs.SelectedTab;
			service.Tabs.SelectedIndex = -1;
			service.Tabs.TabPages.Remove(page);
			// The previously selected tab is restored. If the removed page was the selected one,
			// selection falls back to the first remaining tab.
			if (selected != null && selected != page)
				service.Tabs.SelectedTab = selected;
			else if (service.Tabs.TabCount > 0)
				service.Tabs.SelectedIndex = 0;
		}
	}

	public class ToolWindow : TabWindow, IStudioToolWindow
	{
		private readonly Func<Control> createContent;
		private Control content;

		public ToolWindow(WindowService service, Guid id, string caption, Func<Control> createContent)
			: base(service, caption)
		{
			Id = id;
			this.createContent = createContent;
			Tabbed = true;
		}

		public Guid Id { get; private set; }
		public bool AutoHides { get { return false; } }
		public bool Tabbed { get; set; }

		public Control HostedControl
		{
			get { return content; }
		}

		protected override Control Content
		{
			get
			{
				// createContent runs once. If it returns null, it runs again at the next show and
				// no content is added.
				if (content == null)
					content = createContent();
				return content;
			}
		}

		public WindowVisibility Visibility
		{
			get { return Visible ? WindowVisibility.Full : WindowVisibility.Hidden; }
			set
			{
				// Any value other than Hidden shows the window without activating it.
				if (value == WindowVisibility.Hidden)
					Hide();
				else
					ShowNoActivate();
			}
		}
	}

	/// <summary>
	/// The window of a document: it shows the document's active view, and closing it closes the
	/// document.
	/// </summary>
	public class DocumentWindow : TabWindow, IDocumentWindow, IDisposable
	{
		private IDocumentView activeView;

		public DocumentWindow(WindowService service, IDocument document)
			: base(service, document.Name)
		{
			Document = document;
			// The view named by InitialView is preferred, then the first view. With no views,
			// activeView is null and the page stays empty.
			activeView = document.Views.Cast<IDocumentView>().FirstOrDefault(v => v.Name == document.InitialView)
				?? document.Views.Cast<IDocumentView>().FirstOrDefault();
		}

		public IDocument Document { get; private set; }
		public string HelpContext { get; set; }

		public IDocumentView ActiveView
		{
			get { return activeView; }
		}

		protected override Control Content
		{
			get { return activeView != null ? activeView.Control as Control : null; }
		}

		public void OpenView(IDocumentView view)
		{
			if (view == activeView)
				return;
			// The document is told about the new view before the old control leaves the page.
			Document.OnActiveViewChanged(view);
			page.Controls.Clear();
			activeView = view;
			// While the window is hidden, the new view's control is added by ShowNoActivate at the
			// next show.
			if (Visible)
				page.Controls.Add(Content);
		}

		public override void Activate()
		{
			base.Activate();
			Document.OnActivate();
		}

		public void OnDocumentStateChanged()
		{
			// A modified document gets " *" after its name; for example, "a.txt" becomes "a.txt
			// *".
			page.Text = Document.Name + (Document.Modified ? " *" : string.Empty);
		}

		public void Dispose()
		{
			// The page is removed from the tabs before it is disposed. Disposing the page also
			// disposes the view control on it.
			Hide();
			page.Dispose();
		}
	}
}
