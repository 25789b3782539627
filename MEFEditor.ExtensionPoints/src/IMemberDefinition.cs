/*
 * Member description: name, type name, shared flag, exports and imports.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IMemberDefinition
	{
		bool IsShared { get; }

		string Name { get; }

		string Type { get; }

		IExpDefinition[] Exports { get; }

		IImpDefinition[] Imports { get; }
	}
}
