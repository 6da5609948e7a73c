// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: a document held in memory as the text of the file it was opened from, plus one table
// and one section whose edits are written after that text when it is saved.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public interface _Document
    {
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    /// <summary>
    /// A document. One opened from a file holds the file's text unchanged and one table whose
    /// first row has four cells. Save and SaveAs write that text, followed, when rows were added
    /// or header text set, by the page header text, the table's header row when it has text, and
    /// one line per added row with its cells tab-separated. A document created with new and never
    /// opened holds no text and no table.
    /// </summary>
    public class Document : _Document
    {
        private Application appOwner;
        private string strFullName;
        private string strText = string.Empty;
        private readonly Tables tblTables = new Tables();
        private readonly Sections secSections = new Sections();
        private readonly Paragraphs parParagraphs = new Paragraphs();

        public Document()
        {
        }

        internal Document(Application app, string strFileName)
        {
            strText = File.ReadAllText(strFileName);
            appOwner = app;
            strFullName = strFileName;
            tblTables.lstTables.Add(new Table(4));
        }

        public Tables Tables
        {
            get { return tblTables; }
        }

        public Sections Sections
        {
            get { return secSections; }
        }

        public Paragraphs Paragraphs
        {
            get { return parParagraphs; }
        }

        /// <summary>
        /// The whole text; End is one past its last character, the place of Word's final
        /// paragraph mark.
        /// </summary>
        public Range Content
        {
            get { return new Range(this, 0, strText.Length + 1); }
        }

        /// <summary>
        /// The text from Start to End (character positions).
        /// </summary>
        public Range Range(ref object Start, ref object End)
        {
            return new Range(this, Convert.ToInt32(Start), Convert.ToInt32(End));
        }

        /// <summary>
        /// Makes this the application's active document.
        /// </summary>
        public void Activate()
        {
            appOwner.Documents.lstOpen.Remove(this);
            appOwner.Documents.lstOpen.Add(this);
        }

        public void Save()
        {
            File.WriteAllText(strFullName, SavedText());
        }

        /// <summary>
        /// Writes the document to FileName, which becomes its path for later saves. The other
        /// arguments are not used; the text keeps its own format whatever the file name.
        /// </summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            strFullName = (string)FileName;
            Save();
        }

        /// <summary>
        /// Detaches the document from its application without saving. Closing twice, or closing a
        /// document that was never opened, does nothing.
        /// </summary>
        void _Document.Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (appOwner != null)
                appOwner.Documents.lstOpen.Remove(this);
            appOwner = null;
        }

        internal void InsertText(int intPosition, string strInsert)
        {
            strText = strText.Insert(intPosition, strInsert);
        }

        private string SavedText()
        {
            StringBuilder sbLines = new StringBuilder();

            foreach (Section thisSection in secSections)
            {
                string strHeader = thisSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text;
                if (!string.IsNullOrEmpty(strHeader))
                    sbLines.Append(strHeader + Environment.NewLine);
            }

            foreach (Table thisTable in tblTables.lstTables)
            {
                for (int intRow = 1; intRow <= thisTable.Rows.lstRows.Count; intRow++)
                {
                    string strLine = string.Join("\t", thisTable.Rows[intRow].Cells.CellTexts());
                    // The header row is written only when text was set in it.
                    if (intRow > 1 || strLine.Trim('\t').Length > 0)
                        sbLines.Append(strLine + Environment.NewLine);
                }
            }

            if (sbLines.Length == 0)
                return strText;
            if (strText.Length > 0 && !strText.EndsWith("\n"))
                return strText + Environment.NewLine + sbLines.ToString();
            return strText + sbLines.ToString();
        }
    }
}
