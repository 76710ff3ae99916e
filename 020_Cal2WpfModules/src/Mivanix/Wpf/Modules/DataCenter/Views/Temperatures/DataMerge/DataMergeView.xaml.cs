namespace Mivanix.Wpf.Modules.DataCenter.Views.Temperatures.DataMerge
{
    using Mivanix.DomainModel.Temperatures;
    using Mivanix.Metro.Controls;
    using Mivanix.Wpf.Modules.DataCenter.ViewModels.Temperatures.DataMerge;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DataMergeView.xaml
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Cal2UI_DataMergeView_View")]
    public partial class DataMergeView : MetroWindow
    {
        /// <summary>
        /// Window registered under "Cal2UI_DataMergeView_View"; the merge screen is resolved by
        /// that exact key.
        /// </summary>
        public DataMergeView()
        {
            InitializeComponent();
        }
    }
}
