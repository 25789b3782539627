/*
 * Four log levels, with values 0 to 3 in declared order, used by ILogEntry and
 * ITypeLoadingConnector.Log.
 */
namespace MEFEditor.ExtensionPoints
{
	public enum LogLevels {
		message,

		notification,

		warning,

		error,
	}
}
