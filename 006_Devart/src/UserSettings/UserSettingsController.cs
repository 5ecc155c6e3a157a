/*
 * Settings controller that ties the start page to the Shell StartupAction option. With
 * DisplayStartPage, the start page is shown fully and becomes the initial window. Otherwise it is
 * hidden and is not returned as the initial window. After a successful layout reset, the start
 * page is shown without activation under the same option.
 */
using Devart.Shell;
using Devart.Shell.Studio;

using ServiceManager = Devart.Shell.ServiceManager;

namespace UserSettings
{
    internal class UserSettingsController: Devart.Shell.Studio.StudioUserSettingsController
    {
        public override IToolWindow GetInitialToolWindow()
        {
            IToolWindow defaultWindow = base.GetInitialToolWindow();
            StartupActionKind startupValue = (StartupActionKind)ServiceManager.Options.GetValue("Shell", "StartupAction");
            IStudioToolWindow startPage = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.StartPage) as IStudioToolWindow;
            if (startPage != null)
            {
                if (startupValue == StartupActionKind.DisplayStartPage)
                {
                    startPage.Visibility = WindowVisibility.Full;
                    defaultWindow = startPage;
                }
                else
                {
                    startPage.Visibility = WindowVisibility.Hidden;
                    // Returns null rather than a hidden start page when the base picked it as the
                    // initial window.
                    if (defaultWindow == startPage)
                        defaultWindow = null;
                }
            }

            return defaultWindow;
        }

        public override bool ResetWindowsLayout()
        {
            bool res = base.ResetWindowsLayout();
            // Acts only when the base reset reports success, and the base result is returned
            // unchanged.
            if (res)
            {
                StartupActionKind startupValue = (StartupActionKind)ServiceManager.Options.GetValue("Shell", "StartupAction");
                if (startupValue == StartupActionKind.DisplayStartPage)
                {
                    IToolWindow startPage = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.StartPage);
                    if (startPage != null)
                    {
                        startPage.ShowNoActivate(); 
                    }
                }
            }
            return res;
        }
    }
}
