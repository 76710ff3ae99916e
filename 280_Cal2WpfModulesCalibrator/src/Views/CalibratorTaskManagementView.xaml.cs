/*
 * Code-behind for a view based on ModuleViewBase, whose constructor only loads the paired XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Calibrator.Views.TAUTaskImportAssistant;

namespace Cal2.Wpf.Modules.Calibrator.Views
{
    /// <summary>
    /// CalibratorTaskManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class CalibratorTaskManagementView : ModuleViewBase
    {
        public CalibratorTaskManagementView()
        {
            // The generated method builds the markup's element tree.
            InitializeComponent();
        }


    }
}
