// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: paragraphs and the inline horizontal-line shapes attached to them.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Paragraphs
    {
        private readonly List<Paragraph> lstParagraphs = new List<Paragraph>();

        internal Paragraphs()
        {
        }

        /// <summary>
        /// The last paragraph; with none added the index is out of range and it throws.
        /// </summary>
        public Paragraph Last
        {
            get { return lstParagraphs[lstParagraphs.Count - 1]; }
        }

        /// <summary>
        /// Appends an empty paragraph. Range is not used.
        /// </summary>
        public Paragraph Add(ref object Range)
        {
            Paragraph parNew = new Paragraph();
            lstParagraphs.Add(parNew);
            return parNew;
        }
    }

    public class Paragraph
    {
        private readonly Range rngRange = new Range();

        internal Paragraph()
        {
        }

        public Range Range
        {
            get { return rngRange; }
        }

        public WdParagraphAlignment Alignment { get; set; }

        public float SpaceAfter { get; set; }
    }

    public class InlineShapes
    {
        private readonly List<InlineShape> lstShapes = new List<InlineShape>();

        internal InlineShapes()
        {
        }

        /// <summary>
        /// Adds a standard horizontal line. Range is not used.
        /// </summary>
        public InlineShape AddHorizontalLineStandard(ref object Range)
        {
            InlineShape ishNew = new InlineShape();
            lstShapes.Add(ishNew);
            return ishNew;
        }
    }

    public class InlineShape
    {
        private readonly FillFormat ffFill = new FillFormat();
        private readonly HorizontalLineFormat hlfFormat = new HorizontalLineFormat();

        internal InlineShape()
        {
        }

        public float Height { get; set; }

        public FillFormat Fill
        {
            get { return ffFill; }
        }

        public HorizontalLineFormat HorizontalLineFormat
        {
            get { return hlfFormat; }
        }
    }

    public class FillFormat
    {
        private readonly ColorFormat cfForeColor = new ColorFormat();
        internal FillFormat()
        {
        }

        public ColorFormat ForeColor
        {
            get { return cfForeColor; }
        }

        /// <summary>
        /// Sets a uniform fill, which the stand-in does not keep.
        /// </summary>
        public void Solid()
        {
        }
    }

    public class ColorFormat
    {
        internal ColorFormat()
        {
        }

        public int RGB { get; set; }
    }

    public class HorizontalLineFormat
    {
        internal HorizontalLineFormat()
        {
        }

        public bool NoShade { get; set; }

        public float PercentWidth { get; set; }

        public WdHorizontalLineAlignment Alignment { get; set; }
    }
}
