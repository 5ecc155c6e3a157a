/*
 * Extends the studio window-settings controller so that resetting the window layout also reopens
 * the start page when the application's startup action is set to show it. A second namespace
 * declares an attribute that can be applied many times to nearly any code element and carries
 * enabled, exclude, recursive and scope values.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.Shell.Studio;

namespace Devart.SytaTor.Studio
{
  [Export(typeof(IUserSettings))]
  [GeneralUserSettingsCategory]
  [UserSettingsOption("WindowLayouts", Category = "General", Name = "UserSettings_WindowLayoutsCaption", Description = "UserSettings_WindowLayoutsDescription", Resource = typeof (ShellSR))]
  public class SytaTorStudioUserSettingsController : StudioWindowsUserSettingsController
  {
    protected override bool ResetWindowsLayout()
    {
      var result = base.ResetWindowsLayout();      
      // The start page is shown only when the base reset reports success, so a failed reset leaves
      // the windows as they are; the stored option is read as an integer and compared with the
      // enum value.
      if (result && ServiceManager.Options.GetValue(ShellUtils.AppOptionsGroup, "StartupAction") == (int) StartupAction.StartPage)
      {
        var window = ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage);
        // If no start-page tool window is found, nothing is shown, but the base result is still
        // returned.
        if (window != null)
          window.Show();
      }
      return result;
    }
  }
}

namespace ScanExclusion
{
  [ComVisible(true)]
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
  internal sealed class ScanExclusionAttribute : Attribute
  {
    private bool enabled;
    private bool recursive;
    private string scope;

    /// <summary>
    /// A new instance starts with enabled, exclude and recursive all true and an empty scope, so
    /// callers only set what differs.
    /// </summary>
    public ScanExclusionAttribute()
    {
      enabled = true;
      Exclude = true;
      recursive = true;
      scope = "";
    }

    public bool GetEnabled()
    {
      return enabled;
    }

    public void SetEnabled(bool value)
    {
      enabled = value;
    }

    public bool Exclude
    {
      get; set;
    }

    public string GetScope()
    {
      return scope;
    }

    public void SetScope(string value)
    {
      scope = value;
    }

    public bool GetRecursive()
    {
      return recursive;
    }

    public void SetRecursive(bool value)
    {
      recursive = value;
    }
  }
}
