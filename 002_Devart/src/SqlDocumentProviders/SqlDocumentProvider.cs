using System.Data.SqlClient;
using Devart.SytaTor;
using Devart.SytaTor.Vs;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.ConnectionDlg;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace SqlDocumentProviders
{
    /// <summary>
    /// Provides opening SQL document in SQL Server Management Studio.
    /// </summary>
    internal class SqlDocumentProvider : IOpenSqlDocumentProvider
    {
        /// <summary>
        /// Opens a new SQL Document in the SQL Server Management Studio that contains a query for the specified database object, target database, and alias.
        /// </summary>
        /// <param name="dbObj"><see cref="IDbObject"/>.</param>
        /// <param name="support"><see cref="IDataConnectionSupport"/>.</param>
        /// <param name="alias">Alias.</param>
        public void OpenSqlDocument(IDbObject dbObj, IDataConnectionSupport support, string alias)
        {
            // Both GetAlterText arguments are passed as null, and the resulting alter script
            // becomes the document text.
            OpenSqlDocument(dbObj.GetAlterText(null, null), support, alias);
        }

        /// <summary>
        /// Opens a new SQL Document in the SQL Server Management Studio that contains the specified SQL text and target database.
        /// </summary>
        /// <param name="text">SQL text.</param>
        /// <param name="support"><see cref="IDataConnectionSupport"/>.</param>
        public void OpenSqlDocument(string text, IDataConnectionSupport support)
        {
            OpenSqlDocument(text, support, null);
        }

        /// <summary>
        /// Opens a new SQL Document in the SQL Server Management Studio that contains the specified SQL text, target database and alias.
        /// </summary>
        /// <param name="text">SQL text.</param>
        /// <param name="support"><see cref="IDataConnectionSupport"/>.</param>
        /// <param name="alias">Alias.</param>
        public void OpenSqlDocument(string text, IDataConnectionSupport support, string alias)
        {
            DTE2 dte = ServicesSupplier.Dte;
            EnvDTE.Document doc = null;

            IScriptFactory scriptFactory = ServiceCache.ScriptFactory;
            if (scriptFactory != null)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(support.ConnectionString);

                // A non-empty alias replaces the database in the connection string, so the
                // document targets that database instead of the one in support.
                if (!string.IsNullOrEmpty(alias))
                {
                    builder["database"] = alias;
                }

                UIConnectionInfo connectionInfo = UIConnectionInfoUtil.GetUIConnectionInfoFromConnectionString(builder.ConnectionString,
                    UIConnectionInfoUtil.GetServerType(ServerType.DatabaseEngine));

                // The connection is opened here and handed to the new script; a SqlException is
                // ignored, so the document still opens, just without a live connection.
                SqlConnection conn = new SqlConnection(builder.ConnectionString);
                try
                {
                    conn.Open();
                }
                catch (SqlException)
                {
                }

                scriptFactory.CreateNewBlankScript(ScriptType.Sql, connectionInfo, conn);
                // The document is taken to be the one the script factory just activated.
                doc = dte.ActiveDocument;
            }

            // When no script factory is available, doc stays null and no document is opened.
            if (doc != null)
            {
                TextSelection selection = doc.Selection as TextSelection;
                // The text goes in at the caret, and the caret ends after it.
                selection.Insert(text, (int)vsInsertFlags.vsInsertFlagsCollapseToEnd);
            }
        }
    }
}
