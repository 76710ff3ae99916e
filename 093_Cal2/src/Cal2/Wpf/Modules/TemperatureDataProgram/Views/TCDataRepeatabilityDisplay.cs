/*
 * Backs a XAML control with three dependency properties: a TemperatureTestDataViewModel for one
 * record plus the IsCheapMetalTC and IsNoEditing flags, with no IsUncertaintyTest flag. The CLR
 * properties only forward to GetValue and SetValue, and no change callback is registered, so the
 * markup's bindings alone decide what the values do.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TCDataRepeatabilityDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TCDataRepeatabilityDisplay : UserControl
    {
        #region Dependence Property
        /// <summary>
        /// No default is given, so TestData stays null until a parent provides a view model.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
           "TestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TCDataRepeatabilityDisplay));


        /// <summary>
        /// Both flags default to false through PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty IsCheapMetalTCProperty = DependencyProperty.Register(
           "IsCheapMetalTC",
           typeof(bool),
           typeof(TCDataRepeatabilityDisplay),
           new PropertyMetadata(false));


        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TCDataRepeatabilityDisplay),
           new PropertyMetadata(false));
        #endregion

        public TCDataRepeatabilityDisplay()
        {
            // Creates the elements declared in this control's XAML; they exist only after this
            // call.
            InitializeComponent();
        }

        #region "Properties"
        /// <summary>
        /// 测试数据（一条数据）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            // The registered type makes SetValue refuse anything other than a
            // TemperatureTestDataViewModel or null, so the cast holds.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// 是否为廉金属热电偶
        /// </summary>
        public bool IsCheapMetalTC
        {
            get { return (bool)GetValue(IsCheapMetalTCProperty); }
            set { SetValue(IsCheapMetalTCProperty, value); }
        }

        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public bool IsNoEditing
        {
            // Unboxes the stored bool; with nothing set, the registered default false is returned.
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
