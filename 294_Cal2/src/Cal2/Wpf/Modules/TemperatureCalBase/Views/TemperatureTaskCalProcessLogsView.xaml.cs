/*
 * A log window that keeps its text box scrolled to the end and asks its view model to refresh the
 * logs when it loads and when the button is clicked.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// TemperatureTaskCalProcessLogsView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UITemperatureTaskCalProcessLogsView")]
    public partial class TemperatureTaskCalProcessLogsView : MetroWindow
    {
        public TemperatureTaskCalProcessLogsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both fields are cached by logText_TextChanged and stay null until the text first
        /// changes, so the button handler only scrolls after that.
        /// </summary>
        private ScrollViewer textBoxScrollViewer;

        private TextBox textBox;

        /// <summary>
        /// Each text change scrolls the text box's parent ScrollViewer to the end, so the newest
        /// log line stays visible.
        /// </summary>
        private void logText_TextChanged(object sender, TextChangedEventArgs e)
        {
            textBox = sender as TextBox;

            if (textBox != null && textBox.Parent != null)
            {
                textBoxScrollViewer = textBox.Parent as ScrollViewer;
                textBoxScrollViewer.ScrollToEnd();
            }            
        }

        /// <summary>
        /// Logs are refreshed only when the DataContext is a
        /// TemperatureTaskCalProcessLogsViewModel.
        /// </summary>
        private void Logs_Loaded(object sender, RoutedEventArgs e)
        {
            TemperatureTaskCalProcessLogsViewModel ttcViewModel = this.DataContext as TemperatureTaskCalProcessLogsViewModel;

            if (ttcViewModel != null) ttcViewModel.RefreshLogs();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TemperatureTaskCalProcessLogsViewModel ttcViewModel = this.DataContext as TemperatureTaskCalProcessLogsViewModel;

            if (ttcViewModel != null) ttcViewModel.RefreshLogs();

            // If the text box has focus, focus first moves to pointIndex, and then the view
            // scrolls to the last line.
            if (textBoxScrollViewer != null)
            {
                if (textBox != null && textBox.IsFocused)
                    pointIndex.Focus();

                textBoxScrollViewer.ScrollToEnd();
            }
        }
    }
}
