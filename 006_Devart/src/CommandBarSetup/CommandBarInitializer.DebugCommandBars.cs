/*
 * Registers debug command bars and their buttons with the shell's command bar service. Each of the
 * two static methods first checks a feature flag and, if the feature is unavailable, returns
 * without changing anything. RegisterDebugCommandBars sets auto-visibility rules for a toolbar,
 * then creates that toolbar, a menu and a submenu inside the menu, and then places buttons on
 * those bars and on two other bars at numeric positions. RegisterAdditionalBarControls adds one
 * more command to two further bars under a separate feature. Every identifier is read from the
 * string table by index, and the methods share state only through the shell services.
 */
using System.Windows.Threading;
using System.Windows;

namespace CommandBarSetup
{
    #region using

    using System;

    using Devart.Shell;

    #endregion

    /// <summary>
    /// Class for adding commands to the product UI.
    /// </summary>
    internal partial class CommandBarInitializer
    {
        #region public methods

        /// <summary>
        /// NoInlining makes the JIT keep this method as its own call rather than folding it into a
        /// caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RegisterDebugCommandBars()
        {
            // When the feature under entry 5768 is unavailable, the method returns before any
            // service call, so no visibility rules, bars or buttons are registered. The same entry
            // 5768 is later passed as the second key of almost every button added here.
            if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(5768)))
                return;
            #region services
            ICommandBarService commandBarService = ServiceManager.CommandBars;
            IUIContextsService servicesUIContexts = ServiceManager.GetService<IUIContextsService>();
            // These three calls share the same first string, entry 9770, which is also the
            // identifier given to the toolbar below. Each call pairs it with a different second
            // string: 9770, 1708 and 5788. The rules are set before the toolbar itself is added.
            servicesUIContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(9770), StringLookup.StringTable.MnEpzPOAV5(9770));
            servicesUIContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(9770), StringLookup.StringTable.MnEpzPOAV5(1708));
            servicesUIContexts.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(9770), StringLookup.StringTable.MnEpzPOAV5(5788));
            #endregion
            #region General Toolbar

            // Creates the toolbar under entry 9770 with order value 140, no parent bar, and a
            // caption taken from DebuggerSR.
            commandBarService.AddCommandBar(CommandBarType.Toolbar, StringLookup.StringTable.MnEpzPOAV5(9770), Devart.SytaTor.DebuggerSR.ToolbarDebug, null, 140,
                false, null, null, Guid.Empty);
            #endregion

            #region Debug Menu
            // The menu 9784 is added under bar 1182 before the submenu 9810 that names it as its
            // parent, so the parent is always registered ahead of the child that refers to it.
            commandBarService.AddCommandBar(CommandBarType.Menu, StringLookup.StringTable.MnEpzPOAV5(9784), Devart.SytaTor.DebuggerSR.MenuDebug, StringLookup.StringTable.MnEpzPOAV5(1182), 570, true, null, null, Guid.Empty);
            commandBarService.AddCommandBar(CommandBarType.Menu, StringLookup.StringTable.MnEpzPOAV5(9810), Devart.SytaTor.DebuggerSR.MenuDebugWindows, StringLookup.StringTable.MnEpzPOAV5(9784), 510, true, null, null, Guid.Empty);
            #endregion
            #region General Toolbar
            // Toolbar buttons take positions in bands: 510–550, 1010–1060 and 1510–1520, stepping
            // by 10 within each band. This leaves gaps between neighbours.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9850), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 510, null);
            // This is the only button here with BeginGroup, and the only one whose second key is
            // entry 2732 instead of 5768.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(5952), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(9770), 520, CommandBarItemFlags.BeginGroup);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9860), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 530, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9874), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 540, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9886), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 550, null);
            // The second band starts at 1010. Commands 9904, 9924 and 9944 also appear on the
            // debug menu at the same 1010–1030 positions.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9904), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1010, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9924), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1020, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9944), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1030, null);
            // Commands 9962, 9992 and 10026 sit on the toolbar at 1040–1060, but the menu section
            // below puts them in submenu 9810 instead.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9962), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1040, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9992), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1050, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10026), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1060, null);
            // Commands 10052 and 10082 take 1510–1520 on the toolbar, but 1610–1620 on the menu,
            // where 10122 and 10158 occupy 1510–1520.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10052), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1510, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10082), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9770), 1520, null);
            #endregion

            #region Debug Menu
            // The menu repeats most toolbar commands with the same order values where it can. For
            // example, 9850 is at 510 on both bars, while 9860 is at 530 on the toolbar and 520
            // here, because the menu has no counterpart for the 5952 button.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9850), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 510, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9860), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 520, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9874), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 530, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9886), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 540, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9904), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1010, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9924), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1020, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9944), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1030, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10122), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1510, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10158), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1520, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10052), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1610, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10082), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9784), 1620, null);
            // These three controls target submenu 9810, so they rely on that submenu being added
            // earlier in this method.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9962), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9810), 510, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9992), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9810), 520, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10026), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(9810), 530, null);
            // Although it is in the Debug Menu region, this group targets bar 2752 at positions
            // 310–340, which is not one of the bars created here.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9850), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(2752), 310, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10196), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(2752), 320, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10216), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(2752), 330, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10242), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(2752), 340, null);

            // Command 9850 ends up on four bars: the toolbar, menu 9784, bar 2752 and, here, bar
            // 5344 at 540.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(9850), StringLookup.StringTable.MnEpzPOAV5(5768), StringLookup.StringTable.MnEpzPOAV5(5344), 540, null);
            #endregion
        }
        #endregion

        #region public methods

        /// <summary>
        /// NoInlining makes the JIT keep this method as its own call rather than folding it into a
        /// caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RegisterAdditionalBarControls()
        {
            // This method is gated on entry 10278, separately from RegisterDebugCommandBars.
            // Either method can therefore register its items while the other returns early.
            if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(10278)))
                return;
            #region services
            // Only the command bar service is needed here, because this method sets no visibility
            // rules.
            ICommandBarService commandBarService = ServiceManager.CommandBars;
            #endregion

            // The same command, 10300, is placed on two bars with different order values: 1530 on
            // bar 1558 and 240 on bar 1112. As in the other method, the gating entry 10278 is
            // reused as the second key.
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10300), StringLookup.StringTable.MnEpzPOAV5(10278), StringLookup.StringTable.MnEpzPOAV5(1558), 1530, null);
            commandBarService.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(10300), StringLookup.StringTable.MnEpzPOAV5(10278), StringLookup.StringTable.MnEpzPOAV5(1112), 240, null);
        }
        #endregion
    }
}
