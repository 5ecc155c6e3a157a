using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Contains necessary methods for performing searching and replacing within documents.
	/// </summary>
	public class FindReplaceUtils
	{
		/// <summary>
		/// The maximal length of a line added as search result.
		/// </summary>
		private const int LineLengthLimit = 300;

		/// <summary>
		/// Specifies the ellipsis used if a line's length exceeds the limit.
		/// </summary>
		private const string Ellipsis = "...";

		// Searching:
		//
		private string searchText;			// For viewing purposes
		private string wholeText;
		private Regex searchExpression;
		private FindReplaceOptions searchOptions;
		private int searchDirection;  // +1 forward, -1 backward

		private bool boundPassed;
		private int currentPosition;
		private int startPosition;
		private Match searchMatch;
		private TextAddress searchResult;


		/// <summary>
		/// Initializes a new instance of the FindReplaceUtils class that searches for
		/// the specified search pattern in the specified string using the search options specified.
		/// </summary>
		/// <param name="parameters">
		/// The string to search for a match.
		/// </param>
		/// <param name="where">
		/// The string to search inside.
		/// </param>
		public FindReplaceUtils(IFindReplaceParameters parameters, string where)
			: this(parameters.Pattern, parameters.Options, null, where)
		{ }

		/// <summary>
		/// Initializes a new instance of the FindReplaceUtils class that searches for
		/// the specified search pattern in the specified string using the specified
		/// search options and regular expression matching options.
		/// </summary>
		/// <param name="pattern">
		/// The string to search for a match.
		/// </param>
		/// <param name="options">
		/// A combination of one or more provided search options
		/// that provides more detailed description of the search.
		/// </param>
		/// <param name="regex">
		/// Regular expression, specifying the search pattern.
		/// Is defined automatically, if not specified.
		/// </param>
		/// <param name="where">
		/// The string to search inside.
		/// </param>
		public FindReplaceUtils(string pattern, FindReplaceOptions options, Regex regex, string where)
		{
			searchText = pattern;
			wholeText = where;
			searchOptions = options;
			// Forward search steps +1 and backward search steps -1; UpdatePosition and the
			// offset-to-position walk both rely on this sign.
			searchDirection = ((options & FindReplaceOptions.SearchBackwards) != 0) ? -1 : 1;
			searchExpression = regex ?? MakeRegularExpression();
			// A backward search starts at the end of the text, so its first match is the last one
			// in the text.
			startPosition = currentPosition = ((searchOptions & FindReplaceOptions.SearchBackwards) != 0) ? wholeText.Length : 0;
			boundPassed = false;
		}

		/// <summary>
		/// Specifies the position to start searching from.
		/// </summary>
		public Point StartPosition
		{
			get
			{
				return GetTextPositionByOffset(startPosition);
			}

			set
			{
				boundPassed = false;
				// Moving the start point also resets the wrap state, because IsEndReached compares
				// the current position against this start point.
				startPosition = currentPosition = GetOffsetByTextPosition(value);
			}
		}

		public int StartOffset
		{
			get { return startPosition; }
			set { boundPassed = false; startPosition = currentPosition = value; }
		}

		/// <summary>
		/// Specifies the text to search in.
		/// </summary>
		/// <remarks>
		/// Resets the search context entirely.
		/// Every text change requires a new instance of the FindReplaceUtils class.
		/// </remarks>
		public string Text
		{
			get
			{
				return wholeText;
			}

			set
			{
				// Setting new text clears the last result, because the offsets it holds and the
				// line walk in GetTextPositionByOffset only apply to the old text.
				wholeText = value;
				boundPassed = false;
				searchResult = null;
				startPosition = currentPosition = ((searchOptions & FindReplaceOptions.SearchBackwards) != 0) ? wholeText.Length : 0;
			}
		}

		public Match SearchMatch
		{
			get { return searchMatch; }
		}

		/// <summary>
		/// Gets the result of a search operation, performed on a string.
		/// </summary>
		public ITextAddress SearchResult
		{
			get { return searchResult; }
		}

		/// <summary>
		/// Specifies whether a search on string reached the end.
		/// Is invalid if no search was performed on a string or a new string was provided.
		/// </summary>
		public bool BoundPassed
		{
			get { return boundPassed; }
		}

		public TextAddress GetFirst()
		{
			return GetFirst(true);
		}

		/// <summary>
		/// With byCharMovement true, the next search begins one character past the start of the
		/// match, so overlapping matches are found. With false, it begins one past the last
		/// character, so each match is used only once; replace-all depends on this. An empty match
		/// always moves by one character from its start.
		/// </summary>
		private TextAddress GetFirst(bool byCharMovement)
		{
			searchMatch = null;
			while (!IsEndReached())
			{
				try
				{
					searchMatch = searchExpression.Match(wholeText, currentPosition);
					if (searchMatch.Success)
					{
						int start, end, lastChar;
						start = searchMatch.Index;
						end = start + searchMatch.Length;
						lastChar = end - 1;
						// For an empty match, lastChar is before start, so the position stays at
						// start and UpdatePosition then steps over it by one.
						currentPosition = byCharMovement || lastChar < start ? start : lastChar;

						// A match at or past the start point after wrapping has already been
						// returned once, so the search stops here instead of cycling.
						if (IsEndReached())
							break;

						// The previous result is used as a shortcut for the line count. If the new
						// match lies behind it in the search direction, the search has wrapped and
						// line counting has to start again from the top.
						if (searchResult != null)
						{
							if ((searchDirection > 0 && start < searchResult.StartOffset) ||
								(searchDirection < 0 && start > searchResult.StartOffset))
								searchResult = null;
						}

						TextSpan textSpan = new TextSpan(GetTextPositionByOffset(start, searchResult),
														 GetTextPositionByOffset(end, searchResult));

						searchResult = new TextAddress(string.Empty, textSpan, start, end);
						return searchResult;
					}
				}
				finally
				{
					// This runs on both the return path and the no-match path. A failed match
					// moves the position to the bound, so the search wraps exactly once or ends.
					UpdatePosition(searchMatch.Success);
				}
			}

			searchResult = null;
			return null;
		}

		/// <summary>
		/// Only forward. It scans from the current position to the end of the text and adds one
		/// result per matching line, not per match.
		/// </summary>
		public void GetAllEntries(ISearchable target, IList<ISearchResult> results)
		{
			string line;
			Match match = null;

			int posInline = 0;
			int realLength = 0;
			int lastLine = 0;
			int lineIndex = 0;
			while (currentPosition < wholeText.Length)
			{
				match = searchExpression.Match(wholeText, currentPosition);
				if (!match.Success)
					break;
				currentPosition = match.Index;
				// Moves lastLine to the start of the line after the match and counts the lines
				// passed. lineIndex is left one ahead unless the match is exactly at a line start.
				while (currentPosition > lastLine)
				{
					lastLine = wholeText.IndexOf(Environment.NewLine, lastLine);

					if (lastLine < 0)
						break;
					lastLine += Environment.NewLine.Length;
					lineIndex++;
				}
				int yStart = currentPosition >= lastLine ? lineIndex : lineIndex - 1;
				line = GetLineByPosition(currentPosition, out posInline, out realLength);
				// index is the offset of this line's end.
				int index = currentPosition - posInline + realLength;
				currentPosition += match.Length;

				// If the match ended before or at the line's end, the scan jumps to the next line, so
				// further matches on the same line are not listed again and an empty match at the
				// line's end is not found again.
				if (currentPosition <= index)
					currentPosition = index + Environment.NewLine.Length;

				results.Add(new SearchResult(target, new TextSpan(posInline, yStart, posInline, yStart), line, null));
			}
		}

		public int ReplaceAll(string replaceWith, IList<ISearchResult> results, StreamWriter writer = null)
		{
			List<ITextAddress> oldTextAddresses = new List<ITextAddress>();
			List<ITextAddress> newTextAddresses = new List<ITextAddress>();
			List<string> newValues = new List<string>();

			// 1st stage: calculate new values for all matches
			BuildChanges(replaceWith, ref oldTextAddresses, ref newTextAddresses, ref newValues);
			if (oldTextAddresses.Count > 0)
			{
				if (writer == null)
				{
					StringBuilder newText = ReplaceInString(wholeText, oldTextAddresses, newValues, 0, oldTextAddresses.Count);
					wholeText = newText.ToString();

					int lineStart, lineEnd;
					string line = string.Empty;
					int addedLineIndex = -1;

					// Update result list around affected words
					for (int i = 0; i < newTextAddresses.Count; i++)
					{
						// For i > 0 this passes the current address itself as the line hint, not
						// the previous one.
						ITextAddress prevTextAddress = i > 0 ? newTextAddresses[i] : null;
						Point pos = GetTextPositionByOffset(newTextAddresses[i].StartOffset, prevTextAddress);
						if (addedLineIndex != pos.Y)
						{
							line = GetLineByPosition(newTextAddresses[i].StartOffset, out lineStart, out lineEnd);
							addedLineIndex = pos.Y;
						}

						results.Add(new SearchResult(null, new TextSpan(pos.X, pos.Y, pos.X, pos.Y), line, null));
					}
				}
				else
				{
					ReplaceInStringToStream(wholeText, oldTextAddresses, newTextAddresses, newValues, 0, oldTextAddresses.Count, writer, results);
				}
			}

			return oldTextAddresses.Count;
		}

		/// <summary>
		/// Specifies the result of performing a search.
		/// </summary>
		/// <param name="status">The search status.</param>
		public void ProcessResult(SearchStatus status)
		{
			string searchReport = string.Format(UtilsSR.FindStatus, searchText);
			switch (status)
			{
				case SearchStatus.NoMatches: searchReport += " " + UtilsSR.NotFoundStatus; break;
				case SearchStatus.EndReached: searchReport += " " + UtilsSR.PassedEnd; break;
			}
			if (status != SearchStatus.Normal)
				ServiceManager.StatusBar.SetText(searchReport, true);
			else
				ServiceManager.StatusBar.SetText(searchReport);
		}

		private void UpdatePosition(bool found)
		{
			if (found)
			{
				// Moves one character past the current match in the search direction, so Match
				// does not return the same match again.
				currentPosition += searchDirection;
			}
			else
			{
				currentPosition = searchDirection > 0 ? wholeText.Length : 0;
			}

			// Wraps around only once. After boundPassed is set, IsEndReached stops the search at
			// the start position.
			if (!boundPassed)
			{
				if (searchDirection > 0 && currentPosition >= wholeText.Length)
				{
					currentPosition = 0;
					boundPassed = true;
				}
				else if (searchDirection < 0 && currentPosition <= 0)
				{
					currentPosition = wholeText.Length;
					boundPassed = true;
				}
			}
		}

		/// <summary>
		/// Builds the collections with search results and replacement values.
		/// </summary>
		/// <param name="replaceWith">The text to replace searched values with.</param>
		/// <param name="oldTextAddresses">Receives the collection of search results.</param>
		/// <param name="newTextAddresses">Receives the collection of text addresses as if values already replaced.</param>
		/// <param name="newValues">Receives the collection of replacement values.</param>
		private void BuildChanges(string replaceWith, ref List<ITextAddress> oldTextAddresses, ref List<ITextAddress> newTextAddresses, ref List<string> newValues)
		{
			// lengthDelta is the total length change from earlier replacements. For example,
			// replacing "ab" with "xyz" twice gives the second match a new start of its old start
			// + 1.
			int lengthDelta = 0;
			string regexMatch;
			TextAddress matchAddress;
			while ((matchAddress = GetFirst(false)) != null)
			{
				// Empty matches are skipped, so a pattern such as "x*" inserts nothing between
				// characters.
				if (matchAddress.StartOffset != matchAddress.EndOffset)
				{
					oldTextAddresses.Add(matchAddress);
					TextAddress newTextAddress = (TextAddress)matchAddress.Clone();
					// Only StartOffset is shifted. EndOffset and TextSpan of the clone still refer
					// to the old text.
					newTextAddress.StartOffset += lengthDelta;
					newTextAddresses.Add(newTextAddress);

					regexMatch = searchMatch.Result(replaceWith);
					lengthDelta += regexMatch.Length - searchMatch.Value.Length;
					newValues.Add(regexMatch);
				}
			}
		}

		private Point GetTextPositionByOffset(int offset)
		{
			return GetTextPositionByOffset(offset, null);
		}

		/// <summary>
		/// Walks line by line from the text start (its end when searching backwards), or from the
		/// hint address, toward the offset. X is measured from the start of the line that was reached.
		/// </summary>
		private Point GetTextPositionByOffset(int offset, ITextAddress startPos)
		{
			int lineStartOffset = 0;
			int posOffset = 0;
			int yPos = 0;

			if (startPos != null)
			{
				yPos = startPos.TextSpan.Top;
				posOffset = startPos.StartOffset;
				lineStartOffset = searchDirection > 0 ? GetLineBeginOffset(wholeText, posOffset) : GetLineEndOffset(wholeText, posOffset);
			}
			else if (searchDirection < 0)
			{
				posOffset = wholeText.Length;
				yPos = (wholeText.Length - wholeText.Replace(Environment.NewLine, string.Empty).Length) / Environment.NewLine.Length;
			}
			while (true)
			{
				posOffset = searchDirection > 0 ? GetLineEndOffset(wholeText, posOffset) : GetLineBeginOffset(wholeText, posOffset);
				if ((searchDirection > 0 && offset <= posOffset) || (searchDirection < 0 && offset >= posOffset))
					break;

				// Steps over the newline sequence onto the neighbouring line.
				posOffset += Environment.NewLine.Length * searchDirection;
				yPos += searchDirection;
				lineStartOffset = posOffset;
			}
			// A backward walk stops on the line's beginning.
			return new Point(offset - (searchDirection > 0 ? lineStartOffset : posOffset), yPos);
		}

		/// <summary>
		/// Each line step assumes a following newline exists. A Y beyond the last line makes
		/// IndexOf return -1, and the walk restarts near the beginning.
		/// </summary>
		private int GetOffsetByTextPosition(Point textPos)
		{
			int start = 0;
			for (int i = 0; i < textPos.Y; i++)
			{
				start = wholeText.IndexOf(Environment.NewLine, start);
				start += Environment.NewLine.Length;
			}
			return start + textPos.X;
		}

		#region Replacing

		private static void AddLineResults(IList<ISearchResult> results, List<ITextAddress> TextAddresses, int startIndex, int count, string line)
		{
			if (results == null)
				return;

			int lineEnd = line.IndexOf(Environment.NewLine);
			if (lineEnd < 0)
				lineEnd = line.Length;
			// Only the first line of the text is shown, cut to LineLengthLimit characters plus the
			// ellipsis.
			line = (lineEnd > LineLengthLimit) ?
					line.Substring(0, LineLengthLimit) + Ellipsis :
					line.Substring(0, lineEnd);

			int end = startIndex + count;
			for (int i = startIndex; i < end; i++)
				results.Add(new SearchResult(null, new TextSpan(TextAddresses[i].TextSpan.Start.X, TextAddresses[i].TextSpan.Start.Y,
																TextAddresses[i].TextSpan.End.X, TextAddresses[i].TextSpan.End.Y), line, null));
		}


		/// <summary>
		/// Associates the replacements with documents.
		/// </summary>
		/// <param name="oldValues">Old text addresses.</param>
		/// <param name="newValues">New values.</param>
		/// <param name="orderedCollections">Specifies whether the values are already sorted.</param>
		public static void ReplaceInFiles(List<ITextAddress> oldValues, List<string> newValues, bool orderedCollections)
		{
			ReplaceInFiles(oldValues, newValues, orderedCollections, false);
		}

		public static void MultiReplace(Func<Point, Point, string> getTextSpan,
			Func<Point, Point, string, bool> replaceText, ref Point caretPosition, IEnumerable<KeyValuePair<TextSpan, string>> replaceItems)
		{
			StringBuilder newText = new StringBuilder();
			Point? firstPoint = null;
			Point? lastPoint = null;
			int caretShift = 0;
			// Spans are sorted so the text between neighbouring spans can be copied in order. All
			// items are then written back with a single replaceText call covering the first start
			// to the last end.
			foreach (var item in replaceItems.OrderBy(s => s.Key, new TextSpanComparer()))
			{
				TextSpan span = item.Key;
				if (!firstPoint.HasValue)
					firstPoint = span.Start;
				if (lastPoint.HasValue)
					newText.Append(getTextSpan(lastPoint.Value, span.Start));
				newText.Append(item.Value);
				// Only replacements on the caret's line that start at or before the caret move it.
				// A span that covers the caret first pushes the caret to the span's end, then the
				// length change is added.
				if (span.Top == caretPosition.Y && span.Left <= caretPosition.X)
				{
					if (span.Right > caretPosition.X)
						caretShift += span.Right - caretPosition.X;
					caretShift += item.Value.Length - span.Size.Width;
				}
				lastPoint = span.End;
			}
			if (firstPoint.HasValue && lastPoint.HasValue)
			{
				replaceText(firstPoint.Value, lastPoint.Value, newText.ToString());
				caretPosition.X += caretShift;
			}
		}

		/// <summary>
		/// Associates the replacements with documents.
		/// </summary>
		/// <param name="oldValues">Old text addresses.</param>
		/// <param name="newValues">New values.</param>
		/// <param name="orderedCollections">Specifies whether the values are already sorted.</param>
		public static void ReplaceInFiles(List<ITextAddress> oldValues, List<string> newValues, bool orderedCollections, bool saveCaretPos)
		{
			if (oldValues == null)
				throw new ArgumentNullException("oldValues");
			if (newValues == null)
				throw new ArgumentNullException("newValues");
			// The two lists are parallel and index i pairs old address i with new value i, so
			// their lengths must be equal.
			if (oldValues.Count != newValues.Count)
				throw new ArgumentException();

			int valueCount = newValues.Count;
			if (!orderedCollections)
			{
				ITextAddress[] ovArray = new ITextAddress[oldValues.Count];
				oldValues.CopyTo(ovArray);
				string[] nvArray = new string[newValues.Count];
				newValues.CopyTo(nvArray);
				// Sorting by moniker, then offset, groups all replacements for one document next
				// to each other. The grouping loop below depends on this.
				Array.Sort(ovArray, nvArray, new TextAddressComparer());
				for (int i = 0; i < valueCount; i++)
				{
					oldValues[i] = ovArray[i];
					newValues[i] = nvArray[i];
				}
				ovArray = null;
				nvArray = null;
			}

			// 2nd stage: send updated collections to documents
			//
			int index = 0;
			string moniker;
			int numSame;
			int next;

			IDocumentService dm = ServiceManager.Documents;
			IDocument doc;
			IDocumentView view = null;
			while (index < valueCount)
			{
				moniker = oldValues[index].Moniker;
				numSame = 1;
				// numSame counts the consecutive entries that share this moniker, which is the
				// group size.
				for (next = index + 1; next < valueCount && moniker == oldValues[next].Moniker; next++)
					numSame++;

				// We need to findreplace within document
				//
				doc = null;
				if (dm != null)
				{
					foreach (IDocument d in dm)
					{
						if (d.Moniker == moniker)
						{
							doc = d;
							break;
						}
					}
				}

				bool pendingDocument = false;

				if (doc != null)
				{
					ISearchResult sr = oldValues[index] as ISearchResult;
					if (sr != null)
					{
						// A search result with no editor factory or no view does not go to an open
						// document; its file is edited on disk.
						if (sr.EditorFactoryId == Guid.Empty || string.IsNullOrEmpty(sr.DocumentView))
						{
							doc = null;
						}
						else
						{
							if (sr.EditorFactoryId != doc.EditorFactoryId)
							{
								IDocument d = ServiceManager.Documents.CreateDocument(sr.Moniker, sr.DocumentView, sr.EditorFactoryId,
																				false, null, doc.Hierarchy, doc.Item, false);
								if (d == null)
								{
									doc = null;
									// The editor for this result could not be opened, so this
									// group is skipped: nothing is written in a document or on
									// disk.
									pendingDocument = true;
								}
								else
								{
									doc = d;
								}
							}
							if (doc != null)
							{
								view = doc.Views[sr.DocumentView];
								if (view == null)
									throw new ArgumentException(string.Format("The document '{0}' has no physical view '{1}' where the search was performed.", doc.Name, sr.DocumentView));
							}
						}
					}
					else
					{
						// no relation between source & target
						// usually Find&Replace operation
						//
						string logicalView = doc.MapLogicalView("Text");
						view = doc.Views[logicalView];
						if (view == null)
							doc = null;
					}
				}

				if (!pendingDocument)
				{
					if (doc != null)
					{
						ITextEditor tEditor = view.Control as ITextEditor;
						if (tEditor == null)
						{
							ITextEditSupport support = view.Control as ITextEditSupport;
							tEditor = support != null ? support.Editor : null;
						}

						if (tEditor != null)
						{
							// All replacements in one document form a single compound action, so
							// they can be undone together.
							tEditor.StartCompoundAction(UtilsSR.ReplaceTextAction);
							try
							{
								Point caretPos = tEditor.CaretPosition;
								// A marker is used because the editor keeps it up to date as text
								// changes; the saved caret Point would be stale.
								ITextMarker savedCaretPos = saveCaretPos ?
									tEditor.Markers.Add(TextMarkerType.CaretPosition, new TextSpan(caretPos, caretPos)) : null;
								// iterate backwards for less positions recalculation
								for (int i = index + numSame - 1; i >= index; i--)
									tEditor.ReplaceText(oldValues[i].TextSpan.Start, oldValues[i].TextSpan.End, newValues[i]);
								if (savedCaretPos != null)
								{
									tEditor.CaretPosition = savedCaretPos.TextSpan.Start;
									savedCaretPos.Delete();
								}
							}
							finally
							{
								tEditor.FinishCompoundAction();
							}

							// Only documents backed by an existing file are saved after the edit.
							if (!doc.IsNew && dm.IsFileDocument(doc.Moniker))
								dm.SaveDocument(doc, SaveOptions.None, doc.Moniker);
						}
						else
						{
							throw new InvalidOperationException(string.Format("The text replacement cannot be performed on document '{0}', because it's view '{1}' is not a text editor.", doc.Name, view.Name));
						}
					}
					else
					{
						ReplaceInFile(moniker, oldValues, newValues, index, numSame);
					}
				}
				index += numSame;
			}
		}

		/// <summary>
		/// Replaces the matched text in a text file with new values.
		/// </summary>
		/// <param name="filePath">The file to edit</param>
		/// <param name="oldValues">The collection of text addresses to replace.</param>
		/// <param name="newValues">The values to replace with.</param>
		/// <param name="startIndex">The starting value</param>
		/// <param name="count">Number of values to process.</param>
		public static void ReplaceInFile(string filePath, List<ITextAddress> oldValues, List<string> newValues,
													int startIndex, int count)
		{
			// If "filePath" points to a big file (tens of Mb), attempting to load it entirely would
			// result in exception and abortion of the whole operation. This method uses a straightforward
			// line-based approach that loads only one (which seems reasonable) line at a time.
			//
			int endIndex = startIndex + count;

			// Lines are to be read from a source file, while writing occurs to a temporary file.
			// After search & replacement is complete, move the changed content into the source file.
			//
			string tempFile = Path.GetTempFileName();
			try
			{
				TryFileReadWrite(filePath);

				// Detect file encoding
				//
				Encoding fileEncoding = FileUtils.GetFileEncoding(filePath);

				using (FileStream stream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 10240))
				{
					using (StreamWriter writer = new StreamWriter(stream, fileEncoding))
					{
						long line = 0;
						StringBuilder sb = new StringBuilder();
						foreach (string s in File.ReadLines(filePath, fileEncoding))
						{
							int caret = 0;
							int firstValue = startIndex;
							// Assumes the group is sorted by position and that each span lies
							// within one line. Several spans on one line are applied left to right
							// from caret.
							while (startIndex < endIndex && oldValues[startIndex].TextSpan.Start.Y == line)
							{
								TextSpan span = oldValues[startIndex].TextSpan;
								if (line >= span.Start.Y && line <= span.End.Y)
								{
									if (span.Start.Y == line)
									{
										sb.Append(s.Substring(caret, span.Start.X - caret));
										sb.Append(newValues[startIndex++]);
									}
									// A span that ends at or past the line end leaves caret at 0,
									// so nothing after it is copied from the line.
									caret = span.End.Y == line && span.End.X < s.Length ? span.End.X : 0;
								}
							}
							if (caret > 0)
								sb.Append(s.Substring(caret));

							// Newlines are written between lines only, never after the last one.
							// For this reason a trailing line break in the source is not kept.
							if (line > 0)
								writer.WriteLine(string.Empty);

							// A line with replacements is written as rebuilt, even when it became empty.
							writer.Write((startIndex > firstValue) ? sb.ToString() : s);
							sb.Clear();
							line++;
						}
					}

					// The copy uses the detected encoding but always writes Environment.NewLine,
					// whatever line ending the source had.
					File.Copy(tempFile, filePath, true);
				}
			}
			catch (OutOfMemoryException exc)
			{
				throw new MessageException(exc.Message, exc);
			}
			catch (IOException exc)
			{
				throw new MessageException(exc.Message, exc);
			}
			finally
			{
				try
				{
					File.Delete(tempFile);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Replaces the values in the string.
		/// </summary>
		/// <param name="text">The string to edit.</param>
		/// <param name="refactorItems">The replacement values keyed by the text spans they replace.</param>
		/// <returns>The StringBuilder object, containing the string after replacement.</returns>
		public static StringBuilder ReplaceInString(string text, IEnumerable<KeyValuePair<TextSpan, string>> refactorItems)
		{
			var result = new StringBuilder();
			var reader = new StringReader(text);

			string line = reader.ReadLine();
			// Spans are applied in sorted order. columnShift is the length change on the current line
			// so far, which moves the later spans on the same line. Each span must lie within one
			// line.
			var refactorItemsEnum = refactorItems.OrderBy(s => s.Key, new TextSpanComparer()).GetEnumerator();
			int currentLineIndex = 0;
			int columnShift = 0;
			while (refactorItemsEnum.MoveNext())
			{
				var curChange = refactorItemsEnum.Current;
				var curReplace = curChange.Key;
				while (currentLineIndex < curReplace.Top)
				{
					result.AppendLine(line);
					line = reader.ReadLine();
					columnShift = 0;

					currentLineIndex++;
				}
				// For example, replacing columns 2-5 with "ab" gives columnShift = -1, so the next span
				// on that line moves one column left.
				var txtSpan = new TextSpan(new Point(curReplace.Start.X + columnShift, curReplace.Start.Y), new Point(curReplace.End.X + columnShift, curReplace.End.Y));
				line = line.Substring(0, txtSpan.Left) + refactorItemsEnum.Current.Value + line.Substring(txtSpan.Right);
				columnShift += refactorItemsEnum.Current.Value.Length - curReplace.Size.Width;
			}

			// AppendLine adds a newline after the last changed line; the lines after it are copied
			// as they are.
			return result.AppendLine(line).Append(reader.ReadToEnd());
		}

		/// <summary>
		/// Checks weather file can be read/written. Otherwise raise an exception.
		/// </summary>
		/// <param name="fileName">The file to check.</param>
		private static void TryFileReadWrite(string fileName)
		{
			if (File.Exists(fileName))
			{
				FileAttributes attr = File.GetAttributes(fileName);
				if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					string message = string.Format(StringsRes.SaveReadOnlyFileText, fileName,
						ServiceManager.Shell.ApplicationName);
					int msgResult = ServiceManager.Messages.ShowCustomMessage(null, message, StringsRes.SaveReadOnlyFileCaption,
						CommonHelpKeywords.SaveReadOnly, new string[] { GlossaryRes.OverwriteButton, GlossaryRes.CancelButton }, 0, 1,
						System.Windows.Forms.MessageBoxIcon.Warning);

					// Button 0 is Overwrite. Any other choice cancels the whole operation.
					if (msgResult == 0)
						FileUtils.ClearReadOnlyAttribute(fileName);
					else
						throw new OperationCanceledException();
				}
			}
			else
				throw new MessageException(string.Format(UtilsSR.FileNotFound, fileName));
		}

		/// <summary>
		/// Replaces the values in the string.
		/// </summary>
		/// <param name="originalText">The string to edit.</param>
		/// <param name="oldTextAddresses">The collection of old text addresses.</param>
		/// <param name="newValues">The collection of new values.</param>
		/// <param name="startIndex">The starting value</param>
		/// <param name="count">Number of values to process.</param>
		/// <returns>The StringBuilder object, containing the string after replacement.</returns>
		public static StringBuilder ReplaceInString(string originalText, List<ITextAddress> oldTextAddresses, List<string> newValues, int startIndex, int count)
		{
			if (originalText == null)
				throw new ArgumentNullException("originalText");
			if (oldTextAddresses == null)
				throw new ArgumentNullException("oldValues");
			if (newValues == null)
				throw new ArgumentNullException("newValues");
			if (oldTextAddresses.Count != newValues.Count)
				throw new ArgumentException();

			// Addresses in the range must be sorted by StartOffset and must not overlap, because
			// the text between them is copied by offset.
			int end = startIndex + count;

			// calculate the result string size, to avoid StringBuilder buffer resizing
			int counter;
			int newLength = originalText.Length;
			for (counter = startIndex; counter < end; counter++)
			{
				newLength -= (oldTextAddresses[counter].EndOffset - oldTextAddresses[counter].StartOffset);
				newLength += newValues[counter].Length;
			}

			StringBuilder textResultWalker = new StringBuilder(newLength);
			int prevOffset = 0;

			for (counter = startIndex; counter < end; counter++)
			{
				int lengthToAppend = oldTextAddresses[counter].StartOffset - prevOffset;
				if (lengthToAppend > 0)
				{
					textResultWalker.Append(originalText, prevOffset, lengthToAppend);
				}
				textResultWalker.Append(newValues[counter]);
				prevOffset = oldTextAddresses[counter].EndOffset;
			}

			if (prevOffset < originalText.Length)
			{
				textResultWalker.Append(originalText, prevOffset, originalText.Length - prevOffset);
			}

			return textResultWalker;
		}

		private static void ReplaceInStringToStream(string originalText, List<ITextAddress> oldTextAddresses, List<ITextAddress> newTextAddresses,
			List<string> newValues, int startIndex, int count, StreamWriter writer, IList<ISearchResult> results = null)
		{
			if (originalText == null)
				throw new ArgumentNullException("originalText");
			if (oldTextAddresses == null)
				throw new ArgumentNullException("oldTextAddresses");
			if (newTextAddresses == null)
				throw new ArgumentNullException("newTextAddresses");
			if (newValues == null)
				throw new ArgumentNullException("newValues");
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (oldTextAddresses.Count != newValues.Count)
				throw new ArgumentException();

			int end = startIndex + count;

			int counter = startIndex;
			int currentLineIndex = 0;
			int currentOffset = 0;
			StringBuilder sBuilder = new StringBuilder();

			// write not matched part of initial file
			Action<int> writeNotMatched = (index) =>
			{
				// Writes the text from currentOffset up to the start of the line that holds the
				// match, which is the match start minus its column.
				int notMatchedLength = oldTextAddresses[index].StartOffset - oldTextAddresses[index].TextSpan.Start.X - currentOffset;
				writer.Write(originalText.Substring(currentOffset, notMatchedLength));
				currentOffset += notMatchedLength;
				currentLineIndex = newTextAddresses[index].TextSpan.Start.Y;
			};

			if (oldTextAddresses.Count > startIndex)
			{
				Point pos = oldTextAddresses[startIndex].TextSpan.Start;
				if (pos.Y > currentLineIndex)
					writeNotMatched(startIndex);
			}

			// The loop runs to end inclusive. The extra pass flushes the last line and writes the
			// rest of the text.
			for (counter = startIndex; counter <= end; counter++)
			{
				// A change of line flushes the line built so far, finishing with its own newline,
				// and records a result for each match on it.
				if (counter == end || newTextAddresses[counter].TextSpan.Start.Y > currentLineIndex)
				{
					int lineLength = GetLineEndOffset(originalText, currentOffset, includeNewLine: true)
									- currentOffset;
					sBuilder.Append(originalText.Substring(currentOffset, lineLength));
					currentOffset += lineLength;

					string line = sBuilder.ToString();
					sBuilder.Length = 0;
					writer.Write(line);

					// add found result line containing [counter - startIndex] values
					AddLineResults(results, newTextAddresses, startIndex, counter - startIndex, line);
					startIndex = counter;

					if (counter < end)
					{
						currentLineIndex++;
						if (oldTextAddresses[counter].TextSpan.Start.Y > currentLineIndex)
							writeNotMatched(counter);
					}
					else if (currentOffset < originalText.Length)
					{
						writer.Write(originalText.Substring(currentOffset, originalText.Length - currentOffset));
					}
				}
				if (counter < end)
				{
					int lengthToAppend = oldTextAddresses[counter].StartOffset - currentOffset;

					if (lengthToAppend > 0)
						sBuilder.Append(originalText.Substring(currentOffset, lengthToAppend));
					sBuilder.Append(newValues[counter]);
					currentOffset = oldTextAddresses[counter].EndOffset;
				}
			}
		}

		#endregion


		#region class TextAddressComparer
		private class TextAddressComparer : IComparer<ITextAddress>
		{
			#region IComparer<ITextAddress> Members

			/// <summary>
			/// string.Compare is culture-sensitive. Only same-moniker entries need to be next to
			/// each other for the grouping to work.
			/// </summary>
			public int Compare(ITextAddress x, ITextAddress y)
			{
				int res = string.Compare(x.Moniker, y.Moniker);
				if (res == 0)
					return x.StartOffset - y.StartOffset;
				else
					return res;
			}

			#endregion
		}
		#endregion


		#region Regex matching utilities

		private Regex MakeRegularExpression()
		{
			string regex = MiscUtils.ExcludeEscapeCharacters(searchText);
			RegexOptions opts = RegexOptions.Multiline;
			if ((searchOptions & FindReplaceOptions.SearchBackwards) != 0)
				opts |= RegexOptions.RightToLeft;
			if ((searchOptions & FindReplaceOptions.MatchCase) == 0)
				opts |= RegexOptions.IgnoreCase;
			// A word boundary \b is used at the end that is a letter or digit. A non-word end gets
			// \B, so punctuation-edged terms still need to be next to non-word characters.
			if ((searchOptions & FindReplaceOptions.WholeWordsOnly) != 0 && !string.IsNullOrEmpty(regex))
				regex = (System.Char.IsLetterOrDigit(regex[0]) ? @"\b" : @"\B") + regex +
						(System.Char.IsLetterOrDigit(regex[regex.Length - 1]) ? @"\b" : @"\B");
			try
			{
				return new Regex(regex, opts);
			}
			catch (System.ArgumentException exc)
			{
				// An invalid pattern shows an error and then cancels, instead of letting
				// ArgumentException escape.
				ServiceManager.Messages.ShowError(null, UtilsSR.InvalidRegex, exc.Message);
				throw new OperationCanceledException();
			}
		}
		#endregion


		#region Utilities for searching in a text

		// Returns the offset of a line begin relative to the text
		//
		private static int GetLineBeginOffset(string text, int wordOffset)
		{
			int len = Environment.NewLine.Length;
			// Starts searching before the offset, so an offset just after a newline maps to that
			// line's start and not the previous line's.
			wordOffset -= len;
			if (wordOffset < 0)
				wordOffset = 0;
			while (wordOffset > 0)
			{
				if (String.Compare(text, wordOffset, Environment.NewLine, 0, len) == 0)
				{
					wordOffset += len;
					break;
				}
				wordOffset--;
			}
			return wordOffset;
		}

		// Returns the offset of a line end relative to the text
		//
		private static int GetLineEndOffset(string text, int wordOffset, bool includeNewLine = false)
		{
			wordOffset = text.IndexOf(Environment.NewLine, wordOffset);
			if (includeNewLine && wordOffset >= 0)
				wordOffset = wordOffset + Environment.NewLine.Length;
			// A missing newline means the line ends at the end of the text.
			return wordOffset >= 0 ? wordOffset : text.Length;
		}

		// Returns whole line containing specified position, position
		// of result in line respectively real line length
		//
		private string GetLineByPosition(int wordPos, out int posInLine, out int realLineLength)
		{
			int startLine = GetLineBeginOffset(wholeText, wordPos);
			posInLine = wordPos - startLine;

			int endLine = GetLineEndOffset(wholeText, wordPos);
			realLineLength = endLine - startLine;

			return (realLineLength > LineLengthLimit)
					? (wholeText.Substring(startLine, LineLengthLimit) + Ellipsis)
					: wholeText.Substring(startLine, realLineLength);
		}

		private bool IsEndReached()
		{
			// The search is over only after wrapping, once the position has come back to the start
			// point from the searching side.
			if (boundPassed)
				if ((searchDirection > 0 && currentPosition >= startPosition) ||
					(searchDirection < 0 && currentPosition <= startPosition))
					return true;

			return false;
		}
		#endregion
	}
}
