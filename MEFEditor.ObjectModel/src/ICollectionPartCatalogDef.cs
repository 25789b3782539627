/*
 * Models the Catalogs collection of an aggregate catalog as a type with no wrapped runtime type.
 * An instance is loaded directly from the owning aggregate instance. Its Add and Remove change
 * that owner's children rather than any list of its own.
 */
using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Definition for the Catalogs collection of an aggregate catalog; each collection wrapper keeps
    /// its owning aggregate.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class ICollectionPartCatalogDef : DefinitionAbstract
    {
        /// <summary>
        /// The generic collection name built from the catalog type name; it is also the raw name of
        /// this definition.
        /// </summary>
        public static readonly string TypeName = "System.Collections.Generic.ICollection<" + ComposablePartCatalogDef.TypeName + ">";

        const string OwnerProperty = "_Owner";

        public ICollectionPartCatalogDef()
        {
            _rawName = TypeName;

            var add = new NativeInvokeInfo(_add, "System.Void", ComposablePartCatalogDef.TypeName);
            var remove = new NativeInvokeInfo(_remove, "System.Boolean", ComposablePartCatalogDef.TypeName);

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("Add", add),
                new NativeMethodDefinition("Remove", remove)
            };
        }

        protected override Type WrappedType
        {
            get { return null; }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            return true;
        }

        /// <summary>
        /// Any instance is accepted as data, and DirectLoad stores it as the owner that Add and
        /// Remove read back.
        /// </summary>
        public override bool CanLoadFrom(object data)
        {
            return data is IInstance;
        }

        public override void DirectLoad(IExecInfo info, object data)
        {
            info.SetData(OwnerProperty, data);
        }

        /// <summary>
        /// Adding an aggregate to its own collection is an error instead of a cycle. The catalog can
        /// be excluded by removing the Add call.
        /// </summary>
        IInstance _add(IExecInfo info)
        {
            var parentContainer = (IInstance)info.GetData(OwnerProperty);
            var container = info.CallInfo.Arguments[0].Instance;
            // Compared by reference with the owner.
            if (container == parentContainer)
                throw new NotSupportedException("Neni mozne pridavat catalog do sebe sama");

            ObjectModelTools.AddChild(parentContainer, container, ObjectModelTools.CallRemover(info));
            return info.InstanceCreator.Void;
        }

        IInstance _remove(IExecInfo info)
        {
            var parentContainer = (IInstance)info.GetData(OwnerProperty);
            var container = info.CallInfo.Arguments[0].Instance;
            // Membership is checked before RemoveChild, so the returned boolean says whether the
            // catalog was present; removing an absent catalog gives false.
            var removed = ObjectModelTools.GetChildren(parentContainer).Contains(container);
            ObjectModelTools.RemoveChild(parentContainer, container);
            // The boolean is wrapped as an instance for the caller.
            return createInstance(info, removed);
        }
    }
}
