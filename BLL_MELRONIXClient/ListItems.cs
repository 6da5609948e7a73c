namespace BLL_MELRONIXClient
{
    /// <summary>
    /// An item of the category list. The Quotation window reads CatId through reflection and
    /// unboxes it as int, and shows CatName.
    /// </summary>
    public class cCategory
    {
        #region Create instance of cCategory
        public cCategory(int intCatId, string strCatName)
        {
            CatId = intCatId;
            CatName = strCatName;
        }
        #endregion

        #region Variable/Property Specification
        public int CatId { get; private set; }
        public string CatName { get; private set; }
        #endregion
    }

    /// <summary>
    /// An item of the subcategory list: SubCatId (int) and the SubCatName shown.
    /// </summary>
    public class cSubCategory
    {
        #region Create instance of cSubCategory
        public cSubCategory(int intSubCatId, string strSubCatName)
        {
            SubCatId = intSubCatId;
            SubCatName = strSubCatName;
        }
        #endregion

        #region Variable/Property Specification
        public int SubCatId { get; private set; }
        public string SubCatName { get; private set; }
        #endregion
    }

    /// <summary>
    /// An item of the model list: ModelId is the product key used by every other lookup, and
    /// ModelName the product name.
    /// </summary>
    public class cModel
    {
        #region Create instance of cModel
        public cModel(int intModelId, string strModelName)
        {
            ModelId = intModelId;
            ModelName = strModelName;
        }
        #endregion

        #region Variable/Property Specification
        public int ModelId { get; private set; }
        public string ModelName { get; private set; }
        #endregion
    }
}
