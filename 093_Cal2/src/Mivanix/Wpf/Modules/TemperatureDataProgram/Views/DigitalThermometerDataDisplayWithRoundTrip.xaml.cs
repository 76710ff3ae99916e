/*
 * Declares the bindable inputs of the round-trip variant of the digital thermometer display: the
 * main test record, a second record under SwitchTestData, and the IsNoEditing flag. Unlike the
 * non-round-trip control, none of these properties has a change callback, so setting
 * SwitchTestData computes no layout height here. Each CLR property only forwards to GetValue or
 * SetValue, so logic added to a setter would be skipped when WPF sets the value through a binding
 * or style.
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
    
    public partial class DigitalThermometerDataDisplayWithRoundTrip : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(DigitalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        public DigitalThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Registered with a null default and no change callback; this class only stores the second
        /// record for bindings to read.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
          DependencyProperty.Register("SwitchTestData",
                                      typeof(TemperatureTestDataViewModel),
                                      typeof(DigitalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
       DependencyProperty.Register("IsNoEditing",
                                   typeof(bool),
                                   typeof(DigitalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

      
    }
}
