using System.Collections;

namespace IxriRel
{
    /// <summary>
    /// The groups by which lstSubCategory_SelectionChanged (Quotation.ModelSelection.cs) lays out
    /// the sizing panels. The first chain there tests the subcategory id against groups One,
    /// Seven, Two, Nine, Six, Three and Ten in that order, and the first match wins. A second chain
    /// then tests the subcategory id against group Four, and the category id against groups Five
    /// and Eight. Groups Five and Eight therefore hold category ids; all others hold subcategory
    /// ids.
    /// </summary>
    public class SubcategoryConstants
    {
        #region Variable/Property Specification

        /// <summary>
        /// No sizing panel: filtration grade, condenser cooling, dew point, purge rate and outlet
        /// flow are hidden. The flow caption and pressure drop come from group Four. High pressure,
        /// membrane and heat of compression dryers.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupOne = new ArrayList { 4, 5, 65 };

        /// <summary>
        /// Condenser cooling (air cooled by default), the 38 °F and 50 °F flows and the pressure
        /// drop. The refrigerated dryers, whose models offer air or water cooled condensers.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupTwo = new ArrayList { 1, 2, 3, 68 };

        /// <summary>
        /// Filtration grade P, G, A or H (P by default); 53 hides it and clears the grade. The
        /// compressed air filters.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupThree = new ArrayList { 52, 53, 54, 63 };

        /// <summary>
        /// A 45 °F flow caption and the pressure drop, without condenser cooling or dew point.
        /// Tested after the first chain, so it completes group One's layout.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupFour = new ArrayList { 4, 5, 65 };

        /// <summary>
        /// Category ids. Flow captions, condenser cooling, pressure drop, dew point, purge rate and
        /// outlet flow are hidden, leaving the filtration grade of group Three. The filters.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupFive = new ArrayList { 4 };

        /// <summary>
        /// As group Two, with water cooled checked by default. No subcategory of the catalog
        /// defaults to water cooled.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupSix = new ArrayList();

        /// <summary>
        /// Dew point (-40 °F by default), purge rate and outlet flow, by subcategory: 16 heatless,
        /// 17 heated and 18 blower purge desiccant dryers.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupSeven = new ArrayList { 16, 17, 18 };

        /// <summary>
        /// Category ids. The dew point panel is shown with -40 °F checked; flow captions, condenser
        /// cooling and pressure drop are hidden. The desiccant dryers.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupEight = new ArrayList { 3 };

        /// <summary>
        /// A 50 °F flow caption and the pressure drop, without condenser cooling or dew point. The
        /// deliquescent dryers, rated at a 50 °F dew point.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupNine = new ArrayList { 6 };

        /// <summary>
        /// The same panels as group Two. The catalog's refrigerated dryers are all in group Two.
        /// </summary>
        public ArrayList alSubCategoryConstantsGroupTen = new ArrayList();

        #endregion
    }
}
