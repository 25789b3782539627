using MEFEditor.Globals;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Definition for the Catalogs collection of an aggregate catalog; it maps each collection
    /// wrapper back to its owning aggregate.
    /// </summary>
    class ICollectionPartCatalogDef : ObjectDef
    {
        public void RegisterContainer(IInstance instance, AggregateCatalogContainer container)
        {
            // Dictionary.Add throws if the same wrapper is registered twice.
            _containers.Add(instance, container);
        }

        public override IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            var collection = thisObj.RawData as ICollection<IComponentsContainer>;
            if (collection == null) throw new NotSupportedException("This instance is not supported");
            AggregateCatalogContainer parentContainer = null;
            IComponentsContainer container = null;
            IInstance inst;
            // The owner is looked up only when the first argument is an instance; an unregistered
            // wrapper throws here.
            if (args.TryGetInstance(0, out inst))
            {
                container = inst as IComponentsContainer;
                parentContainer = _containers[thisObj];
            }

            switch (methodName)
            {
                case "Add":
                    // Adding an aggregate to its own collection raises an interpreted exception
                    // instead of creating a cycle.
                    if (container == parentContainer)
                    {
                        args.Call.ThrowException("Neni mozne pridavat catalog do sebe sama");
                        return null;
                    }
                    if (container != null)
                    {
                        // The exclude edit stays valid only while this same parent still contains
                        // the catalog.
                        Condition cond = parent => parentContainer == parent && collection.Contains(container);
                        inst.AddEditation("Exclude",
                            new ExcludeEditation(inst.LastRemovingReference, args.Call, cond));
                        parentContainer.AddContainer(container);
                    }
                    // A null container is still added to the collection, without any parent link.
                    collection.Add(container);
                    break;
                case "Remove":
                    // Throws when no instance argument was given, because the owning container was
                    // never looked up.
                    parentContainer.RemoveContainer(container);
                    collection.Remove(container);
                    break;
                default:
                    return base.CallMethod(thisObj, methodName, args);
            }

            return new VoidInst();
        }

        private Dictionary<IInstance, AggregateCatalogContainer> _containers = new Dictionary<IInstance, AggregateCatalogContainer>();

        public override string Type
        {
            // Reports a collection of parts as its type name, not a collection of catalogs.
            get { return typeof(ICollection<ComposablePart>).ToString(); }
        }

        public override IInstance Construct(IArguments args)
        {
            throw new NotImplementedException();
        }
    }
}
