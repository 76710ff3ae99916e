/*
 * Code-behind for a station view that passes its DataContext on to the image magnifier and raises
 * OnMaskStart whenever the mask's visibility changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcDutInfoAndCameraStation.xaml 的交互逻辑
    /// </summary>
    public partial class UcDutInfoAndCameraStationView : UserControl
    {
        public event EventHandler OnMaskStart;

        public UcDutInfoAndCameraStationView()
        {
            InitializeComponent();
            this.DataContextChanged += UcDutInfoAndCameraStationView_DataContextChanged;
        }

        private void UcDutInfoAndCameraStationView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            imageMagnifier.DataContext = this.DataContext;
        }

        /// <summary>
        /// Fires both when the mask is shown and when it is hidden, with the mask as sender;
        /// nothing is raised if no handler is attached.
        /// </summary>
        private void mask_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnMaskStart?.Invoke(sender, EventArgs.Empty);
        }
    }
}
