/*
 * Edit step that maps positions and interpreted lines and performs its change through Apply.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IEditTransformation
	{

		IPosition Map(IPosition position);

		IInterpretedLine Map(IInterpretedLine line);

		void Apply();
	}
}
