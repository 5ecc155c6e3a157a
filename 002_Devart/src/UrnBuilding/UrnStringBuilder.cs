/*
 * Builds SMO-style URN strings for a server and a database, doubling any single quote in a name so
 * that it stays inside the quoted value.
 */
using System;
using System.Text;
using Devart.SytaTor.SqlServer.AddIn;

namespace UrnBuilding
{
    internal class UrnStringBuilder : IUrnStringBuilder
    {
        public string BuildDatabaseUrn(string serverName, string databaseName)
        {
            return string.Format("Server[@Name='{0}']/Database[@Name='{1}']", QuoteStringForUrn(serverName), QuoteStringForUrn(databaseName));
        }

        public string BuildTableUrn(string serverName, string databaseName, string tableName)
        {
            throw new NotSupportedException();
        }

        private static string QuoteStringForUrn(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in s)
            {
                result.Append(c);
                if ('\'' == c)
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
