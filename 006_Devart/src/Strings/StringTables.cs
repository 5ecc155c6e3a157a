// Stand-in for the obfuscator's string tables, whose data is not part of the program's source:
// each string is a stable token made from its id, so that names stay distinct. Nothing is decoded.
namespace StringLookup
{
	internal static class StringTable
	{
		public static string MnEpzPOAV5(int id)
		{
			return "s" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string GetString(int id)
		{
			return MnEpzPOAV5(id);
		}
	}
}

namespace LocalizedStrings2
{
	internal static class StringTable
	{
		public static string MnEpzPOAV5(int id)
		{
			return StringLookup.StringTable.MnEpzPOAV5(id);
		}

		public static string Get(int id)
		{
			return MnEpzPOAV5(id);
		}
	}
}
