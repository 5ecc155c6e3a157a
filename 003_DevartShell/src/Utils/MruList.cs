/*
 * Keeps a most-recently-used list of strings, newest first, capped by MaxCount and matched
 * case-insensitively when IgnoreCase is set. AddItem and RemoveItem change the list and raise
 * MruListChanged. LoadFromRegistry and SaveToRegistry move the list to and from registry values
 * named ItemName plus a 1-based number, with DefaultValue in the key's unnamed value.
 */
using System;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
	public class MruList 
	{
        public delegate void MruListChangedEventHandler(object sender, EventArgs e);
        public event MruListChangedEventHandler MruListChanged;

        private int maxCount;
		private bool ignoreCase;
		private StringCollection list = new StringCollection();

		private string defaultValue;
		private string itemName = "File";

		public MruList()
		{
		}

		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		public bool IgnoreCase
		{
			get { return ignoreCase; }
			set { ignoreCase = value; }
		}

		public string ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}

		public StringCollection ItemList
		{
			get { return list; }
		}

		public int MaxCount
		{
			get { return maxCount; }
			set { maxCount = value; }
		}

		public void AddItem(string item)
		{
			// Trims the oldest entry only when a new item would overflow; a re-added item just
			// moves to the front. Example with MaxCount 3 and [a, b, c]: adding d drops c and
			// gives [d, a, b]; adding b then gives [b, d, a].
			if (list.Count > 0 && list.Count + 1 > maxCount && !Contains(item)) {
				list.RemoveAt(list.Count - 1);
			}

            int index = IndexOf(item);
			if (index != -1 && index < maxCount) {
				list.RemoveAt(index);
			}
			list.Insert(0, item);
            OnMruListChanged(EventArgs.Empty);
        }

		public void LoadFromRegistry(RegistryKey root, string subkey)
		{
			RegistryKey key = root.OpenSubKey(subkey);
			if (key != null) {
				list.Clear();
				// The unnamed (default) value of the key holds DefaultValue. Every other non-empty
				// value becomes a list entry, in the order of the numbers SaveToRegistry gives the
				// names (File1, File2, ... File10), which a registry need not list them in.
				defaultValue = (string)key.GetValue("", "");

				string[] names = key.GetValueNames();
				// Sorts by length, then ordinally, so File2 comes before File10, which a plain
				// string sort would put first.
				Array.Sort(names, (x, y) => x.Length != y.Length ? x.Length - y.Length : string.CompareOrdinal(x, y));
				foreach(string name in names){
					if (name != ""){
						string value = (string)key.GetValue(name);
						if (value != string.Empty){
							list.Add(value);
							// Stops once MaxCount entries are loaded.
							if (list.Count + 1 > MaxCount){
								break;
							}
						}
					}
				}

				key.Close();
			}
		}

		public void SaveToRegistry(RegistryKey root, string subkey)
		{
			RegistryKey key = root.OpenSubKey(subkey);
			StringCollection removedList = new StringCollection();

			if (key != null){
				foreach(string name in key.GetValueNames()){
					string value = (string)key.GetValue(name);
					if (Contains(value)){
						removedList.Add(value);
					}
				}
				key.Close();

				root.DeleteSubKey(subkey, false);
			}

			int i;
			// Walks the list from last to first, each item replacing its stored copy and going to
			// the front, so removedList ends up in list order. Example: list [b, a] and a key
			// holding File1=a and File3=c: removedList starts as [a], becomes [a] and then [b, a],
			// and c, which is not in the list, goes with the deleted key.
			for(i = list.Count - 1; i >= 0; i--){
				int j;
				int index = -1;
				for (j = 0; j < removedList.Count; j++){
					if (String.Compare(removedList[j], list[i], ignoreCase) == 0){
						index = j;
						break;
					}
				}

				if (index >= 0){
					removedList.RemoveAt(index);
				}

				removedList.Insert(0, list[i]);
			}

			key = root.CreateSubKey(subkey);
			if (defaultValue != null && defaultValue != "")
				key.SetValue("", defaultValue);
			
			// Writes at most MaxCount values, numbered from 1.
			for(i = 0; i < removedList.Count && i < MaxCount; i++){
					key.SetValue(itemName + (i + 1).ToString(), removedList[i]);
			}

			key.Close();
		}

		public void RemoveItem(string item)
		{
			int index = IndexOf(item);
            if (index >= 0)
            {
                list.RemoveAt(index);
                OnMruListChanged(EventArgs.Empty);
            }
		}

		public int IndexOf(string str)
		{
			if (!ignoreCase){
				return list.IndexOf(str);
			}
			
			for (int i = 0; i < list.Count; i++){
				// The case-insensitive path compares using the current culture.
				if (String.Compare(list[i], str, true) == 0){
					return i;
				}
			}
			return -1;
		}

		public bool Contains(string str)
		{
			return IndexOf(str) >= 0;
		}

        protected void OnMruListChanged(EventArgs e)
        {
            if (this.MruListChanged != null)
            {
                this.MruListChanged(this, e);
            }
        }
    }
}
