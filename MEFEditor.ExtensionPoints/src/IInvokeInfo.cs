/*
 * Invocation payload: a language tag, untyped instructions, dependencies and a dirty flag.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInvokeInfo
	{
		bool IsDirty { get; }
	
		string Language { get; }
	
		object Instructions { get; }
	
		IDependency[] Dependencies { get; }
	}
}
