/*
 * Handles the customer and pricing side of the quotation window: finding, entering and saving
 * address-book contacts, switching between quotation items, picking optional equipment, and
 * turning quantity, base price and multiplier into per-item and total prices. Prices are kept in
 * labels and text boxes for each item, found by item number through GetLabel and GetTextbox. Those
 * values pass through a fixed chain: a selection change adjusts the item's base price,
 * CalculateNetAmount multiplies it by quantity, CalculateDiscount applies the multiplier, and the
 * grand total is written last. Work on the quotation goes to the temporary file
 * strTmpMELRONIXFile. Save As copies that file to a chosen path and clears blDirtyBit, and
 * ValidationGenerateQuotation needs both before a Word document may be built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

using word = Microsoft.Office.Interop.Word;

using BLL_MELRONIXClient;
using BLL_MELRONIX = BLL_MELRONIXClient.BLL_MELRONIX;

using MELRONIXStructure;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Data.SqlClient;
using MelronixComponents;
using System.Linq;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : Window
    {
        private void butSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each handler here logs a start and an end message, and sends any exception to
                // the error log instead of letting it reach the user.
                gcGlobalConfiguration.SendLogs("Start of button search click");
                SearchCustomer frmSearch = new SearchCustomer();
                frmSearch.ShowInTaskbar = false;
                frmSearch.Owner = this;
                // The text already typed in the two search boxes is passed on, so the search
                // dialog opens with those values.
                frmSearch.sg_SearchCustCode = txtSearchCustNo.Text;
                frmSearch.sg_SearchCustName = txtSearchCustName.Text;

                frmSearch.ShowDialog();
                // Nothing on the form changes unless the dialog closed with a true result.
                if (frmSearch.DialogResult == true)
                {
                    txtCustomerNo.Text = frmSearch.clAddressBook.CustNo;
                    txtCustTitle.Text = frmSearch.clAddressBook.CustTitle;
                    txtCustName.Text = frmSearch.clAddressBook.CustName;
                    txtSalutation.Text = frmSearch.clAddressBook.Salutation;
                    txtCompany.Text = frmSearch.clAddressBook.Company;
                    // AppendText adds to whatever the rich text box already holds, so the old
                    // address blocks are cleared first; otherwise a second search would join two
                    // addresses.
                    rtbStreetAddress.Document.Blocks.Clear();
                    rtbStreetAddress.AppendText(frmSearch.clAddressBook.StreetAddress);
                    txtCity.Text = frmSearch.clAddressBook.City;
                    txtState.Text = frmSearch.clAddressBook.State;
                    txtZIP.Text = frmSearch.clAddressBook.ZIP;
                }
                gcGlobalConfiguration.SendLogs("End of button search click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butAddContact_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button add contact click");
                // Empties the address fields and sets smFlag, which butSaveContact_Click later
                // passes as the mode to fbm_AddUpdateCustomer.
                ClearControlsAddressBook();
                smFlag = "A";
                butSaveContact.IsEnabled = true;
                gcGlobalConfiguration.SendLogs("End of button add contact click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button Reset click");

                // Only the customer and address fields are emptied. smFlag and the Save Contact
                // button stay as they were.
                txtCity.Text = string.Empty;
                txtCompany.Text = string.Empty;
                txtCustName.Text = string.Empty;
                txtCustomerNo.Text = string.Empty;
                txtCustTitle.Text = string.Empty;
                txtSalutation.Text = string.Empty;
                txtState.Text = string.Empty;
                txtZIP.Text = string.Empty;
                rtbStreetAddress.Document.Blocks.Clear();
                // Focus goes back to the customer number, the first field ValidationAddressBook
                // checks.
                txtCustomerNo.Focus();

                gcGlobalConfiguration.SendLogs("End of button Reset click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void butSaveContact_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button save contact click");
                string strMsg = string.Empty;
                // The record is saved only when customer number and name are present. The file
                // copy further down still runs when validation fails.
                if (ValidationAddressBook())
                {
                    // The street address sits in a rich text box, so its plain text is read
                    // through a TextRange that spans the whole document and is then trimmed like
                    // the other fields.
                    cl_AddressBook = new cAddressBook(txtCustomerNo.Text.Trim(), txtCustTitle.Text.Trim(), txtCustName.Text.Trim(), txtSalutation.Text.Trim(), txtCompany.Text.Trim(), new System.Windows.Documents.TextRange(rtbStreetAddress.Document.ContentStart, rtbStreetAddress.Document.ContentEnd).Text.Trim(), txtCity.Text.Trim(), txtState.Text.Trim(), txtZIP.Text.Trim());
                    if (BLL_MELRONIX.fbm_AddUpdateCustomer(strXMLAddressBook, cl_AddressBook, smFlag))
                    {
                        // The confirmation appears only when fbm_AddUpdateCustomer returns true. A
                        // false result shows nothing, but the data set is still reloaded.
                        MessageBox.Show("Record Saved", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    // Reloading the data set from the address-book XML lets later reads of
                    // dsAddressBook see the record that was just saved.
                    dsAddressBook = null;
                    dsAddressBook = BLL_MELRONIX.GetDataSetFromXML(strXMLAddressBook);
                }

                // After every save attempt, the files in the configured address-book folder are
                // mirrored into an AddressBook folder under the user's local application data.
                string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // Create AddressBook directory in LocalApplicationData if it doesn't exist
                string addressBookDirectory = System.IO.Path.Combine(appDataFolder, "AddressBook");
                // CreateDirectory is called only when the folder is missing, so an existing copy
                // is reused and its files are overwritten below.
                if (!Directory.Exists(addressBookDirectory))
                {
                    Directory.CreateDirectory(addressBookDirectory);
                }

                // Source directory
                string sourceDirectory = gcGlobalConfiguration.strAddressBook;

                // Copy contents to AddressBook directory
                CopyAddressBookContent(sourceDirectory, addressBookDirectory);

                // If the source folder named by strAddressBook is missing, GetFiles throws inside
                // CopyAddressBookContent, and the catch below logs the error.
                gcGlobalConfiguration.SendLogs("End of button save contact click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }


        /// <summary>
        /// Copies only the files at the top level of the source folder. Subfolders are not copied,
        /// and a file that already exists in the destination is overwritten because the overwrite
        /// argument is true.
        /// </summary>
        public void CopyAddressBookContent(string sourceDirectory, string destinationDirectory)
        {
            string[] files = System.IO.Directory.GetFiles(sourceDirectory);
            foreach (string file in files)
            {
                string fileName = System.IO.Path.GetFileName(file);
                // The source path is rebuilt from the folder and the bare file name, which gives
                // the same path that GetFiles returned.
                System.IO.File.Copy(System.IO.Path.Combine(sourceDirectory, fileName), System.IO.Path.Combine(destinationDirectory, fileName), true);
            }
        }

        /// <summary>
        /// Checks the customer number first and the name second. It stops at the first empty field,
        /// puts the cursor there and returns false, so at most one message is shown.
        /// </summary>
        private bool ValidationAddressBook()
        {
            if (txtCustomerNo.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter Customer Number.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Hand);
                txtCustomerNo.Focus();
                return false;
            }
            else if (txtCustName.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter Customer Name.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Hand);
                txtCustName.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks, in order: a customer number is entered; that number exists in dtCustomer; every
        /// quantity passes ValidateQuantity; and the quotation has been saved with no unsaved
        /// changes since. The first failure shows its message and returns false.
        /// </summary>
        private bool ValidationGenerateQuotation(DataTable dtCustomer)
        {
            if (txtCustomerNo.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Select Customer.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                txtCustomerNo.Focus();
                return false;
            }
            else
            {
                if (dtCustomer != null && dtCustomer.Rows.Count > 0)
                {
                    // Single quotes are doubled so that the number works as a literal in the
                    // DataTable filter. For example, O'Neil becomes 'O''Neil' instead of closing
                    // the string early.
                    int intCount = dtCustomer.Select(string.Format("CustNo = '{0}'",
                    txtCustomerNo.Text.Trim().Replace("'", "''"))).Count();
                    // A count of zero means the typed number is not among the address-book rows,
                    // even if it was typed by hand rather than chosen through search.
                    if (intCount <= 0)
                    {
                        MessageBox.Show("Customer number " + txtCustomerNo.Text.Trim() +
                        " is not valid.", "Error", MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                        txtCustomerNo.Focus();
                        return false;
                    }
                }
                else
                {
                    // A null or empty customer table means no contact has been saved yet, so the
                    // user is asked to save one before going on.
                    MessageBox.Show("Please save the customer in address book.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtCustomerNo.Focus(); 
                    return false;
                }


                if (!ValidateQuantity())
                    return false;

                // strSavedMELRONIXFile is set only by Save As, and Save As also clears blDirtyBit.
                // A quotation that was never saved, or was changed after saving, is therefore
                // refused.
                if (strSavedMELRONIXFile == string.Empty || blDirtyBit == true)
                {
                    MessageBox.Show("Please save the quotation.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtCustomerNo.Focus();
                    return false;
                }
            }

            return true;
        }

        private void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every data object is declared outside the try so that the finally block can dispose
            // whichever ones were created, even after an exception.
            DataSet dsQuotation = new DataSet();
            DataTable dtQuotation = null, dtOptEquipChild = null, dtOptionalEquipment = null, dtMasterData = null;

            try
            {
                gcGlobalConfiguration.SendLogs("Start of lstItem click");
                string strListBoxItem = string.Empty;
                int intItemSelected = 0;

                // An index of -1 means nothing is selected, for example while the list is being
                // cleared, and then the handler does nothing.
                if (lstItems.SelectedIndex > -1)
                {
                    object item = lstItems.SelectedItem;
                    if (item != null)
                    {
                        strListBoxItem = item.ToString();
                    }

                    // The item number is read from the list text after its first six characters.
                    // Text that does not parse gives item 0. Text shorter than six characters
                    // makes Substring throw, and the catch logs that.
                    if (!int.TryParse(strListBoxItem.Substring(6), out intItemSelected))
                    {
                        intItemSelected = 0;
                    }

                    object[] items;
                    string strItemNumber;
                    int intItemNo;

                    // RemovedItems holds the item being left. Its number is parsed the same way
                    // and passed to ManipulateQuoteXML with "I" before the temporary file is read
                    // below.
                    if (e.RemovedItems.Count > 0)
                    {
                        items = (object[])e.RemovedItems;
                        if (items != null)
                        {
                            strItemNumber = items[0].ToString();
                            intItemNo = 0;
                            if (!int.TryParse(strItemNumber.Substring(6), out intItemNo))
                                intItemNo = 0;
                            if (intItemNo > 0)
                                ManipulateQuoteXML(intItemNo.ToString(), "I");
                        }
                    }

                    // The item's data is loaded only when the temporary quotation file exists.
                    // Otherwise only the label and text-box state further down are updated.
                    if (System.IO.File.Exists(strTmpMELRONIXFile))
                    {
                        dsQuotation = BLL_MELRONIX.GetDataSetFromXML(strTmpMELRONIXFile);
                        if (dsQuotation != null)
                        {
                            // Each table is taken only if the XML produced it, so a quotation
                            // without optional equipment leaves those variables null.
                            if (dsQuotation.Tables.Contains("Item")) dtQuotation = dsQuotation.Tables["Item"];
                            if (dsQuotation.Tables.Contains("OptEquipChild")) dtOptEquipChild = dsQuotation.Tables["OptEquipChild"];
                            if (dsQuotation.Tables.Contains("OptionalEquipment")) dtOptionalEquipment = dsQuotation.Tables["OptionalEquipment"];
                            if (dsQuotation.Tables.Contains("MasterData")) dtMasterData = dsQuotation.Tables["MasterData"];

                            // The Item table is matched on its Element column against the selected
                            // item number. If there is a row, the stored item is opened into the
                            // controls.
                            if (dtQuotation.Select(string.Format("Element='{0}'", intItemSelected.ToString())).Count() > 0)
                            {
                                OpenQuotationItem(dtQuotation, dtOptEquipChild, dtOptionalEquipment, intItemSelected.ToString(), dtMasterData);
                            }
                            else
                            {
                                // An item with no stored row gets the category selection handler
                                // run for it, so it starts from the current category. This is
                                // skipped while blOpenFlag is set.
                                if (!blOpenFlag)
                                    lstCategory_SelectionChanged(sender, e);
                            }
                        }
                    }

                    // The selected item's number label gets the full list text, for example the
                    // same text that was just parsed.
                    Label lblItemNoLabel = GetLabel(intItemSelected, "lblItemNo");
                    if (lblItemNoLabel != null) lblItemNoLabel.Content = strListBoxItem;

                    // Called with the selected item number, after the item's data has been loaded.
                    EnableDisableTextbox(intItemSelected);
                    gcGlobalConfiguration.SendLogs("End of lstItem click");
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                //Checking dispose of dataset is null or not.
                if (dsQuotation != null) dsQuotation.Dispose();

                //Checking dispose of datatable is null or not.
                if (dtQuotation != null) dtQuotation.Dispose();
                // These tables belong to dsQuotation, which was disposed just above. Each one is
                // still disposed separately when present.
                if (dtOptEquipChild != null) dtOptEquipChild.Dispose();
                if (dtOptionalEquipment != null) dtOptionalEquipment.Dispose();
                if (dtMasterData != null) dtMasterData.Dispose();
            }
        }

        /// <summary>
        /// Builds the three Word pages of a quotation (cover, quotation and specification) from the
        /// given quotation XML, the address-book XML and the settings table. Each page is written
        /// to its own file in the configured document folder.
        /// </summary>
        private void GenerateQuotationDocument(string sl_QuotationXML)
        {
            DataTable dtQuotation = null, dtOptEquipChild = null, dtOptionalEquipment = null, dtMasterData = null;
            DataSet dsQuotation = null, dsAddressBook = null;
            // Word is started before the try so that the finally block can always quit it and
            // release the COM object, even when generation fails part way.
            word.Application objWord = new word.Application();
            objWord.Visible = false;
            gcGlobalConfiguration.SendLogs("Open GenerateQuotationDocument");
            WordDocumentGeneration wordDocumentGeneration = new WordDocumentGeneration();
            try
            {
                gcGlobalConfiguration.SendLogs("Start of GenerateQuotationDocument");
                #region Preprocess
                // File names are the document folder joined directly to the trimmed quotation name
                // and a suffix. For example, quotation Q100 gives Q100 CoverPage.doc, Q100
                // QuotationPage.doc, Q100 SpecificationPage.doc and Q100.doc.
                strCoverPage = gcGlobalConfiguration.strQuotationDocumentPath + txtQuotation.Text.Trim() + " CoverPage.doc";
                strQuotation = gcGlobalConfiguration.strQuotationDocumentPath + txtQuotation.Text.Trim() + " QuotationPage.doc";
                strSpecification = gcGlobalConfiguration.strQuotationDocumentPath + txtQuotation.Text.Trim() + " SpecificationPage.doc";
                strFullQuotationDoc = gcGlobalConfiguration.strQuotationDocumentPath + txtQuotation.Text.Trim() + ".doc";
                
                // Any files left from an earlier run under the same names are deleted first, so no
                // page from an older generation survives next to the new ones.
                if (System.IO.File.Exists(strCoverPage)) System.IO.File.Delete(strCoverPage);
                if (System.IO.File.Exists(strQuotation)) System.IO.File.Delete(strQuotation);
                if (System.IO.File.Exists(strSpecification)) System.IO.File.Delete(strSpecification);
                if (System.IO.File.Exists(strFullQuotationDoc)) System.IO.File.Delete(strFullQuotationDoc);
                #endregion
                dsQuotation = BLL_MELRONIX.GetDataSetFromXML(sl_QuotationXML);
                // This local dsAddressBook hides the form field of the same name, so the disposal
                // in the finally block affects only this copy.
                dsAddressBook = BLL_MELRONIX.GetDataSetFromXML(strXMLAddressBook);

                #region Tables
                if (dsQuotation.Tables.Contains("Item")) dtQuotation = dsQuotation.Tables["Item"];
                if (dsQuotation.Tables.Contains("OptEquipChild")) dtOptEquipChild = dsQuotation.Tables["OptEquipChild"];
                if (dsQuotation.Tables.Contains("OptionalEquipment")) dtOptionalEquipment = dsQuotation.Tables["OptionalEquipment"];
                if (dsQuotation.Tables.Contains("MasterData")) dtMasterData = dsQuotation.Tables["MasterData"];
                #endregion
                #region Generation
                // The pages are produced in order: cover, quotation, specification. The cover also
                // gets the address book and the current net-or-list wording from
                // CheckNetLISTAmount.
                wordDocumentGeneration.AddCoverPage(objWord, dtMasterData, dtQuotation, dsSettings.Tables[0], dsAddressBook, strCoverPage, CheckNetLISTAmount());
                wordDocumentGeneration.AddQuotationPage(objWord, dtQuotation, dtOptionalEquipment, dtOptEquipChild, dsSettings.Tables[0], strQuotation);
                wordDocumentGeneration.AddSpecificationPage(objWord, dtQuotation, dtOptionalEquipment, dtOptEquipChild, strSpecification);
                #endregion
                gcGlobalConfiguration.SendLogs("End of GenerateQuotationDocument");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // Setting the helper reference to null only drops the local reference; the helper
                // itself is not disposed.
                if (wordDocumentGeneration != null) wordDocumentGeneration = null;

                //Checking dispose of dataset is null or not.
                if (dsQuotation != null) dsQuotation.Dispose();
                if (dsAddressBook != null) dsAddressBook.Dispose();

                //Checking dispose of datatable is null or not.
                if (dtQuotation != null) dtQuotation.Dispose();
                if (dtOptEquipChild != null) dtOptEquipChild.Dispose();
                if (dtOptionalEquipment != null) dtOptionalEquipment.Dispose();
                if (dtMasterData != null) dtMasterData.Dispose();

                gcGlobalConfiguration.SendLogs("End of GenerateQuotationDocument");


                object objMiss = System.Reflection.Missing.Value;
                // Quit is called with Missing for its three optional arguments, which leaves
                // Word's defaults for saving and format.
                objWord.Quit(ref objMiss, ref objMiss, ref objMiss);

                //Marshal is use to describes an object. When an out-of-process or cross-run time call is made, 
                //the parameter is marshaled using the information in the metadata to package the method 
                //parameters and send them between run-time domains
                if (System.Runtime.InteropServices.Marshal.IsComObject(objWord)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objWord);

                //--------------------Releasing resources by using GC collec-------------
                GC.Collect();
            }
        }

        private void butNewQuotation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button new quotation click");
                int intCount = lstItems.Items.Count;
                // The name and title are cleared and the temporary file is deleted before the
                // lists are rebuilt, so nothing from the old quotation can be reloaded when the
                // item list changes.
                txtQuotation.Text = string.Empty;
                Title = gcGlobalConfiguration.strProjectName + " - " + txtQuotation.Text;

                if (File.Exists(strTmpMELRONIXFile))
                    File.Delete(strTmpMELRONIXFile);

                // The quantity grid loses all its rows and shrinks to a small fixed height before
                // the first item is added again.
                grdQuantity.Children.Clear();
                grdQuantity.Height = 5;
                lstItems.Items.Clear();
                // butNewItem_Click runs first, on the emptied item list, and NewQuotation then
                // resets the remaining controls.
                butNewItem_Click(sender, e);
                NewQuotation();

                // Save As stays off for a new quotation until something enables it again.
                butSaveAs.IsEnabled = false;
                gcGlobalConfiguration.SendLogs("End of button new quotation click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void NewQuotation()
        {
            try
            {
                // blOpenFlag is cleared so that the selection handlers treat later changes as user
                // edits, not as the loading of a saved file.
                blOpenFlag = false;
                ClearAllControls();
                ClearControlsAddressBook();

                // Setting the category to -1 before 0 makes sure a selection change is raised even
                // if the first category was already selected.
                lstCategory.SelectedIndex = -1;
                if (lstCategory.Items.Count > 0)
                    lstCategory.SelectedIndex = 0;

                lblTotalAmount.Content = string.Empty;

                txtQuotation.Focus();

                // Deleting is allowed only while more than one item exists, so the last item
                // cannot be removed.
                if (lstItems.Items.Count > 1)
                {
                    butDeleteItem.IsEnabled = true;
                }
                else
                {
                    butDeleteItem.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Resets the specification text, the model base price boxes, the hidden filtration panel,
        /// the main quotation number and the running optional-equipment price to zero.
        /// </summary>
        private void ClearAllControls()
        {
            tbSpecification.Text = string.Empty;
            txtModelBasePrice.Text = string.Empty;
            txtTMPModelBasePrice.Text = string.Empty;
            spFiltrationSizing.Visibility = Visibility.Hidden;
            strMainQuotationNo = string.Empty;
            dblOptionalEquipmentPrice = 0.0;
        }

        private void butSaveAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button save as quotation click");
                string newFile;
                SaveFileDialog objSFD = new SaveFileDialog();
                // The dialog suggests the quotation name as the file name and accepts only the
                // .zks extension.
                objSFD.DefaultExt = ".zks";
                objSFD.Filter = "MELRONIX File (.zks)|*.zks";
                objSFD.FileName = txtQuotation.Text;
                // When the first settings row has a Config path that exists on disk, the dialog
                // opens there. Otherwise it opens in its default folder.
                if (dsSettings.Tables[0].Rows[0]["Config"].ToString() != string.Empty)
                {
                    string strSavePath = (dsSettings.Tables[0].Rows[0]["Config"].ToString());
                    if (System.IO.Directory.Exists(strSavePath))
                        objSFD.InitialDirectory = Path.GetFullPath(strSavePath);
                }

                if (objSFD.ShowDialog() == true)
                {
                    newFile = objSFD.FileName;
                    // Saving is a copy of the temporary working file to the chosen path,
                    // overwriting any file already there. The temporary file remains the one that
                    // edits go to.
                    File.Copy(strTmpMELRONIXFile, newFile, true);
                    strSavedMELRONIXFile = newFile;
                    Title = System.IO.Path.GetFileNameWithoutExtension(newFile);
                    // Clearing blDirtyBit, together with the stored path, is what
                    // ValidationGenerateQuotation checks before a document may be generated.
                    blDirtyBit = false;
                }
                gcGlobalConfiguration.SendLogs("End of button save as quotation click");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Finds the first list entry whose OEId and EquipType properties, read by reflection and
        /// compared as text, equal the given values. That entry is added to the selection, and the
        /// search stops.
        /// </summary>
        private void SelectOptionalEquipmentItem(string strOEID, string strTypeID, ListBox lstOptionEquip)
        {
            try
            {
                foreach (object item in lstOptionEquip.Items)
                {
                    string strOEItem = item.GetType().GetProperty("OEId").GetValue(item, null).ToString();
                    string strEquipmentTypeItem = item.GetType().GetProperty("EquipType").GetValue(item, null).ToString();

                    if (strOEItem == strOEID && strEquipmentTypeItem == strTypeID)
                    {
                        // Adding to SelectedItems raises the list's SelectionChanged event, so
                        // OptionalEquipmentChanged runs for this item just as if it had been
                        // clicked.
                        lstOptionEquip.SelectedItems.Add(item);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Runs on every selection change in an optional-equipment list. For an added item, it
        /// syncs the cooling radio buttons and applies the inclusive and exclusive rules of the
        /// current model. Then it removes Standard entries, adjusts the item's base price,
        /// recalculates prices and marks the quotation as changed.
        /// </summary>
        private void OptionalEquipmentChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListBox listbox = (ListBox)sender;
                // The list named lst12 can raise this event before it has an ItemsSource; such a
                // call returns at once without changing any price.
                if (listbox.Name == "lst12")
                {
                    if (listbox.ItemsSource == null)
                    {
                        return;
                    }
                }
                gcGlobalConfiguration.SendLogs("Start of OptionalEquipmentChanged");
                ListBox lstOptionEquip = sender as ListBox;
                ListBox lstOptional;
                string strOptEquipType = string.Empty;
                int intModelSelect = 0, intOESelected = 0;
                string strEquipType = string.Empty;
                object item = lstModels.SelectedItem;
                string strMainType = string.Empty;
                string strIncludeExclude = string.Empty;

                if (item != null)
                    intModelSelect = (int)item.GetType().GetProperty("ModelId").GetValue(item, null);
                item = null;

                if (e.AddedItems.Count > 0)
                {
                    object[] items = (object[])e.AddedItems;
                    if (items != null)
                    {
                        // Only the first added item is examined, even when one change adds
                        // several.
                        cOptEquipment cl_OptEquipment = (cOptEquipment)items[0];
                        if (cl_OptEquipment != null)
                        {
                            intOESelected = (int)cl_OptEquipment.GetType().GetProperty("OEId").GetValue(cl_OptEquipment, null);
                            strEquipType = cl_OptEquipment.GetType().GetProperty("EquipType").GetValue(cl_OptEquipment, null).ToString();
                            string strOptionalEquipmentName = cl_OptEquipment.GetType().GetProperty("OptEqupName").GetValue(cl_OptEquipment, null).ToString();

                            // The Pneumatic Control notice is shown only for a user's pick, not
                            // while a saved quotation is being loaded.
                            if (!blOpenFlag)
                            {
                                if (strOptionalEquipmentName == "Pneumatic Control")
                                {
                                    MessageBox.Show(gcGlobalConfiguration.strPneumaticMsg, gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                            }

                            // The radio buttons follow the chosen option only while at least one
                            // of them is visible. The names are compared in upper case, so "Air
                            // cooled" also matches.
                            if (rbAirCooled.Visibility == System.Windows.Visibility.Visible || rbWaterCooled.Visibility == System.Windows.Visibility.Visible)
                            {
                                if (strOptionalEquipmentName.ToUpper() == "AIR COOLED")
                                {
                                    rbAirCooled.IsChecked = true;
                                }
                                else if (strOptionalEquipmentName.ToUpper() == "WATER COOLED")
                                {
                                    rbWaterCooled.IsChecked = true;
                                }
                            }
                        }
                    }

                    DataRow[] drIncExl = null;
                    int Icounter = 0;

                    // blIncExlItem stops this block from running again while it is running.
                    // Selecting or deselecting related items below raises this same handler, and
                    // without the flag each of those would apply the rules once more.
                    if (!blIncExlItem)
                    {
                        blIncExlItem = true;
                        cOptEquipment cl_OptEquipm = null;
                        // The rule table for this model and option is kept in dtEncExl. Rows for
                        // the chosen OEId give its rule groups.
                        dtEncExl = BLL_MELRONIX.OptionalEquipIncExl(gcGlobalConfiguration.strConnectionString, intModelSelect, intOESelected);
                        if (dtEncExl.Rows.Count > 0)
                        {
                            drIncExl = dtEncExl.Select("OEId = " + intOESelected);

                            if (drIncExl.Count() > 0)
                            {
                                for (Icounter = 0; Icounter <= drIncExl.Count() - 1; Icounter++)
                                {
                                    // Every row that shares the chosen row's InclusiveExclusive
                                    // value belongs to the same group, and the chosen row's Flag
                                    // decides what happens to the others. For example, Yes on the
                                    // chosen option selects the others in its group, and No
                                    // deselects them.
                                    DataRow[] drIncExlOE = dtEncExl.Select("InclusiveExclusive = " + drIncExl[Icounter]["InclusiveExclusive"]);

                                    foreach (DataRow drIncExlRow in drIncExlOE)
                                    {
                                        strIncludeExclude = drIncExl[Icounter]["Flag"].ToString();
                                        strMainType = drIncExl[Icounter]["OptionalEquipmentType"].ToString();
                                        strOptEquipType = drIncExlRow["OptionalEquipmentType"].ToString();
                                        int intOEID = 0;

                                        // A related option of the same type lives in the list that
                                        // raised the event. Any other type is found by GetListBox;
                                        // if no list is found for it, the row is skipped.
                                        if (strMainType == strOptEquipType)
                                            lstOptional = lstOptionEquip;
                                        else
                                            lstOptional = GetListBox(strOptEquipType);

                                        if (lstOptional != null)
                                        {
                                            if (!int.TryParse(drIncExlRow["OEId"].ToString(), out intOEID)) intOEID = 0;
                                            cl_OptEquipm = CheckItemInListBox(lstOptional, intOEID.ToString(), "OEId");

                                            if (cl_OptEquipm != null)
                                            {
                                                if (strIncludeExclude == "Yes")
                                                {
                                                    // The option that was just picked is never selected
                                                    // again or removed by its own rule.
                                                    if (intOEID != intOESelected)
                                                    {
                                                        lstOptional.SelectedItems.Add(cl_OptEquipm);
                                                    }
                                                }
                                                else if (strIncludeExclude == "No")
                                                {
                                                    if (intOESelected != intOEID)
                                                    {
                                                        lstOptional.SelectedItems.Remove(cl_OptEquipm);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The guard is cleared both here and in the catch, so an exception during
                        // the rules cannot leave it set and block every later change.
                        blIncExlItem = false;
                    }
                }

                // These run for removals as well as additions, and in this order: the base price
                // must change before RefreshCalculation turns it into net and extended prices.
                RemoveListItems(e, lstOptionEquip);
                AddOptionalEquipPrice(e);
                RefreshCalculation();
                gcGlobalConfiguration.SendLogs("End of OptionalEquipmentChanged");
                DirtyBit();
            }
            catch (Exception ex)
            {
                blIncExlItem = false;
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// When an added option's name does not contain "Standard", every selected entry in the
        /// same list whose name contains "Standard" is deselected, so a standard choice and a
        /// specific one are not both selected. Each deselection raises the selection handler again.
        /// </summary>
        private void RemoveListItems(SelectionChangedEventArgs e, ListBox lstOptionalEqui)
        {
            try
            {
                object[] items;
                if (e.AddedItems.Count > 0)
                {
                    items = (object[])e.AddedItems;
                    if (items != null)
                    {
                        cOptEquipment cl_OptEquipment = (cOptEquipment)items[0];
                        if (!cl_OptEquipment.OptEqupName.Contains("Standard"))
                        {
                            foreach (object item in lstOptionalEqui.Items)
                            {
                                string strItemType = item.GetType().GetProperty("OptEqupName").GetValue(item, null).ToString();
                                if (strItemType.Contains("Standard"))
                                {
                                    lstOptionalEqui.SelectedItems.Remove(item);
                                }
                            }
                            return;
                        }
                    }
                }
                items = null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Adjusts the selected item's base price by the price of the first added option, and then
        /// by the price of the first removed option. For example, a base of 1000.00 with a 250
        /// option added becomes 1250.00 and shows as "$ 1,250.00".
        /// </summary>
        private void AddOptionalEquipPrice(SelectionChangedEventArgs e)
        {
            double dblAdditionalPrice = 0.0, dblItemBasePrice = 0.0;
            object[] items;
            cOptEquipment cl_OptEquipment;
            int intItemSelected = 0;

            try
            {
                intItemSelected = GetSelectedItemNo();
                if (e.AddedItems.Count > 0)
                {
                    items = (object[])e.AddedItems;
                    if (items != null)
                    {
                        cl_OptEquipment = (cOptEquipment)items[0];

                        // A price that cannot be parsed counts as 0, so the base price is left as
                        // it was.
                        if (!double.TryParse(cl_OptEquipment.Price.ToString(), out dblAdditionalPrice)) dblAdditionalPrice = 0;

                        //****************Item Base Price********************
                        Label lblItemBasePrice = GetLabel(intItemSelected, "lblTmpBasePrice");
                        if (lblItemBasePrice != null)
                        {
                            if (!double.TryParse(lblItemBasePrice.Content.ToString(), out dblItemBasePrice)) dblItemBasePrice = 0;
                            // The hidden label lblTmpBasePrice holds a plain "0.00" number without
                            // separators or a symbol, so it can be parsed again on the next
                            // change. The visible lblBasePrice gets the formatted dollar text.
                            lblItemBasePrice.Content = (dblItemBasePrice + dblAdditionalPrice).ToString("0.00");

                            Label lblItemTotalBasePrice = GetLabel(intItemSelected, "lblBasePrice");
                            lblItemTotalBasePrice.Content = "$ " + (dblItemBasePrice + dblAdditionalPrice).ToString("#,0.00", CultureInfo.InvariantCulture);
                        }
                    }
                }

                items = null;
                if (e.RemovedItems.Count > 0)
                {
                    items = (object[])e.RemovedItems;
                    if (items != null)
                    {
                        cl_OptEquipment = (cOptEquipment)items[0];
                        if (!double.TryParse(cl_OptEquipment.Price.ToString(), out dblAdditionalPrice)) dblAdditionalPrice = 0;

                        //****************Item Base Price********************
                        Label lblItemBasePrice = GetLabel(intItemSelected, "lblTmpBasePrice");
                        if (lblItemBasePrice != null)
                        {
                            if (!double.TryParse(lblItemBasePrice.Content.ToString(), out dblItemBasePrice)) dblItemBasePrice = 0;
                            // A removed option subtracts its price the same way. With 1250.00 and
                            // the 250 option removed, the result is 1000.00.
                            lblItemBasePrice.Content = (dblItemBasePrice - dblAdditionalPrice).ToString("0.00");

                            Label lblItemTotalBasePrice = GetLabel(intItemSelected, "lblBasePrice");
                            lblItemTotalBasePrice.Content = "$ " + (dblItemBasePrice - dblAdditionalPrice).ToString("#,0.00", CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// When the multiplier box loses focus, the price caption is refreshed, the multiplier is
        /// applied to the selected item, and the grand total is rewritten.
        /// </summary>
        private void txtDiscount_LostFocus(object sender, RoutedEventArgs e)
        {
            string strListBoxItem = string.Empty;
            try
            {
                if (lstItems.SelectedIndex > -1)
                {
                    int intItemSelected;
                    object item = lstItems.SelectedItem;
                    if (item != null)
                    {
                        strListBoxItem = item.ToString();

                        // The item number is parsed from the list text in the same way as in
                        // lstItems_SelectionChanged.
                        if (!int.TryParse(strListBoxItem.Substring(6), out intItemSelected))
                        {
                            intItemSelected = 0;
                        }

                        lblPriceLabel.Content = CheckNetLISTAmount() + " Price";
                        CalculateDiscount(intItemSelected);
                        lblTotalAmount.Content = "$ " + CalculateTotalExtPrice().ToString("#,0.00", CultureInfo.InvariantCulture);
                        DirtyBit();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Turns the item's net price into its extended price using the multiplier in txtDiscount.
        /// A value between 0 and 1 multiplies the price; 0, 1, negative or unreadable input leaves
        /// the net price unchanged; anything above 1 is rejected and reset to 0.
        /// </summary>
        private void CalculateDiscount(int intItemSelected)
        {
            // blKeyPressed records whether Enter is held down at the moment this runs.
            blKeyPressed = Keyboard.IsKeyDown(Key.Enter);
            double dblDiscount = 0.0, dblNetAmount = 0.0;
            try
            {
                //****************Item Discount********************
                TextBox txtDiscount = GetTextbox(intItemSelected, "txtDiscount");
                if (txtDiscount != null) if (!double.TryParse(txtDiscount.Text, out dblDiscount)) dblDiscount = 0;

                //****************Item Net Price********************
                Label lblItemNetPrice = GetLabel(intItemSelected, "lblNetPrice");
                // lblNetPrice holds text such as "$ 1,000.00". The first two characters are
                // skipped before parsing, and text that does not parse counts as 0.
                if (lblItemNetPrice != null) if (!double.TryParse(lblItemNetPrice.Content.ToString().Substring(2), out dblNetAmount)) dblNetAmount = 0;

                if (dblDiscount > 1)
                {
                    // A multiplier above 1 resets the box to 0 and leaves both extended-price
                    // labels unchanged.
                    MessageBox.Show("Multiplier Cannot be greater than 1. Please enter valid multiplier.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtDiscount.Text = "0";
                    txtDiscount.Focus();
                }
                else
                {
                    Label lblItemExtPrice = GetLabel(intItemSelected, "lblExtPrice");
                    Label lblTmpItemExtPrice = GetLabel(intItemSelected, "lblTmpExtPrice");
                    if (dblDiscount > 0 && dblDiscount < 1)
                    {
                        // For example, a net price of 1000 with multiplier 0.9 gives an extended
                        // price of "$ 900.00". lblTmpExtPrice keeps the unformatted number next to
                        // the display text.
                        if (lblItemExtPrice != null) lblItemExtPrice.Content = "$ " + (dblNetAmount * dblDiscount).ToString("#,0.00", CultureInfo.InvariantCulture);
                        if (lblTmpItemExtPrice != null) lblTmpItemExtPrice.Content = (dblNetAmount * dblDiscount);
                    }
                    else
                    {
                        // A multiplier of 0 or 1, or a negative one, makes the extended price
                        // equal to the net price.
                        if (lblItemExtPrice != null) lblItemExtPrice.Content = "$ " + dblNetAmount.ToString("#,0.00", CultureInfo.InvariantCulture);
                        if (lblTmpItemExtPrice != null) lblTmpItemExtPrice.Content = dblNetAmount;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void txtQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            RefreshCalculation();
        }

        /// <summary>
        /// Recalculates the selected item in a fixed order: CalculateNetAmount writes lblNetPrice,
        /// CalculateDiscount then reads it, and the total comes last, once the item's extended
        /// price is current.
        /// </summary>
        private void RefreshCalculation()
        {
            string strListBoxItem = string.Empty;
            try
            {
                if (lstItems.SelectedIndex > -1)
                {
                    // The item number comes from GetSelectedItemNo rather than from parsing the
                    // list text here.
                    int intItemSelected = GetSelectedItemNo();
                    CalculateNetAmount(intItemSelected);
                    CalculateDiscount(intItemSelected);
                    lblTotalAmount.Content = "$ " + CalculateTotalExtPrice().ToString("#,0.00", CultureInfo.InvariantCulture);
                    DirtyBit();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Sets the item's net and extended prices to quantity times the hidden base price. For
        /// example, 3 × 1250.00 gives "$ 3,750.00". The extended price is set before any
        /// multiplier, so CalculateDiscount must run afterwards.
        /// </summary>
        private void CalculateNetAmount(int intItemSelected)
        {
            try
            {
                int intQuantity = 0;
                double dblBasePrice = 0.0;

                //****************Item Quanitity********************
                TextBox txtItemQuantity = GetTextbox(intItemSelected, "txtQuantity");
                // A quantity that is not a whole number is treated as 0, which makes every price
                // for the item zero.
                if (txtItemQuantity != null) if (!int.TryParse(txtItemQuantity.Text, out intQuantity)) intQuantity = 0;

                //****************Item Base Price********************
                Label lblItemBasePrice = GetLabel(intItemSelected, "lblTmpBasePrice");
                if (lblItemBasePrice != null) if (!double.TryParse(lblItemBasePrice.Content.ToString(), out dblBasePrice)) dblBasePrice = 0;

                //****************Item Net Price********************
                Label lblItemNetPrice = GetLabel(intItemSelected, "lblNetPrice");
                if (lblItemNetPrice != null) lblItemNetPrice.Content = "$ " + (intQuantity * dblBasePrice).ToString("#,0.00", CultureInfo.InvariantCulture);

                //****************Item Ext Price********************
                Label lblItemExtPrice = GetLabel(intItemSelected, "lblExtPrice");
                if (lblItemExtPrice != null) lblItemExtPrice.Content = "$ " + (intQuantity * dblBasePrice).ToString("#,0.00", CultureInfo.InvariantCulture);

                Label lblTmpItemExtPrice = GetLabel(intItemSelected, "lblTmpExtPrice");
                // The unformatted product is stored in lblTmpExtPrice, matching what
                // CalculateDiscount writes there when no multiplier applies.
                if (lblTmpItemExtPrice != null) lblTmpItemExtPrice.Content = (intQuantity * dblBasePrice);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
    }
}
