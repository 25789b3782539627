/*
 * Environment data that exposes only a code base string.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IEnvironmentInfo
	{
		string CodeBase { get; }
	}
}
