/*
 * Backs a XAML control with TestData and SwitchTestData, both TemperatureTestDataViewModel, plus
 * the IsNoEditing flag, all as dependency properties. Unlike TemperatureTransmitterDataDisplay, it
 * registers no change callback and keeps no height field, so changing either view model runs no
 * code here. The CLR properties only forward to GetValue and SetValue.
 */
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    public partial class TemperatureTransmitterDataDisplayWithRoundTrip : UserControl
    {
        #region Dependence Property
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
            "TestData",
            typeof(TemperatureTestDataViewModel),
            typeof(TemperatureTransmitterDataDisplayWithRoundTrip));

        /// <summary>
        /// No metadata, so SwitchTestData is null until set, and changes to it trigger no callback.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register(
           "SwitchTestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TemperatureTransmitterDataDisplayWithRoundTrip));

        /// <summary>
        /// Defaults to false through PropertyMetadata, so the control counts as editable unless
        /// told otherwise.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TemperatureTransmitterDataDisplayWithRoundTrip),
           new PropertyMetadata(false));
        #endregion

        #region Constructors
        /// <summary>
        /// 构造方法
        /// </summary>
        public TemperatureTransmitterDataDisplayWithRoundTrip()
        {
            // Creates the XAML-declared elements of this partial class.
            this.InitializeComponent();

        }
        #endregion

        #region "Properties"
        /// <summary>
        /// 测试数据源（集合）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            // SetValue enforces the registered view-model type, so the cast sees only null or a
            // TemperatureTestDataViewModel.
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); } 
            set { this.SetValue(TestDataProperty, value); } 
        }

        public TemperatureTestDataViewModel SwitchTestData
        {
            // Returns the last view model set or bound, or null when none has been.
            get { return (TemperatureTestDataViewModel)this.GetValue(SwitchTestDataProperty); }
            set { this.SetValue(SwitchTestDataProperty, value); }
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
