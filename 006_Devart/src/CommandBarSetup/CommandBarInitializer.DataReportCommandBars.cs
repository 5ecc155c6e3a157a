/*
 * Registers the controls, command bars and UI-context visibility for one product feature, and does
 * nothing at all when that feature is unavailable. The single method reads every key from
 * StringLookup.StringTable by index. The lookup at index 6142 does three jobs: it is the feature
 * name that gates the method, most controls pass it as their third and fourth arguments, and every
 * auto-visibility call binds a bar or tool window to it. Controls are added first, then the
 * context bar and the optional toolbar, then the visibility bindings.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.Shell;

namespace CommandBarSetup
{
    partial class CommandBarInitializer
    {
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its caller, so it always runs as
        /// its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterCommandBars3()
        {
            // When this check fails, the method returns before anything is registered, so none of
            // the visibility bindings below are made either.
            if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.GetString(6142))) return;
            // Both services are fetched once and reused for every call below.
            ICommandBarService commandBars = ServiceManager.CommandBars;
            IUIContextsService uIContextsService = ServiceManager.GetService<IUIContextsService>();
            // These two buttons share the fourth argument (lookup 1558) and differ only in key and
            // integer argument.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(8978), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(1558), 1520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9000), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(1558), 1510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9034), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(1112), 230, null);
            // Lookups 9076, 9094 and 9122 are registered here with fourth argument 4370. They are
            // registered again further down with fourth argument 6142 and different integers, so
            // each key gets two placements.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9076), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(4370), 555, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9094), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(4370), 565, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9122), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(4370), 575, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9150), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 50, null);
            // The combo boxes take two integers and a flag, where AddBarControl takes one integer
            // and null.
            commandBars.AddBarComboBox(CommandBarControlType.DropDownList, StringLookup.StringTable.GetString(9194), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 110, 150, false);
            commandBars.AddBarComboBox(CommandBarControlType.DropDownList, StringLookup.StringTable.GetString(9214), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 120, 50, false);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9234), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 130, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9254), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 140, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9278), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 150, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9308), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 210, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9342), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 220, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9376), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 310, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9402), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 320, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9432), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 330, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9460), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 340, null);
            // This group passes keys from a lower range of the table (4130–4158), and their
            // integers are not in ascending order.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(4158), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 430, null);
            // This DropDownList goes through AddBarControl, not AddBarComboBox, so it has no
            // second integer or flag.
            commandBars.AddBarControl(CommandBarControlType.DropDownList, StringLookup.StringTable.GetString(4130), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 410, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(4142), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 420, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9076), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 510, null);
            // This is the one control in the block whose third argument is lookup 896 instead of
            // 6142. The same key with the same third argument is added again under lookup 4370
            // only when the second feature check near the end passes.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9492), StringLookup.StringTable.GetString(896), StringLookup.StringTable.GetString(6142), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9094), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9122), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142), 540, null);
            // Lookups 9524, 9554 and 9594 are placed under fourth argument 3050 here. They are
            // placed again below under 3824 and 9630.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9524), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(3050), 940, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9554), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(3050), 1201, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9594), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(3050), 1202, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9524), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(3824), 540, null);
            // These two buttons name lookup 9630 as their fourth argument. That same key is the
            // one created as a context bar on the next call, so they come before the bar they
            // reference.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9554), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(9630), 10, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9594), StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(9630), 20, null);
            // A context-type bar whose caption comes from DataReportSR.CenterInFormMenu, with
            // lookup 3782 as its parent argument. Lookup 3782 is later made auto-visible as well.
            commandBars.AddCommandBar(CommandBarType.Context, StringLookup.StringTable.GetString(9630), DataReportSR.CenterInFormMenu, StringLookup.StringTable.GetString(3782), 29, false, StringLookup.StringTable.GetString(9630), StringLookup.StringTable.GetString(6142), Guid.Empty);
            // The extra button is added only when a second, separate feature (lookup 9658) is also
            // available, on top of the check at the top.
            if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.GetString(9658))) commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(9492), StringLookup.StringTable.GetString(896), StringLookup.StringTable.GetString(4370), 560, null);
            // The GUID is parsed from a table string, and new Guid throws FormatException if that
            // text is not in a GUID format. The toolbar is added only when a module with that GUID
            // is registered, and its remaining optional arguments are null or empty.
            if (ServiceManager.Modules.IsModuleRegistered(new Guid(StringLookup.StringTable.GetString(9694)))) commandBars.AddCommandBar(CommandBarType.Toolbar, StringLookup.StringTable.GetString(6142), DataReportSR.ToolbarDataReport, null, 160, false, null, null, Guid.Empty);
            // From here on, each bar and tool window is tied to lookup 6142 as its context. Bar
            // keys 6142, 3050, 3782 and 1016 are bound, and 3050 and 3782 match keys used above.
            uIContextsService.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(6142), StringLookup.StringTable.GetString(6142));
            uIContextsService.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(3050), StringLookup.StringTable.GetString(6142));
            uIContextsService.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(3782), StringLookup.StringTable.GetString(6142));
            // The three data-report tool windows, the data source window and the shell property
            // browser all share the same context binding.
            uIContextsService.SetToolWindowAutoVisibility(DataReportToolWindows.ScripErrorsToolWindow, StringLookup.StringTable.GetString(6142));
            uIContextsService.SetToolWindowAutoVisibility(DataReportToolWindows.GroupAndSortWindow, StringLookup.StringTable.GetString(6142));
            uIContextsService.SetToolWindowAutoVisibility(DataReportToolWindows.ToolboxWindow, StringLookup.StringTable.GetString(6142));
            uIContextsService.SetToolWindowAutoVisibility(Devart.SytaTor.ToolWindows.DataSource, StringLookup.StringTable.GetString(6142));
            uIContextsService.SetToolWindowAutoVisibility(ShellToolWindows.PropertyBrowser, StringLookup.StringTable.GetString(6142));
            uIContextsService.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(1016), StringLookup.StringTable.GetString(6142));
        }
    }
}
