/*
 * UserControl code-behind for the UUT info page. Besides the constructor that loads its XAML, it
 * defines nothing.
 */
using System.Windows.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Windows.UI;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    public partial class UUTInfoPageView : UserControl
    {
        public UUTInfoPageView()
        {
            InitializeComponent();
        }
    }
}
