/*
 * A WPF user control whose code-behind only builds its visual tree from the paired XAML markup; it
 * adds no behavior of its own, so its appearance and bindings live entirely in the markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using Selbera.DynamicDataDisplay.Controls.Charts;
using System.Windows.Controls.Primitives;
namespace Selbera.DynamicDataDisplay.Controls.Charts
{
    /// <summary>
    /// Interaction logic for TimeAxisLineAdditionalChart_Extra.xaml
    /// </summary>
    public partial class TimeAxisLineAdditionalChart_Extra : System.Windows.Controls.UserControl
    {
        public TimeAxisLineAdditionalChart_Extra()
        {
            // InitializeComponent loads the XAML and connects its named elements, so any later
            // constructor code using those elements must come after this call.
            InitializeComponent();
        }
    }
}
