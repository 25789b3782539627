/*
 * Handle to a runtime instance: ID with hints, starting and component flags, editations, creation
 * type and current type, casting, method calls, value, shared state, named data, dirty and
 * constructed state, and interpreting info.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInstance
	{

		bool IsStartingInstance { get; }

		string ID { get; }

		void HintID(string id);

		bool IsComponent { get; }
    
		IEditations Editations { get; }

		IType CreationType { get; }

		IType Type { get; }

		IInstance Cast(IType type);

		IInstance CallMethod(IMethodInfo methodInfo, ICallInfo callInfo);

		object Value { get; }

		bool IsShared { get; }

		object GetData(string name);

		bool IsDirty { get; }
    
		/// <summary>
		/// The interface gives no member that clears the flag SetDirty sets.
		/// </summary>
		void SetDirty();

		bool IsConstructed { get; }

		IInterpretingInfo InterpretingInfo { get; }
		
	}
}
