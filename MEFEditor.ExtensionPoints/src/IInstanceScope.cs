/*
 * Named variable scope whose start and end lines are resolved against a transformation.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInstanceScope
	{
		string VariableName { get; }

		IInterpretedLine GetStart(IEditTransformation transformation);

		IInterpretedLine GetEnd(IEditTransformation transformation);
	}
}
