/*
 * Code-behind for the basic calibration info control; it only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for ISOCalibrationBasicInfoView.xaml
    /// </summary>
    public partial class ISOCalibrationBasicInfoView : UserControl
    {
        public ISOCalibrationBasicInfoView()
        {
            InitializeComponent();
        }
    }
}
