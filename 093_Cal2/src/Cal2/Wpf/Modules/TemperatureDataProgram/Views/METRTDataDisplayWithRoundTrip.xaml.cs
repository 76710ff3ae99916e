/*
 * Code-behind for a user control that takes a TemperatureTestDataViewModel through TestData, plus
 * two boolean flags, IsNoEditing and IsUncertaintyTest, which stay false until set. Each property
 * is a dependency property registered against this control's own type, so its names do not clash
 * with the same names registered by the other display controls.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// METRTDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class METRTDataDisplayWithRoundTrip : UserControl
    {
        public METRTDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty =
           DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(METRTDataDisplayWithRoundTrip));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(METRTDataDisplayWithRoundTrip), new UIPropertyMetadata(false));

        /// <summary>
        /// The string passed to Register must match this wrapper's name, because bindings look the
        /// property up by that name.
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// No callback is attached, so toggling this flag runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty =
                   DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(METRTDataDisplayWithRoundTrip), new PropertyMetadata(false));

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
