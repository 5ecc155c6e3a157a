/*
 * Stores options as values of registry keys, using a stack whose top key every read, write, lookup
 * and listing acts on. OpenSubNode pushes a subkey and CloseSubNode closes and pops it, so calls
 * must be paired.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Devart.Shell.Utils {
	/// <summary>
	/// Provides functionality to store the vendor and shell options through registry.
	/// </summary>
	public class RegistryStorage : IObjectStorage {
		private Stack<RegistryKey> path = new Stack<RegistryKey>();

		/// <summary>
		/// Creates an instance of <b>RegistryStorage</b>
		/// </summary>
		public RegistryStorage(RegistryKey rootKey) {
			path.Push(rootKey);
		}

		/// <summary>
		/// Creates an instance of <b>RegistryStorage</b>
		/// </summary>
		public RegistryStorage(RegistryKey rootkey, string Path) {
			// CreateSubKey opens the subkey with write access, creating it if it is absent.
			path.Push(rootkey.CreateSubKey(Path));
		}

		/// <summary>
		/// Leaves the stack empty, so every member that reads the top key throws
		/// InvalidOperationException.
		/// </summary>
		public RegistryStorage() {
		}
		#region IObjectStorage Members
		/// <inheritdoc />
		public StorageType Type {
			get {
				return StorageType.Registry;
			}
		}

		/// <inheritdoc />
		public object this[string name] {
			get {
				// A missing name gives null.
				return RegistryKey.GetValue(name);
			}
			set {
				RegistryKey.SetValue(name, value);
			}
		}

		#endregion

		private RegistryKey RegistryKey {
			get {
				return path.Peek(); 
			}
		}

		#region IObjectStorage Members

		/// <inheritdoc />
		public bool Contains(string name) {
			// A name matches either a value or a subkey, compared exactly and case-sensitively.
			foreach (string valueName in RegistryKey.GetValueNames()) {
				if (valueName == name) {
					return true;
				}
			}

			foreach (string keyName in RegistryKey.GetSubKeyNames()) {
				if (keyName == name) {
					return true;
				}
			}

			return false;
		}

		/// <inheritdoc />
		public void OpenSubNode(string name, bool createNew) {
			RegistryKey subKey;
			if (createNew) {
				subKey = RegistryKey.CreateSubKey(name);
			} else {
                try
                {
                    // The subkey is opened writable. A missing subkey gives null, and it becomes
                    // KeyNotFoundException below, as does any failure to open it.
                    subKey = RegistryKey.OpenSubKey(name, true);
                }
                catch
                {
					throw new KeyNotFoundException(string.Format("Can not retrive the subnode with '{0}' name.", name));
                }
            }
			if (subKey == null) {
				throw new KeyNotFoundException(string.Format("Can not retrive the subnode with '{0}' name.", name));
			}
			path.Push(subKey);
		}

		/// <inheritdoc />
		public void CloseSubNode() {
			// The popped key is closed, including the root key passed in if it is the one popped.
			if (RegistryKey != null) {
				RegistryKey.Close();
			}
			path.Pop();
		}

		/// <inheritdoc />
		public string[] GetChildrenNames() {
			// Value names come first, then subkey names; a name used for both appears twice.
			string[]
				valueNames = RegistryKey.GetValueNames(),
				subKeyNames = RegistryKey.GetSubKeyNames(),
				allNames = new string[valueNames.Length + subKeyNames.Length];
			valueNames.CopyTo(allNames, 0);
			subKeyNames.CopyTo(allNames, valueNames.Length);
			return allNames;
		}
		#endregion
	}
}
