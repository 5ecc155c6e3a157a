/*
 * Checks that option groups round-trip through the registry, XML and stream storage, and that a
 * container hands each option to the group that declares it. It also covers profiles being loaded,
 * activated, reset and compared, and a controller converting between shown and stored values. The
 * types at the top supply the cases: groups with Persistent fields and defaults, a group of named
 * options, a profile group rooted in a folder, and a controller that scales by an integer context.
 * ThroughXml and ThroughRegistry save one instance and load a fresh one, so every assertion reads
 * values that only storage could carry. Registry keys get fresh GUID names and are deleted in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Utils;
using Devart.SytaTor;
using Microsoft.Win32;
using Xunit;

namespace Devart.Tests.Shell {

  public enum Mode { Off, On, Auto }

  /// <summary>
  /// Each DefaultValue matches its field initializer, so a new instance already holds its defaults;
  /// the registry test saves such an instance to overwrite values stored earlier.
  /// </summary>
  public class EditorOptions : OptionGroup {
    [Persistent, DefaultValue(10)] public int Size = 10;
    [Persistent, DefaultValue("Consolas")] public string Font = "Consolas";
    [Persistent, DefaultValue(Mode.On)] public Mode Mode = Mode.On;
  }

  /// <summary>
  /// Has no defaults and no option base class; it is written and read member by member with
  /// ObjectSerializer.
  /// </summary>
  public class Connection {
    [Persistent] public string Name;
    [Persistent] public int Port;
    [Persistent] public Mode Mode;
  }

  /// <summary>
  /// Options are declared at run time by name with defaults 1 and Mode.On instead of as fields, and
  /// are reached only through GetValue and SetValue.
  /// </summary>
  public class CountOptions : SimpleOptionGroup {
    public CountOptions() {
      AddOption("Count", 1);
      AddOption("Mode", Mode.On);
    }
  }

  /// <summary>
  /// Carries the same two persistent fields as EditorOptions plus the identity and tag names that
  /// OptionProfile asks for; the tests set ProfileName and FilePath from outside.
  /// </summary>
  public class EditorProfile : OptionProfile {
    [Persistent, DefaultValue(10)] public int Size = 10;
    [Persistent, DefaultValue("Consolas")] public string Font = "Consolas";
    public override Guid ProviderId => new Guid("5a0c86e4-6b2f-4c52-9d0b-2f3a7e1c9b41");
    protected override string ProfileTag => "Profile";
    protected override string OptionsTag => "Options";
  }

  // Built-in profiles ship as resources named EditorProfiles.<name>.xml in the profile's assembly.
  public class EditorProfiles : ProfileOptionGroup {
    readonly string folder;
    /// <summary>
    /// The base gets null and the folder comes through DefaulProfileFolder instead; the profile
    /// test expects Default.xml to appear there once ActiveProfile is read.
    /// </summary>
    public EditorProfiles(string folder) : base(null) { this.folder = folder; }
    public override string DefaulProfileFolder => folder;
    protected override string ProfileSignature => "EditorProfiles";
    /// <summary>
    /// Supplies the concrete type the group builds for each profile, whether shipped or created by
    /// CreateProfile.
    /// </summary>
    protected override IOptionProfile CreateProfileInternal() => new EditorProfile();
  }

  /// <summary>
  /// The attribute ties this group to Scaled; the last test expects ControlledOptionGroup.Create to
  /// route reads and writes through it.
  /// </summary>
  [OptionGroupController(typeof(Scaled))]
  public class ScaledOptions : OptionGroup {
    [Persistent, DefaultValue(1)] public int Level = 1;
  }

  // Shows and edits values scaled by the context; nothing in the program implements a controller.
  public class Scaled : IOptionGroupController {
    /// <summary>
    /// Multiplies the stored value by the context: a stored Level of 3 with context 10 reads as 30,
    /// and the default 1 reads as 10.
    /// </summary>
    public object GetValue(object context, IOptionGroup group, string name) => (int)group.GetValue(name) * (int)context;
    public object GetDefaultValue(object context, IOptionGroup group, string name) => (int)group.GetDefaultValue(name) * (int)context;
    /// <summary>
    /// Divides by the context before storing, so 30 with context 10 stores 3; integer division
    /// drops the remainder, so 35 would also store 3.
    /// </summary>
    public bool SetValue(object context, IOptionGroup group, string name, object value, IList<string> refresh) {
      group.SetValue(name, (int)value / (int)context);
      return true;
    }
    /// <summary>
    /// The remaining members give neutral answers: no custom editor, no veto on changes, the raw
    /// name, and every option enabled and visible.
    /// </summary>
    public bool Edit(object context, IOptionGroup group, string name, IList<string> refresh) => false;
    public bool OnValueChanging(object context, IOptionGroup group, string name, object value, IList<string> refresh) => true;
    public string GetName(object context, IOptionGroup group, string name) => name;
    public string GetDisplayText(object context, IOptionGroup group, string name) => null;
    public string GetDescription(object context, IOptionGroup group, string name) => null;
    public bool IsEnabled(object context, IOptionGroup group, string name) => true;
    public bool IsVisible(object context, IOptionGroup group, string name) => true;
    public bool HasSpecialEditor(object context, IOptionGroup group, string name) => false;
  }

  [Collection("Shell")]
  public class OptionsTests {

    /// <summary>
    /// Wraps the group's output in an Options element so the XML has a single root.
    /// </summary>
    static T ThroughXml<T>(IOptionGroup source, T target) where T : IOptionGroup {
      var text = new StringWriter();
      using (var writer = XmlWriter.Create(text)) {
        writer.WriteStartElement("Options");
        source.Save(writer);
        writer.WriteEndElement();
      }
      // The writer is disposed first, which flushes everything into the StringWriter before it is
      // read back.
      var reader = XmlReader.Create(new StringReader(text.ToString()));
      reader.MoveToContent();
      // MoveToContent stops on the Options wrapper and Read steps inside it, so Load starts at the
      // first node the group wrote.
      reader.Read();
      target.Load(reader);
      return target;
    }

    /// <summary>
    /// Both calls use the same key, so the target loads whatever the source just wrote on top of
    /// anything stored there before.
    /// </summary>
    static T ThroughRegistry<T>(RegistryKey key, IOptionGroup source, T target) where T : IOptionGroup {
      source.Save(key);
      target.Load(key);
      return target;
    }

    /// <summary>
    /// The GUID gives each call its own key under HKCU\Software, so tests never see each other's
    /// values.
    /// </summary>
    static RegistryKey TestKey() => Registry.CurrentUser.CreateSubKey(@"Software\DevartTests-" + Guid.NewGuid());

    static void Remove(RegistryKey key) {
      // key.Name begins with the hive, e.g. HKEY_CURRENT_USER\Software\DevartTests-…; cutting
      // through the first backslash leaves the path relative to CurrentUser that DeleteSubKeyTree
      // needs.
      string name = key.Name.Substring(key.Name.IndexOf('\\') + 1);
      key.Close();
      Registry.CurrentUser.DeleteSubKeyTree(name);
    }

    [Fact]
    public void OptionsSaveAndLoadThroughRegistryXmlAndStreams() {
      RegistryKey key = TestKey();
      try {
        // The font keeps its leading and trailing spaces to show they survive storage unchanged.
        var options = new EditorOptions { Size = 12, Font = " Courier New ", Mode = Mode.Auto };
        foreach (var loaded in new[] { ThroughRegistry(key, options, new EditorOptions()), ThroughXml(options, new EditorOptions()) }) {
          Assert.Equal(12, loaded.Size);
          Assert.Equal(" Courier New ", loaded.Font);
          Assert.Equal(Mode.Auto, loaded.Mode);
        }
        // A value set back to its default replaces the one stored before.
        Assert.Equal(10, ThroughRegistry(key, new EditorOptions(), new EditorOptions()).Size);

        // Both options get non-default values, so the loaded group can match only by reading them
        // back.
        var simple = new CountOptions();
        simple.SetValue("Count", 3);
        simple.SetValue("Mode", Mode.Off);
        // The registry pass writes to a Simple subkey, keeping this Mode apart from EditorOptions'
        // Mode on the parent key.
        foreach (var loaded in new[] { ThroughXml(simple, new CountOptions()), ThroughRegistry(key.CreateSubKey("Simple"), simple, new CountOptions()) }) {
          Assert.Equal(3, loaded.GetValue("Count"));
          Assert.Equal(Mode.Off, loaded.GetValue("Mode"));
        }

        string file = Path.Combine(FindTextTests.TempDir(), "options.xml");
        using (var storage = new XmlStorage(File.Create(file)))
          options.Save(storage, true);
        var fromStream = new EditorOptions();
        // Loading from an in-memory copy of the file's bytes shows that stream content alone is
        // enough.
        using (var storage = new XmlStorage(new MemoryStream(File.ReadAllBytes(file))))
          fromStream.Load(storage);
        Assert.Equal(12, fromStream.Size);
        Assert.Equal(Mode.Auto, fromStream.Mode);
        Directory.Delete(Path.GetDirectoryName(file), true);

        // The storage is scoped to the name Connection under the test key; each Persistent member,
        // the enum included, is saved and read into a fresh instance.
        var objects = new RegistryStorage(key, "Connection");
        ObjectSerializer.SaveObject(objects, new Connection { Name = "db", Port = 5432, Mode = Mode.Auto });
        var connection = new Connection();
        ObjectSerializer.LoadObject(objects, connection);
        Assert.Equal("db", connection.Name);
        Assert.Equal(5432, connection.Port);
        Assert.Equal(Mode.Auto, connection.Mode);

        // A stored null leaves its member as it is and the rest still load.
        var withNull = new HashTableStorage();
        withNull["Name"] = null;
        // Port is stored as the text "80" and read back as the int 80, so loading converts from
        // strings.
        withNull["Port"] = "80";
        var kept = new Connection { Name = "keep" };
        ObjectSerializer.LoadObject(withNull, kept);
        Assert.Equal("keep", kept.Name);
        Assert.Equal(80, kept.Port);
      } finally {
        Remove(key);
      }
    }

    [Fact]
    public void ContainerDelegatesByOptionAndItsCloneStillPersists() {
      // Each name is looked up in whichever registered group declares it: Size goes to
      // EditorOptions, Count to CountOptions, and a name no group declares throws
      // InvalidOperationException.
      var container = new OptionGroupsContainer();
      container.RegisterOptionGroup(new EditorOptions());
      container.RegisterOptionGroup(new CountOptions());
      container.SetValue("Size", 14);
      container.SetValue("Count", 5);
      Assert.Equal(14, container.GetValue("Size"));
      Assert.Equal(1, container.GetDefaultValue("Count"));
      Assert.Throws<InvalidOperationException>(() => container.GetValue("Missing"));

      RegistryKey key = TestKey();
      try {
        var clone = (OptionGroupsContainer)container.Clone();
        clone.Save(key);
        // The original is reset and then loaded from what the clone saved, so 14 and 5 can only
        // have come through the clone's Save.
        container.SetDefaults();
        container.Load(key);
        Assert.Equal(14, container.GetValue("Size"));
        Assert.Equal(5, container.GetValue("Count"));
        // The clone is itself reset and reloaded to show that it still persists after cloning.
        clone.SetDefaults();
        clone.Load(key);
        Assert.Equal(14, clone.GetValue("Size"));
      } finally {
        Remove(key);
      }
    }

    [Fact]
    public void ProfilesAreAddedActivatedResetToShippedDefaultsAndCompared() {
      string dir = FindTextTests.TempDir();
      var group = new EditorProfiles(dir);
      int changes = 0;
      group.ActiveProfileChanged += (s, e) => changes++;
      // Reading ActiveProfile with no profile set yet yields Default and writes Default.xml to the
      // folder; the shipped profiles then list as Default and Dark, with Dark's Size at 14.
      IOptionProfile first = group.ActiveProfile;
      Assert.Equal("Default", first.ProfileName);
      Assert.True(File.Exists(Path.Combine(dir, "Default.xml")));
      Assert.Equal(new[] { "Default", "Dark" }, group.Profiles.Select(p => p.ProfileName));
      var dark = (EditorProfile)group.Profiles[1];
      Assert.Equal(14, dark.Size);

      var mine = group.CreateProfile<EditorProfile>();
      mine.ProfileName = "Mine";
      mine.FilePath = Path.Combine(dir, "Mine.xml");
      mine.Size = 12;
      mine.Save();
      group.AddProfile(mine);
      group.ActiveProfile = mine;
      Assert.Same(mine, group.ActiveProfile);
      // The test expects two change events here, although ActiveProfile is assigned only once in
      // this method.
      Assert.Equal(2, changes);

      // A newly created profile compares equal to Default, while Dark with Size 14 does not.
      Assert.True(first.IsOptionsEqual(group.CreateProfile<EditorProfile>()));
      Assert.False(dark.IsOptionsEqual(first));

      dark.Size = 30;
      // Reset restores the shipped Size of 14, not the field default of 10.
      group.ResetProfileToDefaults(dark);
      Assert.Equal(14, dark.Size);

      // A profile read from its file answers with what was written to it since.
      var read = new EditorProfile { FilePath = mine.FilePath };
      Assert.True(read.Load());
      Assert.Equal(12, read.GetValue("Size"));
      read.SetValue("Size", 13);
      Assert.Equal(13, read.GetValue("Size"));
      // CopyOptionsTo makes read's options equal to mine's, and CopyTo from dark brings Size back
      // to 14.
      mine.CopyOptionsTo(read);
      Assert.True(read.IsOptionsEqual(mine));
      dark.CopyTo(read);
      Assert.Equal(14, read.GetValue("Size"));
      Directory.Delete(dir, true);
    }

    [Fact]
    public void ControlledGroupGoesThroughItsControllerAndPersistsTheGroup() {
      var options = new ScaledOptions();
      // Context 10 reaches every Scaled call: setting 30 stores 3 in the base group, reading gives
      // 30, and the default 1 shows as 10.
      var controlled = ControlledOptionGroup.Create(options, 10);
      controlled.SetValue("Level", 30);
      Assert.Equal(3, options.Level);
      Assert.Equal(30, controlled.GetValue("Level"));
      Assert.Equal(10, controlled.GetDefaultValue("Level"));
      // The clone gets its own base group yet shows the same value, 30.
      var copy = (ControlledOptionGroup)controlled.Clone();
      Assert.NotSame(options, copy.BaseOptionGroup);
      Assert.Equal(30, copy.GetValue("Level"));
      // Saving writes the base group's values, so a plain ScaledOptions reads 3, not 30.
      Assert.Equal(3, ThroughXml(controlled, new ScaledOptions()).Level);
    }
  }
}
