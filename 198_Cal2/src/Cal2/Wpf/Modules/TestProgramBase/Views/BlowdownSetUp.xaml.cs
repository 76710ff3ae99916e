/*
 * Code-behind for a window exported to the UI visualizer. When its data context becomes a
 * BlowdownSetUpViewModel, it resets that view model's Execute flag and hands it the window's Close
 * method.
 */
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    [ExportUIVisualizer("BLOWNDOWNSETUPVIEW")]
    public partial class BlowdownSetUp
    {
        public BlowdownSetUp()
        {
            InitializeComponent();
        }

        private void MetroWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Execute is set to false on each change to a data context of this type, before the
            // close delegate is handed over.
            if (DataContext != null && DataContext is ViewModels.BlowdownSetUpViewModel)
            {
                (DataContext as ViewModels.BlowdownSetUpViewModel).Execute = false;
                (DataContext as ViewModels.BlowdownSetUpViewModel).CloseDelegateMethod = Close;
            }
        }
    }
}
