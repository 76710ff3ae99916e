/*
 * Declares a MetroWindow registered under an ExportUIVisualizer key whose constructor only calls
 * InitializeComponent, so its content is built entirely from the XAML markup.
 */
namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using System.ComponentModel.Composition;

    using Cal2.Windows.UI;
    using Cal2.Metro.Controls;

    [ExportUIVisualizer("Cal2UI_PressureTestProgram_AneroidBarometerConfirmEnvironmentalInformationView")]
    public partial class ConfirmEnvironmentalInformationView : MetroWindow
    {
        public ConfirmEnvironmentalInformationView()
        {
            this.InitializeComponent();
        }
    }
}
