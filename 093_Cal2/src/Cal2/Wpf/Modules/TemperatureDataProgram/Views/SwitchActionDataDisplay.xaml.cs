/*
 * Code-behind for a display control with no logic of its own. It loads its XAML and registers
 * dependency properties for the test-data view model to show and a no-editing flag that defaults
 * to false.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SwitchActionDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchActionDataDisplay : UserControl
    {
        #region Dependency Properties

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }

            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Null metadata makes the default null. The name string must match the CLR property for
        /// XAML bindings to resolve it.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(SwitchActionDataDisplay), null);

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }


        /// <summary>
        /// A parent that never sets this flag gets false, which the getter's bool cast relies on.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(SwitchActionDataDisplay), new PropertyMetadata(false));

        #endregion

        public SwitchActionDataDisplay()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
