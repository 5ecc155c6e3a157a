/*
 * Declares the contracts for open documents. A document holds named views in a view collection and
 * is shown in a document window. Each view is backed by a control that reports changes and saves
 * and loads its state as XML. A document service creates, finds, saves and closes documents and
 * raises DocumentClosed. A document is tied to a hierarchy node through its Hierarchy and Item
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Devart.Shell.Docking;

namespace Devart.Shell
{
	public interface IDocument : IDisposable
	{
		string Name { get; set; }
		string FileName { get; set; }
		string Moniker { get; }
		IHierarchy Hierarchy { get; set; }
		INode Item { get; set; }
		Guid EditorFactoryId { get; set; }
		IDocumentViewCollection Views { get; }
		string InitialView { get; }
		IDocumentWindow Window { get; set; }
		bool IsNew { get; set; }
		bool ReadOnly { get; set; }
		bool Modified { get; }
		void OnClose();
		/// <summary>
		/// SaveOptions is passed by ref, so the document can change the value the caller goes on to
		/// use.
		/// </summary>
		void OnClosing(ref SaveOptions saveOptions);
		void OnActivate();
		void OnActiveViewChanged(IDocumentView view);
		void OpenView(IDocumentView view);
		string MapLogicalView(string viewName);
		void Load(string moniker);
		void Save();
		void Save(string targetFilePath, int formatIndex, bool saveCopy);
		void SetModified(bool modified);
	}

	public interface IDocumentView
	{
		string Name { get; set; }
		string Caption { get; }
		string UIContext { get; set; }
		string ShortcutContext { get; }
		int ImageId { get; }
		IDocumentViewControl Control { get; set; }
		bool Visible { get; set; }
		bool CanShowWhenHidden { get; }
	}

	public interface IDocumentViewControl : IDisposable
	{
		/// <summary>
		/// Write-only: the document is handed to the control and cannot be read back through this
		/// interface.
		/// </summary>
		IDocument Document { set; }
		bool Modified { get; }
		bool HasDataToSerialize { get; }
		event EventHandler Changed;
		void SaveToXml(XmlWriter writer, bool saveCopy);
		void LoadFromXml(XmlReader reader);
	}

	public interface IDocumentViewCollection : IEnumerable
	{
		int Count { get; }
		/// <summary>
		/// Views can be reached by position or by name; Add returns an int.
		/// </summary>
		IDocumentView this[int index] { get; }
		IDocumentView this[string name] { get; }
		int Add(IDocumentView view);
		void Remove(IDocumentView view);
	}

	public interface IDocumentWindow : IWindow
	{
		IDocument Document { get; }
		IDocumentView ActiveView { get; }
		string HelpContext { get; set; }
		void OpenView(IDocumentView view);
		void OnDocumentStateChanged();
		void ShowNoActivate();
	}

	public interface IHelpContextProvider
	{
		string HelpContext { get; }
	}

	public interface ISupportSplittedLayout
	{
		bool IsMainViewProminent { get; set; }
		bool IsLayoutActive { get; set; }
		IDocumentView MainView { get; set; }
		int MainViewSpace { get; set; }
	}

	/// <summary>
	/// Marks a document that the document service reopens when the program starts again.
	/// </summary>
	public interface IRestorableDocument
	{
	}

	public enum SaveOptions
	{
		None,
		DontSave
	}

	public delegate void DocumentEventHandler(IDocument document);

	public interface IDocumentService : IEnumerable
	{
		event DocumentEventHandler DocumentClosed;
		IDocument FindDocument(string moniker);
		bool IsFileDocument(string moniker);
		IDocument CreateDocument(string moniker, string view, Guid editorFactoryId, bool activate, object data, IHierarchy hierarchy, INode item);
		/// <summary>
		/// Same as the overload above with an extra isNew flag, the counterpart of IDocument.IsNew.
		/// </summary>
		IDocument CreateDocument(string moniker, string view, Guid editorFactoryId, bool activate, object data, IHierarchy hierarchy, INode item, bool isNew);
		bool SaveDocument(IDocument document, SaveOptions saveOptions, string moniker);
		/// <summary>
		/// One SaveOptions value applies to every document in the list.
		/// </summary>
		void CloseDocuments(IList<IDocument> documents, SaveOptions saveOptions);
		void NotifyDocumentChanged(IDocument document, bool modified);
	}
}
