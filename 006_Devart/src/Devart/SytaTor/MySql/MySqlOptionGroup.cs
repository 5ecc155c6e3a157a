/*
 * Holds the MySql option group: a public list of provider names, and fields marked Persistent for
 * the chosen provider, a provider name and host grouping.
 */
using System.ComponentModel;

using Devart.Shell;
using Devart.Shell.Utils;


namespace Devart.SytaTor.MySql
{
	[OptionGroup(Name = "MySql")]
	public class MySqlOptionGroup : OptionGroup
	{
		public new static string[] AdoNetProviders =
		{
			"dotConnect for MySql",
			"ODBC Data Provider",
			"OLE DB Data Provider"
		};

		[Persistent]
		public string ProviderName;

		/// <summary>
		/// Its converter turns any value not in AdoNetProviders into the list's first entry.
		/// </summary>
		[Persistent]
		[DefaultValue("dotConnect for MySql")]
		[TypeConverter(typeof(ProviderNameConverter))]
		public string CurrentProvider = "dotConnect for MySql";

		[Persistent]
		[DefaultValue(true)]
		public bool GroupByHost = true;
	}
}
