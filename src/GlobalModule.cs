using System;
using System.Configuration;
using System.IO;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// The program's configuration, read from the appSettings of App.config under the field names.
    /// Folders that later code extends by concatenation end with a separator. The logo and
    /// template folders may be given relative to the program folder. Nothing here throws.
    /// </summary>
    public class GlobalModule
    {
        #region Variable/Property Specification
        public string strConnectionString;
        public string strCheckDBFile;
        public string strLoggerPath;
        public string strErrorLoggerPath;
        public string strAppDirectory;
        public string strXMLDataPath;
        public string strXMLTmpPath;
        public string strMELRONIXLocalRepository;
        public string strAddressBook;
        public string strMELRONIXLogo;
        public string strMELRONIXQuotes;
        public string strQuotationDocumentPath;
        public string strTemplatePath;
        public string strFTPPath;
        public string strProjectName;
        public string strSplashDuration;
        public string strPneumaticMsg;
        #endregion

        #region Create instance of GlobalModule
        public GlobalModule()
        {
            strConnectionString = GetSetting("strConnectionString");
            strCheckDBFile = GetSetting("strCheckDBFile");
            strLoggerPath = GetSetting("strLoggerPath");
            strErrorLoggerPath = GetSetting("strErrorLoggerPath");
            strAppDirectory = GetSetting("strAppDirectory");
            strXMLDataPath = GetSetting("strXMLDataPath");
            strXMLTmpPath = GetSetting("strXMLTmpPath");
            strMELRONIXLocalRepository = GetSetting("strMELRONIXLocalRepository");
            strAddressBook = GetSetting("strAddressBook");
            strMELRONIXLogo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetSetting("strMELRONIXLogo"));
            strMELRONIXQuotes = GetSetting("strMELRONIXQuotes");
            strQuotationDocumentPath = GetSetting("strQuotationDocumentPath");
            strTemplatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetSetting("strTemplatePath"));
            strFTPPath = GetSetting("strFTPPath");
            strProjectName = GetSetting("strProjectName");
            strSplashDuration = GetSetting("strSplashDuration");
            strPneumaticMsg = GetSetting("strPneumaticMsg");
        }

        private static string GetSetting(string strKey)
        {
            try
            {
                return ConfigurationManager.AppSettings.Get(strKey) ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion

        #region Send logs
        /// <summary>
        /// <doc>Appends a timestamped trace line to the log file at strLoggerPath.</doc>
        /// </summary>
        public void SendLogs(string strMessage)
        {
            try
            {
                File.AppendAllText(strLoggerPath, DateTime.Now.ToString() + " : " + strMessage + Environment.NewLine);
            }
            catch (Exception)
            {
                // Tracing must never stop the caller.
            }
        }
        #endregion

        #region Check directory exists
        /// <summary>
        /// <doc>Creates the folders that later code writes into, and seeds the live address book
        /// folder from the AddressBook folder shipped with the program when its files are
        /// missing.</doc>
        /// </summary>
        public void CheckDirectoryExists()
        {
            try
            {
                foreach (string strFolder in new string[] { Path.GetDirectoryName(strLoggerPath), Path.GetDirectoryName(strErrorLoggerPath), strAppDirectory, strXMLDataPath, strXMLTmpPath, strMELRONIXLocalRepository, strAddressBook, strQuotationDocumentPath })
                {
                    if (!Directory.Exists(strFolder))
                    {
                        Directory.CreateDirectory(strFolder);
                    }
                }
                foreach (string strFile in new string[] { "AddressBook.xml", "Settings.xml" })
                {
                    if (!File.Exists(strAddressBook + strFile))
                    {
                        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddressBook", strFile), strAddressBook + strFile);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strErrorLoggerPath);
            }
        }
        #endregion
    }
}
