namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.IsolatedStorage;

    /// <summary>
    /// Implements the logger functionality
    /// </summary>
    internal sealed class Log : ILog
    {
        /// <summary>
        /// Stores the log file path
        /// </summary>
        private string myLogFilePath;

        /// <summary>
        /// Creates the log file for recording the preconditon information
        /// </summary>
        public void CreateLogFile()
        {
            // The file name carries a second-resolution timestamp, e.g. 20240105093000, so each
            // run writes its own file; the path depends on the "tmp" environment variable.
            this.myLogFilePath = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("tmp"), string.Format(CultureInfo.InvariantCulture, "ixroza.via_View&GO_Precondition_{0}.txt", DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Logs the information
        /// </summary>
        /// <param name="message">the message to log</param>
        public void Info(string message)
        {
            // The file is opened in append mode and closed for every message, so entries survive
            // an abrupt end of the installer process.
            StreamWriter sw = new StreamWriter(this.myLogFilePath, true);
            string logMessage =
                DateTime.Now.ToShortDateString().ToString(CultureInfo.InvariantCulture) + " " +
                DateTime.Now.ToLongTimeString().ToString(CultureInfo.InvariantCulture) + " ==> ";

            sw.WriteLine(logMessage + message);
            sw.Flush();
            sw.Close();
        }
    }
}
