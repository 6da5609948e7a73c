/*
 * Lets the user search a customer address book loaded from an XML file and pick one row. On load,
 * the address book file under the local repository is read into a DataSet. If it has no table or
 * no rows, files are copied from a per-user AddressBook folder into the configured address-book
 * directory and the file is read again. The table is filtered by the public search fields, which
 * callers set before showing the window, and bound to the grid. A double-click or the Select
 * button builds a cAddressBook from the selected row, sets DialogResult to true and closes the
 * window.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Data;
using BLL_MELRONIXClient;
using System.Configuration;
using MelronixComponents;
using MELRONIXStructure;

namespace IxriRel
{
    public partial class SearchCustomer : Window
    {
        GlobalModule gcGlobalConfiguration = new GlobalModule();
        BLL_MELRONIX BLL_MELRONIX;
        DataSet ds_AddressBook;
        /// <summary>
        /// A null value is not skipped by the checks in pm_FillAddressBook; it becomes an empty
        /// pattern that matches every non-null value.
        /// </summary>
        public string sg_SearchCustName, sg_SearchCustCode;
        /// <summary>
        /// Holds the chosen customer after a successful selection and stays null when the window
        /// closes without one.
        /// </summary>
        public cAddressBook clAddressBook;
        string sl_XMLAddressBookPath;
        
        public SearchCustomer()
        {
            InitializeComponent();
            BLL_MELRONIX = new BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of Search Customer-Window Load event");
                sl_XMLAddressBookPath = ConfigurationManager.AppSettings.Get("DataFilePath");
                // With a single argument Path.Combine returns it unchanged, so this path is the
                // repository folder, "AddressBook\" and the file name joined by plain
                // concatenation.
                string strAddressBookFile = System.IO.Path.Combine(new string[] { gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\" }) + "AddressBook.xml";
              
                ds_AddressBook = BLL_MELRONIX.GetDataSetFromXML(strAddressBookFile);
                string EnvDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Source folder for the fallback copy below; if it is missing it is created empty,
                // and the copy then has nothing to copy.
                string strPath = Path.Combine(EnvDirectory, "AddressBook");
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                string strAddressBookDirectory = gcGlobalConfiguration.strAddressBook;
                // The no-table and no-rows cases take the same path: refresh the files from the
                // per-user folder, reload, then fill the grid.
                if (ds_AddressBook.Tables.Count > 0)
                {
                    if (ds_AddressBook.Tables[0].Rows.Count > 0)
                    {
                        pm_FillAddressBook();
                    }
                    else
                    {
                        CopyAddressBookContent(strPath, strAddressBookDirectory);
                        ds_AddressBook = BLL_MELRONIX.GetDataSetFromXML(strAddressBookFile);
                        pm_FillAddressBook();
                    }
                }
                else
                {
                    CopyAddressBookContent(strPath, strAddressBookDirectory);
                    ds_AddressBook = BLL_MELRONIX.GetDataSetFromXML(strAddressBookFile);
                    pm_FillAddressBook();
                }

                gcGlobalConfiguration.SendLogs("End of Search Customer-Window Load event");

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Copies every file at the top level of the source folder into the destination,
        /// overwriting same-named files; subfolders are not copied. A missing destination folder or
        /// an unreadable file throws to the caller.
        /// </summary>
        public void CopyAddressBookContent(string sourceDirectory, string destinationDirectory)
        {
            string[] files = Directory.GetFiles(sourceDirectory);
            foreach (string s in files)
            {
                // Use static Path methods to extract only the file name from the path.
                string fileName = System.IO.Path.GetFileName(s);
                File.Copy(System.IO.Path.Combine(sourceDirectory, fileName), System.IO.Path.Combine(destinationDirectory , fileName), true);

            }
        }

        /// <summary>
        /// Makes a value usable inside a quoted LIKE pattern in a DataView RowFilter. The wildcards
        /// * and % and the bracket characters are wrapped in brackets so they match literally, and
        /// a single quote is doubled so it cannot end the literal. For example, O'Brien* becomes
        /// O''Brien[*]. Null or empty input gives an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            StringBuilder sbEscaped = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sbEscaped.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sbEscaped.Append("''");
                else
                    sbEscaped.Append(ch);
            }
            return sbEscaped.ToString();
        }

        private void pm_FillAddressBook()
        {
            DataTable dt_Temp = new DataTable();
            DataTable dt_Temp_Selected = null;
            try
            {
                gcGlobalConfiguration.SendLogs("Start of fill address book function");
                dt_Temp_Selected = ds_AddressBook.Tables[0];
                // Starts from an always-true condition so each optional clause can simply be
                // appended with And; with code 12 and an empty name the filter is 1=1 And CustNo
                // Like'%12%'.
                string strFilter = "1=1";
                if (sg_SearchCustCode != string.Empty)
                {
                    strFilter = strFilter + " And CustNo Like'%" + EscapeFilterValue(sg_SearchCustCode) + "%'";
                }
                if (sg_SearchCustName != string.Empty)
                {
                    strFilter = strFilter + " And CustName Like'%" + EscapeFilterValue(sg_SearchCustName) + "%'";
                }
                DataView dvCustomers = dt_Temp_Selected.DefaultView;
                dvCustomers.RowFilter = strFilter;
                dt_Temp = dvCustomers.ToTable();
                dgCustomers.ItemsSource = dt_Temp.DefaultView;
                // Header indexes assume the table's columns come in a fixed order with at least
                // six of them; fewer raises an exception that the catch below logs.
                dgCustomers.Columns[0].Header = "Cust. No.";
                dgCustomers.Columns[1].Header = "Title";
                dgCustomers.Columns[2].Header = "Customer Name";
                dgCustomers.Columns[4].Header = "Customer Company";
                dgCustomers.Columns[5].Header = "Street Address";
                // Hiding and widths are applied only when there are more than ten columns, since
                // indexes 9 and 10 would not exist otherwise.
                if (dgCustomers.Columns.Count > 10)
                {
                    dgCustomers.Columns[9].Visibility = Visibility.Hidden;
                    dgCustomers.Columns[10].Visibility = Visibility.Hidden;
                    dgCustomers.Columns[0].Width = 60;
                    dgCustomers.Columns[2].Width = 200;
                    dgCustomers.Columns[3].Width = 100;
                    dgCustomers.Columns[4].Width = 150;
                    dgCustomers.Columns[5].Width = 300;
                    dgCustomers.ColumnHeaderHeight = 20;
                }
                gcGlobalConfiguration.SendLogs("End of fill address book function");

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                if (dt_Temp != null)
                    dt_Temp.Dispose();
                if (dt_Temp_Selected != null)
                    dt_Temp_Selected.Dispose();
            }
        }

        private void dgCustomers_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GetGridData();
        }

        /// <summary>
        /// Select Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butSelect_Click(object sender, RoutedEventArgs e)
        {
            GetGridData();
        }

        /// <summary>
        /// Details are retrieved from the selected row in the grid
        /// </summary>
        private void GetGridData()
        {
            try
            {
                string strCustNo = string.Empty;
                string strTitle = string.Empty;
                string strCustName = string.Empty;
                string strSalutation = string.Empty;
                string strCompany = string.Empty;
                string strStreetAddress = string.Empty;
                string strCity = string.Empty;
                string strState = string.Empty;
                string strZIP = string.Empty;

                gcGlobalConfiguration.SendLogs("Start of GetGridData function");

                // With no row selected the cast gives null and indexing it throws; the catch logs
                // this and the window stays open.
                DataRowView SelectedItem = (DataRowView)dgCustomers.SelectedItem;
                if (SelectedItem[0] != null)
                    strCustNo = SelectedItem[0].ToString();
                if (SelectedItem[1] != null)
                    strTitle = SelectedItem[1].ToString();
                if (SelectedItem[2] != null)
                    strCustName = SelectedItem[2].ToString();
                if (SelectedItem[3] != null)
                    strSalutation = SelectedItem[3].ToString();
                if (SelectedItem[4] != null)
                    strCompany = SelectedItem[4].ToString();
                if (SelectedItem[5] != null)
                    strStreetAddress = SelectedItem[5].ToString();
                if (SelectedItem[6] != null)
                    strCity = SelectedItem[6].ToString();
                if (SelectedItem[7] != null)
                    strState = SelectedItem[7].ToString();
                if (SelectedItem[8] != null)
                    strZIP = SelectedItem[8].ToString();


                // Row positions 0 to 8 are passed in the constructor's argument order, so
                // reordering the table's columns changes which field each value lands in.
                clAddressBook = new cAddressBook(strCustNo, strTitle, strCustName, strSalutation, strCompany, strStreetAddress, strCity, strState, strZIP);
                // WPF allows setting DialogResult only on a window opened with ShowDialog;
                // otherwise it throws and the error is logged below.
                DialogResult = true;

                gcGlobalConfiguration.SendLogs("End of GetGridData function");
                Close();


            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
    }
}
