/*
 * Log entry for an error, with message, description and position set once at construction.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.ObjectModel.Executing
{
	/// <summary>
	/// Error that ended an execution.
	/// </summary>
	internal class ErrorEntry : ILogEntry
	{
		public ErrorEntry(string message, string description, IPosition position)
		{
			Message = message;
			Description = description;
			Position = position;
		}

		/// <summary>
		/// The level is not a constructor argument, so every ErrorEntry reports an error.
		/// </summary>
		public LogLevels Level
		{
			get { return LogLevels.error; }
		}

		public string Message { get; private set; }

		public string Description { get; private set; }

		public IPosition Position { get; private set; }
	}
}
