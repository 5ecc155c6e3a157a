using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.ComponentModel;
using Devart.Shell;

namespace Devart.Shell.Utils {
  /// <summary>
  /// Provides means of storing and restoring an option profile.
  /// </summary>
  public abstract class OptionProfile : OptionGroup, IOptionProfile {
    private const string NameAttr = "Name";
    private const string LanguageIdAttr = "LanguageId";
    private Dictionary<string, object> valuesCache;

    /// <summary>
    /// Gets or sets the profile name.
    /// </summary>
    /// <value>Name of the profile.</value>
    [ReadOnly(false)]
    public string ProfileName {
      get; 
      set;
    }

    /// <summary>
    /// Gets or sets the profile file path.
    /// </summary>
    /// <value>Full path to the profile.</value>
    [ReadOnly(true)]
    public string FilePath {
      get; 
      set;
    }

    /// <summary>
    /// Gets or sets the load option.
    /// </summary>
    /// <value>Load option of the profile.</value>
    [ReadOnly(true)]
    public ProfileStatus Status {
      get; 
      set;
    }

    /// <summary>
    /// Gets the profile file invisibility status.
    /// </summary>
    /// <value><b>true</b> if profile should be hidden, otherwise <b>false</b>.</value>
    public Nullable<bool> IsInvisible {
      get; 
      set;
    }

    /// <summary> 
    /// When overidden in a derived class, gets unique provider ID.
    /// </summary>
    /// <value>profile unique provider ID.</value>
    [ReadOnly(true)]
    public abstract Guid ProviderId {
      get;
    }

    /// <summary> 
    /// When overidden in a derived class, gets  profile tag.
    /// </summary>
    /// <value>profile file profile tag.</value>
    protected abstract string ProfileTag {
      get;
    }

    /// <summary>
    /// When overidden in a derived class, gets  profile options tag.
    /// </summary>
    /// <value>profile file options tag.</value>
    protected abstract string OptionsTag {
      get;
    }

    /// <summary>
    /// Gets if the profile file names are equal.
    /// </summary>
    /// <param name="profile">Profile to compare files with.</param>
    /// <returns><b>true</b> if the profile file names are equal, otherwise <b>false</b>.</returns>
    public bool IsFileEqual(IOptionProfile profile) {
		// File paths are compared case-insensitively, so two profiles pointing at the same file
		// with different letter case count as one profile.
		return string.Compare(FilePath, profile.FilePath, true) == 0;
    }

    /// <summary>
    /// Gets if the profile options are equal.
    /// </summary>
    /// <param name="profile">Profile to compare options with.</param>
    /// <returns><b>true</b> if the options are equal, otherwise <b>false</b>.</returns>
    public virtual bool IsOptionsEqual(IOptionProfile profile) {
      // Options count as equal only when the group comparer finds no differing option at all.
      return OptionGroupInfo.GetDifferentOptions(this, profile, new BaseOptionsGroupComparer<IOptionProfile>()).Count == 0;
    }

    /// <summary>
    /// Copies the profile options to the specified profile.
    /// </summary>
    /// <param name="profile">Profile to copy options to.</param>
    public void CopyOptionsTo(IOptionProfile profile) {
      base.CopyTo(profile);
      ((OptionProfile)profile).ResetCache();
    }

    /// <summary>
    /// Clearing the cache before the base resets values keeps GetValue from returning values cached
    /// before the reset.
    /// </summary>
    public override void SetDefaults() {
      ResetCache();
      base.SetDefaults();
    }

    /// <summary>
    /// The cast assumes the target is an OptionProfile and throws InvalidCastException for any
    /// other option group.
    /// </summary>
    public override void CopyTo(IOptionGroup optionGroup) {
      OptionProfile profile = (OptionProfile)optionGroup;

      profile.ProfileName = ProfileName;
      profile.FilePath = FilePath;
      profile.Status = Status;

      // A null IsInvisible is not copied, so the target keeps whatever visibility state it already
      // had.
      if(IsInvisible.HasValue) {
        profile.IsInvisible = new Nullable<bool>(IsInvisible.Value);
      }

      base.CopyTo(optionGroup);
      profile.ResetCache();
    }

    /// <summary>
    /// Returns the value of the option, using the cache when it is available.
    /// </summary>
    /// <returns>Value of the key.</returns>    
    public override object GetValue(string optionName) {
      object value;

      if(valuesCache != null && valuesCache.TryGetValue(optionName, out value)) {
        return value;
      }
      value = base.GetValue(optionName);
      if(valuesCache != null) {
        valuesCache[optionName] = value;
      }
      return value;
    }

    /// <summary>
    /// Writing an option drops the cache, so GetValue returns the new value.
    /// </summary>
    public override void SetValue(string optionName, object value) {
      ResetCache();
      base.SetValue(optionName, value);
    }

    public override void Load(IObjectStorage storage) {
      base.Load(storage);
      // A fresh cache is created after each storage load, so values read before the load are never
      // served afterwards.
      valuesCache = new Dictionary<string, object>(200);
    }

    public void ResetCache() {
      if(valuesCache != null) {
        valuesCache.Clear();
      }
    }

    /// <summary>
    /// Reads profile unique provider ID from profile source.
    /// </summary>
    /// <param name="reader">Opened profile reader.</param>
    /// <returns>Profile unique provider ID.</returns>
    protected virtual Guid ReadProviderId(XmlReader reader) {
      // A missing or empty LanguageId yields Guid.Empty, which then matches only a profile whose
      // ProviderId is Guid.Empty. A malformed value makes the Guid constructor throw
      // FormatException.
      string id = reader[LanguageIdAttr];
      if(string.IsNullOrEmpty(id)) {
        return Guid.Empty;
      }
      return new Guid(id);
    }

