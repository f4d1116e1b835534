// Stand-in for Telerik UI for WPF (Telerik.Windows.Documents.DocumentStructure): declarations only,
// members throw NotSupportedException, WPF does not run here.
using Telerik.Windows.Documents.Layout;

namespace Telerik.Windows.Documents.DocumentStructure
{
    public partial class DocumentStructureCollection
    {
        public int Count { get => throw StandIn.Fail(); }
        public static int GetChildrenCount(DocumentLayoutBox box) { throw StandIn.Fail(); }
    }
}
