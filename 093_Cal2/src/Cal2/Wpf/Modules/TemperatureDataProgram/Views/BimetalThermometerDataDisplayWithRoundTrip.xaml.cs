/*
 * Holds two temperature test-data view models and an editing flag as dependency properties, so a
 * host or a XAML binding can supply them and the control's own markup can read them. TestData and
 * SwitchTestData have the same type and both start as null. Neither has a change callback, so
 * assigning one only stores it and notifies bindings. The class keeps no other state.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for BimetalThermometerDataDisplayWithRoundTrip.xaml
    /// </summary>
    public partial class BimetalThermometerDataDisplayWithRoundTrip : UserControl
    {
        /// <summary>
        /// The name "TestData" passed to Register must match the wrapper property name, or XAML
        /// attributes and bindings will not resolve to this property.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
DependencyProperty.Register("TestData",
              typeof(TemperatureTestDataViewModel), typeof(BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        /// <summary>
        /// Registered separately from TestData, so the two view models are stored independently per
        /// instance even though they share a type.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
DependencyProperty.Register("SwitchTestData",
              typeof(TemperatureTestDataViewModel), typeof(BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));


        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            // Bindings and styles write through SetValue directly and skip this setter, so code
            // placed here would not run for bound values.
            set { SetValue(TestDataProperty, value); }
        }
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
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(BimetalThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        /// <summary>
        /// InitializeComponent builds the visual tree from the XAML; named elements stay null until
        /// it has run.
        /// </summary>
        public BimetalThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }


    }
}
