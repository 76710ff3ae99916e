/*
 * Declares the bindable inputs of the infrared body thermometer display: the test record in
 * TestData and the IsNoEditing flag, which default to null and false. SummaryInfoTextBoxHeiht is
 * kept as a plain field-backed value rather than a dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Microsoft.Win32;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    
    
    public partial class InfraredBodyThermometerDataDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(InfraredBodyThermometerDataDisplay), new PropertyMetadata(null));

        
        public InfraredBodyThermometerDataDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        /// <summary>
        /// Nothing in this class assigns the field, so it reads 0 unless other code sets it; its
        /// setter raises no property-change notification.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht;
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }


        /// <summary>
        /// Registered under "IsNoEditing" with a false default and no change callback, so this
        /// class runs no code when the flag changes.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
       DependencyProperty.Register("IsNoEditing",
                                   typeof(bool),
                                   typeof(InfraredBodyThermometerDataDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

      
    }
}
