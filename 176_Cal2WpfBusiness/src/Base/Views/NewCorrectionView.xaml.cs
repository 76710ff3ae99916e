/*
 * A MetroWindow with an ExportUIVisualizer key whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// NewCorrectionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Correction_View")]
    public partial class NewCorrectionView : MetroWindow
    {
        public NewCorrectionView()
        {
            InitializeComponent();
        }
    }
}
