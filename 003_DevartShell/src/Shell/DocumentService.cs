using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Devart.Shell
{
	/// <summary>
	/// Makes a document for a moniker in a view; registered with the document service per editor
	/// factory id.
	/// </summary>
	public delegate IDocument DocumentFactory(string moniker, string view, object data, IHierarchy hierarchy, INode item, bool isNew);

	/// <summary>
	/// Keeps the open documents; an editor factory makes each new one.
	/// </summary>
	public class DocumentService : IDocumentService
	{
		private readonly List<IDocument> documents = new List<IDocument>();
		private readonly Dictionary<Guid, DocumentFactory> factories = new Dictionary<Guid, DocumentFactory>();

		public event DocumentEventHandler DocumentOpened;
		public event DocumentEventHandler DocumentChanged;
		public event DocumentEventHandler DocumentClosed;

		public void RegisterEditorFactory(Guid editorFactoryId, DocumentFactory factory)
		{
			factories[editorFactoryId] = factory;
		}

		public IEnumerator GetEnumerator()
		{
			return documents.ToArray().GetEnumerator();
		}

		public IDocument FindDocument(string moniker)
		{
			return documents.Find(d => string.Equals(d.Moniker, moniker, StringComparison.OrdinalIgnoreCase));
		}

		public bool IsFileDocument(string moniker)
		{
			return !string.IsNullOrEmpty(moniker) && Path.IsPathRooted(moniker) && File.Exists(moniker);
		}

		public IDocument CreateDocument(string moniker, string view, Guid editorFactoryId, bool activate, object data, IHierarchy hierarchy, INode item)
		{
			return CreateDocument(moniker, view, editorFactoryId, activate, data, hierarchy, item, !IsFileDocument(moniker));
		}

		/// <summary>
		/// An open document with the moniker and factory is given back; otherwise the factory makes
		/// a new one, or null comes back when no factory is registered under the id.
		/// </summary>
		public IDocument CreateDocument(string moniker, string view, Guid editorFactoryId, bool activate, object data, IHierarchy hierarchy, INode item, bool isNew)
		{
			IDocument document = FindDocument(moniker);
			if (document == null || document.EditorFactoryId != editorFactoryId) {
				DocumentFactory factory;
				if (!factories.TryGetValue(editorFactoryId, out factory))
					return null;
				document = factory(moniker, view, data, hierarchy, item, isNew);
				if (document == null)
					return null;
				document.EditorFactoryId = editorFactoryId;
				documents.Add(document);
				if (DocumentOpened != null)
					DocumentOpened(document);
			}
			if (activate && document.Window != null)
				document.Window.Activate();
			return document;
		}

		/// <summary>
		/// Saves the document to the moniker unless told not to; false when it was not saved.
		/// </summary>
		public bool SaveDocument(IDocument document, SaveOptions saveOptions, string moniker)
		{
			if (saveOptions == SaveOptions.DontSave)
				return false;
			if (string.Equals(moniker, document.Moniker, StringComparison.OrdinalIgnoreCase))
				document.Save();
			else
				document.Save(moniker, 0, false);
			return true;
		}

		public void CloseDocuments(IList<IDocument> documents, SaveOptions saveOptions)
		{
			foreach (IDocument document in documents) {
				SaveOptions options = saveOptions;
				document.OnClosing(ref options);
				if (document.Modified)
					SaveDocument(document, options, document.Moniker);
				this.documents.Remove(document);
				document.OnClose();
				if (DocumentClosed != null)
					DocumentClosed(document);
				document.Dispose();
			}
		}

		public void NotifyDocumentChanged(IDocument document, bool modified)
		{
			if (DocumentChanged != null)
				DocumentChanged(document);
		}
	}
}
