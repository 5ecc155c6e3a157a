using System;
using System.Text.RegularExpressions;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    internal class RegexFindTextEngine: IFindTextEngine
    {
        public RegexFindTextEngine(IFindReplaceParameters parameters, bool forwardOnly)
        {
            this.parameters = parameters;
            InitRegex(forwardOnly);
        }

        public string MatchValue
        {
            get
            {
                return lastMatch == null || !lastMatch.Success ? null : lastMatch.Value;
            }
        }

        public string ReplaceWith
        {
            get
            {
                // $1-style groups in the replace pattern are expanded against the last match; in a
                // regular expression search the \1-style tagged expressions are turned into them first.
                return lastMatch == null || !lastMatch.Success ? string.Empty : lastMatch.Result(tagCount < 0 ? parameters.ReplacePattern : PatternBuilder.MakeReplacePattern(parameters.ReplacePattern, tagCount));
            }
        }

        public int Find(string text, int startIndex)
        {
            // Nothing is left once the start reaches the line end, so an empty line never matches,
            // even for patterns that can match empty text. The match starts at startIndex in the
            // whole line, so ^, \b and lookbehinds see the real text before it.
            if (regex == null || startIndex >= text.Length)
                return -1;
            lastMatch = regex.RightToLeft ? regex.Match(text) : regex.Match(text, startIndex);
            if (!lastMatch.Success)
                return -1;
            return lastMatch.Index;
        }

        #region Private

        private IFindReplaceParameters parameters;
        private Regex regex;
        private Match lastMatch;
        private int tagCount = -1;

        private void InitRegex(bool forwardOnly)
        {
            var pattern = parameters.Pattern;
            var options = parameters.Options;
            switch (parameters.PatternType)
            {
                case FindReplacePattern.RegularExpressions:
                    pattern = PatternBuilder.MakeRegexPattern(pattern, out tagCount);
                    if ((options & FindReplaceOptions.WholeWordsOnly) != 0)
                        pattern = PatternBuilder.EncloseByWholeWord(pattern);
                    break;
                case FindReplacePattern.WildCards:
                    // Wildcards become a regex, and whole-word is not applied in this mode.
                    pattern = MiscUtils.ConvertWildCardToRegexp(pattern, false);
                    break;
            }
            // Multiline makes ^ and $ match at line boundaries.
            var regexOptions = RegexOptions.Multiline;
            if ((options & FindReplaceOptions.MatchCase) == 0)
                regexOptions |= RegexOptions.IgnoreCase;
            if (!forwardOnly && (options & FindReplaceOptions.SearchBackwards) != 0)
                regexOptions |= RegexOptions.RightToLeft;
            try
            {
                regex = new Regex(pattern, regexOptions);
            }
            catch (ArgumentException) { /* invalid regular expression */ }
        }

        #endregion
    }
}
