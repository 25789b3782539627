/*
 * Recording interface reached through IExecInfo.Analyzing for the method being run: it exposes the
 * executed and interpreted methods and the current line, and records line and block spans, jumps,
 * named variable scopes, borders and affected instances.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IAnalyzing
	{

		IMethod ExecutedMethod { get; }

		IInterpretedMethod InterpretedMethod { get; }

		IInterpretedLine CurrentLine { get; }

		void SetLine(IPosition start, IPosition end);

		void SetJump();

		void PushBlock(IPosition start, IPosition end);

		void PopBlock();

		void BeginScope(IInstance instance, string variableName);

		void EndScope(string variableName);

		void AddBorder(object border);

		void AffectedInstance(IInstance instance, IRemoveProvider removeProvider);
	}
}
