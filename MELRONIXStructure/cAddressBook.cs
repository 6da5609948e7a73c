/*
 * Holds one customer as nine strings that are fixed when the object is built. The setters are
 * private, so only the constructor assigns them, and a changed customer needs a new instance.
 */
namespace MELRONIXStructure
{
    /// <summary>
    /// One customer of AddressBook.xml, in the order of its nine columns.
    /// </summary>
    public class cAddressBook
    {
        #region Create instance of cAddressBook
        /// <summary>
        /// All nine parameters are strings taken by position, so swapped arguments still compile.
        /// Values are stored as given, without null checks or trimming.
        /// </summary>
        public cAddressBook(string strCustNo, string strCustTitle, string strCustName, string strSalutation, string strCompany, string strStreetAddress, string strCity, string strState, string strZIP)
        {
            CustNo = strCustNo;
            CustTitle = strCustTitle;
            CustName = strCustName;
            Salutation = strSalutation;
            Company = strCompany;
            StreetAddress = strStreetAddress;
            City = strCity;
            State = strState;
            ZIP = strZIP;
        }
        #endregion

        #region Variable/Property Specification
        /// <summary>
        /// CustNo and ZIP are text, so a value such as "00123" keeps its leading zeros.
        /// </summary>
        public string CustNo { get; private set; }
        public string CustTitle { get; private set; }
        public string CustName { get; private set; }
        public string Salutation { get; private set; }
        public string Company { get; private set; }
        public string StreetAddress { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string ZIP { get; private set; }
        #endregion
    }
}
