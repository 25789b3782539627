using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Catalog over a folder: the component list is read once at construction and does not change
    /// afterwards; the folder dependency runs the composition again when the folder changes.
    /// </summary>
    public class DirectoryCatalogContainer
    {
        private string _path;
        private string _pattern;

        public DirectoryCatalogContainer(IExecInfo info, string path, string pattern)
        {
            _path = path;
            _pattern = pattern;
            // A relative path is resolved against the current output folder; an absolute path
            // replaces that folder entirely.
            string fullpath = System.IO.Path.Combine(info.EnvironmentInfo.CodeBase, _path);
            info.SetFolderDependency(fullpath);
            List<IType> components = new List<IType>();
            foreach (var file in GetFiles(fullpath,_pattern))
                components.AddRange(info.InstanceCreator.GetAssembly(file).Components);
            Components = components.ToArray();
        }

        public IType[] Components
        {
            get; private set;
        }

        /// <summary>
        /// Throws if the folder is missing.
        /// </summary>
        public string[] GetFiles(string fullPath, string pattern)
        {

            return System.IO.Directory.GetFiles(fullPath, pattern);
        }
    }
}
