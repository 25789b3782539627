using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing {
    /// <summary>
    /// Entry the workspace writes to the log or shows as an error.
    /// </summary>
    internal class LogEntry : ILogEntry {
        public LogEntry(LogLevels level, string message, string description, IPosition position) {
            Level = level;
            Message = message;
            Description = description;
            Position = position;
        }

        public LogLevels Level { get; private set; }

        public string Message { get; private set; }

        public string Description { get; private set; }

        public IPosition Position { get; private set; }
    }
}
