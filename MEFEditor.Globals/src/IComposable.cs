/*
 * Shared by components and containers: tracks parent containers, whether it is a child, and its
 * descriptions.
 */
namespace MEFEditor.Globals
{
    public interface IComposable
    {
        void AddParent(IComponentsContainer container);
        void RemoveParent(IComponentsContainer container);
        bool IsChild { get; }
        ComposableDescription[] Description { get; }
    }
}
