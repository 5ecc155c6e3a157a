using System;
using System.ComponentModel;
using System.IO;
using Devart.Shell;
using Devart.SytaTor.Studio;
using Devart.SytaTor.Trial;
using Licensing;
using Presentation;
using ProductLicensing;
using Xunit;

namespace Devart.Tests.Licensing {

  // The studio's licence check on this machine: no licence key is made, so it never grants a
  // licence; the trial clock needs the product's signed assembly to read its own names, so it
  // grants no trial days here either.
  [Collection("Shell")]
  public class LicenseCheckTests {
    [Fact]
    public void WithNoLicenseStoredTheCheckRefuses() {
      LicenseKeyProvider.ResetLicense();
      Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(Startup)));
      ProductLicense.ValidateLicense(new ProductInfoProvider(), true);
      Assert.False(ProductLicense.Licensed);
      Assert.True(ProductLicense.EvaluationExpired);
      Assert.Equal("Trial", ProductLicense.Edition);
    }

    // A licence file whose signature does not verify is no licence.
    [Fact]
    public void StoredLicenseThatFailsVerificationIsRefused() {
      IProductInfo product = new ProductInfoProvider();
      string folder = LicenseUtils.IsMJsjdEHX(product);
      string file = Path.Combine(folder, LicenseUtils.EJDJnuNctI(product));
      bool existed = Directory.Exists(folder);
      Assert.False(File.Exists(file));
      Directory.CreateDirectory(folder);
      try {
        var data = new byte[300];
        new Random(1).NextBytes(data);
        BitConverter.GetBytes(128).CopyTo(data, 0);
        File.WriteAllBytes(file, data);
        LicenseKeyProvider.ResetLicense();
        License license;
        Assert.False(LicenseManager.IsValid(typeof(Startup), null, out license));
        Assert.Null(license);
      }
      finally {
        File.Delete(file);
        if (!existed)
          Directory.Delete(folder, true);
      }
    }
  }
}
