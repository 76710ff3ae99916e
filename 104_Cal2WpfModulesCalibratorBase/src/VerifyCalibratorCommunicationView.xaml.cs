/*
 * A MetroWindow tagged by ExportUIVisualizer with a string key; apart from loading its XAML in the
 * constructor, it holds no logic.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// VerifyCalibratorCommunicationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Settings_TaskManagement_VerifyCalibratorCommunicationView")]
    public partial class VerifyCalibratorCommunicationView : MetroWindow
    {
        public VerifyCalibratorCommunicationView()
        {
            InitializeComponent();
        }
    }
}
