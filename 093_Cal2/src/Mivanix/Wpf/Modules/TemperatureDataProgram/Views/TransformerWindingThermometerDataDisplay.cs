/*
 * Code-behind for a WPF display control that takes its main test data, switch test data,
 * thermal-simulation test data and a no-editing flag through dependency properties. Only
 * SwitchTestData has a change callback. That callback takes the first set-point of the new view
 * model and turns the length of its sequence-number list into a height for a summary text box,
 * stored in a plain field exposed as SummaryInfoTextBoxHeiht. Other property changes, and later
 * edits to that list, leave the height as it was.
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
    ///     互感器温度计
    /// </summary>
    public partial class TransformerWindingThermometerDataDisplay
    {
        #region Fields

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof (TemperatureTestDataViewModel), typeof (TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometerDataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));

        /// <summary>
        /// Has no change callback, so thermal-simulation data never affects the computed summary
        /// height.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
         DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        /// <summary>
        /// Backing value for SummaryInfoTextBoxHeiht; it is 0 until SwitchTestDataChanged finds a
        /// first set-point with a non-null sequence list.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht;


        /// <summary>
        /// Defaults to false; nothing in this class reads the flag.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
    DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(TransformerWindingThermometerDataDisplay), new PropertyMetadata(false));

        #endregion

        #region Constructors

        public TransformerWindingThermometerDataDisplay()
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
        /// WPF calls this static method with the owning control as d after SwitchTestData changes;
        /// a null or non-matching new value returns early, so the previous height stays in effect.
        /// </summary>
        private static void SwitchTestDataChanged(
       DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureTestDataViewModel testData = e.NewValue as TemperatureTestDataViewModel;
            if (testData != null)
            {
                // FirstOrDefault yields null on an empty set-point collection, which the next
                // check turns into a no-op; any later set-points are ignored.
                TemperatureSetPointDataViewModel setPointData = testData.SetPointDatas.FirstOrDefault();
                // The height grows by 56 for each sequence entry from a base of 168: with 5
                // entries, ((5 + 1) * 2 + 4) * 28 = 16 * 28 = 448.
                if (setPointData != null && setPointData.SequenceNumberList != null)
                {
                    (d as TransformerWindingThermometerDataDisplay).SummaryInfoTextBoxHeiht = ((setPointData.SequenceNumberList.Count + 1) * 2 + 4) * 28;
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
        /// Reads and writes IsNoEditingProperty, so bound markup and code see one value.
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
