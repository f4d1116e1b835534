/*
 * Drives a report run in two steps. First, Init or Inits has ReportComposerCtl.Process fill the
 * data set and record count, working on the shared ReportInfo. Then GetReportData passes the
 * format, data set, context and that info to ComposeReport and adds the count to its result.
 * Before Init runs, the data set is null.
 */
using System.Data;
using System.IO;
using System.Web.Hosting;
using IxveMex.DataContracts;
using MineRo.Classes;
using MineRo.ReportComposer;
using MineRo.Utility;

namespace PelteZa.Classes
{
    /// <summary>
    /// Runs a report process instance: its data set through ReportComposerCtl, then the report composed from it.
    /// </summary>
    public class ReportFromatWrapper
    {
        private Ctx _ctx = null;
        private ReportInfo _pi = null;
        /// <summary>
        /// Passed to ComposeReport as SaveALL; the shorter constructor leaves it false.
        /// </summary>
        private bool _saveAll = false;
        private DataSet _ds = null;
        private int _totalRecords = 0;

        public bool PrintAllPages
        {
            // The value is kept on the ReportInfo rather than here, so it travels with _pi.
            get { return _pi.PrintAllPages; }
            set { _pi.PrintAllPages = value; }
        }

        public bool IsCsv { get; set; }

        public ReportFromatWrapper(Ctx ctx, string name, int AD_Process_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size, int AD_PInstance_ID)
            : this(ctx, name, AD_Process_ID, AD_Table_ID, Record_ID, pageNumber, page_Size, AD_PInstance_ID, false)
        {
        }

        public ReportFromatWrapper(Ctx ctx, string name, int AD_Process_ID, int AD_Table_ID, int Record_ID, int pageNumber, int page_Size, int AD_PInstance_ID, bool saveAll)
        {
            _ctx = ctx;
            _saveAll = saveAll;
            _pi = new ReportInfo(name, AD_Process_ID, AD_Table_ID, Record_ID, AD_PInstance_ID, pageNumber, page_Size, ctx.GetAD_Client_ID());
        }

        public void Init(bool isDirectPrint)
        {
            // Replaces the data set and count from any earlier call.
            _ds = new ReportComposerCtl().Process(_pi, _ctx, out _totalRecords);
        }

        public DataSet Inits(bool isDirectPrint, out int totalRecords)
        {
            Init(isDirectPrint);
            totalRecords = _totalRecords;
            return _ds;
        }

        public ReportData GetReportData()
        {
            ComposeReport composer = new ComposeReport();
            composer.IsCsv = IsCsv;
            composer.SaveALL = _saveAll;
            composer.PrintAllPages = PrintAllPages;
            // The format ID is read from _pi and is still 0 if nothing has set it.
            ReportData data = composer.GetReport(_pi.GetAD_ReportFormat_ID(), _ds, _ctx, _pi);
            data.TotalRecords = _totalRecords;
            return data;
        }

        /// <summary>
        /// Saves the bytes as TempDownload\temp_N.pdf (temp_N.csv when isPdf is false) under the site and returns that path from TempDownload on.
        /// </summary>
        public string GetReportFilePath(bool isPdf, ref byte[] bytes)
        {
            string filePath = HostingEnvironment.ApplicationPhysicalPath + "TempDownload";
            // The folder is made on first use, and later calls write into it.
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            // The file name takes the value of CommonFunctions.CurrentTimeMillis, and the
            // extension follows isPdf.
            string path = filePath + @"\temp_" + CommonFunctions.CurrentTimeMillis() + (isPdf ? ".pdf" : ".csv");
            File.WriteAllBytes(path, bytes);
            // A full path ending in \TempDownload\temp_N.pdf becomes TempDownload\temp_N.pdf, a
            // path relative to the site folder.
            return path.Substring(path.IndexOf("TempDownload"));
        }
    }
}
