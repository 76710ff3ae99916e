/*
 * Code-behind for CalibrationSettingView, a ModuleViewBase with no visualizer export; the
 * constructor only loads its XAML markup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;


using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.Settings.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Helpers;
using Cal2.Windows.UI;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Settings.Views
{
    public partial class CalibrationSettingView : ModuleViewBase
    {
        public CalibrationSettingView()
        {
            // Named XAML elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
