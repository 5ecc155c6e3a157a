/*
 * Registers menu controls and context command bars with the shell's command bar service during
 * setup. The two methods do not depend on each other. Each reads its services from ServiceManager,
 * and keys passed to MnEpzPOAV5 pick the strings that link controls to bars. Feature checks decide
 * which groups are added, and the diagram entries are added only in the BDS IDE.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.Shell;

namespace CommandBarSetup
{
    internal partial class CommandBarInitializer
    {
        /// <summary>
        /// The attribute stops the JIT from inlining this method into its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterCommandBars4()
        {
            // The service is fetched once here and reused for every registration in this method.
            ICommandBarService service = ServiceManager.CommandBars;
            // These four calls register the controls keyed 6842 and 6888 twice each: once against
            // key 4534 and once against key 5272, each time with a different integer.
            service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(6842), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(4534), 1510, null);
            service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(6888), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(4534), 1520, null);
            service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(6842), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(5272), 554, null);
            service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(6888), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(5272), 555, null);

            // If the feature keyed 6918 is unavailable, none of the bars or controls in this block
            // are registered.
            if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6918)))
            {
                service.AddCommandBar(CommandBarType.Context, LanguageServiceSR.ActiveFormatProfileCmdText, LanguageServiceSR.ActiveFormatProfileCmdText, StringLookup.StringTable.MnEpzPOAV5(2752), 530, true, StringLookup.StringTable.MnEpzPOAV5(6942), StringLookup.StringTable.MnEpzPOAV5(6868), Guid.Empty);
                // This context bar is created before the controls that pass key 6984 as their
                // fourth argument. Unlike the bar above, it passes false and null in place of the
                // two extra strings.
                service.AddCommandBar(CommandBarType.Context, StringLookup.StringTable.MnEpzPOAV5(6984), StudioSR.MenuPopupFormatText, StringLookup.StringTable.MnEpzPOAV5(2752), 800, false, null, null, Guid.Empty);
                // Controls 7018, 7050 and 7084 are each registered both on an existing key (4534
                // or 5272) and on the new 6984 bar.
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7018), StringLookup.StringTable.MnEpzPOAV5(5812), StringLookup.StringTable.MnEpzPOAV5(4534), 2110, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7018), StringLookup.StringTable.MnEpzPOAV5(5812), StringLookup.StringTable.MnEpzPOAV5(6984), 10, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7050), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(5272), 502, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7050), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(6984), 20, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7084), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(4534), 2111, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7084), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(5272), 503, null);
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7084), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(6984), 30, null);
            }
            // The same key 7132 serves both as the feature name and as the control's own string.
            if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7132)))
            {
                service.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7132), StringLookup.StringTable.MnEpzPOAV5(6868), StringLookup.StringTable.MnEpzPOAV5(4640), 30, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterDiagramCommandBars()
        {
            // In any other IDE type this method registers nothing.
            if (ServiceManager.Shell.IdeType == IdeType.BDS)
            {
                // The two feature checks are independent, so neither, either or both controls may
                // be added. Both use keys 7246 and 7280.
                if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7174)))
                {
                    ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7206), StringLookup.StringTable.MnEpzPOAV5(7246), StringLookup.StringTable.MnEpzPOAV5(7280), 420, null);
                }
                if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7306)))
                {
                    ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Menu, StringLookup.StringTable.MnEpzPOAV5(7342), StringLookup.StringTable.MnEpzPOAV5(7246), StringLookup.StringTable.MnEpzPOAV5(7280), 410, null);
                }
            }
        }
    }
}
