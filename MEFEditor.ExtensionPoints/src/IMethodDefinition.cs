namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Declared shape of a method, with names of types as strings.
	/// </summary>
	public interface IMethodDefinition
	{
		Access Access { get; }

		string RawName { get; }

		string ReturnType { get; }

		bool IsStatic { get; }

		bool IsVirtual { get; }

		bool IsOverride { get; }

		bool IsConstructor { get; }

		IParameter[] Parameters { get; }

		/// <summary>
		/// Instructions interpreted when the method is called.
		/// </summary>
		IInvokeInfo InvokeInfo { get; }

		/// <summary>
		/// Arguments when the method is a composition point, otherwise null.
		/// </summary>
		IArgumentInfo[] CompositionPointArguments { get; }

		string[] AvailableNamespaces { get; }
	}
}
