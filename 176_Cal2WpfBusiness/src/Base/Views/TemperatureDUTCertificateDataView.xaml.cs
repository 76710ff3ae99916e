/*
 * Code-behind for a MetroWindow with an ExportUIVisualizer key; the constructor only loads the
 * content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// TemperatureDUTCertificateDataView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TemperatureDUTCertificateDataView")]
    public partial class TemperatureDUTCertificateDataView : MetroWindow
    {
        public TemperatureDUTCertificateDataView()
        {
            InitializeComponent();
        }
    }
}
