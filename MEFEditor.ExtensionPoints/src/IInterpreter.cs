/*
 * Interprets invoke info either as a whole method or inline, returning an instance, and lists the
 * languages it supports.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInterpreter
	{

		IInstance InterpretMethod(IInvokeInfo invokeInfo, IExecInfo execInfo);

		IInstance InterpretInline(IInvokeInfo invokeInfo, IExecInfo execInfo);

		string[] Languages { get; }

	}
}
