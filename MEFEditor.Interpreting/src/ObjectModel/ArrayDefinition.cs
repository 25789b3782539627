/*
 * Describes the interpreter's System.Array<T> type and exports it through MEF. An array instance
 * is loaded from any sequence of instances: the items are copied into a list kept under the
 * "_Items" data key, and an array copy is stored as "Value". Its only method, get_Item, reads the
 * integer argument and indexes that stored list, so an instance must be loaded before it is
 * indexed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class ArrayDefinition : DefinitionAbstract
    {
        #region constants
        /// <summary>
        /// Data key under which enumerableLoad stores the item list that _getItem later reads.
        /// </summary>
        const string ItemsProperty = "_Items";

        #endregion

        #region Construction
        
        public ArrayDefinition()
        {            
            _rawName = "System.Array<T>";

            // Indexer getter that returns T and takes one System.Int32 argument.
            var getItem = new NativeInvokeInfo(_getItem, "T", "System.Int32");

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("get_Item", getItem)
            };
        }

        #endregion

        #region IDefinition Members

        protected override Type WrappedType
        {
            get { return null; }
        }

        public override bool CanLoadFrom(object data)
        {
            return data is IEnumerable<IInstance>;
        }

        public IInstance _getItem(IExecInfo info)
        {
            var indexInstance = info.CallInfo.Arguments[0].Instance;
            // The argument's value is unboxed straight to int; for example, an index value of 2
            // returns the third loaded item.
            int index = (int)indexInstance.Value;

            return (info.GetData(ItemsProperty) as List<IInstance>)[index];
        }

        public void enumerableLoad(IExecInfo info, object data)
        {
            var instances = new List<IInstance>();

            var enumerable = data as IEnumerable<IInstance>;

            if (enumerable == null)
                throw new NotSupportedException();

            foreach (var instance in enumerable)
                instances.Add(instance);

            // Two copies are kept: the list is used for indexing, and the array is stored as the
            // instance's value.
            info.SetData(ItemsProperty, instances);

            info.SetData("Value", instances.ToArray());            
        }

        public override void DirectLoad(IExecInfo info, object data)
        {
            var instances = data as IEnumerable<IInstance>;

            // Checking here first means non-sequence data fails with an InterpretingException that
            // names the data's type.
            if (instances == null)
                throw new InterpretingException("Cant direct load from: " + data.GetType().FullName);

            enumerableLoad(info, instances);
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            return true;
        }
        #endregion
    }   
}
