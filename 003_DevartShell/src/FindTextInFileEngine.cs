/*
 * Searches and replaces in a file on disk, read line by line with its detected encoding. Find
 * keeps one line provider and one FindTextByLinesEngine across calls, so each call goes on from
 * the last match, and Dispose closes that provider. FindAll and ReplaceAll each read the file
 * afresh, and ReplaceAll also gives the provider a writer on a temp file for the rewritten lines.
 */
using System.Collections.Generic;
using System.IO;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    public class FindTextInFileEngine : System.IDisposable
    {
        public FindTextInFileEngine(ISearchable target, IFindReplaceParameters parameters)
        {
            this.target = target;
            this.parameters = parameters;
        }

        public void Dispose()
        {
            if (this.lines != null)
                this.lines.Dispose();
        }

        public TextSpan Find()
        {
            // The file is opened on the first Find and stays open until Dispose.
            if (this.engine == null)
            {
                this.lines = this.GetLines(null);
                this.engine = new FindTextByLinesEngine(this.lines, this.parameters);
            }
            return this.engine.Find();
        }

        public bool FindAll(ISearchResultSet results)
        {
            // True when at least one match was added; each result keeps the text of its matched
            // line.
            bool result = false;
            using (var lines = this.GetLines(null))
            {
                var engine = new FindTextByLinesEngine(lines, this.parameters);
                while (true)
                {
                    var next = engine.Find();
                    if (next.IsEmpty)
                        break;
                    results.Add(new SearchResult(target, next, lines[next.Top]));
                    result = true;
                }
            }
            return result;
        }

        public int ReplaceAll(ISearchResultSet results, string tempFile)
        {
            int replacementCount = 0;
            using (var lines = this.GetLines(tempFile))
            {
                var engine = new FindTextByLinesEngine(lines, this.parameters);
                var replacementLines = new List<SearchResult>(1);
                int lastTopIndex = -1;
                while (true)
                {
                    var replaceResult = this.GetReplaceResult(engine, tempFile);
                    if(replaceResult != null)
                        replacementCount ++;
                    // Replacements on one line are held together, and each new one gives its line
                    // text to the earlier ones, so all results for a line show it after its last
                    // replacement. They go into results when a match on another line or the end
                    // comes.
                    if (replaceResult != null && replaceResult.TextSpan.Top == lastTopIndex)
                    {
                        foreach (var line in replacementLines)
                            line.MatchTextLine = replaceResult.MatchTextLine;
                        replacementLines.Add(replaceResult);
                    }
                    else
                    {
                        foreach (var replacementLine in replacementLines)
                            results.Add(replacementLine);
                        replacementLines.Clear();
                        if (replaceResult == null)
                            break;
                        replacementLines.Add(replaceResult);
                    }
                    lastTopIndex = replaceResult.TextSpan.Top;
                }
            }
            return replacementCount;
        }

        #region Private

        private ISearchable target;
        private IFindReplaceParameters parameters;

        private TextByLinesProvider lines;
        private FindTextByLinesEngine engine;

        private TextByLinesProvider GetLines(string tempFile)
        {
            IEnumerator<string> srcEnum = null;
            System.Text.Encoding srcEncoding = System.Text.Encoding.Default;
            StreamWriter writer = null;
            // An IOException while opening the file or the temp file is swallowed, and the
            // provider is built with whatever was opened, possibly null.
            try
            {
                var filePath = target.Moniker;
                srcEncoding = FileUtils.GetFileEncoding(filePath);
                var srcContent = File.ReadLines(filePath, srcEncoding);
                srcEnum = (srcContent != null ? srcContent.GetEnumerator() : null);
                if (!string.IsNullOrEmpty(tempFile))
                {
                    writer = new StreamWriter(tempFile, false, srcEncoding);
                    // Each write reaches the temp file at once.
                    writer.AutoFlush = true;
                }
            }
            catch (IOException) { }
            return new TextByLinesProvider(srcEnum, writer);
        }

        private SearchResult GetReplaceResult(FindTextByLinesEngine engine, string tempFile)
        {
            var match = engine.Find();
            var result = match.IsEmpty ? null : new SearchResult(target, match, engine.Replace(match));

            // With NoSave the original file is not replaced, so each result records the temp file
            // holding the changed text.
            if (result != null && ((this.parameters.Options & FindReplaceOptions.NoSave) != 0))
                result.TempFileName = tempFile;

            return result;
        }

        #endregion
    }
}
