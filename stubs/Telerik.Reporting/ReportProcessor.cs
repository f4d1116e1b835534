// Stand-in for the Telerik Reporting report processor, which is not available here: renders a report as a plain PDF
// (iTextSharp): the report's name, then each table of its DataSource DataSet (column headers and rows), then the
// same for the report of each of its subreports, in document order. PDF is the only format it writes.
using System.Collections;
using System.Data;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Telerik.Reporting.Processing
{
    public class ReportProcessor
    {
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            // Only an InstanceReportSource holding a Report is handled, and format and deviceInfo
            // go unused, so every call yields PDF; the Telerik processor also takes type and URI
            // report sources and renders in the format it is given.
            Report report = (Report)((InstanceReportSource)reportSource).ReportDocument;
            using (MemoryStream stream = new MemoryStream())
            {
                Document document = new Document(PageSize.A4, 36, 36, 36, 36);
                PdfWriter.GetInstance(document, stream);
                document.Open();
                WriteReport(document, report);
                document.Close();
                return new RenderingResult(report.Name, "pdf", stream.ToArray());
            }
        }

        private static void WriteReport(Document document, Report report)
        {
            document.Add(new Paragraph(report.Name, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14)));
            DataSet data = report.DataSource as DataSet;
            if (data != null)
            {
                foreach (DataTable table in data.Tables)
                {
                    PdfPTable pdfTable = new PdfPTable(table.Columns.Count);
                    pdfTable.WidthPercentage = 100;
                    pdfTable.SpacingBefore = 6;
                    pdfTable.HeaderRows = 1;
                    foreach (DataColumn column in table.Columns)
                    {
                        pdfTable.AddCell(new Phrase(column.ColumnName, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 9)));
                    }
                    foreach (DataRow row in table.Rows)
                    {
                        foreach (object value in row.ItemArray)
                        {
                            pdfTable.AddCell(new Phrase(value.ToString(), FontFactory.GetFont(FontFactory.HELVETICA, 9)));
                        }
                    }
                    document.Add(pdfTable);
                }
            }
            foreach (ReportItemBase item in report.Items.Find(typeof(SubReport), true))
            {
                InstanceReportSource source = ((SubReport)item).ReportSource as InstanceReportSource;
                if (source != null)
                {
                    WriteReport(document, (Report)source.ReportDocument);
                }
            }
        }
    }

    public class RenderingResult
    {
        public RenderingResult(string documentName, string extension, byte[] documentBytes)
        {
            DocumentName = documentName;
            Extension = extension;
            DocumentBytes = documentBytes;
        }

        public string DocumentName { get; private set; }

        public string Extension { get; private set; }

        public byte[] DocumentBytes { get; private set; }
    }
}
