namespace MELRONIXStructure
{
    /// <summary>
    /// A quotation line's quantity. The Quotation window keeps a list of them and reads no member.
    /// </summary>
    public class cQuantity
    {
    }
}
