/*
 * Runs one composition point of a component and tracks when its result becomes stale. Execute
 * resolves the entry method, turns the point's literal arguments into instances and runs the
 * method on a new instance of the type. It then registers the dependencies gathered during the run
 * with invalidate as their callback. When any of them fires, invalidate marks the stored execution
 * data and raises Change.
 */
using System;

using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.Globals.ObjectModel;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.TypeSystem;

using MEFEditor.ExtensionPoints;

using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals.ComponentModel
{
    class CompositionPointHandler : ICompositionPointHandler
    {
        #region ICompositionPointStart
        private Component _component;
        private ICompositionPoint _point;

        public event CompositionPointChange Change;

        private string _name;
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public CompositionPointHandler(Component component, ICompositionPoint compositionPoint)
        {
            _component = component;
            _point = compositionPoint;
            this.Name = getAbsoluteName(compositionPoint);
        }

        /// <summary>
        /// Returns an absolute name of the specified composition point.
        /// </summary>
        private string getAbsoluteName(ICompositionPoint point)
        {
            IMethodInfo method = point.EntryMethod;
            // PadLeft on an empty string yields one comma per parameter: a method with three
            // parameters gives ",,," and one with none gives an empty string.
            string paramsStr = "".PadLeft(method.ParametersInfo.Parameters.Length, ',');
            return string.Format("{0}.{1}.{2}({3})", this._component.Assembly.Name, this._component.Type.FullName,
                method.Signature, paramsStr);
        }

        ExecutionData _execData;
        public IExecutionData Execute()
        {
            InternalType type = _component.Type;
            IMethod entryMethod = type.GetMethod(_point.EntryMethod);
            if (entryMethod == null)
                throw new NullReferenceException("Component.Type returned null on compositionPoint.MethodInfo");
            // A fresh CrossCallData is used for each run; it supplies the instance creator and
            // collects the dependencies and execution data read after StartExecuting returns.
            CrossCallData ccData = new CrossCallData();
            var args = new CallInfo(createArguments(ccData));

            Instance instance = ccData.InstanceCreator.CreateInstance(type) as Instance;
            ObjectModelManager.StartExecuting(instance, entryMethod, args, ccData);
            // Registration happens after the run because the dependencies are only known once
            // execution has finished.
            DependencyManager.Add(this, this.invalidate, ccData.Dependencies);

            // Keeping the latest data lets invalidate mark the result of the most recent run.
            return _execData = ccData.ExecutionData;
        }

        /// <summary>
        /// Arguments of a composition point are literals: each becomes an instance of the runtime
        /// type of its value.
        /// </summary>
        private IInstance[] createArguments(CrossCallData ccData)
        {
            var args = new IInstance[_point.Arguments.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Each argument must be the concrete CompositionPointArgument; any other
                // implementation throws InvalidCastException.
                var value = ((CompositionPointArgument)_point.Arguments[i]).Value;
                // A null value maps to the creator's Null instance because it has no runtime type.
                // Otherwise the runtime type's full name is used, e.g. the int 5 is created as
                // "System.Int32".
                args[i] = value == null ? ccData.InstanceCreator.Null : ccData.InstanceCreator.CreateInstance(value.GetType().FullName, value);
            }
            return args;
        }

        /// <summary>
        /// This is only registered inside Execute, after which _execData is set. It flags that data
        /// as stale, then notifies listeners, once however many of its dependencies fire.
        /// </summary>
        private void invalidate()
        {
            // The guard means that later triggers for the same data return early, so Change is not
            // raised again.
            if (_execData.Invalidated)
                return;
            _execData.Invalidated = true;
            if (Change != null)
                Change();
        }
        #endregion //ICompositionPointStart
    }
}
