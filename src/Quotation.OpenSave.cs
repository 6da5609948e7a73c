/*
 * Opens a saved quotation file into the Quotation window and saves the current quotation back out.
 * Opening copies the picked .zks file over the temporary working file and reads it into a DataSet.
 * It then rebuilds one quantity row per item with prices, discounts and a total, and loads one
 * item's category, model, optional equipment, customer and sizing values into the editor. Saving
 * checks the quotation number, passes the selected item number with "S" to ManipulateQuoteXML,
 * then copies the temporary file into the configured folder under the quotation number. The shared
 * window flags blOpenFlag and blItemChanged are raised while controls are filled, and blDirtyBit
 * is cleared after a successful open or save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;


using BLL_MELRONIXClient;
using MELRONIXStructure;
using MelronixComponents;



namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : Window
    {
        #region MENU OPTIONS

        #region OPEN QUOTATION

        /// <summary>
        /// Lets the user pick a .zks file, wipes the window, then loads a copy of the file through
        /// OpenQuotation. Later saves copy the temporary file out, so the picked file is only read
        /// here.
        /// </summary>
        private void btn_OpenQuotation_Click(object sender, RoutedEventArgs e)
        {
            DataSet dsQuote = new DataSet();

            try
            {
                gcGlobalConfiguration.SendLogs("Start of open quotation click");
                Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
                openFileDialog1.DefaultExt = ".zks";
                openFileDialog1.Filter = "MELRONIX File (.zks)|*.zks";

                // The first settings row's "Config" value is both the default open folder here and
                // the save folder in SaveQuotation. If that folder does not exist, the dialog
                // keeps its own starting directory.
                string strDefaultQuoteLocation = dsSettings.Tables[0].Rows[0]["Config"].ToString();
                if (Directory.Exists(strDefaultQuoteLocation))
                    openFileDialog1.InitialDirectory = Path.GetFullPath(strDefaultQuoteLocation);

                // ShowDialog returns a nullable bool, and only an explicit true (OK) loads
                // anything. On cancel nothing is cleared, but blOpenFlag is still reset below.
                Nullable<bool> Result = openFileDialog1.ShowDialog();
                if (Result == true)
                {
                    // The wait cursor is reset in both the catch and the finally blocks, so it
                    // does not outlive this method.
                    Mouse.OverrideCursor = Cursors.Wait;

                    //Physically Clear All the Controls
                    grdQuantity.Children.Clear(); grdQuantity.Height = 5;
                    // The running optional-equipment price is reset together with the grid that
                    // holds the controls it was summed from.
                    grdOptionalEqui.Children.Clear(); dblOptionalEquipmentPrice = 0;
                    grdOptionalEqui.Width = 10;
                    ClearAllControls();
                    ClearControlsAddressBook();
                    // The item list must be emptied first, because ReGenerateQuantityControl
                    // numbers each new entry from the list's current count. An empty list makes
                    // the rows "Item #1", "Item #2" and so on.
                    lstItems.Items.Clear();

                    blOpenFlag = true; // Flag to show this flow is to open a saved quotation

                    //Open a Clean Quotation
                    strSavedMELRONIXFile = openFileDialog1.FileName;

                    // The temporary file is replaced by a byte copy of the picked file (overwrite
                    // is true). All loading then reads this copy.
                    if (File.Exists(strTmpMELRONIXFile))
                        File.Delete(strTmpMELRONIXFile);
                    File.Copy(strSavedMELRONIXFile, strTmpMELRONIXFile, true);

                    // "1" loads the element of Item #1 into the editor, which matches
                    // OpenQuotation selecting the first list entry.
                    OpenQuotation(strTmpMELRONIXFile, "1");
                    // The loaded number is kept so SaveQuotation can tell whether the user has
                    // since changed the quotation number.
                    strMainQuotationNo = txtQuotation.Text.Trim();

                    // Only the file name without extension goes into the title: picking "Q100.zks"
                    // shows "<project name> - Q100".
                    Title = gcGlobalConfiguration.strProjectName + " - " + Path.GetFileNameWithoutExtension(strSavedMELRONIXFile);

                    butSaveAs.IsEnabled = true;
                    // Cleared after loading, so the values just filled in count as unchanged.
                    blDirtyBit = false;
                    
                }
                blOpenFlag = false;
                gcGlobalConfiguration.SendLogs("End of open quotation click");
            }

            catch (Exception eX)
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }

                // A failure is only logged. Controls already cleared above stay cleared, and no
                // message is shown.
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }

                if (dsQuote != null) dsQuote.Dispose(); 
            }

        }

        /// <summary>
        /// Selects the entry whose named property, read by reflection and turned into a string,
        /// equals strValue as a string. With blMultiple false it stops at the first match. With
        /// true it keeps looping, and because SelectedItem is reassigned at each match, the last
        /// match stays selected. An item without that property throws inside the loop, which is
        /// logged and ends the search.
        /// </summary>
        private void SelectListBoxItem(System.Windows.Controls.ListBox lstListBox,
           string strValue, string strProperty, bool blMultiple)
        {
            try
            {
                string strListBoxValue;
                foreach (object item in lstListBox.Items)
                {
                    strListBoxValue = item.GetType().GetProperty(strProperty).GetValue(item, null).ToString();

                    if (strValue == strListBoxValue)
                    {
                        lstListBox.SelectedItem = item;

                        if (!blMultiple)
                            return;
                    }
                }
            }
            catch (Exception eX)
            {
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Fills customer fields from MasterData and the address book, then restores the selection
        /// for the item rows whose Element equals strItemNo. Each such row drives a cascade:
        /// category, then sub-category, then model. After that, one list box per optional-equipment
        /// type of the model is rebuilt, and the saved choices are reselected. Sizing text boxes
        /// are filled last from the same item row.
        /// </summary>
        private void OpenQuotationItem(DataTable dtItem, DataTable dtOptEquip, DataTable dtOptEquipMapping, string strItemNo, DataTable dtMasterData)
        {
            string strCustomerNo = string.Empty;

            string strItemID, strOptionalEquipmentID;
            DataRow[] drOptEquip;
            string strOE_Id;

            int intCategoryID, intSubCategoryID, intModelID;

            // intLeft moves right by the box width 250 plus a gap of 3 for each box created, so
            // the third box starts at 506. The other offsets stay 0 in this method.
            int intLeft = 0, intTop = 0, intMoveDown = 0, intMoveRight = 0;

            DataTable dtOptionalEquip = null;

            string strOEType = string.Empty;

            System.Windows.Controls.ListBox lstChild;

            int intOptionalEquipGroup = 0;
            int intTypeCE = 0;

            string strOptionalEquipGroup = string.Empty;
            string strOptionalEquipGroupSelection = string.Empty;

            try
            {
                gcGlobalConfiguration.SendLogs("Start of open quotation item function");
                // The category list is refilled before any row is read, so SelectListBoxItem has
                // entries to match against.
                FillCategoryListBox();

                #region FILLING THE MASTER DATA

                // Only the first MasterData row is read. A missing column leaves the quotation
                // number as it was and the customer number empty.
                if (dtMasterData != null)
                {

                    if (dtMasterData.Columns.Contains("QuoteNo"))
                        txtQuotation.Text = dtMasterData.Rows[0]["QuoteNo"].ToString();

                    if (dtMasterData.Columns.Contains("CustomerNo"))
                        strCustomerNo = dtMasterData.Rows[0]["CustomerNo"].ToString();

                }

                // Always assigned, so a file without a customer clears this box.
                txtCustomerNo.Text = strCustomerNo;

                if (strCustomerNo.Trim() != string.Empty)
                {
                    // The address book is matched on CustNo by exact text, and only the first
                    // match is used. With no match, the fields keep whatever
                    // ClearControlsAddressBook left.
                    DataRow[] dr = dsAddressBook.Tables[0].Select("CustNo='" + strCustomerNo + "'");
                    if (dr.Count() > 0)
                    {
                        txtCustTitle.Text = dr[0]["CustTitle"].ToString();
                        txtCustName.Text = dr[0]["CustName"].ToString();
                        txtSalutation.Text = dr[0]["Salutation"].ToString();
                        txtCompany.Text = dr[0]["Company"].ToString();

                        // AppendText adds to the existing content, so the old blocks are removed
                        // first to avoid stacking addresses.
                        rtbStreetAddress.Document.Blocks.Clear();
                        rtbStreetAddress.AppendText(dr[0]["StreetAddress"].ToString());

                        txtCity.Text = dr[0]["City"].ToString();
                        txtState.Text = dr[0]["State"].ToString();
                        txtZIP.Text = dr[0]["ZIP"].ToString();
                    }

                }


                #endregion

                blItemChanged = true; // Flag to load parameters [Functions: SelectionChanged and TextChanged]

                // Element is compared as text, so strItemNo "1" matches the row whose Element is
                // "1".
                foreach (DataRow dr in dtItem.Select("Element='" + strItemNo + "'"))
                {
                    // An ID that does not parse becomes 0 and is passed on as 0 to the selections
                    // and fills below.
                    if (!Int32.TryParse(dr["CatID"].ToString(), out intCategoryID))
                        intCategoryID = 0;

                    if (!Int32.TryParse(dr["ModelID"].ToString(), out intModelID))
                        intModelID = 0;


                    if (!Int32.TryParse(dr["SubCatId"].ToString(), out intSubCategoryID))
                        intSubCategoryID = 0;


                    // Each Fill call takes the ID of the parent just parsed, so every child
                    // selection must come after its own fill. Reordering these steps would search
                    // lists not yet filled for that parent.
                    SelectListBoxItem(lstCategory, intCategoryID.ToString(), "CatId", false);

                    FillSubCategoryListBox(intCategoryID);

                    SelectListBoxItem(lstSubCategory, intSubCategoryID.ToString(), "SubCatId", false);

                    FillModels(intSubCategoryID);

                    SelectListBoxItem(lstModels, intModelID.ToString(), "ModelId", false);

                    // Optional equipment is restored only when the item rows carry Item_Id. The
                    // first column of the first matching OptionalEquipment row gives the ID that
                    // keys the OptEquipChild rows. With no mapping row, indexing [0] throws, and
                    // the rest of the load is logged and skipped.
                    if (dr.Table.Columns.Contains("Item_Id"))
                    {
                        strItemID = dr["Item_Id"].ToString();

                        drOptEquip = dtOptEquipMapping.Select("Item_Id='" + strItemID + "'");
                        strOptionalEquipmentID = drOptEquip[0][0].ToString();

                        // One row per equipment type for the model, carrying the type ID, a Type
                        // number and the type name used to choose a branch below.
                        dtOptionalEquip = BLL_MELRONIX.DistinctOEID(gcGlobalConfiguration.strConnectionString, intModelID);

                        strOE_Id = string.Empty;
                        // THIS IS TO CLEAR THE ALL CONTROLS

                        grdOptionalEqui.Children.Clear(); dblOptionalEquipmentPrice = 0;
                        grdOptionalEqui.Width = 10;

                        foreach (DataRow dRow in dtOptionalEquip.Rows)
                        {
                            strOE_Id = dRow["OptionalEquipmentTypeID"].ToString();

                            if (!Int32.TryParse(dRow["Type"].ToString(), out intTypeCE))
                                intTypeCE = 0;
                            
                            strOEType = dRow["OptionalEquipmentType"].ToString();
                            #region REPLACEMENT ELEMENT
                            // The type name is compared in upper case. Replacement elements get a
                            // list box plus a P/G/H/A group suffix, dew point sets radio buttons
                            // only, and every other type gets a plain list box.
                            if (strOEType.ToUpper() == "REPLACEMENT ELEMENT")
                            {
                                //Filling the Optional Eqipment
                                lstChild = CreateOptionalEquipment(strOEType, 250, intLeft, intTop, intMoveDown,
                                                                                     intMoveRight, 
                                                                                     intOptionalEquipGroup,
                                                                                     intTypeCE);

                                // CreateOptionalEquipment can return null. In that case no box is
                                // filled, the position does not advance and the group counter is
                                // not raised.
                                if (null != lstChild)
                                {
                                    intLeft = intLeft + 250 + 3;
                                    FillOptionalEquipDetails(lstChild, intModelID, intTypeCE, string.Empty);
                                    intOptionalEquipGroup++;


                                    // These are the saved choices for this item and this equipment
                                    // type.
                                    foreach (DataRow drOptEquipCRow in dtOptEquip.Select(string.Format("OptionalEquipment_Id='{0}' And EquipType ='{1}'", strOptionalEquipmentID, strOE_Id)))
                                    {
                                        strOptionalEquipGroup = drOptEquipCRow["OptEquipName"].ToString();

                                        // The saved name's trailing group letter checks the
                                        // matching radio button. Names without one of these
                                        // suffixes leave the radios as they were.
                                        if (strOptionalEquipGroup.EndsWith(" P"))
                                        {
                                            rbPGroup.IsChecked = true;
                                        }
                                        else if (strOptionalEquipGroup.EndsWith(" G"))
                                        {
                                            rbGGroup.IsChecked = true;
                                        }
                                        else if (strOptionalEquipGroup.EndsWith(" H"))
                                        {
                                            rbHGroup.IsChecked = true;
                                        }
                                        else if (strOptionalEquipGroup.EndsWith(" A"))
                                        {
                                            rbAGroup.IsChecked = true;
                                        }

                                        // These checks run in P, G, H, A order, so if several
                                        // radios read as checked, the later letter wins.
                                        if (rbPGroup.IsChecked == true) strOptionalEquipGroupSelection = " P";
                                        if (rbGGroup.IsChecked == true) strOptionalEquipGroupSelection = " G";
                                        if (rbHGroup.IsChecked == true) strOptionalEquipGroupSelection = " H";
                                        if (rbAGroup.IsChecked == true) strOptionalEquipGroupSelection = " A";

                                        // The current entries are copied out before the box is
                                        // rebound to a new list, because the renamed list is built
                                        // from them.
                                        cOptEquipment[] oEquipSelection = new cOptEquipment[lstChild.Items.Count];
                                        int iCount = 0;
                                        
                                        List<cOptEquipment> lstOptEquip = new List<cOptEquipment>();

                                        foreach (cOptEquipment Item in lstChild.Items)
                                        {
                                            oEquipSelection[iCount] = Item;
                                            iCount++;
                                        }

                                        lstChild.ItemsSource = null;

                                        for (int i = 0; i < oEquipSelection.Count(); i++)
                                        {
                                            cOptEquipment ToAddItem = oEquipSelection[i];

                                            strOptionalEquipGroup = ToAddItem.OptEqupName;
                                            // A known suffix is dropped before the selected one is
                                            // added. "Filter 10 G" with " P" selected becomes
                                            // "Filter 10 " after Substring, "Filter 10" after
                                            // Trim, then "Filter 10 P". A name with no suffix,
                                            // such as "Filter 10", also becomes "Filter 10 P".
                                            if (strOptionalEquipGroup.EndsWith(" P") || strOptionalEquipGroup.EndsWith(" G") || strOptionalEquipGroup.EndsWith(" H") || strOptionalEquipGroup.EndsWith(" A"))
                                            {
                                                strOptionalEquipGroup = strOptionalEquipGroup.Substring(0, (strOptionalEquipGroup.Length - 1)).Trim();
                                            }

                                            strOptionalEquipGroup = strOptionalEquipGroup + strOptionalEquipGroupSelection;

                                            // Each new entry copies every field of the old one
                                            // except the renamed name.
                                            lstOptEquip.Add(new cOptEquipment(ToAddItem.OEId, strOptionalEquipGroup,
                                                                         ToAddItem.Price, ToAddItem.EquipType, ToAddItem.EquipPrice, ToAddItem.IsStandard));

                                        }

                                        // If there were no entries, the box is left unbound after
                                        // ItemsSource was cleared.
                                        if (lstOptEquip.Count() > 0)
                                            lstChild.ItemsSource = lstOptEquip;

                                        // The saved OEID of this type is then selected in the
                                        // rebuilt box.
                                        SelectOptionalEquipmentItem(drOptEquipCRow["OEID"].ToString(), strOE_Id, lstChild);

                                    }


                                }
                            }
                            #endregion


                            #region DEW POINT
                            else if (strOEType.ToUpper() == "DEW POINT")
                            {

                                // Dew point has no list box: the details are filled with a null
                                // box and the position does not advance. Only the exact names "-40
                                // °F", "-80 °F" and "-100 °F" check a radio button.
                                FillOptionalEquipDetails(null, intModelID, intTypeCE, string.Empty);

                                foreach (DataRow drOptEquipCRow in dtOptEquip.Select(string.Format("OptionalEquipment_Id='{0}' And EquipType ='{1}'", strOptionalEquipmentID, strOE_Id)))
                                {

                                    if (drOptEquipCRow["OptEquipName"].ToString() == "-40 °F")
                                    {
                                        rb40.IsChecked = true;
                                    }
                                    else if (drOptEquipCRow["OptEquipName"].ToString() == "-80 °F")
                                    {
                                        rb80.IsChecked = true;
                                    }
                                    else if (drOptEquipCRow["OptEquipName"].ToString() == "-100 °F")
                                    {
                                        rb100.IsChecked = true;
                                    }

                                }
                            }
                            #endregion
                            else if (strOEType.ToUpper() != "DEW POINT")
                            {

                                // Other types are filled and reselected by OEID without any
                                // renaming of entries.
                                lstChild = CreateOptionalEquipment(strOEType, 250, intLeft, intTop, intMoveDown, intMoveRight, intOptionalEquipGroup, intTypeCE);

                                if (null != lstChild)
                                {
                                    intLeft = intLeft + 250 + 3;
                                    FillOptionalEquipDetails(lstChild, intModelID, intTypeCE, string.Empty);
                                    intOptionalEquipGroup++;


                                    foreach (DataRow drOptEquipCRow in dtOptEquip.Select(string.Format("OptionalEquipment_Id='{0}' And EquipType ='{1}'", strOptionalEquipmentID, strOE_Id)))
                                    {

                                        SelectOptionalEquipmentItem(drOptEquipCRow["OEID"].ToString(), strOE_Id, lstChild);

                                    }

                                }
                            }
                        }

                    }


                }

                // Lowered before the sizing boxes are filled, so their text changes happen with
                // the flag off.
                blItemChanged = false;

                #region UPDATES THE SIZING CONDITION

                // Sizing boxes are found by name in grdSizingCondition and skipped when absent.
                // Values come from the row for strItemNo.
                TextBox OSCtxtFlow;
                TextBox OSCtxtInletTemp;
                TextBox OSCtxtInletPress;
                TextBox OSCtxtAmbientTemp;

                OSCtxtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition); //txtFlow at "OtherSizingConditions" Panel
                OSCtxtInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition); //txtInletTemp at "OtherSizingConditions" Panel
                OSCtxtInletPress = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
                OSCtxtAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);

                // Takes the first row for strItemNo again. If none exists, [0] throws, and the
                // sizing boxes are left as they were after the error is logged.
                DataRow drSizing = dtItem.Select("Element='" + strItemNo + "'")[0];
                if (null != OSCtxtFlow) OSCtxtFlow.Text = drSizing["Flow"].ToString();
                if (null != OSCtxtInletTemp) OSCtxtInletTemp.Text = drSizing["InletTemp"].ToString();
                if (null != OSCtxtInletPress) OSCtxtInletPress.Text = drSizing["InletPressure"].ToString();
                if (null != OSCtxtAmbientTemp) OSCtxtAmbientTemp.Text = drSizing["AmbientAirTemp"].ToString();
                #endregion

                gcGlobalConfiguration.SendLogs("End of open quotation item function");

            }
            catch (Exception eX)
            {

                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }

            finally
            {
                if (null != dtOptionalEquip) dtOptionalEquip.Dispose();

                // Reset again here so an exception inside the item loop cannot leave blItemChanged
                // raised.
                blItemChanged = false;
            }

        }

        /// <summary>
        /// Does nothing when the file is missing. Each table is optional by name. Items are sorted
        /// by Element as a number so quantity rows are created in element order, the first list entry is
        /// selected, and then strItemNo is loaded into the editor.
        /// </summary>
        private void OpenQuotation(string strXMLFile, string strItemNo)
        {
            DataSet dsQuote = new DataSet();

            DataTable dtItem = null; DataTable dtOptEquip = null; DataTable dtOptEquipMapping = null; DataTable dtMasterData = null;

            try
            {
                if (File.Exists(strXMLFile))
                {
                    // The whole file is read into one DataSet, and each table is looked up by name
                    // below.
                    dsQuote = BLL_MELRONIX.GetDataSetFromXML(strXMLFile);

                    if (dsQuote.Tables.Contains("Item"))
                        dtItem = dsQuote.Tables["Item"];
                    if (dsQuote.Tables.Contains("OptEquipChild"))
                        dtOptEquip = dsQuote.Tables["OptEquipChild"];
                    if (dsQuote.Tables.Contains("OptionalEquipment"))
                        dtOptEquipMapping = dsQuote.Tables["OptionalEquipment"];
                    if (dsQuote.Tables.Contains("MasterData"))
                        dtMasterData = dsQuote.Tables["MasterData"];

                    // Element is stored as text, so a computed integer column is added to sort on.
                    // By text "10" would come right after "1". By ElementNo it comes after "9".
                    dtItem.Columns.Add("ElementNo", typeof(int), "Convert(Element, 'System.Int32')");
                    DataView dv = new DataView(dtItem);
                    dv.Sort = "ElementNo asc";

                    // ToTable copies the rows in sorted order, so both the quantity rebuild and
                    // the item load see element order.
                    DataTable dtSortedItem = dv.ToTable();

                    ReGenerateQuantityControl(dtSortedItem, dtOptEquip, dtOptEquipMapping);

                    if (lstItems.Items.Count > 0)
                        lstItems.SelectedIndex = 0;

                    

                    OpenQuotationItem(dtSortedItem, dtOptEquip, dtOptEquipMapping, strItemNo, dtMasterData);
                }

            }
            catch (Exception eX)
            {
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                if (null != dsQuote) dsQuote.Dispose();

                if (null != dtItem) dtItem.Dispose();

                if (null != dtOptEquip) dtOptEquip.Dispose();


                if (null != dtOptEquipMapping) dtOptEquipMapping.Dispose();

                if (null != dtMasterData) dtMasterData.Dispose();
            }
        }

        /// New QUOTATION OPENING FUNCTION HERE
        ///             
        private void ReGenerateQuantityControl(DataTable dtItem, DataTable dtOptEquip, DataTable dtOptEquipMapping)
        {

            // Adds one quantity row per item, in the table's row order. For each row it sets the
            // item label, quantity, base price plus optional-equipment prices and model name, then
            // net amount and discount. The grand total is set after all rows.
            int iNoOfItem;

            double dItemPrice;

            DataRow[] drOEMapping;

            string strOEQId;
            string strItemId;

            int intModelID;

            double dBasePriceOfItem = 0;

            try
            {
                gcGlobalConfiguration.SendLogs("Start of ReGenerateQuantityControl function");
                // Delete is enabled only when the file holds two or more items.
                if (dtItem.Rows.Count > 1) butDeleteItem.IsEnabled = true; else butDeleteItem.IsEnabled = false;

                foreach (DataRow dr in dtItem.Rows)
                {
                    //Quantity control
                    iNoOfItem = lstItems.Items.Count + 1;
                    string NewItem = "Item #" + iNoOfItem.ToString();
                    lstItems.Items.Add(NewItem);
                    CreateQuantityControls(iNoOfItem);


                    if (!Int32.TryParse(dr["ModelID"].ToString(), out intModelID))
                        intModelID = 0;

                    #region Item no. label
                    Label ItemNoLbl = GetLabel(iNoOfItem, "lblItemNo");
                    if (ItemNoLbl != null)
                        ItemNoLbl.Content = NewItem;
                    #endregion

                    #region Quantity
                    TextBox QuantityTxt = GetTextbox(iNoOfItem, "txtQuantity");
                    if (QuantityTxt != null)
                        QuantityTxt.Text = dr["Qty"].ToString();
                    #endregion

                    #region BASE Price of the Item
                    // The item price starts from BasePrice, with 0 when it does not parse. Then
                    // the Price of every saved child row of the item's optional equipment is
                    // added: BasePrice 1000 with children 150 and 50 gives 1200. An unparsable
                    // child price counts as 0.
                    if (!Double.TryParse(dr["BasePrice"].ToString(), out dItemPrice))
                        dItemPrice = 0;

                    if (dr.Table.Columns.Contains("Item_Id"))
                    {
                        strItemId = dr["Item_Id"].ToString();


                        drOEMapping = dtOptEquipMapping.Select("Item_Id='" + strItemId + "'");
                        strOEQId = drOEMapping[0][0].ToString();


                        foreach (DataRow EachRow in dtOptEquip.Select(string.Format("OptionalEquipment_Id='{0}'", strOEQId)))
                        {
                            if (!Double.TryParse(EachRow["Price"].ToString(), out dBasePriceOfItem))
                                dBasePriceOfItem = 0;

                            dItemPrice = dItemPrice + dBasePriceOfItem;

                        }

                    }

                    Label ModelNoLbl = GetLabel(iNoOfItem, "lblModelNo");
                    if (ModelNoLbl != null)
                        ModelNoLbl.Content = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString,
                                                                    intModelID, 3).Rows[0]["ProductName"].ToString();

                    Label BasePriceLbl = GetLabel(iNoOfItem, "lblBasePrice");
                    if (BasePriceLbl != null)
                        BasePriceLbl.Content = "$ " + dItemPrice.ToString("#,0.00", CultureInfo.InvariantCulture);

                    //Temporaray Label for Calculation Puporse only
                    Label TmpBasePriceLbl = GetLabel(iNoOfItem, "lblTmpBasePrice");
                    if (TmpBasePriceLbl != null)
                        TmpBasePriceLbl.Content = dItemPrice.ToString("0.00");

                    //Net Amount calculation
                    CalculateNetAmount(iNoOfItem);

                    //Loading the Discount parameter
                    TextBox DiscountTxt = GetTextbox(iNoOfItem, "txtDiscount");
                    if (DiscountTxt != null)
                        DiscountTxt.Text = dr["Discount"].ToString();

                    //Discount calculation
                    CalculateDiscount(iNoOfItem);
                    // Rewritten for every row, so the value from the last row is the one left.
                    lblPriceLabel.Content = CheckNetLISTAmount() + " Price";//Price breakdown before discount     
                    #endregion


                }
                #region Total Amount
                // Computed once, after every row has its extended price.
                lblTotalAmount.Content = "$ " + CalculateTotalExtPrice().ToString("#,0.00", CultureInfo.InvariantCulture); 
                #endregion

                gcGlobalConfiguration.SendLogs("End of ReGenerateQuantityControl function");
            }

            catch (Exception eX)
            {
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion

        #region SAVE QUOTATION
        /// <summary>
        /// Turns the selected list entry into its item number, which SaveQuotation passes to
        /// ManipulateQuoteXML.
        /// </summary>
        int GetSelectedItemNo()
        {
            int intItemNo;
            String strItemNo = String.Empty;

            object objListBoxItem = lstItems.SelectedItem;
            if (objListBoxItem != null)
            {
                strItemNo = objListBoxItem.ToString();
            }

            // List entries read "Item #n", and "Item #" is 6 characters, so Substring(6) leaves n:
            // "Item #3" gives 3. No selection or text that does not parse gives 0.
            if (strItemNo.Length < 6 || !Int32.TryParse(strItemNo.Substring(6), out intItemNo))
            {
                intItemNo = 0;
            }

            return intItemNo;
        }

        /// <summary>
        /// Returns true only when the quotation file was copied to the save folder. Every path that
        /// stops early returns false, and exceptions are logged and also give false.
        /// </summary>
        bool SaveQuotation()
        {
            string strMasterData = string.Empty;
            CancelEventArgs cancelClose = new CancelEventArgs();

            try
            {
                int iSelectedItemNo;

                // Plain concatenation, so strAddressBook is expected to end with a path separator.
                string strAddressBookFile = gcGlobalConfiguration.strAddressBook + "Quotation.xml";

                // An empty or blank number stops the save with a message and puts focus back on
                // the number box.
                if (txtQuotation.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("Please enter quotation number.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Error);
                    txtQuotation.Focus();
                    return false;
                }

                // Only a changed number goes through UpdateQuotationNo. When it returns false, the
                // save stops before anything is written.
                if (strMainQuotationNo != txtQuotation.Text.Trim())
                {
                    if (UpdateQuotationNo(strAddressBookFile))
                    {
                        BLL_MELRONIX.UpdateQuotationInformation(strAddressBookFile, txtQuotation.Text.Trim());
                    }
                    else
                    {
                        return false;
                    }
                }

                iSelectedItemNo = GetSelectedItemNo();

                // The selected item number is passed as text, and "0" when no entry is selected.
                ManipulateQuoteXML(iSelectedItemNo.ToString(), "S");

                string strSaveLocation = dsSettings.Tables[0].Rows[0]["Config"].ToString();

                if (Directory.Exists(strSaveLocation))
                {

                    // The file is named after the quotation number and replaces any file of that
                    // name: number Q100 in folder D gives D\Q100.zks.
                    strSaveLocation = strSaveLocation + "\\" + txtQuotation.Text + ".zks";
                    File.Copy(strTmpMELRONIXFile, strSaveLocation, true);

                    strSavedMELRONIXFile = strSaveLocation;
                    Title = gcGlobalConfiguration.strProjectName + " - " + Path.GetFileNameWithoutExtension(strSavedMELRONIXFile);

                    return true;

                }

                else
                {
                    // A missing save folder returns false without a message, so the caller leaves
                    // its saved state unchanged.
                    return false;
                }

            }
            catch (Exception eX)
            {
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// Only a true result from SaveQuotation updates strMainQuotationNo, shows the saved label,
        /// enables Save As and clears the dirty flag. A false result changes none of these.
        /// </summary>
        private void btn_SaveQuotation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of button quotation click");
                if (SaveQuotation())
                {
                    strMainQuotationNo = txtQuotation.Text.Trim();
                    lblQuotationSave.Visibility = Visibility.Visible;
                    butSaveAs.IsEnabled = true;
                    blDirtyBit = false;

                }
                gcGlobalConfiguration.SendLogs("End of button quotation click");
            }
            catch (Exception eX)
            {
                ErrorLogger.LogError(eX, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        #endregion
        #endregion

        #region CHECK DEWPOINT VALUE


        /// <summary>
        /// Returns true only when -40 is checked and neither -100 nor -80 is. With no dew point
        /// radio checked it returns false, so -80 alone and nothing checked give the same result.
        /// </summary>
        bool blGetDewpointVal()
        {
            bool flag = false;

            if (rb100.IsChecked == true || rb80.IsChecked == true)
            {
                flag = false;
            }
            else if (rb40.IsChecked == true)
            {
                flag = true;
            }

            return flag;

        }

        #endregion

    }
}
