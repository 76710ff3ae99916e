/*
 * Code-behind for a WPF control that exposes two dependency properties, a
 * TemperatureTestDataViewModel and a boolean flag, so a parent view can bind test data and an
 * uncertainty-test switch into it. The CLR properties only wrap GetValue and SetValue, so
 * bindings, styles and direct assignments all share the registered values. No change callbacks are
 * registered, so the class itself reacts to neither value.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    #region using

    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

    #endregion

    /// <summary>
    ///     气象用铂电阻温度计数据显示
    /// </summary>
    public partial class JJG002_2015_MetRTDDataDisplay
    {
        #region Fields

        /// <summary>
        ///     测试数据的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof (TemperatureTestDataViewModel), typeof (JJG002_2015_MetRTDDataDisplay), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to false, so the control starts outside uncertainty-test mode until a binding
        /// or setter supplies true.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty =
          DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(JJG002_2015_MetRTDDataDisplay), new PropertyMetadata(false));

        #endregion

        #region Constructors

        public JJG002_2015_MetRTDDataDisplay()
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
        ///     获取或设置是否为不确定度测试。
        /// </summary>
        public bool IsUncertaintyTest
        {
            get { return (bool)this.GetValue(IsUncertaintyTestProperty); }
            set { this.SetValue(IsUncertaintyTestProperty, value); }
        }

        #endregion
    }
}
