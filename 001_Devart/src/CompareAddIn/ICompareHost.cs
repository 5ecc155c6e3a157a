/*
 * Declares what a compare host exposes: product text, commands, read-write source and target
 * server and database names, read-only busy flags, write-only explorer node setters and a
 * source-control flag.
 */
using System.Windows.Input;
using Devart.SytaTor.SqlServer.AddIn;

namespace CompareAddIn
{

    internal interface ICompareHost
    {
        string ProductFullName { get; }
        string ProductDescription { get; }

        ICommand DevartCommand { get; }
        ICommand HelpCommand { get; }
        ICommand SupportCommand { get; }
        ICommand ForumCommand { get; }
        ICommand BlogCommand { get; }
        ICommand CompareCommand { get; }
        ICommand OrderCommand { get; }

        string SourceServer { get; set; }
        string SourceDatabase { get; set; }

        string TargetServer { get; set; }
        string TargetDatabase { get; set; }

        bool IsSourceBusy { get; }
        bool IsTargetBusy { get; }

        /// <summary>
        /// Set-only, so callers can assign the node but not read it through this interface.
        /// </summary>
        IDbExplorerNode SourceNode { set; }
        IDbExplorerNode TargetNode { set; }

        bool SourceControlInstalled { get; }
    }
}
