/*
 * Shows one DUT signal end: its sequence number, input type and a tooltip built from the DUT info,
 * plus a wiring diagram for two, three or four wires. Assigning a DUTSignalEndInfo as DataContext
 * runs the handler that fills the text and hides the set-point fields. The Wires property
 * separately switches which diagram grid is visible. Nothing in this class sets Wires, so it stays
 * at 2 unless set from outside.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcDUTChannelInfo.xaml
    /// </summary>
    public partial class UcDUTChannelInfo : UcChannelInfoBase
    {
        public UcDUTChannelInfo()
        {
            InitializeComponent();
            // Hooked here rather than in the XAML (not both: it would run twice).
            DataContextChanged += UserControl_DataContextChanged;
        }

        /// <summary>
        /// Returns a new UcDUTChannelInfo sharing this DataContext object. The handler hooked in
        /// its constructor then fills the copy's labels.
        /// </summary>
        public override UcChannelInfoBase Copy()
        {
            UcChannelInfoBase uus = new UcDUTChannelInfo();
            uus.DataContext = this.DataContext;

            return uus;
        }

        /// <summary>
        /// Defaults to 2, and the callback fires only on a change, so the first grid visibility
        /// comes from the XAML.
        /// </summary>
        public static readonly DependencyProperty WiresProperty =
            DependencyProperty.Register("Wires", typeof(int),
            typeof(UcDUTChannelInfo),
            new PropertyMetadata(2, new PropertyChangedCallback(WiresPropertyChanged)));

        private static void WiresPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UcDUTChannelInfo channel = (UcDUTChannelInfo)sender;

            if (e.NewValue != null)
            {
                // 4 and 3 each select their own grid; any other number, such as 2 or 0, shows the
                // two-wire grid.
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

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null context, or a context of any other type, leaves the labels as they were.
            if (this.DataContext != null && this.DataContext is DUTSignalEndInfo)
            {
                DUTSignalEndInfo temperature = this.DataContext as DUTSignalEndInfo;

                this.txtUUTNumber.Text = (e.NewValue as DUTSignalEndInfo).DUTInfo.SequenceNumber.ToString();
                this.txtInputType.Text = (e.NewValue as DUTSignalEndInfo).InputType.ToString();

                this.ToolTip = (DataContext as DUTSignalEndInfo).DUTInfo.GetUUTToolTip();

                // Hides the set-point fields and shows the UUT fields, so the layout displays DUT
                // data.
                this.txtSetPointNumber.Visibility = this.txtSetPointValue.Visibility = Visibility.Collapsed;
                this.txtUUTNumber.Visibility = this.txtInputType.Visibility = Visibility.Visible;
            }
        }
    }
}
