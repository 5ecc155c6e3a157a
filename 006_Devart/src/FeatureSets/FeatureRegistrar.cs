/*
 * Registers feature names into an IFeaturesContainer according to the product edition.
 * RegisterEditionFeatures adds TextEditorAdvancedFontsColors unconditionally, reads the Edition
 * string, and delegates to the Pro or Std list. Any other edition gets only that one feature. Each
 * list is a plain string array added in order, and every Std entry also appears in the Pro list.
 */
using Devart.Shell;

namespace FeatureSets
{
    internal class FeatureRegistrar
    {
        public static void RegisterEditionFeatures(IProductInfo productInfo, IFeaturesContainer featuresContainer)
        {
            featuresContainer.AddFeature("TextEditorAdvancedFontsColors");
            string edition = productInfo.GetString(ProductInfoString.Edition);
            // The comparison is ordinal and case-sensitive, so "pro" or "PRO" matches neither
            // branch, unlike GetEditionColor, which ignores case. A null edition also falls
            // through to no edition list.
            if (edition == "Pro")
                RegisterProFeatures(featuresContainer);
            else if (edition == "Std")
                RegisterStandardFeatures(featuresContainer);
        }

        /// <summary>
        /// The Pro set holds the Std set plus SchemaComparerSnapshotCmd, SchemaComparerCmd,
        /// VersionControl, the SchemaComparer Cluster, Projects, TableComment and IndexStorage
        /// entries, SchemaCompareWrapUnwrapCompare, ObjectPrivileges, SchemaExportCmd,
        /// SchemaExportExecuteCmd and FormatterCmd. Being public, it can be called without the
        /// edition check.
        /// </summary>
        public static void RegisterProFeatures(IFeaturesContainer featuresContainer)
        {
            string[] features =
            {
                "AdvancedTextEditorOptions", "RecentFiles", "DocumentsCategories", "DocumentOutline",
                "SchemaComparerSnapshotCmd", "SchemaComparerCmd", "CommonServicesModule", "Provider",
                "DirectConnection", "SqlCompleteStandalone", "QuickInfoTableView", "SqlCompleteTextEditorAdvanced",
                "Formatting", "FormattingPageStandalone", "ExecutionHistory", "SytaTorStudioOptionsPage",
                "ExtendedDisplayInterval", "DocumentCategoriesOptions", "ConnectionManager", "ZipSupport",
                "QueryExecutionOptions", "DbObjectEditors", "DataEditorModule", "DataGrid",
                "ComparerReport", "ComparerOptions", "TextCompareControl", "ShowMultiSchemaMapping",
                "VersionControl", "SchemaComparerUI", "SchemaComparerToolBehavior", "SchemaComparer",
                "SchemaComparerSnapshot", "SchemaComparerCluster", "SchemaComparerProjects", "SchemaComparerTableComment",
                "SchemaComparerIndexStorage", "SchemaCompareWrapUnwrapCompare", "ObjectPrivileges", "Dependencies",
                "Partitioning", "SchemaTools", "SchemaExportWizard", "SchemaExportTemplates",
                "SchemaExportCompression", "DirectConnection", "GenerateDDL", "SchemaExportCmd",
                "SchemaExportExecuteCmd", "FormatterCmd"
            };
            // Features are added in array order. Neither list contains
            // TextEditorAdvancedFontsColors, which RegisterEditionFeatures adds before delegating.
            foreach (string feature in features)
                featuresContainer.AddFeature(feature);
        }

        /// <summary>
        /// The Std set: any name added only in RegisterProFeatures, such as VersionControl or
        /// ObjectPrivileges, is not registered for a Std edition.
        /// </summary>
        public static void RegisterStandardFeatures(IFeaturesContainer featuresContainer)
        {
            string[] features =
            {
                "AdvancedTextEditorOptions", "RecentFiles", "DocumentsCategories", "CommonServicesModule",
                "Provider", "DocumentOutline", "SqlCompleteStandalone", "QuickInfoTableView",
                "SqlCompleteTextEditorAdvanced", "Formatting", "FormattingPageStandalone", "ExecutionHistory",
                "SytaTorStudioOptionsPage", "ExtendedDisplayInterval", "DocumentCategoriesOptions", "ConnectionManager",
                "ZipSupport", "QueryExecutionOptions", "DbObjectEditors", "DataEditorModule",
                "DataGrid", "ComparerReport", "ComparerOptions", "TextCompareControl",
                "ShowMultiSchemaMapping", "SchemaComparerUI", "SchemaComparerToolBehavior", "SchemaComparer",
                "SchemaComparerSnapshot", "Partitioning", "Dependencies", "SchemaTools",
                "SchemaExportWizard", "SchemaExportTemplates", "SchemaExportCompression", "DirectConnection",
                "GenerateDDL"
            };
            foreach (string feature in features)
                featuresContainer.AddFeature(feature);
        }
    }
}
