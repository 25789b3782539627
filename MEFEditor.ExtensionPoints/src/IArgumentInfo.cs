/*
 * Wraps one call argument and exposes only the instance it carries.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IArgumentInfo
	{

		IInstance Instance { get; }
	}
}
