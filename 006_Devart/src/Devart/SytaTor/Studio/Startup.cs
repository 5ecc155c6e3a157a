/*
 * Application entry point. It validates the license for Startup, builds StudioInitParameters
 * around ProductInfoProvider with a splash logo, the embedded default layout and MenuFileNew
 * turned off, and then runs a StudioApplication until Start returns.
 */
using System;
using System.ComponentModel;
using Presentation;
using Licensing;

namespace Devart.SytaTor.Studio
{
    /// <summary>
    /// LicenseManager.Validate on this type goes through LicenseKeyProvider and throws
    /// LicenseException when validation fails.
    /// </summary>
    [LicenseProvider(typeof(LicenseKeyProvider))]
    public class Startup
    {
        static Startup()
        {
            LicenseManager.Validate(typeof(Startup));
        }

        [STAThread]
        private static void Main(string[] args)
        {
            LicenseManager.Validate(typeof(Startup));
            // Only OperationCanceledException is swallowed, which ends Main silently; any other
            // exception, including LicenseException, propagates.
            try
            {
                Devart.Shell.Studio.StudioInitParameters p =
                    new Devart.Shell.Studio.StudioInitParameters(new ProductInfoProvider());
                p.MainFormCaption = p.ApplicationName;
                p.SplashSettings.SplashLogo = ProductResources.SplashLogo;
                p.DefaultLayoutResourceAssembly = typeof(Startup).Assembly;
                p.DefaultLayoutResourceName = "DefaultLayout.xml";
                p.UI.MenuFileNew = false;
                // The using block disposes the shell once Start returns or throws.
                using (StudioApplication shell = new StudioApplication(p))
                {
                    shell.Start();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
