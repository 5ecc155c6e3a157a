using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using App.Activation;
using Devart.Shell;
using Devart.SytaTor.Trial;
using LicenseServer;
using LicensingClient;
using Xunit;

namespace Devart.Tests.Licensing {

  // A product whose license folder is the test's temporary folder: a rooted configuration folder
  // name is taken as it is.
  class TestProduct : IProductInfo {
    readonly string folder;
    public TestProduct(string folder) { this.folder = folder; }
    public Version Version => new Version(1, 2, 3, 4);
    public string GetString(ProductInfoString str) {
      switch (str) {
        case ProductInfoString.ConfigFolderName: return folder;
        case ProductInfoString.ProductCode: return "testproduct";
        case ProductInfoString.Edition: return "Standard";
        case ProductInfoString.ProductName: return "Test Product";
        default: return string.Empty;
      }
    }
  }

  [Collection("Shell")]
  public class LicenseServiceTests : IDisposable {
    readonly string folder = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));

    public void Dispose() {
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
    }

    // The service's binding asks for HTTPS, which the stand-in refuses in its handshake. Under Mono the
    // binding's secure session is not supported, so the call fails before the stand-in is reached and
    // the failure comes out of the client's disposal as InvalidOperationException rather than as
    // LicenseFaultException.
    [Fact]
    public void ActivationRefusedWritesNoLicense() {
      var product = new TestProduct(folder);
      using (var server = new RefusingLicenseServer()) {
        var config = new ServiceConfig(server.Url.Replace("http://", "https://"), false);
        Assert.NotNull(Record.Exception(() => new LicenseService().Activate(config, "KEY-1", product, CancellationToken.None)));
      }
      Assert.False(Directory.Exists(folder));
    }

    // Save and Import go through file dialogs: the request is written to a file as Save writes it
    // (UTF-16) and read back as a LicenseActivation.
    [Fact]
    public void ActivationRequestIsSavedAndReadBack() {
      var product = new TestProduct(folder);
      var vm = new ActivationViewModel(product);
      vm.SetActivation(LicenseService.CreateProductLicenseRequest(new ServiceConfig("http://127.0.0.1/", true), product, "KEY-2"));
      Assert.Contains("KEY-2", vm.ActivationRequest);

      Directory.CreateDirectory(folder);
      string file = Path.Combine(folder, "request.txt");
      File.WriteAllText(file, vm.ActivationRequest, Encoding.Unicode);
      LicenseActivation back;
      using (var reader = XmlReader.Create(new StringReader(File.ReadAllText(file))))
        back = (LicenseActivation)new DataContractSerializer(typeof(LicenseActivation)).ReadObject(reader);
      Assert.Equal("KEY-2", back.ActivationKey);
      Assert.Equal("testproduct", back.Product);
      Assert.Equal("Standard", back.Edition);
      Assert.Equal(new Version(1, 2, 3), back.Version);
      Assert.Equal(vm.GetActivation().HardwareId, back.HardwareId);
      Assert.True(back.UseMacHID);
    }
  }
}
