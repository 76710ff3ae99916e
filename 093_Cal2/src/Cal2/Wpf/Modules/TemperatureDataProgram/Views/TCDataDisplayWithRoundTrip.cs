/*
 * Carries the same four dependency properties as TCDataDisplay for a separate XAML control: a
 * TemperatureTestDataViewModel for one record plus the IsCheapMetalTC, IsNoEditing and
 * IsUncertaintyTest flags. The CLR wrappers pass straight through to GetValue and SetValue and
 * keep no fields. Nothing reacts in code when these values change; the markup consumes them
 * through bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TCDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class TCDataDisplayWithRoundTrip : UserControl
    {
        #region Dependence Property
        /// <summary>
        /// Registered without a default, so TestData is null until a parent assigns or binds a view
        /// model.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
           "TestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TCDataDisplayWithRoundTrip));

        /// <summary>
        /// Defaults to false, as do IsNoEditing and IsUncertaintyTest below, so each flag is off
        /// unless the parent sets it.
        /// </summary>
        public static readonly DependencyProperty IsCheapMetalTCProperty = DependencyProperty.Register(
           "IsCheapMetalTC",
           typeof(bool),
           typeof(TCDataDisplayWithRoundTrip),
           new PropertyMetadata(false));


        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TCDataDisplayWithRoundTrip),
           new PropertyMetadata(false));

        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register(
           "IsUncertaintyTest",
           typeof(bool),
           typeof(TCDataDisplayWithRoundTrip),
           new PropertyMetadata(false));

        #endregion


        public TCDataDisplayWithRoundTrip()
        {
            // Loads the markup for this partial class so the elements it declares are created
            // before any binding targets them.
            InitializeComponent();
        }

        #region "Properties"
        /// <summary>
        /// 测试数据（一条数据）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            // SetValue enforces the registered view-model type, so the cast here only ever sees
            // null or a TemperatureTestDataViewModel.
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
            // Reads the bool from the dependency-property store; with no local or bound value, the
            // registered default false comes back.
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        /// <summary>
        /// 不确定度测试
        /// </summary>
        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }

        #endregion
    }
}
