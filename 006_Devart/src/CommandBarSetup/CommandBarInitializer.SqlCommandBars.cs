/*
 * Registers the docked, floating and menu command bars for connection and SQL work, fills them
 * with buttons and combo boxes, and ties their visibility to UI contexts. Everything runs in one
 * static method that fetches the command bar and UI-context services once and reuses them
 * throughout. Which bars and controls exist depends on feature checks, on one option value, and on
 * the host IDE type. Every identifier, parent bar key and group key comes from
 * StringLookup.StringTable.MnEpzPOAV5, so a bar and its controls are linked only by passing the
 * same lookup number.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.Shell;

namespace CommandBarSetup
{
	internal partial class CommandBarInitializer
	{
		/// <summary>
		/// NoInlining makes the JIT keep RegisterCommandBars2 as its own method with its own stack
		/// frame, rather than merging its body into a caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RegisterCommandBars2()
		{
			// Both services are read once and held in locals, so every registration below goes to
			// the same service instances.
			ICommandBarService service = ServiceManager.CommandBars;
			IUIContextsService uiContexts = ServiceManager.GetService<IUIContextsService>();
			string uid = StringLookup.StringTable.MnEpzPOAV5(1016);
			int weight = 14;
			service.AddCommandBar(CommandBarType.Docked, uid, Devart.SytaTor.CommonServicesSR.Connection, null, weight, false, null, null, Guid.Empty);
			service.AddBarComboBox(CommandBarControlType.ComboBox, StringLookup.StringTable.MnEpzPOAV5(5538), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(1016), 510, 150, true);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5570), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(1016), 520, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5612), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(1016), 530, null);
			IOptionGroup optionGroup = ServiceManager.Options.GetOptionGroup(StringLookup.StringTable.MnEpzPOAV5(92));
			// The && short-circuits, so GetValue runs only when the option is supported. The value
			// is unboxed straight to bool, so a null or non-bool value would throw instead of
			// counting as false.
			if (optionGroup.IsOptionSupported(StringLookup.StringTable.MnEpzPOAV5(5656)) && (bool)optionGroup.GetValue(StringLookup.StringTable.MnEpzPOAV5(5656)))
			{
				// This combo box sits at 610, well after the fixed controls at 510–530, so its
				// presence or absence does not shift their order.
				service.AddBarComboBox(CommandBarControlType.ComboBox, StringLookup.StringTable.MnEpzPOAV5(5694), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(1016), 610, 150, true);
			}
			uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(1016), StringLookup.StringTable.MnEpzPOAV5(5736));
			uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(5344), StringLookup.StringTable.MnEpzPOAV5(5758));
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(5768)))
			{
				uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(5344), StringLookup.StringTable.MnEpzPOAV5(1708));
			}
			uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(4546), StringLookup.StringTable.MnEpzPOAV5(5758));
			// When the shell reports SSMS10, all four visibility rules for bar 4534 below are
			// skipped, so that bar gets no auto-visibility from this method.
			if (ServiceManager.Shell.IdeType != IdeType.SSMS10)
			{
				uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(4534), StringLookup.StringTable.MnEpzPOAV5(5758));
				uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(4534), StringLookup.StringTable.MnEpzPOAV5(1708));
				uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(4534), StringLookup.StringTable.MnEpzPOAV5(5788));
				uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(4534), StringLookup.StringTable.MnEpzPOAV5(5812));
			}
			weight = 148;
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1482)) || ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1056)))
			{
				weight = 18;
			}
			service.AddCommandBar(CommandBarType.Docked, StringLookup.StringTable.MnEpzPOAV5(5344), GlossaryRes.Sql, null, weight, false, null, null, Guid.Empty);
			// This bar uses the COMMANDBAR type, unlike the Docked and Floating types used
			// elsewhere, and passes a fourth argument (MnEpzPOAV5(1182)) where the other
			// AddCommandBar calls pass null.
			service.AddCommandBar(CommandBarType.COMMANDBAR, StringLookup.StringTable.MnEpzPOAV5(4546), Devart.SytaTor.CommonServicesSR.SqlMenu, StringLookup.StringTable.MnEpzPOAV5(1182), 560, false, null, null, Guid.Empty);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5836), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 510, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5872), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 520, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5914), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 530, null);
			// BeginGroup on the 550 entry starts a new group after the first three buttons. The
			// jump from 530 to 550 leaves 540 unused on this bar.
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 550, CommandBarItemFlags.BeginGroup);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5970), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 560, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6002), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 570, null);
			// The last three buttons of this bar sit at 720–740, which keeps them after everything
			// at 5xx.
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6032), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 720, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6056), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 730, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6086), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 740, null);
			// These two buttons go to bar 4684, which AddCommandBar does not create here, at
			// positions 10 and 20.
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(2696), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4684), 10, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(2786), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4684), 20, null);
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(2908)))
			{
				// The feature-gated buttons use positions 1510 and 1520, so they land after all
				// unconditional controls on the bar whether or not they are added.
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6116), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 1510, null);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6142)))
			{
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6166), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(5344), 1520, null);
			}
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5836), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 510, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5872), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 520, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5914), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 530, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 540, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6194), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 550, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5970), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 560, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6002), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 570, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6032), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 610, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6056), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 620, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6086), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 630, null);
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(2908)))
			{
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6116), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 1515, null);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6142)))
			{
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6166), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(4546), 1520, null);
			}
			// The same two commands, 5952 and 6002, are placed on bars 6230 and 6244 at identical
			// positions 210 and 215. Only the 6230 copy of 5952 carries BeginGroup.
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6230), 210, CommandBarItemFlags.BeginGroup);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6244), 210, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6002), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6230), 215, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6002), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6244), 215, null);
			// On bar 2752, the 5952 button opens a new group at 230, followed by three buttons at
			// 240, 250 and 260.
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(2752), 230, CommandBarItemFlags.BeginGroup);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6194), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(2752), 240, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5970), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(2752), 250, null);
			service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6270), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(2752), 260, null);
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6304)))
			{
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6304), StringLookup.StringTable.MnEpzPOAV5(2834), StringLookup.StringTable.MnEpzPOAV5(2752), 250, null);
			}
			// The floating bar below is created only when feature 6360 is available, and its four
			// buttons are added in the same block, so they never target a bar that was not
			// registered.
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6360)))
			{
				service.AddCommandBar(CommandBarType.Floating, StringLookup.StringTable.MnEpzPOAV5(6032), null, null, 0, false, null, null, Guid.Empty);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6394), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6032), 510, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6422), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6032), 520, null);
				// The jump from 520 to 1010 splits this bar's buttons into two pairs by position.
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6456), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6032), 1010, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6490), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6032), 1020, null);
			}
			if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(2908)))
			{
				service.AddCommandBar(CommandBarType.Floating, StringLookup.StringTable.MnEpzPOAV5(6528), Devart.SytaTor.CommonServicesSR.ProfilerHistoryMenu, null, 0, false, null, null, Guid.Empty);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6568), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6528), 510, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6614), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6528), 520, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6678), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6528), 530, null);
				// Buttons on this bar use either 2732 or 434 as the third argument, and the two
				// values alternate across positions 510–820. Positions step in tens within each
				// hundred and jump a hundred between sets.
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6724), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(6528), 610, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(1372), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(6528), 620, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6746), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(6528), 710, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6762), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6528), 720, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6828), StringLookup.StringTable.MnEpzPOAV5(434), StringLookup.StringTable.MnEpzPOAV5(6528), 810, null);
				service.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(2786), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6528), 820, null);
			}
		}
	}
}
