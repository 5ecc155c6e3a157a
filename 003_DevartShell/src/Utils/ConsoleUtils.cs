/*
 * Lays out option name and description pairs as a two-column help text, and can hide the console
 * window. One layout counts characters for a fixed-width console. The other measures pixels with
 * TextRenderer and Graphics.MeasureString and aligns columns with tabs. Both formatters walk the
 * options in dictionary order and repeatedly ask a line-splitting helper for the next chunk,
 * passing a ref start index that the helper advances. They emit one output line per step until the
 * chunks run out, then append any samples text after a blank line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Devart.Shell.Utils
{
	public static class ConsoleUtils
	{
		#region Private Members
		/// <summary>
		/// Hard line breaks inside a description. textSeparators adds the space used for word
		/// wrapping in the pixel layout.
		/// </summary>
		private static readonly char[] lineSeparators = new char[]{ '\r', '\n' };
		private static readonly char[] textSeparators = new char[]{ ' ', '\r', '\n' };
		/// <summary>
		/// Caps the name column of the character layout; longer names are cut into 30-character
		/// pieces over several lines.
		/// </summary>
		private static readonly int maxNameWidth = 30;
		private static readonly string fieldSeparator = "  ";
		#endregion

		#region Public Members

		/// <summary>
		/// Total width of the character layout. It is public and mutable, so callers set it before
		/// formatting.
		/// </summary>
		public static int ConsoleResolutionColumns = 78;

		public static string FormatOptionsDescription(IDictionary<string, string> options, string samples)
		{
			StringBuilder sb = new StringBuilder();
			// The name column is as wide as the longest name, capped at maxNameWidth. It starts at
			// 1 so an empty dictionary still gives a positive width, and the loop stops once the
			// cap is reached because no name can widen it further.
			int nameWidth = 1;
			foreach (string name in options.Keys)
			{
				int nameLength = name.Length;
				if (nameLength > nameWidth)
				{
					if (nameLength >= maxNameWidth)
					{
						nameWidth = maxNameWidth;
						break;
					}
					else
						nameWidth = nameLength;
				}
			}
			// With the default 78 columns and a longest name of 12, descriptions get 78 - 2 - 12 =
			// 64 columns.
			int descriptionWidth = ConsoleResolutionColumns - fieldSeparator.Length - nameWidth;
			string emptyName = String.Empty.PadRight(nameWidth);
			foreach (KeyValuePair<string, string> arg in options)
			{
				bool hasMoreNameLines = true, hasMoreDescriptionLines = true;
				int namestartIndex = 0, descriptionStartIndex = 0;
				// Ends the previous option's last line; the AppendLine in the loop then adds
				// another, leaving a blank line between options.
				if (sb.Length > 0) sb.AppendLine();
				while (true)
				{
					string nameLine = hasMoreNameLines ? GetNextNameLine(arg.Key, nameWidth, ref namestartIndex) : null;
					hasMoreNameLines = nameLine != null;
					string descriptionLine = hasMoreDescriptionLines ? GetNextDescriptionLine(arg.Value, descriptionWidth, ref descriptionStartIndex) : null;
					hasMoreDescriptionLines = descriptionLine != null;
					if (!hasMoreNameLines && !hasMoreDescriptionLines)
						break;
					if (sb.Length > 0) sb.AppendLine();
					// The name is padded only when description text follows, so lines carry no
					// trailing spaces. Once the name runs out, blank padding keeps the description
					// column aligned.
					sb.Append(hasMoreNameLines ? (hasMoreDescriptionLines ? nameLine.PadRight(nameWidth) : nameLine) : emptyName);
					if (hasMoreDescriptionLines)
						sb.Append(fieldSeparator).Append(descriptionLine);
				}
			}
			if (!String.IsNullOrEmpty(samples))
				sb.AppendLine().AppendLine().Append(samples);
			return sb.ToString();
		}

		public static string FormatOptionsDescription(IDictionary<string, string> options, string samples, System.Drawing.Graphics graphics, System.Drawing.Font font, int width)
		{
			if (width < 50)
				throw new ArgumentException("width is too small.");
			StringBuilder sb = new StringBuilder();
			System.Drawing.Size constSize = new System.Drawing.Size(width, 20);
			System.Windows.Forms.TextFormatFlags textFormatFlags = System.Windows.Forms.TextFormatFlags.ExpandTabs | System.Windows.Forms.TextFormatFlags.SingleLine;
			// Pixel tolerance used when choosing tab counts below; it is doubled on systems with
			// large fonts.
			int accuracy = 7;
			if (WinUtils.SystemHasLargeFonts)
				accuracy *= 2;
			int tabSize, maxNameTabsWidth, maxNameWidth;
			IDictionary<string, int> names;
			{
				// tabSize is the measured width of one tab. Each name is stored with its width
				// including a trailing tab, and the local maxNameWidth limits names to 30% of the
				// target width, so a longer name throws.
				tabSize = System.Windows.Forms.TextRenderer.MeasureText("\t", font, constSize, textFormatFlags).Width;
				maxNameTabsWidth = 1; 
				maxNameWidth = (int)(width * 0.3);
				names = new Dictionary<string, int>();
				foreach (string name in options.Keys)
				{
					int nameTabsWidth = System.Windows.Forms.TextRenderer.MeasureText(name + "\t", font, constSize, textFormatFlags).Width;
					if (nameTabsWidth > maxNameWidth)
						throw new ArgumentException("Option name is too long.");
					if (nameTabsWidth > maxNameTabsWidth)
						maxNameTabsWidth = nameTabsWidth;
					names.Add(name, nameTabsWidth);
				}
			}
			int descriptionWidth = width - maxNameTabsWidth;
			// Continuation lines start with enough tabs to span the widest name. For example, a
			// widest name of 130 px with 40 px tabs gives ceil(3.25) = 4 tabs.
			int emptyTabCount = tabSize == 0 ? 0 : (int)Math.Ceiling((double)maxNameTabsWidth / tabSize);
			string emptyTabs = String.Empty.PadRight(emptyTabCount, '\t');
			foreach (KeyValuePair<string, string> arg in options)
			{
				bool hasMoreNameLines = true, hasMoreDescriptionLines = true;
				int descriptionStartIndex = 0, tabStartIndex = 0;
				if (sb.Length > 0) sb.AppendLine();
				while (true)
				{
					// In this layout a name never wraps; it appears only on the option's first
					// line.
					string nameLine = hasMoreNameLines ? arg.Key : null;
					hasMoreNameLines = false;	
					string descriptionLine = hasMoreDescriptionLines ? GetNextDescriptionLine(arg.Value, descriptionWidth, graphics, font, ref descriptionStartIndex) : null;
					hasMoreDescriptionLines = descriptionLine != null;
					if (nameLine == null && !hasMoreDescriptionLines)
						break;
					if (sb.Length > 0) sb.AppendLine();
					if (nameLine != null)
					{
						if (hasMoreDescriptionLines)
						{
							int tabCount = 1;
							if (nameLine != null)
							{
								if (hasMoreDescriptionLines)
								{
									int nameTabsWidth = names[nameLine];
									if (tabSize != 0)
									{
										int nameWidth = System.Windows.Forms.TextRenderer.MeasureText(nameLine, font, constSize, textFormatFlags).Width;
										int delta = nameWidth - tabSize <= accuracy ? nameWidth - tabSize : 0;
										// PadRight pads to a total length, so adding the name's
										// length makes the number of tabs appended equal to 1 +
										// ceil((widest - this name + delta) / tabSize). delta is
										// the name width minus the tab width only when that
										// difference is at most the tolerance. Example: widest
										// 120, this name 80, tab 40, name width 60: the difference
										// is 20, above 7, so delta is 0 and two tabs are appended.
										// With tabSize 0, tabCount stays 1 and a non-empty name
										// gets no tab.
										tabCount += (int)Math.Ceiling((double)(maxNameTabsWidth - nameTabsWidth + delta) / tabSize);
										tabCount += nameLine.Length;
									}
								}
							}
							nameLine = nameLine.PadRight(tabCount, '\t');
							sb.Append(nameLine);
						}
						else
							sb.Append(nameLine);
					}
					else
						sb.Append(emptyTabs);
					if (hasMoreDescriptionLines)
						sb.Append(descriptionLine);
				}
			}
			if (!String.IsNullOrEmpty(samples))
				sb.AppendLine().AppendLine().Append(samples);
			return sb.ToString();
		}

		public static void HideConsole()
		{
			IntPtr handle = Devart.Common.UnsafeNativeMethods.FindWindowW(null, Console.Title);
			if (handle != IntPtr.Zero)
			{
				// Command 0 is SW_HIDE. If no top-level window carries the console title, nothing
				// happens.
				Devart.Common.UnsafeNativeMethods.ShowWindow(handle, 0);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Cuts a name into chunks of fieldWidth characters without regard to word boundaries. Once
		/// the name is used up it returns null and pins startIndex to the end. For example, a
		/// 35-character name at width 30 yields 30 characters, then 5, then null.
		/// </summary>
		private static string GetNextNameLine(string name, int fieldWidth, ref int startIndex)
		{
			if (name.Length - startIndex <= 0)
			{
				startIndex = name.Length;
				return null;
			}
			string line = null;
			int nameLen = name.Length;
			int charCount = nameLen > startIndex + fieldWidth ? fieldWidth : nameLen - startIndex;
			line = name.Substring(startIndex, charCount);
			startIndex += charCount;
			return line;
		}

		/// <summary>
		/// Takes at most fieldWidth characters. A CR or LF inside that window ends the line there;
		/// an LF is skipped as one character, while a CR skips two, treating it as CRLF. If the
		/// rest of the text fits, it is returned whole. Otherwise the method looks back for a
		/// space, starting at the character just past the window, and breaks there, skipping the
		/// space. With no space it cuts hard at fieldWidth.
		/// </summary>
		private static string GetNextDescriptionLine(string description, int fieldWidth, ref int startIndex)
		{
			int descriptionLen = description.Length;
			int charCount = descriptionLen > startIndex + fieldWidth ? fieldWidth : descriptionLen - startIndex;
			if (charCount == 0)
			{
				startIndex = descriptionLen;
				return null;
			}
			int lineIndex = description.IndexOfAny(lineSeparators, startIndex, charCount);
			string line = null;
			if (lineIndex != -1)
			{
				line = description.Substring(startIndex, lineIndex - startIndex);
				startIndex = lineIndex + (description[lineIndex] == '\n' ? 1 : 2);
				return line;
			}
			if (charCount + startIndex >= descriptionLen)
			{
				line = description.Substring(startIndex, charCount);
				startIndex = descriptionLen;
				return line;
			}
			bool hasNextSeparator = (startIndex + charCount) > descriptionLen;
			int lastCharIndex = startIndex + (hasNextSeparator ? charCount - 1 : charCount);
			// Example: "aaa bbb ccc", width 5, start 0. The search covers indices 5 down to 0 and
			// finds the space at 3, so the line is "aaa" and startIndex becomes 4.
			lineIndex = description.LastIndexOf(' ', lastCharIndex, hasNextSeparator ? charCount : charCount + 1);
			if (lineIndex != -1)
			{
				charCount = lineIndex - startIndex;
				line = description.Substring(startIndex, charCount);
				startIndex += 1;
			}
			else
				line = description.Substring(startIndex, charCount);
			startIndex += charCount;
			return line;
		}

		private static string GetNextDescriptionLine(string description, int fieldWidth, System.Drawing.Graphics graphics, System.Drawing.Font font, ref int startIndex)
		{
			int descriptionLength = description.Length;
			if (startIndex >= descriptionLength)
				return null;
			System.Drawing.SizeF charSize = graphics.MeasureString("a", font);
			int charWidth = (int)charSize.Width;
			// The column estimate divides the width by the width of "a"; fewer than 10 estimated
			// columns throw.
			int col = fieldWidth / charWidth;
			if (col < 10)
				throw new ArgumentException();
			int currentSeparatorIndex = description.IndexOfAny(textSeparators, startIndex);
			if (currentSeparatorIndex == -1)
			{ 
				// With no separator left, up to col characters are taken as a first guess, and
				// GetSubstringLine trims or extends them to the measured width.
				string tempText = description.Substring(startIndex, (startIndex + col > description.Length) ? description.Length - startIndex : col);
				System.Drawing.SizeF size = graphics.MeasureString(tempText, font);
				int tempTextWidth = (int)size.Width;
				return GetSubstringLine(description, tempText, tempTextWidth, fieldWidth, graphics, font, ref startIndex);
			}
			string line = null;
			int substringStartIndex = startIndex;
			// Grows the line word by word from substringStartIndex, measuring the whole candidate
			// each time. It stops before a word that would overflow, at a hard line break, at the
			// end of the text, or when the line fills the width exactly. A single word wider than
			// the field on its own is split by GetSubstringLine.
			while (startIndex < descriptionLength)
			{
				int nextSeparatorIndex = description.IndexOfAny(textSeparators, startIndex);
				string tempText = nextSeparatorIndex == -1 ? description.Substring(startIndex) : description.Substring(startIndex, nextSeparatorIndex - startIndex);
				System.Drawing.SizeF size = graphics.MeasureString(tempText, font);
				int tempTextWidth = (int)size.Width;
				if (tempTextWidth > fieldWidth)
					if (line == null)
						return GetSubstringLine(description, tempText, tempTextWidth, fieldWidth, graphics, font, ref startIndex);
					else
						return line;
				string test = nextSeparatorIndex == -1 ? description.Substring(substringStartIndex) : description.Substring(substringStartIndex, nextSeparatorIndex - substringStartIndex);
				int testWidth = (int)graphics.MeasureString(test, font).Width;
				if (testWidth > fieldWidth)
					return line;
				line = test;
				// Moves past the accepted text and consumes the separator after it: one character
				// for a space or LF, two for a CR.
				startIndex = substringStartIndex + line.Length;
				if (startIndex < description.Length)
				{
					char currentCharacter = description[startIndex];
					if (currentCharacter == '\n')
					{
						startIndex++;
						return line;
					}
					else if (currentCharacter == '\r')
					{
						startIndex += 2;
						return line;
					}
					else
						startIndex++;
				}
				else
					return line;
				if (testWidth == fieldWidth)
					return line;
			}
			return line;
		}

		/// <summary>
		/// If the text is too wide, characters are removed from its end until it fits, but at least
		/// one character is kept even if it still overflows. If it is too narrow, following
		/// characters are appended until the width is exact or one character too wide, and that
		/// last character is removed. startIndex then advances by the final length.
		/// </summary>
		private static string GetSubstringLine(string description, string tempText, int tempTextWidth, int fieldWidth, System.Drawing.Graphics graphics, System.Drawing.Font font, ref int startIndex)
		{
			if (tempTextWidth > fieldWidth)
			{
				while (tempText.Length > 1)
				{
					tempText = tempText.Remove(tempText.Length - 1);
					System.Drawing.SizeF size = graphics.MeasureString(tempText, font);
					if ((int)size.Width <= fieldWidth)
						break;
				}
			}
			else if (tempTextWidth < fieldWidth)
			{
				while ((startIndex + tempText.Length) < description.Length)
				{
					tempText += description[startIndex + tempText.Length];
					tempTextWidth = (int)graphics.MeasureString(tempText, font).Width;
					if (tempTextWidth == fieldWidth)
						break;
					else if (tempTextWidth > fieldWidth)
					{
						tempText = tempText.Remove(tempText.Length - 1);
						break;
					}
				}
			}
			startIndex += tempText.Length;
			return tempText;
		}
		#endregion
	}
}
