/*
 * Defines TextSpan, a value type made of a start point and an end point with equality, hashing,
 * shifting and an Empty marker. The interfaces built on it describe text addresses, find and
 * replace parameters with their flag enums, searchable targets that find, mark and replace, search
 * results that point back to their target, and editors and text buffers. ISearchResult joins the
 * two sides: it carries a TextSpan through ITextAddress and refers to the ISearchable that
 * produced it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell
{
	/// <summary>
	/// A span of text from a start point to an end point; X is the column and Y the line.
	/// </summary>
	public struct TextSpan : IEquatable<TextSpan>
	{
		/// <summary>
		/// Empty has -1 in all four coordinates, and IsEmpty compares against exactly that. The
		/// span (0,0)-(0,0), which is also default(TextSpan), is therefore not empty.
		/// </summary>
		public static readonly TextSpan Empty = new TextSpan(-1, -1, -1, -1);

		private readonly Point start;
		private readonly Point end;

		public TextSpan(Point start, Point end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Left and top give the start, right and bottom the end. The order is never checked, so an
		/// end may come before the start.
		/// </summary>
		public TextSpan(int left, int top, int right, int bottom)
			: this(new Point(left, top), new Point(right, bottom))
		{
		}

		public Point Start { get { return start; } }
		public Point End { get { return end; } }
		public int Left { get { return start.X; } }
		public int Top { get { return start.Y; } }
		public int Right { get { return end.X; } }
		public int Bottom { get { return end.Y; } }
		/// <summary>
		/// The size is end minus start. For example, (2,3)-(10,5) gives width 8 and height 2; a
		/// reversed span gives negative values.
		/// </summary>
		public Size Size { get { return new Size(end.X - start.X, end.Y - start.Y); } }
		public bool IsEmpty { get { return Equals(Empty); } }

		public TextSpan Shift(int dx, int dy)
		{
			// Moves both points by the same amount, so the size is kept; (1,1)-(4,2) shifted by
			// (2,3) becomes (3,4)-(6,5).
			return new TextSpan(start.X + dx, start.Y + dy, end.X + dx, end.Y + dy);
		}

		public bool Equals(TextSpan other)
		{
			// Two spans are equal only when both points match coordinate for coordinate.
			return start == other.start && end == other.end;
		}

		public override bool Equals(object obj)
		{
			// Returns false for null and for any boxed value that isn't a TextSpan.
			return obj is TextSpan && Equals((TextSpan)obj);
		}

		public override int GetHashCode()
		{
			// Shifting the end's hash by 7 before the XOR means a span and the same span with
			// start and end swapped usually hash differently. Equal spans always hash the same.
			return start.GetHashCode() ^ (end.GetHashCode() << 7);
		}

		public static bool operator ==(TextSpan left, TextSpan right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextSpan left, TextSpan right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			// For example, (1,2)-(3,4) prints as "(1,2)-(3,4)" and Empty prints as
			// "(-1,-1)-(-1,-1)".
			return string.Format("({0},{1})-({2},{3})", start.X, start.Y, end.X, end.Y);
		}
	}

	public interface ITextAddress : ICloneable
	{
		string Moniker { get; set; }
		TextSpan TextSpan { get; set; }
		int StartOffset { get; set; }
		int EndOffset { get; set; }
	}

	/// <summary>
	/// Each value is its own bit, so options combine; MatchCase | WholeWordsOnly is 0x3.
	/// </summary>
	[Flags]
	public enum FindReplaceOptions
	{
		None = 0,
		MatchCase = 0x1,
		WholeWordsOnly = 0x2,
		SearchBackwards = 0x4,
		Cycled = 0x8,
		SearchHidden = 0x10,
		NoSave = 0x20,
		SubFolders = 0x40,
		FileNamesOnly = 0x80
	}

	/// <summary>
	/// This enum has no flags, so a pattern is exactly one of the three kinds.
	/// </summary>
	public enum FindReplacePattern
	{
		Text,
		RegularExpressions,
		WildCards
	}

	/// <summary>
	/// Flags, so ISearchable.SupportedOperations can report several operations at once, such as
	/// Find | ReplaceAll, which is 0x5.
	/// </summary>
	[Flags]
	public enum FindReplaceOperations
	{
		None = 0,
		Find = 0x1,
		ReplaceCurrent = 0x2,
		ReplaceAll = 0x4
	}

	public class FindReplaceParametersChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A named set of folders to search in; Folders is a ';'-separated list.
	/// </summary>
	public interface IFolderSet
	{
		string Folders { get; }
	}

	public interface IFindReplaceParameters
	{
		string Pattern { get; }
		string ReplacePattern { get; }
		FindReplaceOptions Options { get; }
		FindReplacePattern PatternType { get; }
		bool CancelRequested { get; }
		string FileMask { get; }
		IFolderSet CurrentFolderSet { get; }
		event EventHandler<FindReplaceParametersChangedEventArgs> Changed;
	}

	public enum SearchResultState
	{
		Normal,
		Replaced
	}

	/// <summary>
	/// Through ITextAddress a result carries a moniker, span and offsets; Target refers back to the
	/// ISearchable that GoToResult works with.
	/// </summary>
	public interface ISearchResult : ITextAddress
	{
		ISearchable Target { get; }
		string LocationInfo { get; set; }
		string MatchTextLine { get; set; }
		string Description { get; }
		string DocumentView { get; }
		Guid EditorFactoryId { get; }
		string TempFileName { get; }
	}

	public interface ISearchResultSet
	{
		void Add(ISearchResult result);
	}

	/// <summary>
	/// The selection of a search target that find and replace work in.
	/// </summary>
	public interface ITargetSelection
	{
	}

	public interface ITextSearchProvider
	{
		int ItemCount { get; }
		ITextSearchProvider NextTarget { get; }
		ITextSearchProvider SearchTarget { get; }
	}

	public interface ITextSearchProviderEx : ITextSearchProvider
	{
		bool ChangeTarget(ITextSearchProvider target);
		void Reset();
	}

	public interface ISearchable
	{
		string Moniker { get; }
		string DocumentView { get; }
		Guid EditorFactoryId { get; }
		string CurrentText { get; }
		ITargetSelection TargetSelection { get; }
		FindReplaceOperations SupportedOperations { get; }
		bool Find(IFindReplaceParameters parameters);
		bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results);
		bool FindNext();
		void GoToResult(ISearchResult searchResult);
		void HighlightMatch(TextSpan matchSpan);
		int MarkAll(IFindReplaceParameters parameters, bool clearPrevious);
		bool ReplaceCurrent(IFindReplaceParameters parameters);
		int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results);
		void TrackResults(IList<ISearchResult> results);
	}

	public enum TextMarkerType
	{
		CaretPosition
	}

	public interface ITextMarker
	{
		TextSpan TextSpan { get; }
		void Delete();
	}

	public interface ITextMarkerCollection
	{
		ITextMarker Add(TextMarkerType type, TextSpan span);
	}

	public interface ITextEditor
	{
		Point CaretPosition { get; set; }
		ITextMarkerCollection Markers { get; }
		/// <summary>
		/// Names the group of edits that FinishCompoundAction closes.
		/// </summary>
		void StartCompoundAction(string name);
		void FinishCompoundAction();
		void ReplaceText(Point start, Point end, string text);
	}

	public interface ITextEditSupport
	{
		ITextEditor Editor { get; }
	}
}

namespace Devart.Shell.LanguageService
{
	public class TextChangedEventArgs : EventArgs
	{
	}

	public interface ITextBuffer
	{
		string Text { get; set; }
		int TextLength { get; }
		bool StringsAvailable { get; }
		IList<string> Strings { get; }
		event EventHandler TextChanged;
	}

	/// <summary>
	/// Adds IDisposable to the buffer, so whoever holds an ICodeEditorBuffer has to dispose it.
	/// </summary>
	public interface ICodeEditorBuffer : ITextBuffer, IDisposable
	{
	}

	public interface ICodeEditor
	{
		string Text { get; set; }
		/// <summary>
		/// ICodeEditor.TextChanged passes TextChangedEventArgs, while ITextBuffer.TextChanged uses
		/// the plain EventHandler.
		/// </summary>
		int TextLength { get; }
		event EventHandler<TextChangedEventArgs> TextChanged;
	}

	public interface ITextEditorEx
	{
		IList<string> Lines { get; }
	}
}
