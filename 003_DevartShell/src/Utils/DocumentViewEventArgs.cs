/*
 * Carries the view involved in a document view event, such as a view just added to a collection.
 */
using System;
using Devart.Shell.Interfaces;

namespace Devart.Shell.Utils
{
	class DocumentViewEventArgs : EventArgs
	{
		IDocumentView documentView;

		public DocumentViewEventArgs(IDocumentView view)
		{
			this.documentView = view;
		}

		public IDocumentView DocumentView
		{
			get { return this.documentView; }
		}
	}
}
