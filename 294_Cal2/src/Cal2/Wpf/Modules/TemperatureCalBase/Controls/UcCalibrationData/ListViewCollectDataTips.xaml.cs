/*
 * Constructor-only code-behind: it builds the control from its markup by calling
 * InitializeComponent and adds nothing else.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData {
    /// <summary>
    /// ListViewCollectDataTips.xaml 的交互逻辑
    /// </summary>
    public partial class ListViewCollectDataTips : UserControl {
        public ListViewCollectDataTips() {
            InitializeComponent();
        }
    }
}
