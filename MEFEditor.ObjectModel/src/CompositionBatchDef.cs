using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Batch that keeps the parts to add (its children) and the parts to remove in separate lists.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class CompositionBatchDef : DefinitionAbstract
    {
        const string PartsToRemoveProperty = "_PartsToRemove";

        public CompositionBatchDef()
        {
            var construct = new NativeInvokeInfo(_construct, RawName);
            construct.IsConstructor = true;
            var addPart = new NativeInvokeInfo(_addPart, "System.Void", "System.Object");
            var removePart = new NativeInvokeInfo(_removePart, "System.Void", "System.Object");

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("CompositionBatch", construct),
                new NativeMethodDefinition("AddPart", addPart),
                new NativeMethodDefinition("RemovePart", removePart)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(CompositionBatch); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            connector.AddStaticEditation("CompositionBatch", null);
            return true;
        }

        public static List<IInstance> GetPartsToRemove(IInstance batch)
        {
            return (List<IInstance>)batch.GetData(PartsToRemoveProperty);
        }

        IInstance _construct(IExecInfo info)
        {
            info.SetData(Constants.DataField_Children, new List<IInstance>());
            info.SetData(PartsToRemoveProperty, new List<IInstance>());
            return info.This;
        }

        /// <summary>
        /// The added part can be excluded by removing the AddPart call.
        /// </summary>
        IInstance _addPart(IExecInfo info)
        {
            ObjectModelTools.AddChild(info.This, info.CallInfo.Arguments[0].Instance, ObjectModelTools.CallRemover(info));
            return info.InstanceCreator.Void;
        }

        IInstance _removePart(IExecInfo info)
        {
            // Removal is only recorded; the part stays in the add list if it is there.
            GetPartsToRemove(info.This).Add(info.CallInfo.Arguments[0].Instance);
            return info.InstanceCreator.Void;
        }
    }
}
