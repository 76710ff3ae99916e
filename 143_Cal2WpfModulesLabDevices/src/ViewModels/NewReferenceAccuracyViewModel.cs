using Cal2.MetrologyBase.Accuracy;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// View model of the dialog that edits a reference accuracy (range, display digits,
    /// accuracy and uncertainty items); null opens it on a new one. The caller reads RefAccuracy
    /// after the dialog returns true.
    /// </summary>
    public class NewReferenceAccuracyViewModel : ViewModel
    {
        public NewReferenceAccuracyViewModel(ReferenceAccuracy refAccuracy)
        {
            RefAccuracy = refAccuracy ?? new ReferenceAccuracy();
            OKCommand = new DelegateCommand(() => RaiseCloseRequest(true));
        }

        public IDelegateCommand OKCommand { get; private set; }

        public ReferenceAccuracy RefAccuracy { get; private set; }
    }
}
