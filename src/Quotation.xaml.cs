/*
 * Code-behind for a WPF quotation window that lets the user browse product categories,
 * subcategories and models from a database and turns a chosen model into a priced quotation line.
 * On load it reads the address book and settings XML files, clears the contact fields and fills
 * the category list. Picking a model calls ModelDetails, which shows the model image, builds one
 * list box of optional equipment per equipment type and writes the specification text. Prices live
 * in per-item labels: lblTmpBasePrice holds the plain number that later arithmetic reads back, and
 * lblBasePrice shows the same value with a dollar sign. Dew point radio buttons add or remove a
 * price kept in the alDewPoint lists, and every step logs its exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Data;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : Window
    {
        /// <summary>
        /// Gives the window its repository and temp paths, connection string, project name and both
        /// logger paths; each method here reads its settings from this one instance.
        /// </summary>
        private GlobalModule gcGlobalConfiguration = new GlobalModule();
        /// <summary>
        /// Business layer that reads the XML files and runs the category, model, specification and
        /// optional equipment queries; the constructor creates it with the logger path.
        /// </summary>
        BLL_MELRONIXClient.BLL_MELRONIX BLL_MELRONIX;
        string strCoverPage = string.Empty;
        string strQuotation = string.Empty;
        string strSpecification = string.Empty;
        string strFullQuotationDoc = string.Empty;
        string strMELRONIXFile = string.Empty;
        /// <summary>
        /// When true, SpecificationDtls leaves the optional equipment total out of the item's base
        /// price labels.
        /// </summary>
        bool blOpenFlag = false;
        string strXMLOpenQuoteFile = string.Empty;
        string strTmpMELRONIXFile = string.Empty;
        string strSavedMELRONIXFile = string.Empty;
        bool blEncExl = false;
        DataSet dsAddressBook, dsSettings;
        MELRONIXStructure.cAddressBook cl_AddressBook;
        System.Collections.Generic.List<MELRONIXStructure.cQuantity> liQuantity = new List<MELRONIXStructure.cQuantity>();
        string strXMLAddressBook = string.Empty;
        string strXMLSettings = string.Empty;
        string smFlag = string.Empty;
        bool blDirtyBit = false;
        DataTable dtEncExl;
        string strMainQuotationNo = string.Empty;
        bool blIncExlItem = false;
        /// <summary>
        /// Running total for the optional equipment of the current model; ModelDetails and
        /// DisposeControls reset it to zero when the equipment panel is cleared.
        /// </summary>
        double dblOptionalEquipmentPrice = 0;
        bool blItemChanged = false;
        bool blClose = false;
        string strtxtszflow50 = string.Empty;
        string strtxtszflow38 = string.Empty;
        bool blFlagszflow50 = false;
        bool blFlagszflow38 = false;
        bool blEnglishChecked = false;
        bool blMostPressCheck = false;
        bool blKeyPressed = false;
        /// <summary>
        /// Dew point data for the 40, 80 and 100 options; the add and subtract methods read the
        /// price from index 2, and only when a list has more than three entries.
        /// </summary>
        public System.Collections.ArrayList alDewPoint40 = new System.Collections.ArrayList();
        public System.Collections.ArrayList alDewPoint80 = new System.Collections.ArrayList();
        public System.Collections.ArrayList alDewPoint100 = new System.Collections.ArrayList();
        double dblPrFlow = 10;
        double dblPrInletTemp = 100;
        double dblPrAmbientTemp = 100;
        double dblPrInletPressure = 100;

        /// <summary>
        /// Builds the window from XAML, then creates the business layer so it exists before
        /// Window_Loaded runs.
        /// </summary>
        public Quotation()
        {
            InitializeComponent();
            BLL_MELRONIX = new BLL_MELRONIXClient.BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);
        }

        #region Form Load

        //Clear Controls for Address Book
        private void ClearControlsAddressBook()
        {
            try
            {
                txtCustomerNo.Text = string.Empty;
                txtCustName.Text = string.Empty;
                txtCustTitle.Text = string.Empty;
                txtCompany.Text = string.Empty;
                txtCity.Text = string.Empty;
                txtSalutation.Text = string.Empty;
                txtState.Text = string.Empty;
                txtZIP.Text = string.Empty;
                txtSearchCustName.Text = string.Empty;
                txtSearchCustNo.Text = string.Empty;
                rtbStreetAddress.Document.Blocks.Clear();
                txtCustomerNo.Focus();
                butSaveContact.IsEnabled = true;

            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Prepares the window for a fresh quotation: it lays out the controls, loads the address
        /// book and settings, removes any stale temp file and then starts a new item and a new
        /// quotation.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start Quotation Window Loaded");
                // A paragraph style with zero margin, added as a resource of the street address
                // box, so lines typed there sit without the gap that paragraphs normally get.
                Style s = new Style(typeof(System.Windows.Documents.Paragraph));
                s.Setters.Add(new Setter(System.Windows.Documents.Block.MarginProperty, new Thickness(0.0)));
                rtbStreetAddress.Resources.Add(typeof(System.Windows.Documents.Paragraph), s);
                // The main scroll viewer is sized from the window, leaving 45 units of height and
                // 8 of width for the frame and title bar.
                scvMain.Height = this.Height - 45;
                scvMain.Width = this.Width - 8;

                strTmpMELRONIXFile = gcGlobalConfiguration.strXMLTmpPath + "MELRONIXTmpFile.xml";
                // Path.Combine gets one argument here, so it returns the concatenated string
                // unchanged; the trailing backslash inside it is what separates the folder from
                // the file name.
                strXMLSettings = System.IO.Path.Combine(gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\") + "Settings.xml";
                strXMLAddressBook = System.IO.Path.Combine(gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\") + "AddressBook.xml";

                dsAddressBook = BLL_MELRONIX.GetDataSetFromXML(strXMLAddressBook);
                dsSettings = BLL_MELRONIX.GetDataSetFromXML(strXMLSettings);

                // Deleting the temp file at load time means data left by an earlier session cannot
                // be read into this one.
                if (System.IO.File.Exists(strTmpMELRONIXFile))
                    System.IO.File.Delete(strTmpMELRONIXFile);

                ClearControlsAddressBook();
                FillCategoryListBox();

                this.Title = gcGlobalConfiguration.strProjectName + " - " + txtQuotation.Text;
                // A new empty item is started before NewQuotation runs, and the optional equipment
                // total is zeroed between the two calls.
                butNewItem_Click(sender, e);
                dblOptionalEquipmentPrice = 0;

                NewQuotation();

                // Save As stays off until something enables it again elsewhere; an exception at
                // any earlier step skips all remaining steps, this one included.
                butSaveAs.IsEnabled = false;
                gcGlobalConfiguration.SendLogs("End Quotation Window Loaded");
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        #endregion

        /// <summary>
        /// Binds the category list to the rows the business layer returns for the configured
        /// connection.
        /// </summary>
        private void FillCategoryListBox()
        {
            try
            {

                lstCategory.ItemsSource = BLL_MELRONIX.FillCategoryListBox(gcGlobalConfiguration.strConnectionString);

            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Binds the subcategory list to the subcategories of the given category id.
        /// </summary>
        private void FillSubCategoryListBox(int il_CatID)
        {
            try
            {

                lstSubCategory.ItemsSource = BLL_MELRONIX.FillSubCategoryListBox(gcGlobalConfiguration.strConnectionString, il_CatID);

            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Loads the models of a subcategory, choosing a sort order that fits how product names are
        /// built in each category.
        /// </summary>
        private void FillModels(int il_SubCatID)
        {
            try
            {
                string strOrderByClause = string.Empty;
                int intCatID = 0;
                int intSubCatID = 0;
                // Category and subcategory ids are read by reflection from the CatId and SubCatId
                // properties of the selected items; if a property is missing the call throws and
                // the catch logs it.
                object objCategory = lstCategory.SelectedItem;
                if (objCategory != null)
                {
                    if (!int.TryParse(objCategory.GetType().GetProperty("CatId").GetValue(objCategory, null).ToString(), out intCatID))
                        intCatID = 0;
                }
                object objSubCategory = lstSubCategory.SelectedItem;
                if (objSubCategory != null)
                {
                    if (!int.TryParse(objSubCategory.GetType().GetProperty("SubCatId").GetValue(objSubCategory, null).ToString(), out intSubCatID))
                        intSubCatID = 0;
                }

                // The clauses sort by the number inside the name and then by its letters. With the
                // first form, a name such as 250ABC gives Mid of 250 as the number and ABC as the
                // tie-breaker, so 90ABC comes before 250ABC, which a plain text sort would not do.
                if (intCatID == 3)
                {
                    strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-3)), right(ProductName, 3) ";
                }
                else if (intCatID == 4)
                {
                    if (intSubCatID == 53)
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-3)), right(ProductName, 3) ";
                    }
                    else
                    {
                        // In this subcategory the three letters come first, so the number is read
                        // from position 4 onward; AB120 style names sort by 120 and then by the
                        // first three letters.
                        strOrderByClause = "Cint(Mid(ProductName, 4, len(ProductName)-3)), left(ProductName, 3) ";
                    }
                }
                else if (intCatID == 1)  // Filters
                {
                    if (intSubCatID == 1 || intSubCatID == 2) // FG & HCS
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-3)), right(ProductName, 3) ";
                    }
                    else if (intSubCatID == 3)    // COW
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-4)), right(ProductName, 4) ";
                    }
                    else if (intSubCatID == 68)
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-4)), right(ProductName, 4) ";
                    }
                    else
                    {
                        // Only these explicit branches set a clause; a category other than 1, 3, 4
                        // or 5 leaves the order-by clause empty.
                        strOrderByClause = "ProductName";
                    }
                }
                else if (intCatID == 5) // spareparts
                {
                    if (intSubCatID == 4 || intSubCatID == 5)    // Compressor Elements & Sparepart
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-3)), right(ProductName, 3) ";
                    }
                    else if (intSubCatID == 6)    // Filter Elements
                    {
                        strOrderByClause = "Cint(Mid(ProductName, 1, len(ProductName)-4)), right(ProductName, 4) ";
                    }
                    else
                    {
                        strOrderByClause = "ProductName";
                    }
                }

                // The parameter il_SubCatID decides which models load, while the subcategory id
                // read from the selection above only decides the sort order; the old model image
                // is cleared because no model is selected yet.
                lstModels.ItemsSource = BLL_MELRONIX.FillModels(gcGlobalConfiguration.strConnectionString, il_SubCatID, strOrderByClause);
                imgModelImage.Source = null;
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        //Check the Pressure Dew Point Model

        private int blGetDewpoint()
        {
            int intDewPoint = 0;
            if (rb40.IsChecked == true)
            {
                intDewPoint = 1;
            }
            else if (rb80.IsChecked == true)
            {
                intDewPoint = 2;
            }
            else if (rb100.IsChecked == true)
            {
                intDewPoint = 3;
            }

            return intDewPoint;
        }

        /// <summary>
        /// Each dew point handler calls blGetSizingCondition first and then adds the matching
        /// list's price to the selected item.
        /// </summary>
        private void rb40_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                blGetSizingCondition();
                AddDewPointPrice(rb40, alDewPoint40);
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void rb80_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                blGetSizingCondition();
                AddDewPointPrice(rb80, alDewPoint80);
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void rb100_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                blGetSizingCondition();
                AddDewPointPrice(rb100, alDewPoint100);
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Takes the dew point price off the selected item, but only when the given button is no
        /// longer checked and its list has more than three entries. For example, with
        /// lblTmpBasePrice at 1500.00 and a price of 250, the plain label becomes 1250.00, the
        /// shown label becomes $ 1,250.00, and the totals are recalculated.
        /// </summary>
        private void SubtractDewPointPrice(RadioButton rbDewPoint, System.Collections.ArrayList alDewPoint)
        {
            int i = GetSelectedItemNo();
            double dblDewPointPrice = 0;
            double dblBasePrice = 0;
            Label lbl, lblNetPrice;


            if (rbDewPoint.IsChecked == false)
            {
                if (alDewPoint.Count > 3)
                {
                    // A price that does not parse counts as 0, so the base price is rewritten
                    // unchanged.
                    if (!double.TryParse(alDewPoint[2].ToString(), out dblDewPointPrice))
                        dblDewPointPrice = 0;

                    lbl = GetLabel(i, "lblTmpBasePrice");
                    if (lbl != null)
                    {
                        // The plain label is read back because the shown label, with its dollar
                        // sign and group separators, would not parse as a number.
                        if (!double.TryParse(lbl.Content.ToString(), out dblBasePrice))
                            dblBasePrice = 0;
                        lbl.Content = (dblBasePrice - dblDewPointPrice).ToString("0.00");

                        lblNetPrice = GetLabel(i, "lblBasePrice");
                        lblNetPrice.Content = "$ " + (dblBasePrice - dblDewPointPrice).ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture);
                        RefreshCalculation();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of SubtractDewPointPrice: when the button is checked it adds the list's price at
        /// index 2 to the selected item's plain base price, then refreshes the shown price and the
        /// totals. For example, 1000.00 plus 150 gives 1150.00 and $ 1,150.00.
        /// </summary>
        private void AddDewPointPrice(RadioButton rbDewPoint, System.Collections.ArrayList alDewPoint)
        {
            int i = GetSelectedItemNo();
            double dblDewPointPrice = 0;
            double dblBasePrice = 0;
            Label lbl, lblNetPrice;

            if (rbDewPoint.IsChecked == true)
            {
                if (alDewPoint.Count > 3)
                {
                    if (!double.TryParse(alDewPoint[2].ToString(), out dblDewPointPrice))
                        dblDewPointPrice = 0;

                    lbl = GetLabel(i, "lblTmpBasePrice");
                    if (lbl != null)
                    {
                        if (!double.TryParse(lbl.Content.ToString(), out dblBasePrice))
                            dblBasePrice = 0;
                        lbl.Content = (dblBasePrice + dblDewPointPrice).ToString("0.00");

                        lblNetPrice = GetLabel(i, "lblBasePrice");
                        lblNetPrice.Content = "$ " + (dblBasePrice + dblDewPointPrice).ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture);
                        RefreshCalculation();
                    }
                }
            }
        }

        //Model Details
        private void ModelDetails(int intModelID)
        {
            int intLeft = 0;
            int intTop = 0;
            int intRight = 0;
            int intBottom = 0;
            string OptEquiptype = string.Empty;
            string strImagePath;
            int intGroupBoxCounter = 0;
            string strOEID = "'";
            string strImageName = string.Empty;
            int intOETypeID = 0;
            DataTable dt = null;
            DataTable dtSpec = null;

            try
            {
                gcGlobalConfiguration.SendLogs("Start ModelDetails");
                // Argument 3 picks the specification query whose rows also carry ImagePath,
                // ProductName and the price specifications read below.
                dtSpec = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intModelID, 3);
              
                if (dtSpec.Rows.Count > 0)
                {
                    strImageName = dtSpec.Rows[0]["ImagePath"].ToString();
                    if (strImageName.Trim() != string.Empty)
                    {
                        // The stored image path must contain "MelronixDocument". The part from
                        // there on is placed under strXMLDataPath. If the text is missing, IndexOf
                        // gives -1 and Substring throws, and the catch below then skips the
                        // equipment and the specification for this model.
                        strImagePath = gcGlobalConfiguration.strXMLDataPath + strImageName.Substring((strImageName.IndexOf("MelronixDocument")), (strImageName.Length - (strImageName.IndexOf("MelronixDocument"))));
                        // A missing image file leaves the previous image in place instead of
                        // raising an error.
                        if (System.IO.File.Exists(strImagePath))
                        {
                            imgModelImage.Source = new BitmapImage(new Uri(strImagePath, UriKind.RelativeOrAbsolute));
                        }
                    }
            
                    ListBox lstLBN;

                    dt = BLL_MELRONIX.DistinctOEID(gcGlobalConfiguration.strConnectionString, intModelID);
                    // The panel is emptied and its width reset to 10 before the boxes are built,
                    // because CreateOptionalEquipment widens it for each box it adds.
                    grdOptionalEqui.Children.Clear();
                    dblOptionalEquipmentPrice = 0;
                    grdOptionalEqui.Width = 10;

                    foreach (DataRow drTemp in dt.Rows)
                    {
                        if (!int.TryParse(drTemp["Type"].ToString(), out intOETypeID))
                            intOETypeID = 0;
                
                    OptEquiptype = drTemp["OptionalEquipmentType"].ToString();
                        // Dew point rows get no box of their own; they go to
                        // FillOptionalEquipDetails with a null list box and an empty id string.
                        if (OptEquiptype.ToUpper() != "DEW POINT")
                        {                           
                            lstLBN = CreateOptionalEquipment(OptEquiptype, 250, intLeft, intTop, intRight, intBottom, intGroupBoxCounter, intOETypeID);
                            if (lstLBN != null)
                            {
                                // Boxes are laid out left to right, each 250 wide plus a 3 unit
                                // gap, so the third box starts at a left margin of 506. Top, right
                                // and bottom stay 0, and the position only moves on when a box was
                                // created.
                                intLeft = intLeft + 250 + 3;
                                FillOptionalEquipDetails(lstLBN, intModelID, intOETypeID, strOEID);

                                intGroupBoxCounter++;
                            }
                        }
                        else if (OptEquiptype.ToUpper() == "DEW POINT")
                        {
                            FillOptionalEquipDetails(null, intModelID, intOETypeID, "");
                        }
                    }
                  
                    // The specification text is built only after the equipment lists are filled,
                    // so any optional equipment total they add is included in the price labels
                    // that SpecificationDtls writes.
                    tbSpecification.Text = SpecificationDtls(dtSpec);
                    gcGlobalConfiguration.SendLogs("End ModelDetails");
                }

            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // Both tables are disposed in finally, so they are released on success and on
                // error alike.
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (dtSpec != null)
                {
                    dtSpec.Dispose();
                    dtSpec = null;
                }
            }
        }

        //Dynamically Create Optional Equipment
        private System.Windows.Controls.ListBox CreateOptionalEquipment(string strOptEquipType, int intSize, int intLeft, int intTop, int intRight, int intBottom, int intGroupBoxCounter, int intOptEquipTypeID)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start CreateOptionalEquipment");
                string strHeader = strOptEquipType;

                Grid grdListBoxHolder = new Grid();
                grdListBoxHolder.Margin = new Thickness(0);

                ListBox lstLBN = new ListBox();
                lstLBN.Margin = new Thickness(0);
                lstLBN.Width = intSize - 10;
                lstLBN.Height = 142;
                lstLBN.FontFamily = new System.Windows.Media.FontFamily("Arial");
                lstLBN.FontSize = 12;
                lstLBN.FontWeight = FontWeights.Normal;                
                lstLBN.SelectionMode = SelectionMode.Multiple;
                lstLBN.VerticalAlignment = VerticalAlignment.Stretch;
                
                // The list style is looked up by key in application resources; the cast gives null
                // if no such key exists.
                lstLBN.Style = (Style)Application.Current.Resources["myListboxStyle"];
              
                ScrollViewer.SetVerticalScrollBarVisibility(lstLBN, ScrollBarVisibility.Auto);
                ScrollViewer.SetHorizontalScrollBarVisibility(lstLBN, ScrollBarVisibility.Auto);
                // Names carry the type id, as in lst5 and grp5, so each box can be told apart by
                // its equipment type.
                lstLBN.Name = "lst" + intOptEquipTypeID;
                // Every generated list reports changes to OptionalEquipmentChanged, so picking or
                // dropping equipment goes through one handler.
                lstLBN.SelectionChanged += new SelectionChangedEventHandler(OptionalEquipmentChanged);
                grdListBoxHolder.Children.Add(lstLBN);
             
                GroupBox grpLBN = new GroupBox();
                grpLBN.Margin = new Thickness(intLeft, intTop, intRight, intBottom);
                grpLBN.Width = intSize;
                grpLBN.Height = 180;
                grpLBN.Name = "grp" + intOptEquipTypeID;
                grpLBN.Foreground = new SolidColorBrush(Colors.Black);
                grpLBN.FontWeight = FontWeights.Bold;
                grpLBN.FontFamily = new System.Windows.Media.FontFamily("Arial");
                grpLBN.FontSize = 12;
                grpLBN.Header = strHeader;
                grpLBN.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                grpLBN.Content = grdListBoxHolder;
                grdOptionalEqui.Width = grdOptionalEqui.Width + intSize + 10;
                grdOptionalEqui.Children.Add(grpLBN);
                grdOptionalEqui.Margin = new Thickness(0);

                gcGlobalConfiguration.SendLogs("End CreateOptionalEquipment");
                return lstLBN;
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        /// <summary>
        /// Removes all optional equipment boxes and puts the panel width and equipment total back
        /// to their empty values, the same reset ModelDetails does before building new boxes.
        /// </summary>
        private void DisposeControls()
        {
            grdOptionalEqui.Children.Clear();
            grdOptionalEqui.Width = 10;
            dblOptionalEquipmentPrice = 0;


        }

        //Specification
        private string SpecificationDtls(DataTable dtSpecifications)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            double dblValue = 0;
            double dblPrice = 0;
            string strSpecName = string.Empty;
            string strSpecValue = string.Empty;
            string strUnitName = string.Empty;
            string strFilterGroup = string.Empty;
            int intIndex = 0;

            try
            {
                gcGlobalConfiguration.SendLogs("Start Specification Details");

                foreach (System.Data.DataRow drSpec in dtSpecifications.Select("StandardFeatureFlag<>'Y'"))
                {
                    strSpecValue = drSpec["SpecValue"].ToString();
                    strSpecName = drSpec["SpecificationName"].ToString();
                    strUnitName = drSpec["UnitName"].ToString();

                    // A unit of TEXT marks a value with no unit, so no unit is printed after it.
                    if (strUnitName.ToUpper() == "TEXT")
                        strUnitName = string.Empty;

                    if (strSpecName == "Base Price")
                    {
                        if (!double.TryParse(strSpecValue, out dblValue))
                            dblValue = 0;

                        // These labels are found with the list's selected index plus one, so item
                        // numbers here start at 1.
                        Label lbl = GetLabel(lstItems.SelectedIndex + 1, "lblBasePrice");
                        if (lbl != null)
                            lbl.Content = "$ " + dblValue.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture);

                        lbl = GetLabel(lstItems.SelectedIndex + 1, "lblTmpBasePrice");
                        if (lbl != null)
                            lbl.Content = dblValue.ToString("0.00");

                        // A base price holding both CON and FAC is shown as text as it stands; it
                        // does not parse, so the price labels above show 0.00 for it.
                        if (strSpecValue.ToUpper().Contains("CON") && strSpecValue.ToUpper().Contains("FAC"))
                        {
                            txtModelBasePrice.Text = strSpecValue;
                            sb.Append(strSpecName + " : " + strSpecValue + Environment.NewLine);
                        }
                        else
                        {
                            txtModelBasePrice.Text = "$ " + dblValue.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture); ;
                            sb.Append(strSpecName + " : " + strUnitName + " " + dblValue.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine);
                        }


                        txtTMPModelBasePrice.Text = dblValue.ToString();

                        lbl = GetLabel(lstItems.SelectedIndex + 1, "lblModelNo");
                        if (lbl != null)
                            lbl.Content = drSpec["ProductName"].ToString();
                    }
                    else if (strSpecName.ToUpper() == "ELEMENT PRICE")
                    {
                        if (!double.TryParse(strSpecValue, out dblPrice))
                            dblPrice = 0;

                        sb.Append(strSpecName + " : " + strUnitName + " " + dblPrice.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine);
                    }
                    else if (strSpecName.ToUpper() == "REPLACEMENT ELEMENT" || strSpecName.ToUpper() == "ELEMENT")
                    {
                        // Replacement element lines get the letter of the checked filter group, P,
                        // G, A or H, added after the value; if none is checked the text is empty,
                        // or else still holds the group from an earlier element row.
                        if (rbPGroup.IsChecked == true) strFilterGroup = " P";
                        else if (rbGGroup.IsChecked == true) strFilterGroup = " G";
                        else if (rbAGroup.IsChecked == true) strFilterGroup = " A";
                        else if (rbHGroup.IsChecked == true) strFilterGroup = " H";

                        sb.Append(strSpecName + " : " + strSpecValue + strFilterGroup + " " + strUnitName + Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(strSpecName + " : " + strSpecValue + " " + strUnitName + Environment.NewLine);
                    }
                }

                // The optional equipment total is added on top of the base price just written. For
                // example, a base of 1200 with 300 of equipment gives 1500.00 in the plain label
                // and $ 1,500.00 in the shown one. Here the item is found with GetSelectedItemNo
                // rather than the selected index.
                if (blOpenFlag == false)
                {
                    intIndex = GetSelectedItemNo();
                    Label lblPrice = GetLabel(intIndex, "lblTmpBasePrice");
                    if (lblPrice != null)
                    {
                        if (!double.TryParse(lblPrice.Content.ToString(), out dblValue))
                            dblValue = 0;

                        dblValue = dblValue + dblOptionalEquipmentPrice;
                        lblPrice.Content = dblValue.ToString("0.00");

                        lblPrice = GetLabel(intIndex, "lblBasePrice");
                        if (lblPrice != null)
                            lblPrice.Content = "$ " + dblValue.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                gcGlobalConfiguration.SendLogs("End Specification Details");


                return sb.ToString();
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return string.Empty;
            }
        }

    }
}
