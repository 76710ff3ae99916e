/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// ISOCalibrationBasicInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class ISOCalibrationBasicInfoView : UserControl
    {
        public ISOCalibrationBasicInfoView()
        {
            InitializeComponent();
        }
    }
}
