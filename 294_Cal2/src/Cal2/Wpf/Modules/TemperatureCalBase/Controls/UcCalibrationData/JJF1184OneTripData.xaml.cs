/*
 * Exposes two bindable dependency properties for the markup to use: a collection of uniformity
 * test records and a Boolean flag that defaults to false. Values pass through GetValue and
 * SetValue on the WPF property system, neither property has a change callback, and the constructor
 * only loads the markup.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// JJF1184OneTripData.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1184OneTripData : UserControl
    {


        /// <summary>
        /// The default collection is created once when the property is registered, so every
        /// instance that never assigns OneTripTestData reads that same collection object.
        /// </summary>
        public static readonly DependencyProperty OneTripTestDataProperty =
            DependencyProperty.Register("OneTripTestData", typeof(ObservableCollection<CalibrationFurnaceUniformityTestData>), typeof(JJF1184OneTripData), new PropertyMetadata(new ObservableCollection<CalibrationFurnaceUniformityTestData>()));

        public ObservableCollection<CalibrationFurnaceUniformityTestData> OneTripTestData
        {
            get
            {
                return (ObservableCollection<CalibrationFurnaceUniformityTestData>)GetValue(OneTripTestDataProperty);
            }
            set
            {
                SetValue(OneTripTestDataProperty, value);
            }

        }

        /// <summary>
        /// Registered without a change callback, so setting it runs no code here and only updates
        /// whatever is bound to it.
        /// </summary>
        public static readonly DependencyProperty IsShowTemperatureDataProperty =
            DependencyProperty.Register("IsShowTemperatureData", typeof(Boolean), typeof(JJF1184OneTripData), new PropertyMetadata(false));

        public Boolean IsShowTemperatureData
        {
            get
            {
                return (Boolean)GetValue(IsShowTemperatureDataProperty);
            }
            set
            {
                SetValue(IsShowTemperatureDataProperty, value);
            }
        }

        public JJF1184OneTripData()
        {
            InitializeComponent();
        }
    }
}
