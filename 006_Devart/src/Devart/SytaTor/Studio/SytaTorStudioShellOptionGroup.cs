/*
 * Shell option group that bends defaults and incoming values according to WinUtils.IsWine(). When
 * that check is true, the start page becomes an empty environment and skins are turned off. The
 * check runs once in the static constructor, and its result is shared by the constructor defaults
 * and the SetValue override.
 */
using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Studio;
using System;

namespace Devart.SytaTor.Studio
{
    [OptionGroup(Name = "Shell")]
    internal class SytaTorStudioShellOptionGroup : StudioShellOptionGroup
    {
        private static readonly bool IsWine;

        static SytaTorStudioShellOptionGroup()
        {
            IsWine = WinUtils.IsWine();
        }

        public SytaTorStudioShellOptionGroup()
        {
            AddOption("StartupAction", IsWine ? StartupActionKind.DisplayEmptyEnvironment : StartupActionKind.DisplayStartPage);
            AddOption("DbSelectorEnabled", true);

            // The feature check runs at construction time, so ShowProductTourOnStart exists only
            // if ProductTour is available when the group is created.
            if (ServiceManager.Features.IsAvailable("ProductTour"))
            {
                AddOption("ShowProductTourOnStart", true);
            }
            ChangeDefaultValue("CheckUpdatesOnStartup", true);
            ChangeDefaultValue("EnableMainFormSkin", !IsWine);
        }

        public override void SetValue(string optionName, object value)
        {
            switch (optionName)
            {
                case "EnableFormSkins":
                    // Any request to enable skins is rewritten to !IsWine; for example, true
                    // becomes false when IsWine is set. A false value passes through unchanged.
                    if ((bool)value)
                    {
                        value = !IsWine;
                    }
                    break;

                case "StartupAction":
                    // Keeps SetValue consistent with the constructor default: DisplayStartPage is
                    // replaced by DisplayEmptyEnvironment under IsWine, and every other action
                    // passes through.
                    if (StartupActionKind.DisplayStartPage.Equals(value) && IsWine)
                    {
                        value = StartupActionKind.DisplayEmptyEnvironment;
                    }
                    break;
            }
            base.SetValue(optionName, value);
        }

        public override void SetDefaults()
        {
            base.SetDefaults();
            // Runs after the base defaults and goes through the override above, where it matches
            // no case, so UseEncodingFileDialog ends up true.
            SetValue("UseEncodingFileDialog", true);
        }
    }
}
