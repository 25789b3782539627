/*
 * Contract for a composable container that holds components, nested containers, the joins between
 * them, and a backing instance.
 */
using System.ComponentModel.Composition.Primitives;

namespace MEFEditor.Globals
{
    public interface IComponentsContainer : IComposable
    {
        ComposableJoin[] Joins { get; }
        IComponent[] Components { get; }
        IComponentsContainer[] Containers { get; }
        IInstance Instance { get; }
    }
}
