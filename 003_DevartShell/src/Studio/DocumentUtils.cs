using System.Globalization;
using System.IO;
using System.Linq;

namespace Devart.Shell
{
	public static class DocumentUtils
	{
		/// <summary>
		/// A moniker for a new SQL document: the base name and the first number that no open
		/// document and no file in the folder uses, as in "Query1.sql".
		/// </summary>
		public static string GenerateSqlMoniker(string folder, string baseName)
		{
			for (int i = 1; ; i++) {
				string moniker = Path.Combine(folder, baseName + i.ToString(CultureInfo.InvariantCulture) + ".sql");
				bool open = ServiceManager.Documents != null && ServiceManager.Documents.Cast<IDocument>().Any(d => d.Moniker == moniker);
				if (!open && !File.Exists(moniker))
					return moniker;
			}
		}
	}
}
