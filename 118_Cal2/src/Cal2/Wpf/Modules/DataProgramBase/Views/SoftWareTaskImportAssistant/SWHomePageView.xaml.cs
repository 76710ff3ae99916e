/*
 * Code-behind for a software import home window that loads its XAML and nudges a media element
 * when playback ends.
 */
using System;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant.SWHomePageView")]
    public partial class SWHomePageView : MetroWindow
    {
        public SWHomePageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Casts sender to MediaElement, so any other sender throws; advances Position by 1 ms,
        /// e.g. 00:00:10 becomes 00:00:10.001.
        /// </summary>
        void element_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position =((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1)); 
        }
    }
}
