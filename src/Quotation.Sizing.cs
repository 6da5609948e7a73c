/*
 * Validates sizing inputs typed into a sizing grid that is built at run time, converts metric
 * entries to °F, psig and scfm, and asks SizingConditions for a matching model and pressure drop,
 * which it then selects and displays. The air-cooled and water-cooled handlers clear and rebuild
 * that grid, switch to English units, re-run the sizing and update the specification text and the
 * Condenser list selection. Helper factories create labels and text boxes at fixed margins, but
 * only when no control with the same generated name exists, and they wire the quantity, discount
 * and sizing handlers that drive recalculation. Closing the window shows the main window again and
 * empties the temporary XML folder.
 */
namespace IxriRel
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Xps;
    using System.IO;
    using System.IO.Packaging;
    using System.Windows.Media;
    using System.Windows.Xps.Packaging;
    using System.Windows.Controls.Primitives;
    using BLL_MELRONIXClient;
    using System.Windows.Media.Animation;
    using System.Net.Mail;
    using System.IO.Compression;
    using System.Windows.Threading;
    using System.Security.Cryptography;
    using System.Globalization;
    #endregion

    public partial class Quotation : Window
    {
        #region Functions
        
        #region SizingCondition
        /// <summary>
        /// Reads the selected category and subcategory, parses the four sizing boxes and checks
        /// them against category-specific limits. SizingConditions is called only if every check
        /// passes. The metric branch converts each value first, so both branches test the same
        /// thresholds in °F and psig and pass English values to the lookup. The checks form one
        /// else-if chain: the first failed limit shows a message and resets that box, and nothing
        /// later in the chain is checked or looked up in that call. For example, a metric inlet of
        /// 50 gives 50*1.8+32 = 122 F, which fails the 120 F cap for category 1.
        /// </summary>
        void blGetSizingCondition()
        {
            gcGlobalConfiguration.SendLogs("Start of blGetSizingCondition");
            // Both list selections are required; with either one missing, the method returns
            // before reading any box.
            object objCategory = lstCategory.SelectedItem;
            if (objCategory == null)
                return;
            // CatId is read by reflection, so list items must expose an int property of exactly
            // that name; a missing property or a non-int value throws, and this method does not
            // catch it.
            int intCatId = (int)objCategory.GetType().GetProperty("CatId").GetValue(objCategory, null);

            object objSubCategory = lstSubCategory.SelectedItem;
            if (objSubCategory == null)
                return;
            // SubCatId is read the same way and is used only to narrow the limits below and to
            // pass through to the lookup.
            int intSubCatId = (int)objSubCategory.GetType().GetProperty("SubCatId").GetValue(objSubCategory, null);

            // dblAmbientTemp starts at 100 so that, in the English branch, a missing ambient box
            // means 100 F rather than 0; the other three values default to 0.
            double dblFlow = 0, dblInletTemp = 0, dblInletPressure = 0, dblAmbientTemp = 100;
            // Element 0 is matched against ModelId in lstModels, with 0 meaning no model fits;
            // element 1 is the pressure drop, which the metric branch multiplies by 6.8953 before
            // display.
            double[] arrSizingCondition;
            // Holds the rounded pressure drop written to txtPressureDrop.
            double dblPrValue = 0;
            TextBox txtFlow;
            TextBox txtInletTemp;
            TextBox txtInletPressure;
            TextBox txtAmbientTemp;
            // The boxes are found by name in grdSizingCondition because CreateTextBoxSZ creates
            // them at run time; any of them is null if it was not generated.
            txtFlow = GetTextboxSizingCond("txtFlow", grdSizingCondition);
            txtInletTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
            txtInletPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
            txtAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);
            // Only an explicit true selects the metric path; false or null on the radio button
            // falls through to the English path.
            if (rbMetric.IsChecked == true)
            {
                // blKeyPressed is a shared field, sampled again before each message box or model
                // selection below, that records whether Return is held at that moment.
                blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                {
                    double dblFlow1, dblInletTemp1, dblInletPressure1, dblAmbientTemp1 = 10;
                    dblFlow1 = 0;
                    dblInletTemp1 = 0;
                    dblInletPressure1 = 0;

                    // A missing box or text that does not parse counts as 0, as in the English
                    // branch.
                    //convert Flow into scfm
                    if (txtFlow != null)
                        if (!double.TryParse(txtFlow.Text, out dblFlow1))
                            dblFlow1 = 0;
                    // Dividing by 1.69901 yields the flow passed to the lookup; the metric reset
                    // value 17, used after a capacity failure, becomes 17 / 1.69901 ≈ 10.01, close
                    // to the English reset of 10.
                    dblFlow1 = dblFlow1 / 1.69901;

                    //convert Inlet Temp into F
                    if (txtInletTemp != null)
                        if (!double.TryParse(txtInletTemp.Text, out dblInletTemp1))
                            dblInletTemp1 = 0;
                    // The reset value 37.8 used for temperatures below gives 37.8*1.8+32 = 100.04
                    // F, matching the English reset of 100.
                    dblInletTemp1 = dblInletTemp1 * (9 / 5.0) + 32;

                    //convert Inlet Pressure into psig
                    if (txtInletPressure != null)
                        if (!double.TryParse(txtInletPressure.Text, out dblInletPressure1))
                            dblInletPressure1 = 0;
                    // Dividing by 6.8953 gives psig; the pressure reset 689.5 becomes about 99.99,
                    // and the 50 psig floor below corresponds to an entry of about 344.8.
                    dblInletPressure1 = dblInletPressure1 / 6.8953;

                    //convert Ambient Temp into F
                    if (txtAmbientTemp != null)
                    {
                        // Unlike the other three values, a missing ambient box yields 100 F
                        // instead of 0, while unparsable text still yields 0 before conversion,
                        // which becomes 32 F.
                        if (!double.TryParse(txtAmbientTemp.Text, out dblAmbientTemp1))
                            dblAmbientTemp1 = 0;
                        dblAmbientTemp1 = dblAmbientTemp1 * (9 / 5.0) + 32;
                    }
                    else
                        dblAmbientTemp1 = 100;

                    //Assign Variables
                    dblPrFlow = dblFlow1;
                    // These fields are assigned before any validation, so they hold the converted
                    // °F, psig and scfm figures even when a limit check below fails.
                    dblPrInletPressure = dblInletPressure1;
                    dblPrInletTemp = dblInletTemp1;
                    dblPrAmbientTemp = dblAmbientTemp1;

                    // Temperature limits are tested before pressure limits, and pressure before
                    // ambient, so an input that fails several limits reports only the first;
                    // categories 1 and 4 cap inlet at 120 F, about 48.9 °C.
                    if ((intCatId == 1 || intCatId == 4) && dblInletTemp1 > 120)
                    {
                        const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletTemp.Text = "37.8";
                    }
                    else if ((intCatId == 5 && (intSubCatId == 4 || intSubCatId == 5 || intSubCatId == 6)) && dblInletTemp1 > 120)
                    {
                        const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletTemp.Text = "37.8";
                    }
                    else if (intCatId == 5 && intSubCatId == 65 && dblInletTemp1 > 200)
                    {
                        const string strMessage = "Maximum inlet temperature is 200 F. Contact Factory for temperature requirements exceeding 200 F.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletTemp.Text = "37.8";
                    }
                    else if (intCatId == 3 && dblInletTemp1 < 60)
                    {
                        const string strMessage = "Minimum inlet air temperature must be at least 60 °F (15 °C).";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletTemp.Text = "37.8";
                    }
                    else if (intCatId == 3 && dblInletTemp1 > 120)
                    {
                        const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletTemp.Text = "37.8";
                    }
                    else if ((intCatId == 1 || intCatId == 5) && dblInletPressure1 < 50)
                    {
                        const string strMessage = "Pressure is too low for dryer operation. Contact Factory for lower Pressure requirements.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if (intCatId == 1 && (intSubCatId == 1 || intSubCatId == 2 || intSubCatId == 3) && dblInletPressure1 > 220)
                    {
                        const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if (intCatId == 1 && intSubCatId == 68 && dblInletPressure1 > 680.1)
                    {
                        const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if (intCatId == 5 && intSubCatId == 65 && dblInletPressure1 > 200)
                    {
                        const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if ((intCatId == 5 && (intSubCatId == 4 || intSubCatId == 5 || intSubCatId == 6)) && dblInletPressure1 > 220)
                    {
                        const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if (intCatId == 3 && (dblInletPressure1 < 75 || dblInletPressure1 > 150))
                    {
                        const string strMessage = "Inlet Pressure must be between 75 psig and 150 psig. Contact Factory for other Pressure requirements.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if (intCatId == 4 && dblInletPressure1 > 250)
                    {
                        const string strMessage = "Maximum pressure is 250 psig. For higher pressures, please contact the factory. ";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtInletPressure.Text = "689.5";
                    }
                    else if ((intCatId == 1 || intCatId == 4 || intCatId == 5) && (dblAmbientTemp1 < 45 || dblAmbientTemp1 > 113))
                    {
                        const string strMessage = "Ambient temperature must be between 45 F and 113 F. Contact Factory for other ambient temperature requirements.";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtAmbientTemp.Text = "37.8";
                    }
                    else if (intCatId == 3 && dblAmbientTemp1 < 80)
                    {
                        const string strMessage = "Minimum ambient air temperature must be at least 80 °F (27 °C).  Consult Factory for applications where ambient temperature is below 80 °F (27 °C).";
                        const string strMessageCaption = "MELRONIXPro 3.0";
                        System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtAmbientTemp.Text = "37.8";
                    }
                    else
                    {
                        // Reached only when no limit failed; the results of RadioButtonChecked,
                        // blGetDewpoint and blGetCondensorId are read at this point and passed
                        // along.
                        arrSizingCondition = BLL_MELRONIX.SizingConditions(gcGlobalConfiguration.strConnectionString,
                                                    dblFlow1, dblInletPressure1,
                                                    dblAmbientTemp1, dblInletTemp1, intCatId, intSubCatId,
                                                    RadioButtonChecked(),
                                                    blGetDewpoint(), blGetCondensorId());

                        // A model id of 0 means no match; the message names a dryer for categories
                        // 1, 3 and 5 and a filter for category 4, and in both cases flow is reset
                        // and focused.
                        if ((intCatId == 1 || intCatId == 3 || intCatId == 5) && arrSizingCondition[0] == 0)
                        {
                            blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                            System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
                            txtFlow.Text = "17";
                            txtFlow.Focus();
                        }
                        else if (intCatId == 4 && arrSizingCondition[0] == 0)
                        {
                            blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                            System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected filter.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
                            txtFlow.Text = "17";
                            txtFlow.Focus();
                        }

                        else
                        {
                            blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                            // The model is selected by its id text, and ScrollIntoView then brings
                            // whatever item SelectListBoxItem left selected into view.
                            SelectListBoxItem(lstModels, arrSizingCondition[0].ToString(), "ModelId", false);
                            lstModels.ScrollIntoView(lstModels.SelectedItem);

                            // The drop is scaled by 6.8953 and rounded to one decimal: a returned
                            // 2.5 gives 17.2385, shown as 17.2.
                            dblPrValue = arrSizingCondition[1] * 6.8953;
                            dblPrValue = Math.Round(dblPrValue, 1);
                            txtPressureDrop.Text = Convert.ToString(dblPrValue);
                        }
                    }
                }
            }
            else
            {
                // English entries are used as typed; missing boxes keep their defaults (0, or 100
                // for ambient), and unparsable text becomes 0.
                blKeyPressed = Keyboard.IsKeyDown(Key.Return);

                if (txtFlow != null)
                    if (!Double.TryParse(txtFlow.Text, out dblFlow))
                        dblFlow = 0;
                if (txtInletTemp != null)
                    if (!Double.TryParse(txtInletTemp.Text, out dblInletTemp))
                        dblInletTemp = 0;
                if (txtInletPressure != null)
                    if (!Double.TryParse(txtInletPressure.Text, out dblInletPressure))
                        dblInletPressure = 0;
                if (txtAmbientTemp != null)
                    if (!Double.TryParse(txtAmbientTemp.Text, out dblAmbientTemp))
                        dblAmbientTemp = 0;

                //Assign Variables
                dblPrFlow = dblFlow;
                dblPrInletPressure = dblInletPressure;
                dblPrInletTemp = dblInletTemp;
                dblPrAmbientTemp = dblAmbientTemp;

                // Same limit chain and order as the metric branch, but every failure resets the
                // offending box to 100, whether it holds a temperature or a pressure, and focus is
                // not moved.
                if ((intCatId == 1 || intCatId == 4) && dblInletTemp > 120)
                {
                    const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletTemp.Text = "100";
                }
                else if ((intCatId == 5 && (intSubCatId == 4 || intSubCatId == 5 || intSubCatId == 6)) && dblInletTemp > 120)
                {
                    const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletTemp.Text = "100";
                }
                else if (intCatId == 5 && intSubCatId == 65 && dblInletTemp > 200)
                {
                    const string strMessage = "Maximum inlet temperature is 200 F. Contact Factory for temperature requirements exceeding 200 F.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletTemp.Text = "100";
                }
                else if (intCatId == 3 && dblInletTemp < 60)
                {
                    const string strMessage = "Minimum inlet air temperature must be at least 60 °F (15 °C).";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletTemp.Text = "100";
                }
                else if (intCatId == 3 && dblInletTemp > 120)
                {
                    const string strMessage = "Maximum inlet temperature is 120 F. Contact Factory for temperature requirements exceeding 120 F.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletTemp.Text = "100";
                }
                else if ((intCatId == 1 || intCatId == 5) && dblInletPressure < 50)
                {
                    const string strMessage = "Pressure is too low for dryer operation. Contact Factory for lower Pressure requirements.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if (intCatId == 1 && (intSubCatId == 1 || intSubCatId == 2 || intSubCatId == 3) && dblInletPressure > 220)
                {
                    const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if (intCatId == 1 && intSubCatId == 68 && dblInletPressure > 680.1)
                {
                    const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if (intCatId == 5 && intSubCatId == 65 && dblInletPressure > 200)
                {
                    const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if ((intCatId == 5 && (intSubCatId == 4 || intSubCatId == 5 || intSubCatId == 6)) && dblInletPressure > 220)
                {
                    const string strMessage = " Inlet Pressure exceeds MAWP of dryer. Consult Factory for Sizing assistance.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if (intCatId == 3 && (dblInletPressure < 75 || dblInletPressure > 150))
                {
                    const string strMessage = "Inlet Pressure must be between 75 psig and 150 psig. Contact Factory for other Pressure requirements.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if (intCatId == 4 && dblInletPressure > 250)
                {
                    const string strMessage = "Maximum pressure is 250 psig. For higher pressures, please contact the factory. ";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtInletPressure.Text = "100";
                }
                else if ((intCatId == 1 || intCatId == 4 || intCatId == 5) && (dblAmbientTemp < 45 || dblAmbientTemp > 113))
                {
                    const string strMessage = "Ambient temperature must be between 45 F and 113 F. Contact Factory for other ambient temperature requirements.";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtAmbientTemp.Text = "100";
                }
                else if (intCatId == 3 && dblAmbientTemp < 80)
                {
                    const string strMessage = "Minimum ambient air temperature must be at least 80 °F (27 °C).  Consult Factory for applications where ambient temperature is below 80 °F (27 °C).";
                    const string strMessageCaption = "MELRONIXPro 3.0";
                    System.Windows.MessageBox.Show(strMessage, strMessageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtAmbientTemp.Text = "100";
                }
                else
                {
                    // Values go to the lookup unconverted, in the same units the metric branch
                    // converts its entries into.
                    arrSizingCondition = BLL_MELRONIX.SizingConditions(gcGlobalConfiguration.strConnectionString,
                                                      dblFlow, dblInletPressure,
                                                      dblAmbientTemp, dblInletTemp, intCatId, intSubCatId,
                                                      RadioButtonChecked(),
                                                      blGetDewpoint(), blGetCondensorId());

                    // On a zero model id, flow resets to 10, the English counterpart of the metric
                    // reset of 17.
                    if ((intCatId == 1 || intCatId == 3 || intCatId == 5) && arrSizingCondition[0] == 0)
                    {
                        blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                        System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtFlow.Text = "10";
                        txtFlow.Focus();
                    }
                    else if (intCatId == 4 && arrSizingCondition[0] == 0)
                    {
                        blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                        System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected filter.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtFlow.Text = "10";
                        txtFlow.Focus();
                    }
                    else
                    {
                        blKeyPressed = Keyboard.IsKeyDown(Key.Return);
                        SelectListBoxItem(lstModels, arrSizingCondition[0].ToString(), "ModelId", false);
                        lstModels.ScrollIntoView(lstModels.SelectedItem);

                        // No scaling here: the returned drop is only rounded, so 2.54 is shown as
                        // 2.5.
                        dblPrValue = arrSizingCondition[1];
                        dblPrValue = Math.Round(dblPrValue, 1);
                        txtPressureDrop.Text = Convert.ToString(dblPrValue);
                    }
                }
            }
            // Logged only when the method runs to its end; both early returns above skip this
            // entry.
            gcGlobalConfiguration.SendLogs("End of blGetSizingCondition");
        }
        #endregion
        /// <summary>
        /// Rebuilds the sizing inputs for an air-cooled condenser. The grid is emptied first so
        /// that the existence checks in CreateTextBoxSZ find nothing and build the boxes afresh.
        /// Sizing then runs on whatever text the rebuilt boxes hold. Any exception, including the
        /// reflection errors blGetSizingCondition can throw, is logged, and the rest of the handler
        /// is skipped.
        /// </summary>
        private void rbAirCooled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                grdSizingCondition.Children.Clear();
                rbAirCooled.IsChecked = true;
                // Its return value is discarded here; blGetSizingCondition calls it again when it
                // builds the lookup.
                blGetCondensorId();
                GenerateSZControls();
                // Unchecking metric before the sizing call is what sends blGetSizingCondition down
                // its English branch.
                rbMetric.IsChecked = false;
                rbEnglish.IsChecked = true;
                blTextboxPrValue();
                blGetSizingCondition();

                // The specification text is replaced with the ModelDetails result for argument 3;
                // the water-cooled handler appends its result instead.
                object objModels = lstModels.SelectedItem;
                if (objModels != null)
                {
                    int intModelId = (int)objModels.GetType().GetProperty("ModelId").GetValue(objModels, null);
                    DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intModelId, 3);
                    tbSpecification.Text = SpecificationDtls(dt);
                }

                // Selects Air Cooled and deselects Water Cooled in the Condenser list, when that
                // list and those items exist.
                ListBox lstCondenser = GetListBox("Condenser");
                CheckAirCooledWaterCooled("Air Cooled", "Water Cooled", lstCondenser);
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }

        }


        /// <summary>
        /// Adds strSelectItem to the list's selection and removes strRemoveItem, finding each item
        /// by its OptEqupName property through CheckItemInListBox. The Contains checks keep an item
        /// from being added twice and skip removal when it is not selected. A null list, or a name
        /// that is not found, leaves that step without effect. The two steps run independently, so
        /// passing the same name twice leaves that item deselected.
        /// </summary>
        private void CheckAirCooledWaterCooled(string strSelectItem, string strRemoveItem, ListBox lstCondensor)
        {
            MELRONIXStructure.cOptEquipment cSelItem = null;
            if (lstCondensor != null)
            {
                cSelItem = CheckItemInListBox(lstCondensor, strSelectItem, "OptEqupName");
                if (cSelItem != null)
                {
                    if (!lstCondensor.SelectedItems.Contains(cSelItem))
                        lstCondensor.SelectedItems.Add(cSelItem);
                }
                cSelItem = CheckItemInListBox(lstCondensor, strRemoveItem, "OptEqupName");
                if (cSelItem != null)
                {
                    if (lstCondensor.SelectedItems.Contains(cSelItem))
                        lstCondensor.SelectedItems.Remove(cSelItem);

                }
            }
        }
        /// <summary>
        /// Follows the same sequence as the air-cooled handler, except that rbWaterCooled is not
        /// set here, and the details from ModelDetails with argument 2 are appended to the existing
        /// specification text instead of replacing it.
        /// </summary>
        private void rbWaterCooled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                grdSizingCondition.Children.Clear();
                blGetCondensorId();
                GenerateSZControls();
                rbMetric.IsChecked = false;
                rbEnglish.IsChecked = true;
                blTextboxPrValue();
                blGetSizingCondition();

                object objModels = lstModels.SelectedItem;
                if (objModels != null)
                {
                    int intModelId = (int)objModels.GetType().GetProperty("ModelId").GetValue(objModels, null);
                    DataTable dt = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.strConnectionString, intModelId, 2);
                    tbSpecification.Text = tbSpecification.Text + SpecificationDtls(dt);
                }
                ListBox lstCondenser = GetListBox("Condenser");
                CheckAirCooledWaterCooled("Water Cooled", "Air Cooled", lstCondenser);
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// The window title becomes the project name and the quotation text joined by " - ", and it
        /// is refreshed only when the quotation box loses focus.
        /// </summary>
        private void txtQuotation_LostFocus(object sender, RoutedEventArgs e)
        {
            Title = gcGlobalConfiguration.strProjectName + " - " + txtQuotation.Text;
        }

        /// <summary>
        /// On close, every open window named winMainWindow is made visible and focused again, then
        /// each file directly inside the temporary XML folder is deleted, leaving subfolders in
        /// place. An exception, such as from a file that cannot be deleted, stops the remaining
        /// deletions and is logged.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                WindowCollection windows = Application.Current.Windows;

                foreach (Window window in windows)
                {
                    if (window.Name == "winMainWindow")
                    {
                        window.Visibility = Visibility.Visible;
                        window.Focus();
                    }
                }
                // If the folder does not exist, there is nothing to delete and no exception is
                // raised.
                if (Directory.Exists(gcGlobalConfiguration.strXMLTmpPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(gcGlobalConfiguration.strXMLTmpPath);
                    foreach (FileInfo file in dirInfo.GetFiles())
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Adds a 25-pixel-high Arial label to grdQuantity for one row, named strLabel followed by
        /// the row number (for example "lblX" and row 3 give "lblX3") so that GetLabel can find it
        /// later. When GetLabel already finds that row's label, nothing is created or updated, so
        /// the existing label keeps its content and visibility.
        /// </summary>
        private void CreateLabel(int intRow, int intLeft, int intTop, int intWidth, string strLabel, string strContent, bool blVisibility)
        {
            try
            {
                if (GetLabel(intRow, strLabel) == null)
                {
                    Label lbl = new Label();
                    lbl.Margin = new Thickness(intLeft, intTop, 0, 0);
                    lbl.Width = intWidth;
                    lbl.Height = 25;
                    lbl.Name = strLabel + intRow.ToString();
                    lbl.Content = strContent;
                    lbl.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    lbl.FontWeight = System.Windows.FontWeights.Normal;
                    lbl.FontSize = 11;
                    // Hidden, unlike Collapsed, keeps the label's space in the layout while it is
                    // invisible.
                    if (blVisibility)
                        lbl.Visibility = System.Windows.Visibility.Visible;
                    else
                        lbl.Visibility = System.Windows.Visibility.Hidden;
                    lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    lbl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    grdQuantity.Children.Add(lbl);
                }
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Variant for the sizing grid: the label is named exactly strLabel with no row suffix, its
        /// text is white, and it is added to the grid passed as grdSC; it is skipped when
        /// GetLabelSZ finds that name in grdSizingCondition.
        /// </summary>
        private void CreateLabelSZ(int intLeft, int intTop, int intWidth
                                , string strLabel, string strContent, bool blVisibility, Grid grdSC)
        {
            try
            {
                if (GetLabelSZ(strLabel, grdSizingCondition) == null)
                {
                    Label lbl = new Label();
                    lbl.Margin = new Thickness(intLeft, intTop, 0, 0);
                    lbl.Width = intWidth;
                    lbl.Height = 25;
                    lbl.Name = strLabel;
                    lbl.Content = strContent;
                    lbl.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    lbl.FontWeight = System.Windows.FontWeights.Normal;
                    lbl.FontSize = 11;
                    lbl.Foreground = System.Windows.Media.Brushes.White;
                    if (blVisibility)
                        lbl.Visibility = System.Windows.Visibility.Visible;
                    else
                        lbl.Visibility = System.Windows.Visibility.Hidden;
                    lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    lbl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    grdSC.Children.Add(lbl);
                }
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Creates a 34-pixel, right-aligned box in grdQuantity, named strLabel plus the row
        /// number, which is the name GetTextbox looks for. Only the names txtQuantity and
        /// txtDiscount get handlers. Quantity boxes get txtQuantity_LostFocus, the
        /// NumberValidationTextBoxQty filter and the Return handler that calls RefreshCalculation.
        /// Discount boxes get their own lost-focus and Return handlers and the general number
        /// filter, and they start empty. Any other name gives a box with no handlers, and an
        /// existing box for the row is left untouched.
        /// </summary>
        private void CreateTextBox(int intRow, int intLeft, int intTop, string strLabel)
        {

            try
            {
                if (GetTextbox(intRow, strLabel) == null)
                {
                    TextBox txt = new TextBox();
                    txt.Margin = new Thickness(intLeft, intTop, 0, 0);
                    txt.Width = 34;
                    txt.Height = 20;
                    txt.Name = strLabel + intRow.ToString();
                    txt.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    txt.FontWeight = System.Windows.FontWeights.Normal;
                    txt.FontSize = 11;
                    txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    txt.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    txt.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    if (strLabel == "txtQuantity")
                    {
                        txt.LostFocus += new RoutedEventHandler(txtQuantity_LostFocus);
                        txt.PreviewTextInput += new TextCompositionEventHandler(NumberValidationTextBoxQty);
                        txt.KeyDown += new KeyEventHandler(this.txtQuantity_KeyDown);
                    }
                    else if (strLabel == "txtDiscount")
                    {
                        txt.LostFocus += new RoutedEventHandler(txtDiscount_LostFocus);
                        txt.PreviewTextInput += new TextCompositionEventHandler(NumberValidationTextBox);
                        txt.KeyDown += new KeyEventHandler(this.txtDiscount_KeyDown);
                        txt.Text = string.Empty;
                    }
                    grdQuantity.Children.Add(txt);
                }
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// On Return, recalculates the discount for the item selected in lstItems and refreshes the
        /// price label and grand total; every other key does nothing here.
        /// </summary>
        private void txtDiscount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string strLabelName = string.Empty;
                try
                {
                    if (lstItems.SelectedIndex > -1)
                    {
                        int intItemID;
                        object selectedItem = lstItems.SelectedItem;
                        if (selectedItem != null)
                        {
                            strLabelName = selectedItem.ToString();
                            // The item id is the selected item's text from its seventh character
                            // on: exactly six characters or an unparsable remainder gives id 0,
                            // and fewer than six makes Substring throw, which is caught and logged
                            // below.
                            if (!int.TryParse(strLabelName.Substring(6), out intItemID))
                            {
                                intItemID = 0;
                            }

                            // The total is computed only after CalculateDiscount has run, and it
                            // is formatted with invariant culture, so 1234.5 shows as "$
                            // 1,234.50"; DirtyBit is called last.
                            lblPriceLabel.Content = CheckNetLISTAmount() + " Price";
                            CalculateDiscount(intItemID);
                            lblTotalAmount.Content = "$ " + CalculateTotalExtPrice().ToString("#,0.00", CultureInfo.InvariantCulture);
                            DirtyBit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                }
            }
        }

        /// <summary>
        /// Return in a quantity box triggers RefreshCalculation; every other key is ignored here.
        /// </summary>
        private void txtQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RefreshCalculation();
            }
        }

        /// <summary>
        /// Creates a 38-pixel sizing input in the given grid under exactly strLabel, the name
        /// blGetSizingCondition later looks up, for example txtFlow. Each new box gets the number
        /// filter plus the lost-focus, text-changed, Return and got-focus sizing handlers. The
        /// existence check means a box that is already present is neither recreated nor wired a
        /// second time.
        /// </summary>
        private void CreateTextBoxSZ(int intLeft, int intTop, string strLabel, Grid grdSizingCond)
        {
            try
            {
                if (GetTextboxSizingCond(strLabel, grdSizingCond) == null)
                {
                    TextBox txt = new TextBox();
                    txt.Margin = new Thickness(intLeft, intTop, 0, 0);
                    txt.Width = 38;
                    txt.Height = 20;
                    txt.Name = strLabel;
                    txt.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    txt.FontWeight = System.Windows.FontWeights.Normal;
                    txt.FontSize = 11;
                    txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    txt.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    txt.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    txt.LostFocus += new RoutedEventHandler(txtSZ_LostFocus);
                    txt.PreviewTextInput += new TextCompositionEventHandler(NumberValidationTextBox);
                    txt.TextChanged += new TextChangedEventHandler(txtSZ_TextChanged);
                    txt.KeyDown += new KeyEventHandler(this.txtSZ_KeyDown);
                    txt.GotFocus += new RoutedEventHandler(txtSZ_GotFocus);
                    grdSizingCond.Children.Add(txt);
                }
            }
            catch (Exception ex)
            {
                MelronixComponents.ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion


    }
}
