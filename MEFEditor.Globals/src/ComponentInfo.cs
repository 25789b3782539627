/*
 * Holds a fixed description of one component: its full name, exports, imports, self exports,
 * composition points and importing constructor. The constructor copies each given sequence into an
 * array, and the private setters mean nothing changes after construction. Of the sequences, only
 * self exports and composition points may be null; these become empty arrays.
 */
using System.Collections.Generic;
using System.Linq;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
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
            IEnumerable<IImpDefinition> imports, IEnumerable<IExpDefinition> selfExports, IMethodInfo importingConstructor)
        {
            FullName = fullName;
            ImportingConstructor = importingConstructor;
            // Cast is lazy and ToArray forces it, so an element that does not also implement
            // IExport or IImport throws InvalidCastException here. A null exports or imports
            // sequence throws ArgumentNullException.
            Exports = exports.Cast<IExport>().ToArray();
            Imports = imports.Cast<IImport>().ToArray();
            // A null sequence becomes an empty array so readers such as the Component constructor
            // can loop over CompositionPoints without a null check.
            if (selfExports == null)
                SelfExports = new IExport[] { };
            else
                SelfExports = selfExports.Cast<IExport>().ToArray();
            if (compositionPoints == null)
                this.CompositionPoints = new ICompositionPoint[] { };
            else
                this.CompositionPoints = compositionPoints.ToArray();
        }
        #endregion //IComponent


        #region IComponentInfo
        private IExport[] _selfExports;
        /// <summary>
        /// The stored array itself is returned, so the reference is fixed but its elements are
        /// shared with every caller.
        /// </summary>
        public IExport[] SelfExports
        {
            get { return _selfExports; }
            private set { _selfExports = value; }
        }

        private IImport[] _imports;
        public IImport[] Imports
        {
            get { return _imports; }
            private set { _imports = value; }
        }

        private IExport[] _exports;
        public IExport[] Exports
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

        public IMethodInfo ImportingConstructor { get; private set; }
        #endregion //IComponentInfo
    }
}
