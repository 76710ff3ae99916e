/*
 * Declares the bindable inputs of the round-trip thermometer display, TestData and IsNoEditing.
 * They have the same null and false defaults as the non-round-trip thermometer display, but this
 * class is their registered owner.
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
    public partial class ThermometerDataDisplayWithRoundTrip : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(ThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        /// <summary>
        /// Registered under "IsNoEditing" with a false default and no change callback, so this
        /// class runs no code when the flag changes.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
      DependencyProperty.Register("IsNoEditing",
                                  typeof(bool),
                                  typeof(ThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));
        public ThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper adds nothing beyond GetValue and SetValue, so values set by bindings or
        /// styles bypass it.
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
