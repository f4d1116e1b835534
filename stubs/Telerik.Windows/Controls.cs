// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): declarations only, members throw
// NotSupportedException, WPF does not run here.
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Controls
{
    public partial class RadRichTextBox : System.Windows.Controls.Control
    {
        public RadRichTextBox() { throw StandIn.Fail(); }
        public RadDocument Document { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public void DeleteTable(Table table) { throw StandIn.Fail(); }
        public void ChangeTableGridColumnWidth(Table table, int gridColumnIndex, TableWidthUnit width) { throw StandIn.Fail(); }
        public void UpdateEditorLayout() { throw StandIn.Fail(); }
    }
}
