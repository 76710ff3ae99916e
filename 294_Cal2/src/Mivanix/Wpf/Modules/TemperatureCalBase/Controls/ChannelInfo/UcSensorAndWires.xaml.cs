/*
 * Draws a sensor symbol with its lead wiring and a short sensor name. The Wires property selects
 * which of three wiring grids is visible. The DataContext handler derives both the wire count and
 * the name from the bound object: either a TemperatureUUTInfo for a unit under test, or a
 * LabDevice whose technical indicators describe a standard sensor. Any other DataContext,
 * including null, leaves the display as it was.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UcSensorAndWires.xaml 的交互逻辑
    /// </summary>
    public partial class UcSensorAndWires : UserControl
    {
        public UcSensorAndWires()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The change callback runs only when the value actually changes, so the default of 0 never
        /// triggers it and the initial grid visibility comes from the XAML.
        /// </summary>
        public static readonly DependencyProperty WiresProperty = DependencyProperty.Register("Wires", typeof(int), typeof(UcSensorAndWires), new PropertyMetadata(0, new PropertyChangedCallback(WiresPropertyChanged)));

        private static void WiresPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UcSensorAndWires channelInfo = (UcSensorAndWires)sender;
            if (e.NewValue != null)
            {
                // Exactly one grid is left visible: 4 selects four-wire, 3 three-wire, and every
                // other value, such as 0 or 2, falls back to two-wire.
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
            if (this.DataContext != null)
            {

                if (this.DataContext is Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo)
                {
                    Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo uutInfo = (this.DataContext as Cal2.DomainModel.Calibration.UUTInfo.TemperatureUUTInfo);
                    if (uutInfo == null) return;
                    // A UUTType of UUTTypeEnum.巡回检测仪 is labelled "S". Otherwise the sub type's
                    // name is shown, and with no sub type the previous text is kept.
                    if (uutInfo.UUTType != null && uutInfo.UUTType.UUTTypeID == Cal2.Enums.UUTTypeEnum.巡回检测仪)
                    {
                        txtSensorName.Text = "S";
                    }
                    else
                    {
                        if (uutInfo.SubUUTType != null) txtSensorName.Text = uutInfo.SubUUTType.Name;
                    }
                    // Wire2 maps to 2, Wire3 to 3, and both Wire4 and Wire2To4 map to 4. Any other
                    // wire type leaves Wires unchanged, and so does a non-RTD unit that is not a
                    // thermocouple.
                    if (uutInfo is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
                    {
                        if ((uutInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2) this.Wires = 2;
                        else if ((uutInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3) this.Wires = 3;
                        else if ((uutInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire4 || (uutInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4) this.Wires = 4;
                    }
                    else if (uutInfo.UUTType.IsTC())
                    {
                        // Thermocouple units are always drawn with two wires.
                        Wires = 2;

                    }

                }
                else if (this.DataContext is Cal2.DomainModel.TestConfiguration.LabDevice)
                {
                    Cal2.DomainModel.TestConfiguration.LabDevice labDevice = this.DataContext as Cal2.DomainModel.TestConfiguration.LabDevice;
                    if (labDevice == null) return;
                    // Only the temperature sensor indicator matters here. With none, or with one
                    // of an unlisted kind, neither the wire count nor the name changes.
                    Cal2.MetrologyBase.Temperatures.TSensorTechnicalIndicator indicator = labDevice.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    if (indicator != null)
                    {
                        // Resistance indicators take the count from their WireType value, while
                        // both thermocouple kinds are fixed at two wires. The name shows "CVD",
                        // "SPRT", "S" or "B" according to the indicator kind.
                        if (indicator is Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator)
                        {
                            Wires = (indicator as Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator).WireType.Value;
                            txtSensorName.Text = "CVD";
                        }
                        else if (indicator is Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator)
                        {
                            Wires = (indicator as Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator).WireType.Value;
                            txtSensorName.Text = "SPRT";
                        }
                        else if (indicator is Cal2.MetrologyBase.Temperatures.STCTechnicalIndicator)
                        {
                            Wires = 2;
                            txtSensorName.Text = "S";
                        }
                        else if (indicator is Cal2.MetrologyBase.Temperatures.BTCTechnicalIndicator)
                        {
                            Wires = 2;
                            txtSensorName.Text = "B";
                        }
                    }
                }
            }
        }
    }
}
