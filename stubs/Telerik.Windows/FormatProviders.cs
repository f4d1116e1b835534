// Stand-in for Telerik UI for WPF (Telerik.Windows.Documents.FormatProviders.Xaml and .Pdf): declarations
// only, members throw NotSupportedException, WPF does not run here.
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Xaml
{
    public partial class XamlFormatProvider
    {
        public XamlFormatProvider() { throw StandIn.Fail(); }
        public RadDocument Import(string input) { throw StandIn.Fail(); }
        public string Export(RadDocument document) { throw StandIn.Fail(); }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Pdf
{
    public partial class PdfFormatProvider
    {
        public PdfFormatProvider() { throw StandIn.Fail(); }
        public byte[] Export(RadDocument document) { throw StandIn.Fail(); }
    }
}
