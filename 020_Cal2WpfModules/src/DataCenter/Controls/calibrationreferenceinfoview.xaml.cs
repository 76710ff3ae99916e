/*
 * Code-behind for a user control that only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    /// <summary>
    /// CalibrationReferenceInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationReferenceInfoView : UserControl {
        public CalibrationReferenceInfoView() {
            InitializeComponent();
        }
    }
}