    /// <summary>
    /// Compares xml element name with the given string.
    /// </summary>
    /// <param name="reader">XmlReader which is checked for specified node.</param>
    /// <param name="name">Name of the element.</param>
    /// <returns><b>true</b> if the current node is an element with the given name, otherwise <b>false</b>.</returns>
    protected bool IsElement(XmlReader reader, string name) {
      return reader.Name == name && reader.NodeType == XmlNodeType.Element;
    }

    /// <summary>
    /// Compares xml end element name with the given string.
    /// </summary>
    /// <param name="reader">XmlReader which is checked for specified node.</param>
    /// <param name="name">Name of the end element.</param>
    /// <returns><b>true</b> if the current node is an end element with the given name, otherwise <b>false</b>.</returns>
    protected bool IsEndElement(XmlReader reader, string name) {
      return reader.Name == name && reader.NodeType == XmlNodeType.EndElement;
    }

    /// <summary>
    /// Reads element only value.
    /// </summary>
    /// <param name="reader">XmlReader which is read for value.</param>
    /// <returns>Value string</returns>
    protected string ReadValue(XmlReader reader) {
      // An empty element has no text node, so reading past it would land on the next sibling
      // instead of a value.
      if(reader.IsEmptyElement) {
        return string.Empty;
      }
      reader.Read();//moving to value
      return reader.Value;

    }

    /// <summary>
    /// Writes profile to file.
    /// </summary>
    public void Save() {
      // Read and Load mark profiles whose file could not be read or parsed, so saving them could
      // overwrite a file with defaults.
      if(Status == ProfileStatus.Read || Status == ProfileStatus.Load) {
        // don't save readonly profiles
        return;
      }

      try {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = System.Text.Encoding.UTF8;
        settings.Indent = true;
        settings.OmitXmlDeclaration = true;
        settings.ConformanceLevel = ConformanceLevel.Auto;

        // FilePath must be a full path here. A bare file name gives an empty directory name, which
        // DirectoryInfo rejects with an exception that is only traced.
        string folderName = System.IO.Path.GetDirectoryName(FilePath);

        DirectoryInfo folder = new DirectoryInfo(folderName);
        if(!folder.Exists) {
          folder.Create();
        }

        // File.Create truncates an existing file, so if Save(writer) fails partway the profile
        // file is left incomplete.
        using(FileStream fs = File.Create(FilePath)) {
          using(XmlWriter writer = XmlWriter.Create(fs, settings)) {
            Save(writer);
          }
        }
      }
      catch(Exception e) {
        // File.Create() and XmlWriter.Create can throw exception.
        ServiceManager.TraceException(this, e);
      }
    }

    /// <summary>
    /// Read profile from file.
    /// </summary>
    public bool Load() {
      bool res = true;
      try {
        using(FileStream stream = File.OpenRead(FilePath)) {
          XmlReaderSettings settings = new XmlReaderSettings();
          settings.IgnoreComments = true;
          settings.IgnoreWhitespace = true;
          settings.ConformanceLevel = ConformanceLevel.Auto;
          using(XmlReader reader = XmlReader.Create(stream, settings)) {
            reader.MoveToContent();
            Load(reader);
          }
        }
      }
      catch(Exception e) {
        res = false;
        // An IOException marks the file as unreadable (Read). Any other failure, such as bad XML
        // or a provider mismatch, marks it as Load. Both statuses later block Save.
        Status = ((e is IOException) ? ProfileStatus.Read : ProfileStatus.Load);
        // File.OpenRead and XmlReader.Create can throw exception.
        ServiceManager.TraceException(this, e);
      }
      return res;

    }

    public override void Load(XmlReader reader) {
      // Only the element format is accepted; any other root element throws WrongFormat and Load()
      // reports failure.
      if(IsElement(reader, ProfileTag)) {//new profile file format          
        string name = reader.GetAttribute(NameAttr);
        if(!string.IsNullOrEmpty(name)) {
          ProfileName = name;
        }
        Guid id = ReadProviderId(reader);
        // A profile written for a different provider is rejected rather than loaded into the wrong
        // option set.
        if(id != ProviderId) {
          throw new XmlException(UtilsSR.ProfilesManager_CannotLoadProfile);
        }

        while(reader.Read()) {
          if(IsElement(reader, OptionsTag)) {
            // Reading a subtree keeps base.Load from reading past the options element into the
            // rest of the profile.
            XmlReader profileReader = reader.ReadSubtree();
            profileReader.MoveToContent();
            if(profileReader.Read()) {
              base.Load(profileReader);
              ResetCache();
            }
          } else if(IsElement(reader, NameAttr)) {
            reader.Read();
            ProfileName = reader.Value;
          } else if(IsEndElement(reader, ProfileTag)) {
            break;
          }
        }
      } else {
        throw new XmlException(UtilsSR.ProfilesManager_WrongFormat);
      }
    }

    public override void Save(XmlWriter writer) {
      writer.WriteStartElement(ProfileTag);
      writer.WriteAttributeString(NameAttr, ProfileName);
      // The "B" format writes the GUID in braces, which the Guid constructor in ReadProviderId
      // parses back.
      writer.WriteAttributeString(LanguageIdAttr, ProviderId.ToString("B"));

      writer.WriteStartElement(OptionsTag);
      base.Save(writer);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
  }
}
