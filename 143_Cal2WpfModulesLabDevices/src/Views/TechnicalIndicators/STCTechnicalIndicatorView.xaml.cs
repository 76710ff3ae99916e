/*
 * Code-behind for the STC technical indicator user control; its constructor only loads the
 * XAML-defined layout.
 */
using Cal2.MetrologyBase;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views.TechnicalIndicators
{
    /// <summary>
    /// STCTechnicalIndicatorView.xaml 的交互逻辑
    /// </summary>
    public partial class STCTechnicalIndicatorView : UserControl
    {
        public STCTechnicalIndicatorView()
        {
            InitializeComponent();
        }
    }
}
