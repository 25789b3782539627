/*
 * Offset into a language source; Shift returns a new position moved by a relative offset.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IPosition { 

		ILanguageDefinition Language { get; }

		IPosition Shift(int relativeOffset);

		object Source { get; }

		int Offset { get; }
	}
}
