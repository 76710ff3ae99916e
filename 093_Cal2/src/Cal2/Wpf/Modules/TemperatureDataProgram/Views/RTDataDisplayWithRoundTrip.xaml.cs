/*
 * Code-behind for a user control that receives a TemperatureTestDataViewModel through TestData and
 * two flags, IsNoEditing and IsUncertaintyTest, which default to false. It defines only the
 * dependency property registrations and their wrappers, so no code here checks or reacts to the
 * values a parent or binding supplies.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// RTDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class RTDataDisplayWithRoundTrip : UserControl
    {
        public RTDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty =
           DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(RTDataDisplayWithRoundTrip));

        /// <summary>
        /// TestData is null, its registered default, until a value is assigned.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(RTDataDisplayWithRoundTrip), new UIPropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// This uses PropertyMetadata rather than UIPropertyMetadata, but since only a default of
        /// false is supplied, both give the same result.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty =
                   DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(RTDataDisplayWithRoundTrip), new PropertyMetadata(false));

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
