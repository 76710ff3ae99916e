/*
 * Holds what a thermohygrometer dashboard view binds to: an observable list of
 * OnlineSolutionViewModel items and a command for closing the window. Replacing the list goes
 * through SetPropertyValue, so bound views are told about the new collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.Metro;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels
{
    public class ThermohygrometerDashboardViewModel : ViewModel
    {

        /// <summary>
        /// Created empty in the constructor, so the list is never null unless a caller assigns null
        /// through the setter.
        /// </summary>
        private ObservableCollection<OnlineSolutionViewModel> _OnlineSolutionViewModelList;
        /// <summary>
        /// Never assigned here; it stays null until the code that creates this view model sets it.
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            set;
        }

        public ObservableCollection<OnlineSolutionViewModel> OnlineSolutionViewModelList
        {
            get { return _OnlineSolutionViewModelList; }
            set
            {
                SetPropertyValue(ref _OnlineSolutionViewModelList, value, "OnlineSolutionViewModelList");
            }
        }


        public ThermohygrometerDashboardViewModel()
        {
            _OnlineSolutionViewModelList = new ObservableCollection<OnlineSolutionViewModel>();
        }
    }
}
