/*
 * Runs the report data engine through ReportFromatWrapper against the fixture database. The tests
 * check the tables, rows and display values of the returned DataSet and the total it reports. Each
 * case fixes a process, an instance and a record, and some change the context first to switch
 * format or language.
 */
using System.Data;
using System.Linq;
using MineRo.Utility;
using PelteZa.Classes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The report data engine as ReportFromatWrapper runs it (ReportComposerCtl.Process), on the fixture's instances.
    /// </summary>
    public class EngineTests
    {
        public EngineTests()
        {
            // Load fills the database only on its first call in the process.
            Db.Load();
        }

        private static DataSet Run(Ctx ctx, int AD_Process_ID, int AD_PInstance_ID, int Record_ID, out int total, int pageNumber = 1, int pageSize = 10)
        {
            // Table 900 and the name test are fixed; Inits returns the DataSet and, as the paged
            // case shows, sets total to the full row count.
            return new ReportFromatWrapper(ctx, "test", AD_Process_ID, 900, Record_ID, pageNumber, pageSize, AD_PInstance_ID).Inits(false, out total);
        }

        private static string[] Column(DataSet ds, string table, string column)
        {
            return ds.Tables[table].Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        [Fact]
        public void RecordLimitsEachChildLevelToItsParentsKeys()
        {
            int total;
            DataSet ds = Run(Db.Context(), 2002, 3011, 1, out total);
            Assert.Equal(new[] { "SO-1" }, Column(ds, "X_Order", "DocumentNo"));
            // The partner column holds the partner's name and DocStatus its list text, not the
            // stored keys.
            Assert.Equal(new[] { "Alpha" }, Column(ds, "X_Order", "C_BPartner_ID"));
            Assert.Equal(new[] { "Completed" }, Column(ds, "X_Order", "DocStatus"));
            Assert.Equal(new[] { "10", "20" }, Column(ds, "X_Line", "Line"));
            Assert.Equal(new[] { "first" }, Column(ds, "X_Detail", "Note"));
            // C_BPartner > X_Order > X_Line: the grandchild's parent name sorts above the child's
            ds = Run(Db.Context(), 2006, 3041, 1, out total);
            Assert.Equal(new[] { "SO-1" }, Column(ds, "X_Order", "DocumentNo"));
            Assert.Equal(new[] { "10", "20" }, Column(ds, "X_Line", "Line"));
        }

        [Fact]
        public void WithoutRecordTheInstanceParametersAndRoleFilter()
        {
            int total;
            DataSet ds = Run(Db.Context(), 2002, 3012, 0, out total);
            // With Record_ID 0 the instance's date parameters and role 102's access choose the
            // orders, so SO-4 and SO-5, which pass the dates, drop out.
            Assert.Equal(new[] { "SO-2", "SO-3" }, Column(ds, "X_Order", "DocumentNo"));
            Assert.Equal(new[] { "10", "10" }, Column(ds, "X_Line", "Line"));
            // The notes are sorted because their row order is not checked.
            Assert.Equal(new[] { "second", "third" }, Column(ds, "X_Detail", "Note").OrderBy(n => n).ToArray());
        }

        [Fact]
        public void DocumentTypeFormatReplacesTheProcessFormatWhenAsked()
        {
            int total;
            Ctx ctx = Db.Context();
            Assert.True(Run(ctx, 2002, 3013, 2, out total).Tables.Contains("X_Line"));
            // FetchingDocReport set to N makes the engine take the document type's format, which
            // has no X_Line table and shows record 2 as Drafted.
            ctx.SetContext("FetchingDocReport", "N");
            DataSet ds = Run(ctx, 2002, 3013, 2, out total);
            Assert.False(ds.Tables.Contains("X_Line"));
            Assert.Equal(new[] { "Drafted" }, Column(ds, "X_Order", "DocStatus"));
        }

        [Fact]
        public void ListsOutsideTheBaseLanguageComeTranslated()
        {
            int total;
            Ctx ctx = Db.Context("de_DE");
            // Under de_DE the DocStatus list text comes translated for both the process format and
            // the document type format.
            Assert.Equal(new[] { "Abgeschlossen" }, Column(Run(ctx, 2002, 3011, 1, out total), "X_Order", "DocStatus"));
            ctx.SetContext("FetchingDocReport", "N");
            Assert.Equal(new[] { "Entwurf" }, Column(Run(ctx, 2002, 3013, 2, out total), "X_Order", "DocStatus"));
        }

        [Fact]
        public void GridFormatIsPagedAndCounted()
        {
            int total;
            DataSet ds = Run(Db.Context(), 2003, 3021, 0, out total, 2, 2);
            Assert.Equal(new[] { "SO-1" }, Column(ds, "X_Order", "DocumentNo"));
            // Page 2 of size 2 holds only the third of the 3 orders, while total still counts all
            // 3.
            Assert.Equal(3, total);
        }

        [Fact]
        public void FinancialFormatGivesTheInstanceRowsInLineOrder()
        {
            int total;
            DataSet ds = Run(Db.Context(), 2004, 3031, 0, out total);
            Assert.Equal(new[] { "Assets", "Liabilities" }, Column(ds, "T_Report", "Name"));
            Assert.Equal(2, total);
        }

        [Fact]
        public void NoInstanceGivesNoData()
        {
            int total;
            Assert.Null(Run(Db.Context(), 2002, 0, 1, out total));
            Assert.Equal(0, total);
        }
    }
}
