/*
 * Holds the parameter list of a method.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IParametersInfo
	{
		IParameter[] Parameters {
			get;
		}
	}
}
