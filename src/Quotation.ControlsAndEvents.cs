/*
 * Handles the Quotation window's events for sizing conditions, the quantity grid, unit switching
 * and optional equipment. GenerateSZControls builds a label, a text box and a unit label for each
 * sizing row in grdSizingCondition. Later code finds these controls by name through
 * GetTextboxSizingCond and GetLabelSZ, which return null until the controls exist. The flow box
 * and txtFlow50 update each other through two TextChanged handlers that share blFlagszflow38,
 * blFlagszflow50 and the saved texts. Quantity rows are controls named with a row suffix, found by
 * GetTextbox and GetLabel. The metric and English handlers rebuild the sizing controls, then
 * convert every value in place.
 */
using System;
using System.Windows;
using BLL_MELRONIXClient;
using MELRONIXStructure;
using System.Windows.Controls;
using System.Data;
using System.Linq;
using System.Windows.Input;

using System.Text.RegularExpressions;


using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using MelronixComponents;
using System.IO;
using System.Xml;
using System.Windows.Xps.Packaging;






namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : Window
    {
        #region "Sizing condition Methods"
        private void txtSZ_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole text on focus lets a typed value replace the old one instead of
            // being added to it.
            TextBox txtBox = (TextBox)sender;
            txtBox.SelectAll();
        }

        private void txtSZ_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter recalculates the sizing result and moves focus to the next control in tab
            // order. It also sets blKeyPressed, which NumberValidationTextBox reads to hold back
            // its warning.
            if (e.Key == Key.Return)
            {
                blGetSizingCondition();

                // The sender is cast with as, so a sender that is not a UIElement simply skips the
                // focus move instead of throwing.
                UIElement element = sender as UIElement;
                if (element != null)
                    element.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));

                blKeyPressed = true;
            }
        }


        /// <summary>
        /// Keeps txtFlow50 at 1.38 times the flow box. Setting txtFlow50.Text runs
        /// txtflow50_TextChanged, which can set the flow box and come back here. The two flags
        /// decide which side writes a computed value and which side restores the text the user
        /// typed. Trace: the user types 100 here, which raises blFlagszflow38 and puts 138 in
        /// txtFlow50. Its handler sees the flag, clears both flags and writes back the saved "100",
        /// ending the exchange.
        /// </summary>
        private void txtSZ_TextChanged(object sender, TextChangedEventArgs e)
        {
            double dFlow = 0;
            double dFlow50 = 0;
            TextBox txtFlow;

            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            // A category without a flow condition has no flow box to keep in step.
            if (txtFlow == null)
                return;
            if (txtFlow != null)
                if (!double.TryParse(txtFlow.Text, out dFlow))
                    dFlow = 0;

            // The raw text, not the parsed number, is saved so the other handler can restore
            // exactly what was typed, including text that did not parse.
            strtxtszflow38 = txtFlow.Text;

            // Both radio fields are null-checked because the event can fire while the XAML is
            // still loading, before later named fields are set.
            if (rbEnglish != null && rbMetric != null)
            {
                // The English and metric branches run the same steps with the same factor, so the
                // unit system does not change the ratio. With neither button checked, txtFlow50 is
                // left as it is.
                if (rbEnglish.IsChecked == true)
                {
                    // Exactly "10" leaves blFlagszflow38 as it was. Any other text raises it,
                    // which tells the txtFlow50 handler to restore the saved flow text rather than
                    // divide back by 1.38.
                    if (txtFlow.Text == "10")
                    {
                    }
                    else
                    {
                        blFlagszflow38 = true;
                    }

                    // Example: a flow of 20 gives 27.6. Empty or unparseable flow text was read as
                    // 0 above, so it gives 0.
                    dFlow50 = dFlow * 1.38;

                    //get flow 38.5, assign to flow 50.5

                    if (blFlagszflow50)
                    {
                        // A raised blFlagszflow50 means txtFlow50 was the box just edited, so its
                        // saved text is put back instead of a value derived from this box.
                        blFlagszflow50 = false;
                        blFlagszflow38 = false;
                        txtFlow50.Text = strtxtszflow50;
                    }
                    else
                    {
                        blFlagszflow50 = false;

                        // Rounded to one decimal with the default midpoint-to-even rule of
                        // Math.Round.
                        txtFlow50.Text = Convert.ToString(Math.Round(dFlow50, 1));
                    }
                }
                else if (rbMetric.IsChecked == true)
                {
                    if (txtFlow.Text == "10")
                    {
                    }
                    else
                    {
                        blFlagszflow38 = true;
                    }

                    dFlow50 = dFlow * 1.38;

                    if (blFlagszflow50)
                    {
                        blFlagszflow50 = false;
                        blFlagszflow38 = false;
                        txtFlow50.Text = strtxtszflow50;
                    }
                    else
                    {
                        blFlagszflow50 = false;

                        txtFlow50.Text = Convert.ToString(Math.Round(dFlow50, 1));
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of txtSZ_TextChanged: it divides txtFlow50 by 1.38 into the flow box, unless
        /// blFlagszflow38 shows the flow box was just edited. In that case strtxtszflow38 is
        /// written back instead. Example: typing 138 here raises blFlagszflow50 and writes 100 to
        /// the flow box; that handler then sees the flag and restores "138" here. Any exception is
        /// logged, and the boxes keep whatever text they had reached.
        /// </summary>
        private void txtflow50_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saved first, before any parsing, so the flow handler can restore this exact text
                // even when it is not a number.
                strtxtszflow50 = txtFlow50.Text;
                double dFlow38 = 0;
                double dFlow50 = 0;

                if (txtFlow50 != null)
                    if (!double.TryParse(txtFlow50.Text, out dFlow50))
                        dFlow50 = 0;


                TextBox txtFlow;
                // Null when the category has no flow condition, in which case dFlow38 keeps 0.
                txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
                if (txtFlow != null)
                    if (!double.TryParse(txtFlow.Text, out dFlow38))
                        dFlow38 = 0;

                if (rbEnglish != null && rbMetric != null)
                {
                    if (rbEnglish.IsChecked == true)
                    {
                        // Exactly "13.8" leaves blFlagszflow50 as it was. Any other text raises
                        // it, so the flow handler restores this box from strtxtszflow50.
                        if (txtFlow50.Text == "13.8")
                        {
                        }
                        else
                        {
                            blFlagszflow50 = true;
                        }

                        //get flow 38.5, assign to flow 50.5
                        if (blFlagszflow38)
                        {
                            blFlagszflow38 = false;
                            blFlagszflow50 = false;
                            txtFlow.Text = strtxtszflow38;
                        }
                        else
                        {
                            dFlow38 = dFlow50 / 1.38;

                            blFlagszflow38 = false;
                            // Rounded to a whole number, halves away from zero. For example, 20 /
                            // 1.38 is about 14.49 and gives 14, while 21 / 1.38 is about 15.22 and
                            // gives 15. This differs from the one-decimal rounding used for
                            // txtFlow50.
                            txtFlow.Text = Convert.ToString(Math.Round(dFlow38, MidpointRounding.AwayFromZero));
                        }
                    }
                    else if (rbMetric.IsChecked == true)
                    {
                        if (txtFlow50.Text == "13.8")
                        {
                        }
                        else
                        {
                            blFlagszflow50 = true;
                        }

                        if (blFlagszflow38)
                        {
                            blFlagszflow38 = false;
                            blFlagszflow50 = false;
                            txtFlow.Text = strtxtszflow38;
                        }
                        else
                        {
                            dFlow38 = dFlow50 / 1.38;

                            blFlagszflow38 = false;
                            if (txtFlow != null)
                                txtFlow.Text = Convert.ToString(Math.Round(dFlow38, MidpointRounding.AwayFromZero));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        private void txtflow50_LostFocus(object sender, RoutedEventArgs e)
        {

            try
            {
                // Leaving txtFlow50 recalculates the sizing result with the values now in both
                // flow boxes; errors are logged rather than shown.
                blGetSizingCondition();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion

        #region "Function Defination"

        /// <summary>
        /// Adds the controls of quantity row intRow and grows grdQuantity by 20 so the row fits.
        /// Each control is placed by its left offset and the row's top. GetTextbox and GetLabel
        /// later find these controls by matching the base names given here plus the row number.
        /// </summary>
        private void CreateQuantityControls(int intRow)
        {
            try
            {
                int dtop = 20;
                // Row 1 sits at top 1 and any later row n at 20 × (n − 1). So row 2 is at 20 and
                // row 3 at 40.
                if (intRow == 1)
                    dtop = 1;
                else
                    dtop = 20 * (intRow - 1);

                //Increasing the height of the quantity grid
                grdQuantity.Height = grdQuantity.Height + 20;

                //Column1 = Label
                CreateLabel(intRow, 5, dtop, 60, "lblItemNo", string.Empty, true);

                //Column2 = Label
                CreateLabel(intRow, 74, dtop, 100, "lblModelNo", string.Empty, true);

                //Column3 = Label
                CreateLabel(intRow, 145, dtop, 100, "lblBasePrice", string.Empty, true);

                //Column4 = TextBox                    
                CreateTextBox(intRow, 227, dtop, "txtQuantity");

                //Column5 = Label
                CreateLabel(intRow, 275, dtop, 100, "lblNetPrice", string.Empty, true);

                //Column6 = Textbox                    
                CreateTextBox(intRow, 345, dtop, "txtDiscount");

                //Column7 = Label
                CreateLabel(intRow, 440, dtop, 200, "lblExtPrice", string.Empty, true);

                //Column8 = Label
                CreateLabel(intRow, 480, dtop, 100, "lblTmpExtPrice", string.Empty, false);

                //Column9 = Label
                CreateLabel(intRow, 520, dtop, 100, "lblTmpBasePrice", string.Empty, false);

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Finds a quantity-row text box whose name is exactly the base name plus the row number,
        /// such as txtQuantity3. Returns the first match, or null when none matches or on error.
        /// The exact comparison keeps txtQuantity1 from matching txtQuantity11.
        /// </summary>
        private TextBox GetTextbox(int intRow, string strTextBoxName)
        {
            TextBox ctrlText;
            UIElementCollection colElement = grdQuantity.Children;
            try
            {
                foreach (UIElement element in colElement)
                {
                    if (element is TextBox)
                    {
                        ctrlText = (TextBox)element;
                        if (ctrlText.Name == strTextBoxName + intRow.ToString())
                        {
                            return ctrlText;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        /// <summary>
        /// Same search as GetTextbox, but in the given grid and with no row suffix. It is used for
        /// the run-time sizing boxes, named txt plus the control name chosen in GenerateSZControls.
        /// </summary>
        private TextBox GetTextboxSizingCond(string strTextBoxName, Grid grdSizingCond)
        {
            TextBox ctrlText;
            UIElementCollection colElement = grdSizingCond.Children;
            try
            {
                foreach (UIElement element in colElement)
                {
                    if (element is TextBox)
                    {
                        ctrlText = (TextBox)element;
                        if (ctrlText.Name == strTextBoxName)
                        {
                            return ctrlText;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        /// <summary>
        /// Label counterpart of GetTextbox: base name plus row number, first exact match, null if
        /// none matches or on error.
        /// </summary>
        private Label GetLabel(int intRow, string strLabelName)
        {
            Label ctrlLabel;
            UIElementCollection colElement = grdQuantity.Children;
            try
            {

                foreach (UIElement element in colElement)
                {
                    if (element is Label)
                    {
                        ctrlLabel = (Label)element;
                        if (ctrlLabel.Name == strLabelName + intRow.ToString())
                        {
                            return ctrlLabel;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        /// <summary>
        /// Get Label SZ grid
        /// </summary>
        /// <param name="strLabelName"></param>
        /// <param name="grdSZ"></param>
        /// <returns></returns>
        private Label GetLabelSZ(string strLabelName, Grid grdSZ)
        {
            // Exact name match in the given grid, for labels such as lblUnitFlow created by
            // GenerateSZControls. If names repeat, the first child in the grid wins.
            Label ctrlLabel;
            UIElementCollection colElement = grdSZ.Children;
            try
            {

                foreach (UIElement element in colElement)
                {
                    if (element is Label)
                    {
                        ctrlLabel = (Label)element;
                        if (ctrlLabel.Name == strLabelName)
                        {
                            return ctrlLabel;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }

        /// <summary>
        /// Finds the Ids of the equipments according to the selected Condensor type
        /// </summary>
        /// <returns>Returns the ID of condenser type accordingly to Quotation</returns>
        private int blGetCondensorId()
        {
            // Returns 0 when no category is selected. Otherwise it returns 1 when rbAirCooled is
            // checked and 2 in every other case, including a null IsChecked.
            int intCondId = 1;//Air Cooled=1 ; Water Cooled=2
            Object category = lstCategory.SelectedItem;
            if (category != null)
            {
                int intCategoryId = (int)category.GetType().GetProperty("CatId").GetValue(category, null); 

                if (rbAirCooled.IsChecked != true)
                {
                    intCondId = 2;//Water Cooled
                }
                return intCondId;
            }
            else
                return 0;


        }

        /// <summary>
        /// Generate Sizing Conditions as per category
        /// </summary>
        private bool GenerateSZControls()
        {
            DataTable dt = new DataTable();
            Object category = lstCategory.SelectedItem;
            if (category != null)
            {
                // CatId is read by reflection, so the selected item must expose an int property of
                // that name.
                int intCategoryId = (int)category.GetType().GetProperty("CatId").GetValue(category, null);                

                int topSZ = 3;
                string strLControlNameSZ = string.Empty;

                string strLblName;
                string strunitName, strtextboxName;
                string strLUnitName;
                string strLblControlName;

                // Rows come from the database for this category and the condenser id, so the set
                // of boxes depends on the cooling choice as well as the category.
                dt = BLL_MELRONIX.GetSizingConditionRT(gcGlobalConfiguration.strConnectionString, intCategoryId, blGetCondensorId());

                foreach (DataRow row in dt.Rows)
                {
                    strLblName = Convert.ToString(row["SizingConditionName"]);
                    // Label text is mapped to a control name. Text containing FLOW, INLET TEMP,
                    // INLET PRESSURE or AMBIENT TEMP, in any case, gets the fixed names the unit
                    // handlers look up. The checks run in that order, so a label holding both FLOW
                    // and INLET TEMP becomes Flow. Other labels use their first word: "Dew Point"
                    // gives Dew, so two rows sharing a first word get the same control names.
                    if (strLblName.ToUpper().Contains("FLOW"))
                        strLControlNameSZ = "Flow";
                    else if (strLblName.ToUpper().Contains("INLET TEMP"))
                        strLControlNameSZ = "InletTemp";
                    else if (strLblName.ToUpper().Contains("INLET PRESSURE"))
                        strLControlNameSZ = "InletPressure";
                    else if (strLblName.ToUpper().Contains("AMBIENT TEMP"))
                        strLControlNameSZ = "AmbientTemp";
                    else
                    {
                        if (strLblName.Contains(" "))
                        {
                            strLControlNameSZ = strLblName.Substring(0, strLblName.IndexOf(" "));
                        }
                        else
                        {
                            strLControlNameSZ = strLblName;
                        }
                    }

                    strLUnitName = Convert.ToString(row["UnitName"]);

                    strtextboxName = "txt" + strLControlNameSZ; 
                    strLblControlName = "lbl" + strLControlNameSZ; 
                    strunitName = "lblUnit" + strLControlNameSZ;
                    // Each row adds three controls at left offsets 5, 145 and 215: the condition
                    // text, an input box, and the unit from UnitName. The top steps by 20 from 3,
                    // so the third row sits at 43.
                    CreateLabelSZ(5, topSZ, 135, strLblControlName, strLblName, true, grdSizingCondition);
                    CreateTextBoxSZ(145, topSZ, strtextboxName, grdSizingCondition);                    
                    CreateLabelSZ(215, topSZ, 50, strunitName, strLUnitName, true, grdSizingCondition);
                    
                    topSZ = topSZ + 20;
                }
                // True means a category was selected and its rows were processed, even if there
                // were none. False means nothing was built.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Renumbers the Element child of each Item element in the quotation XML as 1, 2, 3 and so
        /// on, in document order, saving the file after each change. An Item without an Element
        /// child throws. The error is logged, and the earlier items keep their new numbers on disk.
        /// </summary>
        private void UpdateQuotationFile(string sl_QuotationFilepath)
        {
            try
            {
                string elementNo = string.Empty;

                Int32 itemcount;
                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources named in the file, such as a DTD, are not
                // fetched during Load.
                doc.XmlResolver = null;
                doc.Load(sl_QuotationFilepath);
                // //Item matches Item elements at any depth, not only under the root.
                XmlNodeList NodesValue = doc.SelectNodes("//Item");
                itemcount = 1;

                foreach (XmlElement node in NodesValue)
                {
                    node.SelectSingleNode("Element").InnerText = itemcount.ToString();
                    doc.Save(sl_QuotationFilepath);
                    itemcount = itemcount + 1;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Sums the hidden lblTmpExtPrice labels of all quantity rows. Content that does not parse
        /// adds 0, and any exception makes the total 0 after logging.
        /// </summary>
        private double CalculateTotalExtPrice()
        {
            try
            {
                double dblTotal = 0;
                double _value = 0;
                Label ctrlLabel;
                foreach (Control element in grdQuantity.Children)
                {
                    if (element is Label)
                    {
                        // A length over 13 makes the 14-character prefix safe to take.
                        // lblTmpExtPrice is exactly 14 characters, so lblTmpExtPrice2 matches
                        // while lblExtPrice2 (12 characters) is skipped.
                        if (element.Name.Length > 13)
                        {
                            if (element.Name.Substring(0, 14) == "lblTmpExtPrice")
                            {

                                ctrlLabel = (Label)element;

                                //Calculate Subtotal
                                if (!double.TryParse(ctrlLabel.Content.ToString(), out _value))
                                    _value = 0;

                                dblTotal = dblTotal + _value;
                            }
                        }
                    }

                }
                return dblTotal;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return 0;
            }
        }

        /// <summary>
        /// Maps the checked filtration grade to a factor: P gives 0.5, G or A gives 1, H gives 1.5,
        /// and none gives 0. P is tested first, so it wins if several are checked.
        /// </summary>
        private double RadioButtonChecked()
        {
            try
            {
                double dblAmount = 0;

                if (rbPGroup.IsChecked == true)
                    dblAmount = 0.5;
                else if ((rbGGroup.IsChecked == true) || (rbAGroup.IsChecked == true))
                    dblAmount = 1;
                else if (rbHGroup.IsChecked == true)
                    dblAmount = 1.5;

                return dblAmount;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return 0;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters other than digits, space and dot, and a
            // match cancels the input. Digits, dots and spaces all pass, so text like 1.2.3 can be
            // typed; the handlers that parse it then read it as 0.
            Regex regex = new Regex("[^0-9 .]+");
            e.Handled = regex.IsMatch(e.Text);
            // The warning is skipped while blKeyPressed is set by the Enter handler for the sizing
            // boxes.
            if (e.Handled && !blKeyPressed)
            {
                MessageBox.Show("Please enter Numeric Values only", "MelronixPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void NumberValidationTextBoxQty(object sender, TextCompositionEventArgs e)
        {
            // Whole-number variant: anything but digits is blocked, so dots and minus signs cannot
            // be typed.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
            // No warning is shown while Return is held, so Enter's own text input does not raise
            // the message.
            bool key = Keyboard.IsKeyDown(Key.Return);
            if (e.Handled && !key)
            {
                MessageBox.Show("Please enter Numeric Values only", "MelronixPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void txtSZ_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving a sizing box recalculates the sizing result. blMostPressCheck is set
                // only when that calculation does not throw.
                blGetSizingCondition();
                blMostPressCheck = true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Enables only the quantity and discount boxes of row intRow and disables every other text
        /// box in grdQuantity, so one row is editable at a time. Labels are untouched. A row number
        /// with no boxes leaves all of them disabled.
        /// </summary>
        private void EnableDisableTextbox(int intRow)
        {
            TextBox ctrlText;
            UIElementCollection colElement = grdQuantity.Children;
            try
            {

                foreach (UIElement element in colElement)
                {
                    if (element is TextBox)
                    {
                        ctrlText = (TextBox)element;
                        if (ctrlText.Name == "txtQuantity" + intRow.ToString() || ctrlText.Name == "txtDiscount" + intRow.ToString())
                        {
                            ctrlText.IsEnabled = true;
                        }
                        else
                            ctrlText.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        #endregion

        #region Events

        private void txtQuotation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit to the quotation number, and likewise the customer number below, marks the
            // quotation as changed through DirtyBit.
            DirtyBit();
        }

        private void txtCustomerNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            DirtyBit();
        }

        /// <summary>
        /// Returns the first item whose strProperty value, read by reflection, equals strValue
        /// ignoring case, or null when none does. A property name the items lack, or a null
        /// strValue, throws; the error is logged and null is returned. Every item must be a
        /// cOptEquipment.
        /// </summary>
        private cOptEquipment CheckItemInListBox(ListBox lstListBox, string strValue, string strProperty)
        {
            try
            {
                string str;
                foreach (cOptEquipment i in lstListBox.Items)
                {
                    str = i.GetType().GetProperty(strProperty).GetValue(i, null).ToString();
                    if (strValue.ToUpper() == str.ToUpper())
                    {
                        return i;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return null;
            }
        }
        /// <summary>
        /// Finds the group box in grdOptionalEqui whose header equals the name ignoring case, and
        /// returns the list box lstFindListBox gives for it. Returns null when no header matches.
        /// It has no catch, so errors reach the caller.
        /// </summary>
        private ListBox GetListBox(string strGroupBoxName)
        {
            GroupBox ctrlGroupbox;
            ListBox ctrlLst;

            UIElementCollection colElement = grdOptionalEqui.Children;
            foreach (UIElement element in colElement)
            {
                if (element is GroupBox)
                {
                    ctrlGroupbox = (GroupBox)element;
                    if (ctrlGroupbox.Header.ToString().ToUpper() == strGroupBoxName.ToUpper())
                    {
                        ctrlLst = lstFindListBox(ctrlGroupbox);
                        return ctrlLst;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Checks every quantity box in grdQuantity. The first one whose text is not a whole
        /// number, an empty box included, gets a warning and focus, and false is returned. Zero and
        /// negative values pass, since only the int parse is checked.
        /// </summary>
        private bool ValidateQuantity()
        {
            try
            {
                int _value;
                foreach (Control element in grdQuantity.Children)
                {
                    if (element is TextBox)
                    {
                        if (element.Name.Substring(0, 11) == "txtQuantity")
                        {
                            TextBox ctrlText = (TextBox)element;
                            if (ctrlText != null)
                            {
                                if (!int.TryParse(ctrlText.Text, out _value))
                                {
                                    MessageBox.Show("Quanity is invalid.", gcGlobalConfiguration.strProjectName, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    ctrlText.Focus();
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// Converts the current English values to metric. blEnglishChecked is set so that
        /// rbEnglish_Checked converts back only after metric has been used. Sizing controls are
        /// rebuilt first so that the lookups below find the boxes for the current category.
        /// </summary>
        private void rbMetric_Checked(object sender, RoutedEventArgs e)
        {
            blEnglishChecked = true;
            GenerateSZControls();

            // dAmbientTemp starts at 100, but its box is only written when it exists, and then the
            // parse below replaces that value.
            double dFlow = 0, dInletTemp = 0, dInletPressure = 0, dAmbientTemp = 100;

            TextBox txtFlow;
            TextBox txtSZInletTemp;
            TextBox txtSZInletPressure;
            TextBox txtSZAmbientTemp;

            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            txtSZInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
            txtSZInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
            txtSZAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);

            Label lblUnitFlow;
            Label lblUnitInletPressure;
            Label lblUnitInletTemperature;
            Label lblUnitAmbientTemp;

            lblUnitFlow = GetLabelSZ("lblUnitFlow", grdSizingCondition);
            lblUnitInletPressure = GetLabelSZ("lblUnitInletPressure", grdSizingCondition);
            lblUnitInletTemperature = GetLabelSZ("lblUnitInletTemp", grdSizingCondition);
            lblUnitAmbientTemp = GetLabelSZ("lblUnitAmbientTemp", grdSizingCondition);

            // Unit labels switch to metric only for the conditions this category has; a missing
            // label is skipped.
            if (lblUnitFlow != null) lblUnitFlow.Content = "Nm3/hr";
            if (lblUnitInletPressure != null) lblUnitInletPressure.Content = "kPag";
            if (lblUnitInletTemperature != null) lblUnitInletTemperature.Content = "°C";
            if (lblUnitAmbientTemp != null) lblUnitAmbientTemp.Content = "°C";

            //^^^^^^^^^^^^^^^^^^^ Calculation for Flow,Inlet Temp, Inlet Pressure, Ambient Temp Starts here ^^^^^^^^
            //Flow
            if (txtFlow != null)
            {
                // Empty or non-numeric text counts as 0 and is still written back converted. So an
                // empty flow becomes 0, and an empty inlet or ambient temperature becomes -17.8.
                if (!double.TryParse(txtFlow.Text, out dFlow))
                    dFlow = 0;
            }

            //Inlet Temp
            if (txtSZInletTemp != null)
            {
                if (!double.TryParse(txtSZInletTemp.Text, out dInletTemp))
                    dInletTemp = 0;
            }

            //Inlet Pressure
            if (txtSZInletPressure != null)
            {
                if (!double.TryParse(txtSZInletPressure.Text, out dInletPressure))
                    dInletPressure = 0;
            }

            //Ambient Temp
            if (txtSZAmbientTemp != null)
            {
                if (!double.TryParse(txtSZAmbientTemp.Text, out dAmbientTemp))
                    dAmbientTemp = 0;
            }

            // Worked values: 100 SCFM gives 169.9, 212 °F gives 100.0, and 100 psig gives 689.5.
            // Results are rounded to one decimal, so converting back can differ slightly from the
            // starting value.
            if (txtFlow != null) txtFlow.Text = Convert.ToString(Math.Round(dFlow * 1.699010, 1));

            //Inlet temp
            if (txtSZInletTemp != null) txtSZInletTemp.Text = Convert.ToString(Math.Round((dInletTemp - 32) * 5 / 9, 1));

            //Inlet pressure
            if (txtSZInletPressure != null) txtSZInletPressure.Text = Convert.ToString(Math.Round((dInletPressure) * 6.8953, 1));

            //Ambient temp
            if (txtSZAmbientTemp != null) txtSZAmbientTemp.Text = Convert.ToString(Math.Round((dAmbientTemp - 32) * 5 / 9, 1));
            //^^^^^^^^^^^^^^^^^^^ Calculation for Flow,Inlet Temp, Inlet Pressure, Ambient Temp Ends here ^^^^^^^^

            //^^^^^^^^^^^^^^^^^^^ Calculation & Textchange for Pressure Drop, Purge Rate, Out let flow Starts here ^^^^^^^^
            //Pressure Drop
            double dPressureDrop = 0;
            // Pressure drop, purge rate and outlet flow are named fields of the window rather than
            // generated boxes, so they are converted whatever the category. Pressure drop uses the
            // pressure factor, and the other two use the flow factor.
            if (txtPressureDrop != null)
            {
                if (!double.TryParse(txtPressureDrop.Text, out dPressureDrop))
                    dPressureDrop = 0;
            }
            if (txtPressureDrop != null) txtPressureDrop.Text = Convert.ToString(Math.Round(dPressureDrop * 6.8953, 1));
            if (lblPressureDropUnit != null) lblPressureDropUnit.Content = "kPag";

            //Purge Rate
            double dPurgeRate = 0;
            if (txtPurgeRate != null)
            {
                if (!double.TryParse(txtPurgeRate.Text, out dPurgeRate))
                    dPurgeRate = 0;
            }
            if (txtPurgeRate != null) txtPurgeRate.Text = Convert.ToString(Math.Round(dPurgeRate * 1.699010, 1));
            if (lblPRSCFM != null) lblPRSCFM.Content = "Nm3/hr";

            //Outletflow
            double dOutletflow = 0;
            if (txtOutletflow != null)
            {
                if (!double.TryParse(txtOutletflow.Text, out dOutletflow))
                    dOutletflow = 0;
            }
            if (txtPurgeRate != null) txtOutletflow.Text = Convert.ToString(Math.Round(dOutletflow * 1.699010, 1));
            if (lblSCFMOF != null) lblSCFMOF.Content = "Nm3/hr";
        }

        /// <summary>
        /// Converts metric values back to English by inverting the rbMetric_Checked formulas. For
        /// example, 169.9 Nm3/hr gives 100.0 SCFM and 37.8 °C gives 100.0 °F. Before metric has
        /// ever been chosen, blEnglishChecked is false, and the unit labels and values are left as
        /// built.
        /// </summary>
        private void rbEnglish_Checked(object sender, RoutedEventArgs e)
        {
            // The sizing controls are rebuilt even when no conversion follows.
            GenerateSZControls();

            double dFlow = 0, dInletTemp = 0, dInletPressure = 0, dAmbientTemp = 100;
            TextBox txtFlow;
            TextBox txtSZInletTemp;
            TextBox txtSZInletPressure;
            TextBox txtSZAmbientTemp;

            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            txtSZInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
            txtSZInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
            txtSZAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);

            Label lblUnitFlow;
            Label lblUnitInletPressure;
            Label lblUnitInletTemperature;
            Label lblUnitAmbientTemp;

            lblUnitFlow = GetLabelSZ("lblUnitFlow", grdSizingCondition);
            lblUnitInletPressure = GetLabelSZ("lblUnitInletPressure", grdSizingCondition);
            lblUnitInletTemperature = GetLabelSZ("lblUnitInletTemp", grdSizingCondition);
            lblUnitAmbientTemp = GetLabelSZ("lblUnitAmbientTemp", grdSizingCondition);

            if (blEnglishChecked == true)
            {
                if (lblUnitFlow != null) lblUnitFlow.Content = "SCFM";
                if (lblUnitInletPressure != null) lblUnitInletPressure.Content = "psig";
                if (lblUnitInletTemperature != null) lblUnitInletTemperature.Content = "°F";
                if (lblUnitAmbientTemp != null) lblUnitAmbientTemp.Content = "°F";

                //^^^^^^^^^^^^^^^^^^^ Calculation for Flow,Inlet Temp, Inlet Pressure, Ambient Temp Starts here ^^^^^^^^
                //Flow
                if (txtFlow != null)
                {
                    // Empty or non-numeric text counts as 0 here too. That converts to 32 for the
                    // temperatures and 0 for the flow and pressure.
                    if (!double.TryParse(txtFlow.Text, out dFlow))
                        dFlow = 0;
                }

                //Inlet Temp
                if (txtSZInletTemp != null)
                {
                    if (!double.TryParse(txtSZInletTemp.Text, out dInletTemp))
                        dInletTemp = 0;
                }

                //Inlet Pressure
                if (txtSZInletPressure != null)
                {
                    if (!double.TryParse(txtSZInletPressure.Text, out dInletPressure))
                        dInletPressure = 0;
                }

                //Ambient Temp
                if (txtSZAmbientTemp != null)
                {
                    if (!double.TryParse(txtSZAmbientTemp.Text, out dAmbientTemp))
                        dAmbientTemp = 0;
                }

                // Each formula inverts its metric one. For example, 100.0 °C gives 212.0, and
                // 689.5 kPag gives 100.0 psig, since 689.5 / 6.8953 is about 99.9956 before
                // rounding.
                if (txtFlow != null) txtFlow.Text = Convert.ToString(Math.Round(dFlow / 1.699010, 1));

                //Inlet temp
                if (txtSZInletTemp != null) txtSZInletTemp.Text = Convert.ToString(Math.Round((dInletTemp) * 9 / 5 + 32, 1));

                //Inlet pressure
                if (txtSZInletPressure != null) txtSZInletPressure.Text = Convert.ToString(Math.Round((dInletPressure) / 6.8953, 1));

                //Ambient temp
                if (txtSZAmbientTemp != null) txtSZAmbientTemp.Text = Convert.ToString(Math.Round((dAmbientTemp) * 9 / 5 + 32, 1));
                //^^^^^^^^^^^^^^^^^^^ Calculation for Flow,Inlet Temp, Inlet Pressure, Ambient Temp Ends here ^^^^^^^^

                //^^^^^^^^^^^^^^^^^^^ Calculation & Textchange for Pressure Drop, Purge Rate, Out let flow Starts here ^^^^^^^^
                //Pressure Drop
                double dPressureDrop = 0;
                if (txtPressureDrop != null)
                {
                    if (!double.TryParse(txtPressureDrop.Text, out dPressureDrop))
                        dPressureDrop = 0;
                }
                if (txtPressureDrop != null) txtPressureDrop.Text = Convert.ToString(Math.Round(dPressureDrop / 6.8953, 1));
                if (lblPressureDropUnit != null) lblPressureDropUnit.Content = "psig";

                //Purge Rate
                double dPurgeRate = 0;
                if (txtPurgeRate != null)
                {
                    if (!double.TryParse(txtPurgeRate.Text, out dPurgeRate))
                        dPurgeRate = 0;
                }
                if (txtPurgeRate != null) txtPurgeRate.Text = Convert.ToString(Math.Round(dPurgeRate / 1.699010, 1));
                if (lblPRSCFM != null) lblPRSCFM.Content = "SCFM";

                //Outletflow
                double dOutletflow = 0;
                if (txtOutletflow != null)
                {
                    if (!double.TryParse(txtOutletflow.Text, out dOutletflow))
                        dOutletflow = 0;
                }
                if (txtPurgeRate != null) txtOutletflow.Text = Convert.ToString(Math.Round(dOutletflow / 1.699010, 1));
                if (lblSCFMOF != null) lblSCFMOF.Content = "SCFM";
                ////^^^^^^^^^^^^^^^^^^^ Calculation & Textchange for Pressure Drop, Purge Rate, Out let flow Ends here ^^^^^^^^            
            }
        }

        /// <summary>
        /// Decides whether saving may go ahead. It returns true when the quotation XML file does
        /// not exist, holds no row with this QuoteNo, or the user agrees to replace that row. It
        /// returns false when the user declines or on any error. The data set is disposed in every
        /// case.
        /// </summary>
        private bool UpdateQuotationNo(string strXMLQuotation)
        {
            DataSet dsQuote = null;
            DataRow[] dtr = null;
            bool bSave = false;
            try
            {
                if (File.Exists(strXMLQuotation))
                {
                    dsQuote = BLL_MELRONIX.GetDataSetFromXML(strXMLQuotation);
                    // The typed number is trimmed, and each single quote is doubled so it stays
                    // one literal in the Select filter: Q'7 becomes QuoteNo='Q''7'. Only the first
                    // table is searched.
                    dtr = dsQuote.Tables[0].Select(string.Format("QuoteNo='{0}'", txtQuotation.Text.Trim().Replace("'", "''")));
                    if (dtr.Count() > 0)
                    {
                        MessageBoxResult messageBoxResult = MessageBox.Show("The Quotation no. already exist. Do you want to replace existing quotation?", gcGlobalConfiguration.strProjectName, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                        if (messageBoxResult == System.Windows.MessageBoxResult.No)
                        {
                            bSave = false;
                        }
                        else if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        {
                            bSave = true;
                        }
                    }
                    else
                    {
                        bSave = true;
                    }
                }
                else
                {
                    bSave = true;
                }

                return bSave;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return false;
            }
            finally
            {
                if (dsQuote != null) dsQuote.Dispose();
            }
        }

        private void rbPGroup_Checked(object sender, RoutedEventArgs e)
        {
            // Checking a grade reloads the selected model's details with the argument 3, read by
            // the ModelId property, and shows them through SpecificationDtls. It then renames the
            // replacement elements for the new grade. With no model selected, only the renaming
            // runs.
            Object model = lstModels.SelectedItem;
            if (model != null)
            {
                int intmodelId = (int)model.GetType().GetProperty("ModelId").GetValue(model, null);
                DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intmodelId, 3);
                tbSpecification.Text = this.SpecificationDtls(dt);
            }
            this.ElementEquipmentName();
        }

        private void rbGGroup_Checked(object sender, RoutedEventArgs e)
        {
            // Same steps as rbPGroup_Checked; the H and A handlers below repeat them as well.
            Object model = lstModels.SelectedItem;
            if (model != null)
            {
                int intmodelId = (int)model.GetType().GetProperty("ModelId").GetValue(model, null);
                DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intmodelId, 3);
                tbSpecification.Text = this.SpecificationDtls(dt);
                
            }
            this.ElementEquipmentName();
        }

        private void rbHGroup_Checked(object sender, RoutedEventArgs e)
        {
            Object model = lstModels.SelectedItem;
            if (model != null)
            {
                int intmodelId = (int)model.GetType().GetProperty("ModelId").GetValue(model, null);
                DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intmodelId, 3);
                tbSpecification.Text = this.SpecificationDtls(dt);
                
            }
            this.ElementEquipmentName();
        }

        private void rbAGroup_Checked(object sender, RoutedEventArgs e)
        {
            Object model = lstModels.SelectedItem;
            if (model != null)
            {
                int intmodelId = (int)model.GetType().GetProperty("ModelId").GetValue(model, null);
                DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intmodelId, 3);
                tbSpecification.Text = this.SpecificationDtls(dt);
                
            }
            this.ElementEquipmentName();
        }

        /// <summary>
        /// Gives the entries of the Replacement Element list (lst12) the letter of the checked
        /// filtration grade, as FillOptionalEquipDetails does when it fills the list: "Element E250
        /// P" becomes "Element E250 G". Does nothing when the model has no such list. The chosen
        /// entries stay chosen: they are deselected before the list is rebound and selected again
        /// after, so their price is taken off and added back once.
        /// </summary>
        private void ElementEquipmentName()
        {
            try
            {
                ListBox lstElement = GetListBox("Replacement Element");
                if (lstElement == null)
                    return;

                string strGroup = string.Empty;
                // Each checked button overwrites strGroup, so the later tests win if more than one
                // is checked. With none checked, strGroup stays empty and the old letter is just
                // removed.
                if (rbPGroup.IsChecked == true)
                    strGroup = " P";
                if (rbGGroup.IsChecked == true)
                    strGroup = " G";
                if (rbHGroup.IsChecked == true)
                    strGroup = " H";
                if (rbAGroup.IsChecked == true)
                    strGroup = " A";

                // The selection is copied to a list first, because removing from SelectedItems
                // while enumerating it would throw.
                System.Collections.Generic.List<cOptEquipment> lstSelected = lstElement.SelectedItems.Cast<cOptEquipment>().ToList();
                foreach (cOptEquipment objSelected in lstSelected)
                    lstElement.SelectedItems.Remove(objSelected);

                System.Collections.Generic.List<cOptEquipment> lstOptEquip = new System.Collections.Generic.List<cOptEquipment>();
                foreach (cOptEquipment objItem in lstElement.Items)
                {
                    // The letter of the earlier grade is dropped before the new one is added.
                    string strName = objItem.OptEqupName;
                    // Only a trailing space plus one of the four letters counts as a grade. A name
                    // with no such ending is kept whole and gets the letter added.
                    if (strName.EndsWith(" P") || strName.EndsWith(" G") || strName.EndsWith(" H") || strName.EndsWith(" A"))
                        strName = strName.Substring(0, strName.Length - 1);
                    strName = strName.Trim() + strGroup;

                    // New objects are built rather than renamed in place, with every other field
                    // copied unchanged.
                    lstOptEquip.Add(new cOptEquipment(objItem.OEId, strName, objItem.Price, objItem.EquipType, objItem.EquipPrice, objItem.IsStandard));
                }

                // Replacing ItemsSource swaps in the new objects. The saved selections no longer
                // are list items, so they are matched again by OEId and EquipType.
                lstElement.ItemsSource = lstOptEquip;

                foreach (cOptEquipment objSelected in lstSelected)
                    SelectOptionalEquipmentItem(objSelected.OEId.ToString(), objSelected.EquipType, lstElement);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Returns NET as soon as a discount box holds a number strictly between 0 and 1, otherwise
        /// LIST. For example, 0.15 gives NET, while 15, 1 or 0 leave LIST. A box with non-numeric
        /// text is cleared and counts as 0. The loop stops at the first NET, so boxes after it are
        /// neither checked nor cleared.
        /// </summary>
        private string CheckNetLISTAmount()
        {
            string strPriceType = "LIST";
            try
            {
                TextBox ctrlText;
                double _value = 0;
                foreach (Control element in grdQuantity.Children)
                {
                    if (element is TextBox)
                    {
                        // A length over 10 lets the 11-character prefix txtDiscount be taken
                        // without error.
                        if (element.Name.Length > 10)
                        {
                            if (element.Name.Substring(0, 11) == "txtDiscount")
                            {
                                ctrlText = (TextBox)element;
                                if (ctrlText.Text.Trim() != string.Empty)
                                {
                                    if (!double.TryParse(ctrlText.Text, out _value))
                                    {
                                        ctrlText.Text = string.Empty;
                                    }

                                    if (_value > 0 && _value < 1)
                                    {
                                        strPriceType = "NET";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return strPriceType;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return strPriceType;
            }
        }

        private void winQuotation_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the main scroll viewer inside the window, 45 smaller in height and 8 smaller
            // in width.
            scvMain.Height = this.Height - 45;
            scvMain.Width = this.Width - 8;
        }

        private void winQuotation_StateChanged(object sender, EventArgs e)
        {
            // Only a maximized state resizes anything. Then the window and scroll viewer take the
            // desktop work area, which leaves out the taskbar.
            WindowState wState = this.WindowState;
            if (wState != System.Windows.WindowState.Maximized) return;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            this.Width = System.Windows.SystemParameters.WorkArea.Width;
            scvMain.Height = this.Height;
            scvMain.Width = this.Width;
        }

        private void rb40_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking a dew point option takes its price off through SubtractDewPointPrice,
            // given the button and its matching list. rb80 and rb100 follow the same pattern.
            SubtractDewPointPrice(rb40, alDewPoint40);
        }

        private void rb80_Unchecked(object sender, RoutedEventArgs e)
        {
            SubtractDewPointPrice(rb80, alDewPoint80);
        }

        private void rb100_Unchecked(object sender, RoutedEventArgs e)
        {
            SubtractDewPointPrice(rb100, alDewPoint100);
        }

        #endregion
    }

}
