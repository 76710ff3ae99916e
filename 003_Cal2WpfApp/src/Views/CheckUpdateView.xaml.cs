using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Core;

namespace Cal2.Wpf.App.Views
{
    /// <summary>
    /// Interaction logic for CheckUpdateView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_App_CheckUpdateView")]
    public partial class CheckUpdateView : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckUpdateView"/> class.
        /// </summary>
        public CheckUpdateView()
        {
            // Update-check dialog, exported under its visualizer key, with no logic beyond
            // InitializeComponent.
            InitializeComponent();
        }
    }
}
