using System;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;
using MineRo.Utility;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The database (started by run.sh) loaded with tests/data/fixture.sql, and what the tests share.
    /// </summary>
    public static class Db
    {
        public const string Setting = "Data Source=127.0.0.1:5432/enterprise;User ID=enterprise;Password=enterprise";
        public static readonly string Root = FindRoot();
        private static bool loaded;

        public static void Load()
        {
            if (loaded)
                return;
            MineRo.ConnectionInfo.Get().SetAttributes(Setting);
            using (NpgsqlConnection con = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=enterprise;Username=enterprise;Password=enterprise"))
            {
                con.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(Root, "tests", "data", "fixture.sql")), con).ExecuteNonQuery();
            }
            loaded = true;
        }

        /// <summary>The signed-in context of client 11 with role 102, as the host's sign-in stand-in gives it.</summary>
        public static Ctx Context(string language = "en_US")
        {
            Ctx ctx = new Ctx();
            ctx.SetContext("#AD_Client_ID", "11");
            ctx.SetContext("#AD_Org_ID", "0");
            ctx.SetContext("#AD_Role_ID", "102");
            ctx.SetContext("#AD_User_ID", "100");
            ctx.SetContext("#AD_Language", language);
            return ctx;
        }

        /// <summary>The text shown on every page of a PDF (the literal strings of its content streams).</summary>
        public static string PdfText(byte[] pdf)
        {
            PdfReader reader = new PdfReader(pdf);
            StringBuilder text = new StringBuilder();
            for (int page = 1; page <= reader.NumberOfPages; page++)
                text.Append(Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(page)));
            return text.ToString();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "run.sh")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
