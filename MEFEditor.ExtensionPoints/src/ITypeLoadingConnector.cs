/*
 * Services passed to ITypeDefinition.PreloadRoutines: logging with an optional description, an
 * instance creator, the environment, the loaded type, and registration of static editations.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ITypeLoadingConnector
	{

		void Log(LogLevels level, string message, string description = null);

		IInstanceCreator InstanceCreator { get; }

		IEnvironmentInfo EnvironmentInfo { get; }

		IType LoadedType { get; }

		void AddStaticEditation(string entryDescription, ArgsCreator argsCreator);
	}
}
