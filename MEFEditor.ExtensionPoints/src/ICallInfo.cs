/*
 * Description of a call: its arguments, its edit handles and the context of the calling method.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ICallInfo
	{

		IArgumentInfo[] Arguments { get; }

		ICallEditations CallEditations { get; }

		IContext CallingMethodContext { get; }
	}
}
