using Devart.Shell;
using Xunit;

namespace Devart.Tests.Shell {

  public class CommandLineTests {

    [Fact]
    public void ParsesPathMainSwitchOptionsAndRedirect() {
      var line = new CommandLine('/', ':');
      Assert.True(line.Parse("\"C:\\Program Files\\tool.exe\" /build /out:\"my file.txt\" mode:fast >log.txt"));
      Assert.Equal("C:\\Program Files\\tool.exe", line.ExecutablePath);
      Assert.Equal("build", line.Argument);
      Assert.True(line.HasOption("out"));
      Assert.Equal("my file.txt", line.GetOption("out").Value);
      Assert.Equal("log.txt", line.OutputRedirect);
    }
  }
}
