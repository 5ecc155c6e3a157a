/*
 * Holds the studio's fixed English interface texts as read-only static properties, grouped into
 * one static class per feature area. StudioSR has the commands, menus and start page, and this
 * part of the partial SR class has the new-object and query commands. Small classes follow for
 * connections, comparison, data generation, reports, debugging, diagrams, documentation,
 * formatting, query building and code completion. Each getter returns a constant literal, so every
 * read gives the same text with no lookup and no dependence on culture.
 */
namespace Devart.SytaTor
{
	/// <summary>
	/// Texts of the studio's commands, menus and start page.
	/// </summary>
	internal static partial class StudioSR
	{
		public static string ConnectionRequired { get { return "This command needs a database connection. Do you want to add one?"; } }
		public static string DataComparisonToolCmdText { get { return "New Data Comparison"; } }
		public static string DataComparisonToolCmdTooltip { get { return "Compare the data of two databases"; } }
		public static string FindDataCmdText { get { return "Find Data"; } }
		public static string FindDataCmdTooltip { get { return "Find data in a database"; } }
		public static string MenuPopupFormatText { get { return "Format"; } }
		public static string MenuPopupRefactoringText { get { return "Refactoring"; } }
		public static string MenuPopupSettingsText { get { return "Settings"; } }
		public static string NewObjectCmdText { get { return "New Object"; } }
		public static string NewObjectCmdToolTip { get { return "Create a database object"; } }
		public static string NewQueryBuilderToolCmdTooltip { get { return "Build a query visually"; } }
		public static string NewQueryProfilerToolCmdText { get { return "New Query Profiler"; } }
		public static string NewQueryProfilerToolCmdTooltip { get { return "Profile a query"; } }
		/// <summary>
		/// The command and tooltip names follow different patterns here (NewSqlEditorCmdText
		/// against NewSqlEditorToolCmdTooltip), so callers must use each name exactly as written.
		/// </summary>
		public static string NewSqlEditorCmdText { get { return "New SQL"; } }
		public static string NewSqlEditorToolCmdTooltip { get { return "Open a new SQL document"; } }
		public static string NoRecentFiles { get { return "No recent files"; } }
		/// <summary>
		/// These are three plain dots, not the single ellipsis character.
		/// </summary>
		public static string Points { get { return "..."; } }
		public static string StartPage { get { return "Start Page"; } }
		/// <summary>
		/// These are the captions of the start page's links; the page's own title is StartPage.
		/// </summary>
		public static string StartPageDevart { get { return "Vendor Site"; } }
		public static string StartPageForum { get { return "Forum"; } }
		public static string StartPageProductHome { get { return "Product Home"; } }
		public static string StartPageSupport { get { return "Support"; } }
	}

	internal static partial class SR
	{
		/// <summary>
		/// This differs from StudioSR.NewObjectCmdText only by the three trailing dots, and its
		/// tooltip has the same text as StudioSR.NewObjectCmdToolTip, so editing one leaves the
		/// other unchanged.
		/// </summary>
		public static string NewObjectNewCmdText { get { return "New Object..."; } }
		public static string NewObjectNewCmdToolTip { get { return "Create a database object"; } }
		/// <summary>
		/// The tooltip for this command is in StudioSR as NewQueryBuilderToolCmdTooltip, not in SR.
		/// </summary>
		public static string NewQueryBuilderCmdText { get { return "New Query"; } }
	}

	/// <summary>
	/// These per-area classes are declared without partial, so the language lets no other file add
	/// texts to them.
	/// </summary>
	internal static class CommonServicesSR
	{
		public static string Connection { get { return "Connection"; } }
		public static string ProfilerHistoryMenu { get { return "Profiler History"; } }
		public static string SqlMenu { get { return "SQL"; } }
	}

	internal static class CompareSR
	{
		public static string ComparisonDocumentMenu { get { return "Comparison"; } }
		public static string FilterCmdText { get { return "Filter"; } }
	}

	internal static class DataGeneratorSR
	{
		public static string DataGeneratorCommandText { get { return "New Data Generation"; } }
		public static string DataGeneratorCommandToolTipText { get { return "Generate test data for a database"; } }
	}

	internal static class DataReportSR
	{
		public static string CenterInFormMenu { get { return "Center in Form"; } }
		public static string ToolbarDataReport { get { return "Data Report"; } }
	}

	internal static class DebuggerSR
	{
		/// <summary>
		/// MenuDebug and ToolbarDebug hold equal text but are separate properties, so changing one
		/// keeps the other.
		/// </summary>
		public static string MenuDebug { get { return "Debug"; } }
		public static string MenuDebugWindows { get { return "Windows"; } }
		public static string ToolbarDebug { get { return "Debug"; } }
	}

	internal static class DiagrammingSR
	{
		public static string AlignMenu { get { return "Align"; } }
		public static string HorizontalSpacingMenu { get { return "Horizontal Spacing"; } }
		public static string LayoutMenu { get { return "Layout"; } }
		public static string OrderMenu { get { return "Order"; } }
		public static string SameSizeMenu { get { return "Make Same Size"; } }
		public static string ToolbarDiagram { get { return "Diagram"; } }
		public static string VerticalSpacingMenu { get { return "Vertical Spacing"; } }
	}

	internal static class DocumenterSR
	{
		public static string DocumenterCommandText { get { return "New Documentation"; } }
		public static string DocumenterCommandToolTipText { get { return "Document a database"; } }
	}

	internal static class LanguageServiceSR
	{
		public static string ActiveFormatProfileCmdText { get { return "Active Format Profile"; } }
	}

	internal static class QueryBuilderSR
	{
		public static string QueryMenu { get { return "Query"; } }
	}

	internal static class SqlCompleteSR
	{
		/// <summary>
		/// The underscore is part of the property's name as written.
		/// </summary>
		public static string EditCodeCompletionBar_DisplayName { get { return "Code Completion"; } }
	}
}
