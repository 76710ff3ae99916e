/*
 * Code-behind for a MetroWindow that carries an ExportUIVisualizer key and only builds its XAML
 * layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for NewCustomCorrectionView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_NewCustomCorrectionView")]
    public partial class NewCustomCorrectionView : MetroWindow
    {
        public NewCustomCorrectionView()
        {
            InitializeComponent();
        }
    }
}
