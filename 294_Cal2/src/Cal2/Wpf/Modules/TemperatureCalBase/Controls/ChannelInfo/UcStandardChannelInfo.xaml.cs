/*
 * Shows one reference channel from a StandardEndInfo: a localized reference name, a tooltip from
 * its Reference and a wiring diagram chosen by wire count. A change of DataContext fills these and
 * maps the wire type to Wires. The Wires callback then shows one of gridTwoWires, gridThreeWires
 * and gridFourWires and collapses the others. Copy builds a fresh control over the same data
 * object.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UcStandardChannelInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcStandardChannelInfo : UcDeviceChannelInfo
    {
        /// <summary>
        /// Defaults to 2. Only an actual change runs the callback, and any value other than 3 or 4
        /// shows the two-wire grid.
        /// </summary>
        public static readonly DependencyProperty WiresProperty = DependencyProperty.Register("Wires"
              , typeof(int)
              , typeof(UcStandardChannelInfo), new PropertyMetadata(2, new PropertyChangedCallback(WiresPropertyChanged)));
        public UcStandardChannelInfo()
        {
            InitializeComponent();
            // Hooked here rather than in the XAML (not both: it would run twice).
            DataContextChanged += UcDeviceChannelInfo_DataContextChanged;
        }

        public override UcDeviceChannelInfo Copy()
        {
            UcDeviceChannelInfo result = new UcStandardChannelInfo();
            result.DataContext = this.DataContext;
            return result;
        }

        private static void WiresPropertyChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            UcStandardChannelInfo control = (UcStandardChannelInfo)sender;
            if (e.NewValue != null)
            {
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
            if ((this.DataContext != null) && (this.DataContext is StandardEndInfo))
            {
                StandardEndInfo info = this.DataContext as StandardEndInfo;
                // Reference is dereferenced without a null check, so a StandardEndInfo must carry
                // one before it becomes the DataContext.
                this.ToolTip = (this.DataContext as StandardEndInfo).Reference.GetToolTip();
                // Index 0 shows the localized name as is. Any other index removes every space from
                // the name and appends the number, so a name 'A B' with Index 2 becomes 'AB2'.
                if (info.Index ==0)
                    txtRefName.Text = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNEL_REF_CONTROL");
                else
                    txtRefName.Text = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNEL_REF_CONTROL").Replace(" ", "")+info.Index.ToString();

                if (info.WireType == RTDWireType.Wire2)
                    Wires = 2;
                else if (info.WireType == RTDWireType.Wire3)
                    Wires = 3;
                else if (info.WireType == RTDWireType.Wire4 || info.WireType == RTDWireType.Wire2To4)
                    Wires = 4;
            }
        }
    }
}
