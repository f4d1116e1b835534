// Stand-in for Telerik UI for WPF (Telerik.Windows.Documents.Layout): declarations only, members throw
// NotSupportedException, WPF does not run here.
using Telerik.Windows.Documents.DocumentStructure;

namespace Telerik.Windows.Documents.Layout
{
    public enum RadTextAlignment { Left, Center, Right }

    public enum RadVerticalAlignment { Center }

    public enum RadHorizontalAlignment { Center }

    public partial class DocumentLayoutBox
    {
        public DocumentStructureCollection ChildLayoutBoxes { get => throw StandIn.Fail(); }
    }

    public partial class SectionLayoutBox
    {
        public int PageNumber { get => throw StandIn.Fail(); }
    }

    public partial struct Padding
    {
        public int Top { get => throw StandIn.Fail(); }
        public int Bottom { get => throw StandIn.Fail(); }
        public int Vertical { get => throw StandIn.Fail(); }
    }
}
