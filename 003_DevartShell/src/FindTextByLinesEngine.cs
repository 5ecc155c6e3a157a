/*
 * Searches a line-based text provider one line at a time with a literal or regular expression
 * engine and returns each match as a TextSpan on a single line. The cursor currentPos holds the
 * column and line where the next scan starts, and after each scan GetNextPoint moves it past the
 * match or to the next or previous line. With the Cycled option, reaching the end wraps to the
 * other end, and the search stops once the cursor comes back to its starting point. Replace writes
 * the new text through the provider and moves the cursor by the change in length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell
{
    // matching point defined (x, y) where "x" zero based index of char to start match and "y" index of text line at text provider
    public class FindTextByLinesEngine
    {
        public FindTextByLinesEngine(ITextByLinesProvider lines, IFindReplaceParameters parameters)
            : this(lines, parameters, lines.Start, true)
        { }

        /// <summary>
        /// With forwardOnly true the search always runs down, even when SearchBackwards is set; the
        /// shorter constructor starts at the provider's Start this way.
        /// </summary>
        public FindTextByLinesEngine(ITextByLinesProvider lines, IFindReplaceParameters parameters, Point start, bool forwardOnly)
        {
            this.Parameters = parameters;
            this.Lines = lines;
            this.startPos = start;

            this.engine = CreateEngine(forwardOnly);
            this.currentPos = start;
            this.searchUp = !forwardOnly && ((parameters.Options & FindReplaceOptions.SearchBackwards) != 0);
            this.cycled = (parameters.Options & FindReplaceOptions.Cycled) != 0;
            this.searchHidden = (parameters.Options & FindReplaceOptions.SearchHidden) != 0;
        }

        public TextSpan Find()
        {
            while (!Parameters.CancelRequested && !IsEndReached)
            {
                int yIndex = currentPos.Y;
                int start;
                // A hidden line counts as a scan with no match unless SearchHidden is set, so the
                // cursor just moves on to the next line.
                int xIndex = (searchHidden || !Lines.IsLineHidden(yIndex)) ? engine.Find(GetLineText(out start), start) : -1;

                currentPos = GetNextPoint(ref xIndex);
                if (xIndex >= 0)
                    return new TextSpan(xIndex, yIndex, xIndex + engine.MatchValue.Length, yIndex);
            }

            return TextSpan.Empty;
        }

        /// <summary>
        /// Calls Find until it comes back empty; in cycled mode that ends after one wrap.
        /// </summary>
        public IList<TextSpan> FindAll()
        {
            var result = new List<TextSpan>();
            while (true)
            {
                var match = Find();
                if (match.IsEmpty)
                    break;
                result.Add(match);
            }
            return result;
        }

        public string Replace(TextSpan span)
        {
            string newText = ReplaceWith;
            string result = Lines.Replace(newText, span);
            // Keeps the cursor just after the new text. Match "ab" at 3..5 replaced by "xyz": the
            // cursor was at 5 and moves by 3 - 2 to 6. An empty match counts as width 1, the step
            // GetNextPoint took for it.
            this.currentPos.X += newText.Length - Math.Max(span.Right - span.Left, 1);
            return result;
        }

        public string LastMatch { get { return engine.MatchValue; } }

        public ITextByLinesProvider Lines { get; private set; }

        public IFindReplaceParameters Parameters { get; private set; }

        public string ReplaceWith { get { return engine.ReplaceWith; } }

        #region Private

        private IFindTextEngine engine;
        private bool searchUp;
        private bool cycled;
        private bool searchHidden;
        private Point startPos;
        private Point currentPos;
        private bool eofReached;

        private bool Eof
        {
            get
            {
                if (searchUp)
                    return this.currentPos.Y < 0 || (this.currentPos.Y == 0 && !(this.currentPos.X > 0));
                var end = this.Lines.End;
                return this.currentPos.Y > end.Y || (this.currentPos.Y == end.Y && !(this.currentPos.X < end.X));
            }
        }

        private bool IsEndReached
        {
            get
            {
                if (this.cycled)
                {
                    if (this.eofReached)
                    {
                        if (searchUp)
                            return this.currentPos.Y < this.startPos.Y || (this.currentPos.Y == this.startPos.Y && !(this.currentPos.X > this.startPos.X));
                        return this.currentPos.Y > this.startPos.Y || (this.currentPos.Y == this.startPos.Y && !(this.currentPos.X < this.startPos.X));
                    }
                    eofReached = Eof;
                    if (eofReached)
                    {
                        this.currentPos = this.searchUp ? this.Lines.End : this.Lines.Start;
                        return IsEndReached;
                    }
                    return false;
                }
                return Eof;
            }
        }

        /// <summary>
        /// The line up to where the search ends, and in start the column where it begins; the
        /// engines get the text before start too.
        /// </summary>
        private string GetLineText(out int start)
        {
            var index = this.currentPos.X;
            var line = this.currentPos.Y;
            var text = this.Lines[line];
            int length;
            if (searchUp)
            {
                // Up, the scan covers the line from its start (Start.X on the provider's first
                // line) to the cursor; down, it covers from the cursor, clamped to the line
                // length, to the line end or End.X on the last line. With "hello world" and the
                // cursor at column 20 going down, start is 11 and the length 0, so nothing can
                // match.
                start = line == this.Lines.Start.Y ? this.Lines.Start.X : 0;
                length = Math.Max(Math.Min(index, text.Length) - start, 0);
            }
            else
            {
                start = Math.Min(index, text.Length);
                length = line == this.Lines.End.Y ? Math.Max(Math.Min(this.Lines.End.X, text.Length) - start, 0) : text.Length - start;
            }
            return text.Substring(0, start + length);
        }

        private IFindTextEngine CreateEngine(bool forwardOnly)
        {
            // Text patterns use the KMP engine; regular expressions and wildcards use the regex
            // engine.
            if (Parameters.PatternType == FindReplacePattern.Text)
                return new KMPFindTextEngine(Parameters, forwardOnly);
            return new RegexFindTextEngine(Parameters, forwardOnly);
        }

        private Point GetNextPoint(ref int matchIndex)
        {
            int x = this.currentPos.X;
            int y = this.currentPos.Y;
            if (matchIndex < 0)
            {
                x = searchUp && (y - 1 >= 0) ? this.Lines[y - 1].Length : 0;
                y = searchUp ? y - 1 : y + 1;
            }
            else
            {
                // Searching forward resumes after the match, so each match is found once (an empty
                // one moves on by a char). Searching up, the next scan ends just before the match,
                // so a match can reach the cursor but never overlap it.
                x = searchUp ? matchIndex - 1 : matchIndex + Math.Max(engine.MatchValue.Length, 1);
            }
            return new Point(x, y);
        }

        #endregion
    }
}
