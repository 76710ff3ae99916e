/*
 * Code-behind for a MetroWindow exported through ExportUIVisualizer under a string key. It only
 * loads its XAML and carries no MEF creation policy attribute.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.ComponentModel.Composition;
using System.Windows.Markup;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    [ExportUIVisualizer("Cal2UI_TemperatureTestProgram_UcReferenceRtpTestView")]
    public partial class UcReferenceRtpTestView : MetroWindow
    {
        public UcReferenceRtpTestView()
        {
            InitializeComponent();
        }
    }
}
