/*
 * One export: its metadata, contract string, getter method and exported type.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IExport
	{

		IMetaExport Meta { get; }
	
		string Contract { get; }

		IMethodInfo Getter { get; }

		IType ExportType { get; }
	}
}
