using System.Collections.Generic;
using System.IO;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals.ChangesHandling
{
    /// <summary>
    /// Dependencies on files and folders, fired when the file system reports a change.
    /// </summary>
    internal static class FileSystemChanges
    {
        static Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>();

        /// <summary>
        /// Dependency on a file, or on the content of a folder when path names one.
        /// </summary>
        internal static IDependency GetFileDependency(string path)
        {
            path = Path.GetFullPath(path);
            var dependency = DependencyManager.CreateDependency("File " + path, DependencyType.ChangeDependency, path);
            if (!_watchers.ContainsKey(path))
                watch(path);
            return dependency;
        }

        static void watch(string path)
        {
            var isFolder = Directory.Exists(path);
            var folder = isFolder ? path : Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
                return;

            var watcher = new FileSystemWatcher(folder);
            if (!isFolder)
                watcher.Filter = Path.GetFileName(path);
            FileSystemEventHandler changed = (sender, e) => DependencyManager.OnChange(path);
            watcher.Changed += changed;
            watcher.Created += changed;
            watcher.Deleted += changed;
            watcher.Renamed += (sender, e) => DependencyManager.OnChange(path);
            watcher.EnableRaisingEvents = true;
            _watchers[path] = watcher;
        }
    }
}
