/*
 * Shows one data-acquisition channel and its two sub-channels, driven by the ChannelInfo
 * dependency property. Assigning a DataAcquisitionChannelInfoBinding runs a static change
 * callback. The callback picks the wire-head layout from the channel's wire capabilities, fills
 * the board and sub-channel labels, and hands each sub-channel object to its border as
 * DataContext. GetSubChannelNumber supplies the sub-channel labels, as numbers or letters
 * depending on the board type.
 */
using System;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcChannelContainer.xaml
    /// </summary>
    public partial class UcChannelContainer : UserControl
    {
        public UcChannelContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null. Each change to a different value runs ChannelInfoPropertyChanged,
        /// which is where the named children get updated.
        /// </summary>
        private static readonly DependencyProperty ChannelInfoProperty =
            DependencyProperty.Register("ChannelInfo", typeof(DataAcquisitionChannelInfoBinding),
            typeof(UcChannelContainer),
            new PropertyMetadata(null, new PropertyChangedCallback(ChannelInfoPropertyChanged)));

        private static void ChannelInfoPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UcChannelContainer control = (UcChannelContainer)sender;

            if (e.NewValue != null && e.NewValue is DataAcquisitionChannelInfoBinding)
            {
                DataAcquisitionChannelInfoBinding channelInfo = e.NewValue as DataAcquisitionChannelInfoBinding;

                // A channel capable of four-wire connection shows the four single-wire heads at
                // the corners. Any other set of capabilities shows the single two-wire head in the
                // center instead.
                if (channelInfo.ChannelInfo.WireCapabilitys.Contains(RTDWireType.Wire4))
                {
                    control.gridTwoWireHeadCenter.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadLeftTop.Visibility = Visibility.Visible;
                    control.gridOneWireHeadLeftBottom.Visibility = Visibility.Visible;
                    control.gridOneWireHeadRightTop.Visibility = Visibility.Visible;
                    control.gridOneWireHeadRightBottom.Visibility = Visibility.Visible;
                }
                else
                {
                    control.gridTwoWireHeadCenter.Visibility = Visibility.Visible;
                    control.gridOneWireHeadLeftTop.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadLeftBottom.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadRightTop.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadRightBottom.Visibility = Visibility.Collapsed;
                }

                control.txtBoardNumber.Text = channelInfo.ChannelInfo.BindingDescription;
                // A missing sub-channel leaves its label empty instead of calling
                // GetSubChannelNumber.
                control.txtSubChannelA.Text = channelInfo.SubChannelInfoA == null ? string.Empty : GetSubChannelNumber(channelInfo.SubChannelInfoA.ChannelInfo);
                control.txtSubChannelB.Text = channelInfo.SubChannelInfoB == null ? string.Empty : GetSubChannelNumber(channelInfo.SubChannelInfoB.ChannelInfo);
                // Each border gets its sub-channel object, or null when that sub-channel is
                // absent, so bindings inside the border follow it.
                control.borderA.DataContext = channelInfo.SubChannelInfoA == null ? null : channelInfo.SubChannelInfoA;
                control.borderB.DataContext = channelInfo.SubChannelInfoB == null ? null : channelInfo.SubChannelInfoB;
            }
            else
            {
                // A null value, or a value of any other type, clears the channel and board text
                // and hides the note. It leaves the sub-channel labels, borders and head grids as
                // they were.
                control.txtChannelNumber.Text = string.Empty;
                control.txtBoardNumber.Text = string.Empty;
                control.txtNote.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Labels a sub-channel. A null channel gives an empty string and a DAQ970 board gives the
        /// plain number. Any other board gives a letter counted from A: ChannelNumber 1 gives code
        /// 65, 'A', and 3 gives 'C'. The parent channel and its board info are read without checks.
        /// </summary>
        private static string GetSubChannelNumber(DataAcquisitionSubChannelInfo channel)
        {
            if (channel == null)
                return string.Empty;

            if (channel.ParentChannelInfo.BoardInfo.BoardType.IsDAQ970())
            {
                return channel.ChannelNumber.ToString();
            }
            return ((char)(64 + channel.ChannelNumber)).ToString();
        }

        public int ChannelInfo
        {
            get { return (int)this.GetValue(ChannelInfoProperty); }
            set { this.SetValue(ChannelInfoProperty, value); }
        }
    }
}
