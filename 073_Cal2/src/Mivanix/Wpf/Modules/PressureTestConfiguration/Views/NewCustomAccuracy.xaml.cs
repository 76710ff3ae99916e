using System.Windows.Controls;
using Mivanix.Metro.Controls;
using Mivanix.Passeggiata.Ulities;
using Mivanix.Wpf.Helper;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// Interaction logic for NewCustomAccuracyView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestConfiguration_NewCustomAccuracyView")]
    public partial class NewCustomAccuracy : MetroWindow
    {
        /// <summary>
        /// Opened by the shell through the export key on the class, so the key must stay in step
        /// with callers. Builds the window from XAML.
        /// </summary>
        public NewCustomAccuracy()
        {
            InitializeComponent();
           
        }
    }
}
