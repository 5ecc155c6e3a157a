using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections.ObjectModel;
using Devart.Shell;
using Microsoft.Win32;
using Devart.Shell.Utils;


namespace Devart.SytaTor {
  /// <summary>
  /// Provides basic options storage functionality.
  /// </summary>
  public abstract class ProfileOptionGroup : OptionGroup, IProfileOptionGroup, IDisposable {
    private const string ProfilesListTag = "ProfilesList";
    private const string ActiveProfileNameAttr = "ActiveProfileName";
    private const string FilePathKey = "FilePath";
    private const string IsActiveKey = "IsActive";
    private const string IsInvisibleKey = "IsInvisible";

    private IOptionProfile activeProfile;

    /// <summary>
    /// The list of currenly open profiles.
    /// </summary>
    protected List<IOptionProfile> profiles = new List<IOptionProfile>();

    /// <summary>
    /// Active profile changed event declaration.
    /// </summary>
    public event EventHandler<EventArgs<IOptionProfile>> ActiveProfileChanged;

    /// <summary>
    /// Instance of class implementing IIocContainer interface.
    /// </summary>
    protected IIocContainer container;

    /// <summary>
    /// Initializes a new instance of the ProfileOptionGroup class with the specified container.
    /// </summary>
    /// <param name="container">An IIocContainer type object.</param>
    public ProfileOptionGroup(IIocContainer container) {
      this.container = container;
    }

    /// <summary>
    /// When overridden in a derived class, returns the profile directory path.
    /// </summary>
    public abstract string DefaulProfileFolder {
      get;
    }

    /// <summary>
    /// Gets the default profile name.
    /// </summary>
    /// <returns>Name of the profile to be used when no name is specified.</returns>
    protected virtual string DefaultProfileName {
      get { return "Default"; }
    }

    /// <summary>
    /// Gets the default profile file name with extension.
    /// </summary>
    /// <returns>File name of the profile to be used when no name is specified.</returns>
    protected virtual string DefaultProfileFile {
      get { return DefaultProfileName + ".xml"; }
    }

    /// <summary>
    /// Gets the profile signature to be used for built-in profiles selection.
    /// </summary>
    /// <returns>Profile starts with this will be added automatically.</returns>
    protected virtual string ProfileSignature {
      get { return null; }
    }

    /// <summary>
    /// Gets a read-only collection of IOptionProfile profiles.
    /// </summary>
    public virtual IList<IOptionProfile> Profiles {
      // Each call reloads every visible non-active profile from disk, so this getter does file
      // I/O.
      get {
        LoadProfiles();
        return new ReadOnlyCollection<IOptionProfile>(profiles);
      }
    }

    /// <summary>
    /// Reads profiles assigned to current project.
    /// Reads current profile.
    /// </summary>
    protected void LoadProfiles() {
      // An empty list triggers the default-profile creation, which both adds a profile and sets
      // the active one.
      if(profiles.Count == 0) {
        SetActiveProfile(null);//will load default
      }
      foreach(IOptionProfile profile in profiles) {
        //to make sure the file paths are equal
        if(!ActiveProfile.IsFileEqual(profile)) {
          if(profile.IsInvisible != null && profile.IsInvisible.Value == true) {
            continue;
          }
          profile.Load();
        }
      }
    }

    /// <summary>
    /// Gets or sets the active profile.
    /// </summary>
    /// <returns>The profile to be used by default.</returns>
    public IOptionProfile ActiveProfile {
      get {
        if(activeProfile == null) {
          // To initiate default profile load
          SetActiveProfile(null);
        }
        return activeProfile;
      }
      set {
        // Assigning the same reference does nothing, so no change event is raised. Assigning null
        // still re-selects the first loadable profile.
        if(activeProfile == value) {
          return;
        }

        SetActiveProfile(value);
      }
    }

    /// <summary>
    /// Sets the active profile.
    /// </summary>
    /// <param name="newProfile">Profile to be used as default.</param>    
    protected virtual void SetActiveProfile(IOptionProfile newProfile) {
      // Unsubscribing before the swap keeps the old profile's file from staying watched.
      SubscribeToWatcher(activeProfile, false);
      if(newProfile == null) {
        newProfile = GetFirstValidProfile();
      }

      IOptionProfile prevProfile = activeProfile;
      activeProfile = newProfile;

      // Handlers receive the previous profile in the event args; the new one is read from
      // ActiveProfile.
      OnActiveProfileChanged(prevProfile, activeProfile);

      SubscribeToWatcher(activeProfile, true);
    }

