/*
 * Code-behind for the user control ImportTaskSwitchDataView, whose constructor only loads the
 * paired XAML through InitializeComponent.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.Controls
{
    /// <summary>
    /// ImportTaskSwitchDataView.xaml 的交互逻辑
    /// </summary>
    public partial class ImportTaskSwitchDataView : UserControl
    {
        public ImportTaskSwitchDataView()
        {
            // The generated method builds the markup's element tree.
            InitializeComponent();
        }
    }


}
