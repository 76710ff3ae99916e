using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Dongles.Client;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.Wpf.App.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_App_AboutDialogVisual")]
    public partial class AboutView : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutView"/> class.
        /// </summary>
        public AboutView()
        {
            // Dialog window exported under a visualizer key, so other code opens it by that key
            // rather than by type.
            InitializeComponent();
        }
    }
}
