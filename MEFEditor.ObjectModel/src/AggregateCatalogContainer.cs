/*
 * Models composition containers as instances. CommonInstanceContainer keeps sets of member
 * components and nested containers. Each add or remove also updates the member's own parent link,
 * so both sides stay in step. AggregateCatalogContainer exposes the nested containers as its
 * catalogs and describes itself by its type and its catalog count.
 */
using MEFEditor.Globals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    public abstract class CommonInstanceContainer : InstanceComposable,
         IComponentsContainer
    {
        /// <summary>
        /// The instance's raw data is a new plain object, so each container carries distinct data
        /// of its own.
        /// </summary>
        public CommonInstanceContainer(IDefinition definition)
            : base(definition, new object()){}

        #region IComponentsContainer implementation
       
        

        protected HashSet<IComponent> _components = new HashSet<IComponent>();

        protected HashSet<IComponentsContainer> _containers = new HashSet<IComponentsContainer>();

        public IComponent[] Components
        {
            get { return _components.ToArray(); }
        }


        public IInstance Instance
        {
            get { return this; }
        }

        public IComponentsContainer[] Containers
        {
            get { return _containers.ToArray(); }
        }

        /// <summary>
        /// Null is ignored. Adding a component that is already present leaves the set unchanged but
        /// still calls AddParent again.
        /// </summary>
        public void AddComponent(IComponent component)
        {
            if (component == null) return;
            _components.Add(component);
            component.AddParent(this);
        }

        public virtual void AddContainer(IComponentsContainer container)
        {
            if (container == null) return;
            _containers.Add(container);
            container.AddParent(this);
        }

        /// <summary>
        /// RemoveParent is called even when the container was not in the set.
        /// </summary>
        public void RemoveContainer(IComponentsContainer container)
        {
            if (container == null) return;
            _containers.Remove(container);
            container.RemoveParent(this);
        }

        #endregion  IComponentsContainer

        #region IComposable

        protected List<ComposableJoin> _joins = new List<ComposableJoin>();

        public ComposableJoin[] Joins
        {
            get { return _joins.ToArray();}
        }
        #endregion
    }

    public class AggregateCatalogContainer : CommonInstanceContainer
    {
        public AggregateCatalogContainer(IDefinition definition)
            :base(definition){}

        /// <summary>
        /// Unlike Containers, which hands out a copied array, this returns the live set. Changes
        /// made through it do not call AddParent or RemoveParent.
        /// </summary>
        public HashSet<IComponentsContainer> Catalogs
        {
            get { return _containers; }
        }

        public override ComposableDescription[] Description
        {
            get { return new ComposableDescription[]
                {
                    new ComposableDescription("Type", "AggregateCatalog"),
                    new ComposableDescription("Catalogs", Catalogs.Count.ToString())
                }; }
        }
    }
}
