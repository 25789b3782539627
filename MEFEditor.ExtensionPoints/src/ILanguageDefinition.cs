/*
 * Services for each language, keyed by Languages: navigation to positions, reading and writing
 * text spans, flushing, and building source fragments for types, calls, properties, arguments,
 * objects, declarations and literals, all returned as untyped objects.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ILanguageDefinition
	{
		string[] Languages { get; }

		bool CanNavigate(IPosition position);

		void Navigate(IPosition position);

		/// <summary>
		/// Write and Read address a span as a start position plus a length; Length measures an
		/// element before it is written.
		/// </summary>
		void Write(object data, IPosition position, int length);

		object Read(IPosition position, int length);

		int Length(object writeElement);

		bool Flush();

		object Line(object writeElement);

		object TypeOf(IType type, IContext context);

		object Call(object calledObject, string functionName, params object[] arguments);

		object Property(object calledObject, string propertyName);

		object AddArgument(object argument, ArgumentKind kind);

		object CreateObject(string varName, IType type, object[] arguments, IContext context);

		object Declaration(string variableName, IType variableType, IContext context);

		object StringLiteral(string stringValue);

		/// <summary>
		/// Creates the instance of a literal written as text; false when text is no literal.
		/// </summary>
		bool GetValue(string text, IParsingServices services, out IInstance instance);
	}
}
