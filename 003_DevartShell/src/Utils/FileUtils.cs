using System;
using System.IO;
using System.Text;

namespace Devart.Shell.Utils
{
	public static class FileUtils
	{
		/// <summary>
		/// The encoding that the file's byte-order mark names; UTF-8 when it has none.
		/// </summary>
		public static Encoding GetFileEncoding(string path)
		{
			byte[] bom = new byte[4];
			int count;
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				count = stream.Read(bom, 0, bom.Length);
			if (count >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0)
				return Encoding.UTF32;
			if (count >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
				return Encoding.UTF8;
			if (count >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
				return Encoding.Unicode;
			if (count >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
				return Encoding.BigEndianUnicode;
			return new UTF8Encoding(false);
		}

		/// <summary>
		/// pathWithoutExt + ext, or with " (n)" before the extension when that file exists.
		/// </summary>
		public static string GetUniqueFileName(string pathWithoutExt, string ext)
		{
			string path = pathWithoutExt + ext;
			for (int i = 1; File.Exists(path) || Directory.Exists(path); i++)
				path = string.Format("{0} ({1}){2}", pathWithoutExt, i, ext);
			return path;
		}

		public static string GetUniqueFileNameInTempDirectory(string ext)
		{
			return GetUniqueFileName(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), ext);
		}

		public static void ClearReadOnlyAttribute(string path)
		{
			FileAttributes attributes = File.GetAttributes(path);
			if ((attributes & FileAttributes.ReadOnly) != 0)
				File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
		}

		/// <summary>
		/// True for the program's own XML documents, which its default document factory opens.
		/// </summary>
		public static bool IsSytaTorXmlFile(string path)
		{
			return string.Equals(Path.GetExtension(path), Constants.XmlFileExtension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A folder name is valid when it is not empty, holds no character that a file name can't
		/// and is not "." or "..".
		/// </summary>
		public static bool IsDirectoryNameValid(string name, bool throwOnError, string message)
		{
			bool valid = !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name != "." && name != ".."
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
			if (!valid && throwOnError)
				throw new MessageException(message);
			return valid;
		}
	}
}
