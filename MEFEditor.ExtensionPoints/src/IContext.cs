namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Services available to the method currently being called.
	/// </summary>
	public interface IContext
	{

		IMethodInfo CalledMethodDeclaration { get; }

		IMethod CalledMethodImplementation { get; }

		IInvokeInfo InterpretedInstructions { get; }

		string[] DeclaredVariables { get; }

		/// <summary>
		/// Name of the type as written in the context's language.
		/// </summary>
		string GetFriendlyTypeName(IType type);

		ILanguageDefinition Language { get; }

		IType FindType(string typeName);

		IType ContextType { get; }

		/// <summary>
		/// Resolves a method on a type by signature, argument types and return type.
		/// </summary>
		IMethodInfo GetMethod(IType type, IMethodSearchingPattern pattern);

		/// <summary>
		/// Whether a value of the type can be used where the target type is expected.
		/// </summary>
		bool ImplicitConversion(IType type, string targetType);

	}
}
