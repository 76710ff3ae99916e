/*
 * Code-behind for a user control that only loads its XAML layout; it adds no logic of its own.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TechnicalIndicators
{
    using Cal2.Wpf.Modules.LabDevices.ViewModels;
    using System.Windows.Controls;

    /// <summary>
    /// HygroGaugeIndicatorView.xaml 的交互逻辑
    /// </summary>
    public partial class HygroGaugeIndicatorView : UserControl
    {
        public HygroGaugeIndicatorView()
        {
            this.InitializeComponent();
        }
    }
}
