/*
 * Carries the eight user settings as strings fixed at construction. The Settings window builds one
 * from its trimmed text boxes and passes it to UpdateSettings to be written. Values that look
 * numeric are not parsed or range checked here.
 */
namespace MELRONIXStructure
{
    /// <summary>
    /// The user settings kept in Settings.xml. DocPath is stored in the "Config" column, the
    /// folder where quotations are saved.
    /// </summary>
    public class cSettings
    {
        #region Create instance of cSettings
        /// <summary>
        /// The parameters are all strings and are matched by position, so DocPath must come
        /// seventh, between MarkUp and SpecialInstructions.
        /// </summary>
        public cSettings(string strLogoPath, string strExchangeRate, string strDesignMargin, string strProjectManagementFees, string strOverheadCost, string strMarkUp, string strDocPath, string strSpecialInstructions)
        {
            LogoPath = strLogoPath;
            ExchangeRate = strExchangeRate;
            DesignMargin = strDesignMargin;
            ProjectManagementFees = strProjectManagementFees;
            OverheadCost = strOverheadCost;
            MarkUp = strMarkUp;
            DocPath = strDocPath;
            SpecialInstructions = strSpecialInstructions;
        }
        #endregion

        #region Variable/Property Specification
        public string LogoPath { get; private set; }
        /// <summary>
        /// These are stored as raw text, so an empty string or a non-numeric entry is accepted
        /// unchanged.
        /// </summary>
        public string ExchangeRate { get; private set; }
        public string DesignMargin { get; private set; }
        public string ProjectManagementFees { get; private set; }
        public string OverheadCost { get; private set; }
        public string MarkUp { get; private set; }
        public string DocPath { get; private set; }
        public string SpecialInstructions { get; private set; }
        #endregion
    }
}
