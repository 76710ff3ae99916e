/*
 * Dialog for choosing a flow transfer medium density from the global pressure-regulator list. It
 * preselects the entry whose Medium equals the passed-in one, or the first entry when none is
 * given. OK and Cancel just close with true or false; the caller reads SelectSMMediumDensity.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using Cal2.Wpf.ModuleBase;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Business.ViewModels
{
    [Serializable]
    public class FlowmeterCorrectionViewModel : ViewModel
    {
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityListList;
        public ObservableCollection<FlowTransferMediumDensity> MediumDensityListList
        {
            get { return _MediumDensityListList; }
            set { SetPropertyValue(ref _MediumDensityListList, value); }
        }

        private FlowTransferMediumDensity _SelectSMMediumDensity;
        public FlowTransferMediumDensity SelectSMMediumDensity
        {
            get { return _SelectSMMediumDensity; }
            set { SetPropertyValue(ref _SelectSMMediumDensity, value); }
        }


        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public FlowmeterCorrectionViewModel(FlowTransferMediumDensity sm)
        {
            Init();
            // Binds to the global collection instance itself, so it reflects that shared list.
            MediumDensityListList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;
            // With no current value the first entry is chosen. A medium absent from the list, or
            // an empty list, leaves the selection null.
            if (sm == null)
                SelectSMMediumDensity = MediumDensityListList.FirstOrDefault();
            else
                SelectSMMediumDensity = MediumDensityListList.FirstOrDefault(e => e.Medium.Equals(sm.Medium));
        }

        private void Init()
        {
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
        }

        /// <summary>
        /// After a true result the caller uses SelectSMMediumDensity.
        /// </summary>
        public void Save()
        {
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
