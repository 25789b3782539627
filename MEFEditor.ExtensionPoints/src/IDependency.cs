/*
 * Dependency handle that exposes a single validity flag.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IDependency {

		bool IsValid { get; }
	}
}
