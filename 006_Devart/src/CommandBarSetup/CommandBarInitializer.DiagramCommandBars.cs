/*
 * Registers a set of buttons, popups and toolbars with the shell's command bar service, gated on
 * feature checks through ServiceManager.Features. AddDiagramCommandBars puts buttons into a main
 * bar keyed MnEpzPOAV5(3050). It then reuses most of the same button keys inside five popups, and
 * adds further buttons to the bar keyed MnEpzPOAV5(3014). ConfigureLayoutCommandBars places one
 * button key in two other bars and passes several bar keys created by the first method to
 * IUIContextsService.SetCommandBarAutoVisibility together with one feature key. Both methods are
 * static and share no fields; every registration goes through the services ServiceManager returns.
 */
namespace CommandBarSetup
{
    using Devart.Shell;
    using System;
    using System.Runtime.CompilerServices;

    internal partial class CommandBarInitializer
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its caller, so it keeps its own
        /// frame in stack traces and profiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDiagramCommandBars()
        {
            // Nothing is registered unless at least one of the two features is available: feature
            // MnEpzPOAV5(3014) or feature MnEpzPOAV5(466). MnEpzPOAV5(3014) is also the second
            // argument of every AddBarControl call below and the key of the toolbar registered
            // near the end.
            if (!ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(3014)) && !ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(466)))
            {
                return;
            }
            // The service is read from ServiceManager once and reused for every call in the
            // method.
            ICommandBarService commandBars = ServiceManager.CommandBars;
            // These 21 buttons all target bar MnEpzPOAV5(3050), which is registered as a
            // ToolBarRouter only further down. Controls are added here before their bar is
            // registered. Their integers rise through 510, 610, 710–730, 810–830, 910–930,
            // 1010–1040, 1101–1104 and 1301–1302. Steps are 10 inside most groups and 1 inside the
            // 1101 and 1301 groups.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3032), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3066), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 610, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3082), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 710, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3106), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 720, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3134), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 730, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3160), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 810, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3182), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 820, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3210), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 830, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3238), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 910, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3260), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 920, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3284), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 930, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3308), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1010, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3356), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1020, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3410), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1030, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3464), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1040, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3514), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1101, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3558), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1102, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3608), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1103, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3658), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1104, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3704), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1301, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3732), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3050), 1302, null);
            // Five popups follow, all with MnEpzPOAV5(3782) as their fourth argument and
            // MnEpzPOAV5(3014) as their eighth. Their integers are 10, 11, 20, 21 and 30.
            // MnEpzPOAV5(3782) is itself registered as a popup near the end of the method.
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(3756), Devart.SytaTor.DiagrammingSR.AlignMenu, StringLookup.StringTable.MnEpzPOAV5(3782), 10, false, StringLookup.StringTable.MnEpzPOAV5(3810), StringLookup.StringTable.MnEpzPOAV5(3014), Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(3824), Devart.SytaTor.DiagrammingSR.SameSizeMenu, StringLookup.StringTable.MnEpzPOAV5(3782), 11, false, StringLookup.StringTable.MnEpzPOAV5(3856), StringLookup.StringTable.MnEpzPOAV5(3014), Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(3876), Devart.SytaTor.DiagrammingSR.HorizontalSpacingMenu, StringLookup.StringTable.MnEpzPOAV5(3782), 20, false, StringLookup.StringTable.MnEpzPOAV5(3926), StringLookup.StringTable.MnEpzPOAV5(3014), Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(3964), Devart.SytaTor.DiagrammingSR.VerticalSpacingMenu, StringLookup.StringTable.MnEpzPOAV5(3782), 21, false, StringLookup.StringTable.MnEpzPOAV5(4010), StringLookup.StringTable.MnEpzPOAV5(3014), Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(4044), Devart.SytaTor.DiagrammingSR.OrderMenu, StringLookup.StringTable.MnEpzPOAV5(3782), 30, false, StringLookup.StringTable.MnEpzPOAV5(4070), StringLookup.StringTable.MnEpzPOAV5(3014), Guid.Empty);
            // Popup MnEpzPOAV5(3756) receives seven button keys that were already added to bar
            // MnEpzPOAV5(3050) above. For example, MnEpzPOAV5(3082) sits at 710 there and at 510
            // here. The same key can therefore appear in more than one bar, each with its own
            // integer.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3082), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3106), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3134), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3160), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 610, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3182), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 620, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3210), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 630, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3066), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3756), 710, null);
            // Popup MnEpzPOAV5(3824) reuses the three keys that sit at 910–930 in bar
            // MnEpzPOAV5(3050), renumbered 510–530.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3238), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3824), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3260), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3824), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3284), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3824), 530, null);
            // Popup MnEpzPOAV5(3876) reuses the four keys from the 1010–1040 group, renumbered
            // 510–540.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3308), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3876), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3356), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3876), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3410), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3876), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3464), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3876), 540, null);
            // Popup MnEpzPOAV5(3964) reuses the four keys from the 1101–1104 group, renumbered
            // 510–540.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3514), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3964), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3558), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3964), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3608), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3964), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3658), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3964), 540, null);
            // Popup MnEpzPOAV5(4044) reuses the two keys from the 1301–1302 group. With this,
            // every key added to bar MnEpzPOAV5(3050) except MnEpzPOAV5(3032) appears in one of
            // the five popups.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3704), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(4044), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(3732), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(4044), 520, null);
            // From here the third argument equals the second, so these buttons target bar
            // MnEpzPOAV5(3014), the ToolBarRouter registered below.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4084), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4106), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 520, null);
            // This is the only Separator in the method. Its value 530 falls between the buttons at
            // 520 and 540.
            commandBars.AddBarControl(CommandBarControlType.Separator, StringLookup.StringTable.MnEpzPOAV5(4130), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4142), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 540, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4158), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 550, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4176), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 560, null);
            // Key MnEpzPOAV5(4206) is added here to bar MnEpzPOAV5(3014) at 650, and again at the
            // end of the method to bar MnEpzPOAV5(4370) at 545.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4206), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 650, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4240), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(3014), 750, null);
            // The Menu is registered with -1, null texts and an empty Guid; unlike the bars below,
            // it takes no text from DiagrammingSR or GlossaryRes.
            commandBars.AddCommandBar(CommandBarType.Menu, StringLookup.StringTable.MnEpzPOAV5(4266), null, null, -1, false, null, null, Guid.Empty);
            // This registers bar MnEpzPOAV5(3050), the target of the first 21 buttons, with its
            // text taken from GlossaryRes.Layout.
            commandBars.AddCommandBar(CommandBarType.ToolBarRouter, StringLookup.StringTable.MnEpzPOAV5(3050), Devart.Shell.GlossaryRes.Layout, null, 30, false, null, null, Guid.Empty);
            // This registers popup MnEpzPOAV5(3782), the key the five popups above pass as their
            // fourth argument. It passes MnEpzPOAV5(1182) in that same position, with 560.
            commandBars.AddCommandBar(CommandBarType.Popup, StringLookup.StringTable.MnEpzPOAV5(3782), Devart.SytaTor.DiagrammingSR.LayoutMenu, StringLookup.StringTable.MnEpzPOAV5(1182), 560, false, null, null, Guid.Empty);
            // This registers bar MnEpzPOAV5(3014), which the buttons and separator added just
            // above target.
            commandBars.AddCommandBar(CommandBarType.ToolBarRouter, StringLookup.StringTable.MnEpzPOAV5(3014), Devart.SytaTor.DiagrammingSR.ToolbarDiagram, null, 150, false, null, null, Guid.Empty);
            // The button at 546 needs a separate feature, MnEpzPOAV5(4292), beyond the check at
            // the top. When that feature is absent, bar MnEpzPOAV5(4370) gets only the
            // unconditional button at 545 below.
            if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(4292)))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4340), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(4370), 546, null);
            }
            // This call does not depend on feature MnEpzPOAV5(4292). Bar MnEpzPOAV5(4370) is not
            // registered anywhere in this method.
            commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4206), StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(4370), 545, null);
        }

        /// <summary>
        /// This method is not gated by the check at the start of AddDiagramCommandBars. If that
        /// method returned early, the visibility calls below still run with the same bar keys
        /// whenever feature MnEpzPOAV5(4418) is available.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConfigureLayoutCommandBars()
        {
            // Everything in this method depends on feature MnEpzPOAV5(4418). The same key is used
            // as the second argument of both buttons and of all four visibility calls.
            if (ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(4418)))
            {
                ICommandBarService commandBars = ServiceManager.CommandBars;
                // The UI contexts service is fetched only when the feature is available, so it is
                // never requested otherwise.
                IUIContextsService service = ServiceManager.GetService<IUIContextsService>();
                // The same button key, MnEpzPOAV5(4446), goes into two bars, MnEpzPOAV5(1558) at
                // 1550 and MnEpzPOAV5(1112) at 220; neither bar is registered in this file.
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4446), StringLookup.StringTable.MnEpzPOAV5(4418), StringLookup.StringTable.MnEpzPOAV5(1558), 1550, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringLookup.StringTable.MnEpzPOAV5(4446), StringLookup.StringTable.MnEpzPOAV5(4418), StringLookup.StringTable.MnEpzPOAV5(1112), 220, null);
                // The first three bar keys, MnEpzPOAV5(3050), MnEpzPOAV5(3782) and
                // MnEpzPOAV5(3014), are the ones AddDiagramCommandBars registers. Renaming a bar
                // there needs the same change here. Each call pairs one bar key with feature key
                // MnEpzPOAV5(4418).
                service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3050), StringLookup.StringTable.MnEpzPOAV5(4418));
                service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3782), StringLookup.StringTable.MnEpzPOAV5(4418));
                service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(3014), StringLookup.StringTable.MnEpzPOAV5(4418));
                // MnEpzPOAV5(1016) is the only bar key here that AddDiagramCommandBars does not
                // register.
                service.SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(1016), StringLookup.StringTable.MnEpzPOAV5(4418));
            }
        }
    }
}
