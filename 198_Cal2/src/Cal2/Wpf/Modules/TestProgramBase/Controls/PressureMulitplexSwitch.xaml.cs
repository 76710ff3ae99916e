/*
 * Displays a six-channel pressure multiplex switch that UUT panels can be dragged onto. Setting
 * the Device dependency property opens the device's communication instance to read its serial
 * number, then fills the SN, device index, communication mode and configuration text. Dropping an
 * UUTInfo on a channel canvas, identified by its Tag "1" to "6", places a copy in that channel's
 * grid. Any panel already in that channel is moved back to the shared UUTWrapPanel, which the
 * owner must assign before any drop. Each channel's path is coloured by drag enter and leave and
 * by its StackPanel's visibility, and GetUUTInfoList gathers the panels of channels 1 to 6 into
 * UUTInfoList.
 */
using Cal2.Device.Communications;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// 带有切换开关功能的载体, 属性只显示并不做任何操作
    /// </summary>
    public partial class PressureMulitplexSwitch : UserControl
    {
        /// <summary>
        /// The property is registered under the name "Device", matching the CLR wrapper below, even
        /// though the field is named UUTPanelInfoProperty; bindings and styles use the registered
        /// name.
        /// </summary>
        public static readonly DependencyProperty UUTPanelInfoProperty =
           DependencyProperty.Register("Device", typeof(ConfigurableDevice),
           typeof(PressureMulitplexSwitch), new PropertyMetadata(null, UUTInfoPropertyPropertyChanged));

        /// <summary>
        /// Holds the panels that are not assigned to any channel. Canvas_Drop removes dropped
        /// panels from it and adds evicted ones back, so it must be set before the first drop.
        /// </summary>
        public WrapPanel UUTWrapPanel = null;

        /// <summary>
        /// GetUUTInfoList appends to this list without clearing it, so each call adds the current
        /// channel panels again.
        /// </summary>
        public List<UUTInfo> UUTInfoList;

        public PressureMulitplexSwitch()
        {
            InitializeComponent();
            // Every channel starts hidden until SetCHVisibility or a drop shows it, and the list
            // starts empty.
            InitCH_SP();
        }

        /// <summary>
        /// enterColor marks a channel path as hovered or occupied; leaveColor marks it as free.
        /// </summary>
        private Color enterColor = Color.FromArgb(255, 65,177, 225);
        private Color leaveColor = Colors.Silver;
        private List<int> ValidCHList = new List<int>();

        void InitCH_SP()
        {
            CH1_SP.Visibility = Visibility.Hidden;
            CH2_SP.Visibility = Visibility.Hidden;
            CH3_SP.Visibility = Visibility.Hidden;
            CH4_SP.Visibility = Visibility.Hidden;
            CH5_SP.Visibility = Visibility.Hidden;
            CH6_SP.Visibility = Visibility.Hidden;
            this.UUTInfoList = new List<UUTInfo>();
        }

        private static void UUTInfoPropertyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs when Device changes; a null value or any value that is not a ConfigurableDevice
            // leaves all text unchanged.
            PressureMulitplexSwitch pressureMulitplexSwitch = (PressureMulitplexSwitch)sender;
            if (e.NewValue != null && e.NewValue is ConfigurableDevice)
            {
                ConfigurableDevice device = e.NewValue as ConfigurableDevice;
                // A serial number read from the device is written into this shared communication
                // config object, so other users of the same config see it; if Open fails, the
                // stored DeviceSN is shown unchanged.
                CommunicationConfiguration commConfig = device.CurrentCommunicationConfig;
                // Close is reached whenever Open succeeds, whether or not IsExist succeeds.
                if (device.CommInstance.Open())
                {
                    if (device.CommInstance.IsExist())
                        commConfig.DeviceSN = device.CommInstance.GetDeviceCode();
                    device.CommInstance.Close();
                }
                // A null or empty serial number is shown as six dashes.
                pressureMulitplexSwitch.txtSN.Text = string.Format("{0}：{1}", "SN", string.IsNullOrEmpty(commConfig.DeviceSN) ? "------" : commConfig.DeviceSN);
                // This host device index is the same value Canvas_Drop stamps into each dropped
                // panel's DeviceIndex.
                pressureMulitplexSwitch.txtDeviceID.Text = commConfig.HostDeviceIndex.ToString();
                // The labels come from LanguageHelper resource keys, so they follow the current UI
                // language.
                pressureMulitplexSwitch.txtCommMode.Text = string.Format("{0}：{1}", LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_COMMUNICATIONMODE"), commConfig.CommunicationMode.Name);
                pressureMulitplexSwitch.txtConfigInfo.Text = string.Format("{0}：{1}", LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_SERIALPORTNUMBER"), commConfig.BindingConfigInfo);
            }
        }

        #region 属性
        /// <summary>
        /// 待机载体依赖属性
        /// </summary>
        public ConfigurableDevice Device
        {
            get
            {
                return (ConfigurableDevice)GetValue(UUTPanelInfoProperty);
            }

            set
            {
                SetValue(UUTPanelInfoProperty, value);
            }
        }
        #endregion

        #region 事件
        private void Canvas_DragEnter(object sender, DragEventArgs e)
        {
            // Only an UUTInfo stored under the "Object" data format is accepted as a move; any
            // other payload gets DragDropEffects.None, but the path below is still highlighted.
            if (e.Data.GetData("Object") is UUTInfo) 
                e.Effects = DragDropEffects.Move;
            else
                e.Effects = DragDropEffects.None;

            Canvas cs = sender as Canvas;
            // The canvas Tag string selects which of the six paths to highlight; a tag outside "1"
            // to "6" highlights nothing.
            switch (cs.Tag.ToString())
            {
                case "1":
                    path1.Fill = new SolidColorBrush(enterColor);
                    break;
                case "2":
                    path2.Fill = new SolidColorBrush(enterColor);
                    break;
                case "3":
                    path3.Fill = new SolidColorBrush(enterColor);
                    break;
                case "4":
                    path4.Fill = new SolidColorBrush(enterColor);
                    break;
                case "5":
                    path5.Fill = new SolidColorBrush(enterColor);
                    break;
                case "6":
                    path6.Fill = new SolidColorBrush(enterColor);
                    break;
            }
        }

        private void Canvas_Drop(object sender, DragEventArgs e)
        {
            Canvas cs = sender as Canvas;
            // The payload is read under the same "Object" format that Canvas_DragEnter checks.
            UUTInfo uutInfo = (UUTInfo)e.Data.GetData("Object");

            // The canvas's first StackPanel child holds this channel's panel grid as its second
            // child, at index 1.
            Grid gridUuts = GetStackPanelChild(cs).Children[1] as Grid;
            if (cs != null && uutInfo != null)
            {
                // A copy of the dragged panel is built, and the original is detached from wherever
                // it came from, so the new element can be added to the target grid.
                UUTInfo UUT = new UUTInfo(uutInfo);
                // IsOperated marks a panel that already sits in a channel: its grid loses its
                // first child and that channel's StackPanel is hidden. Otherwise the panel came
                // from UUTWrapPanel.
                if (uutInfo.IsOperated)
                {
                    Grid gd = (Grid)VisualTreeHelper.GetParent(uutInfo);
                    gd.Children.RemoveAt(0);
                    ((StackPanel)VisualTreeHelper.GetParent(gd)).Visibility = Visibility.Hidden;
                }
                else
                {
                    UUTWrapPanel.Children.Remove(uutInfo);
                }

                if (gridUuts.Children.Count != 0)//判断对应通道中是否存在载体
                {
                    // An occupied channel is swapped out: a copy of its panel goes back to
                    // UUTWrapPanel with IsOperated false, a margin of 5, and ChannelNum and
                    // DeviceIndex reset to 0, so 0 means unassigned.
                    UUTInfo uut = new UUTInfo((UUTInfo)gridUuts.Children[0]);
                    uut.IsOperated = false;                    
                    uut.Margin = new Thickness(5.0);
                    uut.UUTPanelInfo.ChannelNum = 0;
                    uut.UUTPanelInfo.DeviceIndex = 0;                    
                    UUTWrapPanel.Children.Add(uut);
                    gridUuts.Children.RemoveAt(0);
                }
                ((StackPanel)VisualTreeHelper.GetParent(gridUuts)).Visibility = Visibility.Visible;
                // The copy is stamped with this channel and the device's host index; for example,
                // a drop on the canvas tagged "3" of a device with host index 2 gives ChannelNum 3
                // and DeviceIndex 2.
                UUT.IsOperated = true;
                UUT.UUTPanelInfo.ChannelNum = int.Parse(cs.Tag.ToString());//根据Canvas的Tag标记切换器对应通道,通道编号是从1开始的
                UUT.UUTPanelInfo.DeviceIndex = this.Device.CurrentCommunicationConfig.HostDeviceIndex;                
                gridUuts.Children.Add(UUT);
            }
        }

        /// <summary>
        /// Returns the first StackPanel among the canvas's direct children, or null for a null
        /// canvas or when there is none.
        /// </summary>
        private StackPanel GetStackPanelChild(Canvas canvas)
        {
            if (canvas == null)
                return null;
            foreach (object obj in canvas.Children)
            {
                if (obj is StackPanel)
                {
                    return obj as StackPanel;
                }
            }
            return null;
        }

        private void Canvas_DragLeave(object sender, DragEventArgs e)
        {
            Canvas cs = sender as Canvas;
            // On leave, the highlight is cleared only when the channel grid is empty, so an
            // occupied channel keeps the enter colour.
            switch (cs.Tag.ToString())
            {
                case "1":
                    if (grid_ch1.Children.Count == 0)
                        path1.Fill = new SolidColorBrush(leaveColor);
                    break;
                case "2":
                    if (grid_ch2.Children.Count == 0)
                        path2.Fill = new SolidColorBrush(leaveColor);
                    break;
                case "3":
                    if (grid_ch3.Children.Count == 0)
                        path3.Fill = new SolidColorBrush(leaveColor);
                    break;
                case "4":
                    if (grid_ch4.Children.Count == 0)
                        path4.Fill = new SolidColorBrush(leaveColor);
                    break;
                case "5":
                    if (grid_ch5.Children.Count == 0)
                        path5.Fill = new SolidColorBrush(leaveColor);
                    break;
                case "6":
                    if (grid_ch6.Children.Count == 0)
                        path6.Fill = new SolidColorBrush(leaveColor);
                    break;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 验证选择的通道中是否已经有UUT面板
        /// </summary>
        /// <returns></returns>
        public bool IsHasUUTInfo(int ch)
        {
            bool isHave = false;
            // True when the channel's grid has at least one child; ch must be 1 to 6, because
            // GetCH_Grid returns null for any other number.
            isHave = GetCH_Grid(ch).Children.Count == 0 ? false : true;
            return isHave;
        }

        public Grid GetCH_Grid(int ch)
        {
            // Maps channel numbers 1 to 6 to their grids; any other number returns null.
            Grid gd = null;
            switch (ch)
            {
                case 1:
                    gd = grid_ch1;
                    break;
                case 2:
                    gd = grid_ch2;
                    break;
                case 3:
                    gd = grid_ch3;
                    break;
                case 4:
                    gd = grid_ch4;
                    break;
                case 5:
                    gd = grid_ch5;
                    break;
                case 6:
                    gd = grid_ch6;
                    break;
            }
            return gd;
        }

        /// <summary>
        /// 设置多路切换器具体通道的显示
        /// </summary>
        /// <param name="ch"></param>
        public void SetCHVisibility(int ch, Visibility visibility)
        {
            // Channel numbers outside 1 to 6 are ignored.
            switch (ch)
            {
                case 1:
                    CH1_SP.Visibility = visibility;
                    break;
                case 2:
                    CH2_SP.Visibility = visibility;
                    break;
                case 3:
                    CH3_SP.Visibility = visibility;
                    break;
                case 4:
                    CH4_SP.Visibility = visibility;
                    break;
                case 5:
                    CH5_SP.Visibility = visibility;
                    break;
                case 6:
                    CH6_SP.Visibility = visibility;
                    break;
            }
        }

        private void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            if (sp != null)
            {
                // Matches on the StackPanel's XAML name: a visible channel gets the enter colour,
                // and a hidden or collapsed one gets the leave colour, keeping the path in step
                // with the channel's display.
                switch (sp.Name)
                {
                    case "CH1_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path1.Fill = new SolidColorBrush(enterColor);
                        else
                            path1.Fill = new SolidColorBrush(leaveColor);
                        break;
                    case "CH2_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path2.Fill = new SolidColorBrush(enterColor);
                        else
                            path2.Fill = new SolidColorBrush(leaveColor);
                        break;
                    case "CH3_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path3.Fill = new SolidColorBrush(enterColor);
                        else
                            path3.Fill = new SolidColorBrush(leaveColor);
                        break;
                    case "CH4_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path4.Fill = new SolidColorBrush(enterColor);
                        else
                            path4.Fill = new SolidColorBrush(leaveColor);
                        break;
                    case "CH5_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path5.Fill = new SolidColorBrush(enterColor);
                        else
                            path5.Fill = new SolidColorBrush(leaveColor);
                        break;
                    case "CH6_SP":
                        if (sp.Visibility == Visibility.Visible)
                            path6.Fill = new SolidColorBrush(enterColor);
                        else
                            path6.Fill = new SolidColorBrush(leaveColor);
                        break;
                }
            }
        }

        public void GetUUTInfoList()
        {
            // Channels are scanned from 1 to 6, so the list follows channel order; empty channels
            // are skipped.
            for (int ch = 1; ch <= 6; ch++)
            {
                UUTInfo uut = null;
                // Only the first child of each grid is taken; Canvas_Drop removes any existing
                // panel before adding, so a channel filled by drops holds one panel.
                if (GetCH_Grid(ch).Children.Count != 0)
                    uut = (UUTInfo)(GetCH_Grid(ch).Children[0]);
                if (uut != null)
                {
                    UUTInfoList.Add(uut);
                }
            }
        }
        #endregion
    }
}
