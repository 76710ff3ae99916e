using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Controls
{
    /// <summary>
    /// UcStationPanelHeaderView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UcStationPanelHeaderView : UserControl
    {
        /// <summary>
        /// The layout check box and dissociate button named in the XAML are usable only after
        /// InitializeComponent runs below.
        /// </summary>
        public UcStationPanelHeaderView()
        {
            this.InitializeComponent();
        }
    }
}
