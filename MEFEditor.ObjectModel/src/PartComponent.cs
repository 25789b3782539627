/*
 * Presents a MEF ComposablePartDefinition as a component. Its full name and its single description
 * entry both come from the part's ToString. Exports and imports are read from the part on each
 * access. Composition points, instance, editations and self export are always null.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    public class PartComponent : Composable, IComponent
    {
        private ComposablePartDefinition _part;

        private HashSet<object> _parents = new HashSet<object>();

        public PartComponent(ComposablePartDefinition part)
        {
            _part = part;
        }

        public string FullName
        {
            get { return _part.ToString(); }
        }

        public ExportDefinition[] Exports
        {
            // ToArray builds a new array on every read, so callers never hold the part's own
            // collection.
            get { return _part.ExportDefinitions.ToArray(); }
        }

        public ImportDefinition[] Imports
        {
            get { return _part.ImportDefinitions.ToArray(); }
        }

        public IFuncCall[] CompositionPoints
        {
            get { return null; }
        }

        public IInstance Instance
        {
            get { return null; }
        }

        public IEditation[] Editations
        {
            get { return null; }
        }

        public override ComposableDescription[] Description
        {
            // A single description entry, labelled "ToString", built anew on each read.
            get { return new ComposableDescription[] { new ComposableDescription("ToString", _part.ToString()) }; }
        }

        public ExportDefinition SelfExport
        {
            get { return null; }
        }
    }
}
