/*
 * Lists the option names the shell reads and writes, as string constants whose values each equal
 * their field name, so the field and its text never disagree. The class holds no values, defaults
 * or types; those belong to whatever code reads or writes options by these names. Being const,
 * each string is copied into its callers at compile time.
 */
namespace Devart.Shell
{
  internal static class Options
  {
    /// <summary>
    /// Entries run from general shell settings, through update and product account settings, then
    /// appearance, tracing and document restore settings, to mail settings at the end.
    /// </summary>
    public const string MruItemsCount = "MruItemsCount";
    public const string ShowSplash = "ShowSplash";
    public const string CheckUpdatesOnStartup = "CheckUpdatesOnStartup";
    public const string LastCheckUpdates = "LastCheckUpdates";
    public const string ProductUserLogin = "ProductUserLogin";
    public const string ProductUserPassword = "ProductUserPassword";
    public const string ProductSaveLoginInfo = "ProductSaveLoginInfo";
    public const string ProductSaveInstallation = "ProductSaveInstallation";
    public const string ProductJustDownload = "ProductJustDownload";
    public const string ProductUpdatePath = "ProductUpdatePath";
    public const string DownloadedProductVersion = "DownloadedProductVersion";
    public const string IsRegisteredProduct = "IsRegisteredProduct";
    public const string ProductUpdateFolder = "ProductUpdateFolder";
    public const string CanAutoUpdate = "CanAutoUpdate";    
    public const string ShowStatusBar = "ShowStatusBar";
    public const string ActiveShortcutScheme = "ActiveShortcutScheme";
    public const string ShowEventTime = "ShowEventTime";
    public const string WindowMenuItemsCount = "WindowMenuItemsCount";
    public const string UseEncodingFileDialog = "UseEncodingFileDialog";
    public const string DefaultHelpType = "DefaultHelpType";
    public const string VisualStyle = "VisualStyle";
    public const string EnableMainFormSkin = "EnableMainFormSkin";
    public const string UseVs12Images = "UseVs12Images";
    public const string TraceLevel = "TraceLevel";
    public const string DeleteAppLogFile = "DeleteAppLogFile";
    public const string HandleThirdPartyExceptions = "HandleThirdPartyExceptions";
    /// <summary>
    /// RestoreOpenDocuments through RestorableFileTypes sit together; OptionGroups also names a
    /// RestoreDocuments group.
    /// </summary>
    public const string RestoreOpenDocuments = "RestoreOpenDocuments";
    public const string AutoSaveInterval = "AutoSaveInterval";
    public const string ActivateLastActiveWindow = "ActivateLastActiveWindow";
    public const string RestorableFileTypes = "RestorableFileTypes";
    /// <summary>
    /// FromAddress and the Smtp entries that follow sit together; OptionGroups has a group named
    /// Smtp.
    /// </summary>
    public const string FromAddress = "FromAddress";
    public const string SmtpServer = "SmtpServer";
    public const string SmtpPort = "SmtpPort";
    public const string SmtpTimeout = "SmtpTimeout";
    public const string SmtpRequireAuthentication = "SmtpRequireAuthentication";
    public const string SmtpAuthenticationName = "SmtpAuthenticationName";
    public const string SmtpAuthenticationPassword = "SmtpAuthenticationPassword";
    public const string SmtpEnableSsl = "SmtpEnableSsl";
  }
}
