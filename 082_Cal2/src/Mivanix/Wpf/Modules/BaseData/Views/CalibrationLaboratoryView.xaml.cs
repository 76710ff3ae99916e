/*
 * Code-behind for a module view derived from ModuleViewBase. The constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    /// <summary>
    /// CalibrationLaboratoryView.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationLaboratoryView : ModuleViewBase
    {
        public CalibrationLaboratoryView()
        {
            InitializeComponent();
        }
    }
}
