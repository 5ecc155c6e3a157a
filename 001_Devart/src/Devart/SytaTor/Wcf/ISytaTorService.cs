using System.Runtime.InteropServices;

namespace Devart.SytaTor.Wcf
{
    /// <summary>
    /// The service of the comparison program, created through COM; its features are reached by
    /// casting it to their interfaces.
    /// </summary>
    [ComVisible(true)]
    public interface ISytaTorService
    {
    }

    [ComVisible(true)]
    public interface ISchemaComparisonFeature
    {
        /// <summary>
        /// Opens a schema comparison of the source database with the target database.
        /// </summary>
        void CompareSchema(string sourceConnectionString, string sourceDatabase, string targetConnectionString, string targetDatabase);
    }
}
