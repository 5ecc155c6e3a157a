/*
 * Registers menu bars, popup menus and buttons with the shell's command-bar service, each group
 * gated on feature flags looked up from the string table. The comparison method builds four bars
 * (a menu bar, an MDI bar and two document popups, the second nested under the first) and then
 * fills them with controls, repeating the same button list on the MDI bar and the nested popup.
 * Each of the other four methods checks one feature and then adds one button, three of them after
 * first registering a command with the command service. The methods share no state and do not call
 * one another; each reads ServiceManager afresh and returns early when its feature is off.
 */
using System;

namespace CommandBarSetup
{
    internal partial class CommandBarInitializer
    {
        /// <summary>
        /// Builds the comparison UI in a fixed order: feature checks, auto-visibility links, the
        /// four bars, then their controls. Controls name their host bar by the same lookup key used
        /// when that bar was added, so a key changed in one place must change in every call that
        /// refers to it. Only the two features read at the start can stop the whole method; the
        /// others (1234, 7620, 1482, 1056) only add or alter parts of it.
        /// </summary>
        public static void RegisterCompareCommandBars()
        {
            // Both results are kept in locals because they are read again below: the first gates
            // the 8588 buttons, the second gates the 8110, 8162 and 8208 buttons and the 8392
            // button on popup 7280.
            bool firstFeatureAvailable = Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7306));
            bool secondFeatureAvailable = Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7174));
            // With neither feature on, nothing at all is registered, not even the auto-visibility
            // link below. If just one is on, the rest runs and only that feature's blocks are
            // skipped; for example, with only the second on, the 8588 buttons are left out while
            // the 8110 group appears on both filter bars.
            if (!firstFeatureAvailable && !secondFeatureAvailable)
                return;

            // One service reference serves every AddCommandBar, AddBarControl and AddBarComboBox
            // call that follows.
            Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;

            // Links bar 7386 with key 7386 as both arguments; the same second argument is passed
            // again below when popup 7280 is linked, so the two bars are tied to one key.
            Devart.Shell.ServiceManager.GetService<Devart.Shell.IUIContextsService>().
                SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(7386), StringLookup.StringTable.MnEpzPOAV5(7386));

            // Defaults: the document popup 7280 is shown and placed under bar 1182, and the menu
            // bar sits at position 150. They are overridden just below when feature 1482 or 1056
            // is on.
            bool documentMenuVisible = true;
            string documentMenuParent = StringLookup.StringTable.MnEpzPOAV5(1182);
            int menuPosition = 150;

            // When either feature is on, popup 7280 gets the same auto-visibility link as the menu
            // bar, the popup is added hidden, and the menu bar moves from 150 to 22. With both
            // features off the defaults from above stand.
            if (Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1482))
                || Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1056))
                )
            {
                Devart.Shell.ServiceManager.GetService<Devart.Shell.IUIContextsService>().
                    SetCommandBarAutoVisibility(StringLookup.StringTable.MnEpzPOAV5(7280), StringLookup.StringTable.MnEpzPOAV5(7386));
                documentMenuVisible = false;
                menuPosition = 22;
            }

            // Menu bar 7386 hosts most buttons below. Its position is menuPosition, so 150 by
            // default or 22 when the branch above ran, and it is added with false where the other
            // bars pass true or documentMenuVisible.
            commandBars.AddCommandBar(
                Devart.Shell.CommandBarType.MenuBar,
                StringLookup.StringTable.MnEpzPOAV5(7386),
                Devart.Shell.GlossaryRes.Comparison,
                null,
                menuPosition,
                false,
                null,
                null,
                System.Guid.Empty);

            // MDI bar 7404 takes -1 where the other bars take a position number. The separator
            // added to the menu bar later names this bar by key 7404 in its last argument.
            commandBars.AddCommandBar(
                Devart.Shell.CommandBarType.Mdi,
                StringLookup.StringTable.MnEpzPOAV5(7404),
                Devart.SytaTor.CompareSR.FilterCmdText,
                null,
                -1,
                true,
                null,
                null,
                System.Guid.Empty);

            // Document popup 7280 hangs under documentMenuParent (1182) at 550, and its visibility
            // argument is documentMenuVisible, so it is added hidden when feature 1482 or 1056 is
            // on.
            commandBars.AddCommandBar(
                Devart.Shell.CommandBarType.DocumentPopup,
                StringLookup.StringTable.MnEpzPOAV5(7280),
                Devart.SytaTor.CompareSR.ComparisonDocumentMenu,
                documentMenuParent,
                550,
                documentMenuVisible,
                null,
                null,
                System.Guid.Empty);

            // Popup 7444 names popup 7280 as its parent, at 520, and reuses the MDI bar's caption.
            // Its two extra keys, 7482 and 7518, are the same command key and group used by the
            // separator added to the menu bar below.
            commandBars.AddCommandBar(
                Devart.Shell.CommandBarType.DocumentPopup,
                StringLookup.StringTable.MnEpzPOAV5(7444),
                Devart.SytaTor.CompareSR.FilterCmdText,
                StringLookup.StringTable.MnEpzPOAV5(7280),
                520,
                true,
                StringLookup.StringTable.MnEpzPOAV5(7482),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                System.Guid.Empty);

            // Every control in this method uses group key 7518 except the 8434 and 8546 buttons,
            // which use 8484. The menu bar's first three buttons sit at 410, 420 and 430, the
            // first starting a group; the same three command keys are added to popup 7280 later at
            // 510, 530 and 540.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7552),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                410,
                Devart.Shell.CommandBarItemFlags.BeginGroup);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(4854),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                420,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7588),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                430,
                null);

            // The same feature 7620 check is repeated for popup 7280, so button 7652 appears on
            // both bars or on neither.
            if (Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7620)))
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7652),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7386),
                    540,
                    null);
            }

            // A separator entry on the menu bar whose last argument is the MDI bar's key 7404
            // rather than flags or null; key 7482 with group 7518 is the pair given to popup 7444
            // above.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Separator,
                StringLookup.StringTable.MnEpzPOAV5(7482),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                520,
                StringLookup.StringTable.MnEpzPOAV5(7404));

            // The buttons from here through the 8336 call on bar 7404 are mirrored one for one on
            // popup 7444 further down, with the same command keys, numbers and feature checks;
            // keeping both lists in step keeps the two bars alike.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7704),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7404),
                520,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7746),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7404),
                1010,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7800),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7404),
                1020,
                null);

            // Feature 1234 is checked here and again for popup 7444; when it is off, the combo box
            // on the menu bar and the four buttons at 1030 to 1060 on each filter bar are all left
            // out.
            if (Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1234)))
            {
                // The only combo box registered here, a drop-down list on the menu bar at 510; it
                // takes two extra arguments, 100 and true, in place of the last argument the
                // button calls take.
                commandBars.AddBarComboBox(
                    Devart.Shell.CommandBarControlType.DropDownList,
                    StringLookup.StringTable.MnEpzPOAV5(7846),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7386),
                    510,
                    100,
                    true);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7896),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    1030,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7948),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    1040,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8000),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    1050,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8060),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    1060,
                    null);
            }

            // Second-feature block: buttons 8110 at 1070, 8162 at 3010 and 8208 at 3020. They are
            // added before the 2010 and 2020 buttons below, so the call order does not follow the
            // numbers.
            if (secondFeatureAvailable)
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8110),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    1070,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8162),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    3010,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8208),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7404),
                    3020,
                    null);
            }
            
            // Starts a new group on the menu bar at 1030; the same command key 8258 is added to
            // popup 7280 at 640 without a group flag.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8258),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                1030,
                Devart.Shell.CommandBarItemFlags.BeginGroup);

            // These two buttons are added to bar 7404 with no feature check and are repeated for
            // popup 7444.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8284),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7404),
                2010,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8336),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7404),
                2020,
                null);

            // Popup 7280 gets the menu bar's first three command keys again, at 510, 530 and 540
            // instead of 410 to 430, and none of them starts a group.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7552),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7280),
                510,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(4854),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7280),
                530,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7588),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7280),
                540,
                null);


            // Same feature 7620 check as for the menu bar; on this popup the button sits at 630.
            if (Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(7620)))
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7652),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7280),
                    630,
                    null);
            }

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8258),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7280),
                640,
                null);

            // Button 8392 depends on the second feature only on this popup; the menu bar receives
            // 8392 at the end of the method with no check.
            if (secondFeatureAvailable)
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8392),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7280),
                    610,
                    null);
            }

            // Mirror of the bar 7404 list, now targeting popup 7444, with identical keys and
            // numbers from 520 through 2020.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7704),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7444),
                520,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7746),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7444),
                1010,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(7800),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7444),
                1020,
                null);

            // Same four buttons at 1030 to 1060 as on bar 7404, under the same 1234 check.
            if (Devart.Shell.ServiceManager.Features.IsAvailable(StringLookup.StringTable.MnEpzPOAV5(1234)))
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7896),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    1030,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(7948),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    1040,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8000),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    1050,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8060),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    1060,
                    null);
            }

            // Same second-feature buttons as on bar 7404, using the local read at the start of the
            // method.
            if (secondFeatureAvailable)
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8110),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    1070,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8162),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    3010,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8208),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7444),
                    3020,
                    null);
            }

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8284),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7444),
                2010,
                null);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8336),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7444),
                2020,
                null);


            // These two buttons use group 8484 and bar 8510, a bar this method does not add, at
            // 340 and 350, and pass String.Empty where the others pass null, flags or a key.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8434),
                StringLookup.StringTable.MnEpzPOAV5(8484),
                StringLookup.StringTable.MnEpzPOAV5(8510),
                340,
                System.String.Empty);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8546),
                StringLookup.StringTable.MnEpzPOAV5(8484),
                StringLookup.StringTable.MnEpzPOAV5(8510),
                350,
                System.String.Empty);

            // Only the first feature gates these: command 8588 goes on the menu bar at 530 and on
            // popup 7280 at 620.
            if (firstFeatureAvailable)
            {
                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8588),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7386),
                    530,
                    null);

                commandBars.AddBarControl(
                    Devart.Shell.CommandBarControlType.Button,
                    StringLookup.StringTable.MnEpzPOAV5(8588),
                    StringLookup.StringTable.MnEpzPOAV5(7518),
                    StringLookup.StringTable.MnEpzPOAV5(7280),
                    620,
                    null);
            }

            // Added whatever the features say, unlike the 8392 button on popup 7280, which needs
            // the second feature.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8392),
                StringLookup.StringTable.MnEpzPOAV5(7518),
                StringLookup.StringTable.MnEpzPOAV5(7386),
                540,
                null);
        }
        
        /// <summary>
        /// Registers command 8648 and then places a button for it on bar 5148 at 900; with feature
        /// 8618 off, neither the command nor the button is added.
        /// </summary>
        public static void RegisterDataGeneratorCommand()
        {
            if (!Devart.Shell.ServiceManager.Features
                .IsAvailable(StringLookup.StringTable.MnEpzPOAV5(8618)))
                return;

            Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;
            // The command is registered with key 434 as its second argument and 2600 where the
            // other two registrations pass 3000; its caption and tooltip come from the
            // data-generator resource class.
            Devart.Shell.ServiceManager.Commands.AddCommand(
                StringLookup.StringTable.MnEpzPOAV5(8648),
                StringLookup.StringTable.MnEpzPOAV5(434),
                null,
                Devart.SytaTor.DataGeneratorSR.DataGeneratorCommandText,
                Devart.SytaTor.DataGeneratorSR.DataGeneratorCommandToolTipText,
                2600,
                Devart.Shell.CommandBehaviour.None);

            // The button's group key is 8618, the same key as the feature check, while the command
            // itself was registered with 434.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8648),
                StringLookup.StringTable.MnEpzPOAV5(8618),
                StringLookup.StringTable.MnEpzPOAV5(5148),
                900,
                null);
        }
        
        /// <summary>
        /// Same pattern for feature 8686: command 8710 is registered with 434 and 3000, then its
        /// button goes on bar 5148 at 910, one step after the 900 used above.
        /// </summary>
        public static void RegisterDocumenterCommand()
        {
            if (!Devart.Shell.ServiceManager.Features
                .IsAvailable(StringLookup.StringTable.MnEpzPOAV5(8686)))
                return;

            Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;
            Devart.Shell.ServiceManager.Commands.AddCommand(
                StringLookup.StringTable.MnEpzPOAV5(8710),
                StringLookup.StringTable.MnEpzPOAV5(434),
                null,
                Devart.SytaTor.DocumenterSR.DocumenterCommandText,
                Devart.SytaTor.DocumenterSR.DocumenterCommandToolTipText,
                3000,
                Devart.Shell.CommandBehaviour.None);

            // Unlike the data-generator button, this one's group is 434, the same key passed to
            // AddCommand.
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8710),
                StringLookup.StringTable.MnEpzPOAV5(434),
                StringLookup.StringTable.MnEpzPOAV5(5148),
                910,
                null);
        }
        
        /// <summary>
        /// Same pattern for feature 8742, placing command 8782 on bar 5148 at 920 after the 900 and
        /// 910 buttons.
        /// </summary>
        public static void RegisterSimpleCommand()
        {
            if (!Devart.Shell.ServiceManager.Features
                .IsAvailable(StringLookup.StringTable.MnEpzPOAV5(8742)))
                return;

            Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;
            // Caption and tooltip both come from the single lookup 8830 instead of resource
            // properties, so they read the same.
            Devart.Shell.ServiceManager.Commands.AddCommand(
                StringLookup.StringTable.MnEpzPOAV5(8782),
                StringLookup.StringTable.MnEpzPOAV5(434),
                null,
                StringLookup.StringTable.MnEpzPOAV5(8830),
                StringLookup.StringTable.MnEpzPOAV5(8830),
                3000,
                Devart.Shell.CommandBehaviour.None);

            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8782),
                StringLookup.StringTable.MnEpzPOAV5(434),
                StringLookup.StringTable.MnEpzPOAV5(5148),
                920,
                null);
        }
        
        /// <summary>
        /// Adds one button, command 8946 in group 8922, to bar 1112 at 2525 when feature 8874 is
        /// on. Unlike the three methods above, it registers no command first.
        /// </summary>
        public static void AddExtraBarControl()
        {
            if (!Devart.Shell.ServiceManager.Features
                .IsAvailable(StringLookup.StringTable.MnEpzPOAV5(8874)))
                return;

            Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;
            string commandGroup = StringLookup.StringTable.MnEpzPOAV5(8922);
            
            commandBars.AddBarControl(
                Devart.Shell.CommandBarControlType.Button,
                StringLookup.StringTable.MnEpzPOAV5(8946),
                commandGroup,
                StringLookup.StringTable.MnEpzPOAV5(1112),
                2525,
                null);
        }
    }
}
