using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;

namespace Cal2.Wpf.Modules.UncertaintyCenter.Views
{
    /// <summary>
    /// The uncertainty preview dialog the data programs (038, 093, 170) show under this key with an
    /// <see cref="UncertaintyPreviewViewModel"/>; it loads its XAML and passes a change of the item
    /// type selection to the view model, which does the rest.
    /// </summary>
    [ExportUIVisualizer("CalUI_UncertaintyPreviewView")]
    public partial class UncertaintyPreviewView : MetroWindow
    {
        public UncertaintyPreviewView()
        {
            InitializeComponent();
        }

        private void CalItemType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((UncertaintyPreviewViewModel)DataContext).SelectedCalItemTypeChangedCommand.Execute(null);
        }
    }
}
