using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    [DefinitionName("TypeCatalog", true)]
    [DefinitionName("System.ComponentModel.Composition.Hosting.TypeCatalog", false)]
    [CreateInstance(parameter.typeParams)]
    class TypeCatalogDef : ComposablePartCatalogDef
    {
        public override string Type
        {
            get { return "System.ComponentModel.Composition.Hosting.TypeCatalog"; }
        }

        public override IInstance Construct(IArguments args)
        {
            TypeCatalogContainer result = new TypeCatalogContainer(this);

            // Every argument must be a definition and is made optional so each type can be removed
            // on its own.
            for (int i = 0; i < args.Count; i++)
            {
                IDefinition definition;
                if (!args.TryGet<IDefinition>(i, out definition))
                    throw new NotSupportedException("Not supported argument in TypeCatalog constructor");
                args.SetAsOptional(i);

                result.AddType(definition, args.GetRemovingReference(i));
            }

            args.Call.AddComponentsContainer(result);

            return result;
        }
    }

    internal class TypeCatalogContainer : CommonInstanceContainer
    {
        public TypeCatalogContainer(IDefinition definition)
            : base(definition)
        { }

        public void AddType(IDefinition definition, RemovingReference remRef)
        {
            // Definitions whose implicit instance is not a component are ignored.
            IInstance expt = definition.ImplicitConstruct();
            IComponent instance = expt as IComponent;
            if (instance == null)
                return;

            expt.AddRemovingReference(remRef);
            _components.Add(instance);
        }

        public override ComposableDescription[] Description
        {
            get { return new ComposableDescription[] { new ComposableDescription("Type", "TypeCatalog") }; }
        }
    }
}
