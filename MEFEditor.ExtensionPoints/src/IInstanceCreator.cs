/*
 * Factory for instances: by type name with optional data, by IType, through a constructor call, or
 * shared for each type; it also loads assemblies and provides Null and Void.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInstanceCreator
	{
		IInstance CreateInstance(string typeName, object data);

		IInstance CreateInstance(string typeName);

		IInstance CreateInstance(IType type);

		IInstance ConstructInstance(IType type, IMethodInfo constructorInfo, ICallInfo callInfo);

		IInstance GetSharedInstance(IType type);

		IAssembly GetAssembly(string assemblyPath);

		IInstance Null { get; }

		IInstance Void { get; }
	}
}
