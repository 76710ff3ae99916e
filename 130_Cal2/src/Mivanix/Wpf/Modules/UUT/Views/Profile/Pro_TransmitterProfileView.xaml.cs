/*
 * Code-behind for a MetroWindow profile view; it only loads its XAML and is tagged with a key
 * equal to its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Interaction logic for Pro_TransmitterProfileView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TransmitterProfileView")]
    public partial class Pro_TransmitterProfileView : MetroWindow
    {
        public Pro_TransmitterProfileView()
        {
            InitializeComponent();
        }
    }
}
