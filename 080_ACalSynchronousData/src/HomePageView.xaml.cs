/*
 * WPF window for the synchronisation tool, exported under the view key that
 * DataSyncToolHomePageViewModel.View returns; its one handler moves a MediaElement one millisecond
 * forward when playback ends.
 */
using System;
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Cal2.Windows.UI;
namespace ACalSynchronousData
{
    [ExportUIVisualizer("ACalSynchronousData.HomePageView")]
    public partial class DataSyncToolHomePageView : MetroWindow
    {
        public DataSyncToolHomePageView()
        {
            InitializeComponent();  
        }

        void element_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }
    }
}
