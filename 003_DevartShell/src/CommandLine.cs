using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.Shell {
    /// <summary>
    /// Класс разбирает командную строку на блоки.
    /// </summary>
    public class CommandLine: ICommandLine {
        private char optionSign;
        private char attributeSign;

        private string commandLine;
        private string executablePath;
        private string outputRedirect;
        private string mainArgument;

        private List<string> arguments = new List<string>();
        private List<CommandLineOption> options = new List<CommandLineOption>();

        private IList<string> specialArguments;

        /// <summary>
        /// Конструктор класса <see cref="CommandLine"/>.
        /// </summary>
        public CommandLine(char optionSign, char attributeSign, IList<string> specialArguments) {
            this.specialArguments = specialArguments;
            // With optionSign '\0' no ordinary token counts as a switch, so every token becomes an
            // attribute of the unnamed collector.
            this.optionSign = optionSign;
            this.attributeSign = attributeSign;
            this.IsTreatFirstArgumentAsMain = true;
        }

        /// <summary>
        /// Конструктор класса <see cref="CommandLine"/>.
        /// </summary>
        public CommandLine(char optionSign, char attributeSign)
            : this(optionSign, attributeSign, null) {
        }

        /// <summary>
        /// Конструктор класса <see cref="CommandLine"/>.
        /// </summary>
        public CommandLine(char optionSign)
            : this(optionSign, '\0') {
        }

        /// <summary>
        /// Конструктор класса <see cref="CommandLine"/>.
        /// </summary>
        public CommandLine()
            : this('\0', '\0') {
        }


        /// <summary>
        /// Gets a option sign. Option sign is used to indicate that text following this sign should be parsed as an option. 
        /// </summary>
        public char OptionSign {
            get { return optionSign; }
        }

        /// <summary>
        /// Знак присвоения атрибута опции.
        /// </summary>
        public char AttributeSign {
            get { return attributeSign; }
        }

        public virtual string OutputRedirect {
            get { return outputRedirect; }
        }

        public bool IsTreatFirstArgumentAsMain { get; set;}
        /// <summary>
        /// Разбирает строку.
        /// </summary>
        /// <param name="commandLine">Командная строка.</param>
        /// <returns>признак успешного окончания разбора.</returns>
        /// <exception cref="CommandLineUsageException">ошибки разбора командной строки.</exception>
        public bool Parse(string commandLine) {
            Reset();
            // Unnamed collector for plain tokens that come before any option or after the main
            // argument; removed at the end if still empty.
            options.Add(new CommandLineOption(string.Empty, optionSign, attributeSign));
            this.commandLine = commandLine;

            // The executable ends at its closing quote or the first whitespace; +1 makes that an
            // exclusive end and turns a miss (-1) into 0. Example: "C:\a b\t.exe" /x gives end 14
            // and path C:\a b\t.exe.
            int argEndIndex = (commandLine.StartsWith("\x0022", StringComparison.OrdinalIgnoreCase)
                ? commandLine.IndexOf('\u0022', 1)
                : IndexOfWhiteSpace(commandLine, 0)) + 1;

            if (argEndIndex <= 0) {
                argEndIndex = commandLine.Length;
            }

            executablePath = commandLine.Substring(0, argEndIndex).Trim('\x0022');
            // The unquoted end includes the separating whitespace, which is dropped here.
            executablePath = TrimEndWhiteSpaces(executablePath);

            for (int startIndex = argEndIndex; startIndex < commandLine.Length; ) {
                while (startIndex < commandLine.Length && Char.IsWhiteSpace(commandLine[startIndex])) {
                    startIndex++;
                }

                if (startIndex >= commandLine.Length) {
                    break;
                }

                // FindEndQuote returns the index just past the closing quote, skipping doubled
                // quotes and quotes next to an apostrophe; with no closing quote it returns the
                // line length.
                if (commandLine[startIndex] == '\x0022') {
                    argEndIndex = FindEndQuote(commandLine, startIndex);
                } else {
                    argEndIndex = IndexOfWhiteSpace(commandLine, startIndex);
                    if (argEndIndex < 0) {
                        argEndIndex = commandLine.Length;
                    } else {
                        // A token like /out:"a b" holds a quote before its first whitespace; the
                        // second search finds the closing quote, so the token runs past the space
                        // to that quote.
                        int quoteEndIndex = FindEndQuote(commandLine, startIndex);
                        if(quoteEndIndex < argEndIndex) {
                            quoteEndIndex = FindEndQuote(commandLine, quoteEndIndex);
                            if(quoteEndIndex > argEndIndex) {
                                // A search that reached the end without a closing quote keeps the
                                // whitespace boundary, so an unbalanced quote does not swallow the
                                // rest of the line.
                                if(quoteEndIndex != commandLine.Length || commandLine[quoteEndIndex - 1] == '\x0022') {
                                    argEndIndex = quoteEndIndex;
                                }
                            }
                        }
                    }
                }

                // A quote as the last character makes FindEndQuote return -1, and Parse reports
                // failure.
                if (argEndIndex < 0) {
                    return false;
                }

                string arg = commandLine.Substring(startIndex, argEndIndex - startIndex);

                // An empty slice is stepped over by one character so the loop keeps advancing.
                if (string.IsNullOrEmpty(arg)) {
                    startIndex = argEndIndex + 1;
                    continue;
                }

                // The target must be attached to '>'; a lone ">" leaves an empty target and the
                // next token becomes an attribute. Redirect tokens still go into Arguments.
                if (arg[0] == '>') {
                    outputRedirect = ClearQuotes(arg.Substring(1).Trim());
                }
                else if (arg[0] == optionSign) {
                    string optionName = arg.Substring(1);
                    // Only the first switch not listed in specialArguments (exact match) becomes
                    // the main argument; later ones become options. With
                    // IsTreatFirstArgumentAsMain false every switch is an option.
                    if (string.IsNullOrEmpty(mainArgument)
                        && (specialArguments == null || !specialArguments.Contains(optionName))
                        && IsTreatFirstArgumentAsMain
                        ) {
                        mainArgument = optionName.Trim();
                    } else {
                        options.Add(new CommandLineOption(optionName, optionSign, attributeSign));
                    }
                } else {
                    // Plain tokens attach to the latest option, so in tool.exe /build file.txt the
                    // main argument is "build" and file.txt goes to the unnamed collector.
                    options[options.Count - 1].AddAttribute(arg);
                }
                // No +1: the whitespace loop skips the separator, and a quoted token may end with
                // no separator at all.
                startIndex = argEndIndex;

                arguments.Add(arg);
            }

            // Index 0 is always the collector, since it is added first and the list is only
            // appended to.
            if (options[0].Attributes.Count == 0) {
                options.RemoveAt(0);
            }

            return true;
        }

        /// <summary>
        /// Выполняет сброс результата разбора. Выполняется внутри метода Parse().
        /// </summary>
        public void Reset() {
            commandLine = string.Empty;
            executablePath = string.Empty;
            mainArgument = string.Empty;
            outputRedirect = null;

            arguments.Clear();
            options.Clear();
        }

        /// <summary>
        /// Получает исходный текст командной строки.
        /// </summary>
        public virtual string Text {
            get { return commandLine; }
        }

        /// <summary>
        /// Получает путь файла запускаемой программы.
        /// </summary>
        public virtual string ExecutablePath {
            get { return executablePath; }
        }

        /// <summary>
        /// Получает первый параметр запуска, идущий после знака опции.
        /// </summary>
        public virtual string Argument {
            get { return mainArgument; }
        }

        /// <summary>
        /// Получает строку, содержащую все аргументы разделённые пробелом "аргумент0 -опция1 file2.txt".
        /// </summary>
        public virtual string ArgumentLine {
            get {
                StringBuilder sb = new StringBuilder();
                // Tokens are joined exactly as typed, quotes included, with one space between.
                foreach (string arg in arguments) {
                    if (sb.Length > 0) {
                        sb.Append(' ');
                    }
                    sb.Append(arg);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Получает список параметров командной строки в порядке их следования "аргумент0", "--опция1",  "file2.txt".
        /// </summary>
        public virtual IList<string> Arguments {
            get { return arguments; }
        }

        /// <summary>
        /// Получает список переключателей командной строки "-опция1".
        /// </summary>
        public virtual IList<CommandLineOption> Options {
            get { return options; }
        }

        IList<ICommandLineOption> ICommandLine.Options {
            // Returns a read-only copy; later changes to Options are not reflected in it.
            get { return (options == null) ? null : options.ConvertAll<ICommandLineOption>(delegate(CommandLineOption opt) { return opt; }).AsReadOnly(); }
        }

        /// <summary>
        /// Проверяет наличие определённой опции опций.
        /// </summary>
        /// <param name="optionName">Название опции.</param>
        /// <returns>Опция присутствует.</returns>
        public virtual bool HasOption(string optionName) {
            foreach (ICommandLineOption option in options) {
                if (string.Compare(option.Name, optionName, StringComparison.OrdinalIgnoreCase) == 0) {
                    return true;
                }
            }
            // The main argument also counts here, though GetOption never returns it.
            return string.Compare(mainArgument, optionName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Получает опцию с определённым именем. Возвращает null, если опции нет.
        /// </summary>
        public virtual ICommandLineOption GetOption(string optionName) {
            // The unnamed collector has an empty name, so GetOption("") returns it when present.
            foreach (ICommandLineOption option in options) {
                if (string.Compare(option.Name, optionName, StringComparison.OrdinalIgnoreCase) == 0) {
                    return option;
                }
            }
            return null;
        }

        /// <summary>
        /// Получает атрибуты опции с определённым именем. Возвращает null, если опции нет.
        /// </summary>
        public virtual IList<ICommandLineOption> GetOptionAttributes(string optionName) {
            ICommandLineOption option = GetOption(optionName);
            if (option == null) {
                return null;
            }
            return option.Attributes;
        }

        /// <summary>
        /// Удаляет кавычки где имеется, заменяет двойные подряд на единичные.
        /// </summary>
        /// <param name="argument">Подаётся строка с символами кавычек по краям, обязательно равными "неск.возможных кавычек с каждой стороны. Например ""abc"" или """"</param>
        /// <returns>строка с одной парой кавычек на краях или без них.</returns>
        public static string ClearQuotes(string argument) {
            // Nothing to remove
            if (string.IsNullOrEmpty(argument)) {
                return argument;
            }
            // At least 2 characters in string to process it
            if (argument.Length < 2) {
                return argument;
            }
            // Only argument with wrapping quote needs to remove wrapping quote
            if (argument[0] != '\x0022') {
                return argument;
            }
            // If our argument wrapped in quote process it
            if (argument[argument.Length - 1] != '\x0022') {
                return argument;
            }
            // If it equals only ""
            if (argument.Length == 2) {
                return string.Empty;
            }

            // Removes the first and last double quote
            StringBuilder builder = new StringBuilder(argument);
            // The first Remove has already shortened the builder, so Length - 1 is the closing
            // quote. Example: "say ""hi""" becomes say "hi".
            builder.Remove(0, 1).Remove(builder.Length - 1, 1);

            // Converts 2 successive double quotes ("") into one (")
            builder.Replace("\x0022\x0022", "\x0022");

            return builder.ToString();
        }

        public static string AddQuotes(string argument) {
            if (string.IsNullOrEmpty(argument)) {
                throw new ArgumentException("argument");
            }
            // Only a space or a double quote triggers quoting; tabs and other whitespace do not.
            if (argument.IndexOf(' ') < 0 && argument.IndexOf('\x0022') < 0) {
				// No need to do anything
                return argument;
            }

            // Example: a "b" becomes "a ""b""", which ClearQuotes turns back into a "b".
            StringBuilder builder = new StringBuilder(argument, argument.Length + 10);

			// Double every quote
			builder.Replace("\x0022", "\x0022\x0022");

			// Add open quote at top of text
            builder.Insert(0, '\x0022');

			// Add closing quote
            builder.Append('\x0022');

            return builder.ToString();
        }

        private static int FindEndQuote(string commandLine, int startIndex) {
            // Returns -1 when startIndex is the last character or out of range, so a trailing lone
            // quote never matches.
            if (string.IsNullOrEmpty(commandLine) || startIndex < 0 || startIndex > commandLine.Length - 2) {
                return -1;
            }

            do {
                startIndex = commandLine.IndexOf('\u0022', startIndex + 1);
                if (startIndex < 0) {
                    startIndex = commandLine.Length;
                    break;
                }
                // After this increment, startIndex - 2 is the character before the found quote.
                startIndex++;
            } while (
                    startIndex != commandLine.Length
                    &&
                    (commandLine[startIndex] == '\x0022' || commandLine[startIndex] == '\x0027' || commandLine[startIndex - 2] == '\x0027')
                );
            return startIndex;
        }

        /// <summary>
        /// Убирает хвостовые пробелы.
        /// </summary>
        /// <param name="text">строка с хвостовыми пробелами.</param>
        /// <returns>Строка без хвостовых пробелов.</returns>
        private static string TrimEndWhiteSpaces(string text) {
            int pos = text.Length;
            for (;pos > 0 && char.IsWhiteSpace(text[pos - 1]); pos--)
                ;
            if (pos != text.Length) {
                text = text.Remove(pos);
            }
            return text;
        }

        /// <summary>
        /// Ищет пробел начиная с указанной позиции.
        /// </summary>
        /// <param name="text">Текст, в котором производится поиск.</param>
        /// <param name="startIndex">Начальная позиция поиска.</param>
        /// <returns>Индекс найденного пробела, или -1.</returns>
        private static int IndexOfWhiteSpace(string text, int startIndex) {
            // Returns -1 when startIndex is at or past the end.
            int length = text.Length - startIndex;
            for (int i = startIndex; i < startIndex + length; i++) {
                if (i >= text.Length) {
                    break;
                }
                if (char.IsWhiteSpace(text[i])) {
                    return i;
                }
            }
            return -1;
        }

        public static string GetFilepathWithArgumentLine(string argumentLine) {
            if (!string.IsNullOrEmpty(argumentLine)) {
                // Matches /argfile: with at most one whitespace, an optional quote that must also
                // close the path, and the shortest path ending in a dot and three word characters,
                // then whitespace or end. Example: /argfile:"C:\my dir\a.rsp" /x gives C:\my
                // dir\a.rsp.
                string filePathPattern = @"/argfile\:\s?(""?)(?<argPath>.+?\.\w{3})\1(\s|$)";
                Match match = Regex.Match(argumentLine, filePathPattern, RegexOptions.IgnoreCase);
                if (match.Groups["argPath"].Success) {
                    return match.Groups["argPath"].Value;
                }
            }

            // Empty string, not null, when the line is empty or nothing matches.
            return string.Empty;
        }
    }
}
