/*
 * Shows progress while a list of files is downloaded one by one over FTP into folders under the
 * XML data path. RunSynchronizer runs on the calling UI thread, and after each file it forces a
 * render pass so the list, counter and progress bar update during the loop. When a download fails
 * the user is asked whether to retry. Yes repeats the same file; No deletes the file at
 * strCheckDBFile and stops with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using BLL_MELRONIXClient;
using System.Threading;
using System.IO;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class WaitProcess : Window
    {
        GlobalModule gcGlobalConfiguration;
        string _strAppDirectory = string.Empty;
        public WaitProcess()
        {
           
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The status text stays hidden until RunSynchronizer makes it visible.
            txtStatus.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Returns true when the loop finishes having downloaded at least one file, and false on
        /// cancel, on an unexpected error, or when the list is empty. Each URL is expected to start
        /// with strHost and to contain a slash after it.
        /// </summary>
        public bool RunSynchronizer(List<string> fileNameList,string strHost,string strUser,string strPass)
        {
            bool booInvoked = false;
            gcGlobalConfiguration = new GlobalModule();
            gcGlobalConfiguration.SendLogs("/********************Downloading Files Starts***********************/");

            _strAppDirectory = gcGlobalConfiguration.strXMLDataPath;
            try
            {
                downloadProgress.Maximum = fileNameList.Count;
                txtStatus.Visibility = System.Windows.Visibility.Visible;
                FTPHelper objFTP = new FTPHelper();

                int intCount = 0;
                string isError = string.Empty;
                while (intCount < fileNameList.Count)
                {
                    string strURL = fileNameList[intCount].ToString();
                    string strURLReplaced = strURL.Replace(strHost, "");
                    string strDirectoryPath = strURLReplaced.Substring(0, strURLReplaced.LastIndexOf("/"));
                    string strFileNameFTP = strURLReplaced.Substring(strURLReplaced.LastIndexOf("/") + 1);
                    
                    try
                    {
                        objFTP.DownloadFiles(CreateDirectory(strDirectoryPath) + "\\" + strFileNameFTP, strURL, strHost, strUser,strPass);
                        isError = string.Empty;
                        gcGlobalConfiguration.SendLogs(intCount.ToString() + "Downloading File Name : " + strURL);
                    }
                    catch (Exception)
                    {
                        
                        if (MessageBox.Show("Cancelling the process can leads the application to abnormal behaviour.It seems a network connectivity issues. Do you want to retry?", gcGlobalConfiguration.strProjectName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            gcGlobalConfiguration.SendLogs(intCount.ToString() + "Re-trying File Name : " + strURL);
                            // intCount is not advanced on this path, so the next pass retries the
                            // same file until it succeeds or the user answers No.
                            isError = "Error";
                        }
                        else
                        {
                            gcGlobalConfiguration.SendLogs(intCount.ToString() + "Cancel download at File Name : " + strURL);
                            File.Delete(gcGlobalConfiguration.strCheckDBFile);
                            booInvoked = false;
                            isError = "Error";
                            return booInvoked;
                        }
                      
                    }
                    
                    // Progress and the copied counter are taken from the list box's item count
                    // rather than from intCount.
                    if (isError != "Error")
                    {
                        lstTgrFiles.Items.Add(strFileNameFTP.ToUpper());
                        downloadProgress.Value = lstTgrFiles.Items.Count;
                        txtFileCopied.Text = lstTgrFiles.Items.Count + " File(s) Copied.";
                        Thread.Sleep(100);
                        ShowAttemptMessage(this);
                        intCount++;
                        booInvoked = true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                booInvoked = false;
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            gcGlobalConfiguration.SendLogs("/********************Downloading Files Ends***********************/");
            return booInvoked;
        }
        

        public void ShowAttemptMessage(Window win)
        {
            // Invoking an empty delegate at Render priority makes the dispatcher first run queued
            // work at that priority and above, so pending layout and drawing happen before the
            // loop continues. The sleep then adds 800 ms per file.
            win.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
            Thread.Sleep(800);
        }
        private string CreateDirectory(string DirectoryName)
        {
           // Directory.CreateDirectory also creates any missing parent folders.
           string dirPath = System.IO.Path.Combine(_strAppDirectory+"\\", DirectoryName);

            try
            {
                // Determine whether the directory exists.
                if (!Directory.Exists(dirPath))
                {
                    // Create the directory it does not exist.
                    Directory.CreateDirectory(dirPath);
                }

                return dirPath;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static Action EmptyDelegate = delegate() { };
       
    }
    
}
