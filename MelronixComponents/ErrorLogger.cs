using System;
using System.IO;

namespace MelronixComponents
{
    /// <summary>
    /// Writes exceptions to an error log file. It is called from catch blocks and as the last
    /// resort at start-up, so it never throws.
    /// </summary>
    public static class ErrorLogger
    {
        #region Log error
        /// <summary>
        /// <doc>Appends the time and the exception to the file at strLogPath, creating its folder
        /// when missing.</doc>
        /// </summary>
        public static void LogError(Exception ex, string strLogPath)
        {
            try
            {
                string strDirectory = Path.GetDirectoryName(strLogPath);
                if (!string.IsNullOrEmpty(strDirectory) && !Directory.Exists(strDirectory))
                {
                    Directory.CreateDirectory(strDirectory);
                }
                File.AppendAllText(strLogPath, DateTime.Now.ToString() + " : " + ex + Environment.NewLine);
            }
            catch (Exception)
            {
                // Nowhere left to report a failure to log.
            }
        }
        #endregion
    }
}
