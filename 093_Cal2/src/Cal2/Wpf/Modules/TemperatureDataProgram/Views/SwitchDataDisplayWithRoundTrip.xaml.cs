/*
 * Code-behind for a display control that only loads its XAML and exposes two dependency
 * properties: the test-data view model to show and a no-editing flag defaulting to false. All
 * displayed content flows from bindings against them.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SwitchDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchDataDisplayWithRoundTrip : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// With null metadata the value starts as null. Bindings set it through SetValue, skipping
        /// the wrapper's setter, so the registered name must match the property name.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SwitchDataDisplayWithRoundTrip), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// Defaults to false, which the getter's bool cast depends on; a parent must set true to
        /// get the no-editing state.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SwitchDataDisplayWithRoundTrip), new PropertyMetadata(false));

        #endregion

        public SwitchDataDisplayWithRoundTrip()
        {
            // InitializeComponent builds the XAML tree; the constructor does nothing more.
            InitializeComponent();
        }
    }
}
