/*
 * Turns invoke info into parsed invoke info, either for a whole method or inline, for the
 * languages it lists.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IParser
	{

		IInvokeInfo ParseMethod(IParsingServices services, IInvokeInfo invokeInfo);

		IInvokeInfo ParseInline(IParsingServices services, IInvokeInfo invokeInfo);

		string[] Languages { get; }
	
	}
}
