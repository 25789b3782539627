using MEFEditor.Globals;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    [DefinitionName("System.ComponentModel.Composition.Hosting.CompositionBatch", false)]
    [DefinitionName("CompositionBatch", true)]
    [CreateInstance()]
    class CompositionBatchDef : ObjectDef
    {
        public override string Type
        {
            get { return "System.ComponentModel.Composition.Hosting.CompositionBatch"; }
        }
        public override IInstance Construct(IArguments args)
        {
            CompositionBatchContainer instance;
            switch (args.Count)
            {
                case 0:
                    instance = new CompositionBatchContainer(this);
                    break;
                default:
                    throw new NotImplementedException();
            }
            args.Call.AddComponentsContainer(instance);
            return instance;
        }

        /// <summary>
        /// Reads the first argument as a component; a value that is not a component gives false.
        /// </summary>
        private bool getComponent(IArguments args, out IComponent component)
        {
            component = null;
            IInstance instance;
            if (!args.TryGetInstance(0, out instance))
            {
                if (args.Count != 1) return false;
            }

            component = instance as IComponent;
            if (component != null) return true;
            return false;
        }

        /// <summary>
        /// Handles AddPart and RemovePart on a batch and passes every other method to the base
        /// handling.
        /// </summary>
        public override IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            CompositionBatchContainer container = thisObj as CompositionBatchContainer;
            if (container == null) throw new NotSupportedException("This instance is not supported");
            IInstance rInst = null;
            switch (methodName)
            {
                case nameof(CompositionBatchContainer.AddPart):
                    IComponent component;
                    if (!getComponent(args, out component)) return null;
                    container.AddPart(component);
                    // AddPart returns a void marker, while RemovePart falls through and returns
                    // null.
                    rInst = new VoidInst();
                    break;
                case nameof(CompositionBatchContainer.RemovePart):
                    if (!getComponent(args, out component)) return null;
                    container.RemovePart(component);
                    break;
                default:
                    return base.CallMethod(thisObj, methodName, args);
            }
            return rInst;
        }


    }

    /// <summary>
    /// Batch that keeps the parts to add and the parts to remove in separate sets.
    /// </summary>
    class CompositionBatchContainer : CommonInstanceContainer
    {

        public ICollection<IComponent> PartsToAdd
        {
            get { return _components.ToArray(); }
        }

        private HashSet<IComponent> _toRemove = new HashSet<IComponent>();

        public ICollection<IComponent> PartsToRemove
        {
            get { return _toRemove.ToArray(); }
        }

        public CompositionBatchContainer(IDefinition definition)
            :base(definition)
        {

        }

        /// <summary>
        /// Unlike AddComponent, no parent link is recorded, so added parts do not report this batch
        /// as a parent.
        /// </summary>
        public void AddPart(IComponent component)
        {
            _components.Add(component);
        }

        public void RemovePart(IComponent component)
        {
            // Removal is only recorded; the part stays in the add set if it is there.
            _toRemove.Add(component);
        }

        public override ComposableDescription[] Description
        {
            get { return new ComposableDescription[]
                {
                    new ComposableDescription("Type","CompositionBatch"),
                }; }
        }
    }
}
