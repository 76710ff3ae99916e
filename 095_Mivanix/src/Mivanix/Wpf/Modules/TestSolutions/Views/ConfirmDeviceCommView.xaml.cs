/*
 * Code-behind for the view registered with the UI visualizer as Cal2UI_Confirm_DeviceComm_VIEW;
 * its constructor only loads the XAML.
 */
using Cal2.Windows.UI;

using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// ConfirmDeviceCommView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Confirm_DeviceComm_VIEW")]
    public partial class ConfirmDeviceCommView
    {
        #region 构造
        
        /// <summary>
        /// 构造
        /// </summary>
        public ConfirmDeviceCommView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
