/*
 * Base for composable instances that records which containers hold it. IsChild is true while at
 * least one parent is recorded.
 */
using MEFEditor.Globals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    public abstract class InstanceComposable : Instance, IComposable
    {
        public abstract ComposableDescription[] Description { get; }

        /// <summary>
        /// A set, so adding the same parent twice keeps one entry and a single RemoveParent clears
        /// it.
        /// </summary>
        protected HashSet<IComponentsContainer> _parents = new HashSet<IComponentsContainer>();

        protected List<ComposableDescription> _descr = new List<ComposableDescription>();

        public InstanceComposable(IDefinition definition, object data)
            : base(definition, data) { }

        public void AddParent(IComponentsContainer container)
        {
            _parents.Add(container);
        }

        public void RemoveParent(IComponentsContainer container)
        {
            if (!_parents.Contains(container)) return;
            _parents.Remove(container);
        }

        public bool IsChild
        {
            get { return _parents.Count > 0; }
        }
    }
}
