/*
 * Interpreted line within a method: its bounds and neighbours are resolved against a
 * transformation, while its borders, index and outer block are read directly.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInterpretedLine
	{

		IInterpretedMethod ContainingMethod { get; }

		IPosition GetStart(IEditTransformation transformation);

		IPosition GetEnd(IEditTransformation transformation);

		IInterpretedLine GetPrevious(IEditTransformation transformation);

		IInterpretedLine GetNext(IEditTransformation transformation);

		object[] Borders { get; }

		int Index { get; }

		IInterpretedLine OuterBlock { get; }
	}
}
