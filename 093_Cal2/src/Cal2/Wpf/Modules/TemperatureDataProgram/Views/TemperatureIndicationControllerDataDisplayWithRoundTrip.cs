/*
 * Backs a XAML control with three dependency properties: TestData and SwitchTestData, both
 * TemperatureTestDataViewModel, and the IsNoEditing flag. Unlike
 * TemperatureIndicationControllerDataDisplay, SwitchTestData has no change callback and the
 * control keeps no height field, so no code runs when the view models change. The CLR wrappers
 * only forward to GetValue and SetValue.
 */
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    public partial class TemperatureIndicationControllerDataDisplayWithRoundTrip : UserControl
    {
        #region Dependence Property
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
            "TestData",
            typeof(TemperatureTestDataViewModel),
            typeof(TemperatureIndicationControllerDataDisplayWithRoundTrip));

        /// <summary>
        /// Registered without metadata, so SwitchTestData defaults to null and a change to it
        /// triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register(
           "SwitchTestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TemperatureIndicationControllerDataDisplayWithRoundTrip));

        /// <summary>
        /// Defaults to false, so the control counts as editable unless a parent sets the flag.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TemperatureIndicationControllerDataDisplayWithRoundTrip),
     new PropertyMetadata(false));
        #endregion


        #region Constructors
        /// <summary>
        /// 构造方法
        /// </summary>
        public TemperatureIndicationControllerDataDisplayWithRoundTrip()
        {
            // Builds the elements declared in this control's XAML before any property is read by
            // the markup.
            this.InitializeComponent();

        }
        #endregion

        #region "Properties"
        /// <summary>
        /// 测试数据源（集合）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            // The registered type limits stored values to null or a TemperatureTestDataViewModel,
            // so this cast holds.
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); } 
            set { this.SetValue(TestDataProperty, value); } 
        }

        public TemperatureTestDataViewModel SwitchTestData
        {
            // Returns whatever view model was last set or bound, or null if none was.
            get { return (TemperatureTestDataViewModel)this.GetValue(SwitchTestDataProperty); }
            set { this.SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
