/*
 * A user control whose code-behind only registers three dependency properties (the test data view
 * model and two flags) for its XAML and parent to bind. Unlike RTDDataDisplay it has no change
 * callback, so the test data reaches the bindings whole rather than being copied over in batches.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// RTDDataRepeatabilityDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class RTDDataRepeatabilityDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(RTDDataRepeatabilityDisplay), new PropertyMetadata(null));
        /// <summary>
        /// IsCheapMetalTC and IsNoEditing default to false and have no callbacks, so they affect
        /// the view only through bindings that read them.
        /// </summary>
        public static readonly DependencyProperty IsCheapMetalTCProperty = DependencyProperty.Register("IsCheapMetalTC", typeof(bool), typeof(RTDDataRepeatabilityDisplay), new PropertyMetadata(false));
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(RTDDataRepeatabilityDisplay), new PropertyMetadata(false));

        public RTDDataRepeatabilityDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public bool IsCheapMetalTC
        {
            get { return (bool)GetValue(IsCheapMetalTCProperty); }
            set { SetValue(IsCheapMetalTCProperty, value); }
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
