/*
 * Interpreted method: language, start position, context, scopes for each instance, open and close
 * indices, and stack depth.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IInterpretedMethod
	{

		ILanguageDefinition Language { get; }

		IInstanceScope[] GetScopes(IInstance instance);

		IPosition Start { get; }

		IContext Context { get; }

		int CloseIndex { get; }

		int OpenIndex { get; }

		int StackDepth { get; }
	}
}
