/*
 * Calls the partial class's registration steps in one fixed sequence and ends with Initialize.
 * Several steps, such as RegisterToolbarControls and RegisterDebugCommandBars, return early when
 * their feature check fails, so what gets registered depends on the available features.
 */
namespace CommandBarSetup
{
	internal partial class CommandBarInitializer
	{
		/// <summary>
		/// Adds the program's commands, command bars and bar controls, piece by piece.
		/// </summary>
		public static void AddCommands()
		{
			RegisterCommands();
			RegisterSimpleCommand();
			RegisterDataGeneratorCommand();
			RegisterDocumenterCommand();
			RegisterMainCommandBar();
			RegisterMainCommandBars();
			RegisterCommandBars();
			RegisterCommandBars2();
			RegisterCommandBars3();
			RegisterCommandBars4();
			RegisterCompareCommandBars();
			RegisterDebugCommandBars();
			RegisterDiagramCommandBars();
			AddDiagramCommandBars();
			ConfigureLayoutCommandBars();
			RegisterToolbarControls();
			RegisterFeatureBarControls();
			RegisterContextMenuControls();
			RegisterOptionalBarControls();
			RegisterAdditionalBarControls();
			AddPrimaryBarControl();
			AddSecondaryBarControl();
			AddExtraBarControl();
			Initialize();
		}
	}
}
