/*
 * Holds the list of DUT types shown by the parallel connection diagram and the one currently
 * chosen, both as bindable properties. The constructor keeps the caller's collection instance as
 * the list and preselects its first entry.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using System.Windows;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class ParallelConnectedDiagramViewModel : Cal2.Windows.Mvvm.SimpleViewModel
    {
        private ObservableCollection<ParallelCollectorDUTType> _NewDUTTypeList = new ObservableCollection<ParallelCollectorDUTType>();
        public ObservableCollection<ParallelCollectorDUTType> NewDUTTypeList
        {
            get { return _NewDUTTypeList; }
            set
            {
                SetPropertyValue(ref _NewDUTTypeList, value, () => NewDUTTypeList);
            }
        }
        private ParallelCollectorDUTType _SelectedDUTType;
        public ParallelCollectorDUTType SelectedDUTType
        {
            get { return _SelectedDUTType; }
            set
            {
                SetPropertyValue(ref _SelectedDUTType, value, () => SelectedDUTType);
            }
        }
        /// <summary>
        /// Because the caller's collection is kept rather than copied, changes the caller later
        /// makes to it appear in the view.
        /// </summary>
        public ParallelConnectedDiagramViewModel(ObservableCollection<ParallelCollectorDUTType> duttypeList)
        {
            NewDUTTypeList = duttypeList;
            // A null or empty list leaves SelectedDUTType null, so the view starts with nothing
            // selected. For a list of three types, index 0 is chosen.
            if (NewDUTTypeList != null && NewDUTTypeList.Count > 0)
                SelectedDUTType = NewDUTTypeList[0];
        }
    }
}
