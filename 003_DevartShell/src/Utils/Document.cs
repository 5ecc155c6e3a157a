/*
 * Provides a base document that owns a collection of views, tracks its name, file name, read-only
 * and modified state, and passes state changes on to its window. Each view added to the collection
 * gets its control's Changed event hooked, either at once or when the control is created. Each
 * change then re-runs SetModified, which notifies the window and, when modified, the document
 * service. Setters that alter visible state call the window's OnDocumentStateChanged unless
 * LockWindowUpdate is set. Helper methods write view layout and per-view data to a Views XML
 * element and read them back, while Load, the format-aware Save and GetFormatList throw
 * NotSupportedException here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Interfaces;
using System.Threading;
using Devart.Shell.Utils;
using Devart.Shell.Controls;
using System.IO;
using System.Globalization;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Дефолтовая реализация IDocument 
	/// </summary>
	public class Document : IDocument
	{
		/// <summary>
		/// Starts with ImageId -1 and IsNew true. The ViewAdded subscription has to be made before
		/// any RegisterView call, or the first views registered would never get their Changed
		/// wiring.
		/// </summary>
		public Document(IHierarchy hierarchy, INode item, string initialView)
		{
			ImageId = -1;
			this.hierarchy = hierarchy;
			this.item = item;
			this.initialView = initialView;
            IsNew = true;
			views.ViewAdded += new EventHandler<DocumentViewEventArgs>(views_viewAdded);
		}

		/// <summary>
		/// Chains to the main constructor with an empty initial view, then registers the given
		/// views in order, so each one passes through views_viewAdded.
		/// </summary>
		public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews)
			: this(hierarchy, item, String.Empty)
		{
			for (int i = 0; i < documentViews.Length; i++)
			{
				RegisterView(documentViews[i]);
			}
		}
		/// <summary>
		/// For each view, detaches this document and both handlers. The control itself is disposed
		/// only when it is not a WinForms Control, or when it is one whose handle was never created
		/// and which is not yet disposed; a control with a created handle is not disposed here. The
		/// window is disposed next, and the collection is cleared last, after all handlers are
		/// removed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				int count = views.Count;
				for (int i = 0; i < count; i++)
				{
					DocumentView docView = views[i] as DocumentView;
					if (docView.Control != null)
					{
						docView.Control.Document = null;
						docView.Control.Changed -= new EventHandler(documentViewControl_Changed);
						Control control = docView.Control as Control;
						if (control == null || !control.IsHandleCreated && !control.IsDisposed)
						{
							docView.Control.Dispose();
						}
					}
					docView.ControlCreated -= new EventHandler(documentView_ControlCreated);
				}
				views.ViewAdded -= new EventHandler<DocumentViewEventArgs>(views_viewAdded);
				if (window != null)
				{
					((IDisposable)window).Dispose();
					window = null;
				}
				views.Clear();
			}
		}

		/// <summary>
		/// Element and attribute names of the Views XML block, shared by
		/// SerializeDocumentViewsToXml and DeserializeDocumentViewsFromXml; renaming one stops data
		/// saved under the old name from being read back.
		/// </summary>
		protected const string viewsTag = "Views";
		protected const string viewTag = "View";
		protected const string nameAttribute = "Name";
		protected const string viewDataTag = "Data";
		protected const string activeAttribute = "Active";
		protected const string visibleAttribute = "Visible";
		protected const string showAdditionalViewsAttribute = "ShowAdditionalViews";
		protected const string isLayoutActiveAttribute = "IsLayoutActiveAttribute";
		protected const string mainViewAttribute = "MainViewAttribute";
		protected const string mainViewScaleAttribute = "MainViewScale";
		protected string name = string.Empty;
		public virtual string Name
		{
			get { return name; }
			set
			{
				// A null value is stored as an empty string, so the getter never returns null; the
				// window is told only on a real change and only while updates are not locked.
				if (name != value)
				{
					if (value == null)
					{
						name = string.Empty;
					}
					else
					{
						name = value;
					}
					if (!lockWindowUpdate)
					{
						if (window != null)
						{
							window.OnDocumentStateChanged();
						}
					}
				}
			}
		}

		string fileName = string.Empty;
		public virtual string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		/// <summary>
		/// During a reload, Reload sets originalMoniker for the length of Load, so this returns the
		/// file name from before the reload rather than anything Load assigns to fileName.
		/// </summary>
		public virtual string Moniker
		{
			get 
			{
				if (!string.IsNullOrEmpty(originalMoniker))
				{
					return originalMoniker;
				}
				return fileName; 
			}
		}

		private Guid categoryId;
		public virtual Guid CategoryId
		{
			get { return categoryId; }
			set
			{
				// CategoryChanged is raised only when the value actually differs.
				if (categoryId != value)
				{
					categoryId = value;
					if (categoryChanged != null)
					{
						categoryChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public virtual int ImageId
		{
			get;
			set;
		}

		bool lockWindowUpdate = false;
		/// <summary>
		/// While true, this stops Name, ReadOnly and SetModified from notifying the window; setting
		/// it back to false sends one catch-up notification covering every change made in between.
		/// </summary>
		protected bool LockWindowUpdate
		{
			get { return lockWindowUpdate; }
			set
			{
				if (lockWindowUpdate != value)
				{
					lockWindowUpdate = value;
					if (!lockWindowUpdate)
					{
						if (window != null)
						{
							window.OnDocumentStateChanged();
						}
					}
				}
			}
		}

		IHierarchy hierarchy;
		public virtual IHierarchy Hierarchy
		{
			get { return hierarchy; }
			set { hierarchy = value; }
		}

		INode item;
		public INode Item
		{
			get { return item; }
			set 
			{
                // Setting an item also moves the document to that item's parent hierarchy when it
                // differs; a null item leaves Hierarchy as it was.
                item = value;
                if (item != null && Hierarchy != item.ParentHierarchy)
                {
                    Hierarchy = item.ParentHierarchy;
                }
			}
		}

        public Guid EditorFactoryId
        {
            get;
            set;
        }

		DocumentViewCollection views = new DocumentViewCollection();
		public IDocumentViewCollection Views
		{
			get { return views; }
		}

		protected string initialView;
		public string InitialView
		{
			get { return initialView; }
		}

		IDocumentWindow window;
		public virtual IDocumentWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		public bool IsNew
		{
			get;
			set;
		}

		private bool readOnly = false;
		public bool ReadOnly
		{
			get
			{
				IProject project = Hierarchy as IProject;
				// The effective state is true if it was set explicitly or if the owning hierarchy
				// is an IProject that is locked; the setter changes only the explicit flag.
				return readOnly || project != null && project.IsLocked;
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					if (!lockWindowUpdate)
					{
						if (window != null)
						{
							window.OnDocumentStateChanged();
						}
					}
				}
			}
		}

		/// <summary>
		/// Была ли изменена хотя бы одна из представлений этого документа
		/// </summary>
		public virtual bool Modified
		{
			get
			{
				// A new document counts as modified only when it belongs to a project. In every
				// other case it is modified only if some view's control reports Modified, and
				// views with no control yet are skipped.
				if (IsNew)
                {
					if (this.Hierarchy is IProject)
						return true;
                }

				foreach (IDocumentView view in Views)
				{
					if (view.Control != null && view.Control.Modified)
						return true;
				}

				return false;
			}
		}

		public virtual bool CanUndo
		{
			// Follows Modified, so undo is offered whenever any view has unsaved changes.
			get { return Modified; }
		}

		public virtual bool CanRedo
		{
			get { return false; }
		}

		public virtual Control OutlineControl
		{
			get { return null; }
		}

		public virtual bool Virtual
		{
			get { return false; }
			set { throw new NotSupportedException(); }
		}

		public virtual object UndoManager
		{
			get { return null; }
		}

		protected bool Disposed
		{
			get { return disposed; }
		}

		private bool disposed = false;

        /// <summary>
        /// Static, so the license check below runs once per process, on the first activation of any
        /// document rather than once for each document.
        /// </summary>
        protected static bool firstActivate = true;

		public virtual void OnClose()
		{
		}
		public virtual void OnClosing(ref SaveOptions saveOptions)
		{
			// A new document with no changes is closed with DontSave; in every other case the
			// caller's choice is kept.
			if (IsNew && !Modified)
				saveOptions = SaveOptions.DontSave;
		}

		public virtual void OnActivate()
		{
            if (firstActivate)
            {
                // The flag is cleared before the feature check, so when the feature is off the
                // check is skipped for good.
                firstActivate = false;
                if (ServiceManager.GetService<IShell>().InitParameters.Features.CheckTrialOnFirstDocumentActivation)
                {
                    ILicenseInfo ls = ServiceManager.Shell.ProductInfo as ILicenseInfo;
                    if (ls != null)
                    {
                        ls.ValidateLicense();
                    }
                }
            }
			// Focuses the active view's control when it is a WinForms Control; a missing window, a
			// missing active view or a control of another type leaves focus as it is.
			Control activeControl = null;
			if (Window != null && Window.ActiveView != null)
			{
				activeControl = Window.ActiveView.Control as Control;
			}

			if (activeControl != null)
			{
				activeControl.Focus();
			}
		}

		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
		}

		public virtual void OnActiveViewChanged(IDocumentView view)
		{
			UpdateWindowHelpContext();
		}

		public virtual void OpenView(IDocumentView view)
		{
			// The view is marked visible even with no window attached; the window is asked to open
			// it only when one exists.
			view.Visible = true;
			if (window != null)
			{
				window.OpenView(view);
			}
		}

		public virtual string MapLogicalView(string viewName)
		{
			return viewName;
		}

		string originalMoniker = null;
		/// <summary>
		/// Loads the moniker into this same instance while keeping its identity, because Name,
		/// fileName and IsNew are restored in finally even if Load throws. Example: a document
		/// named Query1 with file a.sql, reloaded from b.tmp, still has Name Query1 and FileName
		/// a.sql afterwards, and Moniker returns a.sql while Load runs.
		/// </summary>
		public virtual void Reload(string moniker)
		{
			string saveName = Name;
			originalMoniker = this.fileName;
			bool saveIsNew = IsNew;
			try
			{
				this.Load(moniker);
			}
			finally
			{
				this.Name = saveName;
				this.fileName = originalMoniker;
				originalMoniker = null;				
				this.IsNew = saveIsNew;
			}
		}

		/// <summary>
		/// Hook for building a view's control. The deserializer calls it for each view saved as
		/// visible and for the main view of a split layout.
		/// </summary>
		protected virtual void CreateViewControl(IDocumentView view)
		{
		}

		public virtual void Load(string moniker)
		{
			throw new NotSupportedException(ErrorsRes.DocumentLoadNotSupported);
		}

		public virtual void Save()
		{
            // SetModified(false) already notifies the window; a second notification follows when
            // no view control still reports Modified.
            IsNew = false;
			SetModified(false);
			if (!Modified)
			{
				if (Window != null)
				{
					Window.OnDocumentStateChanged();
				}
			}
		}

		protected void SerializeDocumentViewsToXml(XmlWriter writer, bool saveCopy, DocumentViewSaveDataHandler documentViewSaveDataHandler)
		{
			// A Views element is written only when at least one view exists. The split-layout
			// attributes are added only when this document implements ISupportSplittedLayout, and
			// ShowAdditionalViews stores the inverse of IsMainViewProminent.
			if (this.Views.Count > 0)
			{
				writer.WriteStartElement(viewsTag);
                ISupportSplittedLayout supportSplittedLayout = this as ISupportSplittedLayout;
                if (supportSplittedLayout != null)
                {
                    writer.WriteAttributeString(showAdditionalViewsAttribute, Convert.ToString(!supportSplittedLayout.IsMainViewProminent));
                    writer.WriteAttributeString(isLayoutActiveAttribute, Convert.ToString(supportSplittedLayout.IsLayoutActive));

                    writer.WriteAttributeString(mainViewAttribute, supportSplittedLayout.MainView.Name);
                    // Written with the invariant culture to match the invariant integer parse on
                    // load.
                    writer.WriteAttributeString(mainViewScaleAttribute, supportSplittedLayout.MainViewSpace.ToString(CultureInfo.InvariantCulture));

                }
				foreach (IDocumentView view in this.Views)
				{
					writer.WriteStartElement(viewTag);
					writer.WriteAttributeString(nameAttribute, view.Name);
					// Active is written only for the window's active view, so at most one View
					// element carries it.
					if (Window != null && Window.ActiveView == view)
					{
						writer.WriteAttributeString(activeAttribute, Convert.ToString(true, CultureInfo.InvariantCulture));
					}

					writer.WriteAttributeString(visibleAttribute, Convert.ToString(view.Visible, CultureInfo.InvariantCulture));
					// A Data element is written only when the view has a control with data to
					// serialize. The handler gets the first chance to write it, and the control's
					// SaveToXml runs when there is no handler or the handler returns false.
					if (view.Control != null && view.Control.HasDataToSerialize)
					{
						writer.WriteStartElement(viewDataTag);
                        if (documentViewSaveDataHandler == null || !documentViewSaveDataHandler.Invoke(view, writer))
                        {
                            view.Control.SaveToXml(writer, saveCopy);
                        }
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A handler returns true when it has read or written the view data itself, which skips the
		/// control's own LoadFromXml or SaveToXml.
		/// </summary>
		protected delegate bool DocumentViewLoadDataHandler(IDocumentView documentView, XmlReader reader);
		protected delegate bool DocumentViewSaveDataHandler(IDocumentView documentView, XmlWriter writer);

		/// <summary>
		/// Expects the reader on the Views element and returns null without reading if it is
		/// elsewhere. Returns the first exception thrown while loading a view's data, after
		/// carrying on through the remaining views; later exceptions are dropped, and null means
		/// every data block loaded.
		/// </summary>
		protected Exception DeserializeDocumentViewsFromXml(XmlTextReader reader, DocumentViewLoadDataHandler documentViewLoadDataHandler)
		{
			if (reader.Name != viewsTag)
			{
				return null;
			}
			Exception loadControlException = null;
            ISupportSplittedLayout supportSplittedLayout = this as ISupportSplittedLayout;
            if (supportSplittedLayout != null)
            {
                // Each layout attribute is applied only when present and parseable; a malformed
                // value leaves that layout setting unchanged.
                if (reader.MoveToAttribute(showAdditionalViewsAttribute))
                {
                    bool showAdditionalViews = false;
                    if (bool.TryParse(reader.Value, out showAdditionalViews))
                    {
                        supportSplittedLayout.IsMainViewProminent = !showAdditionalViews;
                    }
                }
                if (reader.MoveToAttribute(isLayoutActiveAttribute))
                {
                    bool isLayoutActive = supportSplittedLayout.IsLayoutActive;
                    if (bool.TryParse(reader.Value, out isLayoutActive))
                    {
                        supportSplittedLayout.IsLayoutActive = isLayoutActive;
                    }
                }
                // The main view is found by name among views already registered, so views must be
                // registered before this runs; an unknown name is ignored.
                if (reader.MoveToAttribute(mainViewAttribute))
                {
                    string mainViewName = reader.Value;
                    foreach (IDocumentView dv in Views)
                    {
                        if (dv.Name == mainViewName)
                        {
                            supportSplittedLayout.MainView = dv;
                            break;
                        }
                    }
                }
                if (reader.MoveToAttribute(mainViewScaleAttribute))
                {
                    int rate = 50;
                    // NumberStyles.None accepts plain digits only, so a value such as -10 or 50.5
                    // is ignored and MainViewSpace keeps its current value.
                    if (int.TryParse(reader.Value, NumberStyles.None, CultureInfo.InvariantCulture, out rate))
                    {
                        supportSplittedLayout.MainViewSpace = rate;
                    }
                }
            }
			// Scans until the closing Views element or the end of input, reading each View element
			// through its own subtree reader.
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == viewsTag) && reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == viewTag)
				{
					XmlReader viewReader = reader.ReadSubtree();
					if (viewReader != null)
					{
						IDocumentView currentView = null;
						while (viewReader.Read())
						{
							if (viewReader.NodeType == XmlNodeType.Element)
							{

								if (viewReader.Name == viewTag)
								{
									string viewName = null;
									if (viewReader.MoveToAttribute(nameAttribute))
									{
										viewName = viewReader.Value;
									}
									if (!String.IsNullOrEmpty(viewName))
									{
										// Saved views whose names are not registered on this
										// document are skipped, together with their data.
										currentView = Views[viewName];
										if (currentView != null)
										{
											if (viewReader.MoveToAttribute(activeAttribute))
											{
												bool active = false;
												if (bool.TryParse(viewReader.Value, out active))
												{
													if (active)
													{
														// The view marked Active replaces the initial view
														// given to the constructor.
														initialView = currentView.Name;
													}
												}
											}
											// A missing or unparseable Visible attribute counts as
											// hidden.
											bool visible = false;
											if (viewReader.MoveToAttribute(visibleAttribute))
											{
												bool.TryParse(viewReader.Value, out visible);
											}
											currentView.Visible = visible;
											// The main view of a split layout gets a control and
											// is made visible even when it was saved as hidden.
											if (visible || supportSplittedLayout != null && supportSplittedLayout.MainView == currentView)
											{
												CreateViewControl(currentView);
												currentView.Visible = true;
											}
										}
									}
								}
								else if (viewReader.Name == viewDataTag && currentView != null)
								{
									try
									{
                                        XmlReader dataReader = null;
                                        // An empty Data element carries nothing and is skipped;
                                        // for any other, the handler gets the first chance at the
                                        // data subtree before the control's LoadFromXml.
                                        if (!reader.IsEmptyElement)
                                        {
                                            dataReader = reader.ReadSubtree();
                                            if (dataReader != null)
                                            {
                                                reader.Read();
                                                if (documentViewLoadDataHandler == null || !documentViewLoadDataHandler.Invoke(currentView, dataReader))
												{
													currentView.Control.LoadFromXml(dataReader);
												}
                                            }
                                        }
									}
									catch (Exception ex)
									{
										// Only the first failure is kept, and the loop goes on so
										// the remaining views still load.
										if (loadControlException == null)
										{
											loadControlException = ex;
										}
									}
								}
							}
						}
						viewReader.Close();
						viewReader = null;
					}
				}
			}			

			return loadControlException;
		}

		public virtual void Save(string targetFilePath, int formatIndex, bool saveCopy)
		{
			throw new NotSupportedException();
		}

		public virtual void GetFormatList(IList formatList, ref int currentFormatIndex)
		{
			throw new NotSupportedException();
		}

		public virtual void Undo()
		{
		}

		public virtual void Redo()
		{
		}

		public override string ToString()
		{
			// Returns Name when there is no file name, or when a new document's file name without
			// extension differs from its name; otherwise returns the file name. Example: a new
			// document named Query1 with FileName Query1.sql shows Query1.sql, while one with
			// FileName tmp123.sql shows Query1.
			if (FileName == "" || (IsNew && Path.GetFileNameWithoutExtension(FileName) != Path.GetFileName(Name)))
			{
				return Name;
			}
			return FileName;
		}

		EventHandler categoryChanged = null;
		/// <summary>
		/// The accessors combine or remove the handler in a compare-and-swap loop and retry when
		/// another thread changed the field in between, so concurrent subscriptions are not lost
		/// and no lock is taken.
		/// </summary>
		public event EventHandler CategoryChanged 
		{
			add
			{
				EventHandler current = categoryChanged;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref categoryChanged, combined, previous);
				}
				while ((object)current != (object)previous);
			}
			remove
			{
				EventHandler current = categoryChanged;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref categoryChanged, reduced, previous);
				}
				while ((object)current != (object)previous);
			}
		}

		public virtual void SetModified(bool modified)
		{
			// Notifies the window unless updates are locked; only a true value reports the
			// document to the document service as changed.
			if (!lockWindowUpdate)
			{
				if (window != null)
				{
					window.OnDocumentStateChanged();
				}
			}
            if (modified)
            {
                ServiceManager.Documents.NotifyDocumentChanged(this, false);
            }
		}

		protected void RegisterView(IDocumentView view)
		{
			views.Add(view);
		}

		protected void UnregisterView(IDocumentView view)
		{
			views.Remove(view);
		}

		protected bool CanOpenText(string text)
		{
			// Checks only when no window is attached yet. It scans newline-separated lines, and on
			// the first line of 10000 or more characters it adds an error for this moniker to the
			// error list. The method returns true in both cases. Example: text with a
			// 12000-character line among short lines adds one error.
			if (this.Window == null)
			{
				// 10000 chars this is obviously editable through
				// shell text editors
				int offset = 0;
				bool hasLongStrings = false;
				while (offset < text.Length)
				{
					int lfIndex = text.IndexOf('\n', offset);
					if (lfIndex == -1)
					{
						lfIndex = text.Length;
					}
					if (lfIndex - offset >= 10000)
					{
						hasLongStrings = true;
						break;
					}
					// Moves past the newline; text ending in a newline stops the loop with offset
					// equal to the length.
					offset = lfIndex + 1;
				}

				if (hasLongStrings)
				{
					Error error = new Error(this as IErrorProvider, ErrorCategory.Error, StringsRes.DocumentLoadLongStrings,
						this.Moniker,
						new TextSpan());
					error.EditorFactoryId = EditorFactoryId;
					if (ServiceManager.ErrorList != null)
					{
						ServiceManager.ErrorList.Add(error);
					}
				}
			}
			return true;
		}

		private void UpdateWindowHelpContext()
		{
			// Takes the help context from the active view's control when that control provides
			// one, and clears it otherwise.
			IHelpContextProvider hcp = window.ActiveView.Control as IHelpContextProvider;
			if (hcp != null)
			{
				window.HelpContext = hcp.HelpContext;
			}
			else
			{
				window.HelpContext = null;
			}
		}

		private void views_viewAdded(object sender, DocumentViewEventArgs e)
		{
			// When the control already exists its Changed event is hooked now; when it does not,
			// hooking waits for ControlCreated, and the cast below requires such a view to be a
			// DocumentView.
			IDocumentViewControl documentViewControl = e.DocumentView.Control;
			if (documentViewControl != null)
			{
				documentViewControl.Changed += new EventHandler(documentViewControl_Changed);
			}
			else
			{
				((DocumentView)e.DocumentView).ControlCreated += new EventHandler(documentView_ControlCreated);
			}
		}


		private void documentView_ControlCreated(object sender, EventArgs e)
		{
			IDocumentView documentView = sender as IDocumentView;
			documentView.Control.Changed += new EventHandler(documentViewControl_Changed);
		}

		private void documentViewControl_Changed(object sender, EventArgs e)
		{
			// Recomputes Modified over all views, so reverting an edit in one view counts as
			// unmodified only when no other view is modified.
			SetModified(Modified);
		}

		public void Dispose()
		{
			// The disposed flag is set only after Dispose(true) returns, so repeated calls do
			// nothing, but a call that threw can be made again.
			if (!disposed)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				disposed = true;
			}
		}		
	}
}
