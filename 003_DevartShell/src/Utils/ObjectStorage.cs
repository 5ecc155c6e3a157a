/*
 * Declares a hierarchical named-value storage, with sub-nodes opened and closed around nested
 * access, plus a save and load contract for objects kept there.
 */
using System;

using Devart.Common;

namespace Devart.Shell.Utils
{
  public interface IObjectStorage
  {
    StorageType Type { get; }

    object this[string name] { get; set; }

    bool Contains(string name);

    void OpenSubNode(string node, bool create);

    void CloseSubNode();

    string[] GetChildrenNames();
  }

  public interface IStorableObject
  {
    void Save(IObjectStorage storage, bool forceSave);

    void Load(IObjectStorage storage);
  }
}
