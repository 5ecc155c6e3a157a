/*
 * Keeps options in nested Hashtables under a stack whose top table is the one all reads, writes,
 * lookups and name listings act on. OpenSubNode pushes a child table and CloseSubNode pops it, so
 * calls must be paired to get back to the enclosing table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Utils {
	/// <summary>
	/// OptionStorage Implementation for HashTable
	/// </summary>
	public class HashTableStorage : IObjectStorage {

		/// <summary>
		/// Initializes a <see cref="HashTableStorage"/>
		/// </summary>
		public HashTableStorage():this(new Hashtable()) {
		}
		/// <summary>
		/// The bottom entry is the root table from the constructor; popping it empties the stack,
		/// and later Peek calls throw InvalidOperationException.
		/// </summary>
		private Stack<Hashtable> path = new Stack<Hashtable>();
		/// <summary>
		/// Initializes a <see cref="HashTableStorage"/>
		/// </summary>
		public HashTableStorage(Hashtable hashtable) {
			path.Push(hashtable);
		}

		#region IObjectStorage Members

		/// <inheritdoc/>
		public StorageType Type {
			get {
				return StorageType.HashTable;
			}
		}

		/// <inheritdoc/>
		public object this[string name] {
			get {
				return path.Peek()[name];
			}
			set {
				path.Peek()[name] = value;
			}
		}

		#endregion
	
		#region IObjectStorage Members

		/// <inheritdoc/>
		public bool Contains(string name) {
			return path.Peek().ContainsKey(name);
		}

		/// <inheritdoc/>
		public void OpenSubNode(string name, bool createNew) {
			// With createNew a fresh table replaces whatever was stored under name; otherwise the
			// stored value is cast to Hashtable and pushed.
			Hashtable node = createNew ? new Hashtable():(Hashtable)path.Peek()[name];
			if (createNew) {
				path.Peek()[name] = node;
			}
			path.Push(node);
		}

		/// <inheritdoc/>
		public void CloseSubNode() {
			path.Pop();
		}

		/// <inheritdoc/>
		public string[] GetChildrenNames() {
			string[] result = new string[path.Peek().Keys.Count];
			path.Peek().Keys.CopyTo(result, 0);

			return result;
		}
		#endregion
	}
}
