/*
 * Window that shows the first row of Settings.xml in text boxes and writes edited values back
 * through UpdateSettings. The file path is fixed in the constructor from the configuration read by
 * GlobalModule. Load and save failures are written to the error log only, and the user sees no
 * message.
 */
using System;
using System.Data;
using System.Windows;
using BLL_MELRONIXClient;
using MelronixComponents;
using MELRONIXStructure;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the configuration is already read
        /// when the settings path is built.
        /// </summary>
        GlobalModule gcGlobalConfiguration = new GlobalModule();
        BLL_MELRONIX BLL_MELRONIX;
        string strXMLSettings = string.Empty;

        public Settings()
        {
            InitializeComponent();
            BLL_MELRONIX = new BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);
            // The repository folder is concatenated directly and relies on its trailing separator.
            // For example, "C:\Data\" gives "C:\Data\AddressBook\Settings.xml".
            strXMLSettings = gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\Settings.xml";
        }

        #region Form Event
        /// <summary>
        /// Shows the values of the first row of Settings.xml; the document path is its Config
        /// column.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataSet dsSettings = BLL_MELRONIX.GetDataSetFromXML(strXMLSettings);
                // If the file has no table or no row, the boxes keep their designer values. Rows
                // after the first are ignored.
                if (dsSettings.Tables.Count > 0 && dsSettings.Tables[0].Rows.Count > 0)
                {
                    DataRow drSettings = dsSettings.Tables[0].Rows[0];
                    // A column missing from the row throws ArgumentException, which the catch
                    // below handles. Boxes filled before that point stay filled, and a DBNull
                    // value shows as an empty string.
                    txtDocPath.Text = drSettings["Config"].ToString();
                    txtLogoPath.Text = drSettings["LogoPath"].ToString();
                    txtExchangeRate.Text = drSettings["ExchangeRate"].ToString();
                    txtDesignMargin.Text = drSettings["DesignMargin"].ToString();
                    txtProjectManagementFees.Text = drSettings["ProjectManagementFees"].ToString();
                    txtOverheadCost.Text = drSettings["OverheadCost"].ToString();
                    txtMarkUp.Text = drSettings["MarkUp"].ToString();
                    txtSpecialInstructions.Text = drSettings["SpecialInstructions"].ToString();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butSaveSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The trimmed values are passed in constructor order, with the document path
                // seventh, and nothing is validated first.
                cSettings cSettingstoSave = new cSettings(txtLogoPath.Text.Trim(), txtExchangeRate.Text.Trim(), txtDesignMargin.Text.Trim(), txtProjectManagementFees.Text.Trim(), txtOverheadCost.Text.Trim(), txtMarkUp.Text.Trim(), txtDocPath.Text.Trim(), txtSpecialInstructions.Text.Trim());
                // The confirmation appears only when UpdateSettings returns true. A false result
                // gives no feedback.
                if (BLL_MELRONIX.UpdateSettings(strXMLSettings, cSettingstoSave))
                {
                    MessageBox.Show("Record Updated Successfully.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion Form Event
    }
}
