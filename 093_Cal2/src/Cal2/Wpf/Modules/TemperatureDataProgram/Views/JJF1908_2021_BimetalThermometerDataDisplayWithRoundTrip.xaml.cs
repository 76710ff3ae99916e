/*
 * Holds TestData, SwitchTestData and an editing flag as dependency properties registered on this
 * class, with defaults null, null and false. It is a counterpart of the bimetal display above, but
 * SwitchTestData has no change callback and there is no height property. Assigning switch data
 * therefore only stores it. The class does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip.xaml
    /// </summary>
    public partial class JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
DependencyProperty.Register("TestData",
              typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        /// <summary>
        /// Plain PropertyMetadata(null) with no callback, so assigning switch data here triggers no
        /// computation.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
DependencyProperty.Register("SwitchTestData",
              typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));


        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        /// <summary>
        /// Returns null until a host sets or binds switch data.
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }


        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public JJF1908_2021_BimetalThermometerDataDisplayWithRoundTrip()
        {
            // Builds the visual tree from the XAML; named elements are not available before this
            // call.
            InitializeComponent();
        }


    }
}
