/*
 * Code-behind for a window exported to the UI visualizer by key. When its data context becomes an
 * AlarmBeepViewModel, it gives that view model the window's Close method, so the view model can
 * close the window.
 */
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_AlarmBeep")]
    public partial class AlarmBeepView
    {
        public AlarmBeepView()
        {
            InitializeComponent();
        }

        private void MetroWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or other data context is ignored, so no close delegate is set.
            if (DataContext != null && DataContext is ViewModels.AlarmBeepViewModel)
            {
                (DataContext as ViewModels.AlarmBeepViewModel).CloseDelegateMethod = Close;
            }
        }
    }
}
