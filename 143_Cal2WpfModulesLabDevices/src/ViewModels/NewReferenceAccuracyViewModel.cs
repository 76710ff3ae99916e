using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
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
            // A new accuracy holds no segment lists; the dialog's segment grid needs one to add to.
            if (RefAccuracy.AccuracyItems == null) RefAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
            if (RefAccuracy.UncertaintyItems == null) RefAccuracy.UncertaintyItems = new ObservableCollection<double>();
            OKCommand = new DelegateCommand(() => RaiseCloseRequest(true));
        }

        public IDelegateCommand OKCommand { get; private set; }

        public ReferenceAccuracy RefAccuracy { get; private set; }
    }
}
