/*
 * Serves an enumerator's lines by index, moving forward only and holding just the current line,
 * which the indexer setter or Replace may edit. With a writer attached, the outgoing line is
 * written each time the indexer moves on, and the held line is written on Dispose. MoveTo advances
 * the shared source and records where it ends, and Eof and Count probe one line ahead through it.
 * StringByLinesProvider supplies the lines of a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Devart.Shell
{
    /// <summary>
    /// Provides text by lines.
    /// </summary>
    public class TextByLinesProvider : ITextByLinesProvider, IDisposable
    {
        IEnumerator<string> source;
        StreamWriter writer;
        string currentLine;

        /// <summary>
        /// position counts lines pulled from source, with -1 before the first. current is the index
        /// of the line in currentLine. end, once set, is the source's line count.
        /// </summary>
        int position = -1;
        int current = -1;
        int end = -1;

        public TextByLinesProvider(IEnumerator<string> source, StreamWriter writer = null)
        {
            this.source = source;
            this.writer = writer;
        }

        #region ITextByLinesProvider Members

        /// <summary>
        /// Returns line by index.
        /// </summary>
        /// <param name="index">Line index (0 based).</param>
        public string this[int index]
        {
            get
            {
                // The caller may not skip ahead: any index above current+1 throws.
                if (index - current > 1)
                {
                    throw new ArgumentException("Requested index should be the same as previous requested or greater than it for 1");
                }
                if (index != current)
                {
                    if(MoveTo(index))
                    {
                        // Before currentLine is replaced, the outgoing line goes to the writer
                        // with any edits made through the setter or Replace. The current >= 0
                        // check skips this on the first read.
                        if (writer != null && current >= 0)
                        {
                            writer.WriteLine(currentLine);
                        }
                        currentLine = source.Current;
                        current = index;
                    }
                    else
                    {
                        return null;
                    }
                }
                return currentLine;
            }
            set { currentLine = value; }
        }

        /// <summary>
        /// Returns end of text.
        /// </summary>
        public Point End
        {
            get { return new Point(int.MaxValue, Count - 1); }
        }

        /// <summary>
        /// A lower bound while reading: the lines seen plus one probed line. For example, with a
        /// two-line source after reading index 1, the probe fails and Count is 2, so End is
        /// (int.MaxValue, 1).
        /// </summary>
        int Count
        {
            get
            {
                if (Eof)
                    return current + 1;
                return current + 2;
            }
        }

        bool Eof
        {
            get
            {
                // Probes one line ahead by moving the source. The next indexer call picks up that
                // line without another MoveNext.
                return !MoveTo(current + 1);
            }
        }

        /// <summary>
        /// Returns start of text.
        /// </summary>
        public Point Start
        {
            get { return Point.Empty; }
        }

        /// <summary>
        /// Check line hidden or not
        /// </summary>
        public bool IsLineHidden(int line)
        {
            return false;
        }

        #endregion

        #region ITextSource Members

        public string Replace(string replaceWith, TextSpan span)
        {
            // Edits only the held line, using Left and Right as column offsets: "abcdef" with Left
            // 1, Right 3 and "X" becomes "aXdef".
            currentLine = currentLine.Remove(span.Left, span.Right - span.Left).Insert(span.Left, replaceWith);
            return currentLine;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (source != null)
                source.Dispose();
            if (writer != null)
            {
                // Write, not WriteLine, so the output gets no trailing line break after the last
                // line.
                writer.Write(currentLine);
                writer.Close();
            }
        }

        #endregion

        bool MoveTo(int index)
        {
            // Once end is known, indexes at or past it fail without calling MoveNext again on the
            // exhausted source.
            if (source == null || (end >= 0 && index >= end))
                return false;
            while (position < index)
            {
                if (!source.MoveNext())
                {
                    // position was the last valid index, so end becomes one past it, which is the
                    // line count.
                    end = position = position + 1;
                    return false;
                }
                if (writer != null && position < current)
                {
                    writer.WriteLine(source.Current);
                }
                position++;
            }
            return true;
        }
    }

    /// <summary>
    /// Provides string text by lines.
    /// </summary>
    public class StringByLinesProvider : TextByLinesProvider
    {
        public StringByLinesProvider(string source)
            : base(new StringReaderEnumerator(new StringReader(source)))
        {
        }

        class StringReaderEnumerator : IEnumerator<string>
        {
            StringReader reader;

            string currentLine;

            public StringReaderEnumerator(StringReader reader)
            {
                this.reader = reader;
            }

            #region IEnumerator<string> Members

            public string Current
            {
                get { return currentLine;}
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                reader.Close();
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                currentLine = reader.ReadLine();
                return currentLine != null;
            }

            public void Reset()
            {
                currentLine = null;
            }

            #endregion
        }
    }
}
