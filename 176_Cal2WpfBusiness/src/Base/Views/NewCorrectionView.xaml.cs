using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base.Controls;
using Cal2.Temperatures;
using Cal2.Temperatures.Objects.Calibrator;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// NewCorrectionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Correction_View")]
    public partial class NewCorrectionView : MetroWindow
    {
        /// <summary>
        /// Building the XAML is all this correction window does in code-behind.
        /// </summary>
        public NewCorrectionView()
        {
            InitializeComponent();
        }
    }
}
