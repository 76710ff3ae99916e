/*
 * A user control whose code-behind registers the test data view model and two flags as dependency
 * properties for binding. RTDDataDisplay has the same three properties, but this control hands
 * TestData straight to its XAML with no batching or unload cleanup.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// ThermistorDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class ThermistorDataDisplay : UserControl
    {
        /// <summary>
        /// Null by default and with no change callback, so a new view model reaches the view only
        /// through bindings on this property.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(ThermistorDataDisplay), new PropertyMetadata(null));
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(ThermistorDataDisplay), new PropertyMetadata(false));
        /// <summary>
        /// IsUncertaintyTest and IsNoEditing both default to false and have no callbacks.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(ThermistorDataDisplay), new PropertyMetadata(false));

        public ThermistorDataDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel) GetValue(TestDataProperty);}
            set { SetValue(TestDataProperty,value);}
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }
    }
}
