using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;

namespace Cal2.Wpf.Modules.UncertaintyCenter.Views
{
    /// <summary>
    /// The record selection dialog that <see cref="UncertaintyPreviewViewModel"/>'s Preview, Export
    /// and Print show under this key with a <see cref="SelectedUncertaintyDataViewModel"/>; OK closes
    /// it through the view model with true, Cancel closes it with false.
    /// </summary>
    [ExportUIVisualizer("CalUI_SelectedUncertaintyDataView")]
    public partial class SelectedUncertaintyDataView : MetroWindow
    {
        public SelectedUncertaintyDataView()
        {
            InitializeComponent();
        }

        private void CalItemType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((SelectedUncertaintyDataViewModel)DataContext).SelectedCalItemTypeChangedCommand.Execute(null);
        }
    }
}
