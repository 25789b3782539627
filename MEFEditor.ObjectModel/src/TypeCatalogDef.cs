/*
 * Defines how the editor models a TypeCatalog, with a base type of the composable part catalog.
 * Its constructor takes type names, resolves each one in the calling method's context, and adds an
 * instance of every component type as a child of the catalog. Preloading registers a static
 * editation under the name "TypeCatalog".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class TypeCatalogDef : DefinitionAbstract
    {
        public TypeCatalogDef()
        {
            // This is the same type name that the container's catalog constructor asks for, so a
            // type catalog can be passed to that constructor.
            _baseType = ComposablePartCatalogDef.TypeName;

            var construct = new NativeInvokeInfo(_construct, RawName, "System.Type");
            construct.IsConstructor = true;
            construct.SetParametric();

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("TypeCatalog", construct)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(TypeCatalog); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            connector.AddStaticEditation("TypeCatalog", null);
            return true;
        }

        IInstance _construct(IExecInfo info)
        {
            // The children list is set before the loop, so a catalog built with no arguments still
            // holds an empty list.
            info.SetData(Constants.DataField_Children, new List<IInstance>());

            // Every argument must name a type and is made optional so each type can be removed
            // on its own.
            var args = info.CallInfo.Arguments;
            for (int i = 0; i < args.Length; i++)
            {
                // The argument's value is read as a type-name string, and any other value is
                // passed on as null.
                IType type = info.CallInfo.CallingMethodContext.FindType(args[i].Instance.Value as string);
                if (type == null)
                    throw new NotSupportedException("Not supported argument in TypeCatalog constructor");
                var remover = ObjectModelTools.ArgumentRemover(info, i);
                if (remover != null)
                    remover.IsOptional = true;

                // Types that are not components are ignored.
                if (type.ComponentInfo != null)
                    ObjectModelTools.AddChild(info.This, info.InstanceCreator.CreateInstance(type), remover);
            }
            return info.This;
        }
    }
}
