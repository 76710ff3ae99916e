/*
 * Code-behind for a WPF user control that shows bimetal thermometer temperature test data through
 * three dependency properties. TestData and IsNoEditing store bound values. SwitchTestData has a
 * change callback that reads the first set point of the incoming data and computes
 * SummaryInfoTextBoxHeiht from its sequence-number count. The computed height is kept in an
 * ordinary field-backed property, not in a dependency property.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// BimetalThermometerDataDisplay.xaml
    /// </summary>
    public partial class BimetalThermometerDataDisplay : UserControl
    {
        /// <summary>
        /// Defaults to null and has no change callback, so assigning it only stores the value.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData",
                                                         typeof(TemperatureTestDataViewModel),
                                                         typeof(BimetalThermometerDataDisplay),
                                                         new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null, and each change runs SwitchTestDataChanged to recompute the summary
        /// height.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register("SwitchTestData",
                                                        typeof(TemperatureTestDataViewModel),
                                                        typeof(BimetalThermometerDataDisplay),
                                                        new PropertyMetadata(null, SwitchTestDataChanged));

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty
          = DependencyProperty.Register("IsNoEditing",
          typeof(bool), typeof(BimetalThermometerDataDisplay),
          new PropertyMetadata(false, OnIsNoEditingChanged));



        public BimetalThermometerDataDisplay()
        {
            InitializeComponent();
        }

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set
            {
                SetValue(TestDataProperty, value);
            }
        }

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set
            {
                SetValue(SwitchTestDataProperty, value);

            }
        }

        /// <summary>
        /// Height is ((count + 1) * 2 + 4) * 28, for example 3 sequence numbers give (4 * 2 + 4) *
        /// 28 = 336 and 0 give 168.
        /// </summary>
        private static void SwitchTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemperatureTestDataViewModel data = e.NewValue as TemperatureTestDataViewModel;
            // A null or non-matching new value returns early and keeps the previous height.
            if (data == null) return;

            // Only the first set point is consulted; with no set points, or a null sequence list,
            // the height stays as it was.
            TemperatureSetPointDataViewModel charViewModel = data.SetPointDatas.FirstOrDefault();
            if (charViewModel != null && charViewModel.SequenceNumberList != null)
            {
                (d as BimetalThermometerDataDisplay).SummaryInfoTextBoxHeiht = ((charViewModel.SequenceNumberList.Count + 1) * 2 + 4) * 28;
            }

        }

        private double _SummaryInfoTextBoxHeiht;
        /// <summary>
        /// Plain CLR property, written by SwitchTestDataChanged whenever new switch data has a
        /// first set point with a sequence list.
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }


        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set
            {
                SetValue(IsNoEditingProperty, value);
            }
        }
        private static void OnIsNoEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

    }
}
