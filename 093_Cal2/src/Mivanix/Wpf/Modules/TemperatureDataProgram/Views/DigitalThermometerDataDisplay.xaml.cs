/*
 * Hosts a view of one temperature test record, exposed through the TestData dependency property,
 * plus a second record, SwitchTestData, whose arrival triggers a height calculation. When
 * SwitchTestData changes, the static callback reads the sequence-number count of the record's
 * first set point. It stores the resulting pixel height in SummaryInfoTextBoxHeiht. IsNoEditing
 * carries a flag that defaults to false, and its change callback does nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Helpers;
using Microsoft.Win32;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    
    public partial class DigitalThermometerDataDisplay : UserControl
    {
        /// <summary>
        /// Registered under the name "TestData" with a null default; the string must match the CLR
        /// wrapper below so XAML bindings resolve to the same property.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData",
                                        typeof(TemperatureTestDataViewModel),
                                        typeof(DigitalThermometerDataDisplay), new PropertyMetadata(null));

        
        public DigitalThermometerDataDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty SwitchTestDataProperty =
          DependencyProperty.Register("SwitchTestData",
                                      typeof(TemperatureTestDataViewModel),
                                      typeof(DigitalThermometerDataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// Runs on every value change of SwitchTestData. The height is left unchanged when the new
        /// value is null or not a view model, when SetPointDatas is empty, or when the first set
        /// point's SequenceNumberList is null. Otherwise the height is ((count + 1) * 2 + 4) * 28;
        /// with 3 sequence numbers that is (8 + 4) * 28 = 336. Only the first set point is looked
        /// at.
        /// </summary>
        private static void SwitchTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var testData = e.NewValue as TemperatureTestDataViewModel;
            if (testData == null)
                return;
            var setPointData = testData.SetPointDatas.FirstOrDefault();
            if (setPointData != null && setPointData.SequenceNumberList != null)
            {
                (d as DigitalThermometerDataDisplay).SummaryInfoTextBoxHeiht = ((setPointData.SequenceNumberList.Count + 1) * 2 + 4) * 28;
            }
        }

        /// <summary>
        /// Written only by SwitchTestDataChanged within this class; the setter raises no
        /// property-change notification.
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
                                   typeof(DigitalThermometerDataDisplay), new PropertyMetadata(false, OnIsNoEditingChanged));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        private static void OnIsNoEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

      
    }
}
