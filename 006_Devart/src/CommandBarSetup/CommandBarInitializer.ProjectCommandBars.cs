/*
 * Registers the project command bars and their controls with the shell's command bar service,
 * using keys read from StringLookup.StringTable. It also registers auto-visibility rules through
 * the UI contexts service. Nothing is registered unless the feature check passes. A further set of
 * recent-item buttons, one more bar and two buttons are added only when the host IDE type is
 * Studio. Initialize keeps no state, so each call registers everything again.
 */
using Devart.Shell;
using System;
using System.Runtime.CompilerServices;

namespace CommandBarSetup
{

    internal partial class CommandBarInitializer
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            // The flag is the negated availability, so the guard below runs only when the
            // looked-up feature is available; otherwise the method returns without registering
            // anything.
            bool flag = !ServiceManager.Features.IsAvailable(StringLookup.StringTable.GetString(5392));
            if (!flag)
            {
                // Both services are read once into locals and reused for every call below.
                ICommandBarService commandBars = ServiceManager.CommandBars;
                IUIContextsService uiContexts = ServiceManager.UIContexts;
                for (int i = 0; i < 6; i++)
                {
                    commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10328) + i, StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(10384), i, null);
                }
                uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(5450), StringLookup.StringTable.GetString(10422));
                uiContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.GetString(5482), StringLookup.StringTable.GetString(10422));
                commandBars.AddCommandBar(CommandBarType.MenuEmbedded, StringLookup.StringTable.GetString(5450), ProjectsSR.Project, null, 20, false, null, null, Guid.Empty);
                commandBars.AddCommandBar(CommandBarType.MenuContextToolbar, StringLookup.StringTable.GetString(5482), ProjectsSR.ProjectBarDisplayName, StringLookup.StringTable.GetString(1182), 550, false, null, null, Guid.Empty);
                commandBars.AddCommandBar(CommandBarType.MenuContextToolbar, StringLookup.StringTable.GetString(10384), ProjectsSR.MoveToProject, StringLookup.StringTable.GetString(2672), 2810, false, StringLookup.StringTable.GetString(10384), StringLookup.StringTable.GetString(10366), Guid.Empty);
                commandBars.AddBarComboBox(CommandBarControlType.ComboBox, StringLookup.StringTable.GetString(10452), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5450), 520, 100, true);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10486), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5450), 610, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10514), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5450), 620, null);
                // These two buttons go to bar 816, which this method does not create.
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10530), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(816), 1020, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10570), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(816), 1520, null);
                // Within each bar the numeric arguments rise in listed order with gaps, e.g. 510,
                // 520, 550, 560 and then 1520.
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10486), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 510, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10514), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 520, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10602), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 550, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10626), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 560, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10670), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 1520, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10694), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 1530, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10716), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 1540, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10738), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 2010, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10756), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 3010, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10782), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 3020, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10810), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(5482), 4010, null);
                // The remaining registrations run only when the shell reports IdeType.Studio.
                if (ServiceManager.Shell.IdeType == IdeType.Studio)
                {
                    // Each of the 30 iterations adds the same indexed name to two bars, 10878 and
                    // 1296, giving 60 controls named key+"0" through key+"29" with numeric
                    // arguments 0 to 29.
                    for (int i = 0; i < 30; i++)
                    {
                        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10848) + i, StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(10878), i, null);
                        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10848) + i, StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(1296), i, null);
                    }
                    commandBars.AddCommandBar(CommandBarType.MenuContextToolbar, StringLookup.StringTable.GetString(10878), ProjectsSR.FileRecentProjectsBarDisplayName, StringLookup.StringTable.GetString(2672), 2520, true, StringLookup.StringTable.GetString(10926), StringLookup.StringTable.GetString(10366), Guid.Empty);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10966), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(2672), 1010, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.GetString(10992), StringLookup.StringTable.GetString(10366), StringLookup.StringTable.GetString(2672), 1020, null);
                }
            }
        }
    }

}
