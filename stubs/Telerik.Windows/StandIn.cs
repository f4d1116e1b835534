// Stand-in for Telerik UI for WPF (RadRichTextBox, its document model, Xaml/Pdf format providers, fields):
// declarations only, members throw NotSupportedException, WPF does not run here.
using System;

namespace Telerik.Windows
{
    internal static partial class StandIn
    {
        internal static NotSupportedException Fail()
        {
            return new NotSupportedException("Telerik UI for WPF is not available: this stand-in only declares its API.");
        }
    }
}
