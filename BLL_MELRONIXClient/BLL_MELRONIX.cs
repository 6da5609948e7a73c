using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using MelronixComponents;
using MELRONIXStructure;

namespace BLL_MELRONIXClient
{
    /// <summary>
    /// Reads the product database (the SQLite file the update server sends) and the XML files of
    /// the local repository: address book, settings and quotation index. No method throws to its
    /// caller or returns null: an error is logged and an empty result is returned.
    /// </summary>
    public class BLL_MELRONIX
    {
        #region Variable/Property Specification
        private string strLoggerPath;

        // SearchCustomer reads the address book columns by position, so they stay in this order.
        private static readonly string[] arrCustomerColumns = { "CustNo", "CustTitle", "CustName", "Salutation", "Company", "StreetAddress", "City", "State", "ZIP" };
        #endregion

        #region Create instance of BLL_MELRONIX
        public BLL_MELRONIX(string strLoggerPath)
        {
            this.strLoggerPath = strLoggerPath;
        }
        #endregion

        #region Connection
        /// <summary>
        /// <doc>Opens the database read-only, so a missing file is never created, and without
        /// pooling, so the synchronizer can replace the file while the program runs. The Access
        /// functions of the Quotation window's ORDER BY clauses are registered on the connection.</doc>
        /// </summary>
        private SqliteConnection OpenConnection(string strConnectionString)
        {
            SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder(strConnectionString);
            objBuilder.Mode = SqliteOpenMode.ReadOnly;
            objBuilder.Pooling = false;

            SqliteConnection objConnection = new SqliteConnection(objBuilder.ToString());
            objConnection.Open();

            objConnection.CreateFunction<string, short>("Cint", Cint);
            objConnection.CreateFunction<string, int, int, string>("Mid", Mid);
            objConnection.CreateFunction<string, int>("len", (string strValue) => strValue.Length);
            objConnection.CreateFunction<string, int, string>("left", (string strValue, int intLength) => strValue.Substring(0, Math.Min(intLength, strValue.Length)));
            objConnection.CreateFunction<string, int, string>("right", (string strValue, int intLength) => strValue.Substring(strValue.Length - Math.Min(intLength, strValue.Length)));

            return objConnection;
        }

