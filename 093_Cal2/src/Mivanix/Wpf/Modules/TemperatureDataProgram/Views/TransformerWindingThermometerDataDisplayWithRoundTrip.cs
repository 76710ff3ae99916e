/*
 * Code-behind for a WPF display control that exposes main test data, switch test data,
 * thermal-simulation test data and a no-editing flag as dependency properties. The CLR properties
 * just wrap GetValue and SetValue, and no registration has a change callback. As a result, this
 * class derives no summary height from switch data, unlike
 * TransformerWindingThermometerDataDisplay, and holds no state beyond the registered values.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    #region using

    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

    #endregion

    /// <summary>
    ///     互感器温度计
    /// </summary>
    public partial class TransformerWindingThermometerDataDisplayWithRoundTrip
    {
        #region Fields

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof (TemperatureTestDataViewModel), typeof (TransformerWindingThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        /// No change callback, so setting this value only updates what bindings read.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
         DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false; the class stores the flag without reading it.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
    DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(TransformerWindingThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        #endregion

        #region Constructors

        public TransformerWindingThermometerDataDisplayWithRoundTrip()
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
            // Returns null until a value is set or bound, because the registered default is null.
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); }
            set { this.SetValue(TestDataProperty, value); }
        }

        /// <summary>
        ///     获取或设置交换测试数据。
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            // Setting switch data triggers no recalculation here, in contrast to the
            // callback-driven display.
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
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        #endregion

    }
}
