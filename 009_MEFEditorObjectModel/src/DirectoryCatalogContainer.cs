using MEFEditor.Globals;
using MEFEditor.MSILInterpreting;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Catalog over a folder: the component list is read once at construction and does not change
    /// afterwards.
    /// </summary>
    public class DirectoryCatalogContainer : InstanceComposable,IComponentsContainer
    {
        private string _path;
        private string _pattern;

        public DirectoryCatalogContainer(IDefinition definition, string path, string pattern)
            :base(definition,new object())
        {
            _path = path;
            _pattern = pattern;
            // A relative path is resolved against the current output folder; an absolute path
            // replaces that folder entirely.
            string fullpath = System.IO.Path.Combine(SourceCodeEnvironment.CurrentOutputPath, _path);
            List<IComponent> temp = new List<IComponent>();
            foreach (var file in GetFiles(fullpath,_pattern))
            {
                // Each loader is disposed right after its components are read, before the next
                // file is opened.
                using (AssemblyPartsLoader l = new AssemblyPartsLoader(file, SourceCodeEnvironment.CurrentOutputPath))
                    temp.AddRange(l.GetComponents());
            }
            Components = temp.ToArray();
        }

        public IComponent[] Components
        {
            get; private set;
        }

        /// <summary>
        /// Throws if the folder is missing. Names are upper-cased, so the same file always gives
        /// the same string whatever its case.
        /// </summary>
        public string[] GetFiles(string fullPath, string pattern)
        {

            var fl = System.IO.Directory.GetFiles(fullPath, pattern);
            return Array.ConvertAll(fl, file => file.ToUpperInvariant());
        }


        #region IComponentsContainer implementation

        public IInstance Instance
        {
            get { return this; }
        }

        public IComponentsContainer[] Containers
        {
            // A directory catalog never nests other containers.
            get { return new IComponentsContainer[0]; }
        }
        #endregion

        #region IComposable implementation

        public override ComposableDescription[] Description
        {
            get { return new ComposableDescription[]
            {
                new ComposableDescription("Type",  "DirectoryCatalog"),
                new ComposableDescription("Path",  _path ),
                new ComposableDescription("SearchPattern",  _pattern)
            }; }
        }


        public ComposableJoin[] Joins
        {
            get { return new ComposableJoin[0]; }
        }
        #endregion
    }
}
