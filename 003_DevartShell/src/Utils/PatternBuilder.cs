/*
 * Translates patterns written in a custom token syntax (such as '<', '>', '$', '{', '}', ':i',
 * ':z', ':q', ':b' and '\n') into .NET regular-expression strings. It also rewrites '\N'
 * references in replacement text into '${N}' group substitutions. MakeRegexPattern walks the
 * input, uses GetMatchedPattern to recognise tokens and substitutes text from the shared static
 * tables, which the static constructor builds once. It reports the number of '{...}' groups, which
 * a caller can pass to MakeReplacePattern. EncloseByWholeWord checks for the end-of-line group
 * that MakeRegexPattern emits, so it fits that method's output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.Shell;
using System.Windows.Forms;
using System.Globalization;

namespace Devart.Shell.Utils {


  /// <summary>
  /// Represents regex builder.
  /// </summary>
  public static class PatternBuilder {


    /// <summary>
    /// Flag for complex character
    /// </summary>
    public const int ComplexCharacterFlag = 0x8000;
    /// <summary>
    /// Flag for any character wildcard
    /// </summary>
    public const int AnyCharacterWildcard = 0;
    /// <summary>
    /// Flag for any single char regex
    /// </summary>
    public const int AnySingleCharacterRegex = 1;
    /// <summary>
    /// flag for any single char wildcard
    /// </summary>
    public const int AnySingleCharacterWildcard = 2;
    /// <summary>
    /// flag for any single digit
    /// </summary>
    public const int AnySingleDigit = 3;
    /// <summary>
    /// flag for beginning of line
    /// </summary>
    public const int BeginningOfLine = 4;
    /// <summary>
    /// flag for beginning of word
    /// </summary>
    public const int BeginningOfWord = 5;
    /// <summary>
    /// flag for closing sequence
    /// </summary>
    public const int CloseSequence = 6;
    /// <summary>
    /// flag for closing set
    /// </summary>
    public const int CloseSet = 7;
    /// <summary>
    /// flag for closing tag
    /// </summary>
    public const int CloseTag = 8;
    /// <summary>
    /// flag for end of line 
    /// </summary>
    public const int EndOfLine = 9;
    /// <summary>
    /// flag for end of word
    /// </summary>
    public const int EndOfWord = 10;
    /// <summary>
    /// flag for ESC
    /// </summary>
    public const int ESC = 11;
    /// <summary>
    /// flag for identifier
    /// </summary>
    public const int Identifier = 12;
    /// <summary>
    /// flag for integer
    /// </summary>
    public const int Integer = 13;
    /// <summary>
    /// flag for line break
    /// </summary>
    public const int LineBreak = 14;
    /// <summary>
    /// flag for one or more regexs
    /// </summary>
    public const int OneOrMoreRegex = 15;
    /// <summary>
    /// flag for open in set
    /// </summary>
    public const int OpenInSet = 16;
    /// <summary>
    /// flag for open not in set regex
    /// </summary>
    public const int OpenNotInSetRegex = 17;
    /// <summary>
    /// flag for open not in set wildcard
    /// </summary>
    public const int OpenNotInSetWildcard = 18;
    /// <summary>
    /// flag for open sequence
    /// </summary>
    public const int OpenSequence = 19;
    /// <summary>
    /// flag for open tag
    /// </summary>
    public const int OpenTag = 20;
    /// <summary>
    /// flag for or
    /// </summary>
    public const int Or = 21;
    /// <summary>
    /// flag for quoted string
    /// </summary>
    public const int QuotedString = 22;
    /// <summary>
    /// flag for space or tab
    /// </summary>
    public const int SpaceOrTab = 23;
    /// <summary>
    /// flag for zero or more regexs
    /// </summary>
    public const int ZeroOrMoreRegex = 24;

    /// <summary>
    /// Maps a token index to the .NET regex text that replaces it; OpenTag and CloseTag are handled
    /// inline and need no entry.
    /// </summary>
    static readonly Dictionary<int, string> realPatterns;
    /// <summary>
    /// Token spellings indexed by the int constants above, so element order must follow their
    /// values 0 to 24.
    /// </summary>
    static readonly string[] regexStrings;
    /// <summary>
    /// Letters that form .NET escapes such as \w, \d, \s, \b and \p when they follow a backslash.
    /// </summary>
    static readonly string specialEscapes;
    /// <summary>
    /// Keeps every group reachable by the single-digit '\N' references that MakeReplacePattern
    /// reads.
    /// </summary>
    private const int MaxTaggedExpressionsCount = 9;


    static PatternBuilder() {

      // Position in this array is the token's constant value; AnyCharacterWildcard and
      // ZeroOrMoreRegex both spell "*".
      regexStrings = new string[] {              "*",      // AnyCharacterWildcard
                                                 ".",      // AnySingleCharacterRegex
                                                 "?",      // AnySingleCharacterWildcard
                                                 "#",      // AnySingleDigit
                                                 "^",      // BeginningOfLine
                                                 "<",      // BeginningOfWord
                                                 ")",      // CloseSequence
                                                 "]",      // CloseSet
                                                 "}",      // CloseTag
                                                 "$",      // EndOfLine
                                                 ">",      // EndOfWord
                                                 "\\",     // ESC
                                                 ":i",     // Identifier
                                                 ":z",     // Integer
                                                 "\\n",    // LineBreak
                                                 "+",      // OneOrMoreRegex
                                                 "[",      // OpenInSet
                                                 "[^",     // OpenNotInSetRegex
                                                 "[!",     // OpenNotInSetWildcard
                                                 "(",      // OpenSequence
                                                 "{",      // OpenTag
                                                 "|",      // Or
                                                 ":q",     // QuotedString
                                                 ":b",     // SpaceOrTab
                                                 "*"};     // ZeroOrMoreRegex

      specialEscapes = "bpPwWsSdD";

      realPatterns = new Dictionary<int, string>();
      realPatterns.Add(BeginningOfWord, @"\b");
      realPatterns.Add(EndOfLine, @"(?:\r\n|\n|$)");
      realPatterns.Add(EndOfWord, @"\b");
      realPatterns.Add(LineBreak, @"\r\n");
      realPatterns.Add(Identifier, @"[a-zA-Z_$][a-zA-Z0-9_$]*");
		realPatterns.Add(QuotedString, @"(?:""[^""]*""|'[^']*')");
      realPatterns.Add(SpaceOrTab, @"(?:\x20|\t)");
      realPatterns.Add(Integer, @"[0-9]+");
      // A single backslash; MakeRegexPattern uses its length of 1 to find the escaped character.
      realPatterns.Add(ESC, @"\");
    }

    /// <summary>
    /// Returns the same array instance the class reads, not a copy.
    /// </summary>
    public static string[] RegexStrings {
      get { return regexStrings; }
    }

    /// <summary>
    /// Splits the expression at '|' characters outside parentheses and wraps each alternative with
    /// ApplyWholeWordOption, rejoining with '|'; for example "ab|cd" becomes "\bab\b|\bcd\b".
    /// </summary>
    public static string EncloseByWholeWord(string expression) {
      int partStart = 0;
      int parenDepth = 0;
      string new_expression = string.Empty;

      for(int i = 0; i < expression.Length; i++) {
        char ch = expression[i];
        // A backslash skips the next character, so "\(" , "\)" and "\|" neither change the depth
        // nor split the expression.
        if(ch == '(') parenDepth++;
        else if(ch == ')') parenDepth--;
        else if(ch == '\\') i++;
        else if(ch == '|' && parenDepth == 0) {
          if(!string.IsNullOrEmpty(new_expression)) new_expression += RegexStrings[PatternBuilder.Or];
          new_expression += ApplyWholeWordOption(expression.Substring(partStart, i - partStart));
          partStart = i + 1;
          // When '|' is the final character, a trailing '|' keeps the empty last alternative that
          // the loop would otherwise lose.
          if(partStart == expression.Length) new_expression += RegexStrings[PatternBuilder.Or];
        }
      }

      // Handles the text after the last top-level '|', or the whole expression when there is none.
      if(partStart < expression.Length) {
        if(!string.IsNullOrEmpty(new_expression)) new_expression += RegexStrings[PatternBuilder.Or];
        new_expression += ApplyWholeWordOption(expression.Substring(partStart, expression.Length - partStart));
      }
      return new_expression;
    }

    /// <summary>
    /// Builds the regex left to right: recognised tokens are replaced from realPatterns and every
    /// other character is copied as-is. For example "&lt;{ab}&gt;" gives "\b(ab)\b" with
    /// tagExpCount 1.
    /// </summary>
    public static string MakeRegexPattern(string inputString, out int tagExpCount) {
      int pattern;
      int tagExpressionsCount = 0;

      tagExpCount = 0;
      StringBuilder regexPattern = new StringBuilder(string.Empty);

      for(int i = 0; i < inputString.Length; i++) {
        // GetMatchedPattern inspects the remaining suffix; -1 means no token starts here and the
        // character falls through to the literal copy below.
        if((pattern = GetMatchedPattern(inputString.Substring(i))) != -1) {
          switch(pattern) {
            case ESC: {
                // Both branches emit a backslash followed by the next character; a backslash at
                // the very end emits nothing.
                int nextSymbolIndex = i + realPatterns[pattern].Length;
                if(nextSymbolIndex < inputString.Length) {
                  
                    if(PatternBuilder.specialEscapes.IndexOf(inputString[nextSymbolIndex]) >= 0) {
                      regexPattern.Append('\\').Append(inputString[nextSymbolIndex]);
                      i = nextSymbolIndex;
                    } else {
                      regexPattern.Append(realPatterns[pattern] + inputString[nextSymbolIndex]);
                      i = nextSymbolIndex;
                    }
                }
                // Setting i to the escaped character and continuing makes the loop increment step
                // past it.
                continue;
              }
            case BeginningOfWord:
              regexPattern.Append(realPatterns[pattern]);
              // A "<" that ends the input gets "\S" after it, so the boundary must be followed by
              // a non-space character; "ab<" becomes "ab\b\S".
              if(i + regexStrings[pattern].Length == inputString.Length) regexPattern.Append(@"\S");
              i += regexStrings[pattern].Length - 1;
              continue;
            case EndOfLine:
              regexPattern.Append(realPatterns[pattern]);
              i += regexStrings[pattern].Length - 1;
              continue;
            case EndOfWord:
              // A ">" at index 0 gets "\S" first, so ">x" becomes "\S\bx".
              if(i == 0) regexPattern.Append(@"\S");
              regexPattern.Append(realPatterns[pattern]);
              i += regexStrings[pattern].Length - 1;
              continue;
            case OpenSequence:
              regexPattern.Append(regexStrings[OpenSequence] + "?:");
              i += regexStrings[pattern].Length - 1;
              continue;
            // "}" closes a group and lowers the open-group counter that is checked after the loop.
            case CloseTag:
              regexPattern.Append(regexStrings[CloseSequence]);
              tagExpressionsCount--;
              continue;
            // "{" opens a capturing group; tagExpCount counts groups in total, while
            // tagExpressionsCount tracks how many are still open.
            case OpenTag:
              tagExpCount++;
              regexPattern.Append(regexStrings[OpenSequence]);
              tagExpressionsCount++;
              continue;
            default:
              regexPattern.Append(realPatterns[pattern]);
              // Skips the rest of a multi-character token, e.g. ":i" has length 2, so i advances
              // one extra position.
              i += regexStrings[pattern].Length - 1;
              continue;
          }
        }
        // Unrecognised characters, including regex syntax such as '.', '*', '[' and '(', pass
        // through as written.
        regexPattern.Append(inputString[i]);
      }
      // Unequal '{' and '}' counts, an empty result (for example empty input) or more than 9
      // groups show an error and cancel via OperationCanceledException.
      if(tagExpressionsCount != 0 || regexPattern.Length <= 0 || tagExpCount > MaxTaggedExpressionsCount) {
        ServiceManager.Messages.ShowError(null, ErrorsRes.InvalidRegex);
        throw new OperationCanceledException();
      }
      return regexPattern.ToString();
    }

    /// <summary>
    /// Rewrites each backslash-digit pair into a .NET group substitution and copies other
    /// characters; with tagExpCount 1, "x\1y" becomes "x${1}y".
    /// </summary>
    public static string MakeReplacePattern(string text, int tagExpCount) {
      StringBuilder sb = new StringBuilder(text.Length);
      for(int i = 0; i < text.Length; i++) {
        if(text[i] == '\\' && i + 1 < text.Length && char.IsDigit(text[i + 1])) {
          int tagExpression = int.Parse(text[++i].ToString(), CultureInfo.CurrentCulture);
          // A digit above tagExpCount drops both the backslash and the digit, so "x\2" with count
          // 1 yields "x"; "\0" always maps to "${0}", the whole match.
          if(tagExpression <= tagExpCount) {
            sb.Append(string.Format(CultureInfo.CurrentCulture, "${{{0}}}", text[i]));
          }
        } else {
          sb.Append(text[i]);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// The order of checks matters: "\n" is tested before "\", so a backslash followed by 'n'
    /// becomes a line break rather than an escape.
    /// </summary>
    private static int GetMatchedPattern(string inputString) {
      if(inputString.StartsWith(regexStrings[BeginningOfWord])) return BeginningOfWord;
      if(inputString.StartsWith(regexStrings[EndOfLine])) return EndOfLine;
      if(inputString.StartsWith(regexStrings[EndOfWord])) return EndOfWord;
      if(inputString.StartsWith(regexStrings[LineBreak])) return LineBreak;
      if(inputString.StartsWith(regexStrings[Identifier])) return Identifier;
      if(inputString.StartsWith(regexStrings[Integer])) return Integer;
      if(inputString.StartsWith(regexStrings[QuotedString])) return QuotedString;
      if(inputString.StartsWith(regexStrings[SpaceOrTab])) return SpaceOrTab;
      if(inputString.StartsWith(regexStrings[ESC])) return ESC;
      if(inputString.StartsWith(regexStrings[OpenTag])) return OpenTag;
      if(inputString.StartsWith(regexStrings[CloseTag])) return CloseTag;
      return -1;
    }

    /// <summary>
    /// Adds "\b" before the alternative unless it starts with "^", and "\b" after unless it ends
    /// with the end-of-line group; "^abc" becomes "^abc\b".
    /// </summary>
    private static string ApplyWholeWordOption(string pattern) {
      string new_pattern = string.Empty;
      if(!pattern.StartsWith(RegexStrings[BeginningOfLine])) new_pattern = realPatterns[BeginningOfWord];
      new_pattern += pattern;
      if(!pattern.EndsWith(realPatterns[EndOfLine])) new_pattern += realPatterns[BeginningOfWord];
      return new_pattern;
    }
  }
}
