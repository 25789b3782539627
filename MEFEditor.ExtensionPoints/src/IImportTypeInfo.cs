/*
 * Parts of an import type: item type, lazy flag, metadata type and the full import type.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IImportTypeInfo
	{

		bool IsItemLazy { get; }

		IType ItemType { get; }

		IType MetaDataType { get; }

		IType ImportType { get; }
	}
}
