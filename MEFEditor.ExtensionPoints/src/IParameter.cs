/*
 * Parameter description: name, type name, instructions for the default value, and out, ref and
 * params flags.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IParameter
	{

		string Name { get; }

		string Type { get; }

		IInvokeInfo DefaultValueInstructions { get; }

		bool IsOutput { get; }

		bool IsRef { get; }

		bool IsParam { get; }
	}
}
