using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Controls
{
    /// <summary>
    /// UcStationDutInfoView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UcStationDutInfoView : UserControl
    {
        /// <summary>
        /// The check boxes and combo box named in the XAML exist as fields only after
        /// InitializeComponent runs below.
        /// </summary>
        public UcStationDutInfoView()
        {
            this.InitializeComponent();
        }
    }
}
