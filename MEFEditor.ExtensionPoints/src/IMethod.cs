/*
 * Method handle: containing type, parameters, method info, invoke info and available namespaces.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IMethod
	{

		IType ContainingType { get; }

		IParametersInfo ParametersInfo { get; }

		IMethodInfo MethodInfo { get; }

		IInvokeInfo InvokeInfo { get; }

		string[] AvailableNamespaces { get; }
	}
}
