/*
 * Runs one composition point and holds the state of that run: the instances it creates, one shared
 * instance per type, unique ID strings and the gathered execution data. The constructor does the
 * whole run synchronously. It finds the entry method by ID on the starting type, creates an
 * instance of that type and calls the method with the point's arguments. During the run the
 * interpreter calls back here to create, construct or directly load instances and to report
 * parent-child relations, and each new instance is registered so that components and drawable
 * types get explored.
 */
using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.Interpreting;

namespace MEFEditor.Globals.ObjectModel
{
    internal class CompositionPointInfo : ICompositionPointInfo
    {
        InternalType _startingType;

        /// <summary>
        /// One shared instance per type for this run, created on the first request for that type.
        /// </summary>
        Dictionary<IType, Instance> _sharedInstances = new Dictionary<IType, Instance>();

        /// <summary>
        /// Counts every instance created through createInstance.
        /// </summary>
        int _instances;

        /// <summary>
        /// Strings already handed out by GetUnique, so that each one is returned only once per run.
        /// </summary>
        HashSet<string> _IDs = new HashSet<string>();

        ExecutionData _executionData;

        InterpretingInfo _interpretingInfo;

        /// <summary>
        /// Initializes new instance of CompositionPointInfo object which stores data about interpreting
        /// </summary>
        /// <param name="type">started type</param>
        /// <param name="compositionPoint">from which composition point was interpersing began</param>
        public CompositionPointInfo(InternalType type, ICompositionPoint compositionPoint)
        {
            // IsRunning stays true while the entry method executes, so code called during the run
            // can tell that interpretation is still in progress.
            IsRunning = true;

            EnvironmentInfo = new EnvironmentInfo();
            _interpretingInfo = new InterpretingInfo();

            IMethod method = type.GetMethod(compositionPoint.MethodID);

            if (method == null)
            {
                throw new NullReferenceException("Type returned null on compositionPoint.MethodInfo");
            }

            // The execution data and the starting type must exist before the first instance is
            // created. registerInstance explores instances into the execution data, and lookups of
            // types by name go through the starting type's assembly.
            _executionData = new ExecutionData(this);
            _startingType = type;

            Instance instance = createInstance(_startingType);

            CallInfo callInfo = new CallInfo(compositionPoint.Arguments);

            instance.CallMethod(method.MethodInfo, callInfo);

            IsRunning = false;
        }

        internal void InstanceAppeared(IInstance instance, IInterpretedMethod method)
        {
            _interpretingInfo.InstanceAppeared(instance, method);
        }

        /// <summary>
        /// Creates instance for given type
        /// </summary>
        /// <param name="type">type for that was instance created</param>
        /// <returns>created instance</returns>
        Instance createInstance(InternalType type)
        {
            if (ReachedMemoryLimit)
            {
                throw new NotSupportedException("Cannot create instance, because memory limit was reached");
            }
            Instance instance = new Instance(type, this,false);
            registerInstance(instance);
            return instance;
        }

        /// <summary>
        /// Components are explored, and so are other types for which GetNoObjectDefinition returns
        /// a definition. The counter grows for every instance either way.
        /// </summary>
        void registerInstance(Instance instance)
        {
            if (instance.IsComponent)
            {
                _executionData.ExploreInstance(instance);
            }
            else if (Drawing.DrawingDefinitionsProvider.GetNoObjectDefinition(instance.Type)!=null)
            {
                _executionData.ExploreInstance(instance);
            }
            _instances++;
        }

        #region ICompositionPointInfo Members

        /// <summary>
        /// Returns shared instance for given type
        /// </summary>
        /// <param name="type">conditional type</param>
        /// <returns>instance object</returns>
        public IInstance GetSharedInstance(IType type)
        {
            // Repeated calls with the same type return the same instance, and only InternalType is
            // accepted.
            InternalType internalType = type as InternalType;
            if (internalType == null)
            {
                throw new NotSupportedException("Given type is not supported internal type");
            }
            Instance instance;

            if (_sharedInstances.TryGetValue(internalType, out instance))
            {
                return instance;
            }
            instance = Instance.CreateSharedInstance(internalType, this);
            return _sharedInstances[internalType] = instance;
        }

