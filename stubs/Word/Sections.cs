// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: a document's one section, its page setup and its primary page header.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Sections : IEnumerable
    {
        private readonly List<Section> lstSections = new List<Section>();

        internal Sections()
        {
            lstSections.Add(new Section());
        }

        public Section this[int Index]
        {
            get { return lstSections[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return lstSections.GetEnumerator();
        }
    }

    public class Section
    {
        private readonly PageSetup psPageSetup = new PageSetup();
        private readonly HeadersFooters hfHeaders = new HeadersFooters();

        internal Section()
        {
        }

        public PageSetup PageSetup
        {
            get { return psPageSetup; }
        }

        public HeadersFooters Headers
        {
            get { return hfHeaders; }
        }
    }

    public class PageSetup
    {
        internal PageSetup()
        {
        }

        public int DifferentFirstPageHeaderFooter { get; set; }

        public WdLayoutMode LayoutMode { get; set; }
    }

    public class HeadersFooters
    {
        private readonly List<HeaderFooter> lstHeaders = new List<HeaderFooter>();

        internal HeadersFooters()
        {
            // Only the primary header exists here, so Word's first-page or even-pages header index
            // throws in this stub; Word gives every section all three headers.
            lstHeaders.Add(new HeaderFooter());
        }

        public HeaderFooter this[WdHeaderFooterIndex Index]
        {
            get { return lstHeaders[(int)Index - 1]; }
        }
    }

    public class HeaderFooter
    {
        private readonly Range rngRange = new Range();

        internal HeaderFooter()
        {
        }

        public Range Range
        {
            get { return rngRange; }
        }
    }
}
