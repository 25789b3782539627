/*
 * An empty subclass of MEF's ExportDefinition that adds no members of its own.
 */
namespace MEFEditor.CodeInterpreting {
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Primitives;

    class CodeExportDefinition : ExportDefinition {

    }
}
