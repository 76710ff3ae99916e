using System;
using NLog;

namespace ExceptionHandler
{
    /// <summary>
    /// The shared exception event: code that catches an exception and does not show it itself
    /// reports it here. Each report is written to the program's log at its level and then raised
    /// as <see cref="ExceptionCatched"/> for whoever shows such reports.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// The logger that <c>Cal2Logger</c> writes to, so the reports land in the same log file.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetLogger("Cal2");

        /// <summary>
        /// Raised for each reported exception.
        /// </summary>
        public static event EventHandler<ExceptionCatchedEventArgs> ExceptionCatched;

        /// <summary>
        /// Logs the messages at the given level and raises <see cref="ExceptionCatched"/>.
        /// </summary>
        public static void RaiseExceptionCatchedEvent(string messages, LogLevel level)
        {
            _Logger.Log(level, messages);
            EventHandler<ExceptionCatchedEventArgs> handler = ExceptionCatched;
            if (handler != null)
            {
                handler(null, new ExceptionCatchedEventArgs(messages, level));
            }
        }
    }

    /// <summary>
    /// One reported exception: its messages and its level.
    /// </summary>
    public class ExceptionCatchedEventArgs : EventArgs
    {
        public ExceptionCatchedEventArgs(string messages, LogLevel level)
        {
            Messages = messages;
            Level = level;
        }

        /// <summary>
        /// The messages of the exception and its inner exceptions.
        /// </summary>
        public string Messages { get; private set; }

        public LogLevel Level { get; private set; }
    }
}
