/*
 * Gives a XAML user control four dependency properties that a parent sets or binds, so the markup
 * can show one test record: the record's view model and three boolean flags. Each CLR property
 * only wraps GetValue and SetValue, so values from bindings, styles or code all go to the same
 * dependency-property store, and the wrappers hold no state of their own. No change callbacks are
 * registered, so this code runs nothing when a value changes; any reaction comes from bindings in
 * the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TCDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TCDataDisplay : UserControl
    {
        #region Dependence Property
        /// <summary>
        /// No metadata is given, so TestData defaults to null until a parent supplies a view model,
        /// and bindings into its members resolve to nothing until then.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
           "TestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TCDataDisplay));

        /// <summary>
        /// Each flag has PropertyMetadata(false), so a parent that never sets it gets the false
        /// case.
        /// </summary>
        public static readonly DependencyProperty IsCheapMetalTCProperty = DependencyProperty.Register(
           "IsCheapMetalTC",
           typeof(bool),
           typeof(TCDataDisplay),
           new PropertyMetadata(false));
          

        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TCDataDisplay),
           new PropertyMetadata(false));

        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register(
           "IsUncertaintyTest",
           typeof(bool),
           typeof(TCDataDisplay),
           new PropertyMetadata(false));

        #endregion


        public TCDataDisplay()
        {
            // Builds the element tree declared in the XAML half of this partial class; named
            // elements from the markup exist only after this call.
            InitializeComponent();
        }

        #region "Properties"
        /// <summary>
        /// 测试数据（一条数据）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            // Registering with typeof(TemperatureTestDataViewModel) makes SetValue reject other
            // types, so this cast only ever sees null or that type.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// 是否为廉金属热电偶
        /// </summary>
        public bool IsCheapMetalTC
        {
            // Unboxing cannot meet null here, because the default is false and the registered bool
            // type rejects other values.
            get { return (bool)GetValue(IsCheapMetalTCProperty); }
            set { SetValue(IsCheapMetalTCProperty, value); }
        }

        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public bool IsNoEditing {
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
