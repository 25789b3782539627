/*
 * Four argument kinds, passed to ILanguageDefinition.AddArgument together with the argument.
 */
namespace MEFEditor.ExtensionPoints
{
	public enum ArgumentKind { 

		alone,

		inside,

		left,

		right
	}
}
