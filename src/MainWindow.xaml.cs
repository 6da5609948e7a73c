/*
 * Main window of the application: it builds its configuration, then runs an update check before
 * the window is shown. A network probe gates a web service call that returns a status and FTP
 * connection values; those values drive an optional download and synchronization, and the host,
 * user and password are kept for later log uploads. On load, it makes sure a local repository
 * holds the address book, settings and logo files, and it writes default settings when any of
 * these are first copied. Toolbar handlers open one instance of each child window, sized to the
 * work area, and can upload the newest log files over FTP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BLL_MELRONIXClient;
using MelronixComponents;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.DirectoryServices.AccountManagement;
using System.Security;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Created before InitializeComponent and RunSynchronizer because both the synchronizer
            // and every error handler read paths and names from it.
            gcGlobalConfiguration = new GlobalModule();
            InitializeComponent();
            // Runs the whole update check inside the constructor on the UI thread, so the main
            // window appears only after every prompt and wait window has closed.
            RunSynchronizer();
        }

        Dictionary<string, string> _childWindows = new Dictionary<string, string>();

        /// <summary>
        /// Host, FTP user and FTP password stay empty until RunSynchronizer gets a service reply;
        /// sendLogs reads them, so a log upload before a successful reply uses empty values.
        /// </summary>
        string strHost = String.Empty;
        string strFtpUser = String.Empty;
        string strFtpPass = String.Empty;

        #region Global Variable
        private GlobalModule gcGlobalConfiguration;
        /// <summary>
        /// Set by InvokeService and passed to DownLoadFile in the same RunSynchronizer pass, so it
        /// always holds the date from the latest service call.
        /// </summary>
        private DateTime dtUpdateDate;
        #endregion

        #region Menu Event

        /// <summary>
        /// Opens the About window modally, owned by the main window and kept off the taskbar;
        /// butAboutMELRONIXPro_Click does the same.
        /// </summary>
        private void mnuAboutMelronixPro_Click(object sender, RoutedEventArgs e)
        {
            AboutMelronixPro objAboutMelronixPro = new AboutMelronixPro();
            objAboutMelronixPro.ShowInTaskbar = false;
            objAboutMelronixPro.Owner = Application.Current.MainWindow;
            objAboutMelronixPro.ShowDialog();
        }
        #endregion Menu Event

        #region Form Event
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Get XML Present in Application
                string strSourcePath = gcGlobalConfiguration.strMELRONIXLocalRepository;
                string strAddressBookSource = gcGlobalConfiguration.strAddressBook;
                string strMELRONIXLogoSource = gcGlobalConfiguration.strMELRONIXLogo;
                string strMELRONIXQuotesSource = gcGlobalConfiguration.strMELRONIXQuotes;

                // Any failure in DirectoryCheck is shown to the user there, rethrown, and logged
                // here, so loading the window continues without an exception.
                DirectoryCheck(strSourcePath, strAddressBookSource, strMELRONIXLogoSource, strMELRONIXQuotesSource);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);   
            }

        }

        /// <summary>
        /// strLocalDir is joined to folder names by plain concatenation, so it must end with a path
        /// separator for the folders to be created inside it.
        /// </summary>
        private void DirectoryCheck(string strLocalDir, string strAddrRootDir, string strLogoRootDir, string strMELRONIXQoutesRootDir)
        {
            try
            {
                string strXMLFile = @"AddressBook.xml";
                string strXMLSettingFile = @"Settings.xml";
                string strMELRONIXLogoFile = @"MELRONIXLogo.jpg";
                bool blnChangesettings = false;

                //If Address Book Directory not exists then we create it
                if (!Directory.Exists(strLocalDir + "AddressBook"))
                {
                    // Existing files are never overwritten: each copy below runs only when its
                    // target is missing, so local edits survive restarts.
                    Directory.CreateDirectory(strLocalDir + "AddressBook");
                }
                //Copy File If Not Exists
                if (!File.Exists(strLocalDir + "AddressBook\\" + strXMLFile))
                {
                    // Copying AddressBook.xml does not set blnChangesettings; only a fresh
                    // Settings.xml or logo triggers SaveSettings.
                    File.Copy(Path.Combine(strAddrRootDir, strXMLFile), strLocalDir + "AddressBook\\" + strXMLFile, true);
                }

                if (!File.Exists(strLocalDir + "AddressBook\\" + strXMLSettingFile))
                {
                    File.Copy(Path.Combine(strAddrRootDir, strXMLSettingFile), strLocalDir + "AddressBook\\" + strXMLSettingFile, true);
                    blnChangesettings = true;
                }

                if (!Directory.Exists(strLocalDir + "Logo"))
                {
                    Directory.CreateDirectory(strLocalDir + "Logo");
                }

                if (!File.Exists(strLocalDir + "Logo\\" + strMELRONIXLogoFile))
                {
                    File.Copy(Path.Combine(strLogoRootDir, strMELRONIXLogoFile), strLocalDir + "Logo\\" + strMELRONIXLogoFile, true);
                    blnChangesettings = true;
                }

                // The quotes value is appended to strLocalDir as a relative folder name, the same
                // path later passed to SaveSettings as the document path.
                if (!Directory.Exists(strLocalDir + strMELRONIXQoutesRootDir))
                {
                    Directory.CreateDirectory(strLocalDir + strMELRONIXQoutesRootDir);
                }

                if (blnChangesettings)
                {
                    // Rewrites the freshly copied settings file so that it points at the local
                    // logo and quotes folder rather than at values from the source copy.
                    SaveSettings(strLocalDir + "AddressBook\\" + strXMLSettingFile, strLocalDir + "Logo\\" + strMELRONIXLogoFile, strLocalDir + strMELRONIXQoutesRootDir);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("You do not have permission on C: drive or Drive does not exists. Kindly contact Administrator/Support Team", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                // The message blames drive permissions for any exception raised here, then
                // rethrows so Window_Loaded can log the details.
                throw ex;
            }
        }

        private void SaveSettings(string strXMLSettings, string strLogoPath, string strDocPath)
        {
            string strExchangeRate = string.Empty;
            string strMarkUp = string.Empty;
            string strDesignMargin = string.Empty;
            string strProjectManagementFees = string.Empty;
            string strOverheadCost = string.Empty;
            string strSpecialInstrctions = string.Empty;


            // Arguments are passed in the order logo path, exchange rate, design margin, project
            // management fees, overhead cost, markup, document path, special instructions; all but
            // the two paths are empty strings.
            MELRONIXStructure.cSettings cSettingstoSave = new MELRONIXStructure.cSettings(strLogoPath, strExchangeRate, strDesignMargin, strProjectManagementFees, strOverheadCost, strMarkUp, strDocPath, strSpecialInstrctions);
            BLL_MELRONIXClient.BLL_MELRONIX bLL_MELRONIX = new BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);

            if (bLL_MELRONIX.UpdateSettings(strXMLSettings, cSettingstoSave))
            {
                string strMsg = "Record Updated Successfully.";
            }
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion Form Event

        #region Internet Connectivity

        /// <summary>
        /// Returns true as soon as one interface is up, is neither tunnel nor loopback, and has
        /// both received and sent bytes; one interface that meets all of these checks is enough.
        /// </summary>
        private static bool IsNetworkAvailable()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in interfaces)
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        if ((ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel) &&
                            (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                        {
                            IPv4InterfaceStatistics statistics = ni.GetIPv4Statistics();

                            // Only interfaces that have seen activity count.
                            if ((statistics.BytesReceived > 0) &&
                                (statistics.BytesSent > 0))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion Internet Connectivity

        /// <summary>
        /// A null service reply and a failed synchronization both go to CallBackFunction, whose
        /// retry calls this method again; a missing network ends it quietly with no message.
        /// </summary>
        public void RunSynchronizer()
        {
            string strService = string.Empty;
            string strFolder = string.Empty;
            WaitWindow objWaitWindow = new WaitWindow();
            WaitProcess objSynchronizerWindow = new WaitProcess();
            try
            {
                objWaitWindow.lblStatus.Content = "Invoking Application. Please wait";
                objWaitWindow.Show();
                // Sleeping on the UI thread blocks input; the pause only keeps the wait window
                // visible before the network check starts.
                System.Threading.Thread.Sleep(800);
                //Synchronizer Part

                if (IsNetworkAvailable())
                {
                    // Replaces the configuration built in the constructor, and InvokeService
                    // replaces it again, so each pass reads fresh values.
                    gcGlobalConfiguration = new GlobalModule();
                    DBSynchronizer objDBSynchronizer = new DBSynchronizer(gcGlobalConfiguration.strConnectionString, gcGlobalConfiguration.strLoggerPath, gcGlobalConfiguration.strCheckDBFile);
                    gcGlobalConfiguration.SendLogs("Start To Call Service");
                    objWaitWindow.lblStatus.Content = "Checking for updates. Please wait....";
                    // Forces the new label text to render before the blocking service call that
                    // follows.
                    ChangeLabelText(objWaitWindow);
                    ArrayList objArrService = InvokeService();
                    string strFileName = String.Empty;
                    string strFtpFolder = String.Empty;

                    if (objArrService != null)
                    {
                        // The reply is read by position: 0 status, 1 host, 2 FTP folder, 3 FTP
                        // user, 4 FTP password; fewer than five items throws, and the outer catch
                        // logs it.
                        strService = objArrService[0].ToString();
                        strHost = objArrService[1].ToString();
                        strFtpFolder = objArrService[2].ToString();
                        strFtpUser = objArrService[3].ToString();
                        strFtpPass = objArrService[4].ToString();

                        gcGlobalConfiguration.SendLogs("Service Successfull");
                        // Only these two status strings offer an update; any other status is
                        // reported as up to date.
                        if (strService == "File Generated" || strService == "Do File Transer")
                        {

                        
                            if (MessageBox.Show("There are updates for MELRONIXPro. Do you want to install updates at this time?", gcGlobalConfiguration.strProjectName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {

                                string strFilePath = gcGlobalConfiguration.strAppDirectory + "\\about.txt";
                                // FileMode.Create overwrites about.txt, so it holds only the time
                                // of the latest accepted update.
                                FileStream fsUpdateTime = new FileStream(strFilePath, FileMode.Create);
                                using (StreamWriter writer = new StreamWriter(fsUpdateTime))
                                {
                                    writer.WriteLine(DateTime.Now.ToString());
                                    writer.Close();
                                }
                                fsUpdateTime.Close();

                                objWaitWindow.lblStatus.Content = "Installing updates. Please wait....";
                                ChangeLabelText(objWaitWindow);

                                strFolder = gcGlobalConfiguration.strXMLDataPath;
                                // The local XML data path is passed to DownLoadFile as its file
                                // name argument.
                                strFileName = strFolder;

                                gcGlobalConfiguration.SendLogs("Downloading Start");
                                bool blnAction = false;
                                #region CheckDat
                             
                                // Items are requested as of dtUpdateDate, which InvokeService set
                                // during this pass.
                                List<string> lstData = objDBSynchronizer.DownLoadFile(strHost, strFtpFolder, strFileName, strFtpUser, strFtpPass, dtUpdateDate);
                                // An empty list counts as success, with no second window; a
                                // non-empty list replaces the wait window with the WaitProcess
                                // window, whose result decides success.
                                if (lstData.Count > 0)
                                {
                                    objWaitWindow.Close();
                                    objSynchronizerWindow.lblStatus.Content = "Synchronization is in progress. Please wait....";
                                    objSynchronizerWindow.Show();
                                    blnAction = objSynchronizerWindow.RunSynchronizer(lstData, strHost, strFtpUser, strFtpPass);
                                }
                                else
                                {
                                    blnAction = true;
                                    objWaitWindow.Close();
                                }
                                #endregion CheckDat
                                gcGlobalConfiguration.SendLogs("Downloading Ends");
                                if (blnAction)
                                {
                                 
                                        MessageBox.Show("MELRONIXPro is up to date.  Click OK to proceed.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                                   

                               
                                }
                                else
                                {
                                    // A failed synchronization is treated like a lost connection:
                                    // the user is offered a retry.
                                    CallBackFunction();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Synchronization is not Done.Please Continue", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        else
                        {
                            MessageBox.Show("MELRONIXPro is up to date.  Click OK to proceed.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        CallBackFunction();
                    }
                    // Both windows are closed on every path, whichever one was actually shown.
                    objWaitWindow.Close();
                    objSynchronizerWindow.Close();
                }
                else
                {
                    objWaitWindow.Close();
                }

            }
            catch (Exception ex)
            {
                // Any exception, including the one InvokeService rethrows, closes both windows and
                // is logged, so the constructor never throws from here.
                objWaitWindow.Close();
                objSynchronizerWindow.Close();
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }



        }

        /// <summary>
        /// Invoking an empty delegate at Render priority makes the dispatcher process queued work
        /// at that priority or higher, which redraws the changed label; the one second sleep then
        /// keeps the message readable.
        /// </summary>
        public void ChangeLabelText(Window win)
        {
            win.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            System.Threading.Thread.Sleep(1000);
        }

        private void CallBackFunction()
        {
            // Yes calls RunSynchronizer again from inside the current call, so each retry nests
            // one level deeper until the user answers No or a pass succeeds.
            if (MessageBox.Show("It seems a network connectivity issues. Do you want to retry?", gcGlobalConfiguration.strProjectName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                RunSynchronizer();
            }
            else
            {
                MessageBox.Show("Please run the synchronizer manually after some time.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #region Invoke Service
        /// <summary>
        /// Returns null when the service call raises a CommunicationException or a TimeoutException. Other errors are rethrown.
        /// </summary>
        public ArrayList InvokeService()
        {
            // Each call builds its own configuration, replacing the field that RunSynchronizer
            // just set.
            gcGlobalConfiguration = new GlobalModule();
            ArrayList arrServiceReply = null;
            try
            {


                gcGlobalConfiguration.SendLogs("Start Updating Splash Status");
                DBSynchronizer objDBSynchronizer = new DBSynchronizer(gcGlobalConfiguration.strConnectionString, gcGlobalConfiguration.strLoggerPath, gcGlobalConfiguration.strCheckDBFile);
                ArrayList arrDbVersion = objDBSynchronizer.UpdateSplashStatus();
                // Without the check database file every item counts as new: 1000 months is 83
                // years and 4 months earlier, and the round trip through ToLongDateString and
                // DateTime.Parse drops the time of day.
                if (!File.Exists(gcGlobalConfiguration.strCheckDBFile))
                {
                    DateTime datetime = DateTime.Now.AddMonths(-1000);
                    dtUpdateDate = DateTime.Parse(datetime.ToLongDateString());
                }
                else
                {
                    // Otherwise the date comes from the first value that UpdateSplashStatus
                    // returns, trimmed and parsed, so a non-date value throws and reaches the
                    // outer catch.
                    dtUpdateDate = DateTime.Parse(arrDbVersion[0].ToString().Trim());
                }

                gcGlobalConfiguration.SendLogs("Create Service Instance");
                IxriRel.MELRONIXService.Service1SoapClient objService = new IxriRel.MELRONIXService.Service1SoapClient();
                gcGlobalConfiguration.SendLogs("End Service Instance");
                gcGlobalConfiguration.SendLogs("Call Service Instance");

                // Timeout in case of no connection
                try
                {
                     // A CommunicationException (an unreachable service among them) or a
                     // TimeoutException is absorbed here: the faulted client is aborted and
                     // arrServiceReply stays null, which the caller treats as a connectivity
                     // problem.
                     arrServiceReply = new ArrayList(objService.MigrateDB(dtUpdateDate));
                } catch (Exception ee) when (ee is System.ServiceModel.CommunicationException || ee is TimeoutException)
                {
                    // A faulted client cannot be closed normally, so it is aborted before the
                    // Close call below.
                    objService.Abort();
                }

                 objService.Close();
                gcGlobalConfiguration.SendLogs("End Service Instance");
                return arrServiceReply;
            }
            catch (Exception ex)
            {
                // Exceptions other than the two caught above are logged as a service error and
                // rethrown to RunSynchronizer's catch.
                gcGlobalConfiguration.SendLogs("Service Error");
                throw ex;
            }
        }
        #endregion Invoke Service
        #region Common
        /// <summary>
        /// Compares the Name of each open application window with the given name; the button
        /// handlers use it to keep one instance of each child window.
        /// </summary>
        public bool CheckWindow(string strWindowName)
        {
            try
            {
                WindowCollection wdWindows = Application.Current.Windows;
                foreach (Window wdCurrentWindow in wdWindows)
                {
                    if (wdCurrentWindow.Name == strWindowName)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// Fills the work area from 52 units below its top, 45 units shorter; with a work area 1040
        /// high the window is 995 high, so its bottom edge ends 7 units below the work area's
        /// bottom.
        /// </summary>
        public void ShowWindow(Window winShowWindow)
        {
            try
            {
                winShowWindow.SizeToContent = System.Windows.SizeToContent.Manual;
                winShowWindow.ResizeMode = ResizeMode.CanResize;

                winShowWindow.Top = SystemParameters.WorkArea.Top + 52;
                winShowWindow.Left = SystemParameters.WorkArea.Left;
                winShowWindow.Width = SystemParameters.WorkArea.Width;
                winShowWindow.Height = SystemParameters.WorkArea.Height - 45;


                // Owned by the main window and shown modeless, so it stays above the main window
                // while the main window remains usable.
                winShowWindow.Owner = Application.Current.MainWindow;
                winShowWindow.ShowInTaskbar = false;
                winShowWindow.Show();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion Common

        #region Events
        private void butQuotation_Click(object sender, RoutedEventArgs e)
        {
            OpenQuotationScreen();
        }
        

        
        private void buEnergyCalculations_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each button checks the name its window carries; a window with that name already
                // open means the click does nothing.
                if (!CheckWindow("winEnergyCalculation"))
                {
                    EnergySavings wdWindow = new EnergySavings();
                    ShowWindow(wdWindow);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butToolbox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckWindow("winToolbox"))
                {

                    Toolbox wdWindow = new Toolbox();
                    ShowWindow(wdWindow);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckWindow("winSettings"))
                {
                    Settings wdWindow = new Settings();
                    ShowWindow(wdWindow);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Instead of F12 for synchronization purpose.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butMELRONIXSynchronizer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs the same update check as startup, including its prompts and retries, on
                // demand.
                RunSynchronizer();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        private void butAboutMELRONIXPro_Click(object sender, RoutedEventArgs e)
        {
            AboutMelronixPro objAboutMelronixPro = new AboutMelronixPro();
            objAboutMelronixPro.ShowInTaskbar = false;
            objAboutMelronixPro.Owner = Application.Current.MainWindow;
            objAboutMelronixPro.ShowDialog();
        }

        /// <summary>
        /// Opens the button's own context menu below the button on a normal click rather than only
        /// on a right click.
        /// </summary>
        private void butHelp_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = sender as Button;
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void mnuGetMELRONIXLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GetMELRONIXLog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Uploads the newest file from the error log folder and the newest from the general log
        /// folder; if both paths share a folder, the same file is sent twice.
        /// </summary>
        private void GetMELRONIXLog()
        {
            try
            {
                DirectoryInfo diMelronixError = new DirectoryInfo(Path.GetDirectoryName(gcGlobalConfiguration.strErrorLoggerPath));
                DirectoryInfo diMelronixLogs = new DirectoryInfo(Path.GetDirectoryName(gcGlobalConfiguration.strLoggerPath));
                sendLogs(diMelronixError);
                sendLogs(diMelronixLogs);
                MessageBox.Show("Logs Sent Successfully", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Rethrown so that mnuGetMELRONIXLog_Click logs the failure and the success
                // message is skipped.
                throw ex;
            }
        }

        private void sendLogs(DirectoryInfo diDirectoryInfo)
        {
            try
            {
                FTPHelper objFTPHelper = new FTPHelper();


                // Picks the file with the latest LastWriteTime; an empty folder makes First throw,
                // which ends the upload.
                FileInfo recentFile = diDirectoryInfo.GetFiles().
                              OrderByDescending(f => f.LastWriteTime).
                              First();


                // The remote name is the host joined with the configured FTP path, followed by the
                // user name, an underscore and the local file name; host, user and password come
                // from the last service reply.
                objFTPHelper.SendLogs(recentFile.FullName, Path.Combine(strHost, gcGlobalConfiguration.strFTPPath) + this.GetLoggedInUserName() + "_" + recentFile.Name, strFtpUser, strFtpPass);
            }    
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private string GetLoggedInUserName()
        {
            try
            {
                // Setting the WindowsPrincipal policy makes Thread.CurrentPrincipal a
                // WindowsPrincipal, which the cast on the next line depends on.
                Thread.GetDomain().SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                WindowsPrincipal winPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
                PrincipalContext pcDomain = new PrincipalContext(ContextType.Domain);
                using (pcDomain)
                {
                    // Looks the current Windows account up in the domain; outside a domain, or
                    // when no match is found, the exception is logged and an empty string comes
                    // back, so the uploaded file name starts with the underscore.
                    UserPrincipal usePrin = UserPrincipal.FindByIdentity(pcDomain, winPrincipal.Identity.Name);
                    return usePrin.ToString();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return String.Empty;
            }
        }

        #endregion Events

        #region Open Screens

        /// <summary>
        /// Opens the quotation window only when the settings file has a row, the document folder in
        /// its Config column exists, and the check database file exists; a null dataset or an empty
        /// table leaves the click with no effect.
        /// </summary>
        private void OpenQuotationScreen()
        {
            System.Data.DataSet dsSettings = null;
            string strQuotationPath = string.Empty;
            string strLogoPath = string.Empty;
            try
            {
                if (!CheckWindow("winQuotation"))
                {
                    BLL_MELRONIX bLL_MELRONIX = new BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);
                    // Path.Combine with one element returns that element unchanged, so the path is
                    // the local repository, then AddressBook, then Settings.xml.
                    dsSettings = bLL_MELRONIX.GetDataSetFromXML(Path.Combine(new string[] { gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\" }) + "Settings.xml");
                    if (dsSettings != null)
                    {
                        if (dsSettings.Tables[0].Rows.Count > 0)
                        {
                            strQuotationPath = dsSettings.Tables[0].Rows[0]["Config"].ToString();
                            strLogoPath = dsSettings.Tables[0].Rows[0]["LogoPath"].ToString();
                            if (Directory.Exists(strQuotationPath))
                            {

                                if (File.Exists(gcGlobalConfiguration.strCheckDBFile))
                                {
                                    Quotation wdWindow = new Quotation();
                                    ShowWindow(wdWindow);
                                }
                                else
                                {
                                    MessageBox.Show("It seems there is Synchronizing issue.Please run the synchronizer manually or Run the application again", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                               
                            }
                            else
                            {
                                MessageBox.Show("Please set document path in settings module first.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);

                                // A missing document folder leads straight to the settings window
                                // with its first tab selected, where that path is set.
                                Settings wdWindow = new Settings();
                                wdWindow.tcSettings.SelectedIndex = 0;
                                ShowWindow(wdWindow);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        #endregion Open Screens

        /// <summary>
        /// Shared no-op that ChangeLabelText queues to the dispatcher; running it does nothing
        /// except force the queue to be processed.
        /// </summary>
        private static Action EmptyDelegate = delegate() { };
    }
}
