/*
 * Loads a model's optional equipment into the Quotation window's list boxes, records the current
 * quote item as an Item node in the temporary XML file strTmpMELRONIXFile, and builds the
 * quotation preview from that file. FillOptionalEquipDetails binds each list box and also fills
 * the three dew-point ArrayLists, which CreateRemoveXMLNode later reads for the checked dew-point
 * radio button, so it has to run before an item is saved. CreateRemoveXMLNode finds each group
 * box's list box through lstFindListBox and writes the selected entries. ManipulateQuoteXML loads
 * or creates the file around that call and saves it; the generate and delete handlers call it or
 * edit the file themselves. Shared window state includes dblOptionalEquipmentPrice, blOpenFlag,
 * blItemChanged and blDirtyBit, and errors are logged instead of rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Xml.Linq;
using System.Windows.Media;
using System.Globalization;
using MELRONIXStructure;
using BLL_MELRONIXClient;
using MelronixComponents;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Security.Permissions;
using Microsoft.Win32;


namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : System.Windows.Window
    {

        #region Methods

        /// <summary>
        /// Fills one optional-equipment list box for a model and equipment type ID. Rows whose name
        /// is one of the three dew-point values go into alDewPoint40/80/100 instead of the list.
        /// The rest become cOptEquipment entries, with the price shown as "$ " plus a grouped
        /// two-decimal number. When the window is not opening a saved quote and the item has not
        /// changed, standard items are preselected and their prices are added to
        /// dblOptionalEquipmentPrice. strOEID is not read here.
        /// </summary>
        private void FillOptionalEquipDetails(ListBox lstOptionalEquipment, int intModelID, int intOptEquipType, string strOEID)
        {
            DataTable dtOptionalEquipment = null;
            double dblPrice = 0;
            string strPrice = string.Empty;
            string strEquipPrice = string.Empty;
            string strOptEquipName = string.Empty;
            string strIsStandard = string.Empty;
            string strGroup = string.Empty;

            try
            {
                gcGlobalConfiguration.SendLogs("Start filling of optional equipment details");

                // The table is disposed in the finally block, so every use of its rows stays
                // inside this method.
                dtOptionalEquipment = BLL_MELRONIX.OptionalEquipDtls(gcGlobalConfiguration.strConnectionString, intModelID);

                List<cOptEquipment> lstOptEquip = new List<cOptEquipment>();

                #region to make filter to show condenser items always at last of list

                // ToTable makes a separate copy of only the Condenser rows, sorted by name, before
                // they are deleted from the source table.
                DataView dvOptionalEquipment = dtOptionalEquipment.DefaultView;
                dvOptionalEquipment.RowFilter = "OptionalEquipmentType='Condenser'";
                dvOptionalEquipment.Sort = "OptionalEquipmentName ASC";
                DataTable dtTemp = dvOptionalEquipment.ToTable();

                // Delete only marks each Condenser row; AcceptChanges then drops the marked rows
                // from the table.
                foreach (DataRow dr in dtOptionalEquipment.Rows)
                {
                    if (dr["OptionalEquipmentType"].ToString() == "Condenser")
                    {
                        dr.Delete();
                    }
                }
                dtOptionalEquipment.AcceptChanges();
                // Merge adds the sorted Condenser copy back in; in a table without a primary key
                // these rows come after the others.
                dtOptionalEquipment.Merge(dtTemp);

                #endregion
                // The dew-point lists are cleared on every call, so they only hold rows from the
                // most recent fill. A name that is not matched leaves its list empty.
                alDewPoint100.Clear();
                alDewPoint80.Clear();
                alDewPoint40.Clear();

                // This narrows the rows to the given model ID and equipment type ID. Both are
                // ints, so the filter expression stays numeric.
                foreach (DataRow dr in dtOptionalEquipment.Select("ProdID IN(" + intModelID + ") AND OptionalEquipmentTypeID = " + intOptEquipType + ""))
                {
                    strPrice = dr["Price"].ToString();

                    // A price that is not numeric counts as 0 from here on. The original text is
                    // still kept in strPrice.
                    if (!double.TryParse(strPrice, out dblPrice))
                        dblPrice = 0;

                    strOptEquipName = dr["OptionalEquipmentName"].ToString();

                    strIsStandard = dr["StandardOptionalEquipment"].ToString();

                    // If the price text contains both substrings, in any letter case, it is stored
                    // as the display price unchanged and gets no "$" formatting.
                    if (strPrice.ToUpper().Contains("CON") && strPrice.ToUpper().Contains("FAC"))
                    {
                        lstOptEquip.Add(new cOptEquipment(Convert.ToInt32(dr["OEID"]), strOptEquipName, strPrice, intOptEquipType.ToString(), strPrice, strIsStandard));
                    }
                    else if (strOptEquipName.ToUpper() == "-40 °F")
                    {
                        // Each dew-point list gets exactly four entries in a fixed order (name,
                        // OEID, price, type ID). FillDewPointData reads them by index 0 to 3, so
                        // this order must not change.
                        alDewPoint40.Add(strOptEquipName);
                        alDewPoint40.Add(dr["OEID"].ToString());
                        alDewPoint40.Add(strPrice);
                        alDewPoint40.Add(intOptEquipType.ToString());
                    }
                    else if (strOptEquipName.ToUpper() == "-80 °F")
                    {
                        alDewPoint80.Add(strOptEquipName);
                        alDewPoint80.Add(dr["OEID"].ToString());
                        alDewPoint80.Add(strPrice);
                        alDewPoint80.Add(intOptEquipType.ToString());
                    }
                    else if (strOptEquipName.ToUpper() == "-100 °F")
                    {
                        alDewPoint100.Add(strOptEquipName);
                        alDewPoint100.Add(dr["OEID"].ToString());
                        alDewPoint100.Add(strPrice);
                        alDewPoint100.Add(intOptEquipType.ToString());
                    }
                    else
                    {
                        // Only the list box named "lst12" gets a group letter appended to each
                        // item name.
                        if (lstOptionalEquipment.Name == "lst12")
                        {
                            // The checks run in P, G, H, A order, so the last checked button wins.
                            // If none is checked, strGroup keeps the value from an earlier row, or
                            // empty on the first.
                            if (rbPGroup.IsChecked == true)
                                strGroup = "P";
                            if (rbGGroup.IsChecked == true)
                                strGroup = "G";
                            if (rbHGroup.IsChecked == true)
                                strGroup = "H";
                            if (rbAGroup.IsChecked == true)
                                strGroup = "A";

                            strEquipPrice = string.Empty;

                            // Zero is written out directly; the "#,0.00" format gives the same
                            // "0.00". For example, 1234.5 becomes "$ 1,234.50".
                            if (dblPrice == 0)
                            {
                                strEquipPrice = "$ 0.00";
                            }
                            else
                            {
                                strEquipPrice = "$ " + dblPrice.ToString("#,0.00",CultureInfo.InvariantCulture);
                            }

                            // The item name becomes, for example, "Name G", and the raw price text
                            // is passed along with the formatted one.
                            lstOptEquip.Add(new cOptEquipment(Convert.ToInt32(dr["OEID"]), strOptEquipName + " " + strGroup, strPrice, intOptEquipType.ToString(), strEquipPrice, strIsStandard));
                        }
                        else
                        {
                            strEquipPrice = string.Empty;

                            if (dblPrice == 0)
                            {
                                strEquipPrice = "$ 0.00";
                            }
                            else
                            {
                                strEquipPrice = "$ " + dblPrice.ToString("#,0.00", CultureInfo.InvariantCulture);
                            }
                            // Apart from the name, this is the same as the lst12 case: raw price,
                            // type ID as a string, formatted price and the standard flag.
                            lstOptEquip.Add(new cOptEquipment(Convert.ToInt32(dr["OEID"]), strOptEquipName, strPrice, intOptEquipType.ToString(), strEquipPrice, strIsStandard));
                        }
                    }


                }

                // Type 10 rows are still scanned above, so dew-point lists can fill, but the list
                // box is neither bound nor preselected for that type.
                if (intOptEquipType != 10)
                {
                    lstOptionalEquipment.ItemTemplate = (DataTemplate)Resources["lstItemTemplate"];

                    // With no matching rows, ItemsSource is left as it was and not cleared.
                    if (lstOptEquip.Count() > 0)
                        lstOptionalEquipment.ItemsSource = lstOptEquip;

                    // Standard items are only auto-selected on a fresh fill. Reopening a quote or
                    // changing an item leaves selection and the price total to other code.
                    if (blOpenFlag == false && blItemChanged == false)
                    {
                        foreach (cOptEquipment objcOptEquip in lstOptionalEquipment.Items)
                        {
                            if (objcOptEquip.IsStandard == "Y")
                            {
                                lstOptionalEquipment.SelectedItems.Add(objcOptEquip);
                                // The price from each standard item is parsed again; non-numeric
                                // text adds 0 to the running total.
                                if (!double.TryParse(objcOptEquip.Price, out dblPrice))
                                    dblPrice = 0;
                                dblOptionalEquipmentPrice = dblOptionalEquipmentPrice + dblPrice;
                            }
                        }
                    }


                    // Only list box "lst1" takes part in the air-cooled/water-cooled choice. The
                    // chosen option's price is added to the total after CheckAirCooledWaterCooled
                    // is called with the chosen and the other name.
                    if ((rbAirCooled.IsChecked == true || rbWaterCooled.IsChecked == true) && lstOptionalEquipment.Name == "lst1")
                    {
                        cOptEquipment optEquip = null;
                        dblPrice = 0;

                        if (rbAirCooled.IsChecked == true)
                        {
                            // The item is looked up by its OptEqupName. If CheckItemInListBox
                            // returns null, nothing is added to the total.
                            CheckAirCooledWaterCooled("Air Cooled", "Water Cooled", lstOptionalEquipment);
                            optEquip = CheckItemInListBox(lstOptionalEquipment, "Air Cooled", "OptEqupName");
                            if (optEquip != null)
                            {
                                if (!double.TryParse(optEquip.Price.ToString(), out dblPrice))
                                    dblPrice = 0;
                                dblOptionalEquipmentPrice = dblOptionalEquipmentPrice + dblPrice;
                            }

                        }
                        else if (rbWaterCooled.IsChecked == true)
                        {
                            CheckAirCooledWaterCooled("Water Cooled", "Air Cooled", lstOptionalEquipment);
                            optEquip = CheckItemInListBox(lstOptionalEquipment, "Water Cooled", "OptEqupName");
                            if (optEquip != null)
                            {
                                if (!double.TryParse(optEquip.Price.ToString(), out dblPrice))
                                    dblPrice = 0;
                                dblOptionalEquipmentPrice = dblOptionalEquipmentPrice + dblPrice;
                            }
                        }

                    }

                }
                gcGlobalConfiguration.SendLogs("End filling of optional equipment details");

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // The table is disposed even when filling failed and was logged.
                if (dtOptionalEquipment != null)
                    dtOptionalEquipment.Dispose();
            }
        }

        /// <summary>
        /// Loads the temporary quote file, or starts a new document with a Quotation root if the
        /// file does not exist. It lets CreateRemoveXMLNode change the document, then writes the
        /// file back.
        /// </summary>
        private void ManipulateQuoteXML(string strItemNumber, string strCallFrom)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start manipulate quote XML");

                XDocument xmldoc;
                if (!File.Exists(strTmpMELRONIXFile))
                {
                    // A new document starts with only the Quotation root element that
                    // CreateRemoveXMLNode appends to.
                    xmldoc = new XDocument(new XDeclaration("1.0", "utf-16", "true"), new XElement("Quotation"));
                }
                else
                {
                    xmldoc = XDocument.Load(strTmpMELRONIXFile);
                }
                CreateRemoveXMLNode(xmldoc, strItemNumber, strCallFrom);

                // CreateRemoveXMLNode logs its own errors, so the save still runs after a failure
                // there, writing the document as it was left.
                xmldoc.Save(strTmpMELRONIXFile);

                gcGlobalConfiguration.SendLogs("End manipulate quote XML");

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Builds an Item element from the window's current selections, sizing text boxes, quantity
        /// and discount, and the selected optional equipment. It replaces any Item with the same
        /// number and recreates the single MasterData node. strCallFrom is not read.
        /// </summary>
        private void CreateRemoveXMLNode(XDocument xmldoc, string strItemNumber, string strCallFrom = "O")
        {
            string strCategoryID = string.Empty;
            string strSubCategoryID = string.Empty;
            string strModelID = string.Empty;
            string strQuoteNo = string.Empty;
            string strQty = string.Empty;
            string strDiscount = string.Empty;
            string strCustomerNo = string.Empty;
            string strFlow = string.Empty;
            string strOEID = string.Empty;
            string strInletPressure = string.Empty;
            string strInletTemp = string.Empty;
            string strAmbientAirTemp = string.Empty;
            string strOutletDewPoint38 = string.Empty;
            string strOutletDewPoint50 = string.Empty;
            ListBox lstOptEquip;
            GroupBox grpTag;
            int intCount = 0;
            string strOptEquipID = string.Empty;
            string strOptEquipPrice = string.Empty;
            string strOptEquipName = string.Empty;
            string strOptEquipType = string.Empty;
            try
            {
                gcGlobalConfiguration.SendLogs("Start of CreateRemoveXMLNode");

                // Element on an XDocument only matches the root element. With a Quotation root
                // this lookup returns null, so the node is built on every call.
                XElement xmlItem = xmldoc.Element("Item" + strItemNumber);

                if (xmlItem == null)
                {
                    var selectedCategory = lstCategory.SelectedItem;
                    if (selectedCategory != null)
                    {
                        // The selected list entries are read through reflection. Each must have
                        // the named property, or the exception sends control to the catch and
                        // nothing is written.
                        strCategoryID = selectedCategory.GetType().GetProperty("CatId").GetValue(selectedCategory, null).ToString();
                    }

                    var selectedSubCategory = lstSubCategory.SelectedItem;
                    if (selectedSubCategory != null)
                    {
                        strSubCategoryID = selectedSubCategory.GetType().GetProperty("SubCatId").GetValue(selectedSubCategory, null).ToString();
                    }

                    var selectedModels = lstModels.SelectedItem;
                    if (selectedModels != null)
                    {
                        strModelID = selectedModels.GetType().GetProperty("ModelId").GetValue(selectedModels, null).ToString();
                    }

                    strQuoteNo = txtQuotation.Text.Trim();
                    strCustomerNo = txtCustomerNo.Text.Trim();

                    TextBox txtQty;
                    // strItemNumber must parse as an int. If it doesn't, the exception is caught
                    // below before the old node is removed, so ManipulateQuoteXML saves the
                    // document with it.
                    txtQty = GetTextbox(int.Parse(strItemNumber), "txtQuantity");
                    if (txtQty != null)
                        strQty = txtQty.Text.Trim();

                    TextBox txtDiscount;
                    // Quantity and discount come from the per-item text boxes, looked up by item
                    // number. A missing box leaves the value empty.
                    txtDiscount = GetTextbox(int.Parse(strItemNumber), "txtDiscount");
                    if (txtDiscount != null)
                        strDiscount = txtDiscount.Text.Trim();

                    TextBox txtFlow;
                    TextBox txtInletPressure;
                    TextBox txtInletTemp;
                    TextBox txtAmbientAirTemp;

                    // The sizing values are read as entered, without trimming. If a text box is
                    // not in grdSizingCondition, its element is written empty.
                    txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
                    txtInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
                    txtInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
                    txtAmbientAirTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);

                    if (txtFlow != null)
                        strFlow = txtFlow.Text;
                    if (txtAmbientAirTemp != null)
                        strAmbientAirTemp = txtAmbientAirTemp.Text;
                    if (txtInletPressure != null)
                        strInletPressure = txtInletPressure.Text;
                    if (txtInletTemp != null)
                        strInletTemp = txtInletTemp.Text;

                    // OutLetDewPoint38 is always written as "0", and OutLetDewPoint50 is always
                    // written empty.
                    strOutletDewPoint38 = "0";

                    XElement xmlRoot = new XElement("Item");
                    xmlRoot.Add(new XElement("Element", strItemNumber));
                    xmlRoot.Add(new XElement("CatID", strCategoryID));
                    xmlRoot.Add(new XElement("SubCatId", strSubCategoryID));
                    xmlRoot.Add(new XElement("QuoteNo", strQuoteNo));
                    xmlRoot.Add(new XElement("ModelID", strModelID));
                    xmlRoot.Add(new XElement("Qty", strQty));
                    xmlRoot.Add(new XElement("Discount", strDiscount));
                    xmlRoot.Add(new XElement("Flow", strFlow));
                    xmlRoot.Add(new XElement("InletPressure", strInletPressure));
                    xmlRoot.Add(new XElement("InletTemp", strInletTemp));
                    xmlRoot.Add(new XElement("AmbientAirTemp", strAmbientAirTemp));
                    xmlRoot.Add(new XElement("OutLetDewPoint38", strOutletDewPoint38));
                    xmlRoot.Add(new XElement("OutLetDewPoint50", strOutletDewPoint50));
                    // The base price is taken as the text of txtTMPModelBasePrice at the time of
                    // saving.
                    xmlRoot.Add(new XElement("BasePrice", txtTMPModelBasePrice.Text));

                    XElement xmlChildRoot = new XElement("OptionalEquipment");

                    // Only GroupBox children of grdOptionalEqui are scanned. Each is expected to
                    // hold one list box of cOptEquipment-like entries.
                    var children = grdOptionalEqui.Children;

                    foreach (UIElement tmp in children)
                    {
                        if (tmp is GroupBox)
                        {
                            grpTag = (GroupBox)tmp;

                            // If lstFindListBox returns null, reading SelectedItems throws and the
                            // catch logs it, so the document is left unchanged.
                            lstOptEquip = lstFindListBox(grpTag);

                            if (lstOptEquip.SelectedItems.Count > 0)
                            {
                                IList lstOptionalEquip = lstOptEquip.SelectedItems;
                                intCount = 0;
                                for (intCount = 0; intCount <= lstOptionalEquip.Count - 1; intCount++)
                                {
                                    if (lstOptionalEquip[intCount] != null)
                                    {
                                        // Every selected entry becomes one OptEquipChild with
                                        // OEID, Price, OptEquipName and EquipType attributes. This
                                        // is the same shape FillDewPointData produces.
                                        strOptEquipID = lstOptionalEquip[intCount].GetType().GetProperty("OEId").GetValue(lstOptionalEquip[intCount], null).ToString();
                                        strOptEquipPrice = lstOptionalEquip[intCount].GetType().GetProperty("Price").GetValue(lstOptionalEquip[intCount], null).ToString();
                                        strOptEquipName = lstOptionalEquip[intCount].GetType().GetProperty("OptEqupName").GetValue(lstOptionalEquip[intCount], null).ToString();
                                        strOptEquipType = lstOptionalEquip[intCount].GetType().GetProperty("EquipType").GetValue(lstOptionalEquip[intCount], null).ToString();

                                        XElement xmlChild = new XElement("OptEquipChild");

                                        xmlChild.SetAttributeValue("OEID", strOptEquipID);
                                        xmlChild.SetAttributeValue("Price", strOptEquipPrice);
                                        xmlChild.SetAttributeValue("OptEquipName", strOptEquipName);
                                        xmlChild.SetAttributeValue("EquipType", strOptEquipType);
                                        xmlChildRoot.Add(xmlChild);
                                    }
                                }
                            }
                        }
                    }

                    XElement xmlDewData = null;

                    // Only the dew-point list for the checked radio button is written. If none is
                    // checked, no dew-point child is added.
                    if (rb100.IsChecked == true)
                    {
                        xmlDewData = FillDewPointData(alDewPoint100);
                    }
                    else if (rb80.IsChecked == true)
                    {
                        xmlDewData = FillDewPointData(alDewPoint80);
                    }
                    else if (rb40.IsChecked == true)
                    {
                        xmlDewData = FillDewPointData(alDewPoint40);
                    }

                    // FillDewPointData returns null for an empty list, so a model without that
                    // dew-point option adds nothing here.
                    if (xmlDewData != null)
                        xmlChildRoot.Add(xmlDewData);

                    // new XElement(xmlChildRoot) adds a copy of the built OptionalEquipment
                    // element to the item.
                    xmlRoot.Add(new XElement(xmlChildRoot));

                    // Any earlier node with the same item number is removed only once the new
                    // one is built, so each number appears once in the file and a failure above
                    // keeps the old node. Every Item must have an Element child for this
                    // comparison to run.
                    xmldoc.Descendants("Item").Where(i => i.Element("Element").Value.Equals(strItemNumber)).Remove();
                    xmldoc.Element("Quotation").Add(xmlRoot);

                    //remove node    
                    xmldoc.Descendants("MasterData").Remove();
                    
                    //Create Immutable Master XML Node
                    XElement xmlMasterDataRoot = new XElement("MasterData");

                    // MasterData was removed just above, so the file always ends up with one
                    // MasterData after the items. Each save resets CreatedDate to today's date.
                    xmlMasterDataRoot.Add(new XElement("QuoteNo", strQuoteNo));
                    xmlMasterDataRoot.Add(new XElement("CustomerNo", strCustomerNo));
                    xmlMasterDataRoot.Add(new XElement("CreatedDate", DateTime.Today));

                    xmldoc.Element("Quotation").Add(xmlMasterDataRoot);

                    gcGlobalConfiguration.SendLogs("End of CreateRemoveXMLNode");

                   
                }

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }



        }

        /// <summary>
        /// Turns a four-entry dew-point list filled by FillOptionalEquipDetails into an
        /// OptEquipChild element. The attributes are mapped from index 0 name, 1 OEID, 2 price and
        /// 3 type ID.
        /// </summary>
        private XElement FillDewPointData(ArrayList alDewPointData)
        {

            try
            {
                XElement xmlChild = new XElement("OptEquipChild");

                // An empty list throws here on index 1. The catch logs it and the method returns
                // null, which callers treat as "no dew-point data".
                xmlChild.SetAttributeValue("OEID", alDewPointData[1].ToString());
                xmlChild.SetAttributeValue("Price", alDewPointData[2].ToString());
                xmlChild.SetAttributeValue("OptEquipName", alDewPointData[0].ToString());
                xmlChild.SetAttributeValue("EquipType", alDewPointData[3].ToString());

                return xmlChild;
            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        
        /// <summary>
        /// Saves the selected item into the temporary XML, builds the quotation documents from that
        /// file, and shows them in a modal QuotationPreview. The wait cursor is reset in every path
        /// through the finally block.
        /// </summary>
        private void butGenQuote_Click(object sender, RoutedEventArgs e)
        {
            string strItemNumber = string.Empty;
            int intItemNumber;
            DataTable dtAddressBook = null;
            try
            {
                gcGlobalConfiguration.SendLogs("Start of click of button generate quotation");

                // The address book table stays null when the data set has no tables, and it is
                // validated in that state.
                if (dsAddressBook.Tables.Count > 0)
                    dtAddressBook = dsAddressBook.Tables[0];

                Mouse.OverrideCursor = Cursors.Wait;

                // If validation fails, the early return still goes through the finally block,
                // which restores the cursor.
                if (!ValidationGenerateQuotation(dtAddressBook))
                    return;

                gcGlobalConfiguration.SendLogs("Start of Quotation Document generation.");

                var selectedItemNo = lstItems.SelectedItem;
                if (selectedItemNo != null)
                {
                    strItemNumber = selectedItemNo.ToString();
                }

                // List entries look like "Item #3"; Substring(6) skips the six characters of "Item
                // #" and leaves "3". With nothing selected the string is empty, so Substring
                // throws and the click ends in the catch.
                if (!int.TryParse(strItemNumber.Substring(6), out intItemNumber))
                {
                    intItemNumber = 0;
                }

                // The item is saved first, so GenerateQuotationDocument reads a file that includes
                // the current selections.
                ManipulateQuoteXML(intItemNumber.ToString(), "I");

                GenerateQuotationDocument(strTmpMELRONIXFile);

                // The preview takes the document paths set on this window and fills the work area
                // below a 52-unit top offset, 45 units shorter than the work area.
                QuotationPreview objQuotePreview = new QuotationPreview

                {
                    ShowInTaskbar = false,
                    strCoverPage = this.strCoverPage,
                    strQuotation = this.strQuotation,
                    strSpecification = this.strSpecification,
                    strFullQuotationDoc = this.strFullQuotationDoc,
                    strXMLFile = this.strSavedMELRONIXFile,
                    Top = SystemParameters.WorkArea.Top + 52,
                    Left = SystemParameters.WorkArea.Left,
                    Width = SystemParameters.WorkArea.Width,
                    Height = SystemParameters.WorkArea.Height - 45,
                    SizeToContent = SizeToContent.Manual,
                    Owner = this


                };

                // ShowDialog blocks until the preview closes, so the cursor is reset and the end
                // is logged only afterwards.
                objQuotePreview.ShowDialog();

                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }

                gcGlobalConfiguration.SendLogs("End of click of button generate quotation.");

            }
            catch (Exception Ex)
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }

                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }

                if (dtAddressBook != null)
                    dtAddressBook.Dispose();
            }
        }

        /// <summary>
        /// find list box from group box
        /// </summary>
        /// <param name="grpOptionalEquip"></param>
        /// <returns></returns>
        private ListBox lstFindListBox(GroupBox grpOptionalEquip)
        {
            int intChildCount = 0;
            int intBorderChildCount = 0;
            Grid grdChild;
            ListBox lstChild = null;


            try
            {
                gcGlobalConfiguration.SendLogs("Start of lstFindListBox function");

                // Walks the visual tree GroupBox, Grid, Border, ContentPresenter, Grid, ListBox.
                // This only works after the group box's template has been applied and has this
                // shape; otherwise it returns null.
                intChildCount = VisualTreeHelper.GetChildrenCount(grpOptionalEquip);
                for (int i = 0; i < intChildCount; i++)
                {
                    Visual visual = (Visual)VisualTreeHelper.GetChild(grpOptionalEquip, i);
                    if (visual is Grid)
                    {
                        grdChild = (Grid)visual;
                        intBorderChildCount = VisualTreeHelper.GetChildrenCount(grdChild);

                        for (int j = 0; j < intBorderChildCount; j++)
                        {
                            Visual visualBorder = (Visual)VisualTreeHelper.GetChild(grdChild, j);
                            if (visualBorder is Border)
                            {
                                Border brdTmp = (Border)visualBorder;

                                int intContentChildCount = VisualTreeHelper.GetChildrenCount(brdTmp);
                                for (int z = 0; z < intContentChildCount; z++)
                                {
                                    Visual visualCont = (Visual)VisualTreeHelper.GetChild(brdTmp, z);

                                    if (visualCont is ContentPresenter)
                                    {
                                        ContentPresenter cpTmp = (ContentPresenter)visualCont;

                                        int intGridChildCount = VisualTreeHelper.GetChildrenCount(cpTmp);
                                        for (int y = 0; y < intGridChildCount; y++)
                                        {
                                            Visual visualGrid = (Visual)VisualTreeHelper.GetChild(cpTmp, z);
                                            if (visualGrid is Grid)
                                            {
                                                Grid grdTmp = (Grid)visualGrid;

                                                int intListBoxCount = VisualTreeHelper.GetChildrenCount(grdTmp);
                                                for (int x = 0; x < intListBoxCount; x++)
                                                {
                                                    Visual visualChild = (Visual)VisualTreeHelper.GetChild(grdTmp, x);
                                                    if (visualChild is ListBox)
                                                    {
                                                        // The search keeps going after a match, so the last
                                                        // ListBox found at that level is returned.
                                                        lstChild = (ListBox)visualChild;
                                                    }
                                                }

                                            }
                                        }
                                    }

                                }

                            }

                        }

                    }

                }

                gcGlobalConfiguration.SendLogs("End of lstFindListBox function");

                return lstChild;
            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
                // Errors also return null, and callers must handle it.
                return null;
            }
        }

        /// <summary>
        /// Adds the next item as "Item #N", with N one more than the current count. It creates that
        /// item's quantity controls and selects it. The "Item #" prefix has to match the
        /// Substring(6) parsing in the generate and delete handlers.
        /// </summary>
        private void butNewItem_Click(object sender, RoutedEventArgs e)
        {
            int intItemCount = 0;

            try
            {
                intItemCount = lstItems.Items.Count + 1;
                string strItemNo = "Item #" + intItemCount.ToString();
                lstItems.Items.Add(strItemNo);
                CreateQuantityControls(intItemCount);

                lstItems.SelectedItem = strItemNo;

                // Delete is only enabled while more than one item exists, so the list never drops
                // to zero through that button.
                if (lstItems.Items.Count > 1)
                {
                    butDeleteItem.IsEnabled = true;
                }
                else
                {
                    butDeleteItem.IsEnabled = false;
                }

                gcGlobalConfiguration.SendLogs("End of button New click");

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Removes the selected item's node from the temporary XML and clears the item list and
        /// quantity grid. It then rebuilds both from what is left in the file.
        /// </summary>
        private void butDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            string strItemNumber = string.Empty;
            XDocument xmldoc = null;
            DataSet dsXMLData = new DataSet();
            DataTable dtItem = null;
            DataTable dtOptEquipChild = null;
            DataTable dtOptionalEquipment = null;

            int intItemNumber = 0;

            try
            {
                gcGlobalConfiguration.SendLogs("Start of button delete click");

                // With nothing selected, the number stays 0, and no item created by
                // butNewItem_Click (numbered from 1) matches it.
                if (lstItems.SelectedIndex > -1)
                {
                    var selectedItemNo = lstItems.SelectedItem;
                    if (selectedItemNo != null)
                    {
                        strItemNumber = selectedItemNo.ToString();
                    }

                    if (!int.TryParse(strItemNumber.Substring(6), out intItemNumber))
                    {
                        intItemNumber = 0;
                    }
                }

                // The list and quantity grid are cleared first. If the temporary file does not
                // exist, they stay empty.
                lstItems.Items.Clear();

                grdQuantity.Children.Clear();
                grdQuantity.Height = 5;

               
                if (File.Exists(strTmpMELRONIXFile))
                {
                    xmldoc = XDocument.Load(strTmpMELRONIXFile);

                    // Every Item whose Element text equals the number is removed. Each Item needs
                    // an Element child for this comparison.
                    xmldoc.Descendants("Item").Where(i => i.Element("Element").Value.Equals(intItemNumber.ToString())).Remove();

                    xmldoc.Save(strTmpMELRONIXFile);

                    // The file is saved before UpdateQuotationFile and the data set reload, so
                    // both see the removal.
                    UpdateQuotationFile(strTmpMELRONIXFile);

                    dsXMLData = BLL_MELRONIX.GetDataSetFromXML(strTmpMELRONIXFile);

                    // A table missing from the reloaded data set is passed on as null.
                    if (dsXMLData.Tables.Contains("Item"))
                        dtItem = dsXMLData.Tables["Item"];

                    if (dsXMLData.Tables.Contains("OptEquipChild"))
                        dtOptEquipChild = dsXMLData.Tables["OptEquipChild"];

                    if (dsXMLData.Tables.Contains("OptionalEquipment"))
                        dtOptionalEquipment = dsXMLData.Tables["OptionalEquipment"];

                    ReGenerateQuantityControl(dtItem, dtOptEquipChild, dtOptionalEquipment);
                }

                // Selecting the first item after the rebuild gives the window a current item
                // again.
                if (lstItems.Items.Count > 0)
                    lstItems.SelectedIndex = 0;

                if (lstItems.Items.Count > 1)
                {
                    butDeleteItem.IsEnabled = true;
                }
                else
                {
                    butDeleteItem.IsEnabled = false;
                }

                gcGlobalConfiguration.SendLogs("End of button delete click");

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                xmldoc = null;

                if (dsXMLData != null)
                    dsXMLData.Dispose();

                if (dtItem != null)
                    dtItem.Dispose();

                if (dtOptEquipChild != null)
                    dtOptEquipChild.Dispose();

                if (dtOptionalEquipment != null)
                    dtOptionalEquipment.Dispose();

            }
        }

        /// <summary>
        /// A new category resets everything below it: controls, sizing grid, subcategory and model
        /// lists. It then loads the subcategories and sizing controls for the category and selects
        /// the first subcategory unless a saved quote is being opened.
        /// </summary>
        private void lstCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                ClearAllControls();
                grdSizingCondition.Children.Clear();
                lstSubCategory.ItemsSource = null;
                lstModels.ItemsSource = null;

                var selectedCategory = lstCategory.SelectedItem;

                if (selectedCategory != null)
                {
                    // The CatId property must hold a boxed int; any other type makes this cast
                    // throw, and the exception is logged.
                    int intCategoryId = (int)selectedCategory.GetType().GetProperty("CatId").GetValue(selectedCategory, null);
                    FillSubCategoryListBox(intCategoryId);

                    // The sizing text boxes are generated first, so blTextboxValue finds them and
                    // can write its default values.
                    GenerateSZControls();
                    blTextboxValue();
                }
                if (blOpenFlag == false)
                {

                    if (lstSubCategory.Items.Count > 0)
                        lstSubCategory.SelectedIndex = 0;
                }

                // Cooling, group and unit radio buttons go back to their first options on every
                // category change, including when opening a quote.
                rbAirCooled.IsChecked = true;
                rbWaterCooled.IsChecked = false;
                rbPGroup.IsChecked = true;

                rbEnglish.IsChecked = true;

            }
            catch (Exception Ex)
            {
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }


        #region Dirty Bit

        /// <summary>
        /// Marks the quotation as changed. It hides the saved label and puts "*" after the project
        /// name in the title; Window_Closing checks blDirtyBit to decide whether to ask about
        /// saving.
        /// </summary>
        private void DirtyBit()
        {
            blDirtyBit = true;
            lblQuotationSave.Visibility = Visibility.Hidden;
            this.Title = gcGlobalConfiguration.strProjectName + " - " + "*";
        }

        #endregion


        /// <summary>
        /// Writes the dblPr* field values into the sizing text boxes, using Convert.ToString with
        /// the current culture. Boxes that were not generated are skipped.
        /// </summary>
        private void blTextboxPrValue()
        {
            TextBox txtFlow;
            TextBox txtInletTemp;
            TextBox txtInletPressure;
            TextBox txtAmbientTemp;

            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            txtInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
            txtInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
            txtAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);


            if (txtFlow != null)
                txtFlow.Text = Convert.ToString(dblPrFlow);
            if (txtInletTemp != null)
                txtInletTemp.Text = Convert.ToString(dblPrInletTemp);
            if (txtInletPressure != null)
                txtInletPressure.Text = Convert.ToString(dblPrInletPressure);
            if (txtAmbientTemp != null)
            {
                txtAmbientTemp.Text = Convert.ToString(dblPrAmbientTemp);
            }

        }
        /// <summary>
        /// Fills the sizing text boxes with fixed starting values: 10 for flow and 100 for inlet
        /// temperature, inlet pressure and ambient temperature.
        /// </summary>
        private void blTextboxValue()
        {

            TextBox txtFlow;
            TextBox txtInletTemp;
            TextBox txtInletPressure;
            TextBox txtAmbientTemp;

            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            txtInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
            txtInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
            txtAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);


            if (txtFlow != null)
                txtFlow.Text = "10";
            if (txtInletTemp != null)
                txtInletTemp.Text = "100";
            if (txtInletPressure != null)
                txtInletPressure.Text = "100";
            if (txtAmbientTemp != null)
            {
                txtAmbientTemp.Text = "100";
            }

        }
        #endregion

        /// <summary>
        /// Asks whether to save only when blDirtyBit is set. Cancel keeps the window open, Yes
        /// saves and keeps it open if saving fails, and No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (blDirtyBit == false)
                    return;

                string strMessage = "Do you want to save this quotation?";
                string strCaption = "Confirmation";
                MessageBoxButton button = MessageBoxButton.YesNoCancel;
                MessageBoxImage icon = MessageBoxImage.Question;

                MessageBoxResult obvMessageResult = MessageBox.Show(strMessage, strCaption, button, icon);



                if (obvMessageResult == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (obvMessageResult == MessageBoxResult.Yes)
                {
                    // SaveQuotation returning false cancels the close, so unsaved changes are not
                    // lost.
                    if (!SaveQuotation())
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                // If an exception is logged here, the close goes ahead unless Cancel was already
                // set.
                ErrorLogger.LogError(Ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
    }
}
