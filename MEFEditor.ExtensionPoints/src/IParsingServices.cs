/*
 * Services for parsing: a context, an instance creator, and dependency lookup by kind and target.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IParsingServices
	{
		IContext Context { get; }

		IInstanceCreator InstanceCreator { get; }

		IDependency GetDependency(DependencyType type, object dependencyTarget);
	}
}
