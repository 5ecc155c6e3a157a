/*
 * Tests shell utilities: a most-recently-used list kept in the registry, a session log file, the
 * Tracer's level driven by shell options, and hex, encoding, text and wildcard helpers. It also
 * covers HSL and date conversions, window placement stored in the registry, error and text-address
 * spans, and a category provider with defaults. Colors supplies two default categories whose IDs
 * are made when the type loads. Globals and ShellOptions are minimal service implementations
 * registered only when ServiceManager has none, so a service registered by another test is reused.
 * ShellOptions.Apply raises OptionsChanged for the Shell group, and the Tracer test uses it to
 * push a new level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Utils;
using Microsoft.Win32;
using Xunit;

namespace Devart.Tests.Shell {

  public class Colors : CategoryProvider {
    /// <summary>
    /// The IDs are new on every run, so tests refer to these categories only through these fields.
    /// </summary>
    public static readonly Guid Red = Guid.NewGuid(), Blue = Guid.NewGuid();
    protected override IList<ICategory> CreateDefaultCategories() => new List<ICategory> {
      new Category(Red, "Red", CategoryShape.Rectangle, Color.Red),
      new Category(Blue, "Blue", CategoryShape.Ellipse, Color.Blue) };
  }

  // The program's shared values and its options; nothing in the shell implements them.
  class Globals : IGlobalsService {
    readonly Dictionary<string, object> values = new Dictionary<string, object>();
    /// <summary>
    /// The getter throws KeyNotFoundException for a name that was never set.
    /// </summary>
    public object this[string name] { get { return values[name]; } set { values[name] = value; } }
  }

  class ShellOptions : IOptionsService {
    public readonly SimpleOptionGroup Shell = new SimpleOptionGroup();
    public ShellOptions() {
      Shell.AddOption("TraceLevel", TraceLevel.Verbose);
      Shell.AddOption("DeleteAppLogFile", true);
    }
    public event EventHandler<OptionsChangedEventArgs> OptionsChanged;
    /// <summary>
    /// The event is invoked directly, so Apply must be called only once something has subscribed.
    /// </summary>
    public void Apply() => OptionsChanged(this, new OptionsChangedEventArgs("Shell", Shell));
    /// <summary>
    /// Every id maps to the one Shell group.
    /// </summary>
    public IOptionGroup GetOptionGroup(string id) => Shell;
    public object GetValue(string id, string name) => Shell.GetValue(name);
    public object GetDefaultValue(string id, string name) => Shell.GetDefaultValue(name);
    public void SetValue(string id, string name, object value) => Shell.SetValue(name, value);
  }

  [Collection("Shell")]
  public class UtilitiesTests {
    static readonly string NL = Environment.NewLine;

    static string TestKeyName() => @"Software\DevartTests-" + Guid.NewGuid();

    [Fact]
    public void MruListKeepsRecentItemsInTheRegistry() {
      // With MaxCount 3 and IgnoreCase, adding a, b, c, d gives d, c, b with a dropped; B then
      // replaces b at the front, giving B, d, c. Removing c leaves B, d, and the five adds plus
      // one removal make six change events.
      var mru = new MruList { MaxCount = 3, IgnoreCase = true, DefaultValue = "none" };
      int changes = 0;
      mru.MruListChanged += (s, e) => changes++;
      foreach (string item in new[] { "a", "b", "c", "d", "B" })
        mru.AddItem(item);
      mru.RemoveItem("c");
      Assert.Equal(new[] { "B", "d" }, mru.ItemList.Cast<string>());
      Assert.Equal(6, changes);

      string name = TestKeyName();
      try {
        // Adding e gives e, B, d; a list loaded with MaxCount 2 keeps e, B, and DefaultValue
        // "none" comes back from the registry.
        mru.AddItem("e");
        mru.SaveToRegistry(Registry.CurrentUser, name);
        var loaded = new MruList { MaxCount = 2 };
        loaded.LoadFromRegistry(Registry.CurrentUser, name);
        Assert.Equal(new[] { "e", "B" }, loaded.ItemList.Cast<string>());
        Assert.Equal("none", loaded.DefaultValue);
      } finally {
        Registry.CurrentUser.DeleteSubKeyTree(name);
      }
    }

    [Fact]
    public void LogFileWritesSessionsAndReportsWhyItCannotStart() {
      string dir = FindTextTests.TempDir();
      string path = Path.Combine(dir, "session.log");
      using (var log = new LogFile(path, Encoding.UTF8)) {
        // WriteLine before Start throws InvalidOperationException. Each Start writes a Log started
        // line, and the explicit Stop and the dispose of the restarted log each write Log stopped,
        // giving two of each.
        Assert.Throws<InvalidOperationException>(() => log.WriteLine("early"));
        log.Start();
        log.WriteLine("first");
        log.WriteError("disk full");
        log.Stop();
        log.Start();
      }
      string[] lines = File.ReadAllLines(path);
      Assert.Equal(2, lines.Count(l => l.StartsWith("Log started at")));
      Assert.Equal(2, lines.Count(l => l.StartsWith("Log stopped at")));
      Assert.Contains("first", lines);
      Assert.Contains("Error: disk full", lines);

      // The constructor accepts a path containing a null character; Start is what throws
      // ArgumentException.
      var bad = new LogFile(dir + "/bad\0name.log", Encoding.UTF8);
      Assert.Throws<ArgumentException>(() => bad.Start());
      Directory.Delete(dir, true);
    }

    [Fact]
    public void TracerWritesTheLogAtTheLevelTheShellOptionsSet() {
      Func<string> log = () => {
        // FileShare.ReadWrite lets this reader open the log while another handle still writes to
        // it.
        using (var reader = new StreamReader(new FileStream(Tracer.LogFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
          return reader.ReadToEnd();
      };
      // A fresh mark keeps this run's lines apart from anything already in the shared log.
      string mark = Guid.NewGuid().ToString("N");
      Tracer.WriteInfoLine("info {0}", mark);
      Tracer.WriteException(new InvalidOperationException("boom " + mark));
      Assert.Contains("| info | info " + mark, log());
      Assert.Contains("Message = boom " + mark, log());

      var options = new ShellOptions();
      if (!ServiceManager.IsServiceRegistered(typeof(IOptionsService)))
        ServiceManager.AddService(typeof(IOptionsService), options);
      // Reads back whichever options service is registered, which may be one added earlier; the
      // cast assumes it is a ShellOptions.
      options = (ShellOptions)ServiceManager.Options;
      options.Shell.SetValue("TraceLevel", TraceLevel.Warning);
      // Init picks up the Warning level just set, so the info line is dropped and the warning line
      // is written.
      Tracer.Init();
      Tracer.WriteInfoLine("quiet " + mark);
      Tracer.WriteWarningLine("loud " + mark);
      Assert.DoesNotContain("quiet " + mark, log());
      Assert.Contains("| warning | loud " + mark, log());
      options.Shell.SetValue("TraceLevel", TraceLevel.Verbose);
      // Apply raises OptionsChanged, and Tracer.Level follows to Verbose without another Init.
      options.Apply();
      Assert.Equal(TraceLevel.Verbose, Tracer.Level);
    }

    [Fact]
    public void MiscUtilsConvertHexStringsLinesAndWildcards() {
      // IsHex accepts space-separated pairs but not a 0x prefix; ToHex here yields 0AFF, and a
      // non-hex digit makes FromHex throw ArgumentException.
      Assert.True(MiscUtils.IsHex("0a ff"));
      Assert.False(MiscUtils.IsHex("0x0a ff"));
      Assert.Equal(new byte[] { 0x0A, 0xFF }, MiscUtils.FromHex("0a ff"));
      Assert.Equal("0AFF", MiscUtils.ToHex(new byte[] { 0x0A, 0xFF }, false));
      Assert.Throws<ArgumentException>(() => MiscUtils.FromHex("0g"));

      byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 }, iv = new byte[8];
      // Decoding with the same key and IV returns the text, while bytes that don't decode give an
      // empty string instead of an exception.
      Assert.Equal("secret", MiscUtils.DecodeString(MiscUtils.EncodeString("secret", key, iv), key, iv));
      Assert.Equal("", MiscUtils.DecodeString(new byte[] { 1, 2, 3 }, key, iv));

      // Runs of blank lines collapse to single breaks and trailing ones go. RebuildMessage with
      // width 5 leaves a single longer word unbroken but breaks aaaa bbbbbb at the space. The
      // wildcard becomes an anchored pattern with ? as ., * as .* and the dot escaped.
      Assert.Equal("line1" + NL + "line2" + NL + "line3", MiscUtils.RemoveEmptyLines("line1" + NL + NL + NL + "line2" + NL + "line3" + NL + NL));
      Assert.Equal("abcdefghij", MiscUtils.RebuildMessage("abcdefghij", 5));
      Assert.Equal("aaaa" + NL + "bbbbbb", MiscUtils.RebuildMessage("aaaa bbbbbb", 5));
      Assert.Equal(@"^a.c.*\.sql$", MiscUtils.ConvertWildCardToRegexp("a?c*.sql", true));
    }

    [Fact]
    public void ColorsAndDatesConvert() {
      // Red with alpha 200 has hue 0, saturation 1 and luminosity 0.5; raising luminosity to 0.75
      // yields 127 for green and blue and keeps alpha 200.
      var red = new HslColor(Color.FromArgb(200, 255, 0, 0));
      Assert.Equal(0f, red.Hue);
      Assert.Equal(1f, red.Saturation);
      Assert.Equal(0.5f, red.Luminosity);
      red.Luminosity = 0.75f;
      Assert.Equal(Color.FromArgb(200, 255, 127, 127), red.ToColor());

      var moment = new DateTimeOffset(2020, 1, 2, 10, 0, 0, TimeSpan.FromHours(3));
      // GetDateTime keeps the clock time 10:00 and drops the +03:00 offset rather than converting
      // it.
      Assert.Equal(new DateTime(2020, 1, 2, 10, 0, 0), DateTimeUtils.GetDateTime(moment));
      Assert.True(DateTimeUtils.IsDateTimeOffset(typeof(DateTimeOffset)));
      Assert.Equal(moment, DateTimeUtils.ParseDateTimeOffset("2020-01-02T10:00:00+03:00", System.Globalization.CultureInfo.InvariantCulture));
      // With the flag true, the standard c format expands to d.hh:mm:ss.fffffff; hh with false
      // comes back unchanged.
      Assert.Equal("d.hh:mm:ss.fffffff", DateTimeUtils.ExpandTimeFormat("c", true));
      Assert.Equal("hh", DateTimeUtils.ExpandTimeFormat("hh", false));
    }

    [Fact]
    public void WindowPlacementComesBackFromTheRegistry() {
      // Registers Globals only when no globals service exists, reusing one set by another test.
      if (!ServiceManager.IsServiceRegistered(typeof(IGlobalsService)))
        ServiceManager.AddService(typeof(IGlobalsService), new Globals());
      string name = TestKeyName();
      try {
        // The form is saved with manual start position and explicit bounds; loading into a default
        // Form returns true and restores both.
        using (var form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(50, 60, 300, 200) })
          RegUtils.SaveRegistryWindowInfo(name, form, LayoutInfo.Layout);
        using (var form = new Form()) {
          Assert.True(RegUtils.LoadRegistryWindowInfo(name, form, LayoutInfo.Layout));
          Assert.Equal(new Rectangle(50, 60, 300, 200), form.Bounds);
          Assert.Equal(FormStartPosition.Manual, form.StartPosition);
        }

        Rectangle screen = Screen.PrimaryScreen.Bounds;
        // The rectangle is sized from the primary screen: it starts half way down and is a third
        // of the screen's height tall.
        var low = new Rectangle(10, screen.Height / 2, 200, screen.Height / 3);
        RegUtils.SaveRegistryRectInfo(name, low);
        var read = Rectangle.Empty;
        RegUtils.LoadRegistryRectInfo(name, ref read);
        Assert.Equal(low, read);
      } finally {
        Registry.CurrentUser.DeleteSubKeyTree(name);
      }
    }

    [Fact]
    public void ErrorsAndAddressesMove() {
      // The span's second argument is the line and its first the column; setting Line to 9 shifts
      // both start and end lines by 4, so 5..6 becomes 9..10.
      var error = new Error(null, ErrorCategory.Error, "bad", "a.sql", new TextSpan(3, 5, 8, 6));
      Assert.Equal(5, error.Line);
      Assert.Equal(3, error.Column);
      error.Line = 9;
      Assert.Equal(new TextSpan(3, 9, 8, 10), error.Span);

      var address = new TextAddress("a.sql", new TextSpan(1, 2, 3, 2), 10, 12);
      // Move shifts columns by 2, lines by 1 and offsets by 5: span 1,2,3,2 becomes 3,3,5,3 and
      // offsets 10,12 become 15,17. The original address is left unchanged.
      TextAddress moved = address.Move(2, 1, 5);
      Assert.Equal(new TextSpan(3, 3, 5, 3), moved.TextSpan);
      Assert.Equal(new[] { 15, 17 }, new[] { moved.StartOffset, moved.EndOffset });
      Assert.Equal(new TextSpan(1, 2, 3, 2), address.TextSpan);
      var copy = (TextAddress)address.Clone();
      Assert.Equal(new object[] { "a.sql", address.TextSpan, 10, 12 }, new object[] { copy.Moniker, copy.TextSpan, copy.StartOffset, copy.EndOffset });
    }

    [Fact]
    public void CategoriesAreEditedAndResetToDefaults() {
      var colors = new Colors();
      var seen = new List<string>();
      colors.CategoryAdded += (s, e) => seen.Add("added " + e.Value.Name);
      colors.CategoryChanged += (s, e) => seen.Add("changed " + e.Value.Name);
      colors.CategoryRemoved += (s, e) => seen.Add("removed " + e.Value.Name);
      var green = new Category(Guid.NewGuid(), "Green", CategoryShape.Ellipse, Color.Green);
      colors.Add(green);
      // Adding the same category twice throws ArgumentException. Update by ID renames Red to Alarm
      // and raises changed, and GetCategories hands out copies, not the stored instances.
      Assert.Throws<ArgumentException>(() => colors.Add(green));
      Assert.True(colors.Update(Colors.Red, new Category(Colors.Red, "Alarm", CategoryShape.Ellipse, Color.Orange)));
      Assert.Equal("Alarm", colors.GetCategory(Colors.Red).Name);
      var copies = colors.GetCategories().ToList();
      Assert.NotSame(colors.GetCategory(Colors.Red), copies[0]);

      // Reset raises changed Red for the restored default and removed Green for the extra one,
      // leaving only the defaults in their original order.
      colors.ResetToDefaults();
      Assert.Equal(new[] { "Red", "Blue" }, colors.GetCategories().Select(c => c.Name));
      Assert.Equal(new[] { "added Green", "changed Alarm", "changed Red", "removed Green" }, seen);
    }
  }
}
