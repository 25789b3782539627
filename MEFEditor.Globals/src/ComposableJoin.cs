/*
 * Pairs a MEF import definition with an export definition. Both are set once at construction and
 * are read-only afterward.
 */
using System.ComponentModel.Composition.Primitives;

namespace MEFEditor.Globals
{
    public class ComposableJoin
    {
        public ComposableJoin(ImportDefinition import, ExportDefinition export)
        {
            Import = import;
            Export = export;
        }

        public ImportDefinition Import { get; private set; }
        public ExportDefinition Export { get; private set; }
    }
}
