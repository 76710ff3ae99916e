/*
 * Code-behind for a WPF window that holds no logic of its own: it binds the shared static view
 * model instance as its data context and forwards every control event to a matching method on that
 * same instance. Selection changes, typed text, key presses, language choice and the calculate
 * click all reach the view model this way.
 */
using AccuracyToTolerence;
using System.Windows;
using System.Windows.Controls;

namespace AccuracyToTolerence
{
    /// <summary>
    /// AccuracyToTolerenceView.xaml 的交互逻辑
    /// </summary>
    public partial class AccuracyToTolerenceView : Window
    {
        public AccuracyToTolerenceView()
        {
            InitializeComponent();
            // Set after InitializeComponent so the bindings resolve against the one shared
            // instance that the handlers below also call.
            DataContext = AccuracyToTolerenceViewModel.ViewModel;
        }

        // The window's events, handed to the view model's handlers.
        private void PressureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.SelectionChanged();
        }

        private void AccuracyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.AccuracyTypeChanged();
        }

        private void AccuracyOrUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.SelectionAccuracyOrUnitChanged();
        }

        private void NumberBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Sender and event args are passed through unchanged, so the view model can act on the
            // text box itself.
            AccuracyToTolerenceViewModel.ViewModel.PutInEvent(sender, e);
        }

        private void NumberBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.KeyDownEvent(sender, e);
        }

        private void btnSelectLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.btnSelectLanguage(sender, e);
        }

        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            AccuracyToTolerenceViewModel.ViewModel.Calculate();
        }
    }
}
