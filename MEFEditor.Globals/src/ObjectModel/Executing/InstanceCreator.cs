/*
 * Creates and counts the instances of one run, up to a limit. Each new instance passes through
 * registerInstance, which hands components, and types with a no-object drawing definition, to
 * ExecutionData for exploring. It also updates the count and sets ReachedMemoryLimit, after which
 * the next creation throws. Shared instances are cached per type and are not counted here.
 * GetUnique hands out prefix-based identifiers that this creator never repeats.
 */
using System;
using System.Collections.Generic;
using MEFEditor.Globals.Drawing;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.Globals.TypeSystem;

namespace MEFEditor.Globals.ObjectModel.Executing
{
	internal class InstanceCreator : IInstanceCreator
	{
		private HashSet<string> _IDs = new HashSet<string>();
		protected ExecutionData _executionData;
		private CrossCallData _ccData;
		protected int _instances = 0;
		private int _instanceLimit;
		private IInstance _null, _void;
		private Dictionary<IType, Instance> _sharedInstances = new Dictionary<IType, Instance>();

		public int InstanceCount
		{
			get
			{
				return _instances;
			}
		}

		public InstanceCreator(int instanceLimit, CrossCallData ccData)
		{
			_ccData = ccData;
			_instanceLimit = instanceLimit;
			_executionData = _ccData.ExecutionData;
			if (_executionData == null)
				throw new NullReferenceException("ccData.ExecutionData cannot be null");
		}

		protected Instance createInstance(InternalType type)
		{
			// ReachedMemoryLimit is set once the instance limit is reached.
			if (ReachedMemoryLimit)
				throw new InstanceLimitReachedException();
			var instance = new Instance(type, _ccData, false);
			registerInstance(instance);
			return instance;
		}

		void registerInstance(Instance instance)
		{
			if (instance.IsComponent)
				_executionData.ExploreInstance(instance);
			else
			{
				if (DrawingDefinitionsProvider.GetNoObjectDefinition(instance.Type) != null)
					_executionData.ExploreInstance(instance);
			}
			// The limit is checked after counting. With a limit of 3, the third instance sets the
			// flag and a fourth request throws. With a limit of 0, one instance is still created.
			_executionData.InstanceCount = ++_instances;
			ReachedMemoryLimit = _instances >= _instanceLimit;
		}

		public IInstance GetSharedInstance(IType type)
		{
			var it = type as InternalType;
			if (it == null)
				throw new NotSupportedException("Given type is not supported internal type");
			Instance instance;
			if (_sharedInstances.TryGetValue(it, out instance))
				return instance;
			else
			{
				// Created once per type and reused for every later request with that type.
				instance = Instance.CreateSharedInstance(it, _ccData);
				return _sharedInstances[it] = instance;
			}
		}

		public bool ReachedMemoryLimit { get; private set; }

		public IInstance Null
		{
			// Made lazily through CreateInstance(string), so it counts toward the limit. If the
			// type name is not found, it stays null and the lookup repeats on each read.
			get { return _null ?? (_null = CreateInstance(Constants.Type_Null)); }
		}

		public IInstance Void
		{
			get { return _void ?? (_void = CreateInstance(Constants.Type_Void)); }
		}

		public IInstance CreateInstance(IType type)
		{
			var it = type as InternalType;
			if (it == null)
				throw new NotSupportedException("Given type is not supported InternalType");
			return createInstance(it);
		}

		public IInstance CreateInstance(string typeName)
		{
			InternalType it = findType(typeName);
			if (it == null)
				return null;
			return CreateInstance(it);
		}

		public IInstance CreateInstance(string typeName, object data)
		{
			InternalType it = findType(typeName);
			if (it == null)
				return null;
			var newInstance = createInstance(it);
			var execInfo = new ExecInfo(_ccData, newInstance, null);
			execInfo.SetContext(_ccData.Context);
			// The instance is created and counted before the load check, so a null result can
			// still use up one slot of the limit.
			if (!it.CanLoadFrom(data))
				return null;
			it.DirectLoad(execInfo, data);
			if (execInfo.IsException)
				return null;
			return newInstance;
		}

		public IInstance ConstructInstance(IType type, IMethodInfo constructorInfo, ICallInfo callInfo)
		{
			if (!constructorInfo.IsConstructor)
				throw new NotSupportedException("given methodInfo is not Constructor");
			InternalType it = type as InternalType;
			if (it == null)
				throw new NotSupportedException("given type is not supported InternalType");
			var newInstance = createInstance(it);
			newInstance.CallMethod(constructorInfo, callInfo);
			return newInstance;
		}

		public IAssembly GetAssembly(string assemblyPath)
		{
			return AssemblyLoader.LoadAssembly(assemblyPath, true, false);
		}

		InternalType findType(string typeName)
		{
			return _ccData.FindType(typeName);
		}

		internal string GetUnique(string prefix)
		{
			int i = 0;
			string result = prefix;
			// For example, with "a" and "a1" already taken, prefix "a" tries "a1" and then yields
			// "a2". The result is recorded, so the same call gives a new name next time.
			while (_IDs.Contains(result))
				result = prefix + ++i;
			_IDs.Add(result);
			return result;
		}
	}
}
