/*
 * Code-behind for the temperature data-merge window, exported under "Cal2UI_DataMergeView_View" so
 * it can be resolved by that key. The constructor only loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views.Temperatures.DataMerge
{
    using Cal2.DomainModel.Temperatures;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Modules.DataCenter.ViewModels.Temperatures.DataMerge;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DataMergeView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_DataMergeView_View")]
    public partial class DataMergeView : MetroWindow
    {
        public DataMergeView()
        {
            InitializeComponent();
        }
    }
}
