namespace Mivanix.Wpf.Modules.DataCenter.Views
{
    using Mivanix.Metro.Commands;
    using Mivanix.Metro.Controls;
    using Mivanix.Wpf.Modules.DataCenter.Resources;
    using Mivanix.Wpf.Modules.DataCenter.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for ExportDataView.xaml
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Cal2UI_DataCenter_ExportDataView")]
    public partial class ExportDataView : MetroWindow
    {
        /// <summary>
        /// Window registered under the "Cal2UI_DataCenter_ExportDataView" key, so the UI service
        /// looks it up by that exact string.
        /// </summary>
        public ExportDataView()
        {
            // Must run first so the named elements from the XAML exist before any use.
            InitializeComponent();
        }
    }
}
