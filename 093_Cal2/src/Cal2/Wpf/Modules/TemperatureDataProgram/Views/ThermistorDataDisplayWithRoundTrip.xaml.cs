/*
 * Code-behind for a user control with three dependency properties and no further logic: TestData
 * for a TemperatureTestDataViewModel, and the flags IsNoEditing and IsUncertaintyTest. Each is
 * registered with this class as owner, so its name can repeat one used by the other display
 * controls without a conflict.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// ThermistorDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class ThermistorDataDisplayWithRoundTrip : UserControl
    {
        public ThermistorDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No default is given, so TestData is null until a binding or caller supplies a view
        /// model.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
           DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(ThermistorDataDisplayWithRoundTrip));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(ThermistorDataDisplayWithRoundTrip), new UIPropertyMetadata(false));

        /// <summary>
        /// The getter casts the stored object back to bool, and the false default means the cast
        /// never meets null.
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }


        public static readonly DependencyProperty IsUncertaintyTestProperty =
                  DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(ThermistorDataDisplayWithRoundTrip), new PropertyMetadata(false));

        /// <summary>
        /// 是否不确定度校准
        /// </summary>
        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }
    }
}
