/*
 * Holds one error-list entry: a category, a description, the document moniker and a text span from
 * which Line and Column are read. The constructor also copies the moniker into Location, and after
 * that the two can be set separately. Setting Line moves the whole span so that its height is
 * kept.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Interfaces;

namespace Devart.Shell.Utils
{
	public class Error: IError
	{
		public Error(IErrorProvider errorProvider, ErrorCategory category, string description, string moniker, TextSpan span)
		{
			this.errorProvider = errorProvider;
			this.category = category;
			this.description = description;
			this.moniker = moniker;
			this.location = moniker;
			this.span = span;
		}

		ErrorCategory category;
		public ErrorCategory Category
		{
			get { return category; }
			set { category = value; }
		}

		public int Column
		{
			get { return span.Left; }
		}

		string description;
		public string Description
		{
			get { return description; }
		}

		public Guid EditorFactoryId
		{
			get { return editorFactoryId; }
			set { editorFactoryId = value; }
		}

		IErrorProvider errorProvider;
		public IErrorProvider ErrorProvider
		{
			get { return errorProvider; }
			set { errorProvider = value; }
		}

		public int Line
		{
			get { return span.Top; }
			set { span = span.Shift(0, value - span.Top); }
		}

		string location;
		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		string moniker;
		public string Moniker
		{
			get { return moniker; }
			set { moniker = value; }
		}

		Guid editorFactoryId = Guid.Empty;
		TextSpan span;
		public TextSpan Span
		{
			get { return span; }
		}

		object tag;

		List<ITextMarker> markers = new List<ITextMarker>(5);
		public List<ITextMarker> Markers
		{
			get { return markers; }
		}
	}
}
