/*
 * Single initializer hook that receives execution info and returns a bool.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInitilizerProvider
	{
		bool Initialize(IExecInfo info);

	}
}
