/*
 * Declares the shell's service contracts as interfaces, with no behaviour of their own. Commands
 * are addressed by a name plus a group, options by a group id plus an option name, and tool
 * windows by a Guid. Dialogs take an owner window, while the window service supplies a dialog
 * owner and finds the window that hosts a control. Other contracts cover help keyword maps, status
 * bar text, file change events, named global values and unloading. The Docking namespace at the
 * end holds IWindow, the base that IToolWindow in Studio.cs builds on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Docking;
using Microsoft.Win32;

namespace Devart.Shell
{
	public enum IdeType
	{
		Studio,
		VisualStudio,
		ManagementStudio,
		SSMS10,
		BDS
	}

	/// <summary>
	/// The running shell: what the program is and where it keeps its settings.
	/// </summary>
	public interface IShell
	{
		IdeType IdeType { get; }
		string ApplicationName { get; }
		IProductInfo ProductInfo { get; }
		ShellInitParameters InitParameters { get; }
		System.Globalization.CultureInfo Culture { get; }
		/// <summary>
		/// Takes a hive such as LocalMachine or CurrentUser, so a separate root can be given for
		/// each hive.
		/// </summary>
		string GetRegistryRoot(RegistryHive hive);
	}

	public interface ICommandService
	{
		/// <summary>
		/// The pair of commandName and commandGroup identifies a command; FindCommand and the
		/// string overload of InvokeCommand look it up by the same pair.
		/// </summary>
		ICommand AddCommand(string commandName, string commandGroup, string category, string text, string toolTip, int imageId, CommandBehaviour behaviour);
		ICommand FindCommand(string commandName, string commandGroup);
		/// <summary>
		/// Both UpdateCommand and InvokeCommand hand the command a parameter and report a
		/// CommandStatus.
		/// </summary>
		CommandStatus UpdateCommand(ICommand command, object parameter);
		CommandStatus InvokeCommand(ICommand command, object parameter);
		CommandStatus InvokeCommand(string commandName, string commandGroup, object parameter);
	}

	public interface IOptionsService
	{
		event EventHandler<OptionsChangedEventArgs> OptionsChanged;
		IOptionGroup GetOptionGroup(string optionGroupId);
		/// <summary>
		/// GetValue and GetDefaultValue take the same key pair, so a caller can compare an option's
		/// value with its default.
		/// </summary>
		object GetValue(string optionGroupId, string optionName);
		object GetDefaultValue(string optionGroupId, string optionName);
		void SetValue(string optionGroupId, string optionName, object value);
	}

	public interface IMessageService
	{
		/// <summary>
		/// Only ShowError takes params args alongside the text; ShowWarning and AskQuestion take
		/// the text as it is.
		/// </summary>
		void ShowError(IWin32Window owner, string text, params object[] args);
		void ShowWarning(IWin32Window owner, string text);
		bool AskQuestion(IWin32Window owner, string text);
		int ShowCustomMessage(IWin32Window owner, string text, string caption, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon);
		/// <summary>
		/// The same as the overload above, plus a help keyword; the button indexes refer to the
		/// buttons array.
		/// </summary>
		int ShowCustomMessage(IWin32Window owner, string text, string caption, string helpKeyword, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon);
	}

	public interface IWindowService
	{
		IWin32Window DialogOwner { get; }
		IWindow ActiveWindow { get; set; }
		IWindow GetWindowFromControl(Control control);
		/// <summary>
		/// Looks a tool window up by the Guid that IToolWindow.Id reports.
		/// </summary>
		IToolWindow FindToolWindow(Guid id);
		IDocumentWindow CreateDocumentWindow(IDocument document);
	}

	public interface IUIShell
	{
		IDocumentWindow OpenEditor(string moniker, string view, Guid editorFactoryId);
	}

	public interface IPropertyBrowser
	{
		IWindow Window { get; }
	}

	public interface IHelpService
	{
		/// <summary>
		/// Takes a non-generic Hashtable, while AddWebKeywordMap takes string-to-string pairs.
		/// </summary>
		void AddKeywordMap(Hashtable keywords);
		void AddWebKeywordMap(Dictionary<string, string> keywords);
		void ShowHelpFromF1Keyword(string keyword);
	}

	public interface IErrorList
	{
		void Add(IError error);
	}

	public interface IStatusBar
	{
		void SetText(string text);
		void SetText(string text, bool highlight);
	}

	/// <summary>
	/// Watches files and reports their changes.
	/// </summary>
	public interface IFileChangeService
	{
		/// <summary>
		/// The events reuse the System.IO handler types, so handlers get FileSystemEventArgs or
		/// RenamedEventArgs; only files passed to AddFile are meant to be reported.
		/// </summary>
		bool EnableRaisingEvents { get; set; }
		event FileSystemEventHandler FileChanged;
		event RenamedEventHandler FileRenamed;
		event FileSystemEventHandler FileDeleted;
		void AddFile(string path);
		void RemoveFile(string path);
	}

	/// <summary>
	/// Values shared across the program by name.
	/// </summary>
	public interface IGlobalsService
	{
		/// <summary>
		/// Reads and writes values by name, and the values are of any type.
		/// </summary>
		object this[string name] { get; set; }
	}

	/// <summary>
	/// A service that frees what it holds when the program unloads it.
	/// </summary>
	public interface IService
	{
		void Unload();
	}

	public interface IStatusBarUser
	{
		/// <summary>
		/// Write-only: a caller can switch status bar use on or off but can't read the setting
		/// back.
		/// </summary>
		bool UseStatusBar { set; }
	}
}

namespace Devart.Shell.Docking
{
	public interface IWindow
	{
		string Caption { get; }
		void Activate();
	}
}
