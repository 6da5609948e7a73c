using System;
using System.IO;
using System.Net;

namespace MelronixComponents
{
    /// <summary>
    /// Downloads the update files and uploads the logs over FTP. Failures are thrown to the
    /// caller, which offers a retry or reports that the logs were not sent.
    /// </summary>
    public class FTPHelper
    {
        #region Create instance of FTPHelper
        public FTPHelper()
        { }
        #endregion

        #region Download files
        /// <summary>
        /// <doc>Downloads strRemoteUrl into strLocalFullPath, overwriting an existing file.</doc>
        /// </summary>
        public void DownloadFiles(string strLocalFullPath, string strRemoteUrl, string strHost, string strUser, string strPass)
        {
            FtpWebRequest ftpRequest = CreateRequest(strRemoteUrl, WebRequestMethods.Ftp.DownloadFile, strUser, strPass);
            using (FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
            using (Stream stRemote = ftpResponse.GetResponseStream())
            using (FileStream fsLocal = new FileStream(strLocalFullPath, FileMode.Create))
            {
                stRemote.CopyTo(fsLocal);
            }
        }
        #endregion

        #region Send logs
        /// <summary>
        /// <doc>Uploads the file strLocalFilePath to strRemoteUrl.</doc>
        /// </summary>
        public void SendLogs(string strLocalFilePath, string strRemoteUrl, string strUser, string strPass)
        {
            FtpWebRequest ftpRequest = CreateRequest(strRemoteUrl, WebRequestMethods.Ftp.UploadFile, strUser, strPass);
            using (FileStream fsLocal = File.OpenRead(strLocalFilePath))
            using (Stream stRemote = ftpRequest.GetRequestStream())
            {
                fsLocal.CopyTo(stRemote);
            }
            using (FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
            {
            }
        }
        #endregion

        #region Common
        private static FtpWebRequest CreateRequest(string strUrl, string strMethod, string strUser, string strPass)
        {
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
            ftpRequest.Method = strMethod;
            ftpRequest.Credentials = new NetworkCredential(strUser, strPass);
            ftpRequest.UseBinary = true;
            return ftpRequest;
        }
        #endregion
    }
}
