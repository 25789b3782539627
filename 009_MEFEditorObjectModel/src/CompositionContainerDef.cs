using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// The alias "CompositionContainer" is the name used for creation edits.
    /// </summary>
    [DefinitionName("CompositionContainer", true)]
    [DefinitionName("System.ComponentModel.Composition.Hosting.CompositionContainer", false)]
    [CreateInstance]
    class CompositionContainerDef : ObjectDef
    {
        public override IInstance Construct(IArguments args)
        {
            CompositionContainerContainer result = null;

            // Only zero or one constructor argument is supported, and the single argument must be
            // a components container.
            switch (args.Count)
            {
                case 0:
                    result = new CompositionContainerContainer(this);
                    break;
                case 1:
                    IInstance container;
                    args.TryGetInstance(0, out container);

                    result = new CompositionContainerContainer(this);

                    IComponentsContainer ccontainer = container as IComponentsContainer;
                    if (ccontainer == null)
                        throw new NotSupportedException("Tato instance neni podporovana");

                    result.AddContainer(ccontainer);
                    break;
                default:
                    throw new NotImplementedException();
            }

            args.Call.AddComponentsContainer(result);

            /// přidávání editací: si nevytvářím novou instanci a dávám ji editation\
            /// právě proto, že editace může být provedena jen jednou, zatímco nová instance by se musela vytvářet
            /// za každé kompozice
            AcceptEditation e = new AcceptEditation(args.Call, result, ".ComposeParts", (object inst) =>
                {
                    // Accepts only values that are both instances and components.
                    return inst is IInstance && inst is IComponent;
                });
            result.AddEditation("Accept", e);

            return result;
        }

        public override IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            CompositionContainerContainer container = thisObj as CompositionContainerContainer;
            if (container == null)
                throw new NotSupportedException("Cannot perform Call on given instance");

            IInstance compose = null;

            switch (methodName)
            {
                case "ComposeParts":
                    // ComposeParts takes exactly one component. The component is composed and then
                    // gets an Exclude editation tied to its last removing reference.
                    if (args.Count > 1 || args.Count < 1)
                        throw new NotImplementedException();

                    IInstance arg1;
                    if (!args.TryGetInstance(0, out arg1) || !(arg1 is IComponent))
                        throw new NotSupportedException();

                    container.ComposeParts(arg1 as IComponent);
                    (arg1 as IEditable).AddEditation("Exclude",
                        new ExcludeEditation((arg1 as IEditable).LastRemovingReference, args.Call, inst => true));

                    compose = new VoidInst();
                    break;
                case "Compose":
                    // Compose takes exactly one batch.
                    if(args.Count != 1)
                        throw new NotImplementedException();

                    IInstance arg2;
                    if (!args.TryGetInstance(0, out arg2) || !(arg2 is CompositionBatchContainer))
                        throw new NotSupportedException();

                    container.Compose(arg2 as CompositionBatchContainer);
                    compose = new VoidInst();
                    break;
                default:
                    return base.CallMethod(thisObj, methodName, args);
            }

            return compose;
        }

        public override string Type
        {
            get { return typeof(CompositionContainer).ToString(); }
        }
    }

    /// <summary>
    /// Tracks every import and export seen in registered containers and records a join for each
    /// matching pair.
    /// </summary>
    internal class CompositionContainerContainer : CommonInstanceContainer
    {
        private List<ImportDefinition> _imports = new List<ImportDefinition>();
        private List<ExportDefinition> _exports = new List<ExportDefinition>();

        public CompositionContainerContainer(IDefinition definition)
            : base(definition)
        { }

        public void ComposeParts(IComponent component)
        {
            // Matches only this component's imports, against the exports already registered plus
            // its own. Its exports are not stored in _exports.
            AddComponent(component);

            List<ImportDefinition> imports = new List<ImportDefinition>(component.Imports);
            List<ExportDefinition> exports = new List<ExportDefinition>(_exports);
            exports.AddRange(component.Exports);
            if (component.SelfExport != null)
                exports.Add(component.SelfExport);

            satifsyImports(imports, exports);
        }

        public void Compose(CompositionBatchContainer batch)
        {
            // Parts to remove are dropped before the batch itself is added.
            foreach (IComponent part in batch.PartsToRemove)
            {
                _components.Remove(part);
            }

            AddContainer(batch);
        }

        private void satifsyImports(IEnumerable<ImportDefinition> imports, IEnumerable<ExportDefinition> exports)
        {
            foreach (ImportDefinition import in imports)
            {
                // Compiled once per import and tested against every export. Each match adds a
                // join, with no check for duplicates.
                var constraint = import.Constraint.Compile();

                foreach (ExportDefinition export in exports)
                {
                    if (constraint(export))
                        _joins.Add(new ComposableJoin(import, export));
                }
            }
        }

        public override void AddContainer(IComponentsContainer container)
        {
            base.AddContainer(container);
            registerContainer(container);
            // All imports are matched again on each call, so pairs joined earlier are added again.
            satifsyImports(_imports, _exports);
        }

        private void registerContainer(IComponentsContainer container)
        {
            // Subcontainers are walked recursively before the container's own components.
            foreach (IComponentsContainer subcontainer in container.Containers)
                registerContainer(subcontainer);

            foreach (IComponent component in container.Components)
                registerComponent(component);
        }

        private void registerComponent(IComponent component)
        {
            if (component.Imports != null)
                _imports.AddRange(component.Imports);

            if (component.Exports != null)
                _exports.AddRange(component.Exports);

            if (component.SelfExport != null)
                _exports.Add(component.SelfExport);
        }

        public override ComposableDescription[] Description
        {
            get { return new ComposableDescription[] { new ComposableDescription("Type", "CompositionContainer") }; }
        }
    }
}
