/*
 * Registers a toolbar captioned from GlossaryRes.Query, a menu captioned from
 * QueryBuilderSR.QueryMenu, a popup and a submenu with the shell's command bar service, then fills
 * them with controls, all behind feature checks keyed by strings from
 * StringLookup.StringTable.MnEpzPOAV5. RegisterMainCommandBars does this in one pass. One feature
 * check can skip everything, and two more add or omit small groups of controls. A UI-contexts
 * service binds several bars' auto-visibility to the toolbar key. RegisterOptionalBarControls
 * checks its own feature and adds two controls to a bar it does not create; neither method keeps
 * state, both only call services obtained from ServiceManager.
 */
using Devart.SytaTor;
using Devart.Shell;
using System.Runtime.CompilerServices;

namespace CommandBarSetup
{
  internal partial class CommandBarInitializer
  {
    /// <summary>
    /// NoInlining keeps the JIT from folding this method into its caller, so it stays a distinct
    /// call frame.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterMainCommandBars()
    {
      // Every registration in the method follows this check, so when the feature looked up at 466
      // is unavailable nothing at all is registered and no partial set of bars is left behind.
      if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(466)))
        return;
      // Both services are fetched once and reused by every call below; neither result is checked
      // for null.
      ICommandBarService commandBars = ServiceManager.CommandBars;
      IUIContextsService service = ServiceManager.GetService<IUIContextsService>();
      // Key 6230 later names the toolbar and key 6244 the menu; both have their auto-visibility
      // bound to 6230 here, before the bars themselves are added.
      service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(6230), StringLookup.StringTable.MnEpzPOAV5(6230));
      service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(6244), StringLookup.StringTable.MnEpzPOAV5(6230));
      // The toolbar keyed 6230 has a null third argument and the number 140, while the menu that
      // follows passes key 1182 in that place and the number 560.
      commandBars.AddCommandBar(CommandBarType.Toolbar, StringLookup.StringTable.MnEpzPOAV5(6230), GlossaryRes.Query, null, 140, false, null, null, System.Guid.Empty);
      commandBars.AddCommandBar(CommandBarType.Menu, StringLookup.StringTable.MnEpzPOAV5(6244), QueryBuilderSR.QueryMenu, StringLookup.StringTable.MnEpzPOAV5(1182), 560, false, null, null, System.Guid.Empty);
      // The popup keyed 11020 has -1 where the bars above have 140 and 560. It shares its caption
      // key 11068 and the trailing keys 11094 and 466 with the submenu 11118 added next. That
      // submenu passes menu key 6244 as its third argument and is the only bar here passed true.
      commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(11020), StringLookup.StringTable.MnEpzPOAV5(11068), null, -1, false, StringLookup.StringTable.MnEpzPOAV5(11094), StringLookup.StringTable.MnEpzPOAV5(466), System.Guid.Empty);
      commandBars.AddCommandBar(CommandBarType.Menu, StringLookup.StringTable.MnEpzPOAV5(11118), StringLookup.StringTable.MnEpzPOAV5(11068), StringLookup.StringTable.MnEpzPOAV5(6244), 305, true, StringLookup.StringTable.MnEpzPOAV5(11094), StringLookup.StringTable.MnEpzPOAV5(466), System.Guid.Empty);
      // For each control the first argument is its key, the second is key 466 for nearly all of
      // them, the third is the receiving bar and the fourth a number. One control key can go to
      // several bars, each time with its own number, as 4854 and 11150 do here and again on the
      // menu.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4854), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 240, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11150), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 250, null);
      // The drop-down button keyed 11094, the same key the popup and submenu carry, is the only
      // control given a last argument: popup key 11020, which was registered earlier in this
      // method.
      commandBars.AddBarControl(CommandBarControlType.DropDownButton, StringLookup.StringTable.MnEpzPOAV5(11094), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 305, StringLookup.StringTable.MnEpzPOAV5(11020));
      // The popup gets five buttons, 11176 through 11346, numbered 10 to 50; the submenu 11118
      // receives the identical set with identical numbers further down, so keeping the two lists
      // alike means editing both.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11176), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11020), 10, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11212), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11020), 20, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11262), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11020), 30, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11310), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11020), 40, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11346), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11020), 50, null);
      // Feature key 11382 gates three extra toolbar buttons, 11430, 11462 and 11488 at 310 to 330;
      // when it is off those numbers are simply absent and the other controls keep theirs.
      if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(11382)))
      {
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11430), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 310, null);
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11462), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 320, null);
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11488), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 330, null);
      }
      // Toolbar controls 11520 to 11612 take 710 to 750 in steps of ten; on the menu the same keys
      // take 700, 705, 707, 710 and 720, so numbers are chosen per bar and not shared.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11520), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 710, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11538), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 720, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11556), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 730, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11576), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 740, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11612), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 750, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11652), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 810, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11672), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 820, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11694), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6230), 910, null);
      // Feature key 6142 adds control 6166 at 920, the only control whose second argument is key
      // 2732 rather than 466; the same check and control are repeated for the menu.
      if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6142)))
      {
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6166), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6230), 920, null);
      }
      // The submenu's five buttons repeat the popup's list, same keys and same numbers 10 to 50.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11176), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11118), 10, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11212), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11118), 20, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11262), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11118), 30, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11310), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11118), 40, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11346), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(11118), 50, null);
      // Under feature 11382 the menu gets four buttons, one more than the toolbar (11730 at 340),
      // and 11462 and 11430 are swapped: here 11462 has 310 and 11430 has 320, the reverse of the
      // toolbar.
      if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(11382)))
      {
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11462), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 310, null);
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11430), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 320, null);
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11488), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 330, null);
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11730), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 340, null);
      }
      // Menu buttons 4854 and 11150 take the same 240 and 250 they have on the toolbar.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4854), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 240, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11150), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 250, null);
      // Controls 4142, 4158 and 4106 at 610 to 630 are added only to the menu, not to the toolbar.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4142), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 610, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4158), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 620, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4106), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 630, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11520), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 700, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11538), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 705, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11556), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 707, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11576), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 710, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11612), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 720, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11652), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 810, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11672), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 820, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11694), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 910, null);
      if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(6142)))
      {
        commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(6166), StringLookup.StringTable.MnEpzPOAV5(2732), StringLookup.StringTable.MnEpzPOAV5(6244), 920, null);
      }
      // Control 4240 at 1020 is also menu-only and carries the highest number in the method.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4240), StringLookup.StringTable.MnEpzPOAV5(466), StringLookup.StringTable.MnEpzPOAV5(6244), 1020, null);
      // After all bars and controls are added, three more bar keys, 3050, 3782 and 3014, get their
      // auto-visibility bound to the same key 6230 as the toolbar and menu; none of these three
      // bars is created in this method.
      service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3050), StringLookup.StringTable.MnEpzPOAV5(6230));
      service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3782), StringLookup.StringTable.MnEpzPOAV5(6230));
      service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(6230));
    }

    /// <summary>
    /// Shares no state with RegisterMainCommandBars and calls nothing in it; NoInlining again keeps
    /// it a separate frame.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterOptionalBarControls()
    {
      // Its own feature key 11758 decides everything; when unavailable the method returns before
      // touching the command bar service.
      if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(11758)))
        return;
      ICommandBarService commandBars = ServiceManager.CommandBars;
      // Two buttons, 11784 at 10 and 11884 at 20, go into bar 11848 with second argument 11820;
      // the method adds no bar of its own and sets no visibility rule.
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11784), StringLookup.StringTable.MnEpzPOAV5(11820), StringLookup.StringTable.MnEpzPOAV5(11848), 10, null);
      commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(11884), StringLookup.StringTable.MnEpzPOAV5(11820), StringLookup.StringTable.MnEpzPOAV5(11848), 20, null);
    }
  }
}
