/*
 * Execution services for each call, extending IParsingServices: declared variables, named data
 * slots, this, call info, environment, analysis, and registration of folder and other
 * dependencies.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IExecInfo : IParsingServices
	{
		void AddDeclaredVariable(string variable);

		object GetData(string name);

		void SetData(string name, object data);

		IInstance This { get; }

		ICallInfo CallInfo { get; }

		IEnvironmentInfo EnvironmentInfo { get; }

		IAnalyzing Analyzing { get; }

		void SetFolderDependency(string folderPath);

		void AddDependencies(params IDependency[] deps);

	}
}
