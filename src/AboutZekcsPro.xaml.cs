/*
 * Fills the labels of an about window built from its XAML. The last-updated date is read from a
 * text file in the application directory, and the pricing effective date is taken from the second
 * item of the list that the database synchronizer's splash-status call returns. Version and notice
 * text are fixed. Either date falls back to today when it cannot be parsed, and any exception
 * during construction is logged rather than raised, which can leave later labels unset.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using BLL_MELRONIXClient;
using System.IO;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for AboutMelronixPro.xaml
    /// </summary>
    public partial class AboutMelronixPro : Window
    {
        GlobalModule gcGlobalConfiguration = new GlobalModule();
       
        public AboutMelronixPro()
        {
            try
            {
                DateTime dtLastUpdated = DateTime.Today;
                DateTime dtEffectiveDate = DateTime.Today;
                gcGlobalConfiguration.SendLogs("Start of AboutMelronixPro constructor");
                InitializeComponent();
                DBSynchronizer objDBSync = new DBSynchronizer(gcGlobalConfiguration.strConnectionString, gcGlobalConfiguration.strLoggerPath, gcGlobalConfiguration.strCheckDBFile);
                // When this list is null, neither date label is set, but the version and notice
                // text are still filled in.
                ArrayList arDates = objDBSync.UpdateSplashStatus();
                if (arDates != null)
                {
                    string strAboutFileName = gcGlobalConfiguration.strAppDirectory + "\\about.txt";
                    if (File.Exists(strAboutFileName))
                    {
                        string strDate = string.Empty;
                        string strLine;
                        StreamReader r = new StreamReader(strAboutFileName);
                        // Every line is trimmed and appended with no separator, so the file's
                        // content must parse as one date once joined.
                        while ((strLine = r.ReadLine()) != null)
                        {
                            strDate += strLine.Trim();
                        }
                        // An unparsable or empty file leaves today's date shown.
                        if (!DateTime.TryParse(strDate, out dtLastUpdated))
                            dtLastUpdated = DateTime.Today;
                        lblLastUpdated.Content = "Last Updated : " + dtLastUpdated.ToString("MMMM dd, yyyy");
                        r.Close();
                        r.Dispose();
                    }
                    else
                    {
                        lblLastUpdated.Content = "Last Updated : " + dtLastUpdated.ToString("MMMM dd, yyyy");
                    }
                    // Assumes the list holds at least two items; only index 1 is parsed, falling
                    // back to today.
                    if (!DateTime.TryParse(arDates[1].ToString(), out dtEffectiveDate))
                        dtEffectiveDate = DateTime.Today;
                    lblPriceEffectDate.Content = "Pricing Effective Date : " + dtEffectiveDate.ToString("MMMM dd, yyyy");
                }
                lblVersion.Content = "Version : " + "3.0";
                lblCopyright1.Content = "Copyright 1999-2014 MELRONIX Compressed Air Solutions";
                txtCopyright2.Text = @"MELRONIXPro is confidential. Copying without permission is prohibited under national and international copyright protection.";

                gcGlobalConfiguration.SendLogs("End of AboutMelronixPro constructor");

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
    }
   
}
