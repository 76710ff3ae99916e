/*
 * Code-behind for a user control that shows a collection of SetPointIndexingDataValue items and
 * works out one value of its own, BorderWidth. Changing the nullable IsRoundTrip flag fires a
 * static callback that copies either RoundTripBorderWidth or OneWayBorderWidth into BorderWidth.
 * BorderWidth is a plain CLR property that announces changes through INotifyPropertyChanged, not
 * through the dependency-property system. When the control unloads, every PropertyChanged
 * subscriber is removed, so bindings on BorderWidth stop hearing changes from then on.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls.OtherTestItem
{
    /// <summary>
    /// SetPointIndexing.xaml 的交互逻辑
    /// </summary>
    public partial class SetPointIndexing : UserControl, INotifyPropertyChanged
    {
        public SetPointIndexing()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SetPointIndexingsProperty = DependencyProperty.Register(
            "SetPointIndexings", typeof (ObservableCollection<SetPointIndexingDataValue>),
            typeof (SetPointIndexing));

        public ObservableCollection<SetPointIndexingDataValue> SetPointIndexings
        {
            get { return (ObservableCollection<SetPointIndexingDataValue>) GetValue(SetPointIndexingsProperty); }
            set { SetValue(SetPointIndexingsProperty, value); }
        }

        /// <summary>
        /// The default is null, and the callback runs only when the value actually changes. If
        /// IsRoundTrip is never set, the callback never fires and BorderWidth keeps its initial
        /// 492.
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty = DependencyProperty.Register("IsRoundTrip",
            typeof (bool?), typeof (SetPointIndexing), new PropertyMetadata(null, IsRoundTripChanged));

        private static void IsRoundTripChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var setPointIndexing = d as SetPointIndexing;

            if (setPointIndexing != null)
            {
                var isRoundTrip = (bool?) e.NewValue;
                // Only true picks the round-trip width; false and null both pick the one-way
                // width. With the defaults, true gives 602 and false gives 492. The width is
                // copied at this moment, so later changes to OneWayBorderWidth or
                // RoundTripBorderWidth do not reach BorderWidth until IsRoundTrip changes again.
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
            "OneWayBorderWidth", typeof (double), typeof (SetPointIndexing),
            new PropertyMetadata(492.0));

        public double OneWayBorderWidth
        {
            get { return (double) GetValue(OneWayBorderWidthProperty); }
            set { SetValue(OneWayBorderWidthProperty, value); }
        }

        public static readonly DependencyProperty RoundTripBorderWidthProperty = DependencyProperty.Register(
            "RoundTripBorderWidth", typeof (double), typeof (SetPointIndexing),
            new PropertyMetadata(602.0));

        public double RoundTripBorderWidth
        {
            get { return (double) GetValue(RoundTripBorderWidthProperty); }
            set { SetValue(RoundTripBorderWidthProperty, value); }
        }


        /// <summary>
        /// Starts at 492, the same as the OneWayBorderWidth default, so the control has the one-way
        /// width before IsRoundTrip is ever set.
        /// </summary>
        private double _BorderWidth = 492.0;

        public double BorderWidth
        {
            get { return _BorderWidth; }
            // Raises PropertyChanged on every set, even when the new value equals the old one.
            set
            {
                _BorderWidth = value;
                OnPropertyChanged("BorderWidth");
            }
        }

        public static readonly DependencyProperty IsEnabledEditProperty = DependencyProperty.Register("IsEnabledEdit",
            typeof (bool), typeof (SetPointIndexing), new PropertyMetadata(true));

        public bool IsEnabledEdit
        {
            get { return (bool) GetValue(IsEnabledEditProperty); }
            set { SetValue(IsEnabledEditProperty, value); }
        }

        // 为了解决内存泄露的问题，2017-09-05
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                // GetInvocationList returns a snapshot array, so removing handlers inside the loop
                // is allowed. Once the loop ends, PropertyChanged is null.
                foreach (var handler in PropertyChanged.GetInvocationList())
                    PropertyChanged -= handler as PropertyChangedEventHandler;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case where nothing is subscribed, including after Unloaded
            // has cleared the event.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
