/*
 * Input panel that exposes a tip brush, two tip strings, a UUT value string and a collect command
 * as dependency properties for binding. Two further properties, IsOneWayReverseCalRoundTrip and
 * DivisionMethod, have change callbacks that write the text of tblTip. The text is RoundTripStr
 * when the division method is anything other than OneWay and the flag is true; otherwise it is
 * OneWayTipStr. Each callback combines the new value of its own property with the current value of
 * the other, so the chosen text is the same whichever of the two changes last.
 */
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcReverseCalDataInputUUTDataPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcReverseCalDataInputUUTDataPanel : UserControl
    {
        public UcReverseCalDataInputUUTDataPanel()
        {
            InitializeComponent();
        }
        #region BackGroundTip
        /// <summary>
        /// BackGroundTip Dependency Property
        /// </summary>
        public static readonly DependencyProperty BackGroundTipProperty =
            DependencyProperty.Register("BackGroundTip", typeof(Brush), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the BackGroundTip property.
        /// </summary>
        public Brush BackGroundTip
        {
            // Brush for the tip background; null by default, so no brush applies until one is
            // bound or assigned.
            get { return (Brush)GetValue(BackGroundTipProperty); }
            set { SetValue(BackGroundTipProperty, value); }
        }

        #endregion
        #region OneWayTipStr
        /// <summary>
        /// OneWayTipStr Dependency Property
        /// </summary>
        public static readonly DependencyProperty OneWayTipStrProperty =
            DependencyProperty.Register("OneWayTipStr", typeof(string), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the OneWayTipStr property. This dependency property 
        /// indicates the data of OneWayTipStr.
        /// </summary>
        public string OneWayTipStr
        {
            // Tip used when the division method is OneWay or the round-trip flag is false. The
            // callbacks below copy it into tblTip only at the moment one of those two properties
            // changes, so a later change to this string alone is not pushed into tblTip by this
            // code.
            get { return (string)GetValue(OneWayTipStrProperty); }
            set { SetValue(OneWayTipStrProperty, value); }
        }

        #endregion
        #region RoundTripStr
        /// <summary>
        /// RoundTripStr Dependency Property
        /// </summary>
        public static readonly DependencyProperty RoundTripStrProperty =
            DependencyProperty.Register("RoundTripStr", typeof(string), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(null));
        /// <summary>
        /// Gets or sets the RoundTripStr property. This dependency property 
        /// indicates the data of RoundTripStr.
        /// </summary>
        public string RoundTripStr
        {
            // Tip chosen only when DivisionMethod is not OneWay and IsOneWayReverseCalRoundTrip is
            // true; like OneWayTipStr it is read at the time of the change.
            get { return (string)GetValue(RoundTripStrProperty); }
            set { SetValue(RoundTripStrProperty, value); }
        }

        #endregion
        #region UUTValueString
        /// <summary>
        /// UUTValueString Dependency Property
        /// </summary>
        public static readonly DependencyProperty UUTValueStringProperty =
            DependencyProperty.Register("UUTValueString", typeof(string), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(null));
        /// <summary>
        /// Gets or sets the UUTValueString property. This dependency property 
        /// indicates the data of UUTValueString.
        /// </summary>
        public string UUTValueString
        {
            // Value text for binding; null by default and not read anywhere in this code-behind.
            get { return (string)GetValue(UUTValueStringProperty); }
            set { SetValue(UUTValueStringProperty, value); }
        }
        #endregion
        #region CollectUUTValueCommand
        /// <summary>
        /// CollectUUTValueCommand Dependency Property
        /// </summary>
        public static readonly DependencyProperty CollectUUTValueCommandProperty =
            DependencyProperty.Register("CollectUUTValueCommand", typeof(IDelegateCommand), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(null));
        /// <summary>
        /// Gets or sets the CollectUUTValueCommand property.  This dependency property 
        /// indicates collect uutvalue command.
        /// </summary>
        public IDelegateCommand CollectUUTValueCommand
        {
            // Command exposed for the XAML to bind; this code-behind never executes it itself.
            get { return (IDelegateCommand)GetValue(CollectUUTValueCommandProperty); }
            set { SetValue(CollectUUTValueCommandProperty, value); }
        }

        #endregion
        #region IsOneWayReverseCalRoundTrip
        /// <summary>
        /// Defaults to false, and a change callback fires only on an actual value change. So while
        /// both this and DivisionMethod stay at their defaults, neither callback runs and tblTip
        /// keeps whatever text the XAML gives it.
        /// </summary>
        public static readonly DependencyProperty IsOneWayReverseCalRoundTripProperty =
            DependencyProperty.Register("IsOneWayReverseCalRoundTrip", typeof(bool), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(false, new PropertyChangedCallback(IsOneWayReverseCalRoundTripChanged)));

        public bool IsOneWayReverseCalRoundTrip
        {
            get { return (bool)GetValue(IsOneWayReverseCalRoundTripProperty); }
            set { SetValue(IsOneWayReverseCalRoundTripProperty, value); }
        }

        /// <summary>
        /// Recomputes tblTip from the new flag and the current DivisionMethod. Example: with
        /// DivisionMethod at its default RoundTrip, setting the flag to true shows RoundTripStr,
        /// and setting it back to false shows OneWayTipStr.
        /// </summary>
        private static void IsOneWayReverseCalRoundTripChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Guards the casts below; a sender of any other type is ignored.
            if (!(d is UcReverseCalDataInputUUTDataPanel)) return;
            // Any exception while picking the text is swallowed, and the tip is cleared to an
            // empty string instead.
            try
            {
                var cob = (bool)e.NewValue;
                if ((d as UcReverseCalDataInputUUTDataPanel).DivisionMethod != CalibrationPoint.CalibrationPointDivisionMethod.OneWay && cob)
                    (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = (d as UcReverseCalDataInputUUTDataPanel).RoundTripStr;
                else
                    (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = (d as UcReverseCalDataInputUUTDataPanel).OneWayTipStr;
            }
            catch
            {
                (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = "";
            }
        }
        #endregion
        #region DivisionMethod
        /// <summary>
        /// Defaults to RoundTrip, so as soon as the flag becomes true the round-trip tip is
        /// selected unless this has been set to OneWay.
        /// </summary>
        public static readonly DependencyProperty DivisionMethodProperty =
            DependencyProperty.Register("DivisionMethod", typeof(CalibrationPoint.CalibrationPointDivisionMethod), typeof(UcReverseCalDataInputUUTDataPanel), new PropertyMetadata(CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip, new PropertyChangedCallback(DivisionMethodChanged)));

        public CalibrationPoint.CalibrationPointDivisionMethod DivisionMethod
        {
            get { return (CalibrationPoint.CalibrationPointDivisionMethod)GetValue(DivisionMethodProperty); }
            set { SetValue(DivisionMethodProperty, value); }
        }

        /// <summary>
        /// Mirror of IsOneWayReverseCalRoundTripChanged with the roles swapped: the new division
        /// method is combined with the current flag. Example: with the flag true, changing the
        /// method from RoundTrip to OneWay switches tblTip from RoundTripStr to OneWayTipStr. Any
        /// other non-OneWay value with the flag true selects RoundTripStr again.
        /// </summary>
        private static void DivisionMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UcReverseCalDataInputUUTDataPanel)) return;
            try
            {
                var cob = (CalibrationPoint.CalibrationPointDivisionMethod)e.NewValue;
                if (cob != CalibrationPoint.CalibrationPointDivisionMethod.OneWay && (d as UcReverseCalDataInputUUTDataPanel).IsOneWayReverseCalRoundTrip)
                    (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = (d as UcReverseCalDataInputUUTDataPanel).RoundTripStr;
                else
                    (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = (d as UcReverseCalDataInputUUTDataPanel).OneWayTipStr;
            }
            catch
            {
                (d as UcReverseCalDataInputUUTDataPanel).tblTip.Text = "";
            }
        }
        #endregion
    }
}
