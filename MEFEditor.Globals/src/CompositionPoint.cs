using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
	/// <summary>
	/// Immutable pair of an entry method and the arguments to call it with.
	/// </summary>
	internal class CompositionPoint : ICompositionPoint
	{
		/// <summary>
		/// Implicit points are the parameterless constructors of components; every other point was
		/// marked with CompositionPointAttribute.
		/// </summary>
		public CompositionPoint(IMethodInfo entryMethod, IArgumentInfo[] arguments)
		{
			EntryMethod = entryMethod;
			Arguments = arguments;
			IsExplicit = !(entryMethod.IsConstructor && arguments.Length == 0);
		}

		public bool IsExplicit { get; private set; }

		public IArgumentInfo[] Arguments { get; private set; }

		public IMethodInfo EntryMethod { get; private set; }
	}

	/// <summary>
	/// Argument given in CompositionPointAttribute. Value holds the literal; the instance for it is
	/// created when the point is executed, so Instance is null here.
	/// </summary>
	internal class CompositionPointArgument : IArgumentInfo
	{
		public CompositionPointArgument(string text)
		{
			Value = ComponentTools.ParseLiteral(text);
		}

		public object Value { get; private set; }

		public IInstance Instance { get { return null; } }
	}
}
