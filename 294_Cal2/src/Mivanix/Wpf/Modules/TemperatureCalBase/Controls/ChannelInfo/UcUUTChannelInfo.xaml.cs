/*
 * Channel tile for one unit under test, bound to a DUTEndInfo. The DataContext handler chooses
 * between showing the unit's sequence number and showing a set-point number and value. It also
 * builds the tooltip, then sets Wires, whose change callback shows the matching two-, three- or
 * four-wire grid. Copy makes a new tile on the same DataContext. Because the constructor hooks the
 * handler, that assignment lays the copy out the same way.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UcUUTChannelInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcUUTChannelInfo : UcDeviceChannelInfo
    {
        public UcUUTChannelInfo()
        {
            InitializeComponent();
            // Hooked here rather than in the XAML (not both: it would run twice).
            DataContextChanged += UserControl_DataContextChanged;
        }

        public override UcDeviceChannelInfo Copy()
        {
            UcDeviceChannelInfo channelInfo = new UcUUTChannelInfo();
            channelInfo.DataContext = this.DataContext;
            return channelInfo;
        }

        /// <summary>
        /// Defaults to 2. The callback does not run for the default, so the initial grid visibility
        /// comes from the XAML.
        /// </summary>
        public static readonly DependencyProperty WiresProperty = DependencyProperty.Register("Wires", typeof(int), typeof(UcUUTChannelInfo), new PropertyMetadata(2, new PropertyChangedCallback(WiresPropertyChanged)));

        private static void WiresPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UcUUTChannelInfo channelInfo = (UcUUTChannelInfo)sender;
            if (e.NewValue != null)
            {
                // 4 shows the four-wire grid, 3 the three-wire grid, and any other value the
                // two-wire grid.
                if ((int)e.NewValue == 4)
                {
                    channelInfo.gridTwoWires.Visibility = Visibility.Collapsed;
                    channelInfo.gridThreeWires.Visibility = Visibility.Collapsed;

                    channelInfo.gridFourWires.Visibility = Visibility.Visible;
                }
                else if ((int)e.NewValue == 3)
                {
                    channelInfo.gridTwoWires.Visibility = Visibility.Collapsed;
                    channelInfo.gridThreeWires.Visibility = Visibility.Visible;

                    channelInfo.gridFourWires.Visibility = Visibility.Collapsed;
                }
                else
                {
                    channelInfo.gridTwoWires.Visibility = Visibility.Visible;
                    channelInfo.gridThreeWires.Visibility = Visibility.Collapsed;

                    channelInfo.gridFourWires.Visibility = Visibility.Collapsed;
                }
            }
        }

        public int Wires
        {
            get { return (int)GetValue(WiresProperty); }
            set { SetValue(WiresProperty, value); }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any DataContext that is not a DUTEndInfo leaves the tile unchanged.
            if (this.DataContext != null && this.DataContext is DUTEndInfo)
            {
                DUTEndInfo preloadDUTInfo = this.DataContext as DUTEndInfo;



                // Without a set point the tile shows the sequence number in txtUUTNumber. With
                // one, the same sequence number appears in txtSetPointNumber beside the set-point
                // temperature.
                if (preloadDUTInfo.SetPointInfo == null)
                {
                    txtUUTNumber.Text = (e.NewValue as DUTEndInfo).DUTInfo.SequenceNumber.ToString();
                    this.ToolTip = (this.DataContext as DUTEndInfo).DUTInfo.GetUUTToolTip();
                    txtSetPointNumber.Visibility = Visibility.Collapsed;
                    txtUUTNumber.Visibility = Visibility.Visible;
                    rectTeletransmissionSignal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtSetPointNumber.Visibility = txtSetPointValue.Visibility = Visibility.Visible;
                    txtUUTNumber.Visibility = Visibility.Collapsed;
                    this.ToolTip = (this.DataContext as DUTEndInfo).DUTInfo.GetUUTToolTip();
                    txtSetPointNumber.Text = (e.NewValue as DUTEndInfo).DUTInfo.SequenceNumber.ToString();
                    txtSetPointValue.Text = (e.NewValue as DUTEndInfo).SetPointInfo.BindingCalPointTemperature.ToString();

                    // The switch-point marker appears only for a TemperatureSwitchCalPointInfo set
                    // point on a TransformerWindingThermometerInfo unit. The no-set-point branch
                    // never changes it.
                    switchPoint.Visibility = preloadDUTInfo.SetPointInfo is Cal2.DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo && preloadDUTInfo.DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.TransformerWindingThermometerInfo ? Visibility.Visible : Visibility.Collapsed;
                }
                // The wiring branches are exclusive and tested in order, so a unit matching RTD or
                // IsTC never reaches the transformer or thermistor branches. For RTD, Wire2 gives
                // 2, Wire3 gives 3, Wire4 and Wire2To4 give 4, and other wire types keep the
                // current count.
                if (preloadDUTInfo.DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
                {
                    if ((preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2) this.Wires = 2;
                    else if ((preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3) this.Wires = 3;
                    else if ((preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire4 || (preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4) this.Wires = 4;
                }
                else if (preloadDUTInfo.DUTInfo.UUTType.IsTC())
                {
                    Wires = 2;

                }
                else if (preloadDUTInfo.DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.TransformerWindingThermometerInfo)
                {
                    // Transformer and thermistor units take the count from the DUTEndInfo's own
                    // WireType, not from the unit info.
                    Wires = preloadDUTInfo.WireType.Value;
                    // Runs after the earlier branch, so for a transformer unit without a set point
                    // it overrides that layout. The set-point fields and the teletransmission
                    // marker become visible, the value shows the signal's function code for this
                    // channel, and the tooltip is replaced by the signal description.
                    if (preloadDUTInfo.SetPointInfo == null)
                    {
                        // With no ChannelParameters a null ID is passed. If no signal is returned,
                        // tm is null and the value text becomes null.
                        Cal2.MetrologyBase.Temperatures.TeletransmissionSignalInfo tm = (preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.TransformerWindingThermometerInfo).GetTeletransmissionSignal(preloadDUTInfo.ChannelParameters?.ID);
                        this.txtSetPointNumber.Visibility = txtSetPointValue.Visibility = rectTeletransmissionSignal.Visibility = Visibility.Visible;

                        this.txtUUTNumber.Visibility = Visibility.Collapsed;
                        txtSetPointNumber.Text = (e.NewValue as DUTEndInfo).DUTInfo.SequenceNumber.ToString();
                        txtSetPointValue.Text = tm?.FunctionCode;
                        this.ToolTip = (preloadDUTInfo.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.TransformerWindingThermometerInfo).GetTeletransmissionSignalInfo(tm);
                    }
                }
                else if (preloadDUTInfo.DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo)
                {
                    Wires = preloadDUTInfo.WireType.Value;
                }
            }
        }
    }
}
