/*
 * Shows one reference signal end: its localized name, a tooltip from the reference, and a wiring
 * diagram for two, three or four wires. Setting DataContext to a REFSignalEndInfo runs the
 * DataContextChanged handler. The handler fills the text and maps the wire type onto the Wires
 * property. The change callback on Wires then switches the visible diagram grid.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcREFChannelInfo.xaml
    /// </summary>
    public partial class UcREFChannelInfo : UcChannelInfoBase
    {
        public UcREFChannelInfo()
        {
            InitializeComponent();
            // Hooked here rather than in the XAML (not both: it would run twice).
            DataContextChanged += UcDeviceChannelInfo_DataContextChanged;
        }

        /// <summary>
        /// Builds a new UcREFChannelInfo with the same DataContext object. The handler is hooked in
        /// the constructor, so the copy fills its own labels and wiring when that context is
        /// assigned.
        /// </summary>
        public override UcChannelInfoBase Copy()
        {
            UcChannelInfoBase uus = new UcREFChannelInfo();
            uus.DataContext = this.DataContext;

            return uus;
        }

        /// <summary>
        /// Defaults to 2. WPF runs the callback only when the value changes, so at the default the
        /// grids keep the visibility set in the XAML.
        /// </summary>
        public static readonly DependencyProperty WiresProperty =
            DependencyProperty.Register("Wires", typeof(int),
            typeof(UcREFChannelInfo),
            new PropertyMetadata(2, new PropertyChangedCallback(WiresPropertyChanged)));

        private static void WiresPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UcREFChannelInfo channel = (UcREFChannelInfo)sender;

            if (e.NewValue != null)
            {
                // 4 shows the four-wire grid and 3 the three-wire grid; every other number, 2
                // included, falls through to the two-wire grid.
                if ((int)e.NewValue == 4)
                {
                    channel.gridTwoWires.Visibility = Visibility.Collapsed;
                    channel.gridThreeWires.Visibility = Visibility.Collapsed;
                    channel.gridFourWires.Visibility = Visibility.Visible;
                }
                else if ((int)e.NewValue == 3)
                {
                    channel.gridTwoWires.Visibility = Visibility.Collapsed;
                    channel.gridThreeWires.Visibility = Visibility.Visible;
                    channel.gridFourWires.Visibility = Visibility.Collapsed;
                }
                else
                {
                    channel.gridTwoWires.Visibility = Visibility.Visible;
                    channel.gridThreeWires.Visibility = Visibility.Collapsed;
                    channel.gridFourWires.Visibility = Visibility.Collapsed;
                }
            }
        }

        public int Wires
        {
            get { return (int)this.GetValue(WiresProperty); }
            set { this.SetValue(WiresProperty, value); }
        }

        private void UcDeviceChannelInfo_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is REFSignalEndInfo)
            {
                REFSignalEndInfo temperature = this.DataContext as REFSignalEndInfo;
                this.ToolTip = (this.DataContext as REFSignalEndInfo).Reference.GetToolTip();

                this.txtRefName.Text = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNEL_REF_CONTROL");
                // Wire2To4 is drawn as four wires. A wire type outside these four cases leaves
                // Wires at its previous value, so the diagram does not change.
                if (temperature.WireType == RTDWireType.Wire2)
                    this.Wires = 2;
                else if (temperature.WireType == RTDWireType.Wire3)
                    this.Wires = 3;
                else if (temperature.WireType == RTDWireType.Wire4 || temperature.WireType == RTDWireType.Wire2To4)
                    this.Wires = 4;
            }
        }
    }
}
