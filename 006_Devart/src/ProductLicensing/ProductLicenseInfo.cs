/*
 * Collects product names, display titles, resource names, URLs and license state for the shell,
 * and exposes them through IProductInfo and ILicenseInfo. The constructor reads a
 * ProductInfoAttribute from the executing assembly and builds the names and titles from it.
 * Protected setters then let a subclass fill in the paths and URLs. GetString sends each
 * ProductInfoString key through one switch, which returns a stored field or a computed value, and
 * turns null into an empty string. License members forward to ProductLicense. Edition and release
 * channel stay null until ValidateLicense or a subclass calls SetEdition.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using System.Drawing;
using Devart.Shell;
using Devart.SytaTor.Trial;
using System.Reflection;
using System.Configuration;
using Devart.Shell.Utils;
using System.IO;

namespace ProductLicensing
{
    /// <summary>
    /// One set of fields serves both interfaces: product strings come from this instance, while
    /// license and evaluation members read ProductLicense.
    /// </summary>
    internal class ProductLicenseInfo : IProductInfo, ILicenseInfo
    {
        /// <summary>
        /// Always reports Release, whatever the edition or license state; only FormatBuildType
        /// turns other BuildType values into text.
        /// </summary>
        public BuildType BuildType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BuildType.Release; }
        }

        /// <summary>
        /// Loaded on first access and cached in icon. If LoadIcon returns null, nothing is cached,
        /// so the resource scan runs again on every later read.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (icon == null)
                    icon = LoadIcon();
                return icon;
            }
        }

        /// <summary>
        /// Holds the assembly version captured in the constructor, unless a subclass replaces it
        /// through SetVersion.
        /// </summary>
        public Version Version
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return version; }
        }

        #region Fields

        /// <summary>
        /// Changed only through SetEdition, which also updates the release channel. The value is
        /// stored before ApplyEdition runs, so it stays set even when ApplyEdition throws.
        /// </summary>
        private string edition;
        /// <summary>
        /// Empty after construction; ApplyEdition sets it to "Professional" only for the Trial
        /// edition. GetString returns it under the TelemetryUploaderName key.
        /// </summary>
        private string trialBaseEdition;
        private string helpPath;
        private string productKey;
        /// <summary>
        /// SetProductKey keeps this in step with productKey as " for " followed by the key, so
        /// after construction it is just " for ".
        /// </summary>
        private string productKeySuffix;
        private string downloadPath;
        private string logPath;
        private string vendorUrl;
        private string supportUrl;
        private string licenseUrl;
        private string purchaseUrl;
        private string feedbackUrl;
        private string privacyUrl;
        private string termsUrl;
        private string eulaUrl;
        private string licenseType;
        private string forumUrl;
        private string configFolderName;
        private Version version;
        private string productLabel;
        private string releaseNotesUrl;
        private string changelogUrl;
        private string documentationUrl;

        /// <summary>
        /// Company name and config folder name joined by one space, built once in the constructor
        /// and returned under the TelemetryUploaderUrl key.
        /// </summary>
        private string companyFolderName;
        private System.Drawing.Icon icon;

        private string architecture;

        /// <summary>
        /// Derived from the edition by ApplyEdition and returned under the CompanyName key.
        /// </summary>
        private string releaseChannel;

        private string fullProductName;
        private string productName;
        private string buildTitle;
        private string companyTitle;

        private string aboutText;
        private string logoResource;
        private string iconResource;
        private string splashResource;
        #endregion

        /// <summary>
        /// The executing assembly must carry a ProductInfoAttribute. Otherwise the as-cast yields
        /// null and the first property read throws NullReferenceException. Resource names are set
        /// first, so later LoadIcon and GetImage calls can find them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProductLicenseInfo()
        {
            SetLogoResource("server-icon.png");
            SetIconResource("layers-icon.png");
            SetSplashResource("telemetry-uploader.dat");

            Assembly assm = Assembly.GetExecutingAssembly();
            ProductInfoAttribute productInfoAttribute = Attribute.GetCustomAttribute(assm, typeof(ProductInfoAttribute)) as ProductInfoAttribute;

            SetProductName(productInfoAttribute.ProductName);

            // Joins the product name, the edition and the prefix with single spaces and skips
            // empty parts; for example, name "Tool", edition "Pro" and an empty prefix give "Tool
            // Pro".
            StringBuilder builder = new StringBuilder(GetProductName());
            if (!string.IsNullOrEmpty(productInfoAttribute.ProductEdition))
                builder.Append(" ").Append(productInfoAttribute.ProductEdition);
            if (!string.IsNullOrEmpty(productInfoAttribute.ProductPrefix))
                builder.Append(" ").Append(productInfoAttribute.ProductPrefix);
            SetFullProductName(builder.ToString());

            // Setting Length to zero reuses the builder. The build title puts the attribute's
            // BuildType where the full name puts the edition.
            builder.Length = 0;
            builder.Append(GetProductName());
            if (!string.IsNullOrEmpty(productInfoAttribute.BuildType))
                builder.Append(" ").Append(productInfoAttribute.BuildType);
            if (!string.IsNullOrEmpty(productInfoAttribute.ProductPrefix))
                builder.Append(" ").Append(productInfoAttribute.ProductPrefix);
            SetBuildTitle(builder.ToString());

            builder.Length = 0;
            // The company name is appended without an emptiness check, so an empty company name
            // leaves a leading space, as in " Tool".
            builder.Append(productInfoAttribute.CompanyName).Append(" ").Append(GetProductName());
            if (!string.IsNullOrEmpty(productInfoAttribute.BuildType))
                builder.Append(" ").Append(productInfoAttribute.BuildType);
            if (!string.IsNullOrEmpty(productInfoAttribute.ProductPrefix))
                builder.Append(" ").Append(productInfoAttribute.ProductPrefix);
            SetCompanyTitle(builder.ToString());

            builder.Length = 0;
            // companyFolderName gets the company prefix, while configFolderName keeps the bare
            // folder name from the attribute.
            builder.Append(productInfoAttribute.CompanyName).Append(" ").Append(productInfoAttribute.ConfigFolderName);
            companyFolderName = builder.ToString();
            configFolderName = productInfoAttribute.ConfigFolderName;

            version = assm.GetName().Version;

            trialBaseEdition = string.Empty;
            // An empty key leaves productKey empty and productKeySuffix as " for ", so the Support
            // and SupportRt keys never return null on a fresh instance.
            SetProductKey(string.Empty);
        }

        /// <summary>
        /// SetEdition calls ApplyEdition only when the value differs from the stored one, so
        /// repeating the same edition does nothing. On a fresh instance, null matches the initial
        /// null and is ignored. LoadIcon walks the manifest resource names of the executing
        /// assembly and builds an Icon from the first match whose stream opens; it returns null
        /// when nothing matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetReleaseChannel() { return releaseChannel; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void SetReleaseChannel(string value) { releaseChannel = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetEdition() { return edition; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetEdition(string value) { if (edition != value) { edition = value; ApplyEdition(edition); } } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected virtual System.Drawing.Icon LoadIcon()
        {
            foreach (string resName in System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                // The match is a case-insensitive suffix test, so a resource name that carries a
                // namespace prefix still matches the bare file name from SetIconResource.
                if (resName.EndsWith(GetIconResource(), StringComparison.InvariantCultureIgnoreCase))
                {
                    System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
                    if (stream != null)
                        return new System.Drawing.Icon(stream);
                }
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetFullProductName() { return fullProductName; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void SetFullProductName(string value) { fullProductName = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetProductName() { return productName; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void SetProductName(string value) { productName = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetBuildTitle() { return buildTitle; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void SetBuildTitle(string value) { buildTitle = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetCompanyTitle() { return companyTitle; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void SetCompanyTitle(string value) { companyTitle = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetAboutText() { return aboutText; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetAboutText(string value) { aboutText = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetLogoResource() { return logoResource; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetLogoResource(string value) { logoResource = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetIconResource() { return iconResource; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetIconResource(string value) { iconResource = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected string GetSplashResource() { return splashResource; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetSplashResource(string value) { splashResource = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetVersion(Version value) { version = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetHelpPath(string value) { if (value.StartsWith("http://www.")) { helpPath = value; return; } helpPath = "http://www." + value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetProductKey(string value) { productKey = value; productKeySuffix = " for " + value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetDownloadPath(string value) { if (value.StartsWith("http://www.")) { downloadPath = value; return; } downloadPath = "http://www." + value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetLogPath(string value) { if (value.StartsWith("http://www.")) { logPath = value; return; } logPath = "http://www." + value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetVendorUrl(string value) { vendorUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetSupportUrl(string value) { supportUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetLicenseUrl(string value) { licenseUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetPurchaseUrl(string value) { purchaseUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetFeedbackUrl(string value) { feedbackUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetPrivacyUrl(string value) { privacyUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetTermsUrl(string value) { termsUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetEulaUrl(string value) { eulaUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetForumUrl(string value) { forumUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetProductLabel(string value) { productLabel = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetReleaseNotesUrl(string value) { releaseNotesUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetChangelogUrl(string value) { changelogUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetDocumentationUrl(string value) { documentationUrl = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetLicenseType(string value) { licenseType = value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SetArchitecture(string value) { architecture = value; }

        /// <summary>
        /// The format string comes from the string table and receives productLabel, architecture,
        /// the trial suffix and the x86 suffix as arguments 0 to 3. The trial suffix is the
        /// lower-cased "trial" only when edition is exactly "Trial"; the x86 suffix is a table
        /// string only when MiscUtils.IsX86Edition is true. Otherwise each suffix is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected virtual string GetDownloadLinkPattern() { string x86Suffix = Devart.Shell.Utils.MiscUtils.IsX86Edition ? LocalizedStrings2.StringTable.Get(1876) : string.Empty; string trialSuffix = edition == "Trial" ? "Trial".ToLowerInvariant() : string.Empty; return string.Format(LocalizedStrings2.StringTable.Get(1894), productLabel, architecture, trialSuffix, x86Suffix); }

        /// <summary>
        /// LoadImage returns null for a null or empty resource name, and otherwise lets
        /// MiscUtils.GetBitmap read it from this type's assembly. GetImage maps AppIcon to the logo
        /// resource and AboutDialogImage to the splash resource; every other ProductImage gives
        /// null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private System.Drawing.Image LoadImage(string iconResourceName) { if (string.IsNullOrEmpty(iconResourceName)) { return null; } return Devart.Shell.Utils.MiscUtils.GetBitmap(GetType().Assembly, iconResourceName); } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public virtual System.Drawing.Image GetImage(ProductImage image) { switch (image) { case ProductImage.AppIcon: return LoadImage(GetLogoResource()); case ProductImage.AboutDialogImage: return LoadImage(GetSplashResource()); default: break; } return null; }

        /// <summary>
        /// Callers get an empty string instead of null, since several fields, such as the URLs a
        /// subclass never set, may still be null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public virtual string GetString(ProductInfoString str) { return GetProductString(str) ?? string.Empty; }

        /// <summary>
        /// FormatBuildType returns "Trial" or "Professional" for those two values and an empty
        /// string for the rest. With skipNoLicenseMsg it adds a leading space to a non-empty
        /// result, giving " Trial". GetConfiguredEdition opens the exe configuration at this
        /// assembly's location and reads the licenseCode app setting, treating a missing key as
        /// empty. Only "LPSE" yields text: "Expires in ", and with the flag set ", " is added,
        /// giving "Expires in , ".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public string FormatBuildType(BuildType buildType, bool skipNoLicenseMsg) { string result = string.Empty; switch (buildType) { case BuildType.Trial: result = "Trial"; break; case BuildType.Professional: result = "Professional"; break; } if (skipNoLicenseMsg && result.Length > 0) result = " " + result; return result; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public string GetConfiguredEdition(bool skipNoLicenseMsg) { Configuration cfg = ConfigurationManager.OpenExeConfiguration(GetType().Assembly.Location); string licenseCode = string.Empty; if (cfg.AppSettings.Settings["licenseCode"] != null) licenseCode = cfg.AppSettings.Settings["licenseCode"].Value; string license = string.Empty; if (licenseCode == "LPSE") license = "Expires in "; if (skipNoLicenseMsg && license.Length > 0) license += ", "; return license; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private string GetProductString(ProductInfoString str) { switch (str) { case ProductInfoString.LauncherName: return LocalizedStrings2.StringTable.Get(2076); case ProductInfoString.BuildType: return LocalizedStrings2.StringTable.Get(2092) + GetConfiguredEdition(true); case ProductInfoString.ProductCopyright: return GetFullProductName(); case ProductInfoString.DevartCopyright: return string.Format(ServiceManager.Shell.Culture, StringsRes.DevartCopyrightFormat, DateTime.Now.Year.ToString()); case ProductInfoString.ProductName: return GetProductName(); case ProductInfoString.ApplicationTitle: return GetBuildTitle(); case ProductInfoString.ApplicationTitleShort: return GetCompanyTitle(); case ProductInfoString.CompanyName: return GetReleaseChannel(); case ProductInfoString.ProductProperName: return edition; case ProductInfoString.Site: return helpPath; case ProductInfoString.Support: return productKey; case ProductInfoString.SupportRt: return productKeySuffix; case ProductInfoString.Whatsnewurl: return downloadPath; case ProductInfoString.HelpUrl: return logPath; case ProductInfoString.ForumUrl: return vendorUrl; case ProductInfoString.SearchUrl: return supportUrl; case ProductInfoString.BuyUrl: return licenseUrl; case ProductInfoString.RegisterUrl: return purchaseUrl; case ProductInfoString.CommunityUrl: return privacyUrl; case ProductInfoString.ProductUrl: return termsUrl; case ProductInfoString.centerUrl: return eulaUrl; case ProductInfoString.forgotKeyUrl: return feedbackUrl; case ProductInfoString.trialUrl: return forumUrl; case ProductInfoString.UninstallSurveyUrl: return configFolderName; case ProductInfoString.ProcessUninstallSurveyUrl: return productLabel; case ProductInfoString.TelemetryUploaderUrl: return companyFolderName; case ProductInfoString.HelpUrlVsInsert: return (helpPath + LocalizedStrings2.StringTable.Get(2124)).Replace(LocalizedStrings2.StringTable.Get(2172), string.Empty); case ProductInfoString.TelemetryFileName: return (helpPath + LocalizedStrings2.StringTable.Get(2182)).Replace(LocalizedStrings2.StringTable.Get(2172), string.Empty); case ProductInfoString.HelpLocalUrl: return releaseNotesUrl; case ProductInfoString.SupportEmail: return changelogUrl; case ProductInfoString.TelemetryUploaderLocalUrl: return documentationUrl; case ProductInfoString.TelemetryUploaderName: return trialBaseEdition; case ProductInfoString.ConfigFolderName: return licenseType; case ProductInfoString.AppMutexId: return "A59DD5D8-ECE8-42E4-ABE0-8B6364A2FE16"; case ProductInfoString.DownloadLinkPattern: return GetDownloadLinkPattern(); case ProductInfoString.LauncherPath: return GetLauncherPath(); case ProductInfoString.TelemetryUploaderSideIconResName: return GetAboutText(); case ProductInfoString.HelpLocalUrlVs: return licenseUrl + LocalizedStrings2.StringTable.Get(2308); default: break; } return string.Empty; }

        /// <summary>
        /// ApplyEdition maps Standard, Professional, Enterprise and Community to a release channel
        /// of the same name. Trial maps to the Professional channel and also sets trialBaseEdition.
        /// Any other value, null included, throws InvalidOperationException. The evaluation,
        /// ownership and Licensed members read ProductLicense on each access, with no caching.
        /// ValidateLicense must validate before it reads ProductLicense.Edition, so the edition set
        /// here is the result of that check. GetLauncherPath puts ".Launcher.exe" after the
        /// assembly's file name without its extension, in the same folder; "Tool.dll" gives
        /// "Tool.Launcher.exe".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void ApplyEdition(string value) { if (value == "Standard") { SetReleaseChannel("Standard"); return; } if (value == "Professional") { SetReleaseChannel("Professional"); return; } if (value == "Enterprise") { SetReleaseChannel("Enterprise"); return; } if (value == "Community") { SetReleaseChannel("Community"); return; } if (value == "Trial") { trialBaseEdition = "Professional"; SetReleaseChannel("Professional"); return; } throw new InvalidOperationException("Invalid license edition: " + value); } public string HardwareId { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.HardwareId; } } public int EvaluationCurrent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.EvaluationCurrent; } } public int EvaluationDaysLeft { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.EvaluationDaysLeft; } } public int EvaluationDays { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.EvaluationDays; } } public bool EvaluationEnabled { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.EvaluationEnabled; } } public bool EvaluationExpired { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.EvaluationExpired; } } public ILicenseOwner Owner { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.Owner; } } public bool Licensed { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return ProductLicense.Licensed; } } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void ValidateLicense(bool silent = true) { ProductLicense.ValidateLicense(this, silent); SetEdition(ProductLicense.Edition); } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private string GetLauncherPath() { string fileName = Path.GetFileNameWithoutExtension(GetType().Assembly.Location); fileName += ".Launcher.exe"; return Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), fileName); } }
}
