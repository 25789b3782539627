using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
	/// <summary>
	/// Immutable pair of an entry method and the arguments to call it with.
	/// </summary>
	internal class CompositionPoint : ICompositionPoint
	{
		public CompositionPoint(IMethodInfo entryMethod, IArgumentInfo[] arguments)
		{
			EntryMethod = entryMethod;
			Arguments = arguments;
		}

		public IArgumentInfo[] Arguments { get; private set; }

		public IMethodInfo EntryMethod { get; private set; }
	}
}
