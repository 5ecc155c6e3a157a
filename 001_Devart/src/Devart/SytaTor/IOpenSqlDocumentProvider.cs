namespace Devart.SytaTor
{
    /// <summary>
    /// Opens a new SQL document of the host on a database, with the given text or the script that
    /// alters the given object; an alias names another database to connect to.
    /// </summary>
    public interface IOpenSqlDocumentProvider
    {
        void OpenSqlDocument(IDbObject dbObj, IDataConnectionSupport support, string alias);
        void OpenSqlDocument(string text, IDataConnectionSupport support);
        void OpenSqlDocument(string text, IDataConnectionSupport support, string alias);
    }
}
