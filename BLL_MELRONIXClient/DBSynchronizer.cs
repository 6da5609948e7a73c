using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using MelronixComponents;

namespace BLL_MELRONIXClient
{
    /// <summary>
    /// Reads the dates of the local product database and lists the files of the update server
    /// that are to be downloaded. Errors are logged, never thrown.
    /// </summary>
    public class DBSynchronizer
    {
        #region Variable Specification
        private string strConnectionString;
        private string strLoggerPath;
        private string strCheckDBFile;
        #endregion

        #region Create instance of DBSynchronizer
        public DBSynchronizer(string strConnectionString, string strLoggerPath, string strCheckDBFile)
        {
            this.strConnectionString = strConnectionString;
            this.strLoggerPath = strLoggerPath;
            this.strCheckDBFile = strCheckDBFile;
        }
        #endregion

        #region Update splash status
        /// <summary>
        /// <doc>Returns [0] the date of the last database update and [1] the pricing effective date,
        /// both from DbInfo, or null when the database is missing or unreadable.</doc>
        /// </summary>
        public ArrayList UpdateSplashStatus()
        {
            ArrayList alDates = null;
            try
            {
                if (File.Exists(strCheckDBFile))
                {
                    SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder(strConnectionString);
                    objBuilder.Mode = SqliteOpenMode.ReadOnly;
                    objBuilder.Pooling = false;
                    using (SqliteConnection objConnection = new SqliteConnection(objBuilder.ToString()))
                    {
                        objConnection.Open();
                        SqliteCommand objCommand = objConnection.CreateCommand();
                        objCommand.CommandText = "SELECT LastUpdated, PriceEffectiveDate FROM DbInfo";
                        using (SqliteDataReader objReader = objCommand.ExecuteReader())
                        {
                            if (objReader.Read())
                            {
                                alDates = new ArrayList();
                                alDates.Add(objReader.GetString(0));
                                alDates.Add(objReader.GetString(1));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                alDates = null;
                ErrorLogger.LogError(ex, strLoggerPath);
            }
            return alDates;
        }
        #endregion

        #region Download file
        /// <summary>
        /// <doc>Lists strFtpHost + strFtpFolder recursively and returns the URL of every file changed
        /// after dtSince or missing under strLocalFolder. On error it returns the URLs found so far.</doc>
        /// </summary>
        public List<string> DownLoadFile(string strFtpHost, string strFtpFolder, string strLocalFolder, string strFtpUser, string strFtpPass, DateTime dtSince)
        {
            List<string> lstFiles = new List<string>();
            try
            {
                AddFiles(strFtpHost + strFtpFolder + "/", Path.Combine(strLocalFolder, strFtpFolder), new NetworkCredential(strFtpUser, strFtpPass), dtSince, lstFiles);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
            }
            return lstFiles;
        }

        /// <summary>
        /// Walks one remote folder (a URL ending in "/") and the local folder that mirrors it. A Unix
        /// style LIST line ends with the name after eight fields; "d" in front marks a folder.
        /// </summary>
        private void AddFiles(string strFolderUrl, string strLocalFolder, NetworkCredential objCredential, DateTime dtSince, List<string> lstFiles)
        {
            List<string> lstLines = new List<string>();
            using (FtpWebResponse ftpResponse = (FtpWebResponse)CreateRequest(strFolderUrl, WebRequestMethods.Ftp.ListDirectoryDetails, objCredential).GetResponse())
            using (StreamReader srListing = new StreamReader(ftpResponse.GetResponseStream()))
            {
                string strLine;
                while ((strLine = srListing.ReadLine()) != null)
                {
                    lstLines.Add(strLine);
                }
            }
            foreach (string strLine in lstLines)
            {
                Match mtEntry = Regex.Match(strLine, @"^(\S)\S*(?:\s+\S+){7}\s+(.+)$");
                if (!mtEntry.Success)
                    continue;
                string strName = mtEntry.Groups[2].Value;
                if (mtEntry.Groups[1].Value == "d")
                {
                    AddFiles(strFolderUrl + strName + "/", Path.Combine(strLocalFolder, strName), objCredential, dtSince, lstFiles);
                }
                else
                {
                    // FtpWebResponse gives the MDTM time (UTC) converted to local time.
                    DateTime dtModified;
                    using (FtpWebResponse ftpResponse = (FtpWebResponse)CreateRequest(strFolderUrl + strName, WebRequestMethods.Ftp.GetDateTimestamp, objCredential).GetResponse())
                    {
                        dtModified = ftpResponse.LastModified;
                    }
                    if (dtModified > dtSince || !File.Exists(Path.Combine(strLocalFolder, strName)))
                    {
                        lstFiles.Add(strFolderUrl + strName);
                    }
                }
            }
        }

        private static FtpWebRequest CreateRequest(string strUrl, string strMethod, NetworkCredential objCredential)
        {
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
            ftpRequest.Method = strMethod;
            ftpRequest.Credentials = objCredential;
            return ftpRequest;
        }
        #endregion
    }
}
