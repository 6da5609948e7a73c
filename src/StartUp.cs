/*
 * Program entry point. It checks the registry for an installed word processor; if one is found it
 * prepares directories, shows an about window as a splash for a configured time, then starts the
 * WPF application with its main window. Otherwise it shows a message and exits.
 */
using System;
using System.Windows;
using System.Threading;
using BLL_MELRONIXClient;
using Microsoft.Win32;
using System.Windows.Forms;
using MelronixComponents;

namespace IxriRel
{
    class StartUp
    {
         
        /// <summary>
        /// WPF windows need a single-threaded apartment thread, so Main must keep this attribute.
        /// </summary>
        [STAThread]
         static void Main()
        {
            GlobalModule gcGlobalConfiguration = new GlobalModule();
            try
            {
                bool IsWordInstalled = IsOfficeInstalled();
                if (IsWordInstalled)
                {
                    gcGlobalConfiguration.CheckDirectoryExists();
                    short delay;
                    // The duration is read as milliseconds into a short, so values above 32767 or
                    // non-numeric text fall back to 1000.
                    if (!Int16.TryParse(gcGlobalConfiguration.strSplashDuration, out delay))
                        delay = 1000;
                    SplashScreen splashframe = new SplashScreen();
                    splashframe.frmNewSplash = new AboutMelronixPro();
                    splashframe.ShowSplash();
                    Thread.Sleep(delay);
                    splashframe.CloseSplash();

                    App app = new App();
                    app.InitializeComponent();
                    app.MainWindow = new MainWindow();
                    app.MainWindow.Show();

                    app.Run();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Please Install Microsoft Word To Run The Application!");
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strLoggerPath);
            }
        }
        /// <summary>
        /// Returns whether the App Paths key below exists under HKEY_LOCAL_MACHINE, and closes the
        /// key handle once it is opened.
        /// </summary>
        private static bool IsOfficeInstalled()
        {
            RegistryKey officeKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
            if (officeKey != null)
            {
                officeKey.Close();
            }
            return officeKey != null;
        }
    }
}
