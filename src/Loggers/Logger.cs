using System;
using System.IO;
using System.Windows.Threading;

namespace ScanUtilityLauncher.Loggers
{
    /// <summary>
    /// Appends one dated line a record, with its level and the exception, to the program's log file.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Log file in the user's temporary folder.
        /// </summary>
        private static readonly string LogFilePath = Path.Combine(Path.GetTempPath(), "ScanUtilityLauncher.log");

        /// <summary>
        /// Writes an error record.
        /// </summary>
        /// <param name="exception">The exception that was caught</param>
        public static void WriteError(Exception exception)
        {
            write("ERROR", exception);
        }

        /// <summary>
        /// Writes a critical record for an exception that no handler caught.
        /// </summary>
        /// <param name="e">The dispatcher's unhandled-exception arguments</param>
        public static void WriteCritical(DispatcherUnhandledExceptionEventArgs e)
        {
            write("CRITICAL", e.Exception);
        }

        /// <summary>
        /// Appends the record; a log that can't be written is not an error of the program.
        /// </summary>
        private static void write(string level, Exception exception)
        {
            try
            {
                File.AppendAllText(LogFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, level, exception, Environment.NewLine));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
