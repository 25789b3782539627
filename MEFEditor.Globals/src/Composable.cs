/*
 * Base class for composable items. It keeps the set of containers holding the item and leaves the
 * name and value descriptions to subclasses.
 */
using System.Collections.Generic;
namespace MEFEditor.Globals
{
    public abstract class Composable : IComposable
    {
        HashSet<IComponentsContainer> _parents = new HashSet<IComponentsContainer>();

        public void AddParent(IComponentsContainer container)
        {
            _parents.Add(container);
        }

        public void RemoveParent(IComponentsContainer container)
        {
            if (!_parents.Contains(container))
                return;

            _parents.Remove(container);
        }

        public bool IsChild
        {
            get
            {
                // True while any container is registered. A container added twice is stored once,
                // so one remove call drops it.
                return _parents.Count > 0;
            }
        }

        public abstract ComposableDescription[] Description { get; }
    }
}
