/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it holds
 * no logic of its own.
 */
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// UcCalibratorManagement.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalibratorManagement : UserControl
    {
        public UcCalibratorManagement()
        {
            InitializeComponent();
        }
    }
}
