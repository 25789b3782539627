/*
 * Composition metadata of a component: self exports, exports, imports, composition points and the
 * importing constructor.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IComponentInfo
	{

		IExport[] SelfExports { get; }

		IExport[] Exports { get; }

		IImport[] Imports { get; }

		ICompositionPoint[] CompositionPoints { get; }

		IMethodInfo ImportingConstructor { get; }
	}
}
