/*
 * Static logger: Write drops entries below the level chosen with SetOutputLevel, formats the rest
 * and raises OnLog, while Message, Warning and Error fix the level.
 */
using MEFEditor.ExtensionPoints;
namespace MEFEditor.Globals
{
	/// <summary>
	/// Handler of OnLog.
	/// </summary>
	public delegate void LogEntry(string message, LogLevels level);

	public static class Log
	{
		static LogLevels _minLevel = LogLevels.message;

		/// <summary>
		/// The empty default handler lets Write raise the event with no subscribers.
		/// </summary>
		public static event LogEntry OnLog = delegate{}; 

		public static void SetOutputLevel(LogLevels level)
		{
			_minLevel = level;
		}

		public static void Message(string message, params string[] args)
		{
			Write(LogLevels.message, message, args);
		}

		public static void Write(LogLevels level, string message, params string[] args)
		{
			// Relies on LogLevels ordering, e.g. with the minimum at warning, a message entry is
			// dropped.
			if (level < _minLevel)
				return;
			OnLog(string.Format(message, args), level);
		}

		public static void Warning(string message, params string[] args)
		{
			Write(LogLevels.warning, message, args);
		}

		public static void Error(string message, params string[] args)
		{
			Write(LogLevels.error, message, args);
		}


	}
}
