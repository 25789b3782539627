/*
 * Writes data in its language and returns a transformation derived from the given one.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IWriter
	{

		ILanguageDefinition Language { get; }

		IEditTransformation Write(object data, IEditTransformation origTransformation);
	}
}
