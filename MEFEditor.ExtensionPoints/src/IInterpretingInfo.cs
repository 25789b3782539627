/*
 * Looks up the interpreted methods recorded for a given instance.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInterpretingInfo
	{

		IInterpretedMethod[] GetMethods(IInstance instance);
	}
}
