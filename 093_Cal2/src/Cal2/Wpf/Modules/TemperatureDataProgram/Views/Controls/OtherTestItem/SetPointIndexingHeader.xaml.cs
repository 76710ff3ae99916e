/*
 * Code-behind for a header control over SetPointIndexingDataValue items. Changing the nullable
 * IsRoundTrip flag copies RoundTripBorderWidth or OneWayBorderWidth into BorderWidth, a CLR
 * property that notifies through INotifyPropertyChanged. On unload every PropertyChanged
 * subscriber is detached, so bindings no longer hear BorderWidth changes after that.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls.OtherTestItem
{
    /// <summary>
    /// SetPointIndexingHeader.xaml 的交互逻辑
    /// </summary>
    public partial class SetPointIndexingHeader : UserControl, INotifyPropertyChanged
    {
        public SetPointIndexingHeader()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SetPointIndexingsProperty = DependencyProperty.Register(
            "SetPointIndexings", typeof (ObservableCollection<SetPointIndexingDataValue>),
            typeof (SetPointIndexingHeader));

        public ObservableCollection<SetPointIndexingDataValue> SetPointIndexings
        {
            get { return (ObservableCollection<SetPointIndexingDataValue>) GetValue(SetPointIndexingsProperty); }
            set { SetValue(SetPointIndexingsProperty, value); }
        }

        /// <summary>
        /// Null by default, and the callback fires only on a real change. Until then BorderWidth
        /// stays at its initial 492.
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty = DependencyProperty.Register("IsRoundTrip",
            typeof (bool?), typeof (SetPointIndexingHeader), new PropertyMetadata(null, IsRoundTripChanged));

        private static void IsRoundTripChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var setPointIndexing = d as SetPointIndexingHeader;

            if (setPointIndexing != null)
            {
                var isRoundTrip = (bool?) e.NewValue;
                // True selects RoundTripBorderWidth (602 by default); false and null select
                // OneWayBorderWidth (492 by default). The chosen width is copied once, so later
                // edits to either width property leave BorderWidth unchanged until IsRoundTrip
                // changes.
                setPointIndexing.BorderWidth = isRoundTrip.HasValue && isRoundTrip.Value
                    ? setPointIndexing.RoundTripBorderWidth
                    : setPointIndexing.OneWayBorderWidth;
            }
        }

        public bool? IsRoundTrip
        {
            get { return (bool?) GetValue(IsRoundTripProperty); }
            set { SetValue(IsRoundTripProperty, value); }
        }


        public static readonly DependencyProperty OneWayBorderWidthProperty = DependencyProperty.Register(
            "OneWayBorderWidth", typeof (double), typeof (SetPointIndexingHeader),
            new PropertyMetadata(492.0));

        public double OneWayBorderWidth
        {
            get { return (double) GetValue(OneWayBorderWidthProperty); }
            set { SetValue(OneWayBorderWidthProperty, value); }
        }

        public static readonly DependencyProperty RoundTripBorderWidthProperty = DependencyProperty.Register(
            "RoundTripBorderWidth", typeof (double), typeof (SetPointIndexingHeader),
            new PropertyMetadata(602.0));

        public double RoundTripBorderWidth
        {
            get { return (double) GetValue(RoundTripBorderWidthProperty); }
            set { SetValue(RoundTripBorderWidthProperty, value); }
        }


        /// <summary>
        /// The initial value equals the OneWayBorderWidth default, so an unset IsRoundTrip shows
        /// the one-way width.
        /// </summary>
        private double _BorderWidth = 492.0;

        public double BorderWidth
        {
            get { return _BorderWidth; }
            // Every set raises PropertyChanged, with no check for an unchanged value.
            set
            {
                _BorderWidth = value;
                OnPropertyChanged("BorderWidth");
            }
        }

        // 为了解决内存泄露的问题，2017-09-05
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                // The loop walks a snapshot of the invocation list, so unsubscribing each handler
                // inside it is valid and leaves the event empty.
                foreach (var handler in PropertyChanged.GetInvocationList())
                    PropertyChanged -= handler as PropertyChangedEventHandler;
            }
        }
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Skips raising the event when there are no subscribers, as is the case after
            // Unloaded.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
