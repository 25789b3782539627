using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// The alias "CompositionContainer" is the name used for creation edits.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class CompositionContainerDef : DefinitionAbstract
    {
        public CompositionContainerDef()
        {
            var construct = new NativeInvokeInfo(_construct, RawName);
            construct.IsConstructor = true;
            var constructFromCatalog = new NativeInvokeInfo(_construct, RawName, ComposablePartCatalogDef.TypeName);
            constructFromCatalog.IsConstructor = true;
            var composeParts = new NativeInvokeInfo(_composeParts, "System.Void", "System.Object");
            composeParts.SetParametric();
            var compose = new NativeInvokeInfo(_compose, "System.Void", typeof(CompositionBatch).FullName);

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("CompositionContainer", construct),
                new NativeMethodDefinition("CompositionContainer", constructFromCatalog),
                new NativeMethodDefinition("ComposeParts", composeParts),
                new NativeMethodDefinition("Compose", compose)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(CompositionContainer); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            connector.AddStaticEditation("CompositionContainer", null);
            return true;
        }

        /// <summary>
        /// Zero or one constructor argument, the single argument being a catalog.
        /// </summary>
        IInstance _construct(IExecInfo info)
        {
            info.SetData(Constants.DataField_Children, new List<IInstance>());
            if (info.CallInfo.Arguments.Length == 1)
                ObjectModelTools.AddChild(info.This, info.CallInfo.Arguments[0].Instance, ObjectModelTools.ArgumentRemover(info, 0));

            /// přidávání editací: si nevytvářím novou instanci a dávám ji editation\
            /// právě proto, že editace může být provedena jen jednou, zatímco nová instance by se musela vytvářet
            /// za každé kompozice
            // Accepts only values that are components, written as ComposeParts.
            info.This.Editations.AddInstanceAccepter(typeof(object).FullName, new ComponentAccepter(info.This));

            satisfyImports(info);
            return info.This;
        }

        /// <summary>
        /// Each part is composed and can be excluded by removing its argument; the call goes with
        /// its only part.
        /// </summary>
        IInstance _composeParts(IExecInfo info)
        {
            var arguments = info.CallInfo.Arguments;
            for (int i = 0; i < arguments.Length; i++)
            {
                var remover = ObjectModelTools.ArgumentRemover(info, i);
                if (remover != null && arguments.Length > 1)
                    remover.IsOptional = true;
                ObjectModelTools.AddChild(info.This, arguments[i].Instance, remover);
            }

            satisfyImports(info);
            return info.InstanceCreator.Void;
        }

        /// <summary>
        /// Parts to remove are dropped, from the container and from the batches it holds, before the
        /// batch itself is added.
        /// </summary>
        IInstance _compose(IExecInfo info)
        {
            var batch = info.CallInfo.Arguments[0].Instance;
            foreach (var part in CompositionBatchDef.GetPartsToRemove(batch))
            {
                ObjectModelTools.RemoveChild(info.This, part);
                foreach (var composed in ObjectModelTools.GetChildren(info.This))
                    if (CompositionBatchDef.GetPartsToRemove(composed) != null)
                        ObjectModelTools.RemoveChild(composed, part);
            }
            ObjectModelTools.AddChild(info.This, batch, ObjectModelTools.ArgumentRemover(info, 0));

            satisfyImports(info);
            return info.InstanceCreator.Void;
        }

        /// <summary>
        /// Matches every import of the container's parts against every export of them, by contract,
        /// and keeps the joins and the imports that get no export (unless they allow a default or
        /// many) or several exports (unless they allow many). Runs again after each call, so the
        /// data tells the state after the last one.
        /// </summary>
        private void satisfyImports(IExecInfo info)
        {
            var parts = ObjectModelTools.GetParts(info.This);
            var exports = new List<Tuple<IInstance, IExport>>();
            foreach (var part in parts)
                foreach (var export in part.Type.ComponentInfo.SelfExports.Concat(part.Type.ComponentInfo.Exports))
                    exports.Add(Tuple.Create(part, export));

            var joins = new List<Tuple<IInstance, IExport, IInstance, IImport>>();
            var unsatisfied = new List<Tuple<IInstance, IImport>>();
            var ambiguous = new List<Tuple<IInstance, IImport>>();
            foreach (var part in parts)
            {
                foreach (var import in part.Type.ComponentInfo.Imports)
                {
                    var matching = exports.Where(e => e.Item2.Contract == import.Contract).ToArray();
                    foreach (var export in matching)
                        joins.Add(Tuple.Create(export.Item1, export.Item2, part, import));

                    if (matching.Length == 0 && !import.AllowDefault && !import.AllowMany)
                        unsatisfied.Add(Tuple.Create(part, import));
                    if (matching.Length > 1 && !import.AllowMany)
                        ambiguous.Add(Tuple.Create(part, import));
                }
            }

            info.SetData(Constants.DataField_Joins, joins.ToArray());
            info.SetData(Constants.DataField_UnsatisfiedImports, unsatisfied.ToArray());
            info.SetData(Constants.DataField_AmbiguousImports, ambiguous.ToArray());
        }

        /// <summary>
        /// Writes container.ComposeParts(part) for components and refuses anything else.
        /// </summary>
        class ComponentAccepter : IInstanceAccepter
        {
            readonly InstanceAccepter _accepter;

            public ComponentAccepter(IInstance container)
            {
                _accepter = new InstanceAccepter(container, "ComposeParts");
            }

            public IEditTransformation Accept(IInstance instance, IEditTransformation origTransformation)
            {
                return instance.IsComponent ? _accepter.Accept(instance, origTransformation) : null;
            }
        }
    }
}
