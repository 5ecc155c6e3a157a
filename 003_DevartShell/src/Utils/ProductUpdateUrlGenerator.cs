/*
 * Builds request URIs for the update handler. The host comes from the "DevartSite" app setting or
 * falls back to a built-in constant. Each public method supplies an operation code and the product
 * query parameters, appends "&platform=x86" when requested, and then either login/password or user
 * version/id parameters. The application config is reread on each call, and a config error falls
 * back silently to the default.
 */
using System;
using System.Configuration;
using System.Globalization;

namespace Devart.Shell.Utils {
  public static class ProductUpdateUrlGenerator {
    #region Private Consts
    private const string FileUpdateHandlerUrl = "http://{0}/FileUpdateHandler.axd";

    private const string DevartSite = "updates.example";
    private const string TestDevartSite = "test.updates.example";
    #endregion

    #region Product And Security Properties
    /// <summary>
    /// Placeholders 0–6 are shared by every operation. The two suffixes below both use indices 7
    /// and 8, so a format string contains at most one of them.
    /// </summary>
    private const string ProductProperties = "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}";
    private const string SecurityProperties = "&l={7}&p={8}";
    private const string UserVersion = "&userversion={7}&cpid={8}";
    #endregion

    #region UpdateOperation
    /// <summary>
    /// A null ide or edition becomes an empty parameter value; beta and trial are sent as 1 or 0
    /// and the language as the two-letter ISO code.
    /// </summary>
    public static Uri GetLatestVersion(string productCode, BuildType buildType, string ide, string edition, bool isTrial, CultureInfo localeInfo, string productVersion, string productId, bool isX86) {
      string ideString = ide == null ? string.Empty : ide;

      return new Uri(
        string.Format(GetFileUpdateHandlerUrl() + ProductProperties + GetSystemProperties(isX86) + UserVersion,
          (int)FileUpdateOperation.GetLatestVersion,
          productCode,
          (buildType == BuildType.Beta) ? 1 : 0,
          ideString,
          (edition == null) ? string.Empty : edition,
          (isTrial ? 1 : 0),
          localeInfo.TwoLetterISOLanguageName,
          productVersion,
          productId)
        );
    }

    public static Uri GetFileInfo(string productCode, BuildType buildType, string ide, string edition, bool isTrial, CultureInfo localeInfo, bool isX86) {
      string ideString = ide == null ? string.Empty : ide;

      return new Uri(
        string.Format(GetFileUpdateHandlerUrl() + ProductProperties + GetSystemProperties(isX86),
          (int)FileUpdateOperation.GetFileInfo,
          productCode,
          (buildType == BuildType.Beta) ? 1 : 0,
          ideString,
          (edition == null) ? string.Empty : edition,
          (isTrial ? 1 : 0),
          localeInfo.TwoLetterISOLanguageName
        )
      );
    }

    public static Uri GetRestrictedFileInfo(string productCode, BuildType buildType, string ide, string edition, bool isTrial, CultureInfo localeInfo, string login, string password, bool needToHashPassword, bool isX86) {
      string ideString = ide == null ? string.Empty : ide;

      return new Uri(
        string.Format(GetFileUpdateHandlerUrl() + ProductProperties + GetSystemProperties(isX86) + SecurityProperties,
          (int)FileUpdateOperation.GetRestrictedFileInfo,
          productCode,
          (buildType == BuildType.Beta) ? 1 : 0,
          ideString,
          (edition == null) ? string.Empty : edition,
          (isTrial ? 1 : 0),
          localeInfo.TwoLetterISOLanguageName,
          login,
          needToHashPassword ? HashPassword(password) : password)
      );
    }

    /// <summary>
    /// Null ide or edition are passed straight to string.Format, which formats a null argument as
    /// an empty string.
    /// </summary>
    public static Uri GetDownloadFile(object userState, string productCode, BuildType buildType, string ide, string edition, bool isTrial, CultureInfo localeInfo, bool isX86) {
      return new Uri(
        string.Format(GetFileUpdateHandlerUrl() + ProductProperties + GetSystemProperties(isX86),
          (int)FileUpdateOperation.DownloadUpdate,
          productCode,
          (buildType == BuildType.Beta) ? 1 : 0,
          ide,
          edition,
          (isTrial ? 1 : 0),
          localeInfo.TwoLetterISOLanguageName)
      );
    }

    public static Uri DownloadRestrictedFile(object userState, string productCode, BuildType buildType, string ide, string edition, bool isTrial, CultureInfo localeInfo, string login, string password, bool needToHashPassword, bool isX86) {
      return new Uri(
        string.Format(GetFileUpdateHandlerUrl() + ProductProperties + GetSystemProperties(isX86) + SecurityProperties,
          (int)FileUpdateOperation.DownloadRestrictedFile,
          productCode,
          (buildType == BuildType.Beta) ? 1 : 0,
          ide,
          edition,
          (isTrial ? 1 : 0),
          localeInfo.TwoLetterISOLanguageName,
          login,
          needToHashPassword ? HashPassword(password) : password)
      );
    }
    #endregion

    /// <summary>
    /// Returns null when the setting is absent or when opening the configuration throws.
    /// </summary>
    public static string GetProductVersionFromSettings() {
      string result = null;

      try {
        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

        if (config != null) {
          KeyValueConfigurationElement productVersion = config.AppSettings.Settings["ProductVersion"];
          if (productVersion != null)
            result = productVersion.Value;
        }
      } catch { 
        // skip any errors
      }

      return result;
    }

    private static string GetFileUpdateHandlerUrl() {
      string devartSite = DevartSite;

      try {
        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        
        if (config != null) {
          KeyValueConfigurationElement siteElement = config.AppSettings.Settings["DevartSite"];
          if (siteElement != null)
            devartSite = siteElement.Value;
        }
      } catch {
        // skip any errors
      }

      return string.Format(FileUpdateHandlerUrl, devartSite);
    }

    /// <summary>
    /// The password is MD5-hashed as UTF-8 bytes, Base64-encoded, and then URL-encoded because
    /// Base64 can contain '+', '/' and '='.
    /// </summary>
    public static string HashPassword(string password) {
      System.Security.Cryptography.HashAlgorithm objMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
      byte[] hash = objMD5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
      return HttpUtils.UrlEncode(Convert.ToBase64String(hash), System.Text.Encoding.UTF8);
    }

    private static string GetSystemProperties(bool isX86) {
      if (isX86) {
        return "&platform=x86";
      } else {
        return string.Empty;
      }
    }
  }

  /// <summary>
  /// A file name paired with its size.
  /// </summary>
  public struct HttpFileInfo {
    public string Name;
    public double Size;

    public HttpFileInfo(string name, double size) {
      this.Name = name;
      this.Size = size;
    }
  }
}
