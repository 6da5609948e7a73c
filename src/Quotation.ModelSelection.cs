/*
 * Recalculates a selected model's sizing results and reconfigures the sizing panel when the user
 * picks a sub-category or a model in the quotation window. Picking a sub-category resets units to
 * English and rebuilds the sizing controls. It then shows or hides panels by which group list
 * holds the sub-category or category id, refills the model list and, unless blOpenFlag is set,
 * selects the first model. Picking a model writes its name into the current item row, loads its
 * details, refreshes calculations and then runs vManualSelection, which sends the four sizing
 * inputs to BLL_MELRONIX.ManualSelection and uses the returned array to fill pressure drop, purge
 * rate and outlet flow and to raise warnings. Exceptions inside each try block are logged through
 * ErrorLogger.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelronixComponents;
using MELRONIXStructure;
using System.Windows.Markup;
using System.Data.OleDb;
using System.Net.Mail;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Quotation.xaml
    /// </summary>
    public partial class Quotation : Window
    {
        /// <summary>
        /// Works on the model currently selected in lstModels; with no selection it only writes the
        /// two log lines. The metric and English branches are separate if blocks, and when neither
        /// radio button is checked no calculation runs. The category and sub-category ids pick
        /// which checks apply to the result array.
        /// </summary>
        private void vManualSelection()
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of lstModels click");

                object objModels = lstModels.SelectedItem;

                if (objModels != null)
                {
                    // Items are read by reflection, so any bound item type works if it exposes an
                    // int ModelId property; a missing property or a non-int value throws and lands
                    // in the catch below.
                    int intModelId = (int)objModels.GetType().GetProperty("ModelId").GetValue(objModels, null);

                    object objCategory = lstCategory.SelectedItem;
                    // If no category is selected, or at the next lookup no sub-category, GetType
                    // on null throws NullReferenceException, which the catch logs, and no results
                    // are written.
                    int intCategoryId = (int)objCategory.GetType().GetProperty("CatId").GetValue(objCategory, null);

                    object objSubCategory = lstSubCategory.SelectedItem;
                    int intSubCategoryId = (int)objSubCategory.GetType().GetProperty("SubCatId").GetValue(objSubCategory, null);

                    // _AmbientTemp starts at 100, so the English branch still passes 100 when the
                    // ambient text box is not found; the other inputs start at 0.
                    double _FlowRequired = 0, _InletTemp = 0, _InletPressure = 0, _AmbientTemp = 100;
                    // Results are positional: index 0 is shown as pressure drop, and indices 1 to
                    // 6 feed the checks below, with the indices read depending on category and
                    // sub-category.
                    double[] _ResultManualSelection;

                    TextBox txtFlowReq;
                    TextBox txtInTemp;
                    TextBox txtInPressure;
                    TextBox txtAmbientTemp;


                    // The four inputs are looked up by name in grdSizingCondition, which
                    // GenerateSZControls rebuilds per sub-category; the null checks below allow
                    // for a box that is not found.
                    txtFlowReq = GetTextboxSizingCond("txtFlow", grdSizingCondition);
                    txtInTemp = GetTextboxSizingCond("txtInletTemp", grdSizingCondition);
                    txtInPressure = GetTextboxSizingCond("txtInletPressure", grdSizingCondition);
                    txtAmbientTemp = GetTextboxSizingCond("txtAmbientTemp", grdSizingCondition);

                    // Removed first so that each model selection leaves one subscription.
                    txtFlowReq.PreviewTextInput -= new TextCompositionEventHandler(NumberValidationTextBox);
                    txtFlowReq.PreviewTextInput += new TextCompositionEventHandler(NumberValidationTextBox);

                    if (rbMetric.IsChecked == true)
                    {
                        // Records in the shared blKeyPressed field whether Enter is held at the
                        // moment of recalculation; the English branch sets it the same way.
                        blKeyPressed = Keyboard.IsKeyDown(Key.Return);

                        double FlowReqMetric = 0;

                        // FlowReqMetric keeps the flow as typed, in metric units, for the metric
                        // outlet flow later, while InputFlowMetric holds the converted value sent
                        // to the calculation. A failed TryParse leaves it 0.
                        if (txtFlowReq != null)
                            if (double.TryParse(txtFlowReq.Text, out FlowReqMetric))
                                FlowReqMetric = Convert.ToDouble(txtFlowReq.Text);


                        double InputFlowMetric = 0, InputTempMetric = 0, InputPressureMetric = 0, AmbientTempMetric = 10;

                        InputFlowMetric = Convert.ToDouble(txtFlowReq.Text) / 1.69901;
                        InputTempMetric = (Convert.ToDouble(txtInTemp.Text) * 9 / 5) + 32;
                        InputPressureMetric = Convert.ToDouble(txtInPressure.Text) / 6.8953;

                        // Without an ambient box the value 100 is passed unconverted, the same
                        // default the English branch uses.
                        if (txtAmbientTemp != null)
                        {
                            AmbientTempMetric = (Convert.ToDouble(txtAmbientTemp.Text) * 9 / 5) + 32;
                        }
                        else
                        {
                            AmbientTempMetric = 100;
                        }
                        // Argument order is flow, pressure, ambient temperature, inlet
                        // temperature, which differs from the order the boxes are read; keep it in
                        // step with ManualSelection's signature when editing. Dew point and
                        // condenser choices come from blGetDewpoint and blGetCondensorId.
                        _ResultManualSelection = BLL_MELRONIX.ManualSelection(gcGlobalConfiguration.strConnectionString, InputFlowMetric, InputPressureMetric, AmbientTempMetric, InputTempMetric, intCategoryId, intSubCategoryId, intModelId, blGetDewpoint(),blGetCondensorId());

                        // Sub-categories 1–3 of category 1 and 4–6 of category 5 share one check:
                        // a pressure drop above the limit or a returned capacity at index 1 below
                        // the requested flow raises the warning.
                        if (((intCategoryId == 1) && (intSubCategoryId == 1)) || ((intCategoryId == 1) && (intSubCategoryId == 2)) || ((intCategoryId == 1) && (intSubCategoryId == 3)))
                        {
                            // The returned drop is multiplied by 6.8953, the factor the inlet
                            // pressure was divided by, so it displays in the metric pressure unit.
                            // Example: 5 becomes 34.4765, shown as 34.5.
                            double metricpressuredrop = _ResultManualSelection[0] * 6.8953;

                            txtPressureDrop.Text = Convert.ToString(Math.Round(metricpressuredrop, 1));

                            // 41.3718 is 6 × 6.8953, the English branch's limit of 6 after the
                            // same conversion, so both unit modes warn at the same point. Capacity
                            // is compared with InputFlowMetric, the converted flow, not the typed
                            // value.
                            if (metricpressuredrop > 41.3718 || _ResultManualSelection[1]<InputFlowMetric)
                            {
                                // Only OK re-reads the sizing conditions through
                                // blGetSizingCondition; Cancel leaves the inputs as they are and
                                // the method continues.
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if (((intCategoryId == 5) && (intSubCategoryId == 4)) || ((intCategoryId == 5) && (intSubCategoryId == 5)) || ((intCategoryId == 5) && (intSubCategoryId == 6)))
                        {
                            double metricpressuredrop = _ResultManualSelection[0] * 6.8953;
                            txtPressureDrop.Text = Convert.ToString(Math.Round(metricpressuredrop, 1));

                            if (metricpressuredrop > 41.3718 || _ResultManualSelection[1] < InputFlowMetric)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if ((intCategoryId == 1) && (intSubCategoryId == 68))
                        {
                            double metricpressuredrop = _ResultManualSelection[0] * 6.8953;
                            txtPressureDrop.Text = Convert.ToString(Math.Round(metricpressuredrop, 1));
                            // Sub-category 68 compares capacity at index 2 instead of index 1 and
                            // has no pressure-drop limit.
                            if (_ResultManualSelection[2] < InputFlowMetric)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if ((intCategoryId == 5) && (intSubCategoryId == 65))
                        {
                            double metricpressuredrop = _ResultManualSelection[0] * 6.8953;
                            txtPressureDrop.Text = Convert.ToString(Math.Round(metricpressuredrop, 1));
                            // Sub-category 65 checks only the capacity at index 1; pressure drop
                            // is shown but not limited.
                            if (_ResultManualSelection[1] < InputFlowMetric)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }

                        // This block is separate from the chain above, so category 3
                        // sub-categories get no pressure-drop display; they fill purge rate and
                        // outlet flow instead.
                        if (intCategoryId == 3)
                        {
                            if (intSubCategoryId == 16)
                            {
                                // Purge flow is 0.147 of the capacity at index 1, multiplied by
                                // 1.69901 to return to the metric flow unit. Example: capacity 100
                                // gives 100 × 0.147 × 1.69901 ≈ 24.98, shown as 25.0; with a typed
                                // flow of 169.9 the outlet flow is 169.9 − 24.98 ≈ 144.9.
                                double dblPurgeFlow = _ResultManualSelection[1] * 0.147 * 1.69901;

                                if (txtPurgeRate != null)
                                    txtPurgeRate.Text = Convert.ToString(Math.Round(dblPurgeFlow, 1));

                                // Outlet flow subtracts the purge from the typed metric flow, both
                                // in the same unit.
                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(FlowReqMetric - dblPurgeFlow, 1));
                                // Only sub-category 16 gates its recommendations on
                                // blGetDewpointVal; all recommendation messages also need
                                // blMostPressCheck, which lstSubCategory_SelectionChanged resets
                                // to false.
                                if (blGetDewpointVal())
                                {
                                    if (blMostPressCheck)
                                    {
                                        // Index 2 below index 1 triggers the repressurization
                                        // message and index 3 at or below 0.85 triggers the
                                        // moisture message; both can appear one after the other.
                                        if (_ResultManualSelection[2] < _ResultManualSelection[1])
                                        {
                                            System.Windows.MessageBox.Show("Repressurization Circuit is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);

                                        }
                                        if (_ResultManualSelection[3] <= 0.85)
                                        {
                                            System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                        }
                                    }
                                }

                                // Index 4 above 66, or index 5 more than 0.01 below index 6,
                                // reports that inlet conditions exceed the dryer. Example: with
                                // index 6 at 1.00, index 5 must fall below 0.99 to warn; 0.995
                                // does not.
                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    // This box has only an OK button, so blGetSizingCondition runs
                                    // once the message is acknowledged.
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                }

                            }
                            else if (intSubCategoryId == 17)
                            {
                                // Sub-category 17 uses a purge fraction of 0.075 and has only the
                                // moisture message, without the dew-point gate. Example: capacity
                                // 100 gives 100 × 0.075 × 1.69901 ≈ 12.74, shown as 12.7.
                                double dblPurgeFlow = _ResultManualSelection[1] * 0.075 * 1.69901;

                                if (txtPurgeRate != null)
                                    txtPurgeRate.Text = Convert.ToString(Math.Round(dblPurgeFlow, 1));

                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(FlowReqMetric - dblPurgeFlow, 1));
                                if (blMostPressCheck)
                                {
                                    if (_ResultManualSelection[3] <= 0.85)
                                    {
                                        System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                }

                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                }
                            }
                            else if (intSubCategoryId == 18)
                            {
                                // Sub-category 18 has no purge, so outlet flow equals the typed
                                // flow and txtPurgeRate is left untouched.
                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(FlowReqMetric, 1));

                                if (blMostPressCheck)
                                {
                                    if (_ResultManualSelection[3] <= 0.85)
                                    {
                                        System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                }

                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                }
                            }
                        }
                    }

                    // English inputs go to the calculation unchanged and the result is shown
                    // without conversion.
                    if (rbEnglish.IsChecked == true)
                    {
                        blKeyPressed = Keyboard.IsKeyDown(Key.Return);

                        // Each input is parsed with TryParse; unreadable text becomes 0, and a
                        // missing box keeps its initial value. Unreadable ambient text therefore
                        // gives 0, while a missing ambient box gives 100.
                        if (txtFlowReq != null) if (!double.TryParse(txtFlowReq.Text, out _FlowRequired)) _FlowRequired = 0;
                        if (txtInTemp != null) if (!double.TryParse(txtInTemp.Text, out _InletTemp)) _InletTemp = 0;
                        if (txtInPressure != null) if (!double.TryParse(txtInPressure.Text, out _InletPressure)) _InletPressure = 0;
                        if (txtAmbientTemp != null) if (!double.TryParse(txtAmbientTemp.Text, out _AmbientTemp)) _AmbientTemp = 0;

                        // Same call and argument order as the metric branch.
                        _ResultManualSelection = BLL_MELRONIX.ManualSelection(gcGlobalConfiguration.strConnectionString, _FlowRequired, _InletPressure, _AmbientTemp, _InletTemp, intCategoryId, intSubCategoryId, intModelId, blGetDewpoint(), blGetCondensorId());
                        if (((intCategoryId == 1) && (intSubCategoryId == 1)) || ((intCategoryId == 1) && (intSubCategoryId == 2)) || ((intCategoryId == 1) && (intSubCategoryId == 3)))
                        {
                            txtPressureDrop.Text = Convert.ToString(Math.Round(_ResultManualSelection[0], 1));
                            // The limit of 6 matches 41.3718 in the metric branch. Example: a drop
                            // of 6.2 warns even when capacity is sufficient.
                            if (_ResultManualSelection[0] > 6 || _ResultManualSelection[1] < _FlowRequired)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if (((intCategoryId == 5) && (intSubCategoryId == 4)) || ((intCategoryId == 5) && (intSubCategoryId == 5)) || ((intCategoryId == 5) && (intSubCategoryId == 6)))
                        {
                            txtPressureDrop.Text = Convert.ToString(Math.Round(_ResultManualSelection[0], 1));
                            if (_ResultManualSelection[0] > 6 || _ResultManualSelection[1] < _FlowRequired)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if ((intCategoryId == 1) && (intSubCategoryId == 68))
                        {
                            txtPressureDrop.Text = Convert.ToString(Math.Round(_ResultManualSelection[0], 1));
                            // As in the metric branch, sub-category 68 tests index 2 and
                            // sub-category 65 tests index 1, with no pressure-drop limit.
                            if (_ResultManualSelection[2] < _FlowRequired)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }
                        else if ((intCategoryId == 5) && (intSubCategoryId == 65))
                        {
                            txtPressureDrop.Text = Convert.ToString(Math.Round(_ResultManualSelection[0], 1));
                            if (_ResultManualSelection[1] < _FlowRequired)
                            {
                                if (System.Windows.MessageBox.Show("Warning:  Selected Capacity is less than Required Capacity", "MELRONIXPro 3.0", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    blGetSizingCondition();
                                }
                            }
                        }

                        if (intCategoryId == 3)
                        {
                            if (intSubCategoryId == 16)
                            {
                                // No unit factor here: capacity 100 gives a purge of 14.7 and, for
                                // a requested flow of 100, an outlet flow of 85.3.
                                double dblPurgeFlow = _ResultManualSelection[1] * 0.147;

                                if (txtPurgeRate != null)
                                    txtPurgeRate.Text = Convert.ToString(Math.Round(dblPurgeFlow, 1));

                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(_FlowRequired - dblPurgeFlow, 1));
                                if (blGetDewpointVal())
                                {
                                    if (blMostPressCheck)
                                    {
                                        if (_ResultManualSelection[2] < _ResultManualSelection[1])
                                        {
                                            System.Windows.MessageBox.Show("Repressurization Circuit is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                        }
                                        if (_ResultManualSelection[3] <= 0.85)
                                        {
                                            System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                        }
                                    }
                                }

                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                }
                            }
                            else if (intSubCategoryId == 17)
                            {
                                // Capacity 100 gives a purge of 7.5, leaving 92.5 outlet flow for
                                // a requested flow of 100.
                                double dblPurgeFlow = _ResultManualSelection[1] * 0.075;

                                if (txtPurgeRate != null)
                                    txtPurgeRate.Text = Convert.ToString(Math.Round(dblPurgeFlow, 1));

                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(_FlowRequired - dblPurgeFlow, 1));
                                if (blMostPressCheck)
                                {
                                    if (_ResultManualSelection[3] <= 0.85)
                                    {
                                        System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                }

                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                } 
                            }
                            else if (intSubCategoryId == 18)
                            {
                                // As in the metric branch: no purge, so outlet equals the
                                // requested flow.
                                if (txtOutletflow != null)
                                    txtOutletflow.Text = Convert.ToString(Math.Round(_FlowRequired, 1));

                                if (blMostPressCheck)
                                {
                                    if (_ResultManualSelection[3] <= 0.85)
                                    {
                                        System.Windows.MessageBox.Show("Moisture Load Control is recommended.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                }

                                if (_ResultManualSelection[4] > 66 || _ResultManualSelection[5] < _ResultManualSelection[6] - .01)
                                {
                                    if (System.Windows.MessageBox.Show("Inlet conditions exceed the capacity of the selected dryer.", "MELRONIXPro 3.0", MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK)
                                    {
                                        blGetSizingCondition();
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when no exception occurred; on failure only the error log entry is
                // written.
                gcGlobalConfiguration.SendLogs("End of lstModels click");

            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the model handler that calls this method
                // carries on to its own end log.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Updates the item label, loads model details, refreshes calculations and then runs
        /// vManualSelection, which logs its own start and end with the same messages, so one model
        /// change writes the start message twice. It can also run when
        /// lstSubCategory_SelectionChanged sets lstModels.SelectedIndex.
        /// </summary>
        private void lstModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Start of lstModels click");

                object objModels = lstModels.SelectedItem;

                if (objModels != null)
                {
                    int intModelId = (int)objModels.GetType().GetProperty("ModelId").GetValue(objModels, null);
                    // ToString on a null ModelName value throws, which the catch logs before the
                    // label is set.
                    string strModel = objModels.GetType().GetProperty("ModelName").GetValue(objModels, null).ToString();

                    // The selected index in lstItems is shifted by one, so index 0 asks GetLabel
                    // for row 1, and no selection (-1) asks for row 0.
                    Label objModelNo = GetLabel(lstItems.SelectedIndex + 1, "lblModelNo");
                    if (objModelNo != null)
                        objModelNo.Content = strModel;

                    ModelDetails(intModelId);

                    RefreshCalculation();

                    // Runs last, so any warning dialogs from the sizing checks appear after the
                    // model's details and calculations are updated.
                    vManualSelection();

                }
                gcGlobalConfiguration.SendLogs("End of lstModels click");

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }

        /// <summary>
        /// Resets the sizing state for the new sub-category, then sets panel visibility and refills
        /// the models. The steps before the try block are not covered by its catch.
        /// </summary>
        private void lstSubCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ids default to 0 when nothing is selected; the first group chain is then skipped,
            // but the second chain below still runs with these ids.
            int intCatId = 0;
            object objCategory = lstCategory.SelectedItem;
            if (objCategory != null)
                intCatId = (int)objCategory.GetType().GetProperty("CatId").GetValue(objCategory, null);

            int intSubCatId = 0;
            object objSubCategory = lstSubCategory.SelectedItem;
            if (objSubCategory != null)
                intSubCatId = (int)objSubCategory.GetType().GetProperty("SubCatId").GetValue(objSubCategory, null);
            // Units return to English and blMostPressCheck is cleared, so vManualSelection skips
            // its recommendation messages while the flag stays false.
            rbEnglish.IsChecked = true;
            blMostPressCheck = false;

            // The sizing grid is rebuilt before blTextboxValue and the defaults below;
            // vManualSelection finds its text boxes by name in this regenerated grid.
            GenerateSZControls();
            blTextboxValue();

            // Default sizing conditions for the new sub-category: flow 10, inlet temperature 100,
            // ambient 100, inlet pressure 100; the pressure drop display resets to 0.
            dblPrFlow = 10;
            dblPrInletTemp = 100;
            dblPrAmbientTemp = 100;
            dblPrInletPressure = 100;
            txtPressureDrop.Text = "0";
            // SubcategoryConstants supplies the id lists; membership in a list decides which
            // panels show.
            SubcategoryConstants objsubtype = new SubcategoryConstants();


            try
            {
                gcGlobalConfiguration.SendLogs("Start of lstSubCategory click");
                if (objSubCategory != null)
                {
                    // In this chain the first matching group wins, so an id present in several
                    // lists takes only the earliest branch.
                    if (objsubtype.alSubCategoryConstantsGroupOne.Contains(intSubCatId))
                    {
                        spFiltrationSizing.Visibility = Visibility.Hidden;
                        spCondensorCooling.Visibility = Visibility.Hidden;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }

                    else if (objsubtype.alSubCategoryConstantsGroupSeven.Contains(intSubCatId))
                    {
                        spFiltrationSizing.Visibility = Visibility.Hidden;
                        spCondensorCooling.Visibility = Visibility.Hidden;


                        // Within group seven, 16 shows all three dew-point options, 17 hides rb80,
                        // and 18 shows only rb40 and hides the purge rate, matching
                        // vManualSelection computing no purge for 18. Each selects rb40.
                        if (intSubCatId == 17)
                        {
                            grdOutletFlow.Visibility = Visibility.Visible;
                            grdPurgeRate.Visibility = Visibility.Visible;
                            rb80.Visibility = Visibility.Hidden;
                            lblDewPoint.Visibility = Visibility.Visible;
                            rb100.Visibility = Visibility.Visible;
                            rb40.Visibility = Visibility.Visible;
                            rb40.IsChecked = true;
                        }
                        else if (intSubCatId == 16)
                        {
                            grdOutletFlow.Visibility = Visibility.Visible;
                            grdPurgeRate.Visibility = Visibility.Visible;
                            rb80.Visibility = Visibility.Visible;
                            rb100.Visibility = Visibility.Visible;
                            rb40.Visibility = Visibility.Visible;
                            lblDewPoint.Visibility = Visibility.Visible;
                            rb40.IsChecked = true;
                        }
                        // A separate if rather than else-if; since 16, 17 and 18 differ, at most
                        // one of the three blocks runs.
                        if (intSubCatId == 18)
                        {
                            grdOutletFlow.Visibility = Visibility.Visible;
                            grdPurgeRate.Visibility = Visibility.Hidden;
                            rb80.Visibility = Visibility.Hidden;
                            rb100.Visibility = Visibility.Hidden;
                            rb40.Visibility = Visibility.Visible;
                            rb40.IsChecked = true;
                            lblDewPoint.Visibility = Visibility.Visible;
                        }
                    }

                    else if (objsubtype.alSubCategoryConstantsGroupTwo.Contains(intSubCatId))
                    {
                        // Group two shows the condenser cooling panel with both air and water
                        // cooled options, selects air cooled, and labels the flow field 38 °F.
                        spFiltrationSizing.Visibility = Visibility.Hidden;
                        spCondensorCooling.Visibility = Visibility.Visible;
                        lbl38F.Content = "38 °F";
                        lbl38F.Visibility = Visibility.Visible;
                        lbl50F.Visibility = Visibility.Visible;
                        txtFlow50.Visibility = Visibility.Visible;
                        rbAirCooled.Visibility = Visibility.Visible;
                        rbAirCooled.IsChecked = true;
                        rbWaterCooled.Visibility = Visibility.Visible;
                        lblCondCooling.Visibility = Visibility.Visible;
                        lblPressureDrop.Visibility = Visibility.Visible;
                        lblPressureDropUnit.Visibility = Visibility.Visible;
                        txtPressureDrop.Visibility = Visibility.Visible;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }
                    else if (objsubtype.alSubCategoryConstantsGroupNine.Contains(intSubCatId))
                    {
                        // Group nine relabels the field 50 °F and hides the cooling choice while
                        // still selecting air cooled; spFiltrationSizing and spCondensorCooling
                        // keep their current visibility.
                        lbl38F.Content = "50 °F";
                        lbl38F.Visibility = Visibility.Visible;
                        lbl50F.Visibility = Visibility.Hidden;
                        txtFlow50.Visibility = Visibility.Hidden;
                        rbAirCooled.Visibility = Visibility.Hidden;
                        rbAirCooled.IsChecked = true;
                        rbWaterCooled.Visibility = Visibility.Hidden;
                        lblCondCooling.Visibility = Visibility.Hidden;
                        lblPressureDrop.Visibility = Visibility.Visible;
                        lblPressureDropUnit.Visibility = Visibility.Visible;
                        txtPressureDrop.Visibility = Visibility.Visible;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }

                    else if (objsubtype.alSubCategoryConstantsGroupSix.Contains(intSubCatId))
                    {
                        // Group six matches group two's layout but selects water cooled instead of
                        // air cooled.
                        spFiltrationSizing.Visibility = Visibility.Hidden;
                        spCondensorCooling.Visibility = Visibility.Visible;
                        lbl38F.Content = "38 °F";
                        lbl38F.Visibility = Visibility.Visible;
                        lbl50F.Visibility = Visibility.Visible;
                        txtFlow50.Visibility = Visibility.Visible;
                        rbAirCooled.Visibility = Visibility.Visible;
                        rbAirCooled.IsChecked = false;
                        rbWaterCooled.Visibility = Visibility.Visible;
                        rbWaterCooled.IsChecked = true;
                        rbWaterCooled.Visibility = Visibility.Visible;
                        lblCondCooling.Visibility = Visibility.Visible;
                        lblPressureDrop.Visibility = Visibility.Visible;
                        lblPressureDropUnit.Visibility = Visibility.Visible;
                        txtPressureDrop.Visibility = Visibility.Visible;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }
                    else if (objsubtype.alSubCategoryConstantsGroupThree.Contains(intSubCatId))
                    {
                        // In group three, 53 hides filtration sizing and clears all four group
                        // radio buttons; 52, 54 and 63 show it and preselect rbPGroup; other ids
                        // in the group keep spFiltrationSizing as it was.
                        if (intSubCatId == 53)
                            spFiltrationSizing.Visibility = Visibility.Hidden;

                        if (intSubCatId == 53)
                        {
                            rbPGroup.IsChecked = false;
                            rbGGroup.IsChecked = false;
                            rbAGroup.IsChecked = false;
                            rbHGroup.IsChecked = false;
                        }

                        if (intSubCatId == 52
                            || intSubCatId == 54
                            || intSubCatId == 63)
                            spFiltrationSizing.Visibility = Visibility.Visible;

                        if (intSubCatId == 52
                            || intSubCatId == 54
                            || intSubCatId == 63)
                            rbPGroup.IsChecked = true;

                        spCondensorCooling.Visibility = Visibility.Hidden;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }
                    else if (objsubtype.alSubCategoryConstantsGroupTen.Contains(intSubCatId))
                    {
                        // Group ten has the same layout and air-cooled default as group two.
                        spFiltrationSizing.Visibility = Visibility.Hidden;
                        spCondensorCooling.Visibility = Visibility.Visible;
                        lbl38F.Content = "38 °F";
                        lbl38F.Visibility = Visibility.Visible;
                        lbl50F.Visibility = Visibility.Visible;
                        txtFlow50.Visibility = Visibility.Visible;
                        rbAirCooled.Visibility = Visibility.Visible;
                        rbAirCooled.IsChecked = true;
                        rbWaterCooled.Visibility = Visibility.Visible;
                        lblCondCooling.Visibility = Visibility.Visible;
                        lblPressureDrop.Visibility = Visibility.Visible;
                        lblPressureDropUnit.Visibility = Visibility.Visible;
                        txtPressureDrop.Visibility = Visibility.Visible;
                        spDewPoint.Visibility = Visibility.Hidden;
                        grdOutletFlow.Visibility = Visibility.Hidden;
                        grdPurgeRate.Visibility = Visibility.Hidden;
                    }

                    // Models are filled after the panels are set. When blOpenFlag is false and the
                    // list is not empty, the first model is selected, which raises
                    // lstModels.SelectionChanged if the selection changes and so runs
                    // vManualSelection with the controls set above.
                    FillModels(intSubCatId);

                    if (!blOpenFlag)
                    {
                        if (lstModels.Items.Count > 0)
                            lstModels.SelectedIndex = 0;
                    }

                    // In WPF, setting IsChecked to the value it already holds raises no Checked
                    // event, so clearing and resetting it raises Checked again for the new
                    // sub-category.
                    if (rbAirCooled.IsChecked == true)
                    {
                        rbAirCooled.IsChecked = false;
                        rbAirCooled.IsChecked = true;
                    }
                }

                // This chain runs even with no sub-category selected and after the first chain, so
                // its settings override those above. Group four is tested with the sub-category
                // id, groups five and eight with the category id.
                if (objsubtype.alSubCategoryConstantsGroupFour.Contains(intSubCatId))
                {
                    // Group four relabels the field 45 °F and hides the cooling choice but keeps
                    // air cooled selected.
                    lbl38F.Content = "45 °F";
                    lbl38F.Visibility = Visibility.Visible;
                    lbl50F.Visibility = Visibility.Hidden;
                    txtFlow50.Visibility = Visibility.Hidden;
                    rbAirCooled.Visibility = Visibility.Hidden;
                    rbAirCooled.IsChecked = true;
                    rbWaterCooled.Visibility = Visibility.Hidden;
                    lblCondCooling.Visibility = Visibility.Hidden;
                    lblPressureDrop.Visibility = Visibility.Visible;
                    lblPressureDropUnit.Visibility = Visibility.Visible;
                    txtPressureDrop.Visibility = Visibility.Visible;
                    spDewPoint.Visibility = Visibility.Hidden;
                    grdOutletFlow.Visibility = Visibility.Hidden;
                    grdPurgeRate.Visibility = Visibility.Hidden;
                }
                else if (objsubtype.alSubCategoryConstantsGroupFive.Contains(intCatId))
                {
                    // Group five hides the cooling controls and pressure drop along with dew
                    // point, outlet flow and purge rate; rbAirCooled keeps its checked state.
                    lbl38F.Visibility = Visibility.Hidden;
                    lbl50F.Visibility = Visibility.Hidden;
                    txtFlow50.Visibility = Visibility.Hidden;
                    rbAirCooled.Visibility = Visibility.Hidden;

                    rbWaterCooled.Visibility = Visibility.Hidden;
                    lblCondCooling.Visibility = Visibility.Hidden;
                    lblPressureDrop.Visibility = Visibility.Hidden;
                    lblPressureDropUnit.Visibility = Visibility.Hidden;
                    txtPressureDrop.Visibility = Visibility.Hidden;
                    spDewPoint.Visibility = Visibility.Hidden;
                    grdOutletFlow.Visibility = Visibility.Hidden;
                    grdPurgeRate.Visibility = Visibility.Hidden;
                }
                else if (objsubtype.alSubCategoryConstantsGroupEight.Contains(intCatId))
                {
                    // Group eight hides the same cooling and pressure-drop controls but shows the
                    // dew-point panel and selects rb40; grdOutletFlow and grdPurgeRate keep their
                    // visibility from the first chain.
                    lbl38F.Visibility = Visibility.Hidden;
                    lbl50F.Visibility = Visibility.Hidden;
                    txtFlow50.Visibility = Visibility.Hidden;
                    rbAirCooled.Visibility = Visibility.Hidden;

                    rbWaterCooled.Visibility = Visibility.Hidden;
                    lblCondCooling.Visibility = Visibility.Hidden;
                    lblPressureDrop.Visibility = Visibility.Hidden;
                    lblPressureDropUnit.Visibility = Visibility.Hidden;
                    txtPressureDrop.Visibility = Visibility.Hidden;
                    spDewPoint.Visibility = Visibility.Visible;
                    rb40.IsChecked = true;
                }

                // DirtyBit runs after all panel changes and inside the try, so an exception
                // earlier in the block skips it.
                DirtyBit();
                gcGlobalConfiguration.SendLogs("End of lstSubCategory click");
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the handler returns with whatever visibility changes were
                // already applied.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
    }
}
