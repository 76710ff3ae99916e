/*
 * Code-behind for a window that lays out UUT panels under the cameras of a
 * CameraDistributionViewModel. Selecting a panel marks its siblings in the same camera and
 * same-sequence panels in other cameras with IsEnableTemp false. Deselecting it clears the owning
 * camera's UUTPanelInfo. When a panel's IsEnabled drops to false, it is deselected and its
 * IsEnableTemp is reset to true. The window width follows its height.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    /// <summary>
    /// CameraDistribution.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.TestProgramBase.Camera.CameraDistributionView")]
    public partial class CameraDistributionView : MetroWindow
    {
        public CameraDistributionView()
        {
            InitializeComponent();
        }

        #region 响应界面控件事件  -- private void CameraUUTPanelInfo_MouseDown
        private void CameraUUTPanelInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 如果选中，则将当前相机中其它UUT以及其它相机中相同的UUT设置为不可点击
            if ((sender as CameraUUTPanelInfo).IsSelectedPanel)
            {
                // DataContext must be a CameraDistributionViewModel and the sender's Tag its
                // ScanedCameraDisplay, or these casts give null and the loop throws.
                foreach (ScanedCameraDisplay cdv in (DataContext as CameraDistributionViewModel).ScanedCameraList)
                {
                    foreach (UUTTestPanelForCameraShow UUTPanelForCameraShow in cdv.UUTPanelShowCameraList)
                    {
                        // 在当前相机中
                        if (cdv == ((sender as CameraUUTPanelInfo).Tag as ScanedCameraDisplay))
                        {
                            // The clicked panel is skipped, so every other panel of its own camera
                            // is marked.
                            if (UUTPanelForCameraShow.Sequence == ((sender as CameraUUTPanelInfo).DataContext as UUTTestPanelForCameraShow).Sequence) continue;
                            UUTPanelForCameraShow.IsEnableTemp = false;
                        }
                        else
                        {
                            // In other cameras only the panel whose Sequence matches the clicked
                            // one is marked.
                            if (UUTPanelForCameraShow.Sequence == ((sender as CameraUUTPanelInfo).DataContext as UUTTestPanelForCameraShow).Sequence)
                            {
                                UUTPanelForCameraShow.IsEnableTemp = false;
                            }
                        }
                    }
                }
            }
            else
            {
                ((sender as CameraUUTPanelInfo).Tag as ScanedCameraDisplay).UUTPanelInfo = null;
            }
        }
        #endregion

        #region 响应界面控件事件  -- private void CameraUUTPanelInfo_IsEnabledChanged
        private void CameraUUTPanelInfo_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to disabled is handled; becoming enabled again changes neither
            // selection nor IsEnableTemp.
            if (!(Boolean)e.NewValue)
            {
                (sender as CameraUUTPanelInfo).IsSelectedPanel = false;
                ((sender as CameraUUTPanelInfo).DataContext as UUTTestPanelForCameraShow).IsEnableTemp = true;
            }
        }
        #endregion

        #region 响应界面控件事件  -- private void MetroWindow_SizeChanged
        private void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width is the actual height plus 70, so 500 high gives 570 wide.
            this.Width = this.ActualHeight + 70;
        }
        #endregion
    }
}
