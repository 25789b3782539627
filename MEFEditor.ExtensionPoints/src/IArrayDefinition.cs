/*
 * Multidimensional array access: a length for each dimension, plus getting and setting items by a
 * coordinates array.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IArrayDefinition
	{
		int[] DimensionLengths { get; }

		IInstance GetItem(params int[] coordinates);

		void SetItem(IInstance item, params int[] coordinates);
	}
}
