/*
 * Displays bimetal thermometer test data and derives a height from the switch test data. When
 * SwitchTestData receives a non-null view model, the static change callback reads the first set
 * point's SequenceNumberList and stores a computed value in SummaryInfoTextBoxHeiht. TestData and
 * IsNoEditing are only stored. The height therefore follows whichever switch data was last
 * assigned with a usable list, and it stays 0 until then.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for JJF1908_2021_BimetalThermometerDataDisplay.xaml
    /// </summary>
    public partial class JJF1908_2021_BimetalThermometerDataDisplay : UserControl
    {
        private double _SummaryInfoTextBoxHeiht;
        public static readonly DependencyProperty TestDataProperty =
DependencyProperty.Register("TestData",
              typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplay), new PropertyMetadata(null));
        /// <summary>
        /// Unlike TestData, this registration attaches SwitchTestDataChanged, which WPF calls on
        /// the owning instance after each change of the value.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
DependencyProperty.Register("SwitchTestData",
              typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));


        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// d is the control whose value changed and e.NewValue holds the new view model, so the
        /// callback can reach instance state even though it is static.
        /// </summary>
        private static void SwitchTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = e.NewValue as TemperatureTestDataViewModel;
            // Clearing the property, or assigning something that is not a
            // TemperatureTestDataViewModel, returns here and leaves the last computed height in
            // place.
            if (v == null) return;
            // Only the first set point is inspected; an empty SetPointDatas gives null, and the
            // update is skipped.
            var sp = v.SetPointDatas.FirstOrDefault();
            // The height is ((Count + 1) * 2 + 4) * 28, computed as an int and stored as a double.
            // With 3 sequence numbers it is (4 * 2 + 4) * 28 = 336, and with an empty list it is 6
            // * 28 = 168.
            if (sp != null && sp.SequenceNumberList != null)
            {
                (d as JJF1908_2021_BimetalThermometerDataDisplay).SummaryInfoTextBoxHeiht = ((sp.SequenceNumberList.Count + 1) * 2 + 4) * 28;

            }
        }

        /// <summary>
        /// Ordinary property over the field, written by SwitchTestDataChanged; setting it raises no
        /// change notification.
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
            get
            {
                return this._SummaryInfoTextBoxHeiht;
            }
            set
            {
                this._SummaryInfoTextBoxHeiht = value;
            }
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(JJF1908_2021_BimetalThermometerDataDisplay),
            new PropertyMetadata(false, new PropertyChangedCallback(OnIsNoEditingChanged)));

        private static void OnIsNoEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent must run before the visual tree exists; property callbacks fired
        /// earlier can still update the height field.
        /// </summary>
        public JJF1908_2021_BimetalThermometerDataDisplay()
        {
            InitializeComponent();
        }


    }
}
