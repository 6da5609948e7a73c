/*
 * Builds a quotation in Word through Office interop from three part files. AddCoverPage,
 * AddQuotationPage and AddSpecificationPage each save a copy of a template at a target path, then
 * fill it. MakeWholeDocument copies the full template and inserts whichever part files exist, in
 * the order cover, quotation, specification, so the parts have to be written first. The table
 * pages append rows through wrdTableRow, which shares the intRowCounter field with the page
 * builders. The cover page is filled by rewriting its RTF text with regular-expression
 * placeholders, with the logo embedded as hex JPEG. Exceptions are logged through ErrorLogger and
 * are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Word;
using BLL_MELRONIXClient;
using System.Data;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text.RegularExpressions;
using MelronixComponents;

namespace IxriRel
{
    public partial class WordDocumentGeneration 
    {       
        /// <summary>
        /// Data access object created in the constructor; it supplies model info, subcategory
        /// names, optional-equipment headers and specification rows.
        /// </summary>
        BLL_MELRONIX BLL_MELRONIX ; 
        /// <summary>
        /// Source of the template folder, connection string and error log path used by every
        /// method; it is created by the field initializer, before the constructor body reads
        /// strLoggerPath from it.
        /// </summary>
        GlobalModule gcGlobalConfiguration = new GlobalModule();
        /// <summary>
        /// Passed by ref for optional COM arguments left at their defaults, in wrdTableRow and
        /// InsertLine.
        /// </summary>
        Object objMissing = System.Reflection.Missing.Value;
        /// <summary>
        /// Index of the last table row that wrdTableRow has written. AddQuotationPage and
        /// AddSpecificationPage set it to 1 before their first row and again in their finally
        /// blocks. Because it lives on the instance, two page builds on the same object must not
        /// run interleaved.
        /// </summary>
        int intRowCounter = 1;

        public WordDocumentGeneration()
        {
            // The logger path is read from the configuration instance that the field initializer
            // already created.
            BLL_MELRONIX= new BLL_MELRONIXClient.   BLL_MELRONIX( gcGlobalConfiguration.strLoggerPath);  
        }


        /// <summary>
        /// made a whole document with all 4 sections
        /// </summary>
        /// <param name="wrdApp"></param>
        /// <param name="dtSettings"></param>
        /// <param name="strCoverPage"></param>
        /// <param name="strQuotation"></param>
        /// <param name="strSpecification"></param>
        /// <param name="strFullQuotationDoc"></param>
        public void MakeWholeDocument(Microsoft.Office.Interop.Word.Application wrdApp, DataTable dtSettings, string strCoverPage, string strQuotation, string strSpecification, string strFullQuotationDoc)
        {
            object objStart;
            Microsoft.Office.Interop.Word.Document document = null;
            string strTemplate = string.Empty;
            object oMissing = System.Reflection.Missing.Value;
            string strRetAddName;

            try
            {
                // The folder and file name are joined by plain concatenation, so strTemplatePath
                // must already end with a path separator.
                strTemplate = gcGlobalConfiguration.strTemplatePath + "MELRONIX Full Quotation Template.dot";
                object oTemplate = strTemplate;

                // The template is opened as a document, not added as a new one, so the SaveAs that
                // follows writes a copy at strFullQuotationDoc and the template file itself is
                // never saved.
                document = wrdApp.Documents.Open(ref oTemplate, ref oMissing,
                   ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                   ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                   ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                   ref oMissing, ref oMissing);

                //Save this doucment                                    
                object ofilename = strFullQuotationDoc;

                // After SaveAs the open document is the new file. It is then closed and reopened
                // below, so every later edit and the final Save go to the copy.
                document.SaveAs(ref ofilename,
                ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                // The COM object is released after Close so that the reopen below works on a new
                // reference instead of the released one.
                if (document != null)
                {
                    object doNothing = System.Reflection.Missing.Value;

                    ((_Document)document).Close(ref doNothing, ref doNothing, ref doNothing);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(document)) System.Runtime.InteropServices.Marshal.ReleaseComObject(document);
                }
                
                object filename = strFullQuotationDoc;

                document = wrdApp.Documents.Open(ref filename, ref oMissing,
                 ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                 ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                 ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                 ref oMissing, ref oMissing);

                // The return-address name comes from the first settings row. An empty settings
                // table makes this index throw; the catch logs it before any part is inserted.
                strRetAddName = dtSettings.Rows[0]["RetAddName"].ToString();
                 

                // Activates the document before the parts are inserted into it.
                document.Activate();
                // Each part is inserted only if its file exists, so a part that was never written
                // is left out without an error.
                if (File.Exists(strCoverPage))
                {
                    // Content.End - 1 is the position just before the document's final paragraph
                    // mark. In an empty template End is 1, so the first part goes in at 0. Each
                    // insert moves End forward, which is why the position is worked out again
                    // before every part.
                    objStart = document.Content.End - 1;
                    CopyWholeDocument(strCoverPage, document, 500, "CoverPage", string.Empty, objStart);
                }

                if (File.Exists(strQuotation))
                {
                    objStart = document.Content.End - 1;
                    CopyWholeDocument(strQuotation, document, 500, "QuotationPage", string.Empty, objStart);
                }

                if (File.Exists(strSpecification))
                {
                     objStart = document.Content.End - 1;                   
                     CopyWholeDocument(strSpecification, document, 2000, "ProductSpecification", string.Empty, objStart);
                }

                // Tables[1] is the first table in the merged text: the quotation table if the
                // cover page holds none. If the document has no table at all, the indexer raises a
                // COM error, and the catch skips the header setup and the Save.
                Table tblSpec = document.Tables[1];
                if (tblSpec != null)
                {
                        tblSpec.Range.Font.Size = 10f;
                        tblSpec.Rows[1].Range.Font.Size = 11f;
                }


                //Sets the header
                document.Sections[1].PageSetup.DifferentFirstPageHeaderFooter = -1; 
                 
                // The line above gives the first section a different first-page header (Word uses
                // -1 for true). The name written into the primary headers by this loop therefore
                // does not appear on the first page.
                foreach (Section thisSection in document.Sections)
                {                    
                    thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Font.Name = "Arial";
                    thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Font.Size = 9;
                    thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Bold = 1;
                    // Writing Text replaces the whole primary header of each section with the
                    // return-address name from the settings.
                    thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = strRetAddName;
                    thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                }

                
                // Save writes to strFullQuotationDoc, the path the copy was saved under.
                document.Save();

               
            }
            catch (Exception ex)
            {
                // The failure is only logged. The finally block still closes the document, and
                // parts inserted but not yet saved are not written.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // Runs after success or after a logged failure, so Word does not keep the full
                // quotation open.
                if (document != null)
                {
                    object doNothing = System.Reflection.Missing.Value;

                    ((_Document)document).Close(ref doNothing, ref doNothing, ref doNothing);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(document)) System.Runtime.InteropServices.Marshal.ReleaseComObject(document);
                } 
            }           
        }

        #region Copy Whole Document
        /// <summary>
        /// Inserts the whole of a part file into the document at the given position, through a
        /// collapsed range there and InsertFile.
        /// </summary>
        /// <param name="strFile">the part file to insert</param>
        /// <param name="document">the open document that receives it</param>
        /// <param name="intX">not used by the insertion</param>
        /// <param name="strA">not used by the insertion</param>
        /// <param name="strB">not used by the insertion</param>
        /// <param name="objStart">character position where the file goes</param>
        private void CopyWholeDocument(string strFile, Microsoft.Office.Interop.Word.Document document, int intX, string strA, string strB, object objStart)
        {
            try
            {
                object oMissing = System.Reflection.Missing.Value;
                // Start and end are both objStart, so the range is collapsed and InsertFile adds
                // the file there without replacing any text.
                Microsoft.Office.Interop.Word.Range rngInsert = document.Range(ref objStart, ref objStart);

                // All optional arguments are left missing, so the whole file is inserted, not a
                // named range of it.
                rngInsert.InsertFile(strFile, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            }
            catch (Exception ex)
            {
                // The part is left out and the error logged; the caller goes on with the next part.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion

         
        /// <summary>
        /// Adds a quotation page to the document based on the item
        /// </summary>
        /// <param name="wrdApp"></param>
        /// <param name="dtItem"></param>
        /// <param name="dtOptEquipMapping"></param>
        /// <param name="dtOptEquip"></param>
        /// <param name="dtSettings"></param>
        /// <param name="strQuotation"></param>
        public void AddQuotationPage(Microsoft.Office.Interop.Word.Application wrdApp, DataTable dtItem, DataTable dtOptEquipMapping, DataTable dtOptEquip, DataTable dtSettings, string strQuotation)
        {
                StringBuilder strOptEquipName = new StringBuilder();
                // dblTotal holds one parsed price at a time, dblItemTotal sums one item's
                // discounted prices before quantity, and dblGrandTotal sums the item subtotals.
                double dblTotal = 0, dblItemTotal = 0, dblGrandTotal = 0, dblDiscount = 0;
                int intQty = 0;
                string strPageTemplate = string.Empty;
                string strSignature = string.Empty;
                string strRetAddTitle = string.Empty;
                int intModelID = 0, intCounter = 0;
                string strModelName = string.Empty, strSubCat = string.Empty, strOptEquipId=string.Empty, strOptEquipType="", strOptEquipTypeDesc="";
                bool blnAddHeader = false, blnHeaderColEnabled=false;
                // The caption is decided once, from the first item, and is used both in the total
                // row and in the header cell.
                string strPriceDescription = "LIST Price";
                string strPriceString = string.Empty;        
                string strReturnName=string.Empty;
                // Once any base or option price is "con. fac." text, this stays true. Every later
                // subtotal and the grand total then show "Con. Fac." and no amount.
                bool blnConFactor = false;
                string strConFact_Price = string.Empty;
                DataTable dtModel = null;
                string strBasePrice = string.Empty;
                
                Microsoft.Office.Interop.Word.Document Quotation = null;
 
                   

                    // Same concatenation rule as the other templates: strTemplatePath must end
                    // with a separator.
                    strPageTemplate = gcGlobalConfiguration.strTemplatePath + "MELRONIX Quotation Page.dot";
                    Document wordDocument = null;

            try
            {
                     //open the temp
                    object oTemplate = strPageTemplate;
                    object oMissing = System.Reflection.Missing.Value;

                    // The page template is opened so that it can be copied to strQuotation. The
                    // template file itself is not edited.
                    wordDocument = wrdApp.Documents.Open(ref oTemplate, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing);

                  

                    //open quotation for editing
                     object strName = strQuotation;

                   // Saves the copy. From here on, the file at strQuotation is the one that gets
                   // filled.
                   wordDocument.SaveAs(ref strName,
                                         ref oMissing, ref oMissing, ref oMissing,
                                         ref oMissing, ref oMissing, ref oMissing,
                                         ref oMissing, ref oMissing, ref oMissing,
                                         ref oMissing, ref oMissing, ref oMissing,
                                         ref oMissing, ref oMissing, ref oMissing);

                

                    // Closed and set to null so that the finally block does not close it a second
                    // time; that block closes it only if this step was never reached.
                    if (wordDocument != null)
                    {
                        object doNothing = System.Reflection.Missing.Value;

                        ((_Document)wordDocument).Close(ref doNothing, ref doNothing, ref doNothing);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(wordDocument)) System.Runtime.InteropServices.Marshal.ReleaseComObject(wordDocument);
                        wordDocument = null;
                    }

                    // A database null comes back from the indexer as DBNull, whose ToString is
                    // empty, so a missing value leaves an empty string.
                    if (dtSettings.Rows[0]["Signature"] != null)
                        strSignature = dtSettings.Rows[0]["Signature"].ToString();

                    if (dtSettings.Rows[0]["RetAddTitle"] != null)
                        strRetAddTitle = dtSettings.Rows[0]["RetAddTitle"].ToString();


                    object ofile = strQuotation;

                
                // Reopens the copy for editing. Rows are added to it and it is saved at the end of
                // the try block.
                Quotation = wrdApp.Documents.Open(ref ofile, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing);                    
                
                //Start adding items to qoutation page's table 
     
                intRowCounter = 1;
                // The template's first table must start with exactly one header row, which
                // intRowCounter = 1 stands for. It must also have at least four columns, as
                // wrdTableRow writes cells 1 to 4.
                Table tblWordTable = Quotation.Tables[1];                          
                tblWordTable.Range.Font.Size = 10f;
                tblWordTable.Range.Font.Name = "Arial";
                // A blank spacer row under the header; all-empty wrdTableRow calls are used this
                // way throughout.
                wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);

                // For each item, the rows are written in this order: the model line, standard
                // features, optional equipment, operation data, specifications and a subtotal.
                foreach (DataRow drItem in dtItem.Rows)
                {
                     //assign tabel values
                    if (!int.TryParse(drItem["ModelID"].ToString(), out intModelID)) 
                        intModelID = 0;

                    //based upon the modelid get the model name      
                    dtModel = BLL_MELRONIX.GetModelInfo(gcGlobalConfiguration.strConnectionString, intModelID);

                    // Takes the first row of the model lookup. If a model ID returns no row, this
                    // throws and the catch ends the whole page unsaved.
                    strModelName = dtModel.Rows[0]["ProductName"].ToString();

                    // The model's base price is kept as text, because it may be the word form
                    // checked below instead of a number.
                    strBasePrice = dtModel.Rows[0]["BasePrice"].ToString();

                    // Unlike the TryParse calls, int.Parse throws on a non-numeric SubCatId, which
                    // ends the page through the outer catch.
                    strSubCat = BLL_MELRONIX.GetSubCategory(gcGlobalConfiguration.strConnectionString, int.Parse(drItem["SubCatId"].ToString()));

                    // Numbers the items 1, 2, 3 in the first column.
                    intCounter++;
                    // A value that cannot be parsed counts as 0, which GetDiscount treats as no
                    // discount.
                    if (!double.TryParse(drItem["Discount"].ToString(), out dblDiscount))
                        dblDiscount = 0;

                    // Only the first item sets the caption. For example, if the first item has
                    // discount 0.8, the caption is "NET Price" even if later items have none.
                    if (!blnHeaderColEnabled)
                    {
                        if (dblDiscount > 0 && dblDiscount < 1)
                            strPriceDescription = "NET Price";
                        else
                            strPriceDescription = "LIST Price";

                        blnHeaderColEnabled = true;
                    }

                    // An unparsable quantity becomes 0, which makes this item's subtotal 0.
                    if (!Int32.TryParse(drItem["Qty"].ToString(), out intQty))
                        intQty =0;

                    // The amount comes from the item row's BasePrice column, while strBasePrice
                    // above comes from the model lookup.
                    if (!Double.TryParse(drItem["BasePrice"].ToString(), out dblTotal))
                        dblTotal =0;

                    // The check is case-insensitive and needs both "CON" and "FAC" somewhere in
                    // the model's base price text. For example, "Con. Fac." matches and is printed
                    // as it stands in the price column.
                    if (strBasePrice.ToUpper().Contains("CON") && strBasePrice.ToUpper().Contains("FAC"))
                    {
                        wrdTableRow(tblWordTable, 1, intCounter.ToString(), intQty.ToString(), "MELRONIX Model " + strModelName + "  " + strSubCat, strBasePrice); 
                        blnConFactor = true;
                    }
                    else
                    {
                        // Otherwise the price is discounted. For example, discount 0.75 on 2000
                        // gives 1500, shown as "$ 1,500.00"; the invariant "#,0.00" format always
                        // uses a comma for thousands and a point for decimals.
                        wrdTableRow(tblWordTable, 1, intCounter.ToString(), intQty.ToString(), "MELRONIX Model " + strModelName + "  " + strSubCat, "$ " + (GetDiscount(dblDiscount, dblTotal).ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture)));
                    }

                    // Added in both branches. When the item's price text does not parse, dblTotal
                    // is 0, so nothing is added.
                    dblItemTotal = dblItemTotal + GetDiscount(dblDiscount, dblTotal);

                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                    // A bold heading. The row after it lists the standard features (flag 'Y') that
                    // SpecificationRows writes as name-only bullets.
                    wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Standard Features Include:", string.Empty);

                    //Add Standard Features
                    SpecificationRows(intModelID, tblWordTable, "StandardFeatureFlag='Y'");
                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                     

                    //add optional features
                    if (dtItem.Columns.Contains("Item_Id"))
                    {
                        // Optional equipment is looked up only when the item table has an Item_Id
                        // column.
                        string strItem = drItem["Item_Id"].ToString();
                        // The item's mapping row gives the optional-equipment ID from its first
                        // column. If no mapping row matches, indexing [0] throws and the catch
                        // ends the page.
                        DataRow[] drMappedValue = dtOptEquipMapping.Select("Item_Id='" + strItem + "'");
                        strOptEquipId = drMappedValue[0][0].ToString();

                        // Each row returned for the model gives one equipment type: a caption to
                        // print and a Type value used to filter the options.
                        DataTable dtOptEquipHeader = BLL_MELRONIX.DistinctOEID(gcGlobalConfiguration.strConnectionString, intModelID);
                        if (dtOptEquipHeader.Rows.Count > 0)
                        {
                            foreach (DataRow drOptEquipHeader in dtOptEquipHeader.Rows)
                            {
                                strOptEquipType = drOptEquipHeader["OptionalEquipmentType"].ToString();
                                strOptEquipTypeDesc = drOptEquipHeader["Type"].ToString();
                               
                                // Keeps the options that belong to this item's mapped equipment ID
                                // and to the current type.
                                foreach (DataRow odr in dtOptEquip.Select("OptionalEquipment_Id='" + strOptEquipId + "' And EquipType ='"+strOptEquipTypeDesc+"'"))
                                {
                                    // The type's caption is written only before its first matching
                                    // option, so a type with no options gets no heading. The flag
                                    // is reset after each type.
                                    if (!blnAddHeader)
                                    {
                                        wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, strOptEquipType + ":", string.Empty);
                                        blnAddHeader = true;
                                    }
                                    
                                    dblTotal = 0;
                                    strPriceString = string.Empty;
                                    
                                    if (!Double.TryParse(odr["Price"].ToString(), out dblTotal))
                                        dblTotal = 0;

                                    // Every option price, discounted, is added to the item total.
                                    // Con. fac. text does not parse and adds 0.
                                    dblItemTotal += GetDiscount(dblDiscount, dblTotal);

                                    // Three cases: text containing both "CON" and "FAC" is shown
                                    // as it stands; a zero or unparsable price shows "$ 0.00"; any
                                    // other price shows its discounted amount.
                                    if (odr["Price"].ToString().ToUpper().Contains("CON") && odr["Price"].ToString().ToUpper().Contains("FAC"))
                                    {
                                        strPriceString = odr["Price"].ToString();
                                        blnConFactor = true;
                                    }
                                    else if (dblTotal == 0)
                                        strPriceString = "$ 0.00";
                                    else
                                        strPriceString = "$ " + GetDiscount(dblDiscount, dblTotal).ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture);
                                     

                                    // Option rows are not bold and get the same bullet-and-spaces
                                    // prefix as the specification rows.
                                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, "•          " + odr["OptEquipName"].ToString(), strPriceString);  
                                }
                                blnAddHeader = false;
                            }
                        }

                    }

                    // The operation-data block below always has a heading, even if none of its
                    // four values is present.
                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                    wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Operation and Performance Data:", string.Empty);
                    // These four values are read by column position 7 to 10, so the item table's
                    // column order matters. A database null reads as DBNull, whose text is empty,
                    // so that line is skipped.
                    if (drItem[7] != null && drItem[7].ToString()!=string.Empty)
                        wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, "•          Air Flow : " + drItem[7].ToString(), string.Empty);

                    if (drItem[8] != null && drItem[8].ToString()!=string.Empty)
                        wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, "•          Inlet Air Pressure : " + drItem[8].ToString(), string.Empty);

                    if (drItem[9] != null && drItem[9].ToString()!=string.Empty)
                        wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, "•          Inlet Air Temperature : " + drItem[9].ToString(), string.Empty);

                    if (drItem[10] != null && drItem[10].ToString()!=string.Empty)
                        wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, "•          Ambient Air Temperature : " + drItem[10].ToString(), string.Empty);

                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                    // Specifications here are the rows not flagged 'Y'; SpecificationRows writes
                    // them with their value and unit.
                    wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Specifications:", string.Empty);

                    //specifications
                    SpecificationRows(intModelID, tblWordTable, "StandardFeatureFlag<>'Y'");
                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);

                    // The quantity multiplies the base and option prices together. For example,
                    // base 1000 and one option at 200 with discount 0.5 give 500 + 100 = 600; at
                    // quantity 3 this is 1800.
                    dblItemTotal = dblItemTotal * intQty;

                    // Once blnConFactor is set, this and every later subtotal shows "Con. Fac." in
                    // place of an amount.
                    if (blnConFactor)
                        wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Subtotal for " + strModelName + "  " + strSubCat + " (quantity of " + intQty.ToString() + ")", "Con. Fac.");
                    else
                        wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Subtotal for " + strModelName + "  " + strSubCat + " (quantity of " + intQty.ToString() + ")", "$ " + dblItemTotal.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture));
                    
                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                    
                    // The item's subtotal goes into the grand total. The per-item values are then
                    // cleared so that the next item starts from zero.
                    dblGrandTotal = dblGrandTotal + dblItemTotal;
                    dblItemTotal = 0;
                    intQty = 0;
                    dblDiscount = 0;
                }


                // The total row uses the caption chosen from the first item.
                if (blnConFactor)
                    wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Total " + strPriceDescription, "Con. Fac.");
                else
                    wrdTableRow(tblWordTable, 1, string.Empty, string.Empty, "Total " + strPriceDescription, "$ " + dblGrandTotal.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture));

                // The caption is written into the header row's fourth cell after all the rows
                // exist. Rows[1] is the template's header row.
                tblWordTable.Rows[1].Cells[4].Range.Text = strPriceDescription;
                tblWordTable.Rows[1].Range.Font.Name = "Arial";
                tblWordTable.Rows[1].Range.Font.Size = 11f;

                // Writes the filled page to strQuotation. MakeWholeDocument later inserts this
                // file.
                Quotation.Save();
            }
            catch (Exception ex)
            {
                // Logged only. Rows added before the failure are not saved, because Save is the
                // last step of the try block.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                object doNothing = System.Reflection.Missing.Value;

                // The template stays open only when saving its copy failed.
                if (wordDocument != null)
                    ((_Document)wordDocument).Close(ref doNothing, ref doNothing, ref doNothing);
                // The filled copy is closed and released whether or not it was saved.
                if (Quotation != null)
                {
                    ((_Document)Quotation).Close(ref doNothing, ref doNothing, ref doNothing);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(Quotation)) System.Runtime.InteropServices.Marshal.ReleaseComObject(Quotation);
                }
                // Reset here too, so a failed build does not leave the counter at a row of the old
                // table for the next page.
                intRowCounter = 1;
            }
        }

        #region Specification Page
        /// <summary>
        /// Adds the specification page: per item the model line, then the model's specifications
        /// that are not standard features, in the first table of "MELRONIX Specification Page.dot".
        /// </summary>
        /// <param name="wrdApp"></param>
        /// <param name="dtItem"></param>
        /// <param name="dtOptEquipMapping"></param>
        /// <param name="dtOptEquip"></param>
        /// <param name="strSpecification"></param>
        public void AddSpecificationPage(Microsoft.Office.Interop.Word.Application wrdApp, DataTable dtItem, DataTable dtOptEquipMapping, DataTable dtOptEquip, string strSpecification)
        {
            int intQty = 0;
            int intModelID = 0, intCounter = 0;
            string strPageTemplate = string.Empty;
            string strModelName = string.Empty, strSubCat = string.Empty;
            DataTable dtModel = null;

            Microsoft.Office.Interop.Word.Document Specification = null;

            // The folder path must end with a separator, as for the other templates.
            strPageTemplate = gcGlobalConfiguration.strTemplatePath + "MELRONIX Specification Page.dot";
            Document wordDocument = null;

            try
            {
                //open the template
                object oTemplate = strPageTemplate;
                object oMissing = System.Reflection.Missing.Value;

                // As for the quotation page, the template is saved under the specification path and
                // closed, and that copy is reopened for editing.
                wordDocument = wrdApp.Documents.Open(ref oTemplate, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing);

                object strName = strSpecification;
                wordDocument.SaveAs(ref strName,
                            ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing);

                // Set to null after closing so that the finally block skips it.
                if (wordDocument != null)
                {
                    object doNothing = System.Reflection.Missing.Value;

                    ((_Document)wordDocument).Close(ref doNothing, ref doNothing, ref doNothing);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(wordDocument)) System.Runtime.InteropServices.Marshal.ReleaseComObject(wordDocument);
                    wordDocument = null;
                }

                object ofile = strSpecification;
                // The copy at strSpecification is the document that gets the rows and is saved.
                Specification = wrdApp.Documents.Open(ref ofile, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing);

                //Start adding items to specification page's table
                intRowCounter = 1;
                // As on the quotation page, the first table must start with a single header row
                // and have at least four columns.
                Table tblWordTable = Specification.Tables[1];
                tblWordTable.Range.Font.Size = 10f;
                tblWordTable.Range.Font.Name = "Arial";
                wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);

                // Each item gives one bold model line, its non-standard specifications and a
                // spacer row.
                foreach (DataRow drItem in dtItem.Rows)
                {
                    if (!int.TryParse(drItem["ModelID"].ToString(), out intModelID))
                        intModelID = 0;

                    //based upon the modelid get the model name
                    dtModel = BLL_MELRONIX.GetModelInfo(gcGlobalConfiguration.strConnectionString, intModelID);
                    // Throws if the model lookup returns no row; the catch then ends the page
                    // unsaved.
                    strModelName = dtModel.Rows[0]["ProductName"].ToString();
                    // int.Parse throws on a non-numeric SubCatId, ending the page through the
                    // catch.
                    strSubCat = BLL_MELRONIX.GetSubCategory(gcGlobalConfiguration.strConnectionString, int.Parse(drItem["SubCatId"].ToString()));

                    // Numbers the items in the first column in the same order as the quotation
                    // page.
                    intCounter++;
                    if (!Int32.TryParse(drItem["Qty"].ToString(), out intQty))
                        intQty = 0;

                    // The item's model line as on the quotation page, without a price.
                    wrdTableRow(tblWordTable, 1, intCounter.ToString(), intQty.ToString(), "MELRONIX Model " + strModelName + "  " + strSubCat, string.Empty);

                    //specifications
                    SpecificationRows(intModelID, tblWordTable, "StandardFeatureFlag<>'Y'");
                    // A blank row separates one item's block from the next.
                    wrdTableRow(tblWordTable, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Saves the filled copy that MakeWholeDocument inserts as the last part.
                Specification.Save();
            }
            catch (Exception ex)
            {
                // Logged only; rows added before the failure are not saved.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                object doNothing = System.Reflection.Missing.Value;

                // The template stays open only when saving its copy failed.
                if (wordDocument != null)
                    ((_Document)wordDocument).Close(ref doNothing, ref doNothing, ref doNothing);
                if (Specification != null)
                {
                    ((_Document)Specification).Close(ref doNothing, ref doNothing, ref doNothing);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(Specification)) System.Runtime.InteropServices.Marshal.ReleaseComObject(Specification);
                }
                // Reset even after a failure, as in AddQuotationPage.
                intRowCounter = 1;
            }
        }
        #endregion

        /// <summary>
        /// Adds the cover page for the document, with given static values
        /// </summary>
        /// <param name="wrdApp"></param>
        /// <param name="dtMasterData"></param>
        /// <param name="dtItem"></param>
        /// <param name="dtSettings"></param>
        /// <param name="dsCustomer"></param>
        /// <param name="strCoverPage"></param>
        /// <param name="strNetSet"></param>

        public void AddCoverPage(Microsoft.Office.Interop.Word.Application wrdApp, DataTable dtMasterData, DataTable dtItem, DataTable dtSettings, DataSet dsCustomer, string strCoverPage, string strNetSet)
        {
            // Stays empty when there is no master data or no CustomerNo column; the customer
            // lookup then filters on an empty number.
            string strCustNo = string.Empty;

            string strQuoteNo = string.Empty,
                    strCustomerName = string.Empty,
                    strCompanyName = string.Empty,
                    strCustSalu = string.Empty,
                    strReturnName = string.Empty,
                    strCustomerAddress = string.Empty,
                    strSalutation = string.Empty,
                    strFlow = string.Empty,
                    strInletPressure =string.Empty,
                    strInletTemp = string.Empty,
                    strAmbientTemp = string.Empty,
                    strDewPoint = string.Empty,
                    strLogoPath = string.Empty,
                    strSignature = string.Empty,
                    strTerms = string.Empty, 
                    strRetAddName = string.Empty, 
                    strRetAddTitle = string.Empty, 
                    strRetAddCorpAddress= string.Empty, 
                    strStreetAddress= string.Empty, 
                    strCity= string.Empty, 
                    strState= string.Empty, 
                    strZIP= string.Empty;   

            // Collects the customer's postal address for the ReturnAddress placeholder.
            StringBuilder strRetAddress = new StringBuilder(); 

            Microsoft.Office.Interop.Word.Document coverpage = null;
  
            try
            {
                Dictionary<string, string> dicSearchWords = new Dictionary<string, string>();
                string strTemplate = string.Empty;
                // The cover template is RTF because SearchAndReplace edits the saved file as raw
                // RTF text.
                strTemplate = gcGlobalConfiguration.strTemplatePath + "MELRONIX Cover Page.rtf";
                
                // Only the first master-data row is read.
                if (dtMasterData != null)
                {
                    if (dtMasterData.Columns.Contains("QuoteNo"))
                        strQuoteNo = dtMasterData.Rows[0]["QuoteNo"].ToString();

                    if (dtMasterData.Columns.Contains("CustomerNo"))
                        strCustNo = dtMasterData.Rows[0]["CustomerNo"].ToString();

                }

                // A filter on the first table of the customer data set; only the first match is
                // used.
                DataRow[] drCustomer = dsCustomer.Tables[0].Select("CustNo='" + strCustNo + "'");

                if (drCustomer.Count() > 0)
                {
                    strCompanyName = drCustomer[0]["Company"].ToString();
                    strCustomerName = drCustomer[0]["CustName"].ToString();
                    // A comma is added only to a non-blank salutation, so a blank one leaves the
                    // placeholder empty.
                    if (drCustomer[0]["Salutation"].ToString().Trim() != string.Empty)
                        strSalutation = drCustomer[0]["Salutation"].ToString() + ",";

                    strStreetAddress =drCustomer[0]["StreetAddress"].ToString();
                    strCity = drCustomer[0]["City"].ToString();
                    strState = drCustomer[0]["State"].ToString();
                    strZIP = drCustomer[0]["ZIP"].ToString();

                }


                
                // Each part is added only if present: the street followed by a comma and a line
                // break, then city and ", ", the state, and a space before the ZIP. A missing
                // state therefore gives the city, a comma and the ZIP.
                if (strStreetAddress != string.Empty)
                    strRetAddress.Append(strStreetAddress + ",\r\n");
                if (strCity !=string.Empty)
                  strRetAddress.Append(strCity + ", ");
                if (strState !=string.Empty)
                  strRetAddress.Append(strState);
                if (strZIP !=string.Empty)
                  strRetAddress.Append(" " + strZIP);
                    
                // The cover uses only the first item's row. An empty item table throws here, and
                // the catch ends the cover page.
                strFlow = dtItem.Rows[0]["Flow"].ToString();
                strInletPressure = dtItem.Rows[0]["InletPressure"].ToString();
                strInletTemp = dtItem.Rows[0]["InletTemp"].ToString();
                strAmbientTemp = dtItem.Rows[0]["AmbientAirTemp"].ToString();
                strDewPoint = dtItem.Rows[0]["OutLetDewPoint38"].ToString();

                // These settings come from the first settings row; an empty table throws and is
                // logged.
                strLogoPath = dtSettings.Rows[0]["LogoPath"].ToString();
                strSignature = dtSettings.Rows[0]["Signature"].ToString();               
                strTerms = dtSettings.Rows[0]["Terms"].ToString();
                strRetAddName = dtSettings.Rows[0]["RetAddName"].ToString();
                strRetAddTitle = dtSettings.Rows[0]["RetAddTitle"].ToString();
                strRetAddCorpAddress = dtSettings.Rows[0]["RetAddCorporateAddress"].ToString();
                
                // Values are inserted into raw RTF, where "\line" is the line-break control word.
                // The entered text is escaped first by RtfEscape.
                // The leading break puts the company name on the line below the logo that
                // SearchAndReplace inserts just before this placeholder.
                dicSearchWords.Add("CompanyName", @" \line " + RtfEscape(strRetAddName));
                // Escaping happens before the line breaks are converted. If the order were
                // reversed, RtfEscape would double the backslash of the inserted \line and the
                // break would show up as text.
                dicSearchWords.Add("CompanyAddress", RtfEscape(strRetAddCorpAddress).Replace("\r\n", " \\line "));
                // The month name follows the current culture, so it goes through RtfEscape for any
                // non-ASCII letters.
                dicSearchWords.Add("TodayDate", RtfEscape(DateTime.Today.ToString("MMMM dd, yyyy")));
                // ReturnName takes the customer's company, while CompanyName takes the sender name
                // from the settings.
                dicSearchWords.Add("ReturnName", RtfEscape(strCompanyName));
                dicSearchWords.Add("ReturnAddress", RtfEscape(strRetAddress.ToString()).Replace("\r\n", " \\line "));

                dicSearchWords.Add("CustomerName", RtfEscape(strCustomerName));
                // The key is also the label, so the replacement writes the label back followed by
                // the escaped quotation number.
                dicSearchWords.Add("Quotation #:", "Quotation #: " + RtfEscape(strQuoteNo));

                dicSearchWords.Add("MELRONIXSalutation", RtfEscape(strSalutation));
                dicSearchWords.Add("MELRONIXTerms", RtfEscape(strTerms).Replace("\r\n", " \\line "));
                dicSearchWords.Add("MELRONIXSignature", RtfEscape(strSignature).Replace("\r\n", " \\line "));

                // This value is not escaped: it goes into the RTF as given, and any "$" in it is
                // read by Regex.Replace.
                dicSearchWords.Add("NETLIST", strNetSet);
                
                object oMissing = System.Reflection.Missing.Value;
                object fileName = strTemplate;
             
                // The return value is not kept; the opened document is taken from ActiveDocument
                // below.
                wrdApp.Documents.Open(ref fileName, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                ref oMissing);
 
                // Hides Word and minimizes its window while the cover page is handled.
                wrdApp.Application.Visible = false;
                wrdApp.WindowState = WdWindowState.wdWindowStateMinimize;

                // Relies on the document opened just above being the active one.
                coverpage = wrdApp.ActiveDocument;

                //Save doucment as this file
                object ofilename = strCoverPage;


                // Writes the cover copy at strCoverPage, the file that SearchAndReplace then
                // rewrites.
                coverpage.SaveAs(ref ofilename,
                        ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                object doNotSave;

                // Closed before the rewrite, so Word no longer has the file open when
                // SearchAndReplace overwrites it.
                if (coverpage != null)
                {
                    
                    doNotSave = System.Reflection.Missing.Value;
                    ((_Document)coverpage).Close(ref doNotSave, ref doNotSave, ref doNotSave);
                }
                // Fills the placeholders and inserts the logo into the saved file.
                SearchAndReplace(strCoverPage, dicSearchWords, strLogoPath);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // Only releases the COM reference; the document was already closed in the try
                // block.
                if (coverpage != null)
                    if (System.Runtime.InteropServices.Marshal.IsComObject(coverpage)) System.Runtime.InteropServices.Marshal.ReleaseComObject(coverpage);
            }

        }

        /// <summary>
        /// Code to search for keywords and replace with the values
        /// </summary>
        /// <param name="strDocumentPath"></param>
        /// <param name="dicKeywords"></param>
        /// <param name="strLogoPath"></param>

        private void SearchAndReplace(string strDocumentPath, Dictionary<string, string> dicKeywords, string strLogoPath)
        {
            FileStream objFs = null;
            StreamWriter objSw = null;
            string strRTFData = string.Empty;
            string strRTFContents = string.Empty;

            string imageHex = string.Empty;

            try
            {
                // Both strings start with the same text. strRTFContents takes the edits, and the
                // logo search runs on the unedited strRTFData.
                strRTFContents = strRTFData = GetDocContent(strDocumentPath);
                // Nothing read means the file could not be read; it is left as Word saved it.
                if (strRTFData == string.Empty)
                    return;
                Regex rExpression = null;
                // The placeholder run has to match this text exactly, formatting codes included,
                // in the line-joined form that GetDocContent returns.
                int intLogo = strRTFData.IndexOf(@"{\rtlch\fcs1 \af1\afs18\ltrch\fcs0 \b\f1\fs18\insrsid9372850\charrsid4073079 CompanyName}");

                // IndexOf gives -1 when the run is missing, and this check also excludes a match
                // at position 0; in both cases no logo is inserted.
                if (intLogo > 0)
                {
                    // GetImage returns an empty string on failure, so inserting it changes
                    // nothing.
                    imageHex = GetImage(strLogoPath, 9500, 900);
                    // The image goes one character before the run's opening brace. For example,
                    // with the brace at 5000 the hex is inserted at 4999.
                    strRTFContents = strRTFData.Insert(intLogo - 1, imageHex);
                }
                        

                foreach (var oDicItems in dicKeywords)
                {
                    // Each key is a regular expression matched across the whole RTF text in turn,
                    // so text placed by one key can be matched by a later key. Values pass through
                    // Regex.Replace; RtfEscape doubles each "$" of the entered text for it.
                    rExpression = new Regex(oDicItems.Key);
                    // Replaces every match of the key, not just the first.
                    strRTFContents = rExpression.Replace(strRTFContents, oDicItems.Value);
                    rExpression = null;
                }


                // Both modes give an empty file: CreateNew makes a new one, and Create truncates
                // an existing one.
                if (!File.Exists(strDocumentPath))
                {
                    objFs = new FileStream(strDocumentPath, FileMode.CreateNew);
                }
                else
                {
                    objFs = new FileStream(strDocumentPath, FileMode.Create);
                }

                // StreamWriter writes UTF-8 by default. RtfEscape keeps the entered values within
                // ASCII.
                objSw = new StreamWriter(objFs);
                // The RTF is written as the single line it was read as, followed by a newline.
                objSw.WriteLine(strRTFContents);

            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                // Closing the writer flushes the buffered text before the stream itself is closed.
                if (objSw != null)
                {
                    objSw.Close();
                    objSw.Dispose();
                }
                if (objFs != null)
                {
                    objFs.Close();
                    objFs.Dispose();
                }
            }
        }

        /// <summary>
        /// Makes entered text safe in raw RTF and as a Regex.Replace value: "\", "{" and "}" get
        /// a backslash, characters beyond ASCII become \uN?, and "$" is doubled.
        /// </summary>
        private string RtfEscape(string strText)
        {
            StringBuilder sbEscaped = new StringBuilder();
            foreach (char ch in strText)
            {
                if (ch == '\\' || ch == '{' || ch == '}')
                    sbEscaped.Append('\\').Append(ch);
                else if (ch == '$')
                    sbEscaped.Append("$$");
                else if (ch > 127)
                    sbEscaped.Append("\\u" + ((short)ch).ToString() + "?");
                else
                    sbEscaped.Append(ch);
            }
            // A null strText throws in the loop before this point.
            return sbEscaped.ToString();
        }

        private void InsertLine(Microsoft.Office.Interop.Word.Document worDocument)
        {
            // The standard horizontal line is added at the start of the document's last paragraph
            // range.
            InlineShape oInlineShape = worDocument.Paragraphs.Last.Range.InlineShapes.AddHorizontalLineStandard(ref objMissing);
            oInlineShape.Height = 1;
            oInlineShape.Fill.Solid();
            oInlineShape.HorizontalLineFormat.NoShade = true;
            // ColorTranslator.ToOle turns the color into the integer form that Word's RGB property
            // takes.
            oInlineShape.Fill.ForeColor.RGB = ColorTranslator.ToOle(System.Drawing.Color.Black);
            oInlineShape.HorizontalLineFormat.PercentWidth = 100;
            oInlineShape.HorizontalLineFormat.Alignment = WdHorizontalLineAlignment.wdHorizontalLineAlignCenter;
        }


        private void copyPageSetup(Microsoft.Office.Interop.Word.PageSetup source, Microsoft.Office.Interop.Word.PageSetup target)
        {


            // Only LayoutMode is copied from source to target.
            target.LayoutMode = source.LayoutMode;
        }

        /// <summary>
        /// add paragraphs to maintain consistency accross the document template
        /// </summary>
        /// <param name="worDocument"></param>
        /// <param name="strOptEquipSpec"></param>
        /// <param name="intBold"></param>
        /// <param name="paParaAllignement"></param>
        private void AddParagraph(Microsoft.Office.Interop.Word.Document worDocument, string strOptEquipSpec, int intBold, WdParagraphAlignment paParaAllignement = WdParagraphAlignment.wdAlignParagraphLeft)
        {
            Microsoft.Office.Interop.Word.Paragraph mpara;
            Microsoft.Office.Interop.Word.Range mrange;
            object oMissing = System.Reflection.Missing.Value;
            // Adding with a missing range appends the new paragraph at the end of the document.
            mpara = worDocument.Paragraphs.Add(ref oMissing);
            mrange = mpara.Range;
              
            mpara.Alignment = paParaAllignement;
            mpara.SpaceAfter = 0f;
            // InsertBefore grows the range to include the new text, so the font settings below
            // cover it.
            mrange.InsertBefore(strOptEquipSpec);
            mrange.Font.Size = 11F;
            mrange.Font.Name = "Arial";
            // intBold is 0 for normal or 1 for bold.
            mrange.Font.Bold = intBold;
        }

        /// <summary>
        /// add rows to the table
        /// </summary>
        /// <param name="tblWordTable"></param>
        /// <param name="strFirst"></param>
        /// <param name="strSecond"></param>
        /// <param name="strThird"></param>
        private void wrdTableRow(Table tblWordTable, int intBold, string strFirst, string strSecond, string strThird, string strFourth)
        {
            // Increment first, then append. The counter has to equal the table's last row index
            // before the call. For example, after a reset to 1 on a one-row table, the first call
            // adds row 2 and writes into Rows[2].
            intRowCounter++;
            tblWordTable.Rows.Add(ref objMissing);

            // The table needs at least four columns; callers put the item number, quantity,
            // description and price in cells 1 to 4.
            tblWordTable.Rows[intRowCounter].Cells[1].Range.Text = strFirst;
            tblWordTable.Rows[intRowCounter].Cells[1].Range.Bold = 0;
            tblWordTable.Rows[intRowCounter].Cells[1].Range.Font.Name = "Arial";
            tblWordTable.Rows[intRowCounter].Cells[1].Range.Font.Size = 10f;

            tblWordTable.Rows[intRowCounter].Cells[2].Range.Text = strSecond;
            tblWordTable.Rows[intRowCounter].Cells[2].Range.Bold = 0;
            tblWordTable.Rows[intRowCounter].Cells[2].Range.Font.Name = "Arial";
            tblWordTable.Rows[intRowCounter].Cells[3].Range.Font.Size = 10f;

            tblWordTable.Rows[intRowCounter].Cells[3].Range.Text = strThird;
            // Only the description cell can be bold, as chosen by intBold.
            tblWordTable.Rows[intRowCounter].Cells[3].Range.Bold = intBold;
            tblWordTable.Rows[intRowCounter].Cells[3].Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            tblWordTable.Rows[intRowCounter].Cells[3].Range.Font.Name = "Arial";
            tblWordTable.Rows[intRowCounter].Cells[4].Range.Font.Size = 10f;

            tblWordTable.Rows[intRowCounter].Cells[4].Range.Text = strFourth;
            tblWordTable.Rows[intRowCounter].Cells[4].Range.Bold = 0;
            // Prices are right-aligned in the fourth column.
            tblWordTable.Rows[intRowCounter].Cells[4].Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
            tblWordTable.Rows[intRowCounter].Cells[4].Range.Font.Name = "Arial";
            tblWordTable.Rows[intRowCounter].Cells[4].Range.Font.Size = 10f;

        }

        private void SpecificationRows(Int32 il_ProdID, Table tblDoc, string  strWhereClause)
        {
            string Name = string.Empty;
            string SpecValue = string.Empty;
            DataTable dtSpecs = null;
            string  strUnit = string.Empty;
        
            try
            {
                // Fetches the model's detail rows; the where clause then picks standard features
                // or specifications from them.
                dtSpecs = BLL_MELRONIX.ModelDetails(gcGlobalConfiguration.  strConnectionString, il_ProdID, 3);
                // The clause is a DataTable filter expression, such as StandardFeatureFlag='Y'.
                DataRow[] drSpecs = dtSpecs.Select(strWhereClause);

                foreach (DataRow dr in drSpecs)
                {
                    Name = dr["SpecificationName"].ToString();                            

                    // The base-price row is skipped in either mode; matching is case-insensitive.
                    if (Name.ToUpper() == "BASE PRICE")
                        continue;

                    SpecValue = dr["SpecValue"].ToString();                            
                    strUnit = dr["UnitName"].ToString();   
                    // A unit of "TEXT" is printed as nothing, so only the value shows, with a
                    // trailing space.
                    if (strUnit.ToUpper() == "TEXT")
                        strUnit = string.Empty;

                    // The mode is chosen by comparing the whole clause, upper-cased, with one
                    // exact string. For example, "StandardFeatureFlag<>'Y'" with name Weight,
                    // value 50 and unit lb gives "Weight : 50 lb". Any other clause prints the
                    // name alone.
                    if (strWhereClause.ToUpper() == "STANDARDFEATUREFLAG<>'Y'")
                        wrdTableRow(tblDoc, 0, string.Empty, string.Empty, "•          " + Name + " : " + SpecValue + " " + strUnit, string.Empty);
                    else
                        wrdTableRow(tblDoc, 0, string.Empty, string.Empty, "•          " + Name , string.Empty);



          
                }
            }
            catch (Exception ex)
            {
                // Rows written before the failure stay in the table, and intRowCounter still
                // matches them.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }

            finally
            {
                // The detail table is disposed whether or not the rows were written.
                if (dtSpecs != null)
                    dtSpecs.Dispose();
            }

        }



        public string GetDocContent(string strFilePath)
        {
            string strContents = string.Empty;

            try
            {
                // A missing file returns an empty string, which SearchAndReplace takes to mean
                // nothing was read.
                if (File.Exists(strFilePath))
                {
                    // Open the file to read from.
                    string strReadText = string.Empty;
                    string s = string.Empty;
                    StreamReader sr = new StreamReader(strFilePath);
                    while ((s = sr.ReadLine()) != null)
                    {
                        // Each line is trimmed and joined with no separator. For example, "  abc
                        // " and " def" become "abcdef".
                        strReadText = strReadText + s.Trim();
                    }

                    strContents = strReadText.Trim();
                    sr.Close();
                    sr.Dispose();
                }
             }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }

            // An exception while reading is logged and the text read so far is discarded, leaving
            // an empty result.
            return strContents;
        }



        public string GenerateDocument(string strWordContent, string strFilePath)
        {
            try
            {
                StringBuilder sb = new StringBuilder(string.Empty);
                string strTemp = string.Empty;               
               

                // The Office namespaces on the root element let Word read the markup as a Word
                // document.
                sb.Append("<html ");
                sb.Append("xmlns:o='urn:schemas-microsoft-com:office:office' " );
                sb.Append("xmlns:w='urn:schemas-microsoft-com:office:word'");
                sb.Append("xmlns='http://www.w3.org/TR/REC-html40'>");

                sb.Append("<head><title>Time</title>");

                // A conditional block that Office reads and browsers skip; it opens the document
                // in print view at 100% zoom.
                sb.Append("<!--[if gte mso 9]>");
                sb.Append("<xml>");
                sb.Append("<w:WordDocument>");
                sb.Append("<w:View>Print</w:View>");
                sb.Append("<w:Zoom>100</w:Zoom>");
                sb.Append("<w:DoNotOptimizeForBrowser/>");
                sb.Append("</w:WordDocument>");
                sb.Append("</xml>");
                sb.Append("<![endif]-->");

                sb.Append("<style>");
                sb.Append("<!-- /* Style Definitions */");

                // Sets a US letter page of 8.5 by 11 inches. The margins follow CSS order: 1 inch
                // top and bottom, 1.25 inches right and left.
                sb.Append("@page Section1");
                sb.Append("   {size:8.5in 11.0in; ");
                sb.Append("   margin:1.0in 1.25in 1.0in 1.25in ; ");
                sb.Append("   mso-header-margin:.5in; ");
                sb.Append("   mso-footer-margin:.5in; mso-paper-source:0;}");

                sb.Append(" div.Section1");
                sb.Append("   {page:Section1;}");
                sb.Append("-->");
                 
                sb.Append("</style>");
                sb.Append("</head>");

                sb.Append("<body lang=EN-US style='tab-interval:.5in'>");

                // The content goes inside the Section1 div so that it takes that page setup.
                sb.Append("<div class=Section1>");                                             
                sb.Append(strWordContent);                
                sb.Append("</div>");
                 
                sb.Append("</body></html>");               

                // Returns the markup as a string and does not write it to a file.
                return sb.ToString();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                // An empty string marks a failure that was logged.
                return string.Empty;
            }
        }

        private void SetBookMarkText(Microsoft.Office.Interop.Word.Bookmark bkmMark, string strText, Microsoft.Office.Interop.Word.Document worDocument, float fltFontSize)
        {
            try
            {

                Microsoft.Office.Interop.Word.Paragraph mpara;
                Microsoft.Office.Interop.Word.Range mrange;
                object oMissing = System.Reflection.Missing.Value;
                // Appends an empty paragraph at the end of the document before the bookmark text
                // is set.
                mpara = worDocument.Paragraphs.Add(ref oMissing);
                mrange = bkmMark.Range;
                // Replaces the bookmarked text with strText; the formatting after it applies to
                // that range.
                mrange.Text = strText;
                mrange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                // Single line spacing with 1 point after the paragraph.
                mrange.ParagraphFormat.Space1();
                mrange.ParagraphFormat.SpaceAfter = 1f;
                mrange.Font.Size = fltFontSize;
                mrange.Font.Name = "Arial";
                mrange.Font.Bold = 0;



            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        

        private double GetDiscount(double dblMultiplier, double dblNetAmount)
        {
            // Only a factor strictly between 0 and 1 is applied. For example, 0.6 on 1000 gives
            // 600, while 0, 1 or 1.5 leave 1000 unchanged.
            if (dblMultiplier > 0 && dblMultiplier < 1)
                return dblNetAmount * dblMultiplier;
            else
                return dblNetAmount                    ;
        }

        /// <summary>
        /// Scales an image in order to fit into a word wrap
        /// </summary>
        /// <param name="path">file path of the image</param>
        /// <param name="intWidth">Width to be shown</param>
        /// <param name="intHeight">Height to be shown</param>
        /// <returns>scaled hex string value</returns>
        public string GetImage(string path, int intWidth, int intHeight)
        {
            try
            {
                // Load the image
                string pathToLoad = System.IO.Path.Combine(              
                System.Environment.CurrentDirectory, path);
                // Path.Combine returns an absolute path unchanged and resolves a relative one
                // against the current directory.
                Image img = Image.FromFile(pathToLoad);


                int intNativeWidth = img.Width;
                int intNativeHeight = img.Height;

                // Get the system DPI
                PropertyInfo dpiXProperty = typeof(System.Windows.SystemParameters).GetProperty("DpiX",
                    BindingFlags.NonPublic | BindingFlags.Static);

                // Reads the non-public static DpiX and Dpi properties of WPF's SystemParameters
                // through reflection. If they are not found, the GetValue calls throw, and the
                // catch returns an empty string.
                PropertyInfo dpiProperty = typeof(System.Windows.SystemParameters).GetProperty("Dpi",
                    BindingFlags.NonPublic | BindingFlags.Static);


                int dpiX = (int)dpiXProperty.GetValue(null, null);
                int dpi = (int)dpiProperty.GetValue(null, null);

                // Scale it to fit into the width
                int widthGoal = 3 * dpiX;

                // Compute the height, so that the aspect ratio is maintained
                int heightGoal = (intNativeHeight * widthGoal) / intNativeWidth;

                // Set hex values             
                widthGoal = widthGoal * 10;
                // At 96 DPI the width target is 288. A 400 by 100 image then gets a height of 100
                // * 288 / 400 = 72. Multiplied by 10 these become 2880 and 720, which RTF reads as
                // twips: 2 inches by 0.5 inch.
                heightGoal = heightGoal * 10;

                // The picture group declares JPEG data with the target size, followed by the image
                // bytes as hex.
                string imageHex = @"{\pict\jpegblip\picwgoal" + widthGoal.ToString() + @"\pichgoal" + heightGoal.ToString() + " "
                    + ImageToHex(img) + "}";
                // Releases the logo file, which Image.FromFile keeps locked.
                img.Dispose();

                return imageHex;

 
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return string.Empty;
            }
        }

        /// <summary>
        /// Convert Image to Hex string
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private string ImageToHex(Image img)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // The image is encoded as JPEG whatever its source format was, to match the
                // \jpegblip type.
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] array = ms.ToArray();
                // BitConverter writes bytes as dash-separated pairs: bytes 0x0A and 0x1B give
                // "0A-1B", which becomes "0A1B" once the dashes are removed.
                string strHex = BitConverter.ToString(array);
                return strHex.Replace("-", "");
             
            }
            catch (Exception ex)
            {
                // An empty result leaves GetImage with a picture group that has no data.
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
                return string.Empty;
            }
        }
    }
}
