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
            // Every window of this type binds to the single shared view model instance, so state
            // is common to all of them.
            DataContext = AccuracyToTolerenceViewModel.ViewModel;
        }


    }
}
