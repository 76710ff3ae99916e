/*
 * A MetroWindow whose code-behind only calls InitializeComponent to build the XAML content; the
 * class carries an ExportUIVisualizer string key.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for CalculateCompensationCableCorrectionValueView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Calculate_CompensationCable_CorrectionValue_View")]
    public partial class CalculateCompensationCableCorrectionValueView : MetroWindow
    {
        public CalculateCompensationCableCorrectionValueView()
        {
            InitializeComponent();
        }
    }
}