        /// <summary>
        /// <doc>Access CInt: the number in the text as a 16-bit integer, halves rounded to even. Text
        /// that is no number raises an error, as in Access.</doc>
        /// </summary>
        private static short Cint(string strValue)
        {
            return Convert.ToInt16(Convert.ToDouble(strValue, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// <doc>Access Mid: intLength characters from the 1-based position intStart, fewer at the
        /// end of the text.</doc>
        /// </summary>
        private static string Mid(string strValue, int intStart, int intLength)
        {
            int intIndex = Math.Min(intStart - 1, strValue.Length);
            return strValue.Substring(intIndex, Math.Min(intLength, strValue.Length - intIndex));
        }

        /// <summary>
        /// <doc>Runs strSQL with its parameters and returns the rows. The columns are made here,
        /// because DataTable.Load would copy the key constraints of the joined tables and reject
        /// rows that repeat a product. The rows are accepted, as a data adapter's Fill leaves them,
        /// so a caller can delete rows while it walks the table.</doc>
        /// </summary>
        private DataTable GetDataTable(SqliteConnection objConnection, string strSQL, params SqliteParameter[] arrParameters)
        {
            DataTable dtResult = new DataTable();
            using (SqliteCommand objCommand = objConnection.CreateCommand())
            {
                objCommand.CommandText = strSQL;
                objCommand.Parameters.AddRange(arrParameters);
                using (SqliteDataReader drReader = objCommand.ExecuteReader())
                {
                    for (int i = 0; i < drReader.FieldCount; i++)
                        dtResult.Columns.Add(drReader.GetName(i), drReader.GetFieldType(i));

                    object[] arrValues = new object[drReader.FieldCount];
                    while (drReader.Read())
                    {
                        drReader.GetValues(arrValues);
                        dtResult.Rows.Add(arrValues);
                    }
                }
            }
            dtResult.AcceptChanges();
            return dtResult;
        }

        /// <summary>
        /// <doc>Returns the rows of strSQL, or an empty table after logging any error.</doc>
        /// </summary>
        private DataTable GetDataTable(string strConnectionString, string strSQL, params SqliteParameter[] arrParameters)
        {
            try
            {
                using (SqliteConnection objConnection = OpenConnection(strConnectionString))
                {
                    return GetDataTable(objConnection, strSQL, arrParameters);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                return new DataTable();
            }
        }
        #endregion

        #region Category, subcategory and model lists
        /// <summary>
        /// <doc>Lists the categories in their display order.</doc>
        /// </summary>
        public List<cCategory> FillCategoryListBox(string strConnectionString)
        {
            List<cCategory> lstCategory = new List<cCategory>();
            try
            {
                foreach (DataRow drCategory in GetDataTable(strConnectionString, "SELECT CatId, CatName FROM Category ORDER BY SortOrder").Rows)
                    lstCategory.Add(new cCategory(Convert.ToInt32(drCategory["CatId"]), drCategory["CatName"].ToString()));
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                lstCategory = new List<cCategory>();
            }
            return lstCategory;
        }

        /// <summary>
        /// <doc>Lists the subcategories of intCatId in their display order.</doc>
        /// </summary>
        public List<cSubCategory> FillSubCategoryListBox(string strConnectionString, int intCatId)
        {
            List<cSubCategory> lstSubCategory = new List<cSubCategory>();
            try
            {
                foreach (DataRow drSubCategory in GetDataTable(strConnectionString, "SELECT SubCatId, SubCatName FROM SubCategory WHERE CatId = $CatId ORDER BY SortOrder",
                                                                new SqliteParameter("$CatId", intCatId)).Rows)
                    lstSubCategory.Add(new cSubCategory(Convert.ToInt32(drSubCategory["SubCatId"]), drSubCategory["SubCatName"].ToString()));
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                lstSubCategory = new List<cSubCategory>();
            }
            return lstSubCategory;
        }

        /// <summary>
        /// <doc>Lists the models of intSubCatId. strOrderByClause is the Quotation window's clause
        /// over ProductName, written for Access, and is appended after ORDER BY as it is; an empty
        /// clause leaves the order unspecified.</doc>
        /// </summary>
        public List<cModel> FillModels(string strConnectionString, int intSubCatId, string strOrderByClause)
        {
            List<cModel> lstModel = new List<cModel>();
            try
            {
                string strSQL = "SELECT ProdID, ProductName FROM Product WHERE SubCatId = $SubCatId";
                if (!string.IsNullOrEmpty(strOrderByClause))
                    strSQL = strSQL + " ORDER BY " + strOrderByClause;

                foreach (DataRow drModel in GetDataTable(strConnectionString, strSQL, new SqliteParameter("$SubCatId", intSubCatId)).Rows)
                    lstModel.Add(new cModel(Convert.ToInt32(drModel["ProdID"]), drModel["ProductName"].ToString()));
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                lstModel = new List<cModel>();
            }
            return lstModel;
        }

        /// <summary>
        /// <doc>Returns the display name of a subcategory, or an empty string.</doc>
        /// </summary>
        public string GetSubCategory(string strConnectionString, int intSubCatId)
        {
            DataTable dtSubCategory = GetDataTable(strConnectionString, "SELECT SubCatName FROM SubCategory WHERE SubCatId = $SubCatId",
                                                   new SqliteParameter("$SubCatId", intSubCatId));
            if (dtSubCategory.Rows.Count > 0)
                return dtSubCategory.Rows[0]["SubCatName"].ToString();
            return string.Empty;
        }
        #endregion

        #region Model details
        /// <summary>
        /// <doc>Returns one row per specification of the model and type, in display order, with
        /// ProductName and ImagePath on every row: SpecificationName, SpecValue, UnitName and
        /// StandardFeatureFlag ('Y' or 'N'). Type 3 is the model's specification, type 2 what the
        /// water-cooled version adds.</doc>
        /// </summary>
        public DataTable ModelDetails(string strConnectionString, int intModelId, int intSpecType)
        {
            return GetDataTable(strConnectionString,
                "SELECT p.ProdID, p.ProductName, p.ImagePath, s.SpecificationName, ps.SpecValue, s.UnitName, ps.StandardFeatureFlag " +
                "FROM Product p INNER JOIN ProductSpecification ps ON ps.ProdID = p.ProdID " +
                "INNER JOIN Specification s ON s.SpecificationID = ps.SpecificationID " +
                "WHERE p.ProdID = $ProdID AND ps.SpecType = $SpecType ORDER BY ps.SortOrder",
                new SqliteParameter("$ProdID", intModelId), new SqliteParameter("$SpecType", intSpecType));
        }

        /// <summary>
        /// <doc>Returns the model's ProductName and BasePrice, the value of its "Base Price"
        /// specification.</doc>
        /// </summary>
        public DataTable GetModelInfo(string strConnectionString, int intModelId)
        {
            return GetDataTable(strConnectionString,
                "SELECT p.ProdID, p.ProductName, " +
                "(SELECT ps.SpecValue FROM ProductSpecification ps INNER JOIN Specification s ON s.SpecificationID = ps.SpecificationID " +
                "WHERE ps.ProdID = p.ProdID AND s.SpecificationName = $SpecificationName ORDER BY ps.SpecType DESC LIMIT 1) AS BasePrice " +
                "FROM Product p WHERE p.ProdID = $ProdID",
                new SqliteParameter("$SpecificationName", "Base Price"), new SqliteParameter("$ProdID", intModelId));
        }
        #endregion

        #region Optional equipment
        /// <summary>
        /// <doc>Returns one row per optional-equipment type offered for the model, in group box
        /// order: Type and OptionalEquipmentTypeID (both the type id) and OptionalEquipmentType.</doc>
        /// </summary>
        public DataTable DistinctOEID(string strConnectionString, int intModelId)
        {
            return GetDataTable(strConnectionString,
                "SELECT DISTINCT t.OptionalEquipmentTypeID AS Type, t.OptionalEquipmentType, t.OptionalEquipmentTypeID, t.SortOrder " +
                "FROM ProductOptionalEquipment po INNER JOIN OptionalEquipment o ON o.OEID = po.OEID " +
                "INNER JOIN OptionalEquipmentType t ON t.OptionalEquipmentTypeID = o.OptionalEquipmentTypeID " +
                "WHERE po.ProdID = $ProdID ORDER BY t.SortOrder",
                new SqliteParameter("$ProdID", intModelId));
        }

        /// <summary>
        /// <doc>Returns every optional equipment of the model, of all types: ProdID, OEID,
        /// OptionalEquipmentName, OptionalEquipmentTypeID, OptionalEquipmentType, Price (text) and
        /// StandardOptionalEquipment ('Y' to preselect).</doc>
        /// </summary>
        public DataTable OptionalEquipDtls(string strConnectionString, int intModelId)
        {
            return GetDataTable(strConnectionString,
                "SELECT po.ProdID, o.OEID, o.OptionalEquipmentName, o.OptionalEquipmentTypeID, t.OptionalEquipmentType, po.Price, po.StandardOptionalEquipment " +
                "FROM ProductOptionalEquipment po INNER JOIN OptionalEquipment o ON o.OEID = po.OEID " +
                "INNER JOIN OptionalEquipmentType t ON t.OptionalEquipmentTypeID = o.OptionalEquipmentTypeID " +
                "WHERE po.ProdID = $ProdID ORDER BY t.SortOrder, o.OEID",
                new SqliteParameter("$ProdID", intModelId));
        }

        /// <summary>
        /// <doc>Returns every rule row of the model's rule groups that contain intOEId: OEId,
        /// InclusiveExclusive (the group number), Flag ('Yes' or 'No') and the
        /// OptionalEquipmentType of the member. Empty when the option is in no group.</doc>
        /// </summary>
        public DataTable OptionalEquipIncExl(string strConnectionString, int intModelId, int intOEId)
        {
            return GetDataTable(strConnectionString,
                "SELECT r.OEId, r.InclusiveExclusive, r.Flag, t.OptionalEquipmentType " +
                "FROM OptionalEquipmentRule r INNER JOIN OptionalEquipment o ON o.OEID = r.OEId " +
                "INNER JOIN OptionalEquipmentType t ON t.OptionalEquipmentTypeID = o.OptionalEquipmentTypeID " +
                "WHERE r.ProdID = $ProdID AND r.InclusiveExclusive IN " +
                "(SELECT InclusiveExclusive FROM OptionalEquipmentRule WHERE ProdID = $ProdID AND OEId = $OEId) " +
                "ORDER BY r.InclusiveExclusive, r.OEId",
                new SqliteParameter("$ProdID", intModelId), new SqliteParameter("$OEId", intOEId));
        }
        #endregion

        #region Sizing
        /// <summary>
        /// <doc>Returns the sizing inputs of the category, top-down: SizingConditionName and
        /// UnitName. Rows of condenser 0 are shown for any condenser.</doc>
        /// </summary>
        public DataTable GetSizingConditionRT(string strConnectionString, int intCatId, int intCondenserId)
        {
            return GetDataTable(strConnectionString,
                "SELECT SizingConditionName, UnitName FROM SizingCondition " +
                "WHERE CatId = $CatId AND (CondenserId = 0 OR CondenserId = $CondenserId) ORDER BY SortOrder",
                new SqliteParameter("$CatId", intCatId), new SqliteParameter("$CondenserId", intCondenserId));
        }

        /// <summary>
        /// <doc>Finds the model of the subcategory that fits the conditions (scfm, psig, °F): the
        /// one with the smallest rated flow whose corrected capacity, times the grade factor when
        /// above 0 for filters (category 4), is at least the flow. Returns [0] its ModelId (0 when none fits) and [1] its
        /// pressure drop in psi.</doc>
        /// </summary>
        public double[] SizingConditions(string strConnectionString, double dblFlow, double dblInletPressure, double dblAmbientTemp, double dblInletTemp, int intCatId, int intSubCatId, double dblGradeFactor, int intDewPoint, int intCondenserId)
        {
            double[] arrResult = new double[2];
            double dblCapacity = 0;
            try
            {
                using (SqliteConnection objConnection = OpenConnection(strConnectionString))
                {
                    double[] arrFactors = GetCorrectionFactors(objConnection, intCatId, dblInletPressure, dblAmbientTemp, dblInletTemp, intDewPoint, intCondenserId);
                    double dblFactor = arrFactors[0] * arrFactors[1] * arrFactors[2] * arrFactors[3];
                    if (dblGradeFactor > 0 && intCatId == 4)
                        dblFactor = dblFactor * dblGradeFactor;

                    DataTable dtModels = GetDataTable(objConnection,
                        "SELECT p.ProdID, r.RatedFlow, r.RatedPressureDrop FROM Product p INNER JOIN ProductRating r ON r.ProdID = p.ProdID " +
                        "WHERE p.SubCatId = $SubCatId ORDER BY r.RatedFlow",
                        new SqliteParameter("$SubCatId", intSubCatId));

                    foreach (DataRow drModel in dtModels.Rows)
                    {
                        dblCapacity = Convert.ToDouble(drModel["RatedFlow"]) * dblFactor;
                        if (dblCapacity >= dblFlow)
                        {
                            arrResult[0] = Convert.ToDouble(drModel["ProdID"]);
                            arrResult[1] = Convert.ToDouble(drModel["RatedPressureDrop"]) * Math.Pow(dblFlow / dblCapacity, 2);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                arrResult = new double[2];
            }
            return arrResult;
        }

        /// <summary>
        /// <doc>Rates the chosen model at the conditions (scfm, psig, °F). With C its corrected
        /// capacity, returns [0] pressure drop in psi, [1] C, [2] rated flow times the pressure
        /// factor, [3] flow / C, [4] inlet temperature in °C, [5] C and [6] the flow. All seven are
        /// 0 when the model has no rating.</doc>
        /// </summary>
        public double[] ManualSelection(string strConnectionString, double dblFlow, double dblInletPressure, double dblAmbientTemp, double dblInletTemp, int intCatId, int intSubCatId, int intModelId, int intDewPoint, int intCondenserId)
        {
            double[] arrResult = new double[7];
            double dblRatedFlow = 0;
            double dblCapacity = 0;
            try
            {
                using (SqliteConnection objConnection = OpenConnection(strConnectionString))
                {
                    double[] arrFactors = GetCorrectionFactors(objConnection, intCatId, dblInletPressure, dblAmbientTemp, dblInletTemp, intDewPoint, intCondenserId);

                    DataTable dtRating = GetDataTable(objConnection, "SELECT RatedFlow, RatedPressureDrop FROM ProductRating WHERE ProdID = $ProdID",
                                                      new SqliteParameter("$ProdID", intModelId));
                    if (dtRating.Rows.Count > 0)
                    {
                        dblRatedFlow = Convert.ToDouble(dtRating.Rows[0]["RatedFlow"]);
                        dblCapacity = dblRatedFlow * arrFactors[0] * arrFactors[1] * arrFactors[2] * arrFactors[3];

                        arrResult[0] = Convert.ToDouble(dtRating.Rows[0]["RatedPressureDrop"]) * Math.Pow(dblFlow / dblCapacity, 2);
                        arrResult[1] = dblCapacity;
                        arrResult[2] = dblRatedFlow * arrFactors[0];
                        arrResult[3] = dblFlow / dblCapacity;
                        arrResult[4] = (dblInletTemp - 32) * 5 / 9;
                        arrResult[5] = dblCapacity;
                        arrResult[6] = dblFlow;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                arrResult = new double[7];
            }
            return arrResult;
        }

        /// <summary>
        /// <doc>Returns the category's capacity factors for the conditions: [0] inlet pressure,
        /// [1] inlet temperature, [2] ambient temperature (1 when water cooled, condenser 2) and
        /// [3] dew point.</doc>
        /// </summary>
        private double[] GetCorrectionFactors(SqliteConnection objConnection, int intCatId, double dblInletPressure, double dblAmbientTemp, double dblInletTemp, int intDewPoint, int intCondenserId)
        {
            DataTable dtFactors = GetDataTable(objConnection, "SELECT FactorKind, KeyValue, Factor FROM CorrectionFactor WHERE CatId = $CatId ORDER BY KeyValue",
                                               new SqliteParameter("$CatId", intCatId));

            return new double[] {
                GetFactor(dtFactors, "InletPressure", dblInletPressure),
                GetFactor(dtFactors, "InletTemp", dblInletTemp),
                intCondenserId == 2 ? 1 : GetFactor(dtFactors, "AmbientTemp", dblAmbientTemp),
                GetFactor(dtFactors, "DewPoint", intDewPoint) };
        }

        /// <summary>
        /// <doc>Interpolates the factor of one kind linearly between the nearest keys, holding the
        /// end values outside them. A kind with no rows gives 1.</doc>
        /// </summary>
        private double GetFactor(DataTable dtFactors, string strFactorKind, double dblValue)
        {
            List<double[]> lstPoints = new List<double[]>();
            foreach (DataRow drFactor in dtFactors.Rows)
            {
                if (drFactor["FactorKind"].ToString() == strFactorKind)
                    lstPoints.Add(new double[] { Convert.ToDouble(drFactor["KeyValue"]), Convert.ToDouble(drFactor["Factor"]) });
            }

            if (lstPoints.Count == 0)
                return 1;
            if (dblValue <= lstPoints[0][0])
                return lstPoints[0][1];

            for (int i = 1; i < lstPoints.Count; i++)
            {
                if (dblValue <= lstPoints[i][0])
                    return lstPoints[i - 1][1] + (lstPoints[i][1] - lstPoints[i - 1][1]) * (dblValue - lstPoints[i - 1][0]) / (lstPoints[i][0] - lstPoints[i - 1][0]);
            }
            return lstPoints[lstPoints.Count - 1][1];
        }
        #endregion

        #region XML files
        /// <summary>
        /// <doc>Reads an XML file into a DataSet, inferring the tables from the elements unless the
        /// file holds its schema. A missing or unreadable file gives an empty DataSet.</doc>
        /// </summary>
        public DataSet GetDataSetFromXML(string strXMLFilePath)
        {
            DataSet dsXML = new DataSet();
            try
            {
                dsXML.ReadXml(strXMLFilePath);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                dsXML = new DataSet();
            }
            return dsXML;
        }

        /// <summary>
        /// <doc>Writes the eight settings into the first row of Settings.xml, DocPath into "Config",
        /// and keeps every other column. Empty values are written as "", because WriteXml leaves
        /// DBNull out and the column would be gone on the next read.</doc>
        /// </summary>
        public bool UpdateSettings(string strXMLSettings, cSettings objSettings)
        {
            try
            {
                using (DataSet dsSettings = new DataSet())
                {
                    dsSettings.ReadXml(strXMLSettings);
                    DataTable dtSettings = dsSettings.Tables[0];
                    DataRow drSettings = dtSettings.Rows[0];

                    SetColumnValue(drSettings, "Config", objSettings.DocPath);
                    SetColumnValue(drSettings, "LogoPath", objSettings.LogoPath);
                    SetColumnValue(drSettings, "ExchangeRate", objSettings.ExchangeRate);
                    SetColumnValue(drSettings, "DesignMargin", objSettings.DesignMargin);
                    SetColumnValue(drSettings, "ProjectManagementFees", objSettings.ProjectManagementFees);
                    SetColumnValue(drSettings, "OverheadCost", objSettings.OverheadCost);
                    SetColumnValue(drSettings, "MarkUp", objSettings.MarkUp);
                    SetColumnValue(drSettings, "SpecialInstructions", objSettings.SpecialInstructions);

                    foreach (DataColumn dcSetting in dtSettings.Columns)
                    {
                        if (drSettings[dcSetting] == DBNull.Value)
                            drSettings[dcSetting] = string.Empty;
                    }

                    dsSettings.WriteXml(strXMLSettings);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// <doc>Saves a customer in AddressBook.xml. Mode "A" (Add contact) adds the customer, or
        /// updates the row when its CustNo is already there; mode "" updates the row with its
        /// CustNo, or adds it when there is none. The file is written with its schema, so a book
        /// without customers keeps its table and nine columns.</doc>
        /// </summary>
        public bool fbm_AddUpdateCustomer(string strXMLAddressBook, cAddressBook objCustomer, string strMode)
        {
            try
            {
                using (DataSet dsAddressBook = new DataSet("AddressBook"))
                {
                    if (File.Exists(strXMLAddressBook))
                        dsAddressBook.ReadXml(strXMLAddressBook);

                    if (dsAddressBook.Tables.Count == 0)
                    {
                        dsAddressBook.DataSetName = "AddressBook";
                        DataTable dtNew = dsAddressBook.Tables.Add("Customer");
                        foreach (string strColumn in arrCustomerColumns)
                            dtNew.Columns.Add(strColumn, typeof(string));
                    }

                    DataTable dtCustomer = dsAddressBook.Tables[0];
                    DataRow drCustomer = null;
                    foreach (DataRow drRow in dtCustomer.Rows)
                    {
                        if (drRow["CustNo"].ToString() == objCustomer.CustNo)
                        {
                            drCustomer = drRow;
                            break;
                        }
                    }
                    if (drCustomer == null)
                    {
                        drCustomer = dtCustomer.NewRow();
                        dtCustomer.Rows.Add(drCustomer);
                    }

                    SetColumnValue(drCustomer, "CustNo", objCustomer.CustNo);
                    SetColumnValue(drCustomer, "CustTitle", objCustomer.CustTitle);
                    SetColumnValue(drCustomer, "CustName", objCustomer.CustName);
                    SetColumnValue(drCustomer, "Salutation", objCustomer.Salutation);
                    SetColumnValue(drCustomer, "Company", objCustomer.Company);
                    SetColumnValue(drCustomer, "StreetAddress", objCustomer.StreetAddress);
                    SetColumnValue(drCustomer, "City", objCustomer.City);
                    SetColumnValue(drCustomer, "State", objCustomer.State);
                    SetColumnValue(drCustomer, "ZIP", objCustomer.ZIP);

                    dsAddressBook.WriteXml(strXMLAddressBook, XmlWriteMode.WriteSchema);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// <doc>Records strQuoteNo in the quotation index (Quotation.xml, one QuoteNo per row),
        /// creating the file when missing. A number already recorded is not added again.</doc>
        /// </summary>
        public bool UpdateQuotationInformation(string strXMLQuotation, string strQuoteNo)
        {
            try
            {
                using (DataSet dsQuotation = new DataSet("Quotations"))
                {
                    if (File.Exists(strXMLQuotation))
                        dsQuotation.ReadXml(strXMLQuotation);

                    if (dsQuotation.Tables.Count == 0)
                    {
                        dsQuotation.DataSetName = "Quotations";
                        dsQuotation.Tables.Add("Quotation").Columns.Add("QuoteNo", typeof(string));
                    }

                    DataTable dtQuotation = dsQuotation.Tables[0];
                    foreach (DataRow drQuotation in dtQuotation.Rows)
                    {
                        if (drQuotation["QuoteNo"].ToString() == strQuoteNo)
                            return true;
                    }

                    DataRow drNew = dtQuotation.NewRow();
                    drNew["QuoteNo"] = strQuoteNo;
                    dtQuotation.Rows.Add(drNew);
                    dsQuotation.WriteXml(strXMLQuotation);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, strLoggerPath);
                return false;
            }
        }

        /// <summary>
        /// <doc>Sets a column of the row, adding the column when the table lacks it. A null value
        /// is written as "".</doc>
        /// </summary>
        private void SetColumnValue(DataRow drRow, string strColumn, string strValue)
        {
            if (!drRow.Table.Columns.Contains(strColumn))
                drRow.Table.Columns.Add(strColumn, typeof(string));
            drRow[strColumn] = strValue ?? string.Empty;
        }
        #endregion
    }
}
