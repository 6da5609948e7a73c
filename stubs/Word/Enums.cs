// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: only the enum values the program names, with Word's own numbers.
namespace Microsoft.Office.Interop.Word
{
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphRight = 2
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1
    }

    public enum WdWindowState
    {
        wdWindowStateMinimize = 2
    }

    public enum WdHorizontalLineAlignment
    {
        wdHorizontalLineAlignCenter = 1
    }

    /// <summary>
    /// Only the type is used (PageSetup.LayoutMode); no value is named.
    /// </summary>
    public enum WdLayoutMode
    {
    }
}
