/*
 * Declares the bindable inputs of the infrared ear thermometer display: the TestData record and
 * the IsNoEditing flag, which default to null and false. It also keeps a plain field-backed
 * SummaryInfoTextBoxHeiht value.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Microsoft.Win32;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    
    public partial class InfraredEarThermometerDataDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(InfraredEarThermometerDataDisplay), new PropertyMetadata(null));

        
        public InfraredEarThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; WPF bindings set the value without
        /// calling this setter, so logic placed here would be skipped.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }


        /// <summary>
        /// Nothing in this class writes the field, so the property reads 0 unless other code sets
        /// it; its setter raises no property-change notification.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht;
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
       DependencyProperty.Register("IsNoEditing",
                                   typeof(bool),
                                   typeof(InfraredEarThermometerDataDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

      
    }
}
