namespace Devart.SytaTor.Oracle
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class OracleSR
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OracleSR()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("Devart.SytaTor.Oracle.OracleSR", typeof(OracleSR).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AbortExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AbortExport", resourceCulture);
            }
        }

        internal static string AbortImport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AbortImport", resourceCulture);
            }
        }

        internal static string AcceptDefPrompt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AcceptDefPrompt", resourceCulture);
            }
        }

        internal static string AcceptNeedsVarName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AcceptNeedsVarName", resourceCulture);
            }
        }

        internal static string AcceptSkipped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AcceptSkipped", resourceCulture);
            }
        }

        internal static string AdoNetProviderSupport_UnknownType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AdoNetProviderSupport_UnknownType", resourceCulture);
            }
        }

        internal static string AnimeLoadError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AnimeLoadError", resourceCulture);
            }
        }

        internal static string AnimeSendError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AnimeSendError", resourceCulture);
            }
        }

        internal static string AskImportOldConnections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AskImportOldConnections", resourceCulture);
            }
        }

        internal static string Authentication_Database
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Authentication_Database", resourceCulture);
            }
        }

        internal static string Authentication_External
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Authentication_External", resourceCulture);
            }
        }

        internal static string Authentication_Global
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Authentication_Global", resourceCulture);
            }
        }

        internal static string Authentication_NotIdentified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Authentication_NotIdentified", resourceCulture);
            }
        }

        internal static string BadAccept
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadAccept", resourceCulture);
            }
        }

        internal static string BadCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadCommand", resourceCulture);
            }
        }

        internal static string BadConnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadConnect", resourceCulture);
            }
        }

        internal static string BadDescribe
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadDescribe", resourceCulture);
            }
        }

        internal static string BadFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadFormat", resourceCulture);
            }
        }

        internal static string BadValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BadValue", resourceCulture);
            }
        }

        internal static string BFileRestriction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BFileRestriction", resourceCulture);
            }
        }

        internal static string BuildOutputHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BuildOutputHeader", resourceCulture);
            }
        }

        internal static string ButtonExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ButtonExport", resourceCulture);
            }
        }

        internal static string ButtonImport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ButtonImport", resourceCulture);
            }
        }

        internal static string CheckViewLogExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CheckViewLogExport", resourceCulture);
            }
        }

        internal static string CheckViewLogImport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CheckViewLogImport", resourceCulture);
            }
        }

        internal static string ClassName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClassName", resourceCulture);
            }
        }

        internal static string ClientServerIncompatible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClientServerIncompatible", resourceCulture);
            }
        }

        internal static string ClusterContainsIndexQuestion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClusterContainsIndexQuestion", resourceCulture);
            }
        }

        internal static string ClusterMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClusterMenu", resourceCulture);
            }
        }

        internal static string ClusterMustHaveColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClusterMustHaveColumn", resourceCulture);
            }
        }

        internal static string CommandLineBackupArgument
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineBackupArgument", resourceCulture);
            }
        }

        internal static string CommandLineOptionBackupDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionBackupDatabase", resourceCulture);
            }
        }

        internal static string CommandLineOptionBackupPasswordKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionBackupPasswordKey", resourceCulture);
            }
        }

        internal static string CommandLineOptionDatabaseKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionDatabaseKey", resourceCulture);
            }
        }

        internal static string CommandLineOptionInputFileRestore
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionInputFileRestore", resourceCulture);
            }
        }

        internal static string CommandLineOptionOutputFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionOutputFile", resourceCulture);
            }
        }

        internal static string CommandLineOptionProjectFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionProjectFile", resourceCulture);
            }
        }

        internal static string CommandLineOptionRestoreDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineOptionRestoreDatabase", resourceCulture);
            }
        }

        internal static string CommandLineRestoreArgument
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineRestoreArgument", resourceCulture);
            }
        }

        internal static string CommandLineRestoreMoniker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommandLineRestoreMoniker", resourceCulture);
            }
        }

        internal static string CommentUse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CommentUse", resourceCulture);
            }
        }

        internal static string CompileDebugStartedOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompileDebugStartedOutput", resourceCulture);
            }
        }

        internal static string CompileDependencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompileDependencies", resourceCulture);
            }
        }

        internal static string CompileDependents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompileDependents", resourceCulture);
            }
        }

        internal static string CompilePackageQuestion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompilePackageQuestion", resourceCulture);
            }
        }

        internal static string CompileReportOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompileReportOutput", resourceCulture);
            }
        }

        internal static string CompileStartedOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompileStartedOutput", resourceCulture);
            }
        }

        internal static string ConnectForm_GeneralLogin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectForm_GeneralLogin", resourceCulture);
            }
        }

        internal static string ConnectForm_GeneralPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectForm_GeneralPassword", resourceCulture);
            }
        }

        internal static string ConnectForm_GeneralUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectForm_GeneralUser", resourceCulture);
            }
        }

        internal static string ConnectInfo_ConnectAs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectInfo_ConnectAs", resourceCulture);
            }
        }

        internal static string ConnectInfo_Home
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectInfo_Home", resourceCulture);
            }
        }

        internal static string ConnectInfo_Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectInfo_Host", resourceCulture);
            }
        }

        internal static string ConnectionIdentifierRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectionIdentifierRequired", resourceCulture);
            }
        }

        internal static string ConnectTo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectTo", resourceCulture);
            }
        }

        internal static string Conversion_DataDependentDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DataDependentDescription", resourceCulture);
            }
        }

        internal static string Conversion_DataDependentName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DataDependentName", resourceCulture);
            }
        }

        internal static string Conversion_DifferentOverflowDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentOverflowDescription", resourceCulture);
            }
        }

        internal static string Conversion_DifferentOverflowName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentOverflowName", resourceCulture);
            }
        }

        internal static string Conversion_DifferentOverflowRoundingDateDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentOverflowRoundingDateDescription", resourceCulture);
            }
        }

        internal static string Conversion_DifferentOverflowRoundingDateName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentOverflowRoundingDateName", resourceCulture);
            }
        }

        internal static string Conversion_DifferentRoundingDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentRoundingDescription", resourceCulture);
            }
        }

        internal static string Conversion_DifferentRoundingName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentRoundingName", resourceCulture);
            }
        }

        internal static string Conversion_DifferentSizesDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentSizesDescription", resourceCulture);
            }
        }

        internal static string Conversion_DifferentSizesName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DifferentSizesName", resourceCulture);
            }
        }

        internal static string Conversion_DirectNotSupportDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_DirectNotSupportDescription", resourceCulture);
            }
        }

        internal static string Conversion_Incompatible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_Incompatible", resourceCulture);
            }
        }

        internal static string Conversion_IncompatibleNullabilityDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_IncompatibleNullabilityDescription", resourceCulture);
            }
        }

        internal static string Conversion_IncompatibleNullabilityName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_IncompatibleNullabilityName", resourceCulture);
            }
        }

        internal static string Conversion_NotSupportDataTypeDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_NotSupportDataTypeDescription", resourceCulture);
            }
        }

        internal static string Conversion_NotSupportDataTypeDescriptionInExpress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_NotSupportDataTypeDescriptionInExpress", resourceCulture);
            }
        }

        internal static string Conversion_NotSupportDataTypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Conversion_NotSupportDataTypeName", resourceCulture);
            }
        }

        internal static string Convertion_ClobSynchronizationDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Convertion_ClobSynchronizationDescription", resourceCulture);
            }
        }

        internal static string Convertion_ClobSynchronizationWarning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Convertion_ClobSynchronizationWarning", resourceCulture);
            }
        }

        internal static string Convertion_RowIdIsNotComparableDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Convertion_RowIdIsNotComparableDescription", resourceCulture);
            }
        }

        internal static string Convertion_RowIdIsNotComparableName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Convertion_RowIdIsNotComparableName", resourceCulture);
            }
        }

        internal static string CreatePackageBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CreatePackageBody", resourceCulture);
            }
        }

        internal static string CreateTableTypeStringLengthErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CreateTableTypeStringLengthErrorMessage", resourceCulture);
            }
        }

        internal static string CreateTypeBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CreateTypeBody", resourceCulture);
            }
        }

        internal static string DatabaseExportWizardDdlExportingDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DatabaseExportWizardDdlExportingDatabase", resourceCulture);
            }
        }

        internal static string DbLinkCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DbLinkCreated", resourceCulture);
            }
        }

        internal static string DdlOption_ExcludeDollarContained
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_ExcludeDollarContained", resourceCulture);
            }
        }

        internal static string DdlOption_ExcludePartitionListForLocalIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_ExcludePartitionListForLocalIndex", resourceCulture);
            }
        }

        internal static string DdlOption_ExcludeStartNextForMView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_ExcludeStartNextForMView", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeBodies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeBodies", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeConnectCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeConnectCommand", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeIndexPartitionTablespace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeIndexPartitionTablespace", resourceCulture);
            }
        }

        internal static string DdlOption_IncludePartitionClause
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludePartitionClause", resourceCulture);
            }
        }

        internal static string DdlOption_IncludePartitionTablespace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludePartitionTablespace", resourceCulture);
            }
        }

        internal static string DdlOption_IncludePhysicalAttributes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludePhysicalAttributes", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeStorage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeStorage", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeTablespaces
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeTablespaces", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeUseDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeUseDatabase", resourceCulture);
            }
        }

        internal static string DdlOption_IncludeUserInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_IncludeUserInfo", resourceCulture);
            }
        }

        internal static string DdlOption_ListHashPartitions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOption_ListHashPartitions", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_ExcludeDollarContained
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_ExcludeDollarContained", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_ExcludePartitionListForLocalIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_ExcludePartitionListForLocalIndex", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_ExcludeStartNextForMView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_ExcludeStartNextForMView", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeBodies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeBodies", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeConnectCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeConnectCommand", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeIndexPartitionTablespace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeIndexPartitionTablespace", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludePartitionTablespace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludePartitionTablespace", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludePhysicalAttributes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludePhysicalAttributes", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeStorage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeStorage", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeTablespaces
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeTablespaces", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeUseDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeUseDatabase", resourceCulture);
            }
        }

        internal static string DdlOptionDescription_IncludeUserInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DdlOptionDescription_IncludeUserInfo", resourceCulture);
            }
        }

        internal static string Define
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Define", resourceCulture);
            }
        }

        internal static string DefineNeedsEquality
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DefineNeedsEquality", resourceCulture);
            }
        }

        internal static string Defines
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Defines", resourceCulture);
            }
        }

        internal static string DefineValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DefineValue", resourceCulture);
            }
        }

        internal static string Disable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }

        internal static string DisableAllTriggers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DisableAllTriggers", resourceCulture);
            }
        }

        internal static string DisableConstraintDialog_Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DisableConstraintDialog_Text", resourceCulture);
            }
        }

        internal static string EditCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EditCluster", resourceCulture);
            }
        }

        internal static string EditPackage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EditPackage", resourceCulture);
            }
        }

        internal static string EditType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EditType", resourceCulture);
            }
        }

        internal static string Enable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }

        internal static string EnableAllTriggers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EnableAllTriggers", resourceCulture);
            }
        }

        internal static string EnableConstraintDialog_Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EnableConstraintDialog_Text", resourceCulture);
            }
        }

        internal static string EnterValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EnterValue", resourceCulture);
            }
        }

        internal static string ErroBFileReading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErroBFileReading", resourceCulture);
            }
        }

        internal static string ErrorConfNotExists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorConfNotExists", resourceCulture);
            }
        }

        internal static string ErrorConnectionForm_AlternativeText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorConnectionForm_AlternativeText", resourceCulture);
            }
        }

        internal static string ErrorConnectionForm_AlternativeTextExpress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorConnectionForm_AlternativeTextExpress", resourceCulture);
            }
        }

        internal static string ErrorConnectionForm_SupportText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorConnectionForm_SupportText", resourceCulture);
            }
        }

        internal static string ErrorDeleteLog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorDeleteLog", resourceCulture);
            }
        }

        internal static string ErrorDirectNotSupported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorDirectNotSupported", resourceCulture);
            }
        }

        internal static string ErrorDumpNotExists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorDumpNotExists", resourceCulture);
            }
        }

        internal static string ErrorEqualFilesExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorEqualFilesExport", resourceCulture);
            }
        }

        internal static string ErrorEqualFilesImport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorEqualFilesImport", resourceCulture);
            }
        }

        internal static string ErrorExpressDirectConnectionNotSupported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorExpressDirectConnectionNotSupported", resourceCulture);
            }
        }

        internal static string ErrorInvalidImportUsersSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorInvalidImportUsersSpecified", resourceCulture);
            }
        }

        internal static string ErrorNoObjectsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorNoObjectsSelected", resourceCulture);
            }
        }

        internal static string ErrorSettingTablespaces
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorSettingTablespaces", resourceCulture);
            }
        }

        internal static string ErrorStartExportUtility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorStartExportUtility", resourceCulture);
            }
        }

        internal static string ErrorStartImportUtility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorStartImportUtility", resourceCulture);
            }
        }

        internal static string ErrorWriteConfig
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ErrorWriteConfig", resourceCulture);
            }
        }

        internal static string EventMonitor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitor", resourceCulture);
            }
        }

        internal static string EventMonitorCmdText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorCmdText", resourceCulture);
            }
        }

        internal static string EventMonitorCmdToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorCmdToolTip", resourceCulture);
            }
        }

        internal static string EventMonitorNoAlerts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorNoAlerts", resourceCulture);
            }
        }

        internal static string EventMonitorNoPipeMessages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorNoPipeMessages", resourceCulture);
            }
        }

        internal static string EventMonitorReceivedAlert
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorReceivedAlert", resourceCulture);
            }
        }

        internal static string EventMonitorReceivedPipe
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorReceivedPipe", resourceCulture);
            }
        }

        internal static string EventMonitorSentAlert
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("EventMonitorSentAlert", resourceCulture);
            }
        }

        internal static string ExecuteScriptFilePage_Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExecuteScriptFilePage_Description", resourceCulture);
            }
        }

        internal static string ExecuteScriptWizard_DatabaseCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExecuteScriptWizard_DatabaseCaption", resourceCulture);
            }
        }

        internal static string ExecuteUsage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExecuteUsage", resourceCulture);
            }
        }

        internal static string ExpFailCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpFailCompleteLabel", resourceCulture);
            }
        }

        internal static string ExpFinishCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpFinishCaption", resourceCulture);
            }
        }

        internal static string ExpFinishDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpFinishDesc", resourceCulture);
            }
        }

        internal static string ExpLogText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpLogText", resourceCulture);
            }
        }

        internal static string ExpModeFull
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpModeFull", resourceCulture);
            }
        }

        internal static string ExpModeSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpModeSpace", resourceCulture);
            }
        }

        internal static string ExpModeTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpModeTable", resourceCulture);
            }
        }

        internal static string ExpModeUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpModeUser", resourceCulture);
            }
        }

        internal static string ExpOptionsCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpOptionsCaption", resourceCulture);
            }
        }

        internal static string ExpOptionsDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpOptionsDesc", resourceCulture);
            }
        }

        internal static string ExportFinished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportFinished", resourceCulture);
            }
        }

        internal static string Exporting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Exporting", resourceCulture);
            }
        }

        internal static string ExportSpacesPage_LeftText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportSpacesPage_LeftText", resourceCulture);
            }
        }

        internal static string ExportSpacesPage_RightText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportSpacesPage_RightText", resourceCulture);
            }
        }

        internal static string ExportStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportStarted", resourceCulture);
            }
        }

        internal static string ExportTablePage_LeftText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportTablePage_LeftText", resourceCulture);
            }
        }

        internal static string ExportTablePage_RightText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExportTablePage_RightText", resourceCulture);
            }
        }

        internal static string ExpProcessCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpProcessCaption", resourceCulture);
            }
        }

        internal static string ExpProcessDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpProcessDesc", resourceCulture);
            }
        }

        internal static string ExpSpacesCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpSpacesCaption", resourceCulture);
            }
        }

        internal static string ExpSpacesDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpSpacesDesc", resourceCulture);
            }
        }

        internal static string ExpStartCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpStartCaption", resourceCulture);
            }
        }

        internal static string ExpStartDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpStartDesc", resourceCulture);
            }
        }

        internal static string ExpSuccessCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpSuccessCompleteLabel", resourceCulture);
            }
        }

        internal static string ExpTableCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpTableCaption", resourceCulture);
            }
        }

        internal static string ExpTableDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpTableDesc", resourceCulture);
            }
        }

        internal static string ExpUseFileCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpUseFileCaption", resourceCulture);
            }
        }

        internal static string ExpUseFileDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpUseFileDesc", resourceCulture);
            }
        }

        internal static string ExpUsersCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpUsersCaption", resourceCulture);
            }
        }

        internal static string ExpUsersDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpUsersDesc", resourceCulture);
            }
        }

        internal static string ExpWarningCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ExpWarningCompleteLabel", resourceCulture);
            }
        }

        internal static string FileDbfFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileDbfFilter", resourceCulture);
            }
        }

        internal static string FileDbfTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileDbfTitle", resourceCulture);
            }
        }

        internal static string FileDumpFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileDumpFilter", resourceCulture);
            }
        }

        internal static string FileDumpTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileDumpTitle", resourceCulture);
            }
        }

        internal static string FileFilterPackageBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileFilterPackageBody", resourceCulture);
            }
        }

        internal static string FileFilterPackageSpec
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileFilterPackageSpec", resourceCulture);
            }
        }

        internal static string FileIndexFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileIndexFilter", resourceCulture);
            }
        }

        internal static string FileIndexTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileIndexTitle", resourceCulture);
            }
        }

        internal static string FileParamFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileParamFilter", resourceCulture);
            }
        }

        internal static string FileParamTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("FileParamTitle", resourceCulture);
            }
        }

        internal static string Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Format", resourceCulture);
            }
        }

        internal static string IllegalLoopControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IllegalLoopControl", resourceCulture);
            }
        }

        internal static string IllegalVariableName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IllegalVariableName", resourceCulture);
            }
        }

        internal static string ImpFailCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFailCompleteLabel", resourceCulture);
            }
        }

        internal static string ImpFinishCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFinishCaption", resourceCulture);
            }
        }

        internal static string ImpFinishDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFinishDesc", resourceCulture);
            }
        }

        internal static string ImpFullCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFullCaption", resourceCulture);
            }
        }

        internal static string ImpFullCurrent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFullCurrent", resourceCulture);
            }
        }

        internal static string ImpFullDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpFullDesc", resourceCulture);
            }
        }

        internal static string ImpLogText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpLogText", resourceCulture);
            }
        }

        internal static string ImpModeFull
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpModeFull", resourceCulture);
            }
        }

        internal static string ImpModeSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpModeSpace", resourceCulture);
            }
        }

        internal static string ImpModeTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpModeTable", resourceCulture);
            }
        }

        internal static string ImpModeUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpModeUser", resourceCulture);
            }
        }

        internal static string ImpOptionsCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpOptionsCaption", resourceCulture);
            }
        }

        internal static string ImpOptionsDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpOptionsDesc", resourceCulture);
            }
        }

        internal static string ImportFinished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImportFinished", resourceCulture);
            }
        }

        internal static string Importing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Importing", resourceCulture);
            }
        }

        internal static string ImportStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImportStarted", resourceCulture);
            }
        }

        internal static string ImportWizard_ImportingData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImportWizard_ImportingData", resourceCulture);
            }
        }

        internal static string ImpProcessCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpProcessCaption", resourceCulture);
            }
        }

        internal static string ImpProcessDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpProcessDesc", resourceCulture);
            }
        }

        internal static string ImpSpacesCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpSpacesCaption", resourceCulture);
            }
        }

        internal static string ImpSpacesDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpSpacesDesc", resourceCulture);
            }
        }

        internal static string ImpStartCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpStartCaption", resourceCulture);
            }
        }

        internal static string ImpStartDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpStartDesc", resourceCulture);
            }
        }

        internal static string ImpSuccessCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpSuccessCompleteLabel", resourceCulture);
            }
        }

        internal static string ImpTableCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpTableCaption", resourceCulture);
            }
        }

        internal static string ImpTableDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpTableDesc", resourceCulture);
            }
        }

        internal static string ImpTableSelectCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpTableSelectCaption", resourceCulture);
            }
        }

        internal static string ImpTableSelectDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpTableSelectDesc", resourceCulture);
            }
        }

        internal static string ImpUseFileCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUseFileCaption", resourceCulture);
            }
        }

        internal static string ImpUseFileDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUseFileDesc", resourceCulture);
            }
        }

        internal static string ImpUserCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUserCaption", resourceCulture);
            }
        }

        internal static string ImpUserDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUserDesc", resourceCulture);
            }
        }

        internal static string ImpUsersCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUsersCaption", resourceCulture);
            }
        }

        internal static string ImpUsersDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpUsersDesc", resourceCulture);
            }
        }

        internal static string ImpWarningCompleteLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ImpWarningCompleteLabel", resourceCulture);
            }
        }

        internal static string IndexAlreadyExists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexAlreadyExists", resourceCulture);
            }
        }

        internal static string IndexOption_CategoryGeneral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOption_CategoryGeneral", resourceCulture);
            }
        }

        internal static string IndexOption_IsBitmap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOption_IsBitmap", resourceCulture);
            }
        }

        internal static string IndexOption_Reverse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOption_Reverse", resourceCulture);
            }
        }

        internal static string IndexOption_Unsorted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOption_Unsorted", resourceCulture);
            }
        }

        internal static string IndexOption_Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOption_Visible", resourceCulture);
            }
        }

        internal static string IndexOptionDescription_IsBitmap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOptionDescription_IsBitmap", resourceCulture);
            }
        }

        internal static string IndexOptionDescription_Reverse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOptionDescription_Reverse", resourceCulture);
            }
        }

        internal static string IndexOptionDescription_Unsorted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOptionDescription_Unsorted", resourceCulture);
            }
        }

        internal static string IndexOptionDescription_Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexOptionDescription_Visible", resourceCulture);
            }
        }

        internal static string IndexPartitioningGlobal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexPartitioningGlobal", resourceCulture);
            }
        }

        internal static string IndexPartitioningLocal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexPartitioningLocal", resourceCulture);
            }
        }

        internal static string IndexPartitioningNone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("IndexPartitioningNone", resourceCulture);
            }
        }

        internal static string InstanceName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("InstanceName", resourceCulture);
            }
        }

        internal static string InvalidRelationalOperator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("InvalidRelationalOperator", resourceCulture);
            }
        }

        internal static string KeyColumnsCountError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("KeyColumnsCountError", resourceCulture);
            }
        }

        internal static string LogonTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("LogonTime", resourceCulture);
            }
        }

        internal static string Machine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Machine", resourceCulture);
            }
        }

        internal static string MaterializedViewAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MaterializedViewAltered", resourceCulture);
            }
        }

        internal static string MaterializedViewEdit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MaterializedViewEdit", resourceCulture);
            }
        }

        internal static string MaterializedViewLogAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MaterializedViewLogAltered", resourceCulture);
            }
        }

        internal static string MaterializedViewLogCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MaterializedViewLogCreated", resourceCulture);
            }
        }

        internal static string MaterializedViewLogEdit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MaterializedViewLogEdit", resourceCulture);
            }
        }

        internal static string MViewMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewMenu", resourceCulture);
            }
        }

        internal static string MViewRefreshModeCommit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshModeCommit", resourceCulture);
            }
        }

        internal static string MViewRefreshModeDemand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshModeDemand", resourceCulture);
            }
        }

        internal static string MViewRefreshNever
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshNever", resourceCulture);
            }
        }

        internal static string MViewRefreshTypeComplex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshTypeComplex", resourceCulture);
            }
        }

        internal static string MViewRefreshTypePK
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshTypePK", resourceCulture);
            }
        }

        internal static string MViewRefreshTypeRowId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("MViewRefreshTypeRowId", resourceCulture);
            }
        }

        internal static string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NewArrayType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewArrayType", resourceCulture);
            }
        }

        internal static string NewArrayTypeShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewArrayTypeShort", resourceCulture);
            }
        }

        internal static string NewCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewCluster", resourceCulture);
            }
        }

        internal static string NewClusterShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewClusterShort", resourceCulture);
            }
        }

        internal static string NewDbLink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewDbLink", resourceCulture);
            }
        }

        internal static string NewDbLinkShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewDbLinkShort", resourceCulture);
            }
        }

        internal static string NewMaterializedView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewMaterializedView", resourceCulture);
            }
        }

        internal static string NewMaterializedViewLog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewMaterializedViewLog", resourceCulture);
            }
        }

        internal static string NewMaterializedViewLogShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewMaterializedViewLogShort", resourceCulture);
            }
        }

        internal static string NewMaterializedViewShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewMaterializedViewShort", resourceCulture);
            }
        }

        internal static string NewObjectTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewObjectTable", resourceCulture);
            }
        }

        internal static string NewObjectTableShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewObjectTableShort", resourceCulture);
            }
        }

        internal static string NewObjectType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewObjectType", resourceCulture);
            }
        }

        internal static string NewObjectTypeShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewObjectTypeShort", resourceCulture);
            }
        }

        internal static string NewPackage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewPackage", resourceCulture);
            }
        }

        internal static string NewPackageShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewPackageShort", resourceCulture);
            }
        }

        internal static string NewTableType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewTableType", resourceCulture);
            }
        }

        internal static string NewTableTypeShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewTableTypeShort", resourceCulture);
            }
        }

        internal static string NewXmlSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewXmlSchema", resourceCulture);
            }
        }

        internal static string NewXmlSchemaShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewXmlSchemaShort", resourceCulture);
            }
        }

        internal static string NewXmlTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewXmlTable", resourceCulture);
            }
        }

        internal static string NewXmlTableShort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NewXmlTableShort", resourceCulture);
            }
        }

        internal static string NoClientNoConnection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoClientNoConnection", resourceCulture);
            }
        }

        internal static string NoData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }

        internal static string NoPlanDataTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoPlanDataTable", resourceCulture);
            }
        }

        internal static string NoPrivForStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoPrivForStats", resourceCulture);
            }
        }

        internal static string NoPrivilegesToManageSesessions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoPrivilegesToManageSesessions", resourceCulture);
            }
        }

        internal static string NoSupportedColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoSupportedColumns", resourceCulture);
            }
        }

        internal static string NoSymbolsDefined
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NoSymbolsDefined", resourceCulture);
            }
        }

        internal static string NotSupportedSynonymReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("NotSupportedSynonymReference", resourceCulture);
            }
        }

        internal static string ObjectNameControl_OwnerAndObjectNotSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ObjectNameControl_OwnerAndObjectNotSelected", resourceCulture);
            }
        }

        internal static string ObjectsAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ObjectsAltered", resourceCulture);
            }
        }

        internal static string OpenPackageBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OpenPackageBody", resourceCulture);
            }
        }

        internal static string OpenTypeBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OpenTypeBody", resourceCulture);
            }
        }

        internal static string OptionPage_Formatting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OptionPage_Formatting", resourceCulture);
            }
        }

        internal static string OptionPage_Profiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OptionPage_Profiles", resourceCulture);
            }
        }

        internal static string OracleClusterEditor_ClusterAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleClusterEditor_ClusterAltered", resourceCulture);
            }
        }

        internal static string OracleClusterEditor_ClusterCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleClusterEditor_ClusterCreated", resourceCulture);
            }
        }

        internal static string OracleCollectionType_EditType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleCollectionType_EditType", resourceCulture);
            }
        }

        internal static string OracleCollectionType_SizeError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleCollectionType_SizeError", resourceCulture);
            }
        }

        internal static string OracleDatabaseBackupFinished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDatabaseBackupFinished", resourceCulture);
            }
        }

        internal static string OracleDatabaseBackupStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDatabaseBackupStarted", resourceCulture);
            }
        }

        internal static string OracleDataConnectionEditor_Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDataConnectionEditor_Default", resourceCulture);
            }
        }

        internal static string OracleDataConnectionEditor_Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDataConnectionEditor_Host", resourceCulture);
            }
        }

        internal static string OracleDataConnectionEditor_Server
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDataConnectionEditor_Server", resourceCulture);
            }
        }

        internal static string OracleDbLink_Edit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleDbLink_Edit", resourceCulture);
            }
        }

        internal static string OracleErrorConnectionForm_ErrorDescriptionFor32bit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleErrorConnectionForm_ErrorDescriptionFor32bit", resourceCulture);
            }
        }

        internal static string OracleItemsDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleItemsDescription", resourceCulture);
            }
        }

        internal static string OracleMaterializedViewEditor_MaterializedViewAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleMaterializedViewEditor_MaterializedViewAltered", resourceCulture);
            }
        }

        internal static string OracleMaterializedViewEditor_MaterializedViewCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleMaterializedViewEditor_MaterializedViewCreated", resourceCulture);
            }
        }

        internal static string OracleMaterializedViewLogEditor_OptionNeeded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleMaterializedViewLogEditor_OptionNeeded", resourceCulture);
            }
        }

        internal static string OraclePartitionControl_TooFewElementsInBoundList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OraclePartitionControl_TooFewElementsInBoundList", resourceCulture);
            }
        }

        internal static string OraclePartitionControl_TooManyElementsInBoundList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OraclePartitionControl_TooManyElementsInBoundList", resourceCulture);
            }
        }

        internal static string OracleSequenceEditor_IncorrectValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSequenceEditor_IncorrectValue", resourceCulture);
            }
        }

        internal static string OracleSequenceEditor_SequenceAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSequenceEditor_SequenceAltered", resourceCulture);
            }
        }

        internal static string OracleSequenceEditor_SequenceCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSequenceEditor_SequenceCreated", resourceCulture);
            }
        }

        internal static string OracleSynonymEditor_DbLink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSynonymEditor_DbLink", resourceCulture);
            }
        }

        internal static string OracleSynonymEditor_SynonymAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSynonymEditor_SynonymAltered", resourceCulture);
            }
        }

        internal static string OracleSynonymEditor_SynonymCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSynonymEditor_SynonymCreated", resourceCulture);
            }
        }

        internal static string OracleSynonymEditor_Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleSynonymEditor_Type", resourceCulture);
            }
        }

        internal static string OracleTableEditor_ClusterColumnNotSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_ClusterColumnNotSpecified", resourceCulture);
            }
        }

        internal static string OracleTableEditor_ClusterNotSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_ClusterNotSpecified", resourceCulture);
            }
        }

        internal static string OracleTableEditor_EnterColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_EnterColumn", resourceCulture);
            }
        }

        internal static string OracleTableEditor_NewColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_NewColumn", resourceCulture);
            }
        }

        internal static string OracleTableEditor_NoPkForIOT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_NoPkForIOT", resourceCulture);
            }
        }

        internal static string OracleTableEditor_NotSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_NotSpecified", resourceCulture);
            }
        }

        internal static string OracleTableEditor_PrecisionColumnFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_PrecisionColumnFormat", resourceCulture);
            }
        }

        internal static string OracleTableEditor_ScaleColumnFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditor_ScaleColumnFormat", resourceCulture);
            }
        }

        internal static string OracleTableEditorClusterTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditorClusterTitle", resourceCulture);
            }
        }

        internal static string OracleTableEditorIotPropertiesTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditorIotPropertiesTitle", resourceCulture);
            }
        }

        internal static string OracleTableEditorStorageTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTableEditorStorageTitle", resourceCulture);
            }
        }

        internal static string OracleTriggerEditor_Table
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTriggerEditor_Table", resourceCulture);
            }
        }

        internal static string OracleTriggerEditor_View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTriggerEditor_View", resourceCulture);
            }
        }

        internal static string OracleTriggerEditorAdvancedTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTriggerEditorAdvancedTitle", resourceCulture);
            }
        }

        internal static string OracleType_TypeMisses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleType_TypeMisses", resourceCulture);
            }
        }

        internal static string OracleTypeEditor_TypeAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTypeEditor_TypeAltered", resourceCulture);
            }
        }

        internal static string OracleTypeEditor_TypeCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleTypeEditor_TypeCreated", resourceCulture);
            }
        }

        internal static string OracleUniqueKeyEditorForm_CustomUsingIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleUniqueKeyEditorForm_CustomUsingIndex", resourceCulture);
            }
        }

        internal static string OracleUniqueKeyEditorForm_DefaultUsingIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OracleUniqueKeyEditorForm_DefaultUsingIndex", resourceCulture);
            }
        }

        internal static string OsAuthorizationNotSupported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OsAuthorizationNotSupported", resourceCulture);
            }
        }

        internal static string OSUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OSUser", resourceCulture);
            }
        }

        internal static string OutDump_Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("OutDump_Text", resourceCulture);
            }
        }

        internal static string PackageBodyOpenAndModified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PackageBodyOpenAndModified", resourceCulture);
            }
        }

        internal static string PartitionControl_AddTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionControl_AddTemplate", resourceCulture);
            }
        }

        internal static string PartitionControl_DeleteSubpartition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionControl_DeleteSubpartition", resourceCulture);
            }
        }

        internal static string PartitionControl_DeleteTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionControl_DeleteTemplate", resourceCulture);
            }
        }

        internal static string PartitionControl_DeleteTemplateSubpartition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionControl_DeleteTemplateSubpartition", resourceCulture);
            }
        }

        internal static string PartitionControl_UpdateGlobalIndexes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionControl_UpdateGlobalIndexes", resourceCulture);
            }
        }

        internal static string PartitionTypeHash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionTypeHash", resourceCulture);
            }
        }

        internal static string PartitionTypeList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionTypeList", resourceCulture);
            }
        }

        internal static string PartitionTypeNone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionTypeNone", resourceCulture);
            }
        }

        internal static string PartitionTypeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PartitionTypeRange", resourceCulture);
            }
        }

        internal static string PlSqlDebugger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlDebugger", resourceCulture);
            }
        }

        internal static string PlSqlError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlError", resourceCulture);
            }
        }

        internal static string PLSqlException
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PLSqlException", resourceCulture);
            }
        }

        internal static string PlSqlFileFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilter", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterPck
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterPck", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterPkb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterPkb", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterPks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterPks", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterPlb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterPlb", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterPls
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterPls", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterSqlNavigator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterSqlNavigator", resourceCulture);
            }
        }

        internal static string PlSqlFileFilterToad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlFileFilterToad", resourceCulture);
            }
        }

        internal static string PlSqlWarning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("PlSqlWarning", resourceCulture);
            }
        }

        internal static string ProcedureOpenDeclaration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProcedureOpenDeclaration", resourceCulture);
            }
        }

        internal static string ProcedureOpenDefinition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProcedureOpenDefinition", resourceCulture);
            }
        }

        internal static string ProfileAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProfileAltered", resourceCulture);
            }
        }

        internal static string ProfileCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProfileCreated", resourceCulture);
            }
        }

        internal static string ProfileDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProfileDetails", resourceCulture);
            }
        }

        internal static string ProjectCancelCompileCmdText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProjectCancelCompileCmdText", resourceCulture);
            }
        }

        internal static string ProjectCancelCompileCmdToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProjectCancelCompileCmdToolTip", resourceCulture);
            }
        }

        internal static string ProjectFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ProjectFileName", resourceCulture);
            }
        }

        internal static string QuotaNone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("QuotaNone", resourceCulture);
            }
        }

        internal static string QuotaUnlimites
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("QuotaUnlimites", resourceCulture);
            }
        }

        internal static string QuotaValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("QuotaValue", resourceCulture);
            }
        }

        internal static string RebuildAllIndexesCmdText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RebuildAllIndexesCmdText", resourceCulture);
            }
        }

        internal static string RebuildIndexCmdText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RebuildIndexCmdText", resourceCulture);
            }
        }

        internal static string RebuildIndexDialog_Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RebuildIndexDialog_Text", resourceCulture);
            }
        }

        internal static string RestoreProgressMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RestoreProgressMessage", resourceCulture);
            }
        }

        internal static string RestoreUnknownDatabaseProgressText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RestoreUnknownDatabaseProgressText", resourceCulture);
            }
        }

        internal static string RoleAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RoleAltered", resourceCulture);
            }
        }

        internal static string RoleCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RoleCreated", resourceCulture);
            }
        }

        internal static string RoleDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("RoleDetails", resourceCulture);
            }
        }

        internal static string SchemaErrorNothingToBackup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaErrorNothingToBackup", resourceCulture);
            }
        }

        internal static string SchemaExportConnectionPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportConnectionPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaExportConnectionPage_Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportConnectionPage_Description", resourceCulture);
            }
        }

        internal static string SchemaExportContentPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportContentPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaExportContentPage_Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportContentPage_Description", resourceCulture);
            }
        }

        internal static string SchemaExportErrorNoTablesForData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportErrorNoTablesForData", resourceCulture);
            }
        }

        internal static string SchemaExportFinishPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportFinishPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaExportOptionsPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportOptionsPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaExportOptionsPage_Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportOptionsPage_Description", resourceCulture);
            }
        }

        internal static string SchemaExportProgressPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportProgressPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaExportProjectDialogFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportProjectDialogFilter", resourceCulture);
            }
        }

        internal static string SchemaExportSelectSchemaToExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportSelectSchemaToExport", resourceCulture);
            }
        }

        internal static string SchemaExportWizardDdlExportingSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaExportWizardDdlExportingSchema", resourceCulture);
            }
        }

        internal static string SchemaImportFilePage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaImportFilePage_Caption", resourceCulture);
            }
        }

        internal static string SchemaImportFilePage_Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaImportFilePage_Description", resourceCulture);
            }
        }

        internal static string SchemaImportProgressPage_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaImportProgressPage_Caption", resourceCulture);
            }
        }

        internal static string SchemaLabelText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaLabelText", resourceCulture);
            }
        }

        internal static string SchemaName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SchemaName", resourceCulture);
            }
        }

        internal static string SecurityEditorObjectPrivilegesTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SecurityEditorObjectPrivilegesTitle", resourceCulture);
            }
        }

        internal static string SecurityEditorPasswordTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SecurityEditorPasswordTitle", resourceCulture);
            }
        }

        internal static string SecurityEditorQuotaTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SecurityEditorQuotaTitle", resourceCulture);
            }
        }

        internal static string SecurityEditorRoleTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SecurityEditorRoleTitle", resourceCulture);
            }
        }

        internal static string SecurityEditorSystemPrivilegesTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SecurityEditorSystemPrivilegesTitle", resourceCulture);
            }
        }

        internal static string SelectedProfiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SelectedProfiles", resourceCulture);
            }
        }

        internal static string SelectedRoles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SelectedRoles", resourceCulture);
            }
        }

        internal static string Serial
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Serial", resourceCulture);
            }
        }

        internal static string ServerInformationEffor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ServerInformationEffor", resourceCulture);
            }
        }

        internal static string SessionManagerDisconnectSession
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SessionManagerDisconnectSession", resourceCulture);
            }
        }

        internal static string SessionManagerTraceDisable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SessionManagerTraceDisable", resourceCulture);
            }
        }

        internal static string SessionManagerTraceEnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SessionManagerTraceEnable", resourceCulture);
            }
        }

        internal static string SetNovalidate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SetNovalidate", resourceCulture);
            }
        }

        internal static string ShemaExportWizardDdlOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ShemaExportWizardDdlOutput", resourceCulture);
            }
        }

        internal static string ShemaExportWizardDdlOutputWithRegion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ShemaExportWizardDdlOutputWithRegion", resourceCulture);
            }
        }

        internal static string Sid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Sid", resourceCulture);
            }
        }

        internal static string SqlAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SqlAddress", resourceCulture);
            }
        }

        internal static string SqlHashValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SqlHashValue", resourceCulture);
            }
        }

        internal static string SqlPlusNotSupported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SqlPlusNotSupported", resourceCulture);
            }
        }

        internal static string SqlProfilerComparePropertiesHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SqlProfilerComparePropertiesHeader", resourceCulture);
            }
        }

        internal static string StartDropCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropCluster", resourceCulture);
            }
        }

        internal static string StartDropDbLink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropDbLink", resourceCulture);
            }
        }

        internal static string StartDropMaterializedView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropMaterializedView", resourceCulture);
            }
        }

        internal static string StartDropMaterializedViewLog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropMaterializedViewLog", resourceCulture);
            }
        }

        internal static string StartDropPackage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropPackage", resourceCulture);
            }
        }

        internal static string StartDropPackageBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropPackageBody", resourceCulture);
            }
        }

        internal static string StartDropProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropProfile", resourceCulture);
            }
        }

        internal static string StartDropRole
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropRole", resourceCulture);
            }
        }

        internal static string StartDropSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropSchema", resourceCulture);
            }
        }

        internal static string StartDropSequence
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropSequence", resourceCulture);
            }
        }

        internal static string StartDropSynonym
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropSynonym", resourceCulture);
            }
        }

        internal static string StartDropType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartDropType", resourceCulture);
            }
        }

        internal static string StartPage_AdminGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_AdminGroup", resourceCulture);
            }
        }

        internal static string StartPage_DataAnalysisGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_DataAnalysisGroup", resourceCulture);
            }
        }

        internal static string StartPage_DataPumpGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_DataPumpGroup", resourceCulture);
            }
        }

        internal static string StartPage_DbDesignGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_DbDesignGroup", resourceCulture);
            }
        }

        internal static string StartPage_DbSyncGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_DbSyncGroup", resourceCulture);
            }
        }

        internal static string StartPage_SqlDevGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("StartPage_SqlDevGroup", resourceCulture);
            }
        }

        internal static string SummaryForProfiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SummaryForProfiles", resourceCulture);
            }
        }

        internal static string SummaryForRoles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SummaryForRoles", resourceCulture);
            }
        }

        internal static string SummaryForUsers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SummaryForUsers", resourceCulture);
            }
        }

        internal static string SymbolUndefined
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SymbolUndefined", resourceCulture);
            }
        }

        internal static string SysDbaOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("SysDbaOnly", resourceCulture);
            }
        }

        internal static string UnknownPackage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UnknownPackage", resourceCulture);
            }
        }

        internal static string UnknownSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UnknownSchema", resourceCulture);
            }
        }

        internal static string UserAbort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserAbort", resourceCulture);
            }
        }

        internal static string UserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }

        internal static string UserSettings_OracleDdlWizardCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleDdlWizardCaption", resourceCulture);
            }
        }

        internal static string UserSettings_OracleDdlWizardDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleDdlWizardDescription", resourceCulture);
            }
        }

        internal static string UserSettings_OracleProjectWizardCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleProjectWizardCaption", resourceCulture);
            }
        }

        internal static string UserSettings_OracleProjectWizardDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleProjectWizardDescription", resourceCulture);
            }
        }

        internal static string UserSettings_OracleSchemaExportWizardCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleSchemaExportWizardCaption", resourceCulture);
            }
        }

        internal static string UserSettings_OracleSchemaExportWizardDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UserSettings_OracleSchemaExportWizardDescription", resourceCulture);
            }
        }

        internal static string UtilityExport_ProgressMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityExport_ProgressMessage", resourceCulture);
            }
        }

        internal static string UtilityExportMenuText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityExportMenuText", resourceCulture);
            }
        }

        internal static string UtilityExportMenuTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityExportMenuTooltip", resourceCulture);
            }
        }

        internal static string UtilityExportWizardCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityExportWizardCaption", resourceCulture);
            }
        }

        internal static string UtilityFileFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityFileFilter", resourceCulture);
            }
        }

        internal static string UtilityFileNotFoundChooseManuallyQuestion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityFileNotFoundChooseManuallyQuestion", resourceCulture);
            }
        }

        internal static string UtilityFileSelectionCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityFileSelectionCaption", resourceCulture);
            }
        }

        internal static string UtilityImportMenuText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityImportMenuText", resourceCulture);
            }
        }

        internal static string UtilityImportMenuTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityImportMenuTooltip", resourceCulture);
            }
        }

        internal static string UtilityImportWizardCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("UtilityImportWizardCaption", resourceCulture);
            }
        }

        internal static string ValueRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ValueRequired", resourceCulture);
            }
        }

        internal static string VariableName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("VariableName", resourceCulture);
            }
        }

        internal static string Variables
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Variables", resourceCulture);
            }
        }

        internal static string VariableTextOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("VariableTextOutput", resourceCulture);
            }
        }

        internal static string VariableType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("VariableType", resourceCulture);
            }
        }

        internal static string VariableUsage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("VariableUsage", resourceCulture);
            }
        }

        internal static string ViewEditorAdvancedTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ViewEditorAdvancedTitle", resourceCulture);
            }
        }

        internal static string ViewXmlSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ViewXmlSchema", resourceCulture);
            }
        }

        internal static string WarningExecuteToSchema
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("WarningExecuteToSchema", resourceCulture);
            }
        }

        internal static string WarningSchemaPrefixes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("WarningSchemaPrefixes", resourceCulture);
            }
        }

        internal static string XmlSchema_DeleteCascade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchema_DeleteCascade", resourceCulture);
            }
        }

        internal static string XmlSchema_DeleteCascadeForce
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchema_DeleteCascadeForce", resourceCulture);
            }
        }

        internal static string XmlSchema_DeleteInvalidate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchema_DeleteInvalidate", resourceCulture);
            }
        }

        internal static string XmlSchema_DeleteRestrict
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchema_DeleteRestrict", resourceCulture);
            }
        }

        internal static string XmlSchemaAltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchemaAltered", resourceCulture);
            }
        }

        internal static string XmlSchemaCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchemaCreated", resourceCulture);
            }
        }

        internal static string XmlSchemaEditor_FieldNotSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchemaEditor_FieldNotSelected", resourceCulture);
            }
        }

        internal static string XmlSchemaEditor_LoadFrom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlSchemaEditor_LoadFrom", resourceCulture);
            }
        }

        internal static string XmlTableEditor_FieldNotSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XmlTableEditor_FieldNotSelected", resourceCulture);
            }
        }

        internal static string XsdFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("XsdFilter", resourceCulture);
            }
        }
    }
}
