/*
 * Shows one camera test panel as a clickable tile. Each mouse press toggles the IsSelectedPanel
 * dependency property, and its change callback restyles the tile. When selected, the tile gets a
 * larger number font, another background and a visible check mark; clearing the selection restores
 * the plain look. When the data context becomes an UUTTestPanelForCameraShow, its PanelName is
 * copied into the number text.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// CameraUUTPanelInfo.xaml 的交互逻辑
    /// </summary>
    public partial class CameraUUTPanelInfo : UserControl
    {
        #region 构造
        public CameraUUTPanelInfo()
        {
            InitializeComponent();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 当前是否选中载体
        /// </summary>
        public bool IsSelectedPanel
        {
            get
            {
                // The unboxing cast cannot fail, because the property is registered as bool with a
                // default of false.
                return (bool)GetValue(IsSelectedPanelProperty);
            }

            set
            {
                SetValue(IsSelectedPanelProperty, value);
            }
        }

        /// <summary>
        /// 当前是否选中载体，依赖属性
        /// </summary>
        public static readonly DependencyProperty IsSelectedPanelProperty =
            DependencyProperty.Register("IsSelectedPanel", typeof(bool),
            typeof(CameraUUTPanelInfo), new PropertyMetadata(false, IsSelectedPanelPropertyChanged));

        /// <summary>
        /// 当前选中载体，属性值改变，通知每一种效果项界面自身属性值已经动态的更改来处理回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void IsSelectedPanelPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this only when the stored value actually changes, so setting the same
            // value twice restyles nothing; each change builds a fresh brush from its hex string.
            CameraUUTPanelInfo cameraUUTPanelInfo = (CameraUUTPanelInfo)sender;
            // NewValue is a boxed bool, and the null check only guards the cast; false goes to the
            // else branch, which restores the unselected font size, background and hidden check
            // mark.
            if (e.NewValue != null && (bool)e.NewValue)
            {
                cameraUUTPanelInfo.txtUUTNumber.FontSize = 18;
                cameraUUTPanelInfo.borderPanel.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ADD8E6"));
                cameraUUTPanelInfo.txtChecked.Visibility = Visibility.Visible;
            }
            else
            {
                cameraUUTPanelInfo.txtUUTNumber.FontSize = 13;
                cameraUUTPanelInfo.borderPanel.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F0F8FF"));
                cameraUUTPanelInfo.txtChecked.Visibility=Visibility.Collapsed;
            }
        }        
        #endregion

        #region 事件
        /// <summary>
        /// 鼠标单击相机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Because this toggles, a second press on the same tile deselects it; this handler
            // does not touch any other tile's selection.
            IsSelectedPanel = !IsSelectedPanel;           
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other data context type, including null, leaves the previously shown number text
            // in place.
            if (this.DataContext is Cal2.Wpf.Modules.TestProgramBase.Camera.UUTTestPanelForCameraShow)
                txtUUTNumber.Text = (this.DataContext as Cal2.Wpf.Modules.TestProgramBase.Camera.UUTTestPanelForCameraShow).PanelName;
        }
        #endregion
    }
}
