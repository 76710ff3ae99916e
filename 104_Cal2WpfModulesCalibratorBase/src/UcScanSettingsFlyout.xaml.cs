/*
 * A Flyout whose constructor only builds its XAML-defined content, adding no logic or members of
 * its own.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// UcScanSettingsFlyout.xaml 的交互逻辑
    /// </summary>
    public partial class UcScanSettingsFlyout : Flyout
    {
        public UcScanSettingsFlyout()
        {
            InitializeComponent();
        }
    }
}
