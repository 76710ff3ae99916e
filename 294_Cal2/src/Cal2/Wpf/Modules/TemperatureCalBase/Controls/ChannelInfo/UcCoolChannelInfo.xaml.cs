/*
 * Shows one cold-end channel from a CoolEndInfo and switches between three wiring diagrams
 * according to its wire count. A change of DataContext copies the tooltip and maps the RTD wire
 * type to the Wires dependency property. The Wires change callback then shows one of gridTwoWires,
 * gridThreeWires and gridFourWires and collapses the other two. Copy builds a fresh control over
 * the same data object, so the new instance runs the same path on its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UcCoolChannelInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcCoolChannelInfo : UcDeviceChannelInfo
    {
        /// <summary>
        /// Defaults to 2. The callback fires only when the value actually changes, so assigning the
        /// value Wires already holds does not touch the grids.
        /// </summary>
        public static readonly DependencyProperty WiresProperty = DependencyProperty.Register("Wires"
              , typeof(int)
              , typeof(UcCoolChannelInfo), new PropertyMetadata(2, new PropertyChangedCallback(WiresPropertyChanged)));
        public UcCoolChannelInfo()
        {
            InitializeComponent();
            // Hooked here rather than in the XAML (not both: it would run twice).
            DataContextChanged += UcDeviceChannelInfo_DataContextChanged;
        }

        public override UcDeviceChannelInfo Copy()
        {
            UcDeviceChannelInfo result = new UcCoolChannelInfo();
            result.DataContext = this.DataContext;
            return result;
        }

        private static void WiresPropertyChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            UcCoolChannelInfo control = (UcCoolChannelInfo)sender;
            if (e.NewValue != null)
            {
                // 4 and 3 each pick their own grid, and every other value, such as 2, 0 or 5,
                // falls through to the two-wire grid.
                if ((Int32)e.NewValue == 4)
                {
                    control.gridTwoWires.Visibility = Visibility.Collapsed;
                    control.gridThreeWires.Visibility = Visibility.Collapsed;
                    control.gridFourWires.Visibility = Visibility.Visible;
                }
                else if ((Int32)e.NewValue == 3)
                {
                    control.gridTwoWires.Visibility = Visibility.Collapsed;
                    control.gridThreeWires.Visibility = Visibility.Visible;
                    control.gridFourWires.Visibility = Visibility.Collapsed;
                }
                else
                {
                    control.gridTwoWires.Visibility = Visibility.Visible;
                    control.gridThreeWires.Visibility = Visibility.Collapsed;
                    control.gridFourWires.Visibility = Visibility.Collapsed;
                }
            }
        }

        public Int32 Wires
        {
            get { return (Int32)GetValue(WiresProperty); }
            set { this.SetValue(WiresProperty, value); }
        }

        private void UcDeviceChannelInfo_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((this.DataContext != null) && (this.DataContext is CoolEndInfo))
            {
                CoolEndInfo info = this.DataContext as CoolEndInfo;
                this.ToolTip = info.ToolTip;
                // A wire type other than Wire2, Wire3 or Wire4 leaves Wires at its previous value,
                // so the last diagram shown stays on screen.
                if (info.WireType == RTDWireType.Wire2)
                    Wires = 2;
                else if (info.WireType == RTDWireType.Wire3)
                    Wires = 3;
                else if (info.WireType == RTDWireType.Wire4)
                    Wires = 4;
            }
        }
    }
}
