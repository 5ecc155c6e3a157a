/*
 * Tests the CommandLine parser, built with '/' as the switch prefix and ':' as the name-value
 * separator. The tests cover the executable path, the first switch taken as the main argument,
 * options with attributes, output redirection and reuse of one parser. They also cover the quoting
 * helpers, the argument-file lookup and ConsoleUtils' two-column help text.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Utils;
using Xunit;

namespace Devart.Tests.Shell {

  public class CommandLineTests {

    [Fact]
    public void ParsesPathMainSwitchOptionsAndRedirect() {
      var line = new CommandLine('/', ':');
      // The quoted path becomes ExecutablePath and /build the main Argument. /out:"my file.txt"
      // becomes an option whose value is unquoted, the trailing mode:fast an attribute of that
      // option, and >log.txt the redirect.
      Assert.True(line.Parse("\"C:\\Program Files\\tool.exe\" /build /out:\"my file.txt\" mode:fast >log.txt"));
      Assert.Equal("C:\\Program Files\\tool.exe", line.ExecutablePath);
      Assert.Equal("build", line.Argument);
      Assert.True(line.HasOption("out"));
      Assert.Equal("my file.txt", line.GetOption("out").Value);
      Assert.Equal("mode", line.GetOptionAttributes("out")[0].Name);
      Assert.Equal("log.txt", line.OutputRedirect);

      // A second line on the same parser starts from nothing.
      Assert.True(line.Parse("tool.exe /run"));
      Assert.Equal("run", line.Argument);
      Assert.Null(line.OutputRedirect);
    }

    [Fact]
    public void PlainTokensStayWholeUnlessTheyFollowASwitch() {
      var line = new CommandLine('/', ':');
      Assert.True(line.Parse("tool.exe a b:c d:e /build /opt x:1 y"));
      // Tokens before any switch are attributes of the option with an empty name and are not split
      // at ':'. After /opt, x:1 splits into name x and value 1, while y keeps an empty name.
      Assert.Equal(new[] { "a", "b:c", "d:e" }, line.GetOptionAttributes("").Select(a => a.Value));
      Assert.All(line.GetOptionAttributes(""), a => Assert.Equal("", a.Name));
      var opt = line.GetOptionAttributes("opt");
      Assert.Equal(new[] { "x", "" }, opt.Select(a => a.Name));
      Assert.Equal(new[] { "1", "y" }, opt.Select(a => a.Value));
      Assert.Equal("a b:c d:e /build /opt x:1 y", line.ArgumentLine);
    }

    [Fact]
    public void RebuildsArgumentsQuotesAndArgumentFile() {
      var line = new CommandLine('/', ':');
      line.Parse("tool.exe /build /out:x extra /log \"my file\"");
      Assert.Equal("/out:x extra", line.Options[0].GetArgumentsLine());
      Assert.Equal("/log \"my file\"", line.Options[1].GetArgumentsLine());

      // AddQuotes doubles each inner quote and wraps the text, ClearQuotes undoes both, and
      // "plain" comes back unchanged.
      Assert.Equal("\"a \"\"b\"\"\"", CommandLine.AddQuotes("a \"b\""));
      Assert.Equal("a \"b\"", CommandLine.ClearQuotes("\"a \"\"b\"\"\""));
      Assert.Equal("plain", CommandLine.AddQuotes("plain"));

      // The path is taken from the /argfile switch with its quotes removed; a line without that
      // switch gives an empty string.
      Assert.Equal("C:\\my dir\\a.rsp", CommandLine.GetFilepathWithArgumentLine("/x /argfile:\"C:\\my dir\\a.rsp\" /y"));
      Assert.Equal("", CommandLine.GetFilepathWithArgumentLine("/x /y"));
    }

    [Fact]
    public void FormatsOptionsInTwoColumns() {
      var options = new Dictionary<string, string> {
        { "/q", "Quiet." },
        { "/build:<name>", "Builds the named project and writes every message of the build to the output file given by /out." }
      };
      string text = ConsoleUtils.FormatOptionsDescription(options, "tool.exe /build:a");
      // The option column is padded to the longest key plus two spaces, a long description wraps
      // under that indent, and entries are separated by blank lines before the example line.
      Assert.Equal(new[] {
        "/q             Quiet.",
        "",
        "/build:<name>  Builds the named project and writes every message of the build",
        "               to the output file given by /out.",
        "",
        "tool.exe /build:a" }, text.Split('\n').Select(l => l.TrimEnd('\r')));
    }
  }
}
