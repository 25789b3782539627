using System.Collections.Generic;
using System.Linq;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Describes one component: its exports, imports, self exports and composition points, all
    /// read-only from outside.
    /// </summary>
    class ComponentInfo : IComponentInfo
    {
        #region IComponent

        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            private set { _fullName = value; }
        }

        public ComponentInfo(string fullName, IEnumerable<ICompositionPoint> compositionPoints, IEnumerable<IExpDefinition> exports,
            IEnumerable<IImpDefinition> imports, IEnumerable<IExpDefinition> selfExports)
        {
            FullName = fullName;
            // exports and imports must not be null, because ToArray throws on null. The arrays are
            // copies taken here, so later changes to the passed sequences are not seen.
            Exports = exports.ToArray();
            Imports = imports.ToArray();
            // A null selfExports or compositionPoints becomes an empty array, so those properties
            // are never null.
            if (selfExports == null)
                SelfExports = new IExpDefinition[] { };
            else
                SelfExports = selfExports.ToArray();
            if (compositionPoints == null)
                this.CompositionPoints = new ICompositionPoint[] { };
            else
                this.CompositionPoints = compositionPoints.ToArray();
        }
        #endregion //IComponent


        #region IComponentInfo
        private IExpDefinition[] _selfExports;
        public IExpDefinition[] SelfExports
        {
            get { return _selfExports; }
            private set { _selfExports = value; }
        }

        private IImpDefinition[] _imports;
        public IImpDefinition[] Imports
        {
            get { return _imports; }
            private set { _imports = value; }
        }

        private IExpDefinition[] _exports;
        public IExpDefinition[] Exports
        {
            get { return _exports; }
            private set { _exports = value; }
        }

        private ICompositionPoint[] _compositionPoints;
        public ICompositionPoint[] CompositionPoints
        {
            get { return _compositionPoints; }
            private set { _compositionPoints = value; }
        }
        #endregion //IComponentInfo
    }
}
