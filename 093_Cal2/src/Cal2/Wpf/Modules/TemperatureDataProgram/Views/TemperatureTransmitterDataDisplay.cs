/*
 * Backs a XAML control with TestData, SwitchTestData and IsNoEditing dependency properties and a
 * field-backed SummaryInfoTextBoxHeiht. Assigning a new view model to SwitchTestData runs a static
 * callback that takes the first SetPointDatas entry and, when it has a SequenceNumberList, sets
 * SummaryInfoTextBoxHeiht from that list's size. The height lives outside the dependency-property
 * store and changes only through that callback or a direct assignment.
 */
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.ComponentModel.Composition;
using System.Linq;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    public partial class TemperatureTransmitterDataDisplay : UserControl
    {
        #region Dependence Property
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
            "TestData",
            typeof(TemperatureTestDataViewModel),
            typeof(TemperatureTransmitterDataDisplay));

        /// <summary>
        /// The PropertyChangedCallback fires only when the effective value actually changes, so
        /// setting the same view model again leaves the height as it is.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register(
           "SwitchTestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TemperatureTransmitterDataDisplay),
            new PropertyMetadata(null, new PropertyChangedCallback(SwitchTestDataChanged)));

        /// <summary>
        /// Static, as PropertyMetadata requires; d is the instance whose SwitchTestData changed,
        /// cast back to update its own height.
        /// </summary>
        private static void SwitchTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureTestDataViewModel vm;

            vm = e.NewValue as TemperatureTestDataViewModel;
            // A null new value, for example when SwitchTestData is cleared, returns here and keeps
            // the previous height.
            if (vm == null) return;
            // Only the first set point counts; if SetPointDatas is empty, data is null and the
            // height is left alone.
            var data = vm.SetPointDatas.FirstOrDefault();
            // Two 28-unit rows per sequence number plus one, then four fixed 28-unit rows: with 5
            // entries, (5+1)*2*28 + 4*28 = 336 + 112 = 448.
            if (data != null && data.SequenceNumberList != null)
            {
                (d as TemperatureTransmitterDataDisplay).SummaryInfoTextBoxHeiht = (data.SequenceNumberList.Count + 1) * 2 * 28 + 4 * 28;
            }
        }

        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TemperatureTransmitterDataDisplay),
           new PropertyMetadata(false));
        #endregion

        #region Fields
        /// <summary>
        /// Starts at 0.0 and keeps that value until the callback computes a height.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht = 0.0;
        #endregion

        #region Constructors
        /// <summary>
        /// 构造方法
        /// </summary>
        public TemperatureTransmitterDataDisplay()
        {
            this.InitializeComponent();
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// 测试数据源（集合）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); } 
            set { this.SetValue(TestDataProperty, value); } 
        }

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(SwitchTestDataProperty); }
            set { this.SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// Plain get and set over the field, with no dependency-property backing.
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }

        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)this.GetValue(IsNoEditingProperty); }
            set { this.SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
