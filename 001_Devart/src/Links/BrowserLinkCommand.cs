/*
 * Opens a web link in the program registered for .htm files. The constructor may append a query
 * string of campaign parameters to the link. Execute reads the file type from the .htm key under
 * HKEY_CLASSES_ROOT, then reads that type's shell\open\command line and splits it with
 * SplitCommandLine into an executable path and a rejoined argument string. The URL replaces %1 or
 * is appended in quotes. If the resulting executable path doesn't exist on disk, the URL itself is
 * started through the shell. The remaining helpers scan the command line for whitespace and quote
 * boundaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Microsoft.Win32;


namespace Links
{
    internal class BrowserLinkCommand : Vh4qBGb27ohM3pE4nQ.Command2
	{
        private string url;

        public BrowserLinkCommand(string source, string link)
        {
            url = link;

            // With source "Start Page" the link gets
            // "?utm_campaign=ui_products&utm_source=start_page&utm_medium=startpage"; ToLower
            // applies only to this appended part, not to the link.
            if (!string.IsNullOrEmpty(source))
            {
                // add campaign and medium parameters
                const string utmFormat = "?utm_campaign=UI_products&utm_source={0}&utm_medium={1}";
                var utm_source = new StringBuilder(source.Length);
                utm_source.Append(source);
                url = url + string.Format(utmFormat, utm_source.Replace(' ', '_'), "startpage").ToLower();
            }
        }

        public override void Execute(object parameter)
        {
            // This path is only the starting value; a registry command line found below replaces
            // it.
            string browserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\iexplore.exe");
            // Double quotes in the URL become %22, so a quote in the URL can't close the quoted
            // argument it is put into.
            string safeUrl = url.Replace("\"", "%22");
            string arguments = safeUrl;
            string fileType = "htmlfile";

            // The default value of the .htm key names the file type; "htmlfile" is kept when the
            // key or the value is missing.
            RegistryKey htmKey = Registry.ClassesRoot.OpenSubKey(".htm", false);
            if (htmKey != null)
            {
                try
                {
                    fileType = (string)htmKey.GetValue("", fileType);
                }
                finally
                {
                    htmKey.Close();
                }
            }

            RegistryKey commandKey = Registry.ClassesRoot.OpenSubKey(fileType + @"\shell\open\command");
            if (commandKey != null)
            {
                try
                {
                    // An empty string comes back when the key has no default value;
                    // SplitCommandLine then yields an empty browserPath, File.Exists fails below,
                    // and the shell fallback is used.
                    String command = (String)commandKey.GetValue(String.Empty, String.Empty);

                    arguments = SplitCommandLine(command, out browserPath);
                    // For the command "C:\P F\b.exe" -nohome "%1", browserPath becomes C:\P
                    // F\b.exe and arguments become -nohome "<url>"; without %1 the quoted URL is
                    // appended after the existing arguments.
                    if (arguments.Contains("%1"))
                    {
                        arguments = arguments.Replace("%1", safeUrl);
                    }
                    else
                    {
                        arguments = arguments + " \"" + safeUrl + "\"";
                    }

                    
                }
                finally
                {
                    commandKey.Close();
                }
            }

            ProcessStartInfo startInfo;
            // The fallback passes the unescaped url to the shell, which chooses the handler
            // itself.
            if (File.Exists(browserPath))
            { 
                startInfo = new ProcessStartInfo(browserPath, arguments);
            }
            else
            {
                startInfo = new ProcessStartInfo(url);
                startInfo.UseShellExecute = true;
            }

            Process.Start(startInfo);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToLower()")]
        private static string SplitCommandLine(string commandLine, out string fileName)
        {
            int indexOfExe = (commandLine.StartsWith("\"", StringComparison.OrdinalIgnoreCase) ? commandLine.IndexOf('"', 1) : IndexOfWhitespace(commandLine, 0)) + 1;
            if (indexOfExe <= 0)
            {
                indexOfExe = commandLine.Length;
            }

            string exePath = commandLine.Substring(0, indexOfExe);

            fileName = exePath.Trim('\"');
            // An unquoted path includes the whitespace after it, since the index above is one past
            // that whitespace; "C:\b.exe %1" first yields "C:\b.exe " before trimming.
            fileName = TrimTrailingWhitespace(fileName);

            // split the string to separate parameters
            var parts = new List<string>();
            if (indexOfExe >= 0)
            {
                while (indexOfExe < commandLine.Length)
                {
                    // Skips the run of whitespace between tokens; a token always starts at a
                    // non-space character.
                    while (indexOfExe < commandLine.Length && char.IsWhiteSpace(commandLine[indexOfExe]))
                    {
                        indexOfExe++;
                    }

                    if (indexOfExe >= commandLine.Length)
                    {
                        break;
                    }

                    int indexOfNext;
                    if (commandLine[indexOfExe] == '\"')
                    {
                        // A token that starts with a quote runs to just past its closing quote, as
                        // found by IndexAfterNextQuote.
                        indexOfNext = IndexAfterNextQuote(commandLine, indexOfExe);
                    }
                    else
                    {
                        indexOfNext = IndexOfWhitespace(commandLine, indexOfExe);
                        if (indexOfNext < 0)
                        {
                            indexOfNext = commandLine.Length;
                        }
                        else
                        {
                            // The first call lands just past a quote inside this token, and the
                            // second just past the quote that closes it. For /a="x y" z the token
                            // therefore ends after "x y" and not at the space inside it.
                            int nextQuote = IndexAfterNextQuote(commandLine, indexOfExe);
                            if (nextQuote < indexOfNext)
                            {
                                nextQuote = IndexAfterNextQuote(commandLine, nextQuote);
                                if (nextQuote > indexOfNext)
                                {
                                    // If the second search ran off the end without meeting a
                                    // closing quote, the extension is refused and the token still
                                    // ends at the whitespace.
                                    if (nextQuote != commandLine.Length || commandLine[nextQuote - 1] == '\"')
                                    {
                                        indexOfNext = nextQuote;
                                    }
                                }
                            }
                        }
                    }

                    // IndexAfterNextQuote returns -1 when a quote is the last character, so a
                    // trailing lone quote ends the scan and is dropped.
                    if (indexOfNext < 0)
                    {
                        break;
                    }

                    var param = commandLine.Substring(indexOfExe, indexOfNext - indexOfExe);
                    // An empty slice moves the index one step past indexOfNext, so the loop can't
                    // stall on the same position.
                    if (string.IsNullOrEmpty(param))
                    {
                        indexOfExe = indexOfNext + 1;
                    }
                    else
                    {
                        indexOfExe = indexOfNext;
                        parts.Add(param);
                    }
                }
            }

            // Join params
            var arguments = new StringBuilder();
            // Tokens are rejoined with single spaces, so "a   b" comes back as "a b".
            foreach (var part in parts)
            {
                if (arguments.Length > 0)
                {
                    arguments.Append(' ');
                }

                arguments.Append(part);
            }

            return arguments.ToString();
        }

        /// <summary>
        /// Returns the string unchanged when it has no trailing whitespace; an all-whitespace
        /// string becomes empty.
        /// </summary>
        private static string TrimTrailingWhitespace(string str)
        {
            int i = str.Length;
            while (i > 0 && char.IsWhiteSpace(str[i - 1]))
			{
				i--;
			}

            if (i != str.Length)
            {
                str = str.Remove(i);
            }

            return str;
        }

		/// <summary>
		/// Returns the index of the first whitespace at or after startIndex, or -1 when there is
		/// none.
		/// </summary>
		private static int IndexOfWhitespace(string value, int startIndex)
		{
            int remaining = value.Length - startIndex; 
			for (int i = startIndex; i < startIndex + remaining; i++)
			{
				if (i >= value.Length)
				{
					return -1;
				}

				if (char.IsWhiteSpace(value[i]))
				{
					return i;
				}
			} 

			return -1; 
		}


        /// <summary>Returns the index following the next closing quotation mark.</summary>
        /// <param name="str">String.</param>
        /// <param name="startQuote">Index of first quatation mark.</param>
        /// <returns>Index following the next closing quotation mark.</returns>
		private static int IndexAfterNextQuote(string str, int startQuote)
		{
            // Returns -1 for a null or empty string, a negative start, or a start at the last
            // character, where no closing quote can follow.
            if (string.IsNullOrEmpty(str) || startQuote < 0 || startQuote > str.Length - 2)
			{
				return -1;
			}

			// Moves past each quote found and keeps going while the next character is another
			// quote (a doubled quote) or an apostrophe stands right after or two places before the
			// position. For "a""b" c starting at 0, the first stop at 3 is followed by a quote, so
			// the search goes on and returns 6.
			do
			{
				startQuote = str.IndexOf('\"', startQuote + 1);
				if (startQuote < 0)
				{
					// With no further quote, the end of the string is returned instead of -1.
					startQuote = str.Length;
					break;
				}

				startQuote++;
			}
			while (startQuote != str.Length && (str[startQuote] == '\"' || (str[startQuote] == '\'' || str[startQuote - 2] == '\'')));

			return startQuote;
		}
	}
}
