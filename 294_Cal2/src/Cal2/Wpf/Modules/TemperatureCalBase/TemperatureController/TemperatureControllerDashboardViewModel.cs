using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.DynamicDataDisplay;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController
{
    /// <summary>
    /// Dashboard state: a localized title, the online controllers (one
    /// TemperatureControllerViewModel per controller) and the currently selected one.
    /// </summary>
    public class TemperatureControllerDashboardViewModel : ViewModel
    {
        public TemperatureControllerDashboardViewModel()
        {
            // The title is read once from the language resources, so it stays in the language that
            // was active when this model was created.
            Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURECONTROLLERMANAGEMENT");
            OnlineTemperatureControllerViewModelList = new ObservableCollection<TemperatureControllerViewModel>();
        }
        #region Variables

        private string _Title;

        private ObservableCollection<TemperatureControllerViewModel> _OnlineTemperatureControllerViewModelList = new ObservableCollection<TemperatureControllerViewModel>();
        private TemperatureControllerViewModel _SelectedTemperatureControllerViewModel;
        #endregion


        #region ***Proeprties of IView
        // Auto Injection of the UI visualizer
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Gets or sets the command executed when the window is closing.
        /// </summary>
        /// <value>The on closing window command.</value>
        public IDelegateCommand OnClosingWindowCommand { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                SetPropertyValue<string>(ref this._Title, value, "Title");
            }
        }


        /// <summary>
        /// Gets or sets the online temperature controller view model list.
        /// </summary>
        /// <value>The online temperature controller view model list.</value>
        public ObservableCollection<TemperatureControllerViewModel> OnlineTemperatureControllerViewModelList
        {
            get
            {
                return this._OnlineTemperatureControllerViewModelList;
            }
            set
            {
                // This setter's notification covers replacing the whole collection; adding or
                // removing single items is reported by the ObservableCollection itself.
                SetPropertyValue<ObservableCollection<TemperatureControllerViewModel>>(ref this._OnlineTemperatureControllerViewModelList, value, () => OnlineTemperatureControllerViewModelList);
            }
        }


        /// <summary>
        /// Gets or sets the selected temperature controller view model.
        /// </summary>
        /// <value>The selected temperature controller view model.</value>
        public TemperatureControllerViewModel SelectedTemperatureControllerViewModel
        {
            get
            {
                return this._SelectedTemperatureControllerViewModel;
            }
            set
            {
                SetPropertyValue<TemperatureControllerViewModel>(ref this._SelectedTemperatureControllerViewModel, value, () => SelectedTemperatureControllerViewModel);
            }
        }
        #endregion
    }
}
