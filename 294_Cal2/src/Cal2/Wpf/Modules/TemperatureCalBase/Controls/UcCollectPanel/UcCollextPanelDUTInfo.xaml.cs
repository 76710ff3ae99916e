/*
 * Shows one DUT's details and measurement result through two tooltip texts that the markup can
 * bind to. Assigning DUTInfo fills DUTToolTip from the DUT object's own tooltip text. Five
 * dependency properties (CollectDataFinished, DeltaString, ToleranceString, Unit and DutUnit) all
 * route into RefreshDeltaStringToolTip. That method rebuilds the tolerance and error tooltip and
 * decides whether it is shown. The plain properties DeltaStringToolTip, IsShowDeltaStringToolTip
 * and DUTToolTip raise PropertyChanged, so bindings to this control pick up each rebuild.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// UcCollextPanelDUTInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcCollextPanelDUTInfo : UserControl, INotifyPropertyChanged
    {
        public UcCollextPanelDUTInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fully rewritten by RefreshDeltaStringToolTip. It stays empty until one of that method's
        /// five trigger properties changes.
        /// </summary>
        private string _DeltaStringToolTip = string.Empty;
        public string DeltaStringToolTip
        {
            get { return _DeltaStringToolTip; }
            // Raises PropertyChanged on every set, even when the text is the same as before.
            set
            { 
                _DeltaStringToolTip = value;  
                OnPropertyChanged("DeltaStringToolTip");

            }
        }

        /// <summary>
        /// Turned on only when all of the delta tooltip's inputs are present; the condition is at
        /// the end of RefreshDeltaStringToolTip.
        /// </summary>
        private bool _IsShowDeltaStringToolTip = false;
        public bool IsShowDeltaStringToolTip
        {
            get { return this._IsShowDeltaStringToolTip; }
            set
            {
                this._IsShowDeltaStringToolTip = value;
                this.OnPropertyChanged("IsShowDeltaStringToolTip");
            }
        }

        public Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo DUTInfo
        {
            get { return (Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo)GetValue(DUTInfoProperty); }
            set { SetValue(DUTInfoProperty, value); }
        }
        /// <summary>
        /// Changing DUTInfo only refreshes DUTToolTip and does not rerun RefreshDeltaStringToolTip.
        /// A switch to or from a thermistor DUT therefore changes the delta tooltip's unit only at
        /// the next change of one of its five trigger properties.
        /// </summary>
        public static readonly DependencyProperty DUTInfoProperty =
            DependencyProperty.Register("DUTInfo", typeof(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(null, DUTInfoChangedCallback));

        /// <summary>
        /// Refreshes the DUT tooltip whenever a new DUTInfo is assigned. A null DUTInfo clears
        /// the tooltip.
        /// </summary>
        private static void DUTInfoChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCollextPanelDUTInfo uc = d as UcCollextPanelDUTInfo;
            if (uc == null)
                return;
            uc.DUTToolTip = uc.DUTInfo == null ? null : uc.DUTInfo.GetUUTToolTip();
        }

        public bool CollectDataFinished
        {
            get { return (bool)GetValue(CollectDataFinishedProperty); }
            set { SetValue(CollectDataFinishedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CollectDataFinished.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CollectDataFinishedProperty =
            DependencyProperty.Register("CollectDataFinished", typeof(bool), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(false, RefreshDeltaStringToolTip));

        /// <summary>
        /// Passed has no change callback and is not read by the tooltip logic in this control.
        /// </summary>
        public bool Passed
        {
            get { return (bool)GetValue(PassedProperty); }
            set { SetValue(PassedProperty, value); }
        }


        // Using a DependencyProperty as the backing store for Passed.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PassedProperty =
            DependencyProperty.Register("Passed", typeof(bool), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(false));

        public string DeltaString
        {
            get { return (string)GetValue(DeltaStringProperty); }
            set { SetValue(DeltaStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DeltaString.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DeltaStringProperty =
            DependencyProperty.Register("DeltaString", typeof(string), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(string.Empty, RefreshDeltaStringToolTip));

        public string ToleranceString
        {
            get { return (string)GetValue(ToleranceStringProperty); }
            set { SetValue(ToleranceStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ToleranceString.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ToleranceStringProperty =
            DependencyProperty.Register("ToleranceString", typeof(string), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(string.Empty, RefreshDeltaStringToolTip));

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Unit.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(string.Empty, RefreshDeltaStringToolTip));

        public string DutUnit
        {
            get { return (string)GetValue(DutUnitProperty); }
            set { SetValue(DutUnitProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DutUnit.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DutUnitProperty =
            DependencyProperty.Register("DutUnit", typeof(string), typeof(UcCollextPanelDUTInfo), new PropertyMetadata(string.Empty, RefreshDeltaStringToolTip));

        /// <summary>
        /// Uses the current values of all inputs, not only the one that changed, so the order in
        /// which bindings set them does not matter. For example, ToleranceString "0.1", DeltaString
        /// "0.05" and Unit "°C" give the localized tolerance label plus ":0.1°C" on the first line.
        /// The second line is the localized error label plus ":0.05°C".
        /// </summary>
        private static void RefreshDeltaStringToolTip(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCollextPanelDUTInfo uc = d as UcCollextPanelDUTInfo;
            if (uc == null)
                return;

            StringBuilder str = new StringBuilder();

            // A thermistor DUT whose accuracy is marked as a B-value test uses DutUnit in both
            // lines. Any other DUT, or a null DUTInfo, keeps Unit because the type check fails.
            string sUnit = uc.Unit;
            if (uc.DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo && (uc.DUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue)
            {
                sUnit = uc.DutUnit;
            }

            str.AppendLine(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + uc.ToleranceString + sUnit);
            str.Append(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ERROR_TOOLTIP") + ":" + uc.DeltaString + sUnit);
            // The text is stored even when some inputs are empty; whether it is shown is decided
            // separately below.
            uc.DeltaStringToolTip = str.ToString();
            // Showing requires finished collection and non-empty delta, tolerance and Unit. Unit
            // is checked even when DutUnit was used for the text, so an empty Unit also hides the
            // tooltip for a B-value thermistor.
            if (uc.CollectDataFinished && uc.DeltaString != null && uc.DeltaString != string.Empty && uc.ToleranceString != null
                && uc.ToleranceString != string.Empty && uc.Unit != null && uc.Unit != string.Empty)
            {
                uc.IsShowDeltaStringToolTip = true;
            }
            else
            {
                uc.IsShowDeltaStringToolTip = false;
            }
        }

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Set only by DUTInfoChangedCallback.
        /// </summary>
        private string _DUTToolTip;
        public string DUTToolTip
        {
            get { return _DUTToolTip; }
            set { _DUTToolTip = value;  OnPropertyChanged("DUTToolTip"); }
        }
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
