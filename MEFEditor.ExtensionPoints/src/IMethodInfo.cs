/*
 * Method signature data: access, signature string, parameters, return type, and virtual,
 * constructor and static flags.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IMethodInfo
	{

		Access Access { get; }

		string Signature { get; }

		IParametersInfo ParametersInfo { get; }

		string ReturnType { get; }

		bool IsVirtual { get; }

		bool IsConstructor { get; }

		bool IsStatic { get; }
	}
}
