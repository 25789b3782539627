/*
 * Accepts an instance by turning the given transformation into a new one.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInstanceAccepter
	{
		IEditTransformation Accept(IInstance instance, IEditTransformation origTransformation);
	}
}
