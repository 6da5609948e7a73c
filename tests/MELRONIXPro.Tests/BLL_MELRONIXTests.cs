/*
 * Tests for BLL_MELRONIX against two kinds of storage: a temporary database file from
 * TestDatabase.Create, and XML files under a temporary folder, some of them copied from the
 * shipped ones. xUnit makes a new instance of a test class for each test, so every test gets its
 * own database or folder and its own log, and Dispose deletes them. The database tests check the
 * lists, DataTables and double arrays that the quotation and sizing code reads, with sizing
 * numbers worked out in the asserts. Both classes also check that a missing database file or XML
 * file gives empty results and writes to the log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BLL_MELRONIXClient;
using MELRONIXStructure;
using Xunit;

namespace MELRONIXPro.Tests
{
    /// <summary>
    /// BLL_MELRONIX on a temporary database built from the stand-in catalog MELRONIX.sql.
    /// </summary>
    public class BLL_MELRONIXDatabaseTests : IDisposable
    {
        private readonly string _dbFile = TestDatabase.Create();
        /// <summary>
        /// The GUID keeps each instance's log apart. AMissingDatabaseFile checks that this file
        /// exists afterwards, so the failed calls wrote to it.
        /// </summary>
        private readonly string _logFile = Path.Combine(Path.GetTempPath(), "bll-" + Guid.NewGuid().ToString("N") + ".log");
        private readonly BLL_MELRONIX _bll;
        /// <summary>
        /// The connection string is rebuilt from _dbFile on every read. Tests that need a different
        /// file build their own string.
        /// </summary>
        private string Conn => "Data Source=" + _dbFile;

        public BLL_MELRONIXDatabaseTests() { _bll = new BLL_MELRONIX(_logFile); }

        public void Dispose()
        {
            // File.Delete does nothing when the file is absent, so a test that never logged still
            // disposes without error.
            File.Delete(_dbFile);
            File.Delete(_logFile);
        }

        [Fact]
        public void CategoryAndSubcategoryLists_HoldTheIdsTheQuotationWindowTests()
        {
            Assert.Equal(new[] { 1, 3, 4, 5 }, _bll.FillCategoryListBox(Conn).Select(c => c.CatId));
            // The list holds the subcategories of category 4 in this order. Ids 52 and 53 are the
            // ones the quotation window's sort clauses treat differently.
            Assert.Equal(new[] { 52, 53, 54, 63 }, _bll.FillSubCategoryListBox(Conn, 4).Select(s => s.SubCatId));
            Assert.Equal("Particulate Filters", _bll.GetSubCategory(Conn, 52));
        }

        // The clauses exactly as Quotation.xaml.cs builds them for category 3 and for category 4
        // other than subcategory 53. Both models were stored larger first.
        [Theory]
        [InlineData(16, "Cint(Mid(ProductName, 1, len(ProductName)-3)), right(ProductName, 3) ", "200HLD", "1000HLD")]
        [InlineData(52, "Cint(Mid(ProductName, 4, len(ProductName)-3)), left(ProductName, 3) ", "PFL250", "PFL1000")]
        public void FillModels_TheAccessClauseSortsByTheNumberInTheName(int subCatId, string orderBy, string first, string second)
        {
            // The clause is passed on as ORDER BY text. For "1000HLD", Mid(ProductName, 1, 7-3)
            // gives "1000" and Cint makes it 1000, which sorts after 200. Plain text order would
            // put "1000HLD" first. For "PFL1000", Mid from position 4 skips the three-letter
            // prefix.
            List<cModel> models = _bll.FillModels(Conn, subCatId, orderBy);

            Assert.Equal(new[] { first, second }, models.Select(m => m.ModelName));
        }

        [Fact]
        public void ModelDetails_HoldsTheBasePriceRowAndYNFlags_AndGetModelInfoTheSamePrice()
        {
            DataTable spec = _bll.ModelDetails(Conn, 2, 3);

            // Single fails unless exactly one Base Price row exists. Its value comes back as the
            // text "1250", not a number.
            DataRow basePrice = spec.Select("SpecificationName = 'Base Price'").Single();
            Assert.Equal("1250", basePrice["SpecValue"]);
            Assert.All(spec.Rows.Cast<DataRow>(), r => Assert.Equal("100RNC", r["ProductName"]));
            Assert.NotEmpty(spec.Select("StandardFeatureFlag<>'Y'"));
            Assert.NotEmpty(spec.Select("StandardFeatureFlag='Y'"));
            // Every row's flag is Y or N: the rows matching either value must number as many as
            // the table holds.
            Assert.Equal(spec.Rows.Count, spec.Select("StandardFeatureFlag='Y' OR StandardFeatureFlag='N'").Length);
            Assert.Equal("MelronixDocument/Images/RefrigeratedDryer.jpg", spec.Rows[0]["ImagePath"]);
            Assert.Equal("1250", _bll.GetModelInfo(Conn, 2).Rows[0]["BasePrice"]);

            // Type 2 holds only what the water-cooled version adds, after its base price.
            Assert.Equal(new[] { "Base Price", "Cooling Water Flow" },
                _bll.ModelDetails(Conn, 2, 2).Rows.Cast<DataRow>().Select(r => r["SpecificationName"].ToString()));
        }

        [Fact]
        public void DistinctOEIDAndOptionalEquipDtls_GiveTypes1_10And12WithTheirSpecialNames()
        {
            DataTable types = _bll.DistinctOEID(Conn, 2);
            Assert.Equal(new[] { "1", "2" }, types.Rows.Cast<DataRow>().Select(r => r["Type"].ToString()));
            Assert.Equal("Condenser", types.Rows[0]["OptionalEquipmentType"]);
            // In the first row, Type and OptionalEquipmentTypeID hold the same value.
            Assert.Equal(types.Rows[0]["Type"], types.Rows[0]["OptionalEquipmentTypeID"]);
            Assert.Equal("Dew Point", _bll.DistinctOEID(Conn, 6).Rows[0]["OptionalEquipmentType"]);
            Assert.Equal("12", _bll.DistinctOEID(Conn, 11).Rows[0]["Type"].ToString());

            // Filtered the way FillOptionalEquipDetails filters it.
            DataTable condenser = _bll.OptionalEquipDtls(Conn, 2);
            Assert.Equal(new[] { "Air Cooled", "Water Cooled" },
                condenser.Select("ProdID IN(2) AND OptionalEquipmentTypeID = 1").Select(r => r["OptionalEquipmentName"].ToString()));
            Assert.Equal(2, condenser.Select("OptionalEquipmentType='Condenser'").Length);
            // FillOptionalEquipDetails deletes the condenser rows while it walks the table.
            foreach (DataRow row in condenser.Rows)
                if (row["OptionalEquipmentType"].ToString() == "Condenser")
                    row.Delete();
            // AcceptChanges takes the rows marked Deleted out of the table. Select with its
            // default row state already skips them.
            condenser.AcceptChanges();
            Assert.Empty(condenser.Select("OptionalEquipmentType='Condenser'"));
            Assert.Equal(new[] { "-40 °F", "-80 °F", "-100 °F" },
                _bll.OptionalEquipDtls(Conn, 6).Select("ProdID IN(6) AND OptionalEquipmentTypeID = 10").Select(r => r["OptionalEquipmentName"].ToString()));
            // Product 11 has a single option of type 12.
            Assert.Single(_bll.OptionalEquipDtls(Conn, 11).Select("ProdID IN(11) AND OptionalEquipmentTypeID = 12"));
        }

        [Fact]
        public void OptionalEquipIncExl_ReturnsTheWholeRuleGroupOfTheOption()
        {
            DataTable rules = _bll.OptionalEquipIncExl(Conn, 2, 4);

            // Option 4 of product 2 comes back with the other options of its group, in OEId order.
            Assert.Equal(new[] { "3", "4", "5" }, rules.Rows.Cast<DataRow>().Select(r => r["OEId"].ToString()));
            // Read the way OptionalEquipmentChanged reads it.
            DataRow own = rules.Select("OEId = 4").Single();
            // The group is found by the option's InclusiveExclusive value, and all three rows
            // share it.
            Assert.Equal(3, rules.Select("InclusiveExclusive = " + own["InclusiveExclusive"]).Length);
            Assert.Equal("No", own["Flag"]);
            Assert.Equal("Drains", own["OptionalEquipmentType"]);

            // Option 1 is in no group, and option 4 of product 1 gives none either, so groups
            // belong to one product.
            Assert.Equal(0, _bll.OptionalEquipIncExl(Conn, 2, 1).Rows.Count);
            Assert.Equal(0, _bll.OptionalEquipIncExl(Conn, 1, 4).Rows.Count);
        }

        [Fact]
        public void SizingConditions_PicksTheSmallestModelThatFits_And0WhenNoneDoes()
        {
            // Subcategory 16 at rated conditions: 200HLD (id 7, 200 scfm, 3 psi) and 1000HLD (id 6).
            double[] small = _bll.SizingConditions(Conn, 150, 100, 100, 100, 3, 16, 0, 1, 1);
            Assert.Equal(7, small[0]);
            // The second value is the chosen model's 3 psi scaled by the square of flow over
            // capacity: 3 × (150/200)² = 1.6875.
            Assert.Equal(3.0 * Math.Pow(150 / 200.0, 2), small[1], 9);
            // The window hands dryers grade factor 0.5 too; it applies to filters only.
            Assert.Equal(small, _bll.SizingConditions(Conn, 150, 100, 100, 100, 3, 16, 0.5, 1, 1));

            // 500 scfm is beyond 200HLD, so the larger 1000HLD (id 6) is chosen.
            Assert.Equal(6, _bll.SizingConditions(Conn, 500, 100, 100, 100, 3, 16, 0, 1, 1)[0]);
            // 1500 scfm exceeds both models, so the id is 0.
            Assert.Equal(0, _bll.SizingConditions(Conn, 1500, 100, 100, 100, 3, 16, 0, 1, 1)[0]);
            // -100 °F (dew point 3) derates by 0.70: 200 × 0.70 = 140 < 150.
            Assert.Equal(6, _bll.SizingConditions(Conn, 150, 100, 100, 100, 3, 16, 0, 3, 1)[0]);
            // Grade P (0.5) halves the filters' capacity: PFL250 (id 11) gives 125 < 200.
            Assert.Equal(11, _bll.SizingConditions(Conn, 200, 100, 100, 100, 4, 52, 1, 0, 2)[0]);
            // At grade 0.5, PFL250's halved capacity is too small, so the next model, id 10, is
            // picked.
            Assert.Equal(10, _bll.SizingConditions(Conn, 200, 100, 100, 100, 4, 52, 0.5, 0, 2)[0]);
        }

        [Fact]
        public void ManualSelection_GivesSevenValuesAtConditionsBetweenFactorKeys()
        {
            // 100RNC (id 2): 100 scfm, 2 psi. Category 1 keys: pressure 100 → 1.00, 150 → 1.13;
            // inlet 100 → 1.00, 120 → 0.72; ambient 70 → 1.10, 100 → 1.00; no dew-point rows.
            double fp = 1.065, ft = 0.86, fa = 1.10 - 0.10 * 20 / 30.0;
            // c ≈ 100 × 1.065 × 0.86 × 1.033 ≈ 94.64 scfm, the capacity at these conditions.
            double c = 100 * fp * ft * fa;

            double[] result = _bll.ManualSelection(Conn, 80, 125, 90, 110, 1, 1, 2, 0, 1);

            Assert.Equal(7, result.Length);
            // Pressure drop is 2 psi × (80/94.64)² ≈ 1.43.
            Assert.Equal(2.0 * Math.Pow(80 / c, 2), result[0], 9);
            Assert.Equal(c, result[1], 9);
            // The third value carries the pressure factor alone: 106.5.
            Assert.Equal(100 * fp, result[2], 9);
            Assert.Equal(80 / c, result[3], 9);
            // The inlet temperature converted to °C: (110 − 32) × 5/9 ≈ 43.3.
            Assert.Equal((110 - 32) * 5 / 9.0, result[4], 9);
            Assert.Equal(c, result[5], 9);
            Assert.Equal(80, result[6]);

            // Water cooled ignores the ambient; a pressure beyond the last key holds its factor.
            Assert.Equal(100 * 1.22 * ft, _bll.ManualSelection(Conn, 80, 250, 90, 110, 1, 1, 2, 0, 2)[1], 9);
        }

        [Fact]
        public void GetSizingConditionRT_GivesTheRowsInOrder_WithoutAmbientWhenWaterCooled()
        {
            DataTable air = _bll.GetSizingConditionRT(Conn, 1, 1);
            Assert.Equal(new[] { "Flow", "Inlet Pressure", "Inlet Temp", "Ambient Temp" },
                air.Rows.Cast<DataRow>().Select(r => r["SizingConditionName"].ToString()));
            Assert.Equal(new[] { "SCFM", "psig", "°F", "°F" }, air.Rows.Cast<DataRow>().Select(r => r["UnitName"].ToString()));

            // Water cooled (last argument 2) gives the same rows with Ambient Temp left out.
            Assert.Equal(new[] { "Flow", "Inlet Pressure", "Inlet Temp" },
                _bll.GetSizingConditionRT(Conn, 1, 2).Rows.Cast<DataRow>().Select(r => r["SizingConditionName"].ToString()));
        }

        [Fact]
        public void AMissingDatabaseFile_GivesEmptyResults_AndIsNotCreated()
        {
            // A fresh GUID name in the temp folder, so no file of that name exists.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            string conn = "Data Source=" + missing;

            Assert.Empty(_bll.FillCategoryListBox(conn));
            Assert.Empty(_bll.FillModels(conn, 16, "ProductName"));
            Assert.Equal(0, _bll.ModelDetails(conn, 2, 3).Rows.Count);
            Assert.Equal(0, _bll.OptionalEquipIncExl(conn, 2, 4).Rows.Count);
            Assert.Equal(string.Empty, _bll.GetSubCategory(conn, 52));
            // Failures give zero-filled arrays of the usual lengths, 2 for SizingConditions and 7
            // for ManualSelection, not null.
            Assert.Equal(new double[2], _bll.SizingConditions(conn, 150, 100, 100, 100, 3, 16, 0, 1, 1));
            Assert.Equal(new double[7], _bll.ManualSelection(conn, 80, 125, 90, 110, 1, 1, 2, 0, 1));

            // Opening must not create the missing database file.
            Assert.False(File.Exists(missing));
            Assert.True(File.Exists(_logFile));
        }
    }

    /// <summary>
    /// BLL_MELRONIX on the XML files of the local repository, starting from the ones the program ships.
    /// </summary>
    public class BLL_MELRONIXXmlTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder, which Dispose deletes recursively together with the
        /// copies and the log.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "bll-" + Guid.NewGuid().ToString("N"));
        private readonly BLL_MELRONIX _bll;

        public BLL_MELRONIXXmlTests()
        {
            Directory.CreateDirectory(_folder);
            // The log folder does not exist yet. GetDataSetFromXML_GivesAnEmptyDataSet checks that
            // it is there after a failure.
            _bll = new BLL_MELRONIX(Path.Combine(_folder, "log", "error.log"));
        }

        public void Dispose() { Directory.Delete(_folder, true); }

        private string Shipped(string name)
        {
            string path = Path.Combine(_folder, name);
            // Tests write to a copy, so the shipped file under src/AddressBook stays unchanged.
            File.Copy(Path.Combine(TestDatabase.SourceRoot(), "src", "AddressBook", name), path);
            return path;
        }

        [Fact]
        public void UpdateSettings_WritesTheEightValues_AndKeepsTheOtherColumns()
        {
            string path = Shipped("Settings.xml");
            DataRow before = _bll.GetDataSetFromXML(path).Tables[0].Rows[0];

            // The first cSettings value lands in LogoPath and the seventh in Config, as the
            // asserts below read them.
            Assert.True(_bll.UpdateSettings(path, new cSettings("C:\\Repo\\Logo\\MELRONIXLogo.jpg", "", "", "", "", "", "C:\\Repo\\Quotes", "")));

            DataTable after = _bll.GetDataSetFromXML(path).Tables[0];
            Assert.Equal("C:\\Repo\\Quotes", after.Rows[0]["Config"]);
            Assert.Equal("C:\\Repo\\Logo\\MELRONIXLogo.jpg", after.Rows[0]["LogoPath"]);
            // Every column of the shipped file must still exist after the update.
            foreach (DataColumn column in before.Table.Columns)
                Assert.True(after.Columns.Contains(column.ColumnName), column.ColumnName);
            // RetAddName must read the same before and after the update.
            Assert.Equal(before["RetAddName"], after.Rows[0]["RetAddName"]);
        }

        [Fact]
        public void FbmAddUpdateCustomer_AddsThenUpdates_KeepingTheNineColumnsInOrder()
        {
            string path = Shipped("AddressBook.xml");

            // "A" adds the customer. The second call, with an empty flag, updates the row with the
            // same CustNo instead of adding another.
            Assert.True(_bll.fbm_AddUpdateCustomer(path, new cAddressBook("C-1", "Mr.", "Ann Lee", "Dear Ann", "Acme", "1 Main St", "Springfield", "IL", ""), "A"));
            Assert.True(_bll.fbm_AddUpdateCustomer(path, new cAddressBook("C-1", "Ms.", "Ann Lee", "Dear Ann", "Acme", "2 Oak Ave", "Springfield", "IL", "62701"), ""));

            DataTable book = _bll.GetDataSetFromXML(path).Tables[0];
            Assert.Equal(new[] { "CustNo", "CustTitle", "CustName", "Salutation", "Company", "StreetAddress", "City", "State", "ZIP" },
                book.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Assert.Single returns the only row, so the update replaced the first call's values.
            DataRow customer = Assert.Single(book.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "C-1", "Ms.", "Ann Lee", "Dear Ann", "Acme", "2 Oak Ave", "Springfield", "IL", "62701" }, customer.ItemArray);
        }

        [Fact]
        public void UpdateQuotationInformation_CreatesTheIndex_AndKeepsOneRowPerNumber()
        {
            string path = Path.Combine(_folder, "Quotation.xml");

            // The file does not exist before this call, and the call creates it.
            _bll.UpdateQuotationInformation(path, "Q-1");
            _bll.UpdateQuotationInformation(path, "Q-2");
            // Recording Q-1 again adds no row, and Q-1 keeps its first place ahead of Q-2.
            _bll.UpdateQuotationInformation(path, "Q-1");

            DataTable index = _bll.GetDataSetFromXML(path).Tables[0];
            Assert.Equal(new[] { "Q-1", "Q-2" }, index.Rows.Cast<DataRow>().Select(r => r["QuoteNo"].ToString()));
            Assert.Single(index.Select("QuoteNo='Q-1'"));
        }

        [Fact]
        public void GetDataSetFromXML_GivesAnEmptyDataSetForAMissingOrBrokenFile()
        {
            string broken = Path.Combine(_folder, "broken.xml");
            // The element is left unclosed, so reading the file fails.
            File.WriteAllText(broken, "<Settings><Setting>");

            // A missing file and a broken one both give a DataSet with no tables, not an
            // exception.
            Assert.Empty(_bll.GetDataSetFromXML(Path.Combine(_folder, "missing.xml")).Tables);
            Assert.Empty(_bll.GetDataSetFromXML(broken).Tables);
            Assert.True(File.Exists(Path.Combine(_folder, "log", "error.log")));
        }
    }
}
