/*
 * Carries one report run. The constructor stores the process, table, record and instance IDs
 * through the ProcessInfo setters and keeps the requested page, page size and client here. The
 * chosen report format is set on it after construction, and the run reports back through
 * SetSummary, which records a summary text and optionally an error flag.
 */
using MineRo.ProcessEngine;

namespace MineRo.ReportComposer
{
    /// <summary>
    /// Process info of a report run: the page asked for, the client and what the run reports back.
    /// </summary>
    public class ReportInfo : ProcessInfo
    {
        private string _title = null;
        private string _className = null;
        private string _summary = null;
        private bool _error = false;
        /// <summary>
        /// Nullable, so a run can carry no client; ReportFromatWrapper passes the context's client
        /// ID.
        /// </summary>
        private int? _AD_Client_ID = null;
        private int _pageNumber = 0;
        private int _pageSize = 0;
        private string _recIds = null;
        /// <summary>
        /// Stays 0 until SetAD_ReportFormat_ID is called.
        /// </summary>
        private int _AD_ReportFormat_ID = 0;

        /// <summary>
        /// ReportFromatWrapper reads and writes this property directly and copies it onto
        /// ComposeReport.
        /// </summary>
        public bool PrintAllPages { get; set; }

        public ReportInfo(string title, int AD_Process_ID, int AD_Table_ID, int Record_ID, int AD_PInstance_ID,
            int pageNumber, int pageSize, int? AD_Client_ID)
        {
            _title = title;
            SetAD_Process_ID(AD_Process_ID);
            SetTable_ID(AD_Table_ID);
            SetRecord_ID(Record_ID);
            SetAD_PInstance_ID(AD_PInstance_ID);
            _pageNumber = pageNumber;
            _pageSize = pageSize;
            _AD_Client_ID = AD_Client_ID;
        }

        public int? GetAD_Client_ID()
        {
            return _AD_Client_ID;
        }

        public int GetPageNumber()
        {
            return _pageNumber;
        }

        public int GetPageSize()
        {
            return _pageSize;
        }

        public string GetRecIds()
        {
            return _recIds;
        }

        /// <summary>
        /// The report format ReportComposerCtl.Process chose: the process's own, or the one of the record's document type.
        /// </summary>
        public void SetAD_ReportFormat_ID(int AD_ReportFormat_ID)
        {
            _AD_ReportFormat_ID = AD_ReportFormat_ID;
        }

        public int GetAD_ReportFormat_ID()
        {
            return _AD_ReportFormat_ID;
        }

        public void SetTitle(string title)
        {
            _title = title;
        }

        public void SetClassName(string className)
        {
            _className = className;
        }

        public string GetSummary()
        {
            return _summary;
        }

        /// <summary>
        /// Leaves the error flag as the last two-argument call set it, which is false at first.
        /// </summary>
        public void SetSummary(string summary)
        {
            _summary = summary;
        }

        public void SetSummary(string summary, bool error)
        {
            _summary = summary;
            _error = error;
        }
    }
}
