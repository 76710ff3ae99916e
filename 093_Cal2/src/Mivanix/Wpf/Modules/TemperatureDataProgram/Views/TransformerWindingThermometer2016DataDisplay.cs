/*
 * Code-behind for a WPF display control that takes four inputs through dependency properties: main
 * test data, switch test data, thermal-simulation test data and a no-editing flag. Only the
 * switch-data property has a change callback. When a new view model arrives there, the callback
 * reads the first set-point's sequence-number list and derives a height for a summary text box,
 * kept in a plain field behind SummaryInfoTextBoxHeiht. The height is recomputed only when
 * SwitchTestData itself is replaced, not when TestData changes or when the list grows later.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    #region using

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

    #endregion

    /// <summary>
    ///     变压器绕组温度计数据显示
    /// </summary>
    public partial class TransformerWindingThermometer2016DataDisplay
    {
        #region Fields

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof (TemperatureTestDataViewModel), typeof (TransformerWindingThermometer2016DataDisplay), new PropertyMetadata(null));

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometer2016DataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));

        /// <summary>
        /// No change callback is registered, so assigning thermal-simulation data does not touch
        /// the summary height.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
         DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometer2016DataDisplay), new PropertyMetadata(null));

        /// <summary>
        /// Holds the height computed in SwitchTestDataChanged; it stays 0 until switch data with a
        /// first set-point and a non-null sequence list is assigned.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht;


        /// <summary>
        /// Defaults to false; this class stores the flag but never reads it.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
    DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(TransformerWindingThermometer2016DataDisplay), new PropertyMetadata(false));

        #endregion

        #region Constructors

        public TransformerWindingThermometer2016DataDisplay()
        {
            this.InitializeComponent();
        }

        #endregion


        #region Public Properties

        /// <summary>
        ///     获取或设置测试数据。
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); }
            set { this.SetValue(TestDataProperty, value); }
        }

        /// <summary>
        ///     获取或设置交换测试数据。
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(SwitchTestDataProperty); }
            set { this.SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// 获取或设置装置误差测试数据。
        /// </summary>
        public TemperatureTestDataViewModel ThermalSimulationTestData
        {
            get
            {
                return
                    (TemperatureTestDataViewModel)this.GetValue(ThermalSimulationTestDataProperty);
            }
            set
            {
                this.SetValue(ThermalSimulationTestDataProperty, value);
            }
        }

        /// <summary>
        /// Static callback that WPF runs after SwitchTestData changes on instance d; a null or
        /// non-matching new value is ignored, so clearing the property keeps the previous height.
        /// </summary>
        private static void SwitchTestDataChanged(
       DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureTestDataViewModel testData = e.NewValue as TemperatureTestDataViewModel;
            if (testData != null)
            {
                // Only the first set-point is consulted, so the height follows its sequence count
                // whatever the others hold; an empty collection gives null and leaves the height
                // unchanged.
                TemperatureSetPointDataViewModel setPointData = testData.SetPointDatas.FirstOrDefault();
                // The height grows linearly: each sequence entry adds 56, with a base of 168 at
                // zero entries; for example, 3 entries give ((3 + 1) * 2 + 4) * 28 = 12 * 28 =
                // 336.
                if (setPointData != null && setPointData.SequenceNumberList != null)
                {
                    (d as TransformerWindingThermometer2016DataDisplay).SummaryInfoTextBoxHeiht = ((setPointData.SequenceNumberList.Count + 1) * 2 + 4) * 28;
                }
            }
        }

        /// <summary>
        /// 获取或设置汇总信息文本框的高度。
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }

        /// <summary>
        /// Wraps IsNoEditingProperty, so code and bindings read and write the same stored value.
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
