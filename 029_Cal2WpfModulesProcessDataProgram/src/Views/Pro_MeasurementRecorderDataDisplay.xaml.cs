/*
 * User control that exposes TestData (a TestDataBase, null by default), IsRoundTrip and
 * IsEnableEdit (both true by default) as dependency properties, so a parent view can bind them and
 * its XAML can bind to them. The CLR properties only wrap GetValue and SetValue; bindings write
 * through SetValue without calling these setters, so extra setter code would not run. Of the
 * three, only IsEnableEdit registers a change callback.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// DataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_MeasurementRecorderDataDisplay : UserControl
    {
        /// <summary>
        /// 初始化DataDisplay.xaml实例
        /// </summary>
        public Pro_MeasurementRecorderDataDisplay()
        {
            // Builds the visual tree from the XAML; elements and bindings declared there are not
            // available before this call.
            InitializeComponent();
        }

        /// <summary>
        /// 数据
        /// TestData
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(Pro_MeasurementRecorderDataDisplay), new PropertyMetadata(null));

        /// <summary>
        /// 数据
        /// TestData
        /// </summary>
        public TestDataBase TestData { get { return (TestDataBase)GetValue(TestDataProperty); } set { SetValue(TestDataProperty, value); } }



        /// <summary>
        /// 是否往返点
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty = DependencyProperty.Register("IsRoundTrip", typeof(bool), typeof(Pro_MeasurementRecorderDataDisplay), new PropertyMetadata(true));
        /// <summary>
        /// 是否往返点
        /// </summary>
        /// <value>
        /// IsRoundTrip
        /// </value>
        public bool IsRoundTrip { get { return (bool)GetValue(IsRoundTripProperty); } set { SetValue(IsRoundTripProperty, value); } }


        /// <summary>
        /// 数据
        /// IsEnableEdit
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty = DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(Pro_MeasurementRecorderDataDisplay), new PropertyMetadata(true, TotalPropertyChanged));

        /// <summary>
        /// IsEnableEdit
        /// </summary>
        public bool IsEnableEdit { get { return (bool)GetValue(IsEnableEditProperty); } set { SetValue(IsEnableEditProperty, value); } }

        /// <summary>
        /// Static callback invoked by WPF for any instance whose IsEnableEdit value changes, with
        /// that instance in d and the old and new values in e; setting the same value again does
        /// not trigger it.
        /// </summary>
        private static void TotalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
