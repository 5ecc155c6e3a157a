/*
 * Tracks a set of full file paths and keeps one FileSystemWatcher per folder that holds any of
 * them, so a folder is watched once however many of its files are added. Watcher events go through
 * Raise or watcher_Renamed, which pass them on only when the path is in the set. The lock on
 * watchers guards both the folder map and the path set. EnableRaisingEvents is kept in a field so
 * that watchers made later start in the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Devart.Shell
{
	/// <summary>
	/// Watches files with one FileSystemWatcher per folder and reports only the files added.
	/// </summary>
	public class FileChangeService : IFileChangeService, IDisposable
	{
		private readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private bool enableRaisingEvents;

		public event FileSystemEventHandler FileChanged;
		public event RenamedEventHandler FileRenamed;
		public event FileSystemEventHandler FileDeleted;

		public bool EnableRaisingEvents
		{
			get { return enableRaisingEvents; }
			set
			{
				enableRaisingEvents = value;
				lock (watchers)
					foreach (FileSystemWatcher watcher in watchers.Values)
						watcher.EnableRaisingEvents = value;
			}
		}

		public void AddFile(string path)
		{
			path = Path.GetFullPath(path);
			string folder = Path.GetDirectoryName(path);
			lock (watchers) {
				files.Add(path);
				// The path stays recorded even when its folder does not exist, but no watcher is
				// made then, so no event for that path is ever raised.
				if (watchers.ContainsKey(folder) || !Directory.Exists(folder))
					return;
				var watcher = new FileSystemWatcher(folder);
				watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
				watcher.Changed += (s, e) => Raise(FileChanged, e);
				watcher.Created += (s, e) => Raise(FileChanged, e);
				watcher.Deleted += (s, e) => Raise(FileDeleted, e);
				watcher.Renamed += watcher_Renamed;
				watcher.EnableRaisingEvents = enableRaisingEvents;
				watchers.Add(folder, watcher);
			}
		}

		public void RemoveFile(string path)
		{
			path = Path.GetFullPath(path);
			string folder = Path.GetDirectoryName(path);
			lock (watchers) {
				files.Remove(path);
				FileSystemWatcher watcher;
				bool folderUsed = false;
				// The folder's watcher is disposed only when no remaining path lies in that
				// folder: with a\x and a\y added, removing a\x keeps the watcher for a\y.
				foreach (string file in files)
					folderUsed |= string.Equals(Path.GetDirectoryName(file), folder, StringComparison.OrdinalIgnoreCase);
				if (!folderUsed && watchers.TryGetValue(folder, out watcher)) {
					watchers.Remove(folder);
					watcher.Dispose();
				}
			}
		}

		private bool IsWatched(string path)
		{
			lock (watchers)
				return files.Contains(path);
		}

		private void Raise(FileSystemEventHandler handler, FileSystemEventArgs e)
		{
			if (handler != null && IsWatched(e.FullPath))
				handler(this, e);
		}

		private void watcher_Renamed(object sender, RenamedEventArgs e)
		{
			RenamedEventHandler handler = FileRenamed;
			if (handler != null && (IsWatched(e.OldFullPath) || IsWatched(e.FullPath)))
				handler(this, e);
		}

		public void Dispose()
		{
			lock (watchers) {
				foreach (FileSystemWatcher watcher in watchers.Values)
					watcher.Dispose();
				watchers.Clear();
				files.Clear();
			}
		}
	}
}
