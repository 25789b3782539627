using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class AggregateCatalogDef : DefinitionAbstract
    {
        public AggregateCatalogDef()
        {
            _baseType = ComposablePartCatalogDef.TypeName;

            var construct = new NativeInvokeInfo(_construct, RawName, ComposablePartCatalogDef.TypeName);
            construct.IsConstructor = true;
            construct.SetParametric();
            var getCatalogs = new NativeInvokeInfo(_getCatalogs, ICollectionPartCatalogDef.TypeName);

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("AggregateCatalog", construct),
                new NativeMethodDefinition("get_Catalogs", getCatalogs)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(AggregateCatalog); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            connector.AddStaticEditation("AggregateCatalog", null);
            return true;
        }

        /// <summary>
        /// The catalogs given to the constructor are optional, so each can be excluded by removing
        /// its argument alone.
        /// </summary>
        IInstance _construct(IExecInfo info)
        {
            info.SetData(Constants.DataField_Children, new List<IInstance>());
            var arguments = info.CallInfo.Arguments;
            for (int i = 0; i < arguments.Length; i++)
            {
                var remover = ObjectModelTools.ArgumentRemover(info, i);
                if (remover != null)
                    remover.IsOptional = true;
                ObjectModelTools.AddChild(info.This, arguments[i].Instance, remover);
            }

            // Offers an edit that adds catalogs through .Catalogs.Add; the accepter's type limits the
            // accepted values to catalog instances.
            info.This.Editations.AddInstanceAccepter(ComposablePartCatalogDef.TypeName, new InstanceAccepter(info.This, "Catalogs", "Add"));
            return info.This;
        }

        /// <summary>
        /// Catalogs returns a fresh collection wrapper over the aggregate, so that Add and Remove on
        /// it can find their owner.
        /// </summary>
        IInstance _getCatalogs(IExecInfo info)
        {
            return info.InstanceCreator.CreateInstance(ICollectionPartCatalogDef.TypeName, info.This);
        }
    }
}
