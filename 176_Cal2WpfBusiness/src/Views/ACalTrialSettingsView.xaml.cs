/*
 * Window for the trial-settings dialog, exported under a visualizer key. It turns a close
 * request's result into DialogResult.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_ACalTrialSettingsView")]
    public partial class ACalTrialSettingsView : MetroWindow
    {
        public ACalTrialSettingsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// In WPF, setting DialogResult on a window shown with ShowDialog closes it.
        /// </summary>
        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }
    }
}
