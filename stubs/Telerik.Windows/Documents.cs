// Stand-in for Telerik UI for WPF (Telerik.Windows.Documents): declarations only, members throw
// NotSupportedException, WPF does not run here.
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents
{
    public partial class DocumentPosition
    {
        public DocumentPosition(RadDocument document) { throw StandIn.Fail(); }
        public void SetPosition(PointF point) { throw StandIn.Fail(); }
        public SectionLayoutBox GetCurrentSectionBox() { throw StandIn.Fail(); }
    }
}
