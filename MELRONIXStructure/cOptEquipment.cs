namespace MELRONIXStructure
{
    /// <summary>
    /// An item of an optional-equipment list box. Price is the raw database text, EquipPrice the
    /// text shown (an amount such as "$ 1,234.00", or "Con. Fac."). Equality stays by reference,
    /// since the list boxes find their selected items by instance.
    /// </summary>
    public class cOptEquipment
    {
        #region Create instance of cOptEquipment
        public cOptEquipment(int intOEId, string strOptEqupName, string strPrice, string strEquipType, string strEquipPrice, string strIsStandard)
        {
            OEId = intOEId;
            OptEqupName = strOptEqupName;
            Price = strPrice;
            EquipType = strEquipType;
            EquipPrice = strEquipPrice;
            IsStandard = strIsStandard;
        }
        #endregion

        #region Variable/Property Specification
        public int OEId { get; private set; }
        public string OptEqupName { get; private set; }
        public string Price { get; private set; }
        public string EquipType { get; private set; }
        public string EquipPrice { get; private set; }
        public string IsStandard { get; private set; }
        #endregion
    }
}
