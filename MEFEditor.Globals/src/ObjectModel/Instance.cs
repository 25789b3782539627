using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.Editations;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals.ObjectModel
{
	/// <summary>
	/// Instance created during one execution; its data slots hold what native methods store.
	/// </summary>
	internal class Instance : IInstance
	{
		private InternalType _type;
		private CrossCallData _ccData;
		private Dictionary<string, object> _data = new Dictionary<string, object>();

		public Instance(InternalType type, CrossCallData ccData, bool shared)
		{
			_type = type;
			_ccData = ccData;
			IsShared = shared;
			HintID(getIDPrefix(type.FullName));
			Editations = new InstanceEditations(this, ccData);
		}

		/// <summary>
		/// The shared instance stands for the type itself, e.g. for static calls.
		/// </summary>
		internal static Instance CreateSharedInstance(InternalType type, CrossCallData ccData)
		{
			return new Instance(type, ccData, true);
		}

		public bool IsStartingInstance { get; internal set; }

		public string ID { get; private set; }

		public void HintID(string id)
		{
			ID = _ccData.InstanceCreator.GetUnique(id);
		}

		public bool IsComponent
		{
			get { return _type.ComponentInfo != null; }
		}

		public IEditations Editations { get; private set; }

		public IType CreationType
		{
			get { return _type; }
		}

		public IType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// The instance itself when its type is the given one or derives from it, otherwise null.
		/// </summary>
		public IInstance Cast(IType type)
		{
			return _type.Is(type.FullName) ? this : null;
		}

		public IInstance CallMethod(IMethodInfo methodInfo, ICallInfo callInfo)
		{
			var method = _type.GetMethod(methodInfo);
			if (method == null)
				throw new NotSupportedException("Type " + _type.FullName + " has no implementation of " + methodInfo.Signature);
			var result = ObjectModelManager.CallMethod(this, method, callInfo, _ccData);
			if (methodInfo.IsConstructor)
				IsConstructed = true;
			return result;
		}

		public object Value
		{
			get { return GetData("Value"); }
		}

		public bool IsShared { get; private set; }

		public object GetData(string name)
		{
			object data;
			_data.TryGetValue(name, out data);
			return data;
		}

		internal void SetData(string name, object data)
		{
			_data[name] = data;
		}

		public bool IsDirty { get; private set; }

		public void SetDirty()
		{
			IsDirty = true;
		}

		public bool IsConstructed { get; private set; }

		public IInterpretingInfo InterpretingInfo
		{
			get { return _ccData.InterpretingInfo; }
		}

		/// <summary>
		/// Short type name with a lower first letter, e.g. "N.TypeCatalog" gives "typeCatalog".
		/// </summary>
		private static string getIDPrefix(string fullName)
		{
			var name = fullName.Split('<')[0];
			name = name.Substring(name.LastIndexOf('.') + 1);
			return char.ToLower(name[0]) + name.Substring(1);
		}
	}
}
