/*
 * Delegate that computes an instance directly from execution info.
 */
namespace MEFEditor.ExtensionPoints
{
	public delegate IInstance NativeInstructions(IExecInfo info);
}
