/*
 * Delegate that builds an argument array for a created type in a given language; it is passed to
 * ITypeLoadingConnector.AddStaticEditation.
 */
namespace MEFEditor.ExtensionPoints
{
	public delegate object[] ArgsCreator(IType createdObjectType, ILanguageDefinition language);
}
