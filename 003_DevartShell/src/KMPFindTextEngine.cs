/*
 * Finds a literal pattern in one line with the Knuth-Morris-Pratt method. The constructor prepares
 * the pattern, lowercased without MatchCase and reversed for a backward search, and builds its
 * failure table once. Each Find then scans forward from a start index or backward from the end of
 * the text. Whole-word mode checks each full match against delimiter characters and keeps scanning
 * when the check fails; Find stores the text and the match index so MatchValue can return the
 * matched text.
 */
using System;

namespace Devart.Shell
{
    internal class KMPFindTextEngine : IFindTextEngine
    {
        public KMPFindTextEngine(IFindReplaceParameters parameters, bool forwardOnly)
        {
            this.parameters = parameters;
            ignoreCase = ((parameters.Options & FindReplaceOptions.MatchCase) == 0);
            wholeWordsOnly = (parameters.Options & FindReplaceOptions.WholeWordsOnly) != 0;
            searchUp = !forwardOnly && ((parameters.Options & FindReplaceOptions.SearchBackwards) != 0);
            InitPattern();
            BuildTable();
        }

        public string MatchValue
        {
            get
            {
                // Taken from the searched text, so it keeps the text's casing, not the pattern's.
                return text == null ? null : text.Substring(lastMatchIndex, MatchLength);
            }
        }

        public string ReplaceWith { get { return parameters.ReplacePattern; } }

        public int Find(string text, int startIndex)
        {
            this.text = text;
            // A backward scan ignores startIndex and starts at the end of the text, which the
            // caller has already cut at the cursor.
            lastMatchIndex = searchUp ? FindBackward() : FindForward(startIndex);
            return lastMatchIndex;
        }

        #region Private

        private int MatchLength { get; set; }

        private IFindReplaceParameters parameters;
        private string pattern;
        private int[] patternTable;
        private bool ignoreCase;
        private bool wholeWordsOnly;
        private bool searchUp;

        private int lastMatchIndex;
        private string text;

        private void InitPattern()
        {
            pattern = parameters.Pattern;
            // The length is taken before any lowercasing or reversing.
            MatchLength = pattern.Length;
            if (ignoreCase)
                pattern = pattern.ToLower(ServiceManager.OriginalCulture);
            if (searchUp)
            {
                // Reversed so the backward scan can use the same table while reading the text
                // right to left.
                var chars = pattern.ToCharArray();
                Array.Reverse(chars);
                pattern = new string(chars);
            }
        }

        private void BuildTable()
        {
            // Entry i is the length of the longest proper prefix of pattern[0..i-1] that is also
            // its suffix, with -1 at 0. For "abab" the table is -1, 0, 0, 1.
            patternTable = new int[MatchLength];
            patternTable[0] = -1;
            if (MatchLength == 1)
                return;
            patternTable[1] = 0;
            int position = 2;
            int substrPos = 0;
            while (position < pattern.Length)
            {

                if (CharCompare(position - 1, pattern[substrPos]))
                    patternTable[position++] = ++substrPos;
                else if (substrPos > 0)
                    substrPos = patternTable[substrPos];
                else
                    patternTable[position++] = 0;
            }
        }

        private bool CharCompare(int index, char ch)
        {
            // Only the text character is lowercased here, because the pattern already was.
            if (ignoreCase)
                ch = char.ToLower(ch, ServiceManager.OriginalCulture);
            return pattern[index] == ch;
        }

        private int FindBackward()
        {
            int index = this.text.Length - 1;
            int substrPosition = 0;
            while (index - substrPosition >= 0)
            {
                // index is the right end of the candidate and substrPosition the count of chars
                // matched from there. Text "xabc", pattern "bc" (reversed "cb"): text[3] and
                // text[2] match, so start is 3 - 2 + 1 = 2.
                if (CharCompare(substrPosition, this.text[index - substrPosition]))
                {
                    int start = index - this.MatchLength + 1;
                    if (substrPosition == this.pattern.Length - 1)
                    {
                        if (IsWholeWord(start))
                            return start;
                        index = Move(false, index, ref substrPosition);
                    }
                    else
                        substrPosition++;
                }
                else
                    index = Move(false, index, ref substrPosition);
            }
            return -1;
        }

        private int FindForward(int textPosition)
        {
            int subStrPosition = 0;
            while (textPosition + subStrPosition < this.text.Length)
            {
                // textPosition is the candidate start and subStrPosition the count of chars
                // matched so far.
                if (CharCompare(subStrPosition, this.text[textPosition + subStrPosition]))
                {
                    if (subStrPosition == this.MatchLength - 1)
                    {
                        if (IsWholeWord(textPosition))
                            return textPosition;
                        // A match that fails the whole-word test is shifted by the table, so later
                        // overlapping candidates are still tried.
                        textPosition = Move(true, textPosition, ref subStrPosition);
                    }
                    else
                        subStrPosition++;
                }
                else
                    textPosition = Move(true, textPosition, ref subStrPosition);
            }
            return -1;
        }

        private bool IsDelimiter(char ch)
        {
            // Underscore is not a delimiter, so "a_b" is one word; letters and digits never are
            // delimiters.
            return (char.IsWhiteSpace(ch) || (ch != '_' && char.IsPunctuation(ch)) || char.IsSeparator(ch));
        }

        private bool IsWholeWord(int start)
        {
            if (!wholeWordsOnly)
                return true;
            // The start and the end of the line count as word boundaries.
            bool result = start == 0 || IsDelimiter(text[start - 1]);
            if (result)
            {
                int end = start + MatchLength;
                result = end >= text.Length || IsDelimiter(text[end]);
            }
            return result;
        }

        private int Move(bool forward, int textIndex, ref int patternIndex)
        {
            // The candidate moves by patternIndex - table[patternIndex] and keeps
            // table[patternIndex] chars matched. A mismatch on the first char (table -1) moves by
            // 1; after matching "aba" of "abab" it moves by 2 and keeps one char.
            textIndex = forward ? textIndex + patternIndex - patternTable[patternIndex] : textIndex - patternIndex + patternTable[patternIndex];
            if (patternTable[patternIndex] > -1)
                patternIndex = patternTable[patternIndex];
            else
                patternIndex = 0;
            return textIndex;
        }

        #endregion
    }
}
