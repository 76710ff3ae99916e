/*
 * Code-behind for the migration dialog window, exported under the name that the view model's View
 * property returns.
 */
using Cal2.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.DataProgramBase.Views.ProcessDataMigration
{
    /// <summary>
    /// ProcessHomePageView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2.Wpf.Modules.DataProgramBase.Views.ProcessDataMigration.ProcessHomePageView")]
    public partial class ProcessHomePageView : MetroWindow
    {
        public ProcessHomePageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When playback ends, moves the media position one millisecond past its current value
        /// instead of leaving it at the end.
        /// </summary>
        private void element_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }
    }
}
