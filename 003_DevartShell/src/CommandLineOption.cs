/*
 * Holds one parsed switch: its name, an optional value written after the attribute sign, and the
 * attributes that follow it on the command line. CommandLine.Parse creates one per option-signed
 * argument, plus a leading nameless one, and passes each following plain argument to AddAttribute.
 * Attributes are themselves CommandLineOption instances, and GetArgumentsLine rebuilds the switch
 * text from the name, value and attributes.
 */
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System;

namespace Devart.Shell {
    /// <summary>
    /// Класс описывает опции для переключателя командной строки
    /// </summary>
    [DebuggerDisplay("{name} : {mValue}")]
    public sealed class CommandLineOption: ICommandLineOption {
        public string name;
        private char optionSign;
        private char attributeSign;
        private string mValue;

        private IList<ICommandLineOption> attributes = new List<ICommandLineOption>();

        /// <summary>
        /// Конструктор класса <see cref="CommandLineOption"/>.
        /// </summary>
        /// <param name="parameter">Строка, где указан список опций.</param>
        /// <param name="optionSign">Знак начала опции.</param>
        /// <param name="attributeSign">Знак присвоения значения атрибуту.</param>
        public CommandLineOption(string parameter, char optionSign, char attributeSign) {
            this.optionSign = optionSign;
            this.attributeSign = attributeSign;
            // An empty or quote-led parameter is kept whole as the name and never split. The
            // leading nameless option that Parse adds takes this path.
            if (parameter.Length == 0 || parameter[0] == '\x0022') {
                name = parameter;
            }
            else {
                // With '=', "level=3" gives name "level" and value "3"; a sign inside quotes is
                // skipped.
                int signIndex = IndexOfAttributeSign(parameter, attributeSign);
                if (signIndex > -1) {
                    name = parameter.Substring(0, signIndex);
                    mValue = CommandLine.ClearQuotes(parameter.Substring(signIndex + 1)).Trim();
                }
                else {
                    name = parameter;
                }
            }
        }

        /// <summary>
        /// Used only by AddAttribute; optionSign and attributeSign stay '\0' on these entries.
        /// </summary>
        private CommandLineOption(string name, string value) {
            this.name = name;
            this.mValue = value;
        }


        #region ICommandLineOption Members
        public string Name {
            get { return name; }
        }

        public string Value {
            get {
                // An explicit value wins; otherwise a single unnamed attribute stands in for it,
                // so "/out file.txt" reads Value as "file.txt".
                if (mValue != null)
                    return mValue;
                if (attributes.Count == 1 && string.IsNullOrEmpty(attributes[0].Name) ) {
                    return attributes[0].Value;
                }
                return null;
            }
        }

        public IList<ICommandLineOption> Attributes {
            get {
                return attributes;
            }
        }
        #endregion

        /// <summary>
        /// Reads attribute[0], so the text must not be empty; Parse skips empty arguments before
        /// calling.
        /// </summary>
        public void AddAttribute(string attribute) {
            string attrName = "";
            string attrValue = CommandLine.ClearQuotes(attribute);
            // Quote-led attributes, and attributes of the leading nameless, valueless option, are
            // never split, so they stay unnamed with the whole unquoted text as value. Otherwise
            // the split is at the first sign, quoted or not: with ':', "mode:fast" gives name
            // "mode" and value "fast".
            if (attribute[0] != '\x0022') {
                if (!string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(mValue)) {
                    int pos = attribute.IndexOf(attributeSign);
                    if (pos > -1) {
                        attrName = attribute.Substring(0, pos).Trim();
                        attrValue = CommandLine.ClearQuotes(attribute.Substring(pos + 1)).Trim();
                    }
                }
            }
            attributes.Add(new CommandLineOption(attrName, attrValue));
        }


        /// <summary>
        /// Gets a actual arguments line for this option.
        /// </summary>
        public string GetArgumentsLine() {
            StringBuilder builder = new StringBuilder();
            // When attributes exist, an explicit value is written before them and a lone unnamed
            // attribute standing in for the value is written only as an attribute: option "out"
            // with '/' and ':' and one unnamed attribute "my file" gives /out "my file".
            builder.AppendFormat(optionSign + Name);
            if (Attributes.Count > 0 && !string.IsNullOrEmpty(mValue))
                builder.Append(attributeSign).Append(CommandLine.AddQuotes(mValue));
            if (Attributes.Count > 0) {
                foreach (ICommandLineOption att in Attributes) {
                    builder.Append(" ");
                    if (!string.IsNullOrEmpty(att.Name))
                        builder.Append(att.Name).Append(attributeSign);
                    // An unnamed attribute with an empty value is written as "" so it is not lost
                    // when the line is parsed again.
                    if (!string.IsNullOrEmpty(att.Value))
                        builder.Append(CommandLine.AddQuotes(att.Value));
                    else if (string.IsNullOrEmpty(att.Name))
                        builder.Append("\x0022\x0022");
                }
            } else if (!string.IsNullOrEmpty(Value)) {
                // With no attributes, Value is the explicit value: name "level", value "3", '-'
                // and '=' give -level=3.
                builder.Append(attributeSign);
                builder.Append(CommandLine.AddQuotes(Value));
            }

            return builder.ToString();
        }

        private static int IndexOfAttributeSign(string parameter, char attributeSign) {
            bool IsQuoting = false;
            // The flag flips on each quote, so a sign between a pair of quotes is skipped: with
            // '=', x"a=b"=c returns 6.
            for (int i = 0; i < parameter.Length; i++) {
                char symb = parameter[i];
                if (symb == '\x0022') {
                    IsQuoting = !IsQuoting;
                } else if (!IsQuoting && symb==attributeSign) {
                    return i;
                }
            }
            return -1;
        }
    }
}
