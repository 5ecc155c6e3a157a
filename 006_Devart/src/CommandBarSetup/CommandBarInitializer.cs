/*
 * Registers editor commands with the shared command service. The first command is added
 * unconditionally, and each of the others only when its own feature check passes. Every call
 * passes lookup-table strings, a resource text and tooltip, a number and CommandBehaviour.None.
 */
using Devart.SytaTor;
using Devart.Shell;

namespace CommandBarSetup
{
	internal partial class CommandBarInitializer
	{
		/// <summary>
		/// NoInlining keeps this method as its own call frame instead of letting the JIT merge it
		/// into a caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void RegisterCommands()
		{
			var commandService = ServiceManager.Commands;
			var commandBarService = ServiceManager.CommandBars;

			// This registration sits outside any feature check, so it is added every time the
			// method runs.
			commandService.AddCommand(StringLookup.StringTable.MnEpzPOAV5(1534), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(454),
			    StudioSR.NewSqlEditorCmdText, StudioSR.NewSqlEditorToolCmdTooltip, 800, CommandBehaviour.None);
			// Each block checks its own feature key, so any subset of the remaining commands can
			// end up registered.
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(466)))
			{
				commandService.AddCommand(StringLookup.StringTable.MnEpzPOAV5(1580), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(454),
					SR.NewQueryBuilderCmdText, StudioSR.NewQueryBuilderToolCmdTooltip, 1900, CommandBehaviour.None);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1206)))
			{
				// From here on the third argument is null, unlike the first two registrations.
				commandService.AddCommand(StringLookup.StringTable.MnEpzPOAV5(2868), StringLookup.StringTable.MnEpzPOAV5(434), null,
				    StudioSR.DataComparisonToolCmdText, StudioSR.DataComparisonToolCmdTooltip, 1831, CommandBehaviour.None);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(2908)))
			{
				commandService.AddCommand(StringLookup.StringTable.MnEpzPOAV5(2950), StringLookup.StringTable.MnEpzPOAV5(434), null,
				    StudioSR.NewQueryProfilerToolCmdText, StudioSR.NewQueryProfilerToolCmdTooltip, 1603, CommandBehaviour.None);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1660)))
			{
				commandService.AddCommand(StringLookup.StringTable.MnEpzPOAV5(2994), StringLookup.StringTable.MnEpzPOAV5(434), null,
				    StudioSR.FindDataCmdText, StudioSR.FindDataCmdTooltip, 1303, CommandBehaviour.None);
			}
		}
	}
}
