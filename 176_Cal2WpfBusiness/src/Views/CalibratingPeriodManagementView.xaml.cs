/*
 * Code-behind for a Metro-style window that is exported as a UI visualizer under the key
 * "CalibratingPeriodManagementView" and does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// CalibratingPeriodManagementView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("CalibratingPeriodManagementView")]
    public partial class CalibratingPeriodManagementView : MetroWindow
    {
        public CalibratingPeriodManagementView()
        {
            this.InitializeComponent();
        }
    }
}