    /// <summary>
    /// Gets the first profile in list that can be loaded.    
    /// </summary>
    /// <returns>One of the availbale profiles.</returns>
    protected IOptionProfile GetFirstValidProfile() {
      // Load() is called on each candidate in turn. A failed profile keeps a Read or Load status,
      // which later stops it from being saved.
      foreach(IOptionProfile profile in profiles) {
        if(profile.Load()) {
          return profile;
        }
      }
      // If no profile loads, a Default profile is created and built-in resource profiles are
      // added.
      return CreateDefaultProfiles();
    }

    /// <summary>
    /// Calculates absolute path directory that contains specified file takes into account relative paths too.
    /// </summary>
    /// <param name="path">Profile file path to calculate absolute path from.</param>
    /// <returns>Path to the directory.</returns>
    protected string GetAbsolutePath(string path) {
      if(string.IsNullOrEmpty(path)) {
        return null;
      }
      string pathRoot = System.IO.Path.GetPathRoot(path);
      // A path with no root is taken relative to the profile folder, e.g. "Default.xml" becomes
      // DefaulProfileFolder\Default.xml.
      if(string.IsNullOrEmpty(pathRoot)) {
        return System.IO.Path.Combine(DefaulProfileFolder, path);
      }
      return path;
    }

    /// <summary>
    /// Finds the first index of the profile in profiles collection.
    /// </summary>
    /// <param name="profile">Profile to look for.</param>
    /// <returns>Index of the first occurrence of the profile.</returns>
    protected int FindProfileIndex(IOptionProfile profile) {
      for(int i = 0; i < profiles.Count; i++) {
        // Matching is by file path, not by name or reference.
        if(profile.IsFileEqual(profiles[i])) {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Raises the ActiveProfileChanged event.
    /// </summary>
    /// <param name="prevProfile">Previous profile.</param>
    /// <param name="newProfile">New profile.</param>
    private void OnActiveProfileChanged(IOptionProfile prevProfile, IOptionProfile newProfile) {
      if(ActiveProfileChanged != null) {
        ActiveProfileChanged(this, new EventArgs<IOptionProfile>(prevProfile));
      }
    }

    /// <summary>
    /// Adds the specified profile or updated existing one.
    /// </summary>
    /// <param name="profile">Profile to be added.</param>
    /// <param name="forceAdd">Used to force add profile regardless existence of a profile with the same options.</param>    
    protected void AddProfile(IOptionProfile profile, bool forceAdd) {
      if(profile == null) {
        return;
      }
      // With forceAdd, duplicates by file path are allowed.
      int profileIndex = forceAdd ? -1 : FindProfileIndex(profile);
      if(profileIndex < 0) {
        profiles.Add(profile);
      } else {
        IOptionProfile existing = profiles[profileIndex];
        // A replaced profile that carries a visibility flag is hidden and kept, and a visible
        // clone is added under the new name.
        if(existing.IsInvisible != null && existing.ProfileName != profile.ProfileName) {
          // rename other profiles
          IOptionProfile renamed = (IOptionProfile)profile.Clone();
          renamed.IsInvisible = null;
          renamed.ProfileName = profile.ProfileName;
          profiles.Add(renamed);
          existing.IsInvisible = true;
        } else {
          profiles[profileIndex] = profile;
        }
      }
      // Re-assigning the active slot makes the replaced instance active and raises
      // ActiveProfileChanged.
      if(activeProfile != null && activeProfile.IsFileEqual(profile)) {
        ActiveProfile = profile;
      }
    }

    /// <summary>
    /// Adds the specified profile or updated existing one.
    /// </summary>
    /// <param name="profile">Profile to be added.</param>
    public void AddProfile(IOptionProfile profile) {
      AddProfile(profile, false);
    }

    /// <summary>
    /// Removes specified profile.
    /// </summary>
    /// <param name="profile">Profile to be removed.</param>
    public void RemoveProfile(IOptionProfile profile) {
      if(profile == null) {
        return;
      }
      int profileIndex = FindProfileIndex(profile);
      if(profileIndex < 0) {
        return;
      }
      IOptionProfile pToRemove = profiles[profileIndex];
      // A profile with a visibility flag is only hidden, so it stays listed and keeps its registry
      // entry.
      if(pToRemove.IsInvisible != null) {
        pToRemove.IsInvisible = true;
      } else {
        profiles.RemoveAt(profileIndex);
      }
      // Removing the active profile makes another loadable profile active, or creates the default
      // one.
      if(activeProfile != null && activeProfile.IsFileEqual(pToRemove)) {
        ActiveProfile = null;
      }
    }

    /// <summary>
    /// Creates default profile file.
    /// </summary>    
    private IOptionProfile CreateDefaultProfiles() {
      IOptionProfile profile = CreateProfile<IOptionProfile>();
      profile.ProfileName = DefaultProfileName;
      profile.FilePath = GetAbsolutePath(DefaultProfileFile);
      AddProfile(profile);

      // A missing or unreadable default file is rewritten from the in-memory defaults. The status
      // is reset first because Save refuses Read and Load statuses.
      if(!profile.Load()) {
        // to handle file read fail (failed or user rename) and file not found:
        profile.Status = ProfileStatus.None;
        profile.Save();
      }

      LoadSpecificProfiles();

      return profile;
    }

    /// <summary>
    /// Sets no values; each profile holds its own defaults.
    /// </summary>
    public override void SetDefaults() { }

    /// <summary>
    /// Restores the default options values.
    /// </summary>
    public void ResetProfileToDefaults(IOptionProfile profile) {
      // The resource name has the form "<signature>.<profile name>.xml", as the built-in profiles
      // are found by.
      string resName = ProfileSignature != null ? string.Format("{0}.{1}{2}", ProfileSignature, profile.ProfileName, ".xml") : null;
      Assembly  asm = profile.GetType().Assembly;
      ManifestResourceInfo info = string.IsNullOrEmpty(resName) ? null : asm.GetManifestResourceInfo(resName);
      if(info != null) {
        Stream profileStream = asm.GetManifestResourceStream(resName);
        using(XmlReader reader = CreateBuiltInReader(profileStream)) {
          reader.MoveToContent();
          profile.Load(reader);
          profile.Status = ProfileStatus.None;
          // The file is written only when it does not exist; otherwise only the in-memory options
          // are reset.
          if(!File.Exists(profile.FilePath)) {
            profile.Save();
          }
        }
      } else {
        profile.SetDefaults();
      }
      
    }

    /// <summary>
    /// Performs saving of the option group to XML string.
    /// </summary>
    /// <param name="writer">XmlTextWriter into which XML data will be written.</param>
    public override void Save(XmlWriter writer) {
      writer.WriteStartElement(ProfilesListTag);
      if(ActiveProfile != null) {
        writer.WriteAttributeString(ActiveProfileNameAttr, ActiveProfile.ProfileName);
      }
      for(int i = 0; i < profiles.Count; i++) {
        profiles[i].Save(writer);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Performs loading of the option group from XML string.
    /// </summary>
    /// <param name="reader">XmlTextReader from which data will be extracted.</param>
    public override void Load(XmlReader reader) {
      List<IOptionProfile> loadedProfiles = new List<IOptionProfile>();
      string activeProfileName = null;
      IOptionProfile newActiveProfile = null;

      // The reader must already be on the ProfilesList start element; any other position loads
      // nothing.
      if(reader.Name == ProfilesListTag && reader.NodeType == XmlNodeType.Element) {
        activeProfileName = reader[ActiveProfileNameAttr];
        while(reader.Read()) {
          if(reader.Name == ProfilesListTag && reader.NodeType == XmlNodeType.EndElement) {
            break;
          }
          IOptionProfile profile = CreateProfile<IOptionProfile>();
          profile.Load(reader);
          // Imported profiles get a unique file in the profile folder named after the profile, so
          // existing files are never overwritten.
          var file = System.IO.Path.Combine(DefaulProfileFolder, profile.ProfileName);
          profile.FilePath = FileUtils.GetUniqueFileName(file, ".xml");
          loadedProfiles.Add(profile);
        }
        // The current list is replaced only if at least one profile was read. If no name matches,
        // the active profile falls back to the first loadable one.
        if(loadedProfiles.Count > 0) {
          profiles.Clear();
          foreach(IOptionProfile profile in loadedProfiles) {
            if(profile.ProfileName == activeProfileName) {
              newActiveProfile = profile;
            }
            AddProfile(profile);
            profile.Save();
          }
          ActiveProfile = newActiveProfile;
        }
      }
    }

    /// <summary>
    /// Performs saving of the option group to the registry.
    /// </summary>
    /// <param name="key">RegistryKey into which data will be written.</param>
    public override void Save(RegistryKey key) {
      // All stored subkeys are removed first, so renamed or removed profiles leave no stale
      // entries.
      string[] subKeyNames = key.GetSubKeyNames();
      foreach(string profileName in subKeyNames) {
        key.DeleteSubKeyTree(profileName);
      }
      foreach(IOptionProfile profile in profiles) {
        RegistryKey profileKey = key.CreateSubKey(profile.ProfileName);

        profileKey.SetValue(FilePathKey, profile.FilePath, RegistryValueKind.String);
        // ActiveProfile is read for every profile, and reading it may create the default profile
        // when none is active.
        profileKey.SetValue(IsActiveKey, ActiveProfile.IsFileEqual(profile) ? 1 : 0, RegistryValueKind.DWord);
        if(profile.IsInvisible != null) {
          bool isInvisible = profile.IsInvisible.Value;
          // The flag is stored as a string ("True" or "False") because Load parses it with
          // bool.Parse.
          profileKey.SetValue(IsInvisibleKey, isInvisible, RegistryValueKind.String);
          if(isInvisible) { // invisible profiles are not saved to file
            continue;
          }
        } else if(profileKey.GetValue(IsInvisibleKey) != null) {
          profileKey.DeleteValue(IsInvisibleKey);
        }
        profile.Save();
      }
    }

    /// <summary>
    /// Performs loading of the option group from the registry.
    /// </summary>
    /// <param name="key">RegistryKey from which data will be extracted..</param>
    public override void Load(RegistryKey key) {
      IOptionProfile newActiveProfile = null;
      string[] profileNames = key.GetSubKeyNames();
      foreach(string profileName in profileNames) {
        RegistryKey profileKey = key.OpenSubKey(profileName);

        IOptionProfile profile = CreateProfile<IOptionProfile>();
        profile.ProfileName = profileName;
        // A missing FilePath value gives an empty string, for which GetAbsolutePath returns null.
        profile.FilePath = GetAbsolutePath((string)profileKey.GetValue(FilePathKey, string.Empty));
        object value = profileKey.GetValue(IsInvisibleKey);
        if(value != null) {
          profile.IsInvisible = bool.Parse((string)value);
        }
        // The first subkey flagged active wins; later flags are ignored. A non-DWord IsActive
        // value throws on the cast.
        if(newActiveProfile == null && (int)profileKey.GetValue(IsActiveKey, 0) != 0) {
          newActiveProfile = profile;
        }
        profiles.Add(profile);
      }
      // A flagged profile that fails to load is replaced by the first loadable one.
      ActiveProfile = newActiveProfile != null && newActiveProfile.Load() ? newActiveProfile : GetFirstValidProfile();
    }

    /// <summary>
    /// Извлекает IFileChangeService
    /// </summary>
    protected virtual IFileChangeService GetWatcher() {
      return ServiceManager.FileChange;
    }

    /// <summary>
    /// Подписывает/отписывает слежение за измениением файла
    /// </summary>
    protected void SubscribeToWatcher(IOptionProfile prof, bool subscribe) {
      IFileChangeService watcher = GetWatcher();
      if(watcher == null) {
        return;
      }
      if(subscribe) {
        if(prof == null) {
          return;
        }

        // Handlers are attached once per subscribe; the unsubscribe branch removes them, so paired
        // calls do not stack them.
        watcher.EnableRaisingEvents = true;
        watcher.AddFile(prof.FilePath);
        watcher.FileChanged += watcher_FileChanged;
        watcher.FileRenamed += watcher_FileChanged;
        watcher.FileDeleted += watcher_FileChanged;
      } else {
        watcher.FileChanged -= watcher_FileChanged;
        watcher.FileRenamed -= watcher_FileChanged;
        watcher.FileDeleted -= watcher_FileChanged;
        if(prof != null) {
          watcher.RemoveFile(prof.FilePath);
        }
      }
    }

    private void watcher_FileChanged(object sender, FileSystemEventArgs e) {
      try {
        // For a rename, the old path identifies the watched profile.
        var fullpath = e.ChangeType == WatcherChangeTypes.Renamed ? (e as RenamedEventArgs).OldFullPath : e.FullPath;
        if(string.Compare(fullpath, ActiveProfile.FilePath, true) != 0) return;

        // A deleted or renamed active file makes another loadable profile active.
        if(e.ChangeType != WatcherChangeTypes.Changed) {
          ActiveProfile = null;
          return;
        }

        var clone = (IOptionProfile)ActiveProfile.Clone();
        // Reloading into a clone avoids overwriting the active instance when the file cannot be
        // parsed; AddProfile then swaps the clone in.
        if(clone.Load() && !ActiveProfile.IsOptionsEqual(clone)) {
          AddProfile(clone);
        }
      }
      catch(Exception ex) {
        ServiceManager.TraceException(this, ex);
      }
    }

    private void LoadSpecificProfiles() {
      if(ProfileSignature == null) {
        return;
      }

      Assembly  asm = CreateProfileInternal().GetType().Assembly;
      foreach(string resName in asm.GetManifestResourceNames()) {
        string name = null;
        // Resources whose name matches an existing profile name, ignoring case, are skipped, so
        // user profiles are not replaced.
        if(!IsProfileName(resName, out name)) {
          continue;
        }
        bool canAdd = true;
        foreach(var profile in profiles) {
          if(string.Compare(profile.ProfileName, name, true) == 0) {
            canAdd = false;
            break;
          }
        }
        if(!canAdd) {
          continue;
        }
        CreateBuiltInProfile(asm.GetManifestResourceStream(resName), name, false);
      }      
    }

    private XmlReader CreateBuiltInReader(Stream profileStream) {
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreComments = true;
      settings.IgnoreWhitespace = true;
      settings.ConformanceLevel = ConformanceLevel.Auto;

      return XmlReader.Create(profileStream, settings);
    }

    private void CreateBuiltInProfile(Stream profileStream, string profileName, bool isInvisible) {
      IOptionProfile profile = CreateProfile();
      profile.ProfileName = profileName;
      profile.FilePath = System.IO.Path.Combine(DefaulProfileFolder, profileName + ".xml");
      profile.IsInvisible = isInvisible;

      using(XmlReader reader = CreateBuiltInReader(profileStream)){
        reader.MoveToContent();
        profile.Load(reader);
        AddProfile(profile, true);
        profile.Save();
      }
    }

    private bool IsProfileName(string resourceName, out string validName) {
      validName = null;
      if(resourceName.Contains(ProfileSignature)) {
        string file = System.IO.Path.GetFileNameWithoutExtension(resourceName);
        // The name is the last dot-separated part before the extension, e.g. "X.Sig.Dark.xml"
        // gives "Dark".
        validName = file.Substring(file.LastIndexOf('.') + 1);

        return true;
      }
      return false;
    }

    #region IProfileOptionGroup Members
    IOptionProfile IProfileOptionGroup.ActiveProfile {
      get { return this.ActiveProfile; }
    }

    #endregion

    #region IOptionService Members
    /// <summary>
    /// Creates and loads profile of the specified type.
    /// </summary>
    /// <typeparam name="T">Profile type.</typeparam>
    /// <returns>Profile object.</returns>
    public T CreateProfile<T>() where T : class, IOptionProfile {
      return CreateProfile() as T;
    }

    /// <summary>
    /// Returns default options set specific to the current provider type.
    /// </summary>
    /// <returns>Profile object.</returns>
    public IOptionProfile CreateProfile() {
      IOptionProfile profile = CreateProfileInternal();
      profile.SetDefaults();
      return profile;
    }

    /// <summary>
    /// Creates an apporpriate profile object.
    /// </summary>
    /// <returns>Profile object.</returns>
    protected virtual IOptionProfile CreateProfileInternal() {
		return container.Resolve<IOptionProfile>();
    }

    #endregion

    #region IDisposable Members

    public virtual void Dispose() {
      // Reading ActiveProfile here may create the default profile if none is active.
      SubscribeToWatcher(this.ActiveProfile, false);
    }

    #endregion
  }
}
