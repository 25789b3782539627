/*
 * Log record with a level, message, description and source position.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ILogEntry {

		LogLevels Level { get; }

		string Message { get; }

		string Description { get; }

		IPosition Position { get; }
	}
}
