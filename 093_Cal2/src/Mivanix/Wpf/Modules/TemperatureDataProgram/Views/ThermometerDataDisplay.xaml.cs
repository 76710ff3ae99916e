/*
 * Declares the bindable inputs of the thermometer data display: the TestData view model, null by
 * default, and the IsNoEditing flag, false by default. Neither registration has a change callback,
 * so the control itself runs no code when either value changes.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    public partial class ThermometerDataDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(ThermometerDataDisplay), new PropertyMetadata(null));

        public static readonly DependencyProperty IsNoEditingProperty =
      DependencyProperty.Register("IsNoEditing",
                                  typeof(bool),
                                  typeof(ThermometerDataDisplay), new PropertyMetadata(false));

        public ThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings write through SetValue
        /// directly, so logic added to this setter would not run for them.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

      
    }
}
