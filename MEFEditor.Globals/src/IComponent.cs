/*
 * Contract for a composable component described with MEF export and import definitions, plus its
 * own self export, backing instance, composition points and editations.
 */
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;

namespace MEFEditor.Globals
{
    public interface IComponent : IComposable
    {
        ExportDefinition[] Exports { get; }
        ImportDefinition[] Imports { get; }
        ExportDefinition SelfExport { get; }
        IInstance Instance { get; }
        IFuncCall[] CompositionPoints { get; }
        IEditation[] Editations { get; }
    }
}
