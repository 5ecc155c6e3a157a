/*
 * Supplies small adapters and helpers for the shell. One class wraps a DevExpress image collection
 * behind the shell's image-collection interface. Two buffer classes expose either a plain string
 * or a live code editor through one text-buffer interface, and they raise change events with the
 * buffer as the sender. A command helper sends each update or invoke request first through a stack
 * of filter targets and then to handlers stored by group and name hash. A static class defines
 * help keywords and passes numeric and web keyword maps to the help service, queuing them until
 * that service has been created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Shell.LanguageService;
using DevExpress.Utils;

namespace Devart.Shell.Utils {
	/// <summary>
	/// Each member forwards to the wrapped DevExpress collection, so indexing, counting and key
	/// lookup all go through its Images list.
	/// </summary>
	public class ImageCollection: IImageCollection {
		DevExpress.Utils.ImageCollection images;
		public ImageCollection() {
			images = new DevExpress.Utils.ImageCollection();
		}
		/// <summary>
		/// Passing a container lets that container dispose the inner collection along with its
		/// other components.
		/// </summary>
		public ImageCollection(IContainer container) {
			images = new DevExpress.Utils.ImageCollection(container);
		}
		/// <summary>
		/// Returns the inner DevExpress collection typed as object, so callers can hand it to
		/// DevExpress controls without this interface referencing DevExpress types.
		/// </summary>
		public object Images {
			get { return images; }
		}
		public System.Drawing.Image this[int index] {
			get { return images.Images[index]; }
		}
		public int Count {
			get { return images.Images.Count; }
		}
		public System.Drawing.Size ImageSize {
			get { return images.ImageSize; }
			set { images.ImageSize = value; }
		}
		public System.Drawing.Color TransparentColor {
			get { return images.TransparentColor; }
			set { images.TransparentColor = value; }
		}
		/// <summary>
		/// The setter casts, so any value that is not an ImageCollectionStreamer throws
		/// InvalidCastException.
		/// </summary>
		public object Stream {
			get { return images.ImageStream; }
			set { images.ImageStream = (ImageCollectionStreamer)value; }
		}
		public void Add(System.Drawing.Image image) {
			images.AddImage(image);
		}
		public void Add(System.Drawing.Image image, string key) {
			images.AddImage(image, key);
		}
		/// <summary>
		/// The strip is handed to AddImageStrip, which splits it into separate images using the
		/// current ImageSize, so set ImageSize before calling this.
		/// </summary>
		public void AddStrip(System.Drawing.Image image) {
			images.AddImageStrip(image);
		}
		/// <summary>
		/// Looks the key up in the key list of the inner Images collection, so only keys added
		/// through the keyed Add overload can be found.
		/// </summary>
		public int IndexOfKey(string key) {
			return images.Images.Keys.IndexOf(key);
		}
		public void Clear() {
			images.Clear();
		}

		/// <summary>
		/// The null check lets Dispose be called more than once. After the first call the field is
		/// null, so every other member then throws NullReferenceException.
		/// </summary>
		public void Dispose() {
			if (images != null) {
				images.Dispose();
				images = null;
			}
		}
	}

	/// <summary>
	/// A buffer over a single string. It never offers line access, and it raises TextChanged only
	/// when the Text setter is used.
	/// </summary>
	public class StringTextBuffer: ITextBuffer {
		string text;

		/// <summary>
		/// The constructor does not raise TextChanged. A null text is accepted, but TextLength then
		/// throws NullReferenceException.
		/// </summary>
		public StringTextBuffer(string text) {
			this.text = text;
		}

		#region ITextBuffer Members

		public string Text {
			get { return text; }
			set {
				// TextChanged is raised even when the new value equals the old one, because the
				// setter does no comparison.
				text = value;
				OnTextChanged();
			}
		}
		public int TextLength {
			get { return text.Length; }
		}

		/// <summary>
		/// Always false, which tells callers not to read Strings, because that property throws.
		/// </summary>
		public bool StringsAvailable {
			get { return false; }
		}

		public IList<string> Strings {
			get {  throw new NotSupportedException(); }
		}

		event EventHandler textChanged;

		/// <summary>
		/// Explicit add and remove accessors keep the private backing delegate, so the buffer can
		/// raise the event itself.
		/// </summary>
		public event EventHandler TextChanged {
			add { textChanged += value; }
			remove { textChanged -= value; }
		}

		/// <summary>
		/// The null check skips the call when no handlers are subscribed, because invoking a null
		/// delegate would throw.
		/// </summary>
		void OnTextChanged() {
			if (textChanged != null)
				textChanged(this, EventArgs.Empty);
		}

		#endregion
	}

	/// <summary>
	/// A buffer view over an ICodeEditor. Reads and writes go straight to the editor, and the
	/// editor's TextChanged is raised again as this buffer's event.
	/// </summary>
	public class CodeEditorBuffer : ICodeEditorBuffer {
		public CodeEditorBuffer(ICodeEditor textEditor) {
			if (textEditor == null)
				throw new ArgumentNullException("textEditor");
			CodeEditor = textEditor;
			// This subscription makes the editor hold a reference to this buffer until Dispose
			// removes it, so Dispose must be called when the buffer is dropped.
			CodeEditor.TextChanged += new EventHandler<TextChangedEventArgs>(textEditor_TextChanged);
		}
		public ICodeEditor CodeEditor { get; private set; }
		#region ITextBuffer Members
		/// <summary>
		/// The value is not stored here. Setting it writes into the editor, which then raises its
		/// own TextChanged, and that reaches this buffer's subscribers through the forwarding
		/// handler.
		/// </summary>
		public string Text {
			get {
				return CodeEditor.Text;
			}
			set {
				CodeEditor.Text = value;
			}
		}
		public int TextLength {
			get {
				return CodeEditor.TextLength;
			}
		}

		/// <summary>
		/// Line access depends on the editor's runtime type. Check this property before reading
		/// Strings.
		/// </summary>
		public bool StringsAvailable {
			get {
				return CodeEditor is ITextEditorEx;
			}
		}

		public IList<string> Strings {
			get {
				// The cast throws InvalidCastException when the editor is not an ITextEditorEx.
				// The Lines list is returned directly, not copied here.
				ITextEditorEx textEditor = (ITextEditorEx)CodeEditor;
				return textEditor.Lines;
			}
		}

		event EventHandler textChanged;

		public event EventHandler TextChanged {
			add { textChanged += value; }
			remove { textChanged -= value; }
		}

		/// <summary>
		/// Forwards the editor's own event arguments, which are a kind of EventArgs, and replaces
		/// the sender with this buffer.
		/// </summary>
		void textEditor_TextChanged(object sender, TextChangedEventArgs e) {
            if (textChanged != null)
            {
                this.textChanged(this, e);
            }
		}
		#endregion

		#region IDisposable Members

		public void Dispose() {
			// A new delegate instance still removes the subscription, because delegates compare
			// equal when they have the same target and method.
			CodeEditor.TextChanged -= new EventHandler<TextChangedEventArgs>(textEditor_TextChanged);
		}

		#endregion
	}

	/// <summary>
	/// An immutable span: the start offset and length are set once in the constructor and are not
	/// checked for range or sign.
	/// </summary>
	public class TextRange {
		public TextRange(int start, int length) {
			Start = start;
			Length = length;
		}

		public int Start { get; private set; }
		public int Length { get; private set; }
	}

   
	/// <summary>
	/// Holds registered command handlers and an ordered list of filter targets. Each request goes
	/// to the filters first, and only then to the handlers.
	/// </summary>
	public class CommandTargetHelper : ICommandTarget, IFilterCommands {
		/// <summary>
		/// Pairs the two callbacks for one command. Either callback may be null.
		/// </summary>
		class Handlers {
			public CommandHandler Invoke;
			public CommandHandler Update;
			public Handlers(CommandHandler invoke, CommandHandler update) {
				Invoke = invoke;
				Update = update;
			}
		}

		/// <summary>
		/// Maps the group-name hash code to an inner Hashtable, which maps the command-name hash
		/// code to a Handlers entry. It is created on the first registration.
		/// </summary>
		Hashtable commandHandlers;

		/// <summary>
		/// An empty string means no shortcut context of its own.
		/// </summary>
		public string ShortcutContext {
			get { return string.Empty; }
		}

		/// <summary>
		/// Is either null or non-empty, because removing the last filter sets it back to null, so
		/// the request loops never see an empty list.
		/// </summary>
		ArrayList filters;
		public void AddCommandsFilter(ICommandTarget filter) {
			if (filters == null) {
				filters = new ArrayList();
			}
			// Inserting at index 0 makes the newest filter run first. For example, adding A and
			// then B gives the order B, A.
			filters.Insert(0, filter);
		}
		public void RemoveCommandsFilter(ICommandTarget filter) {
			if (filters != null) {
				filters.Remove(filter);
				// Setting the list back to null when it empties lets the request methods skip
				// filtering with a single null check.
				if (filters.Count == 0) {
					filters = null;
				}
			}
		}

		/// <summary>
		/// Handlers are stored in two levels: the group hash maps to a table of command-name
		/// hashes. Hashtable.Add throws ArgumentException if the same name is registered twice in
		/// one group. Either handler may be null. A null Update leaves the status at Succeeded, and a
		/// null Invoke does nothing but still reports Succeeded.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup,
			CommandHandler invoke, CommandHandler update) {
			if (commandHandlers == null)
				commandHandlers = new Hashtable();
			// Groups are stored by the hash code of their name, not by the name itself. A null
			// group or command name throws NullReferenceException here.
			int hashGroup = commandGroup.GetHashCode();
			Hashtable commands = commandHandlers[hashGroup] as Hashtable;
			if (commands == null) {
				commands = new Hashtable();
				commandHandlers[hashGroup] = commands;
			}
			// Keys are name hash codes, so lookups compare hash values, not the name strings.
			commands.Add(commandName.GetHashCode(), new Handlers(invoke, update));
		}
		/// <summary>
		/// Unregistering a command that does not exist, or a group that does not exist, does
		/// nothing. An emptied group table is kept, so its other commands still resolve, and later
		/// lookups of missing names in it give Disabled.
		/// </summary>
		public void UnregisterCommandHandlers(string commandName, string commandGroup) {
			if (commandHandlers == null)
				return;
			int hashGroup = commandGroup.GetHashCode();
			Hashtable commands = commandHandlers[hashGroup] as Hashtable;
			if (commands == null)
				return;
			// Hashtable.Remove does nothing when the key is absent.
			commands.Remove(commandName.GetHashCode());
		}

		#region ICommandTarget Members

		/// <summary>
		/// Reports command state. A filter returning Succeeded wins at once. Otherwise the last filter's
		/// status is returned when no handler table or group entry exists. A known group without
		/// the command gives Disabled. A registered command starts at Succeeded, and its Update handler
		/// may change that through the ref parameter.
		/// </summary>
		public virtual CommandStatus UpdateCommand(ICommand command, object instance) {
			// Is NotSupported when there are no filters. Otherwise it holds the status from the
			// last filter asked. For example, if filters B then A return Disabled then
			// NotSupported, and the group is unknown, the result is NotSupported.
			CommandStatus status = CommandStatus.NotSupported;
			if (filters != null) {
				foreach (ICommandTarget target in filters) {
					status = target.UpdateCommand(command, instance);
					if (status == CommandStatus.Succeeded) {
						return status;
					}
				}
			}
			// With no handler table, or no entry for the group, the filter result or NotSupported
			// is returned unchanged.
			if (commandHandlers == null)
				return status;
			// Lookup uses the same hash scheme as RegisterCommandHandlers, so a command matches
			// when both the group hash and the name hash match.
			Hashtable commands = commandHandlers[command.Group.GetHashCode()] as Hashtable;
			if (commands == null)
				return status;
			Handlers handlers = commands[command.Name.GetHashCode()] as Handlers;
			// A missing command in a known group reports Disabled rather than NotSupported, so the
			// command shows but cannot run.
			if (handlers == null) {
				return CommandStatus.Disabled;
			}
			else {
				// Is reset to Succeeded here, so any non-Succeeded status from the filters is
				// dropped once a handler is found.
				status = CommandStatus.Succeeded;
				if (handlers.Update != null)
					handlers.Update(command, ref status, instance);
			}
			return status;
		}
		/// <summary>
		/// Dispatch follows the same order and status rules as UpdateCommand. The Invoke handler
		/// receives Succeeded and may overwrite it.
		/// </summary>
		public virtual CommandStatus InvokeCommand(ICommand command, object instance) {
			// Uses the same flow as UpdateCommand, but calls the filters' InvokeCommand, so a
			// filter returning Succeeded fully handles the command and the registered Invoke is
			// never reached.
			CommandStatus status = CommandStatus.NotSupported;
			if (filters != null) {
				foreach (ICommandTarget target in filters) {
					status = target.InvokeCommand(command, instance);
					if (status == CommandStatus.Succeeded) {
						return status;
					}
				}
			}
			if (commandHandlers == null)
				return status;
			Hashtable commands = commandHandlers[command.Group.GetHashCode()] as Hashtable;
			if (commands == null)
				return status;
			Handlers handlers = commands[command.Name.GetHashCode()] as Handlers;
			if (handlers == null) {
				return CommandStatus.Disabled;
			}
			else {
				// The handler gets Succeeded by reference. If it does not assign the status, the
				// command counts as run.
				status = CommandStatus.Succeeded;
				if (handlers.Invoke != null)
					handlers.Invoke(command, ref status, instance);
			}
			return status;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Drops both tables without calling anything on the filters. After this, both request
		/// methods return NotSupported until new handlers or filters are added.
		/// </summary>
		public virtual void Dispose() {
			commandHandlers = null;
			filters = null;
		}

		#endregion
	}

	/// <summary>
	/// Keyword strings identify help topics for windows and dialogs. The static constructor
	/// registers two maps from these keywords: one to numeric values and one to web page names.
	/// </summary>
	public sealed class CommonHelpKeywords {
		/// <summary>
		/// Unlike the keywords below, this one does not start with Prefix.
		/// </summary>
		public static readonly string TopicNotFound = "Devart.TopicNotFound";
		const string Prefix = "Devart.Shell.";
		public static readonly string Welcome = Prefix + "Welcome";

		public static readonly string OptionsEnvironment = Prefix + "Options.Environment";
		public static readonly string OptionsEnvironmentHelp = Prefix + "Options.Environment.Help";
		public static readonly string OptionsEnvironmentKeyboard = Prefix + "Options.Environment.Keyboard";
		public static readonly string OptionsEnvironmentMail = Prefix + "Options.Environment.Mail";
		public static readonly string OptionsProjects = Prefix + "Options.Environment.Projects";
		public static readonly string OptionsEnvironmentBrowser = Prefix + "Options.Environment.WebBrowser";
		public static readonly string OptionsEnvironmentOutput = Prefix + "Options.Environment.Output";
		public static readonly string OptionsEnvironmentDocumentCategories = Prefix + "Options.Environment.DocumentCategories";
		public static readonly string OptionsEnvironmentRestore = Prefix + "Options.Environment.Restore";

		public static readonly string OptionsDebuggingGeneral = Prefix + "Options.Debugging.General";

		public static readonly string OptionsTextEditorGeneral = Prefix + "Options.TextEditor.General";
		public static readonly string OptionsTextEditorFontColors = Prefix + "Options.TextEditor.FontColors";
		public static readonly string OptionsTextEditorAdvanced = Prefix + "Options.TextEditor.Advanced";
		public static readonly string OptionsTextEditorTabs = Prefix + "Options.TextEditor.Tabs";
		public static readonly string OptionsTextEditorPrinting = Prefix + "Options.TextEditor.Printing";

		public static readonly string ShortcutsTableForm = Prefix + "ShortcutsTableForm";
		public static readonly string OptionValueEditor = Prefix + "OptionValueEditor";
		public static readonly string SavePrompt = Prefix + "SavePrompt";
		public static readonly string CodeEditor = Prefix + "CodeEditor";
		public static readonly string TextEditor = Prefix + "TextEditor";
		public static readonly string XmlEditor = Prefix + "XmlEditor";
		public static readonly string ErrorList = Prefix + "ErrorList";
		public static readonly string Output = Prefix + "Output";
		public static readonly string Properties = Prefix + "Properties";
		public static readonly string WindowList = Prefix + "WindowList";

		public static readonly string FindReplaceInFiles = Prefix + "FindReplaceInFiles";
		public static readonly string FindReplaceForm = Prefix + "FindReplaceForm";
		public static readonly string FindTextResults = Prefix + "FindTextResults";
		public static readonly string ChooseSearchFoldersForm = Prefix + "ChooseSearchFoldersForm";

		public static readonly string CallStackToolWindow = Prefix + "CallStack";
		public static readonly string BreakpointsToolWindow = Prefix + "Breakpoints";
		public static readonly string WatchesToolWindow = Prefix + "Watches";
		public static readonly string SaveReadOnly = Prefix + "SaveReadOnly";

		public static readonly string ProjectExplorer = Prefix + "ProjectExplorer";
		public static readonly string ObjectView = Prefix + "ObjectView";
		public static readonly string ProjectConfigurationManager = Prefix + "ProjectConfigurationManager";
		public static readonly string ProjectNewConfigurationForm = Prefix + "ProjectNewConfigurationForm";
		public static readonly string DocumentOutline = Prefix + "DocumentOutline";
		public static readonly string CodeTemplates = Prefix + "CodeTemplates";
		public static readonly string NewItemForm = Prefix + "NewItemForm";
		public static readonly string AddNewFileForm = Prefix + "AddNewFileForm";
		public static readonly string SaveNewProjectForm = Prefix + "SaveNewProjectForm";
		public static readonly string EditDebug = Prefix + "EditDebug";
		public static readonly string UpdateManager = Prefix + "UpdateManager";
		public static readonly string SnippetManager = Prefix + "SnippetManager";
		public static readonly string SnippetManagerLiteralEdit = Prefix + "SnippetManagerLiteralEdit";
		public static readonly string CustomizationForm = Prefix + "CustomizationForm";
		public static readonly string HelpContents = Prefix + "HelpContents";
		public static readonly string DocumentDialog = Prefix + "DocumentDialog";
		public static readonly string StartSettingsPage = Prefix + "StartSettingsPage";
		public static readonly string SaveSettingsPageReset = Prefix + "SaveSettingsPageReset";
		public static readonly string SaveSettingsPageImport = Prefix + "SaveSettingsPageImport";
		public static readonly string SaveSettingsPageExport = Prefix + "SaveSettingsPageExport";
		public static readonly string SettingsSelectionPageExport = Prefix + "SettingsSelectionPageExport";
		public static readonly string SettingsSelectionPageImport = Prefix + "SettingsSelectionPageImport";
		public static readonly string SettingsFinishPageExport = Prefix + "SettingsFinishPageExport";
		public static readonly string SettingsFinishPageImport = Prefix + "SettingsFinishPageImport";
		public static readonly string SettingsFinishPageReset = Prefix + "SettingsFinishPageReset";

		public static readonly string VCConnectionEditor= Prefix + "VersionControl.VersionControlPropertiesToolWnd";
		public static readonly string VCConnectionManagerForm = Prefix + "VersionControl.SVCAliasManagerToolWnd";
		public static readonly string VCRevisions = Prefix + "VersionControl.Revisions";
		public static readonly string VCAddFile = Prefix + "VersionControl.AddFile";
		public static readonly string VCRemoveFile = Prefix + "VersionControl.RemoveFile";
		public static readonly string VCRenameFile = Prefix + "VersionControl.RenameFile";
		public static readonly string VCCheckInFile = Prefix + "VersionControl.CheckInFile";
		public static readonly string VCVersionControlManager= Prefix + "VersionControl.VersionControlManager";
		public static readonly string FilterBuilderDialog = Prefix + "FilterBuilderDialog";
		public static readonly string CustomFilterDialog = Prefix + "CustomFilterDialog";
		public static readonly string VisibleColumns = Prefix + "VisibleColumns";


		/// <summary>
		/// Numeric keyword tables wait here until the help service is created. This list is created
		/// together with the service-creation subscription.
		/// </summary>
		static ArrayList keywordTablesToAdd = null;
		/// <summary>
		/// Handle for the pending service-creation callback. It is disposed once the callback has
		/// run, so the queued tables are sent only once.
		/// </summary>
		static IDisposable helpServiceHandler = null;
		/// <summary>
		/// Guards the lazy creation of both pending lists.
		/// </summary>
		static object lockObject = new object();

		/// <summary>
		/// Runs once, on first use of the type. The numeric map is registered before the web map,
		/// because AddKeywordTable sets up the service-creation callback that also sends any queued
		/// web tables.
		/// </summary>
		static CommonHelpKeywords() {
			// Registration is skipped only when a shell exists and its IDE type is not Studio.
			// When no shell exists yet, the tables are still registered.
			if (ServiceManager.Shell != null && ServiceManager.Shell.IdeType != IdeType.Studio)
				return;

            Hashtable windows = new Hashtable()
            {
                { TopicNotFound, 117 },
                { Welcome, 1 },

                { OptionsEnvironment, 54 },
                { OptionsEnvironmentHelp, 294 },
                { OptionsEnvironmentKeyboard, 293 },
                { OptionsEnvironmentMail, 582 },
                { OptionsProjects, 259 },
                { OptionsEnvironmentDocumentCategories, 260 },
                { OptionsEnvironmentBrowser, 295 },
                { OptionsEnvironmentOutput, 319 },
                { OptionsEnvironmentRestore, 110 },

                { OptionsDebuggingGeneral, 268 },

                { OptionsTextEditorGeneral, 55 },
                { OptionsTextEditorPrinting, 534 },
                { OptionsTextEditorFontColors, 296 },
                { OptionsTextEditorAdvanced, 57 },
                { OptionsTextEditorTabs, 262 },

                { OptionValueEditor, 414 },
                { SavePrompt, 104 },
                { TextEditor, 304 },
                { XmlEditor, 304 },
                { CodeEditor, 105 },
                { ErrorList, 252 },
                { Output, 253 },
                { Properties, 116 },
                { WindowList, 115 },
                { FindReplaceForm, 251 },
                { FindReplaceInFiles, 47 },
                { SaveReadOnly, 243 },
                { FindTextResults, 264 },
                { ChooseSearchFoldersForm, 396 },

                { ProjectExplorer, 247 },
                { ObjectView, 245 },
                { DocumentOutline, 248 },
                { CodeTemplates, 249 },
                { BreakpointsToolWindow, 254 },
                { CallStackToolWindow, 255 },
                { WatchesToolWindow, 256 },
                { NewItemForm, 258 },
                { AddNewFileForm, 372 },
                { SaveNewProjectForm, 265 },
                { ProjectConfigurationManager, 338 },
                { ProjectNewConfigurationForm, 349 },
                { EditDebug, 267 },
                { UpdateManager, 483 },
                { SnippetManager, 567 },
                { SnippetManagerLiteralEdit, 576 },
                { CustomizationForm, 645 },
                { HelpContents, 415 },
                { DocumentDialog, 454 },

                { StartSettingsPage, 397 },
                { SaveSettingsPageReset, 404 },
                { SaveSettingsPageImport, 401 },
                { SaveSettingsPageExport, 399 },
                { SettingsSelectionPageExport, 398 },
                { SettingsSelectionPageImport, 402 },
                { SettingsFinishPageExport, 400 },
                { SettingsFinishPageImport, 403 },
                { SettingsFinishPageReset, 405 },

                { VCConnectionEditor, 516 },
                { VCConnectionManagerForm, 517 },
                { VCRevisions, 519 },
                { VCAddFile, 520 },
                { VCRemoveFile, 521 },
                { VCRenameFile, 522 },
                { VCCheckInFile, 523 },
                { VCVersionControlManager, 524 },

                { FilterBuilderDialog, 345 },
                { CustomFilterDialog, 344 },
                { VisibleColumns, 526 }
            };

			// Is dropped silently when the help service is not registered at all.
			AddKeywordTable(windows);
			AddWebKeywords();
		}

		/// <summary>
		/// Web keyword maps that wait for the help service. HelpServiceCreated sends them, and that
		/// callback is subscribed only by AddKeywordTable.
		/// </summary>
		static List<Dictionary<string, string>> webKeywordsToAdd = null;

		public static void AddWebKeywordTable(Dictionary<string, string> keywords) {
			// When the service is already loaded, the map goes straight to it. Otherwise it is
			// queued.
			if (ServiceManager.IsServiceLoaded<IHelpService>()) {
				ServiceManager.Help.AddWebKeywordMap(keywords);
			} else {
				// The lock covers only the lazy creation of the list. The Add that follows runs
				// outside the lock.
				lock (lockObject) {
					if (webKeywordsToAdd == null) {
						webKeywordsToAdd = new List<Dictionary<string, string>>();
					}
				}
				webKeywordsToAdd.Add(keywords);
			}
		}

		/// <summary>
		/// Public entry point for numeric keyword tables. It does nothing when IHelpService is not
		/// registered, sends the table at once when the service is loaded, and otherwise queues it.
		/// </summary>
		public static void AddKeywordTable(Hashtable table) {
			if (!ServiceManager.IsServiceRegistered(typeof(IHelpService)))
				return;
			if (ServiceManager.IsServiceLoaded(typeof(IHelpService))) {
				ServiceManager.Help.AddKeywordMap(table);
			}
			else {
				// Double-checked creation: the outer check avoids locking once the list exists,
				// and the inner check makes sure that only one caller creates the list and
				// subscribes the callback.
				if (keywordTablesToAdd == null) {
					lock (lockObject) {
						if (keywordTablesToAdd == null) {
							keywordTablesToAdd = new ArrayList();
							// Subscribes HelpServiceCreated to run when the help service is
							// created. The returned handle is kept so that the callback can
							// dispose it.
							helpServiceHandler = ServiceManager.DoWhenServiceCreated<IHelpService>(
								new Action<IHelpService>(HelpServiceCreated),null);
						}
					}
				}
				keywordTablesToAdd.Add(table);
			}
		}

		/// <summary>
		/// Runs when the help service is created. It sends every queued numeric table and then
		/// every queued web table, in the order they were added, and then releases the subscription
		/// and clears both queues.
		/// </summary>
		static void HelpServiceCreated(IHelpService helpService) {
			foreach (Hashtable keywords in keywordTablesToAdd) {
				helpService.AddKeywordMap(keywords);
			}
			// The web queue may be null when no web table was queued before the service appeared.
			if (webKeywordsToAdd != null)
				foreach (Dictionary<string, string> keywords in webKeywordsToAdd) {
					helpService.AddWebKeywordMap(keywords);
				}
			// Disposing the handle stops further notifications, so the queues are not sent a
			// second time.
			if (helpServiceHandler != null) {
				helpServiceHandler.Dispose();
				helpServiceHandler = null;
			}
			if (webKeywordsToAdd != null)
				webKeywordsToAdd.Clear();
			webKeywordsToAdd = null;
			// Both lists are set to null after being cleared, so a later deferred AddKeywordTable
			// call creates a new list and subscribes again.
			keywordTablesToAdd.Clear();
			keywordTablesToAdd = null;
		}

		/// <summary>
		/// Builds the keyword-to-web-page map for the same keywords as the numeric table, plus
		/// ShortcutsTableForm, which has no numeric entry.
		/// </summary>
		static void AddWebKeywords() {
			Dictionary<string, string> windows = new Dictionary<string, string>() {
                { TopicNotFound, "NoWebPageFound:keyword=Devart.TopicNotFound" },
                { Welcome, "Welcome_to_sytaTor_Studio" },

                { OptionsEnvironment, "General_Environment_Options_Dialog_Box" },
                { OptionsEnvironmentHelp, "NoWebPageFound:keyword=Devart.Shell.Options.Environment.Help" },
                { OptionsEnvironmentKeyboard, "Keyboard_Environment_Options_Dialog_Box" },
                { ShortcutsTableForm, "NoWebPageFound:keyword=Devart.Shell.ShortcutsTableForm" },
                { OptionsEnvironmentMail, "SMTP_Environment_Options_Dialog_Box" },
                { OptionsProjects, "Projects_Environment_Options_Dialog_Box" },
                { OptionsEnvironmentBrowser, "Web_Browser_Environment_Options_Dialog_Box" },
                { OptionsEnvironmentOutput, "Output_Environment_Options_Dialog_Box" },
                { OptionsEnvironmentDocumentCategories, "Categories" },
                { OptionsEnvironmentRestore, "Restore" },

                { OptionsDebuggingGeneral, "General_Debugging_Options_Dialog_Box" },

                { OptionsTextEditorGeneral, "General_Text_Editor_Options_Dialog_Box" },
                { OptionsTextEditorFontColors, "Font_Colors_Text_Editor_Options_Dialog_Box" },
                { OptionsTextEditorAdvanced, "Advanced_Text_Editor_Options_Dialog_Box" },
                { OptionsTextEditorTabs, "Tabs_Text_Editor_Options_Dialog_Box" },
                { OptionsTextEditorPrinting, "Printing_Text_Editor_Options_Dialog_Box" },
                { OptionValueEditor, "Edit_Value_Dialog_Box" },
                { SavePrompt, "Save_Prompt_Dialog_Box" },
                { CodeEditor, "SQL_Editor_UI" },
                { TextEditor, "SQL_Editor_UI" },
                { XmlEditor, "Working_with_Text_Editor" },
                { ErrorList, "Error_List" },
                { Output, "Output_Window" },
                { Properties, "Properties_Window" },
                { WindowList, "Windows_Dialog_Box" },

                { FindReplaceInFiles, "Find_in_Files_Find_and_Replace_Window" },
                { FindReplaceForm, "Find_Find_and_Replace_Window" },
                { FindTextResults, "Find_Results_Window" },
                { ChooseSearchFoldersForm, "Choose_Search_Folders_Dialog_Box" },
                { CallStackToolWindow, "Call_Stack_Window" },
                { BreakpointsToolWindow, "Breakpoints_Window" },
                { WatchesToolWindow, "Watches_Window" },
                { SaveReadOnly, "Save_of_Read-Only_File_Dialog_Box" },

                { ProjectExplorer, "Project_Explorer_Window" },
                { ObjectView, "Schema_View_Window" },
                { ProjectConfigurationManager, "Configuration_Manager" },
                { ProjectNewConfigurationForm, "New_Project_Configuration_Dialog_Box" },
                { DocumentOutline, "Document_Outline_Window" },
                { CodeTemplates, "Code_Snippets_Window" },
                { NewItemForm, "New_File_Dialog_Box" },
                { AddNewFileForm, "Add_New_File_Dialog_Box" },
                { SaveNewProjectForm, "Save_New_Project_Dialog_Box" },
                { EditDebug, "Unable_to_Apply_Code_Changes_Dialog_Box" },
                { UpdateManager, "Product_Update_Manager" },
                { SnippetManager, "Snippets_Manager" },
                { SnippetManagerLiteralEdit, "Edit_Literal_Window" },
                { CustomizationForm, "User_Interface_Elements" },
                { HelpContents, "" },
                { DocumentDialog, "Diagram_Document" },
                { StartSettingsPage, "Welcome_to_the_Import_and_Export" },
                { SaveSettingsPageReset, "Save_Current_Settings_While_Resetting" },
                { SaveSettingsPageImport, "Save_Current_Settings_While_Importing" },
                { SaveSettingsPageExport, "Save_Current_Settings" },
                { SettingsSelectionPageExport, "Choose_Settings_to_Export" },
                { SettingsSelectionPageImport, "Choose_Settings_To_Import" },
                { SettingsFinishPageExport, "Export_Finish" },
                { SettingsFinishPageImport, "Import_Finish" },
                { SettingsFinishPageReset, "Reset_Finish" },

                { VCConnectionEditor, "Version_Control_Alias_Properties_Dialog_Box" },
                { VCConnectionManagerForm, "Version_Control_Aliases_Dialog_Box" },
                { VCRevisions, "Revisions_Dialog_Box" },
                { VCAddFile, "Add_File_Dialog_Box" },
                { VCRemoveFile, "Remove_File_Dialog_Box" },
                { VCRenameFile, "Rename_File_Dialog_Box" },
                { VCCheckInFile, "Check_In_File_Dialog_Box" },
                { VCVersionControlManager, "Version_Control_Manager_Dialog_Box" },

                { FilterBuilderDialog, "Filter_Builder_Dialog_Box" },
                { CustomFilterDialog, "Custom_AutoFilter_Dialog_Box" },
                { VisibleColumns, "Visible_Columns_Dialog_Box" }
            };

			// Sent at once or queued, depending on whether the help service is already loaded.
			AddWebKeywordTable(windows);
		}
	}
}
