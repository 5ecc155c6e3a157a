using System;
using System.Text;
using Devart.SytaTor.SqlServer.AddIn;

namespace UrnBuilding
{
    internal class UrnStringBuilder : IUrnStringBuilder
    {
        public string BuildDatabaseUrn(string serverName, string databaseName)
        {
            // Identifiers are placed inside single-quoted URN attribute values, so embedded quotes
            // are escaped first.
            return string.Format("Server[@Name='{0}']/Database[@Name='{1}']", QuoteString4Urn(serverName), QuoteString4Urn(databaseName));
        }

        public string BuildTableUrn(string serverName, string databaseName, string tableName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Doubles every single quote, so O'Brien becomes O''Brien. A null input throws.
        /// </summary>
        private static string QuoteString4Urn(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char a in s)
            {
                result.Append(a);
                if ('\'' == a)
                {
                    result.Append(a);
                }
            }
            return result.ToString();
        }
    }
}
