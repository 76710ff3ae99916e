/*
 * Declares the bindable inputs of the round-trip variant of the infrared body thermometer display:
 * the TestData record, null by default, and the IsNoEditing flag, false by default. Neither
 * registration has a change callback, so the control runs no code when they change. The wrappers
 * only forward to GetValue and SetValue, which bindings and styles call directly.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Microsoft.Win32;



namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    
    
    public partial class InfraredBodyThermometerDataDisplayWithRoundTrip : UserControl
    {
        /// <summary>
        /// Registered with this class as owner, so it is a separate property from the same-named
        /// TestData on the other display controls.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(InfraredBodyThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        public InfraredBodyThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
       DependencyProperty.Register("IsNoEditing",
                                   typeof(bool),
                                   typeof(InfraredBodyThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

      
    }
}
