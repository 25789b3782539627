using MEFEditor.Globals;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    [DefinitionName("AggregateCatalog", true)]
    [CreateInstance()]
    [DefinitionName("System.ComponentModel.Composition.Hosting.AggregateCatalog", false)]
    class AggregateCatalogDef : ComposablePartCatalogDef
    {
        /// <summary>
        /// Only the parameterless constructor is interpreted.
        /// </summary>
        public override IInstance Construct(IArguments args)
        {
            AggregateCatalogContainer instance = null;
            switch (args.Count)
            {
                case 0:
                    instance = new AggregateCatalogContainer(this);
                    break;
                default:
                    throw new NotImplementedException();
            }
            args.Call.AddComponentsContainer(instance);
            // Offers an edit that adds catalogs through .Catalogs.Add; cond limits the accepted
            // values to catalog instances.
            AcceptEditation a1 = new AcceptEditation(args.Call, instance, ".Catalogs.Add", cond);
            instance.AddEditation("Accept", a1);
            ComposeEditation cmp = new ComposeEditation(args.Call, instance);
            instance.AddEditation("Add to composition", cmp);
            return instance;
        }

        private bool cond(object inst)
        {
            return inst is IInstance && (inst as IInstance).Definition is ComposablePartCatalogDef;
        }

        /// <summary>
        /// Catalogs returns a fresh collection wrapper over the container's live set, registered so
        /// that Add and Remove on it can find their owner.
        /// </summary>
        public override IReference CallProperty(IInstance thisObj, string propertyName)
        {
            var container = thisObj as AggregateCatalogContainer;
            // Only aggregate catalog instances are accepted.
            if (container == null) throw new NotSupportedException("Cannot perform Property Call on given instance");
            IInstance instance;
            switch(propertyName)
            {
                case nameof(AggregateCatalogContainer.Catalogs):
                    instance = new Instance(_collDef, container.Catalogs);
                    _collDef.RegisterContainer(instance, thisObj as AggregateCatalogContainer);
                    break;
                default:
                    return base.CallProperty(thisObj, propertyName);
            }
            return new GetPropertyReference(instance);
        }


        /// <summary>
        /// Shared by every aggregate catalog of this definition; its registry grows with each
        /// Catalogs read.
        /// </summary>
        ICollectionPartCatalogDef _collDef = new ICollectionPartCatalogDef();

        public override string Type
        {
            get { return typeof(AggregateCatalog).ToString(); }
        }
    }
}
