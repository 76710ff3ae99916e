/*
 * Code-behind for a WPF display control that exposes five dependency properties: main test data,
 * teletransmission signal data, switch test data, thermal-simulation test data and a no-editing
 * flag. Each CLR property simply wraps GetValue and SetValue. None of the registrations has a
 * change callback, so the class computes nothing and reacts to no value change. Unlike
 * TransformerWindingThermometer2016DataDisplay, SwitchTestData here derives no summary height.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    #region using

    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

    #endregion

    /// <summary>
    ///     变压器绕组温度计数据显示（含往返测试）
    /// </summary>
    public partial class TransformerWindingThermometer2016DataDisplayWithRoundTrip
    {
        #region Fields

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof (TemperatureTestDataViewModel), typeof (TransformerWindingThermometer2016DataDisplayWithRoundTrip), new PropertyMetadata(null));
        /// <summary>
        ///     遥传测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TeletransmissionSignalDataProperty =
        DependencyProperty.Register("TeletransmissionSignalData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometer2016DataDisplayWithRoundTrip), new PropertyMetadata(new TemperatureTestDataViewModel()));

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometer2016DataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        /// Registered without a change callback, like every property in this class, so setting it
        /// only updates the stored value that bindings read.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
         DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(TransformerWindingThermometer2016DataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false; the class stores the flag but does not read it.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
    DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(TransformerWindingThermometer2016DataDisplayWithRoundTrip), new PropertyMetadata(false));

        #endregion

        #region Constructors

        public TransformerWindingThermometer2016DataDisplayWithRoundTrip()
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
            // Returns null until a parent sets or binds a value, since the metadata default is
            // null.
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); }
            set { this.SetValue(TestDataProperty, value); }
        }
        /// <summary>
        ///     获取或设置遥传信号的测试数据。
        /// </summary>
        public TemperatureTestDataViewModel TeletransmissionSignalData
        {
            // Unlike the other data properties, this one is not null by default. Until it is set,
            // the getter returns the single TemperatureTestDataViewModel created in the property
            // metadata, and every control of this type that has not set the property shares that
            // instance.
            get { return (TemperatureTestDataViewModel)this.GetValue(TeletransmissionSignalDataProperty); }
            set { this.SetValue(TeletransmissionSignalDataProperty, value); }
        }

        /// <summary>
        ///     获取或设置交换测试数据。
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            // No callback runs when this value changes, so replacing switch data here only
            // refreshes whatever is bound to it.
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
