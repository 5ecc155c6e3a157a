/*
 * Sets restore-documents defaults: reopen open documents, do not activate the last active window,
 * and limit restorable types to a pipe-separated extension list that grows with the available
 * comparer features.
 */
using Devart.Shell;
using System.Text;

namespace DocumentRestore
{
    [OptionGroup(Name="RestoreDocuments")]
    internal class RestoreDocumentsSettings : Devart.Shell.RestoreDocumentsOptionGroup
    {
        public RestoreDocumentsSettings()
        {
            ChangeDefaultValue("RestoreOpenDocuments", true);
            ChangeDefaultValue("ActivateLastActiveWindow", false);
            StringBuilder restorableFileTypes = new StringBuilder();
            restorableFileTypes.Append("sql|xml|txt");
            // With both features available, the default is "sql|xml|txt|scomp|dcomp"; with
            // neither, it stays "sql|xml|txt".
            if (ServiceManager.Features.IsAvailable("SchemaComparer"))
                restorableFileTypes.Append("|scomp");
            if (ServiceManager.Features.IsAvailable("DataComparer"))
                restorableFileTypes.Append("|dcomp");
            ChangeDefaultValue("RestorableFileTypes", restorableFileTypes.ToString());
        }
    }
}
