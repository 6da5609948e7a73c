// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: a range of a document, cell, row, table, header, paragraph or bookmark.
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// A range on its owner. Text, Bold, Font and ParagraphFormat store what is set. A range taken
    /// from the document itself (Content, Document.Range) knows its document and position, so
    /// InsertFile can put a file's text there.
    /// </summary>
    public class Range
    {
        private readonly Document docOwner;
        private readonly int intStart;
        private readonly int intEnd;
        private readonly Font fntFont = new Font();
        private readonly ParagraphFormat pfParagraphFormat = new ParagraphFormat();
        private readonly InlineShapes ishInlineShapes = new InlineShapes();

        internal Range()
        {
            Text = string.Empty;
        }

        internal Range(Document document, int intStartPosition, int intEndPosition)
        {
            docOwner = document;
            intStart = intStartPosition;
            intEnd = intEndPosition;
        }

        public string Text { get; set; }

        public int Bold { get; set; }

        public int End
        {
            get { return intEnd; }
        }

        public Font Font
        {
            get { return fntFont; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return pfParagraphFormat; }
        }

        public InlineShapes InlineShapes
        {
            get { return ishInlineShapes; }
        }

        public void InsertBefore(string Text)
        {
            this.Text = Text + this.Text;
        }

        /// <summary>
        /// Inserts the whole text of the file FileName into the document at the start of this
        /// range. The other arguments are not used.
        /// </summary>
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            docOwner.InsertText(intStart, File.ReadAllText(FileName));
        }
    }

    public class Font
    {
        internal Font()
        {
        }

        public float Size { get; set; }

        public string Name { get; set; }

        public int Bold { get; set; }
    }

    public class ParagraphFormat
    {
        internal ParagraphFormat()
        {
        }

        public WdParagraphAlignment Alignment { get; set; }

        public float SpaceAfter { get; set; }

        /// <summary>
        /// Sets single line spacing, which the stand-in does not keep.
        /// </summary>
        public void Space1()
        {
        }
    }

    public class Bookmark
    {
        private readonly Range rngRange = new Range();

        internal Bookmark()
        {
        }

        public Range Range
        {
            get { return rngRange; }
        }
    }
}
