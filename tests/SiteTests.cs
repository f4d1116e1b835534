/*
 * Drives the running site over HTTP and its ReportComposer service over a SOAP channel, after
 * loading the database and copying report definition files into the site. Pages are checked by
 * their markup, and PDFs by the literal strings in their content streams read through Db.PdfText.
 * Failures are checked through the site's trace log and through whether the site keeps answering.
 * The last case asks PostgreSQL whether any connection is left idle inside a transaction.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.ServiceModel;
using IxveMex.DataContracts;
using IxveMex.FentaDex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs as the started site (bash run.sh test starts it on 127.0.0.1:8080) serves them.
    /// </summary>
    public class SiteTests
    {
        private const string Site = "http://127.0.0.1:8080/";
        private static readonly HttpClient client = new HttpClient();
        private const string OrderForm = "AD_Process_ID=2002&AD_PInstance_ID=3011&AD_Table_ID=900&Record_ID=1&pageNumber=1&page_Size=10";

        public SiteTests()
        {
            Db.Load();
            // Both definition files are copied before every test, overwriting any older copies.
            string reports = Path.Combine(Db.Root, "site", "CReports", "TelerikReports");
            Directory.CreateDirectory(reports);
            foreach (string file in new[] { "orders.xml", "lines.xml" })
                File.Copy(Path.Combine(Db.Root, "tests", "data", file), Path.Combine(reports, file), true);
        }

        private static string Get(string url)
        {
            // Blocks on the call with Result; a failing status fails the test with the URL and
            // code in its message.
            HttpResponseMessage response = client.GetAsync(Site + url).Result;
            Assert.True(response.IsSuccessStatusCode, url + ": " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        private static string Post(string url, string form)
        {
            HttpResponseMessage response = client.PostAsync(Site + url, new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
            Assert.True(response.IsSuccessStatusCode, url + ": " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void IndexPages()
        {
            Assert.Contains("<h2>TelerikReport</h2>", Get("RALBEVIO/TelerikReport/Index"));
            Assert.Contains("<h2>NORRATIX</h2>", Get("NORRATIX/ReportCom/Index"));
        }

        [Fact]
        public void LoadViewStartsTheViewerWithTheAreasBundle()
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Site + "RALBEVIO/TelerikReport/LoadView?pInstanceID=3001&AD_Table_ID=900&windowNo=1");
            // The page is requested with a Referrer, and its serviceUrl is expected to carry the
            // site's own address.
            request.Headers.Referrer = new System.Uri(Site);
            string page = client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("<script src=\"/Areas/RALBEVIO/ReportViewer/js/telerikReportViewer-10.0.16.204.min.js\"></script>", page);
            Assert.Contains("serviceUrl: \"http://127.0.0.1:8080/api/reports\"", page);
            // The report ID joins the instance, the table and the signed-in role 102 with
            // underscores.
            Assert.Contains("report: \"3001_900_102\"", page);
            Assert.Contains("telerik_ReportViewer", Get("Areas/RALBEVIO/ReportViewer/js/telerikReportViewer-10.0.16.204.min.js"));
        }

        [Theory]
        [InlineData("3001_900", "(SO-1)", "(SO-2)")]
        [InlineData("3002_900", "(SO-2)", "(SO-3)")]
        [InlineData("3003_900", "(SO-3)", "(SO-1)")]
        [InlineData("3004_900", "(SO-3)", "(SO-2)")]
        [InlineData("3005_900", "(SO-2)", "(SO-5)")]
        public void GeneratePdfWritesTheInstancesRows(string instance, string shown, string notShown)
        {
            // The answer is a JSON string whose content is itself a JSON string, so it is decoded
            // twice to get the relative path.
            string path = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Get("RALBEVIO/TelerikReport/GeneratePdf?pInstanceID=" + instance)));
            Assert.StartsWith(@"TempDownload\temp_", path);
            // The backslashes of the returned path become slashes before it is joined to the site
            // folder.
            string text = Db.PdfText(File.ReadAllBytes(Path.Combine(Db.Root, "site", path.Replace('\\', '/'))));
            // Text in raw content streams sits in parentheses as PDF literal strings, hence the
            // brackets.
            Assert.Contains(shown, text);
            Assert.DoesNotContain(notShown, text);
            Assert.DoesNotContain("(SO-4)", text);
            Assert.Contains("(Lines)", text);
            Assert.Contains("(20)", text);
        }

        [Fact]
        public void ReportServiceAnswersThePdfWithTheSignedInRolesAccess()
        {
            // The ID names role 103, which can see SO-4, yet SO-4 must not appear: access follows
            // the signed-in role, not the last part of the ID.
            HttpResponseMessage response = client.GetAsync(Site + "api/reports/Document/3002_900_103").Result;
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            string text = Db.PdfText(response.Content.ReadAsByteArrayAsync().Result);
            Assert.Contains("(SO-1)", text);
            Assert.DoesNotContain("(SO-4)", text);
            Assert.DoesNotContain("(SO-5)", text);
        }

        [Fact]
        public void ComposerExportsEndInTheActionsOwnCatchAndTheSiteKeepsServing()
        {
            // ExecuteReport must answer an empty string encoded twice as JSON, and
            // ExecuteReportforCsv the word null encoded once; the index request then shows the
            // site still serves.
            Assert.Equal("\"\\\"\\\"\"", Post("NORRATIX/ReportCom/ExecuteReport", OrderForm + "&Name=Order&printAllPages=true"));
            Assert.Equal("\"null\"", Post("NORRATIX/ReportCom/ExecuteReportforCsv", OrderForm + "&_Name=Order&saveAll=true"));
            Assert.Contains("<h2>NORRATIX</h2>", Get("NORRATIX/ReportCom/Index"));
        }

        private static ReportData Call(bool fromClient, params string[] context)
        {
            return Call(fromClient, 2002, 3011, 1, 10, context);
        }

        private static ReportData Call(bool fromClient, int AD_Process_ID, int AD_PInstance_ID, int Record_ID, int page_Size, params string[] context)
        {
            Dictionary<string, string> ctx = new Dictionary<string, string> { { "#AD_Client_ID", "11" }, { "#AD_Org_ID", "0" },
                { "#AD_Role_ID", "102" }, { "#AD_User_ID", "100" }, { "#AD_Language", "en_US" } };
            // context holds key and value pairs that override or add entries of the default
            // context.
            for (int i = 0; i < context.Length; i += 2)
                ctx[context[i]] = context[i + 1];
            // 1 << 24 allows replies of up to 16,777,216 bytes.
            ChannelFactory<IReportComposer> factory = new ChannelFactory<IReportComposer>(new BasicHttpBinding { MaxReceivedMessageSize = 1 << 24 },
                Site + "IxveMex/FentaDex/ReportComposer.svc");
            IReportComposer service = factory.CreateChannel();
            try
            {
                return fromClient ? service.ExecuteReportFromClient(ctx, AD_Process_ID, "Order", AD_PInstance_ID, 900, Record_ID, 1, page_Size)
                    : service.ExecuteReport(ctx, AD_Process_ID, "Order", AD_PInstance_ID, 900, Record_ID, 1, page_Size);
            }
            finally
            {
                // Closing the factory in finally also closes the channel it created, even when the
                // call throws.
                factory.Close();
            }
        }

        [Fact]
        public void ServiceGivesTheDataSetAsXmlInTheCallsLanguage()
        {
            ReportData data = Call(true);
            // Data holds the DataSet as XML with lower-case element names.
            Assert.Contains("<documentno>SO-1</documentno>", data.Data);
            Assert.Contains("<docstatus>Completed</docstatus>", data.Data);
            Assert.Contains("<note>first</note>", data.Data);
            Assert.Contains("<docstatus>Abgeschlossen</docstatus>", Call(true, "Report_Lang", "de_DE").Data);
            Assert.Contains("<docstatus>Abgeschlossen</docstatus>", Call(true, "#AD_Language", "de_DE").Data);
        }

        [Fact]
        public void ServiceComposedReportEndsInItsCatchAndServesOn()
        {
            // Composing grid process 2003 fails inside the service: no stream comes back, but the
            // count of 3 still does.
            ReportData data = Call(false, 2003, 3021, 0, 2);
            Assert.Null(data.Stream);
            Assert.Equal(3, data.TotalRecords);
            // A later call is still answered, here with a total of 0.
            Assert.Equal(0, Call(true).TotalRecords);
            Assert.Contains("Error in composing report", File.ReadAllText(Path.Combine(Db.Root, "site", "trace.log")));
        }

        [Fact]
        public void SiteConnectionsAreNotLeftInATransaction()
        {
            Call(false);
            Post("NORRATIX/ReportCom/ExecuteReportforCsv", OrderForm + "&_Name=Order&saveAll=true");
            // count(*) is a bigint, hence 0L; a connection left idle in a transaction by the two
            // calls above would raise it.
            Assert.Equal(0L, MineRo.DataBase.DB.ExecuteScalar("SELECT count(*) FROM pg_stat_activity WHERE datname = 'enterprise' AND state = 'idle in transaction'"));
        }
    }
}
