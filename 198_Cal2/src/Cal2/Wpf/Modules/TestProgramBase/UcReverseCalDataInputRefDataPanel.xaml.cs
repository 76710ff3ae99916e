/*
 * Shows one of two tip strings in tblTip, chosen from the calibration division method and the
 * IsOneWayReverseCalRoundTrip flag. The two property-changed callbacks apply the same rule, and
 * each reads the other property's current value, so whichever property changes last decides the
 * text. The remaining dependency properties carry a background brush, a reference value string and
 * a command for collecting that value, all for the hosting view to bind.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcReverseCalDataInputRefDataPanel.xaml 的互動邏輯
    /// </summary>
    public partial class UcReverseCalDataInputRefDataPanel : UserControl
    {
        /// <summary>
        /// Every string, brush and command property here defaults to null.
        /// </summary>
        public static readonly DependencyProperty BackGroundTipProperty
          = DependencyProperty.Register("BackGroundTip", typeof(Brush),
          typeof(UcReverseCalDataInputRefDataPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty OneWayTipStrProperty =
           DependencyProperty.Register(
              "OneWayTipStr",
              typeof(string),
              typeof(UcReverseCalDataInputRefDataPanel),
              new PropertyMetadata(null));

        public static readonly DependencyProperty RoundTripStrProperty =
          DependencyProperty.Register(
             "RoundTripStr",
             typeof(string),
             typeof(UcReverseCalDataInputRefDataPanel),
             new PropertyMetadata(null));

        public static readonly DependencyProperty RefValueStringProperty =
          DependencyProperty.Register(
             "RefValueString",
             typeof(string),
             typeof(UcReverseCalDataInputRefDataPanel),
             new PropertyMetadata(null));

        public static readonly DependencyProperty CollectRefValueCommandProperty =
          DependencyProperty.Register(
             "CollectRefValueCommand",
             typeof(IDelegateCommand),
             typeof(UcReverseCalDataInputRefDataPanel),
             new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false. Together with DivisionMethod, whose default is RoundTrip, this flag
        /// selects the tip text.
        /// </summary>
        public static readonly DependencyProperty IsOneWayReverseCalRoundTripProperty =
        DependencyProperty.Register(
            "IsOneWayReverseCalRoundTrip",
            typeof(bool),
            typeof(UcReverseCalDataInputRefDataPanel),
            new PropertyMetadata(defaultValue: false,
                                 propertyChangedCallback: IsOneWayReverseCalRoundTripChanged));

        // 校驗方向（預設 RoundTrip）
        public static readonly DependencyProperty DivisionMethodProperty =
            DependencyProperty.Register(
                "DivisionMethod",
                typeof(CalibrationPointDivisionMethod),
                typeof(UcReverseCalDataInputRefDataPanel),
                new PropertyMetadata(defaultValue: CalibrationPointDivisionMethod.RoundTrip,
                                     propertyChangedCallback: DivisionMethodChanged));

        public UcReverseCalDataInputRefDataPanel()
        {
            InitializeComponent();
        }

        public Brush BackGroundTip
        {
            get { return (Brush)GetValue(BackGroundTipProperty); }
            set { SetValue(BackGroundTipProperty, value); }
        }

        public string OneWayTipStr
        {
            get { return (string)GetValue(OneWayTipStrProperty); }
            set { SetValue(OneWayTipStrProperty, value); }
        }

        public string RoundTripStr
        {
            get { return (string)GetValue(RoundTripStrProperty); }
            set { SetValue(RoundTripStrProperty, value); }
        }

        public string RefValueString
        {
            get { return (string)GetValue(RefValueStringProperty); }
            set { SetValue(RefValueStringProperty, value); }
        }

        public IDelegateCommand CollectRefValueCommand
        {
            get { return (IDelegateCommand)GetValue(CollectRefValueCommandProperty); }
            set { SetValue(CollectRefValueCommandProperty, value); }
        }

        /// <summary>
        /// True yields RoundTripStr only while DivisionMethod is not OneWay; false yields
        /// OneWayTipStr.
        /// </summary>
        public bool IsOneWayReverseCalRoundTrip
        {
            get { return (bool)GetValue(IsOneWayReverseCalRoundTripProperty); }
            set { SetValue(IsOneWayReverseCalRoundTripProperty, value); }
        }

        /// <summary>
        /// Runs only when the value actually changes, so this code does not set the tip text until
        /// one of the two properties first changes. The tip strings are read at that moment, so set
        /// OneWayTipStr and RoundTripStr before the flag and method.
        /// </summary>
        private static void IsOneWayReverseCalRoundTripChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as UcReverseCalDataInputRefDataPanel;
            if (self == null) return;

            try
            {
                bool flag = (bool)e.NewValue;
                // Example: DivisionMethod RoundTrip with flag true shows RoundTripStr.
                // DivisionMethod OneWay with flag true, or any method with flag false, shows
                // OneWayTipStr. The non-short-circuit & gives the same result as && here.
                if (self.DivisionMethod != CalibrationPointDivisionMethod.OneWay & flag) // 非 OneWay 且需要雙程時
                {
                    self.tblTip.Text = self.RoundTripStr;
                }
                else
                {
                    self.tblTip.Text = self.OneWayTipStr;
                }
            }
            catch
            {
                // Any exception while choosing the tip leaves it empty instead of propagating out
                // of the property system.
                self.tblTip.Text = "";
            }
        }

        // 便捷屬性
        public CalibrationPointDivisionMethod DivisionMethod
        {
            get { return (CalibrationPointDivisionMethod)GetValue(DivisionMethodProperty); }
            set { SetValue(DivisionMethodProperty, value); }
        }

        /// <summary>
        /// Mirrors IsOneWayReverseCalRoundTripChanged: it reads the new method from the event and
        /// the current flag from the control, so both orders of assignment end with the same text.
        /// </summary>
        private static void DivisionMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as UcReverseCalDataInputRefDataPanel;
            if (self == null) return;

            try
            {
                // The cast holds because the property is registered with type
                // CalibrationPointDivisionMethod. Any method other than OneWay is treated like
                // RoundTrip.
                var method = (CalibrationPointDivisionMethod)e.NewValue;

                // 行為：只有當 method != OneWay 且 IsOneWayReverseCalRoundTrip == true 時，才顯示 RoundTripStr
                if (method != CalibrationPointDivisionMethod.OneWay && self.IsOneWayReverseCalRoundTrip)
                    self.tblTip.Text = self.RoundTripStr;
                else
                    self.tblTip.Text = self.OneWayTipStr;
            }
            catch
            {
                // Clears the tip if anything above throws.
                self.tblTip.Text = "";
            }
        }
    }
}
