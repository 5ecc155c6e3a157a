using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Devart.Common;

using Devart.Shell.Docking;
using System.ComponentModel.Design;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Contains different service methods.
	/// </summary>
	public static class MiscUtils
	{
		static MiscUtils()
		{
			InitTiming();
		}

		/// <summary>Whether the program runs as a 32-bit process.</summary>
		public static bool IsX86Edition
		{
			get { return IntPtr.Size == 4; }
		}

		#region UtilsForm
		/// <summary>
		/// Returns the control's moniker.
		/// </summary>
		public static string GetMoniker(Control control)
		{
			IWindow window = ServiceManager.Windows.GetWindowFromControl(control);
			if (window == null)
				return null;
			IDocumentWindow docWindow = window as IDocumentWindow;
			if (docWindow == null || docWindow.Document == null)
				return window.Caption;
			return docWindow.Document.Moniker;
		}
		#endregion
		#region EncodeString, DecodeString

		/// <summary>
		/// Encodes the string.
		/// </summary>
		/// <param name="value">String to encode.</param>
		/// <param name="desKey">Key to encode string.</param>
		/// <param name="desIV">Initial vector to encode string.</param>
		/// <returns>Encoded string bytes.</returns>
		public static byte[] EncodeString(string value, byte[] desKey, byte[] desIV)
		{
			DES des = new DESCryptoServiceProvider();
			ICryptoTransform desx = des.CreateEncryptor(desKey, desIV);
			byte[] buffer = Encoding.Unicode.GetBytes(value);
			return desx.TransformFinalBlock(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Decodes the string.
		/// </summary>
		/// <param name="encodedString">Encoded string bytes.</param>
		/// <param name="desKey">Key to decode string.</param>
		/// <param name="desIV">Initial vector to decode string.</param>
		/// <returns>String decoded.</returns>
		public static string DecodeString(byte[] encodedString, byte[] desKey, byte[] desIV)
		{
			try
			{
				// attempt to decode
				DES des = new DESCryptoServiceProvider();
				ICryptoTransform desx = des.CreateDecryptor(desKey, desIV);

				byte[] buffer = desx.TransformFinalBlock(encodedString, 0, encodedString.Length);
				return Encoding.Unicode.GetString(buffer);
			}
			catch (Exception x)
			{
				Tracer.WriteException(x);
				// failed
				return String.Empty;
			}
		}

		#endregion

		#region Hex conversion.
		static char[] hexadecimals = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

		public static string HexPrefix = "0x";

		public static bool IsHex(string hexString)
		{
			if (String.IsNullOrWhiteSpace(hexString))
				return false;
			int i = 0;
			bool hasPrefix = false;
			if (hexString.StartsWith(HexPrefix, StringComparison.OrdinalIgnoreCase))
			{
				i = HexPrefix.Length;
				hasPrefix = true;
			}
			while (i < hexString.Length)
			{
				char c = hexString[i];
				if (!IsHex(c))
				{
					if (hasPrefix || c != ' ')
						return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// Checks if the symbol is Hex digit.
		/// </summary>
		static bool IsHex(char c)
		{
			return (c >= '0' && c <= '9' || c >= 'a' && c <= 'f' || c >= 'A' && c <= 'F');
		}

		/// <summary>
		/// Gets the byte array representing the hex string.
		/// </summary>
		/// <param name="hexString">The string to convert to the byte array. Spaces are allowed.</param>
		/// <returns>A byte array obtained from the string.</returns>
		/// <remarks>
		/// The method ignores the 0x before the first symbol.
		/// It throws the ArgumentException if the string contains incorrect symbols.
		/// </remarks>
		public static byte[] FromHex(string hexString)
		{
			if (String.IsNullOrEmpty(hexString))
				return null;
			hexString = hexString.Trim();
			if (hexString.StartsWith(HexPrefix, StringComparison.OrdinalIgnoreCase))
				hexString = hexString.Substring(HexPrefix.Length, hexString.Length - HexPrefix.Length);
			List<byte> bytes = new List<byte>(hexString.Length / 2);
			bool skipFirstSymbol = true; // Each 2 symbols of a hex string corresond to 1 byte.
			for (int i = 0; i < hexString.Length; i++)
			{
				char ch = hexString[i];
				if (ch == ' ')
					continue; // Spaces are also allowed.
				int hexCode = Array.IndexOf(hexadecimals, char.ToUpperInvariant(ch));
				if (hexCode < 0) // The symbol is incorrect.
					throw new ArgumentException("hexString contains incorrect symbols");
				if (skipFirstSymbol)
				{
					bytes.Add((byte)((hexCode & 0x0F) << 4));
					skipFirstSymbol = false;
				}
				else
				{
					bytes[bytes.Count - 1] = (byte)(bytes[bytes.Count - 1] | (hexCode & 0x0F));
					skipFirstSymbol = true;
				}
			}
			return bytes.ToArray();
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <returns>Hex string.</returns>
		public static string ToHexWithPrefix(byte[] bytes)
		{
			string res = ToHex(bytes, false);
			if (!string.IsNullOrEmpty(res))
				return HexPrefix + res;
			return res;
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="length">The number of first bytes from the array that must be to processed.</param>
		/// <returns>Hex string.</returns>
		public static string ToHexWithPrefix(byte[] bytes, int length)
		{
			string res = ToHex(bytes, length, false);
			if (!string.IsNullOrEmpty(res))
				return HexPrefix + res;
			return res;
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <returns>Hex string.</returns>
		public static string	ToHex(byte[] bytes, bool delimBySpaces)
		{
			return ToHex(bytes, bytes.Length, delimBySpaces);
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="length">The number of first bytes from the array that must be to processed.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <returns></returns>
		public static string ToHex(byte[] bytes, int length, bool delimBySpaces)
		{
			length = Math.Min(length, bytes.Length);
			if (length == 0)
				return String.Empty;
			char[] charBuf = new char[length * (delimBySpaces ? 3 : 2)];
			int charBufIndex = 0;
			for (int i = 0; i < length; i++)
			{
				byte b = bytes[i];
				charBuf[charBufIndex++] = (hexadecimals[b >> 4 & 0x0F]);
				charBuf[charBufIndex++] = (hexadecimals[b & 0x0F]);
				if (delimBySpaces)
					charBuf[charBufIndex++] = (' ');
			}
			return new String(charBuf, 0, charBuf.Length - (delimBySpaces ? 1 : 0));
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <param name="builder">The StringBuilder that will contain the output hex string.</param>
		public static void ToHex(byte[] bytes, bool delimBySpaces, StringBuilder builder)
		{
			int delim = delimBySpaces ? 3 : 2;
			int len = bytes.Length * delim;
			if (len == 0)
				return;
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				builder.Append(hexadecimals[b >> 4 & 0x0F]);
				builder.Append(hexadecimals[b & 0x0F]);
				if (delimBySpaces)
					builder.Append(' ');
			}
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <param name="writer">TextWriter that will receive the conversion result.</param>

		public static void ToHex(byte[] bytes, bool delimBySpaces, TextWriter writer)
		{
			int delim = delimBySpaces ? 3 : 2;
			int len = bytes.Length * delim;
			if (len == 0)
				return;
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				writer.Write(hexadecimals[b >> 4 & 0x0F]);
				writer.Write(hexadecimals[b & 0x0F]);
				if (delimBySpaces)
					writer.Write(' ');
			}
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="stream">The stream containing the bytes to be converted.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <returns></returns>

		public static string ToHex(Stream stream, bool delimBySpaces)
		{
			return ToHex(stream, delimBySpaces, stream.Length);
		}

		/// <summary>
		/// Converts the byte array to the hex string.
		/// </summary>
		/// <param name="stream">The stream containing the bytes to be converted.</param>
		/// <param name="delimBySpaces">Should each pair of hex symbols to be delimited by the spaces.</param>
		/// <param name="length">How many bytes from the stream should be processed.</param>
		/// <returns></returns>
		public static string ToHex(Stream stream, bool delimBySpaces, long length)
		{
			int itemLength = delimBySpaces ? 3 : 2;
			int charBufLength = (int)length * itemLength;
			if (charBufLength == 0)
				return String.Empty;
			char[] charBuf = new char[charBufLength];
			int charBufIndex = 0;
			for (int i = 0; i < length; i++)
			{
				byte b = (byte)stream.ReadByte();
				charBuf[charBufIndex++] = (hexadecimals[b >> 4 & 0x0F]);
				charBuf[charBufIndex++] = (hexadecimals[b & 0x0F]);
				if (delimBySpaces)
					charBuf[charBufIndex++] = (' ');
			}
			return new String(charBuf, 0, charBufLength - (delimBySpaces ? 1 : 0));
		}

		public static void ToHex(Stream stream, bool delimBySpaces, long length, TextWriter output)
		{
			if (stream.Length == 0 || length <= 0)
				return;
			if (delimBySpaces)
			{
				byte b = (byte)stream.ReadByte();
				output.Write(hexadecimals[b >> 4 & 0x0F]);
				output.Write(hexadecimals[b & 0x0F]);
				for (int i = 1; i < length; i++)
				{
					b = (byte)stream.ReadByte();
					output.Write(' ');
					output.Write(hexadecimals[b >> 4 & 0x0F]);
					output.Write(hexadecimals[b & 0x0F]);
				}
			}
			else
			{
				for (int i = 0; i < length; i++)
				{
					byte b = (byte)stream.ReadByte();
					output.Write(hexadecimals[b >> 4 & 0x0F]);
					output.Write(hexadecimals[b & 0x0F]);
				}
			}
		}

		#endregion

		#region Timing

		private static bool counterExists = true;
		private static double invTimerFrequency;
		private static double timingBias = 0;

		private static void InitTiming()
		{
			Int64 timerFrequency = 0;
			counterExists = (UnsafeNativeMethods.QueryPerformanceFrequency(ref timerFrequency) != 0);
			if (counterExists)
			{
				invTimerFrequency = 1.0 / (double)timerFrequency;
				Int64 startCounter = StartTiming();
				int n;
				for (n = 999; n-- > 0; )
					FinishTiming(StartTiming());
				double tickDelta = FinishTiming(startCounter);
				timingBias = -tickDelta * 0.001;
			}
		}

		/// <summary>
		/// Start counting.
		/// </summary>
		/// <return>Long value to represent start</return>
		/// <remarks>Usage: long nStart = StartTiming(); double nDuration = FinishTiming(nStart); </remarks>
		public static long StartTiming()
		{
			if (counterExists)
			{
				Int64 startCounter = 0;
				counterExists = (UnsafeNativeMethods.QueryPerformanceCounter(ref startCounter) != 0);
				return Int64.Parse(startCounter.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
			}
			else
				return (UInt32)Environment.TickCount;
		}

		/// <summary>
		/// Stop counting.
		/// </summary>
		/// <param name="startCounter">Start value</param>
		/// <remarks>Usage: long nStart = StartTiming(); double nDuration = FinishTiming(nStart); </remarks>
		public static double FinishTiming(long startCounter)
		{
			if (counterExists)
			{
				Int64 endCounter = 0;
				UnsafeNativeMethods.QueryPerformanceCounter(ref endCounter);
				double tickDelta = (double)(endCounter - startCounter) * invTimerFrequency + timingBias;
				if (tickDelta < 0.0)
					tickDelta = 0.0;
				return tickDelta;
			}
			else
			{
				UInt32 nTimerStartCounter = (UInt32)startCounter;
				UInt32 nTimerEndCounter = (UInt32)Environment.TickCount;
				UInt32 dwInterval = (nTimerEndCounter > nTimerStartCounter)
						? nTimerEndCounter - nTimerStartCounter
						: nTimerStartCounter - nTimerEndCounter;
				return dwInterval * 0.001;
			}
		}

		#endregion

		#region Clipboard methods

		public static IDataObject GetDataFromClipboard()
		{
			try
			{
				return Clipboard.GetDataObject();
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				// somewhere got incopatible data format to the clipboard. Default system handler.
			}
			catch (System.Threading.ThreadStateException)
			{
			}
			return null;
		}

		/// <summary>
		/// Set the specified data object to the clipboard.
		/// </summary>
		/// <param name="data">The data object to put on the clipboard.</param>
		/// <param name="copy">
		///     Pass true to leave the data on the clipboard when the clipboard is destroyed.
		///     Pass false to clear the clipboard when the clipboard is destroyed.
		/// </param>
		public static void SetDataToClipboard(object data, bool copy)
		{
			try
			{
				Clipboard.SetDataObject(data, copy);
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				// somewhere got incopatible data format to the clipboard. Default system handler.
			}
			catch (System.Threading.ThreadStateException e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Store data of certain format to the clipboard.
		/// </summary>
		/// <param name="data">The data to store.</param>
		/// <param name="format">The format of the data.</param>
		public static void SetDataToClipboard(object data, string format)
		{
			try
			{
				Clipboard.SetData(format, data);
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				// somewhere got incopatible data format to the clipboard. Default system handler.
			}
			catch (System.Threading.ThreadStateException e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Set text to the clipboard
		/// </summary>
		public static void SetDataToClipboard(string text)
		{
			try
			{
				Clipboard.SetText(text);
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				// somewhere got incopatible data format to the clipboard. Default system handler.
			}
			catch (System.Threading.ThreadStateException e)
			{
				Tracer.WriteException(e);
			}
		}

		#endregion

		#region Converting Methods
		/// <summary>
		/// Converting wild card string to regular expression string
		/// </summary>
		/// <param name="userMask">wild card string</param>
		/// <param name="wrapPattern">Wrap pattern or not. Please use wrapPattern parameter = false just for search pattern.</param>
		/// <returns>RegExp representation of string</returns>
		public static string MakePattern(string userMask, bool wrapPattern)
		{
			const string escapes = @".$^{(|)+[]#";
			return ConvertWildCardToRegexp(userMask, wrapPattern, escapes);
		}

		///<summary>
		///Converting wild card string to regular expression string and changing "#" symbol to "\d"
		///</summary>
		/// <param name="userMask">wild card string</param>
		/// <param name="wrapPattern">Wrap pattern or not. Please use wrapPattern parameter = false just for search pattern.</param>
		/// <returns>RegExp representation of string</returns>
		public static string ConvertWildCardToRegexp(string userMask, bool wrapPattern)
		{
			const string escapes = @".$^{(|)";
			string res = ConvertWildCardToRegexp(userMask, wrapPattern, escapes);
			res = res.Replace("#", "\\d");
			return res;
		}

		private static string ConvertWildCardToRegexp(string userMask, bool wrapPattern, string escapes)
		{
			const string escapesRegExMeta = @"bBdDsSwWaAzZGtrvfexucp";

			if (userMask == String.Empty || userMask == null)
				return "^.*$";

			StringBuilder pattern = new StringBuilder(userMask.Length * 2 + 2);

			if (wrapPattern)
				pattern.Append("^");
			for (int i = 0; i < userMask.Length; i++)
			{
				if (userMask[i] == '*')
					pattern.Append(".*");
				else if (userMask[i] == '?')
					pattern.Append(".");
				else if (userMask[i] == '!' && i > 0 && userMask[i - 1] == '[')
					pattern.Append("^");
				else if (escapes.IndexOf(userMask[i]) > -1)
					pattern.AppendFormat(@"\{0}", userMask[i]);
				else if (userMask[i] == '\\' && (i + 1) < userMask.Length)
				{
					if (userMask[++i] == 'n')
						pattern.Append(@"\r\n");
					else
					{
						if (escapesRegExMeta.IndexOf(userMask[i]) > -1 || Char.IsDigit(userMask[i]))
							pattern.Append(userMask[i]);
						else
							pattern.AppendFormat(@"\{0}", userMask[i]);
					}
				}
				else
					pattern.Append(userMask[i]);
			}
			if (wrapPattern)
				pattern.Append("$");
			return pattern.ToString();
		}

		public static string ExcludeEscapeCharacters(string inputString)
		{
			const string escapes = @".$^{[(|)*+?\";
			StringBuilder regString = new StringBuilder();

			for (int i = 0; i < inputString.Length; i++)
			{
				if (escapes.IndexOf(inputString[i]) > -1)
					regString.Append("\\");
				regString.Append(inputString[i]);
			}
			return regString.ToString();
		}
		#endregion

		#region Regular expressions

		/// <summary>
		/// Compiles the file mask to set of regular express. ion objects.
		/// </summary>
		/// <param name="fileMask">The file mask string that contains file patterns delimited by the comma sign.</param>
		/// <returns>The array containing the created regular expression objects.</returns>
		public static Regex[] MakeFileMaskPatterns(string fileMask)
		{
			Regex[] patterns = null;
			if (String.IsNullOrEmpty(fileMask))
				patterns = new Regex[1] { new Regex(MakePattern("*.*", false)) };
			else
			{
				string[] extensions = fileMask.Split(",;".ToCharArray());
				patterns = new Regex[extensions.Length];
				for (int i = 0; i < extensions.Length; i++)
					patterns[i] = new Regex(MakePattern(extensions[i], true));
			}
			return patterns;
		}

		/// <summary>
		/// Verifies that the input string matches with any of the file patterns.
		/// </summary>
		/// <param name="input">The input string to test.</param>
		/// <param name="patterns">The set of the file patterns to match with.</param>
		/// <returns>Returns true if the input string matches with any of the file patterns.</returns>
		public static bool IsMatchPattern(string input, Regex[] patterns)
		{
			if (patterns != null)
			{
				foreach (Regex pattern in patterns)
				{
					Match match = pattern.Match(input);
					if (match.Success && match.Index == 0)
						return true;
				}
			}

			return false;
		}
		#endregion

		#region Short text or caption methods

		/// <summary>
		/// Format the string, shorting its length.
		/// </summary>
		/// <param name="text">Text to format.</param>
		/// <param name="maxLength">Maximum length of the string.</param>
		/// <returns>The short string text.</returns>
		public static string GetShortString(string text, int maxLength)
		{
			if (maxLength < 3)
			{
				if (maxLength <= 0)
					return string.Empty;
				return text.Substring(0, maxLength);
			}
			if (text.Length > maxLength)
				return text.Substring(0, maxLength - 3) + "...";
			else
				return text;
		}

		/// <summary>
		/// Format the string with the specified pixels length to be shorted with ellipsis.
		/// </summary>
		/// <param name="fullCaption">Text to format.</param>
		/// <param name="maxWidth">Maximum amount of pixels.</param>
		/// <returns>The short string text.</returns>
		public static string GetShortCaption(string fullCaption, int maxWidth)
		{
			if (fullCaption.Length <= 3)
				return fullCaption;
			int length = maxWidth;
			if (length < fullCaption.Length)
			{
				StringBuilder newTitle = new StringBuilder(length);
				length -= 3;
				int lastFolder = fullCaption.LastIndexOf('\\');
				if (lastFolder >= 0)
				{
					int filenameTailLength = fullCaption.Length - lastFolder;
					newTitle.Append(fullCaption[0]);
					newTitle.Append(fullCaption[1]);
					newTitle.Append("...");
					for (int i = lastFolder - (length - filenameTailLength - 2); i < lastFolder; i++)
						newTitle.Append(fullCaption[i]);
					newTitle.Append(fullCaption.Substring(lastFolder));
				}
				else
				{
					int fullLen = length / 2;
					for (int i = 0; i < fullLen; i++)
						newTitle.Append(fullCaption[i]);
					newTitle.Append("...");
					for (int i = fullCaption.Length - fullLen; i < fullCaption.Length; i++)
						newTitle.Append(fullCaption[i]);
				}
				return newTitle.ToString();
			}
			else
				return fullCaption;
		}

		/// <summary>
		/// Format the string with the specified length to be shorted with ellipsis.
		/// </summary>
		/// <param name="fullCaption">Text to format.</param>
		/// <param name="control">Control to measure string width.</param>
		/// <returns>The short string text.</returns>
		public static string GetShortCaption(string fullCaption, Control control)
		{
			if (fullCaption.Length <= 3)
				return fullCaption;
			Font font = control.Font;
			int length = 0;
			using (Graphics graph = Graphics.FromHwnd(control.Handle))
				length = (int)(200 * fullCaption.Length / graph.MeasureString(fullCaption, font).Width);

			return GetShortCaption(fullCaption, length);
		}

		/// <summary>
		/// Determine is string has wildcard symbols
		/// </summary>
		/// <param name="text">String in which determine</param>
		/// <returns></returns>
		public static bool WildCardExist(string text)
		{
			if (text.IndexOf('*') == -1 && text.IndexOf('?') == -1)
				return false;
			bool backSlash = false;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\')
					backSlash = !backSlash;
				else
					if (text[i] == '?' || text[i] == '*')
					{
						if (!backSlash)
							return true;
						else
							backSlash = false;
					}
			}
			return false;
		}
		#endregion

		#region Pattern convertion

		/// <summary>
		/// Convert the SQL pattern string to the wildcard form.
		/// </summary>
		/// <param name="pattern">The sql pattern string.</param>
		/// <param name="wildCards">Should it contain the wildcard symbols.</param>
		/// <param name="wholeWord">Should it contain the whole words.</param>
		/// <returns>String that is ready to be used as the sql pattern.</returns>
		public static string GetSqlPattern(string pattern, bool wildCards, bool wholeWord)
		{
			StringBuilder sqlPattern = new StringBuilder(pattern.Length * 2);
			bool isEscapeChar = false;

			if (!wholeWord)
				sqlPattern.Append("%");

			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] == '%' || pattern[i] == '_' || pattern[i] == '\'')
					sqlPattern.AppendFormat(@"\{0}", pattern[i]);
				else
					if (wildCards)
					{
						if (pattern[i] == '\\')
						{
							if (isEscapeChar)
								sqlPattern.Append(@"\\\\");
							isEscapeChar = !isEscapeChar;
							continue;
						}
						else
							if (pattern[i] == '?' || pattern[i] == '*')
							{
								if (isEscapeChar)
								{
									sqlPattern.Append(pattern[i]);
									isEscapeChar = false;
								}
								else
									sqlPattern.Append(pattern[i] == '?' ? "_" : "%");
								continue;
							}
					}
					else
						if (pattern[i] == '\\')
						{
							sqlPattern.Append(@"\\\\");
							continue;
						}
					sqlPattern.Append(pattern[i]);
			}
			if (!wholeWord)
				sqlPattern.Append("%");

			return sqlPattern.ToString();
		}

		/// <summary>
		/// Convert the regular expression pattern string to the wildcard form.
		/// </summary>
		/// <param name="pattern">The regular expression pattern string.</param>
		/// <param name="wildCards">Should it contain the wildcard symbols.</param>
		/// <param name="wholeWord">Should it contain the whole words.</param>
		/// <param name="wrap">Should the pattern begin at start and end at end of string.</param>
		/// <returns>String that is ready to be used as the regular expression pattern.</returns>
		public static string GetRegexpPattern(string pattern, bool wildCards, bool wholeWord, bool wrap)
		{
			if (pattern == String.Empty || pattern == null)
				return "^.*$";
			StringBuilder regExpPattern = new StringBuilder();

			string charsMustBeEscaped = "$^{[(|)+.\\'";
			if (!wildCards)
				charsMustBeEscaped += "?*";

			bool isEscapeChar = false;

			if (wrap && !wholeWord)
			{
				regExpPattern.Append("^");
				regExpPattern.Append(".*");
			}

			if (wholeWord)
				regExpPattern.Append("(\\b|^|\\s)");

			for (int i = 0; i < pattern.Length; i++)
			{
				if (wildCards)
				{
					if (pattern[i] == '\\')	// if this is escape character
					{
						if (isEscapeChar)
							regExpPattern.Append(@"\\");
						isEscapeChar = !isEscapeChar;
						continue;
					}
					else
						if (pattern[i] == '*' || pattern[i] == '?')
						{
							if (isEscapeChar)
							{
								regExpPattern.AppendFormat(@"\{0}", pattern[i]);
								isEscapeChar = false;
							}
							else
								regExpPattern.Append(pattern[i] == '*' ? ".*" : ".");
							continue;
						}
				}
				if (charsMustBeEscaped.IndexOf(pattern[i]) > -1)
					regExpPattern.AppendFormat(@"\{0}", pattern[i]);
				else
				{
					if (isEscapeChar)
						throw new ArgumentException();
					regExpPattern.Append(pattern[i]);
				}
			}

			if (wholeWord)
				regExpPattern.Append("(\\b|$|\\s)");

			if (wrap && !wholeWord)
			{
				regExpPattern.Append(".*");
				regExpPattern.Append("$");
			}
			return regExpPattern.ToString();
		}
		#endregion

		#region Misc
		public static void SetToolWindowControlLayout(Control owner, Control control)
		{
			int top = 0;
			int left = 0;
			int bottom = 0;
			bool infoExists = false;
			foreach (Control ctrl in owner.Controls)
			{
				if (ctrl.Dock == DockStyle.Bottom)
					bottom += ctrl.Height;
				else if (ctrl.Dock == DockStyle.Top)
				{
					top += ctrl.Height;
					infoExists = true;
				}
			}
			bool vstools = (ServiceManager.Shell.IdeType == IdeType.VisualStudio);
			if (vstools)
			{
				left = 1;
				if (top == 0)
					top--;
			}
			if (top <= 1)
				if (infoExists)
					top += 25;
			control.Top = top + left;
			control.Left = left;
			control.Width = owner.Width - left * 2;
			control.Height = owner.Height - control.Top - left - bottom;
		}

		public static void SetColumnSizes(DataTable dataTable, DataTable schemaTable)
		{
			int columnSizeOrdinal = schemaTable.Columns["ColumnSize"].Ordinal;
			int index = 0;
			int columnNameOrdinal = schemaTable.Columns["ColumnName"].Ordinal;
			long columnSize;
			bool forwardMerge = (schemaTable.Rows.Count != dataTable.Columns.Count);
			bool isMerged = false;
			foreach (DataColumn column in dataTable.Columns)
			{
				if (index < schemaTable.Rows.Count)
				{
					if (forwardMerge && String.Compare(column.ColumnName, (string)schemaTable.Rows[index][columnNameOrdinal], false) != 0)
					{
						if (!isMerged)
							index++;
						isMerged = true;
					}
					else
					{
						isMerged = false;
						columnSize = Convert.ToInt64(((Int32)schemaTable.Rows[index++][columnSizeOrdinal]).ToString("X"), 16);
						column.ExtendedProperties.Add("size", columnSize);
					}
				}
			}
		}

		public static void OpenLinkNewWindow(IProductInfo productInfo, string link, string tag)
		{
			object[] customAttributes = productInfo.GetType().Assembly.GetCustomAttributes(typeof(ProductInfoAttribute), false);
			if (customAttributes != null && customAttributes.Length > 0)
			{
				const string campaign = "?utm_campaign=UI_products&utm_source={0}&utm_medium={1}";
				string name = ((ProductInfoAttribute)customAttributes[0]).ProductName;
				string prodPrefix = ((ProductInfoAttribute)customAttributes[0]).ProductPrefix;
				string lang = string.Empty;
				if (productInfo is ILicenseInfo)
					lang = "trial";
				else
				{
					lang = productInfo.GetString(ProductInfoString.Localization);
					if (lang.StartsWith("русская", StringComparison.InvariantCultureIgnoreCase))
						lang = "ru";
				}
				StringBuilder campaignSource = new StringBuilder(name.Length);
				campaignSource.Append(name);
				if (!string.IsNullOrEmpty(prodPrefix))
					campaignSource.Append("_").Append(prodPrefix);
				if (!string.IsNullOrEmpty(lang))
					campaignSource.Append("_").Append(lang);
				OpenLinkNewWindow(link + String.Format(campaign, campaignSource.Replace(' ', '_'), tag).ToLower());
			}
		}

		public static void OpenLinkNewWindow(string link)
		{
			string progPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
				@"Internet Explorer\iexplore.exe");
			string parameters = link;
			// determine the default browser on the PC:
			string keyName = "htmlfile";
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
				".htm",
				false);

			if (key != null)
			{
				try
				{
					keyName = (string)key.GetValue("", keyName);
				}
				finally
				{
					key.Close();
				}
			}

			key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName + @"\shell\open\command");

			if (key != null)
			{
				try
				{
					string value = (string)key.GetValue(string.Empty, string.Empty);

					// Kludge:
					// SHDOCVW generates System.Win32Exception in Process#Start (Unable to start the specified program)
					//   and prevents from further steps if the registry value is like
					//   "..\Browser.exe" -nohome -new.

					var commandLine = new CommandLine();
					commandLine.Parse(value);
					progPath = commandLine.ExecutablePath;
					parameters = commandLine.ArgumentLine;

					if (parameters.Contains("%1"))
						parameters = parameters.Replace("%1", link);
					else
						parameters = parameters + " " + link;
				}
				finally
				{
					key.Close();
				}
			}

			// Check whether the browser found is OK and create the process for the browser
			ProcessStartInfo browserInfo;
			if (File.Exists(progPath))
				browserInfo = new ProcessStartInfo(progPath, parameters);
			else
			{
				// if the browser is not OK - try to open the given URL
				// with the shell.
				browserInfo = new ProcessStartInfo(link);
				browserInfo.UseShellExecute = true;
			}
			Process.Start(browserInfo);	// run the browser
		}

		/// <summary>
		/// Substitute virtual control with with the new control.
		/// </summary>
		/// <param name="source">The Control with Virtual Surface.</param>
		/// <param name="target">The substituting control.</param>
		/// <param name="useStatusBar"></param>
		public static void SubstituteControl(object source, ref Control target, bool useStatusBar)
		{
			Control newControl = (Control)source;
			#region Fill virtual control with properties from uninflated virtual on form control
			newControl.Anchor = target.Anchor;
			newControl.Dock = target.Dock;
			newControl.Enabled = target.Enabled;
			newControl.Location = target.Location;
			newControl.Name = target.Name;
			newControl.Size = target.Size;
			newControl.TabIndex = target.TabIndex;
			newControl.TabStop = target.TabStop;
			#endregion
			#region Replace control on the form with virtual control.
			Control.ControlCollection controls = target.Parent.Controls;
			int childIndex = controls.IndexOf(target);
			controls.Remove(target);
			target = newControl;
			controls.Add(target);
			controls.SetChildIndex(target, childIndex);

			if (target is IStatusBarUser)
				((IStatusBarUser)target).UseStatusBar = useStatusBar;
			#endregion
		}

		/// <summary>
		/// Remove empty lines from string, where empty line equal set or repeated System.Environment.NewLine symbols.
		/// </summary>
		/// <param name="text">text for remove empty lines</param>
		/// <returns>Same non empty text</returns>
		public static string RemoveEmptyLines(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			int length = text.Length;
			StringBuilder newText = null;
			for (int i = 0; i < length; i++)
			{
				char thisChar = text[i];
				if (thisChar == '\r' || thisChar == '\n')
				{
					int j = i;
					do
					{
						j++;
						if (j == length)
						{
							if (newText != null)
								return newText.ToString();
							return text.Trim();
						}

						thisChar = text[j];
					} while (thisChar == '\n' || thisChar == '\r');

					if (j - i > Environment.NewLine.Length)
					{
						if (newText == null)
						{
							if (i > 0)
							{
								newText = new StringBuilder(text.Substring(0, i));
								newText.Append(Environment.NewLine).Append(thisChar);
							}
							else
							{
								newText = new StringBuilder();
								newText.Append(thisChar);
							}
						}
						else
							newText.Append(Environment.NewLine).Append(thisChar);
					}
					else
						if (newText != null)
							newText.Append(Environment.NewLine).Append(thisChar);
					i = j;
				}
				else
					if (newText != null)
						newText.Append(thisChar);
			}

			if (newText != null)
				return newText.ToString();
			return text.Trim();
		}

		public static bool GetBit(int mask, int bits)
		{
			return (bits & mask) == 0 ? false : true;
		}

		public static void SetBit(int mask, ref int bits, bool bit)
		{
			bits = bit ? (bits | mask) : (bits & ~mask);
		}

		public static int Max(params int[] values)
		{
			int maxValue = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] > maxValue)
					maxValue = values[i];
			return maxValue;
		}

		#region  IsNull

		/// <param name="val">value od any type to test for null</param>
		/// <returns>true if val is either null, DBNull.Value, INullable.IsNull</returns>
		public static bool IsNull(object val)
		{
			return ((val == null)
					|| (val == DBNull.Value)
					|| (val is INullable && ((INullable)val).IsNull)
					);
		}

		#endregion

		#region  IsNumber

		public static bool IsNumber(string s)
		{
			double val;
			return (Double.TryParse(s, System.Globalization.NumberStyles.Number, null, out val)
				|| Double.TryParse(s, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out val));
		}

		#endregion

		#endregion

		#region Image methods

		/// <summary>
		/// Retrieves a resource strem from a resource embedded into the assembly.
		/// </summary>
		/// <param name="assembly">The assembly that contains the resource.</param>
		/// <param name="shortResourceName">The resource name.</param>
		/// <returns>The stream containing the embedded resource.</returns>
		private static Stream GetAssemblyResourceStream(Assembly assembly, string shortResourceName)
		{
			if (string.IsNullOrEmpty(shortResourceName))
				return null;
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (name.EndsWith(shortResourceName))
					return assembly.GetManifestResourceStream(name);
			}
			return null;
		}

		/// <summary>
		/// Create a Bitmap object from the embedded resource.
		/// </summary>
		/// <param name="assembly">The defining assembly.</param>
		/// <param name="resName">The resource name to create the bitmap from it.</param>
		/// <returns>The bitmap object.</returns>
		public static Bitmap GetBitmap(Assembly assembly, string resName)
		{
			Stream stream = GetAssemblyResourceStream(assembly, resName);
			if (stream == null)
				return null;
			return (Bitmap)Image.FromStream(stream);
		}

		/// <summary>
		/// Create an Icon object from the embedded resource.
		/// </summary>
		/// <param name="assembly">The defining assembly.</param>
		/// <param name="resName">The resource name to create the icon from it.</param>
		/// <returns>The icon object.</returns>
		public static Icon GetIcon(Assembly assembly, string resName)
		{
			Stream stream = GetAssemblyResourceStream(assembly, resName);
			if (stream == null)
				return null;
			return new Icon(stream);
		}

		/// <summary>
		/// Create an Image object from the embedded resource.
		/// </summary>
		/// <param name="assembly">The defining assembly.</param>
		/// <param name="resName">The resource name to create the image from it.</param>
		/// <returns>The Image object.</returns>
		public static Image GetImage(Assembly assembly, string resName)
		{
			Stream stream = GetAssemblyResourceStream(assembly, resName);
			if (stream == null)
				return null;
			return Image.FromStream(stream);
		}
		#endregion

		#region Misc converion

		/// <summary>
		/// Gets instance of the TypeConverter class, that converts source type to one of the destination types.
		/// </summary>
		/// <param name="sourceType">Conversion source type.</param>
		/// <param name="destTypes">Any of the conversion convenient types.</param>
		/// <returns>Conversion class instance.</returns>
		public static TypeConverter GetConverter(Type sourceType, params Type[] destTypes)
		{
			TypeConverter typeConverter;
			object[] attributes = sourceType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attributes != null)
			{
				foreach (TypeConverterAttribute attr in attributes)
				{
					int commaIndex = attr.ConverterTypeName.IndexOf(',');
					string converterAssemblyName = attr.ConverterTypeName.Substring(0, commaIndex);
					string converterTypeName = attr.ConverterTypeName.Substring(commaIndex + 1).Trim();
					try
					{
						typeConverter = (TypeConverter)Activator.CreateInstance(converterTypeName, converterAssemblyName).Unwrap();
						foreach (Type destType in destTypes)
							if (typeConverter.CanConvertTo(destType))
								return typeConverter;
					}
					catch (Exception x)
					{
						Tracer.WriteException(x);
					}
				}
			}
			return null;
		}

		public static Bitmap DiscolorImage(Bitmap sourceImage)
		{
			if (sourceImage == null)
				return null;
			var discoloredImage = (Bitmap)sourceImage.Clone();
			for (var y = 0; y < discoloredImage.Height; y++)
			{
				for (var x = 0; x < discoloredImage.Width; x++)
				{
					var pixel = discoloredImage.GetPixel(x, y);
					if (pixel.A != 0) //not transparent
					{
						// taken from http://en.wikipedia.org/wiki/Grayscale
						int luma = ((19595 * pixel.R) + (38469 * pixel.G) + (7471 * pixel.B) >> 16);
						discoloredImage.SetPixel(x, y, Color.FromArgb(pixel.A, luma, luma, luma));
					}
				}
			}
			return discoloredImage;
		}

		public static Bitmap BitmapFromIcon(Icon icon)
		{
			NativeMethods.ICONINFO info = new NativeMethods.ICONINFO();
			if (!UnsafeNativeMethods.GetIconInfo(icon.Handle, ref info))
				return null;

			NativeMethods.BITMAP bitmap = new NativeMethods.BITMAP();
			UnsafeNativeMethods.GetObject(info.hbmColor, Marshal.SizeOf(typeof(NativeMethods.BITMAP)), ref bitmap);
			if (bitmap.bmBitsPixel != 32)
			{
				UnsafeNativeMethods.DeleteObject(info.hbmColor);
				UnsafeNativeMethods.DeleteObject(info.hbmMask);
				return Bitmap.FromHicon(icon.Handle);
			}

			Bitmap orig = Image.FromHbitmap(info.hbmColor);
			BitmapData bmpData = orig.LockBits(new Rectangle(Point.Empty, orig.Size),
				ImageLockMode.ReadOnly, orig.PixelFormat);
			Bitmap res;
			// The bitmap over the locked bits is copied before they are unlocked, so the result
			// owns its pixels.
			using (Bitmap locked = new Bitmap(bmpData.Width, bmpData.Height,
				bmpData.Stride,
				PixelFormat.Format32bppArgb,
				bmpData.Scan0))
				res = new Bitmap(locked);
			orig.UnlockBits(bmpData);
			orig.Dispose();

			UnsafeNativeMethods.DeleteObject(info.hbmColor);
			UnsafeNativeMethods.DeleteObject(info.hbmMask);

			return res;
		}

		public static Icon ExtractAssociatedIcon(string fileExtension, bool smallIcon)
		{
			NativeMethods.SHFILEINFOW info = new NativeMethods.SHFILEINFOW();
			IntPtr hImgSmall =
				UnsafeNativeMethods.SHGetFileInfoW(fileExtension, 0, ref info, Marshal.SizeOf(typeof(NativeMethods.SHFILEINFOW)),
				NativeMethods.SHGFI_USEFILEATTRIBUTES | (smallIcon ? NativeMethods.SHGFI_SMALLICON : NativeMethods.SHGFI_LARGEICON) | NativeMethods.SHGFI_ICON);

			if (hImgSmall.ToInt64() < 0 || info.hIcon == IntPtr.Zero)
				return null;

			Icon res = Icon.FromHandle(info.hIcon);
			UnsafeNativeMethods.DeleteObject(info.hIcon);
			return res;
		}
		#endregion

		#region Compare the byte arrays.
		/// <summary>
		/// Compare the byte arrays.
		/// </summary>
		/// <param name="a1">The first array to compare.</param>
		/// <param name="a2">The second array to compare.</param>
		/// <returns>0 if the arrays contains same items, -1 if the first array is less than the second, and 1 if the firast array is greater.</returns>
		public static int Compare(byte[] a1, byte[] a2)
		{
			if (a1 == a2)
				return 0;
			if (a1 == null)
				return 1;
			if (a2 == null)
				return -1;

			if (a1.Length < a2.Length)
				return -1;
			if (a1.Length > a2.Length)
				return 1;
			for (int i = 0; i < a1.Length; i++)
			{
				if (a1[i] > a2[i])
					return 1;
				if (a1[i] < a2[i])
					return -1;
			}

			return 0;
		}
		#endregion

		#region CopyBytes
		public static byte[] CopyBytes(byte[] bytes, int startIndex, int endIndex)
		{
			if (endIndex > bytes.Length)
				endIndex = bytes.Length;

			int copyLength = endIndex - startIndex;
			if (copyLength > 0)
			{
				byte[] copyBytes = new byte[copyLength];
				for (int i = startIndex; i < endIndex && i < bytes.Length; i++)
					copyBytes[i - startIndex] = bytes[i];
				return copyBytes;
			}
			else
				throw new System.ArgumentException("endIndex less than startIndex.");
		}
		#endregion

		#region Processes methods.
		/// <summary>
		/// Return the list of processes which belong to the same instance of the application, that is currently running.
		/// </summary>
		public static IList<Process> GetCurrentProcessInstances()
		{
			Process currentProcess = Process.GetCurrentProcess();
			try
			{
				Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
				if (processes != null && processes.Length > 0)
					return new List<Process>(processes);
			}
			catch (System.InvalidOperationException)
			{
				// do nothing - Process.GetCurrentProcess() never throws InvalidOperationException
			}
			return GetCurrentProcessInstancesUsingApi();
		}

		/// <summary>
		/// Return the list of processes which belong to the same instance of the application, that is currently running.
		/// </summary>
		static IList<Process> GetCurrentProcessInstancesUsingApi()
		{
			uint[] processIds = new uint[500];
			uint length;
			if (!UnsafeNativeMethods.EnumProcesses(processIds, sizeof(uint) * 500, out length))
				return null;

			var res = new List<Process>();
			length /= sizeof(uint);
			for (var i = 0; i < length; i++)
				try
				{
					var id = processIds[i];
					// Skip "Idle" system process.
					if (id > 1)
						res.Add(Process.GetProcessById((int)id));
				}
				catch (Win32Exception x)
				{
					Tracer.WriteException(x);
				}
				catch (ArgumentException x)
				{
					Tracer.WriteException(x);
				}

			string currMainModuleFileName = Application.ExecutablePath;
			for (int i = res.Count - 1; i >= 0; i--)
				try
				{
					string procMainModuleFileName = res[i].MainModule.FileName;
					if (string.Compare(currMainModuleFileName, procMainModuleFileName, StringComparison.InvariantCultureIgnoreCase) != 0)
						res.RemoveAt(i);
				}
				catch (Win32Exception x)
				{
					Tracer.WriteException(x);
					res.RemoveAt(i);
				}

			return res.Count == 0 ? null : res;
		}
		#endregion

		#region Resource reader
		/// <summary>
		/// Gets string resource value from the registry.
		/// </summary>
		/// <param name="key">Registry key props of which has to be obtained.</param>
		/// <param name="valueName">Registry key value name to read.</param>
		/// <param name="defaultValue">Default value to return.</param>
		/// <returns>The string from resource or default value if any of method parameters is null.</returns>
		public static string GetStringResource(Microsoft.Win32.RegistryKey key, string valueName, string defaultValue)
		{
			string value = defaultValue;
			// It's valid to pass null values to this method.
			if (key != null && !String.IsNullOrEmpty(valueName))
			{
				string resId = key.GetValue(valueName, null) as string;
				if (!String.IsNullOrEmpty(resId))
				{
					string resourceAssemblyPath = key.GetValue(valueName + "ResourceAssembly", null) as string;
					// We shouldn't use the generic resource assembly item
					// if the specified resource assembly doesn't exist.
					if (resourceAssemblyPath == null)
						resourceAssemblyPath = key.GetValue("ResourceAssembly", null) as string;
					if (!String.IsNullOrEmpty(resourceAssemblyPath))
					{
						value = GetStringResource(resourceAssemblyPath, resId);
						if (string.IsNullOrEmpty(value))
						{
							if (string.IsNullOrEmpty(defaultValue))
								value = resId;
							else
								value = defaultValue;
						}
					}
					else
						value = resId;
				}
			}
			return value;
		}

		/// <summary>
		/// Gets string from resource.
		/// <para>This method doesn't throw any exceptions.</para>
		/// </summary>
		/// <param name="assemblyName">Assembly name.</param>
		/// <param name="resourceName">Name of the resource in format 'ClassName.ResourceName'.</param>
		/// <returns>The string from resource of <c>null</c> if a string cannot be retrieved.</returns>
		public static string GetStringResource(string assemblyName, string resourceName)
		{
			if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceName))
				return null;

			Assembly resourceAssembly = null;
			{
				if (resourceAssembly == null)
				{
					if (ServiceManager.Shell.IdeType == IdeType.ManagementStudio && File.Exists(assemblyName))
						resourceAssembly = Assembly.LoadFrom(assemblyName);
					else
						// We don't cache loaded assemblies loaded by
						// Assembly.Load.
						resourceAssembly = Assembly.Load(assemblyName);
				}
			}
			if (resourceAssembly == null)
				return null;

			int index = resourceName.LastIndexOf('.');
			if (index <= 0)
				return null;

			string resClass = resourceName.Substring(0, index);
			string resName = resourceName.Substring(index + 1);

			Type type = resourceAssembly.GetType(resClass, false, false);
			if (type == null)
				return null;
			StringResourceAttribute attr = new StringResourceAttribute(type, resName);
			return attr.GetValue();
		}

		public static Stream FindResourceStream(Assembly resourceAssembly, string name)
		{
			string[] names = resourceAssembly.GetManifestResourceNames();
			foreach (string res in names)
				if (res.EndsWith(name))
					return resourceAssembly.GetManifestResourceStream(res);
			return null;
		}
		#endregion

		#region Help
		/// <summary>
		/// Show the help from keyword.
		/// </summary>
		/// <param name="keyword">The help Keyword.</param>
		/// <returns>Returns a value indicating whether the help has been shown.</returns>
		public static bool ShowHelpFromF1Keyword(string keyword)
		{
			if (string.IsNullOrEmpty(keyword))
				return false;
			else
			{
				if (ServiceManager.Help != null)
					ServiceManager.Help.ShowHelpFromF1Keyword(keyword);
				else
					ServiceManager.Messages.ShowWarning(ServiceManager.Windows.DialogOwner, UtilsSR.DocumentationNotAvailable);
			}
			return true;
		}
		#endregion

		#region HasSingleEnumValue
		public static bool HasSingleEnumValue(int enumeration)
		{
			const int maxBit = 32;
			bool res = false;
			int bitIndex = 0;
			int mask = 1;

			while (bitIndex < maxBit)
			{
				if ((enumeration & mask) == mask)
				{
					if (res)
						return false;
					else
						res = true;
				}

				bitIndex++;
				mask <<= 1;
			}
			return res;
		}
		#endregion

		#region String escaping
		/// <summary>
		/// Escapes all special symbols into the build and returns it.
		/// </summary>
		/// <param name="stringToEscape">String to escape.</param>
		/// <param name="builder">StringBuilder to write result to (can be null).</param>
		/// <returns>StringBuilder parameter.</returns>
		public static StringBuilder EscapeString(string stringToEscape, StringBuilder builder)
		{
			if (builder == null)
				builder = new StringBuilder(stringToEscape.Length);

			using (StringWriter stringWriter = new StringWriter(builder))
			{
				EscapeString(stringToEscape, stringWriter);
			}

			return builder;
		}

		public static void EscapeString(string stringToEscape, TextWriter writer)
		{
			for (int i = 0; i < stringToEscape.Length; i++)
			{
				char c = stringToEscape[i];
				bool specialSymbol;
				switch (c)
				{
					case '\0':
					case '\t':
					case '\n':
					case '\r':
					case '\'':
					case '\\':
						specialSymbol = true;
						break;
					default:
						specialSymbol = false;
						writer.Write(c);
						break;
				}

				if (specialSymbol)
				{
					switch (c)
					{
						case '\0':
							writer.Write("\\0");
							break;
						case '\n':
							writer.Write("\\n");
							break;
						case '\r':
							writer.Write("\\r");
							break;
						case '\t':
							writer.Write("\\t");
							break;
						case '\\':
							writer.Write("\\\\");
							break;
						case '\'':
							writer.Write("''");
							break;
					}
				}
			}
		}

		/// <summary>
		/// Escapes all special symbols from string and returns it.
		/// </summary>
		/// <param name="stringToEscape">String to escape.</param>
		/// <returns>Escaped string.</returns>
		public static string EscapeString(string stringToEscape)
		{
			return EscapeString(stringToEscape, (StringBuilder)null).ToString();
		}

		public static byte[] EscapeString(byte[] bytesToEscape)
		{
			List<byte> outArray = new List<byte>(bytesToEscape.Length);
			foreach (byte b in bytesToEscape)
			{
				switch (b)
				{
					case 0:   /* Must be escaped for 'mysql' */
						outArray.Add((byte)'\\');
						outArray.Add((byte)'0');
						break;

					case (byte)'\n':	/* Must be escaped for logs */
						outArray.Add((byte)'\\');
						outArray.Add((byte)'n');
						break;

					case (byte)'\r':
						outArray.Add((byte)'\\');
						outArray.Add((byte)'r');
						break;

					case (byte)'\t':
						outArray.Add((byte)'\\');
						outArray.Add((byte)'t');
						break;

					case 0x5c:
						outArray.Add((byte)'\\');
						outArray.Add((byte)'\\');
						break;

					case (byte)'\'':
						outArray.Add((byte)'\'');
						outArray.Add((byte)'\'');
						break;

					default:
						outArray.Add(b);
						break;
				}
			}
			return outArray.ToArray();
		}
		#endregion

		#region RebuildMessage
		public static string RebuildMessage(string message, int maxSymbolsPerLine)
		{
			message = message.Replace(Environment.NewLine, "\n");
			StringCollection messages = new StringCollection();
			int index = message.IndexOf('\n', 0);
			int begin = 0;
			string okMessage;
			while (index != -1)
			{
				okMessage = message.Substring(begin, index - begin);
				messages.Add(okMessage);
				begin = index + 1;
				index = message.IndexOf('\n', begin);
			}
			if (message.Length - begin > 0)
			{
				string otherMessages = message.Substring(begin, message.Length - begin);
				messages.Add(otherMessages);
			}

			for (int i = 0; i < messages.Count; i++)
			{
				string mess = messages[i];
				if (mess.Length > maxSymbolsPerLine)
				{
					int lastSpace = -1;
					int lastIndex = 0;
					for (int j = 0; j < mess.Length; j++)
					{
						bool end = (j == mess.Length - 1);
						if (mess[j] == ' ' || end)
						{
							if (j >= lastIndex + maxSymbolsPerLine)
							{
								// A last word with no space before it has nowhere to break and stays whole.
								if (lastSpace == -1 && mess[j] != ' ')
									break;
								if (lastSpace == -1)
									lastSpace = j;
								mess = mess.Remove(lastSpace, 1);
								mess = mess.Insert(lastSpace, Environment.NewLine);
								if (end)
									break;
								j = lastSpace + 1 + Environment.NewLine.Length;
								lastSpace = -1;
								lastIndex = j;
							}
							else
								lastSpace = j;
						}
					}
					messages[i] = mess;
				}
			}
			StringBuilder mes = new StringBuilder(message.Length);
			for (int i = 0; i < messages.Count; i++)
			{
				mes.Append(messages[i]);
				if (i < messages.Count - 1)
					mes.Append(Environment.NewLine);
			}
			return mes.ToString();
		}
		#endregion

		#region ValidateNewLines
		public static bool HasInvalidNewLines(string str)
		{
			char n = '\n';
			char r = '\r';

			for (int i = 0; i < str.Length; i++)
				if ((str[i] == r && (i == str.Length - 1 || str[i + 1] != n))
					|| (str[i] == n && (i == 0 || str[i - 1] != r)))
					return true;

			return false;
		}

		public static string ValidateNewLines(string str)
		{
			if (!HasInvalidNewLines(str))
				return str;

			char n = '\n';
			char r = '\r';

			StringBuilder result = new StringBuilder(str.Length);

			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == n && (i == 0 || str[i - 1] != r))
					result.Append(r);
				result.Append(str[i]);
				if (str[i] == r && (i == str.Length - 1 || str[i + 1] != n))
					result.Append(n);
			}

			return result.ToString();
		}
		#endregion

		public static bool CompareMonikers(string m1, string m2)
		{
			bool rightIsFile = ServiceManager.Documents.IsFileDocument(m1);
			bool leftIsFile = ServiceManager.Documents.IsFileDocument(m2);
			StringComparison comparer = rightIsFile && leftIsFile ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return string.Equals(m1, m2, comparer);
		}

		/// <summary>
		/// Attempt to call action delegate on a service that can be null if it was not created yet.
		/// </summary>
		public static bool DoIfServiceCreated<TService>(Action<TService> actionDelegate) where TService : class
		{
			var testService = ServiceManager.TryGetService<TService>();
			if (testService != null)
			{
				actionDelegate(testService);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Generates a file path based on base name, path, extensions and generate folder options.
		/// </summary>
		/// <param name="nameBase">A name without counter. Actually, the file name.</param>
		/// <param name="extension">An extension for new path generation.</param>
		/// <param name="path">A path from which you need to generate a new path.</param>
		/// <param name="genSubFolder">Create sub folder in path with name (nameBase + less possible number of nameBase).
		/// Like "Project1\Project" in "D:\".</param>
		/// <returns>New generated file path.</returns>
		public static string GenerateProjectPath(string nameBase, string extension, string path, bool genSubFolder)
		{
			int counter = 1;
			while (true)
			{
				string newName = Path.Combine(path, nameBase + counter);
				if (genSubFolder)
				{
					if (Directory.Exists(newName))
					{
						counter++;
						continue;
					}
					else
						newName += "\\" + nameBase + counter;
				}
				newName += extension;
				if (!genSubFolder && File.Exists(newName))
				{
					counter++;
					continue;
				}
				path = newName;
				break;
			}
			return path;
		}

		/// <summary>
		/// Converts the specified string to commented string.
		/// All occurrences of '\r' character are removed, occurrences
		/// of '\n' character are replaced with "\r\n + commentStartString".
		/// </summary>
		/// <param name="message">String to convert</param>
		/// <param name="commentStartString">Comment start string.</param>
		/// <returns>Converted string.</returns>
		public static string CommentString(string message, string commentStartString)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			if (commentStartString == null)
				throw new ArgumentNullException("commentStartString");

			StringBuilder strBuilder = new StringBuilder(message);
			if (strBuilder.Length > 0)
				strBuilder.Insert(0, commentStartString);
			string newLine = "\r\n" + commentStartString;
			strBuilder.Replace("\r", "");
			strBuilder.Replace("\n", newLine);
			return strBuilder.ToString();
		}

		#region Base64
		public static string ToBase64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		public static string FromBase64(string text)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text));
		}
		#endregion

		public static int IndexOf(StringBuilder stringBuilder, int startIndex, string target)
		{
			for (int i = startIndex; i <= stringBuilder.Length - target.Length; i++)
			{
				int j = 0;
				for (; j < target.Length; j++)
				{
					if (stringBuilder[i + j] != target[j])
						break;
				}

				if (j == target.Length)
					return i;
			}

			return -1;
		}

		public static string TrimStart(StringBuilder stringBuilder, char[] trimChars)
		{
			for (int i = 0; i < stringBuilder.Length; i++)
			{
				char ch = stringBuilder[i];

				int j = 0;
				for (; j < trimChars.Length; j++)
				{
					if (ch == trimChars[j])
						break;
				}

				if (j == trimChars.Length)
					return stringBuilder.ToString(i, stringBuilder.Length - i);
			}
			return stringBuilder.ToString();
		}

		public static string ValidateDateTimeFormat(string dateTime)
		{
			bool literal = false;
			char[] validFormatBuilder = null;
			int k = 0;
			for (int i = 0; i < dateTime.Length; i++, k++)
			{
				char c = dateTime[i];
				if (c == '\'')
				{
					literal = !literal;
					if (validFormatBuilder != null)
						validFormatBuilder[k] = c;
				}
				else
				{
					if (!literal && (c == '/' || c == ':' || c == '-' || c == '\\'))
					{
						if (validFormatBuilder == null)
						{
							validFormatBuilder = new char[dateTime.Length * 3];
							dateTime.CopyTo(0, validFormatBuilder, 0, i);
						}
						if (c == '\\')
						{
							validFormatBuilder[k++] = '\\';
							validFormatBuilder[k] = '\\';
						}
						else
						{
							validFormatBuilder[k++] = '\'';
							validFormatBuilder[k++] = c;
							validFormatBuilder[k] = '\'';
						}
					}
					else if (validFormatBuilder != null)
						validFormatBuilder[k] = c;
				}
			}

			if (validFormatBuilder != null)
				return new string(validFormatBuilder, 0, k);
			return dateTime;
		}

		#region Serialize and deserialize object methods.
		public static void Serialize(XmlTextWriter writer, object item)
		{
			XmlSerializer serializer = new XmlSerializer(item.GetType());
			serializer.Serialize(writer, item);
		}

		public static object Deserialize(XmlReader reader, Type type)
		{
			XmlSerializer serializer = new XmlSerializer(type);
			return serializer.Deserialize(reader);
		}
		#endregion

		#region Device, Monitor
		internal static string NormalizeScreenName(string deviceName)
		{
			int index = deviceName.IndexOf('\0');
			if (index >= 0)
				return deviceName.Substring(0, index);
			return deviceName;
		}
		#endregion

		public static bool DoIfImplements<T>(object instance, Action<T> whatToDo, Action<object> whatToDoElse = null) where T : class
		{
			var doer = instance as T;
			if (doer != null)
			{
				if (whatToDo != null)
					whatToDo(doer);
				return true;
			}
			if (whatToDoElse != null)
				whatToDoElse(instance);
			return false;
		}

		public static TRet ReturnIfImplements<T, TRet>(object instance, Func<T, TRet> func, TRet def = default(TRet)) where T : class
		{
			var works = instance as T;
			if (works != null)
				return func(works);
			return def;
		}

		static public void SetSelectedObjects(ref ArrayList selectedObjects, object selection, bool addAsCollection)
		{
			if (!addAsCollection && selectedObjects != null && selectedObjects.Count == 1 && selectedObjects[0] == selection)
				return;

			if (selectedObjects != null)
				selectedObjects.Clear();
			if (selection != null)
			{
				if (selectedObjects == null)
					selectedObjects = new ArrayList();
				if (addAsCollection)
					selectedObjects.AddRange(selection as ICollection);
				else
					selectedObjects.Add(selection);
			}
		}
	}
}
