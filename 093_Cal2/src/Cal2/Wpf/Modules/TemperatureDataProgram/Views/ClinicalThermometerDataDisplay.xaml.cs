/*
 * Shows clinical thermometer test data from a TemperatureTestDataViewModel and an editing flag,
 * both held as dependency properties with defaults null and false. It also carries a height value
 * in an ordinary field. Nothing in the class reacts to changes of any of these values; they are
 * stored for bindings and callers.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for ClinicalThermometerDataDisplay.xaml
    /// </summary>
    public partial class ClinicalThermometerDataDisplay : UserControl
    {
        private double _SummaryInfoTextBoxHeiht;
        public static readonly DependencyProperty TestDataProperty =
DependencyProperty.Register("TestData",
              typeof(TemperatureTestDataViewModel), typeof(ClinicalThermometerDataDisplay), new PropertyMetadata(null));


        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Ordinary property over _SummaryInfoTextBoxHeiht rather than a dependency property, so it
        /// starts at 0 and changing it raises no change notification.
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

        /// <summary>
        /// The default false is stored boxed, and the getter's (bool) cast relies on every stored
        /// value being a bool.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(ClinicalThermometerDataDisplay),
            new PropertyMetadata(false));

        public ClinicalThermometerDataDisplay()
        {
            InitializeComponent();
        }


    }
}