        /// <summary>
        /// Creates instance for given type
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>new instance</returns>
        public IInstance CreateInstance(IType type)
        {
            InternalType internalType = type as InternalType;
            if (internalType == null)
            {
                throw new NotSupportedException("Given type is not supported InternalType");
            }
            return createInstance(internalType);
        }

        /// <summary>
        /// Returns null when the name is not found in the starting type's assembly. It also returns
        /// null once any exception has been reported, during this load or earlier in the run,
        /// because IsException is only ever set and never cleared.
        /// </summary>
        public IInstance CreateInstance(string typeName, object data)
        {
            InternalType type = findType(typeName);
            if (type == null)
            {
                return null;
            }
            Instance instance = createInstance(type);
            DirectLoadExecInfo execInfo = new DirectLoadExecInfo(this, instance);

            type.DirectLoad(execInfo, data);
            if (IsException)
            {
                return null;
            }
            return instance;
        }

        public IInstance ConstructInstance(IType type, IMethodInfo constructorInfo, ICallInfo callInfo)
        {
            // Once an exception has been reported, returns null without creating anything.
            // Otherwise the instance is created and registered before the constructor is called on
            // it.
            if (IsException)
            {
                return null;
            }
            if (!constructorInfo.IsConstructor)
            {
                throw new NotSupportedException("given methodInfo is not Constructor");
            }
            InternalType internalType = type as InternalType;
            if (internalType == null)
            {
                throw new NotSupportedException("given type is not supported InternalType");
            }

            Instance instance = createInstance(internalType);

            instance.CallMethod(constructorInfo, callInfo);

            return instance;
        }

        /// <summary>
        /// Called when exception was thrown
        /// </summary>
        /// <param name="exceptionMessage"></param>
        public void ThrowException(string exceptionMessage)
        {
            // Sets the flag that CreateInstance and ConstructInstance check. Nothing in this class
            // clears it again for this run.
            IsException = true;
        }
        /// <summary>
        /// Finds internal type by given full name
        /// </summary>
        /// <param name="fullName">type full name</param>
        /// <returns>internal type or null if any was found</returns>
        private InternalType findType(string fullName)
        {
            return _startingType.InternalAssembly.FindTypeInternal(fullName);
        }

        /// <summary>
        /// Identify assembly by given name
        /// </summary>
        /// <param name="assemblyPath">assembly path</param>
        /// <returns>identified assembly object</returns>
        public IAssembly GetAssembly(string assemblyPath)
        {
            return TypeSystem.AssemblyLoader.LoadAssembly(assemblyPath);
        }

        public bool IsException
        {
            get;
            private set;
        }

        public bool ReachedMemoryLimit
        {
            get
            {
                return false;
            }
        }

        internal IExecutionData ExecutionData
        {
            get
            {
                return _executionData;
            }
        }


        public IEnvironmentInfo EnvironmentInfo
        {
            get;
            private set;
        }

        public IInterpretingInfo InterpretingInfo
        {
            get
            {
                return _interpretingInfo;
            }
        }

        #endregion

        /// <summary>
        /// Parent-child links are kept in the execution data; UnSetRelation removes them there.
        /// </summary>
        internal void SetRelation(IInstance parent,IInstance child)
        {
            _executionData.AddChild(parent, child);
        }

        internal void UnSetRelation(IInstance parent, IInstance child)
        {
            _executionData.RemoveChild(parent, child);
        }

        /// <summary>
        /// Returns the prefix itself when it is unused; otherwise it appends the first counter,
        /// starting at 1, that gives a new string. For example, with the prefix "item", successive
        /// calls return "item", "item1" and "item2". Each result is reserved, so it is not returned
        /// again in this run.
        /// </summary>
        internal string GetUnique(string prefix)
        {
            int c = 0;
            string result = prefix;
            while (_IDs.Contains(result))
            {
                result = prefix + (++c).ToString();
            }
            _IDs.Add(result);
            return result;
        }

        /// <summary>
        /// Stored in the execution data, so reading it returns whatever was last set there.
        /// </summary>
        public IInterpretedMethod EntryMethod
        {
            get
            {
                return _executionData.EntryMethod;
            }

            internal set
            {
                _executionData.EntryMethod = value;
            }
        }

        #region ICompositionPointInfo Members

        public bool IsRunning
        {
            get;
            private set;
        }

        #endregion
    }
}
