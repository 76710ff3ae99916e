/*
 * Edits a DUT's model in a dialog on a clone made by ObjectCloner.Clone, so cancelling leaves the
 * passed DUT as it was. OK copies back only Model and ModelSummary and then closes the dialog.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class DutModelDetailsViewModel : ViewModel
    {

        public DutModelDetailsViewModel(DomainModel.UUT dut)
        {
            // The lambda reads DUT each time the command is queried, so assigning DUT on a later
            // line is fine. OK stays disabled while the clone's Model is null, empty or
            // whitespace.
            OKCommand = new DelegateCommand(Save, () => !string.IsNullOrWhiteSpace(DUT.Model));
            SourceDUT = dut;
            DUT = ObjectCloner.Clone(dut);
        }

        string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        public DomainModel.UUT SourceDUT { get; set; }

        DomainModel.UUT _DUT;
        public DomainModel.UUT DUT
        {
            get { return _DUT; }
            set { SetPropertyValue(ref _DUT, value, () => DUT); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Any other property edited on the clone is dropped; only these two values reach
        /// SourceDUT.
        /// </summary>
        void Save()
        {
            SourceDUT.Model = DUT.Model;
            SourceDUT.ModelSummary = DUT.ModelSummary;
            RaiseCloseRequest(true);
        }

    }
}
