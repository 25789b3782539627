/*
 * A composition point, with an explicit flag, an entry method and argument infos.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ICompositionPoint
	{

		bool IsExplicit { get; }

		IMethodInfo EntryMethod { get; }

		IArgumentInfo[] Arguments { get; }
	}
}
