using iTextSharp.text.pdf;

namespace PelteZa.Classes
{
    /// <summary>
    /// Page events of the merged PDF (MergePdf); the helper's defaults do nothing on any event.
    /// </summary>
    public class PdfPageEvents : PdfPageEventHelper
    {
    }
}
