/*
 * Tests the data methods against the sample database through the order position 26/0345/001, whose
 * lots are 01 and 02; each test starts from new, empty DataSets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// The data jobs on the sample of stubs/schema.sql (started by stubs/start-db.sh).
    /// </summary>
    public class AB05DataTests
    {
        /// <summary>
        /// The data methods are built with no parameters here.
        /// </summary>
        private readonly AB05Data data = new AB05Data(new Dictionary<string, object>());

        private DataSet Batches()
        {
            DataTable position = new DataTable("ABPOS");
            position.Columns.Add("ABPAUFKRS");
            position.Columns.Add("ABPAUFLFD");
            position.Columns.Add("ABPAUFPOS");
            position.Rows.Add("26", "0345", "001");
            return data.GetBATCH(new DataSet(), position.Rows[0]);
        }

        private DataRow Lot(DataSet batches, string lot)
        {
            // The lot is spliced into the filter text, so it must be a plain lot number; an
            // unknown lot throws at [0].
            return batches.Tables["BATCH"].Select("WBBTP = '" + lot + "'")[0];
        }

        [Fact]
        public void BuildDataFillsOrderPositionAndLot()
        {
            DataSet report = data.BuildData(new DataSet(), Lot(Batches(), "01"));

            DataRow order = report.Tables["ABKOPF"].Rows.Cast<DataRow>().Single();
            Assert.Equal("CM-2026-118", order["ABKKDZEICH"]);
            Assert.Equal("张伟", order["HRNNAME"]);

            DataRow position = report.Tables["ABPOS"].Rows.Cast<DataRow>().Single();
            Assert.Equal("华丰印染厂", position["LSNAME1"]);
            Assert.Equal("150", position["WARWBRT"]);
            Assert.Equal("145", position["WAFBRTL"]);
            Assert.Equal("3.5", position["WALAEAEND"]);
            Assert.Equal("12.5", position["PRICE"]);
            Assert.Equal("漂白色", position["COLORDES"]);
            Assert.Equal("棉100%", position["COMPOSITION"]);
            // COMS is expected without a trailing line break, REMARK with one after every line,
            // including the last.
            Assert.Equal("手感柔软" + Environment.NewLine + "注意色差", position["COMS"]);
            Assert.Equal("先做小样" + Environment.NewLine + "客户确认后大货" + Environment.NewLine, position["REMARK"]);

            DataRow lot = report.Tables["LOT"].Rows.Cast<DataRow>().Single();
            // The expected order number is the order keys and lot with leading zeros dropped: 26,
            // 0345, 001 and 01 give 26.345.1.1.
            Assert.Equal("26.345.1.1", lot["ORDERNO"]);
            Assert.Equal("D2601", lot["WBBDPART"]);
        }

        [Fact]
        public void GetBatchAndWbbstListTheLotsAndTheRollsOfOneLot()
        {
            DataSet batches = Batches();
            Assert.Equal(new[] { "01", "02" }, batches.Tables["BATCH"].Rows.Cast<DataRow>().Select(row => row["WBBTP"].ToString()).OrderBy(lot => lot));

            DataSet rolls = data.GetWBBST(new DataSet(), Lot(batches, "01"));
            // Sorting by roll number fixes the order that the lengths are compared in.
            DataRow[] lot01 = rolls.Tables["WBBST"].Select("", "WBBSTKNR");
            Assert.Equal(new[] { 98.5m, 101m, 99.5m }, lot01.Select(row => (decimal)row["WBBISTKLG"]));
            Assert.Equal(100m, lot01[0]["WBBSSTKLG"]);
            Assert.Equal("边疵", lot01[0]["WBBBEM"]);

            // A second call on the same DataSet is expected to leave only the rolls of lot 02 in
            // WBBST, not add them to those of lot 01.
            rolls = data.GetWBBST(rolls, Lot(batches, "02"));
            Assert.Equal(new[] { "02", "02" }, rolls.Tables["WBBST"].Rows.Cast<DataRow>().Select(row => row["WBBTP"].ToString()));
        }

        [Fact]
        public void BuildDataWithoutALotRowGivesNull()
        {
            Assert.Null(data.BuildData(new DataSet(), null));
        }
    }
}
