/*
 * Checks the framework pieces the report jobs rest on, against the fixture database. It covers
 * role access SQL, instance parameters turned into Query restrictions, message lookup, amounts in
 * words, and native digits in totals.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using MineRo.Classes;
using MineRo.DataBase;
using MineRo.Login;
using MineRo.Model;
using MineRo.Utility;
using PelteZa.Classes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework rules that the jobs rest on.
    /// </summary>
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            Db.Load();
        }

        private static string[] Documents(int AD_Role_ID, string sql)
        {
            // AddAccessSQL adds the role's client and organization limits for X_Order to the
            // query; the first column of each row comes back as text.
            sql = MRole.Get(Db.Context(), AD_Role_ID).AddAccessSQL(sql, "X_Order", true, true);
            return DB.ExecuteDataset(sql).Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        [Fact]
        public void AccessSqlKeepsTheRolesClientAndOrganizations()
        {
            Assert.Equal(new[] { "SO-1", "SO-2", "SO-3" }, Documents(102, "SELECT X_Order.DocumentNo FROM X_Order ORDER BY X_Order.DocumentNo"));
            // The WHERE and the descending ORDER BY survive the rewrite, so SO-1 and SO-2 come
            // back in reverse.
            Assert.Equal(new[] { "SO-2", "SO-1" }, Documents(102, "SELECT X_Order.DocumentNo FROM X_Order WHERE X_Order.GrandTotal > 80 ORDER BY X_Order.DocumentNo DESC"));
            // Role 103 sees one more order, and a positional ORDER BY is kept too.
            Assert.Equal(new[] { "SO-1", "SO-2", "SO-3", "SO-4" }, Documents(103, "SELECT X_Order.DocumentNo FROM X_Order ORDER BY 1"));
        }

        [Fact]
        public void InstanceParametersBecomeRestrictions()
        {
            Query query = Query.Get(Db.Context(), 3012, "X_Order");
            Assert.Equal(1, query.GetRestrictionCount());
            Assert.Equal("Date ordered", query.GetInfoName(0));
            Assert.Equal("02/01/2024", query.GetInfoDisplay(0));
            Assert.Equal("03/31/2024", query.GetInfoDisplay_to(0));
            string sql = "SELECT X_Order.DocumentNo FROM X_Order WHERE " + query.GetWhereClause() + " ORDER BY 1";
            // This clause carries no role filter, so SO-4 and SO-5 appear, though the engine gives
            // only SO-2 and SO-3 for the same instance.
            Assert.Equal(new[] { "SO-2", "SO-3", "SO-4", "SO-5" }, DB.ExecuteDataset(sql).Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(0, Query.Get(Db.Context(), 3012, "X_Line").GetRestrictionCount());
        }

        [Fact]
        public void MessagesComeInTheLanguageOrFallBack()
        {
            Assert.Equal("Amount", Msg.GetMsg("en_US", "Amount"));
            Assert.Equal("Betrag", Msg.GetMsg("de_DE", "Amount"));
            Assert.Equal("NoSuchKey", Msg.GetMsg("de_DE", "NoSuchKey"));
            // The key is returned under de_DE even though English has a text for it: the lookup
            // does not fall back to English.
            Assert.Equal("ProcessNoProcedure", Msg.GetMsg("de_DE", "ProcessNoProcedure"));
            // ParseTranslation replaces @Amount@ with the message in the context's language.
            Assert.Equal("Betrag: 5, No procedure", Msg.ParseTranslation(Db.Context("de_DE"), "@Amount@: 5, ") + Msg.GetMsg(Db.Context(), "ProcessNoProcedure"));
        }

        [Fact]
        public void AmountsInWords()
        {
            Language language = Language.GetLanguage("en_US");
            Assert.Equal("One Thousand Two Hundred Thirty Four and 50/100", Msg.GetAmtInWords(language, "1234.50"));
            Assert.Equal("Two Million Fifteen", Msg.GetAmtInWords(language, "2000015"));
            Assert.Equal("Zero", Msg.GetAmtInWords(language, "0"));
        }

        [Fact]
        public void TotalsShowNativeDigitsWhenAsked()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            CultureInfo arabic = new CultureInfo("ar-IQ");
            arabic.NumberFormat.NativeDigits = new[] { "٠", "١", "٢", "٣", "٤", "٥", "٦", "٧", "٨", "٩" };
            arabic.NumberFormat.NumberGroupSeparator = ",";
            Thread.CurrentThread.CurrentCulture = arabic;
            try
            {
                // The constructor flag switches the static formatting to native digits, and the
                // false call turns it back off for later tests.
                new GroupItemsCalculations(true);
                Assert.Equal("١,٢٣٤.٥", GroupItemsCalculations.GetFormatedValue("1234.5"));
                new GroupItemsCalculations(false);
                Assert.Equal("1,234.5", GroupItemsCalculations.GetFormatedValue("1234.5"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
