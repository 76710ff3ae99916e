/*
 * Holds one TemperatureTestDataViewModel and an editing flag as dependency properties registered
 * on this class, with defaults null and false. It has no height field and no change callbacks, and
 * it does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for ClinicalThermometerDataDisplayWithRoundTrip.xaml
    /// </summary>
    public partial class ClinicalThermometerDataDisplayWithRoundTrip : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
DependencyProperty.Register("TestData",
              typeof(TemperatureTestDataViewModel), typeof(ClinicalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));


        public TemperatureTestDataViewModel TestData
        {
            // Returns null until TestData is set or bound, so anything reading it has to handle a
            // missing view model.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        /// <summary>
        /// Registered with this class as owner, so its metadata and default are separate from the
        /// same-named property on the other display controls.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(ClinicalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public ClinicalThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }


    }
}
