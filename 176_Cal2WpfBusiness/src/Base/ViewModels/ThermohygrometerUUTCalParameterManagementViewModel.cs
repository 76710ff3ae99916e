/*
 * Lists thermohygrometer UUT calibration parameters read through
 * ThermohygrometerUUTCalibrationParameterDAO, filtered by UUT type and configuration when a type
 * is set. Each loaded parameter gets its UUTConfiguration object attached by ID from a profile
 * list that is loaded once and then cached. New and Edit open the same edit dialog and reload on
 * success. Delete goes through the DAO after a confirmation and then reloads. The parameterless
 * constructor, which the others chain to, loads data before the type and configuration are
 * assigned. That first load is therefore unfiltered, and FormLoad's reload is what applies the
 * filter.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    [ExportViewModel("Cal2_ThermohygrometerUUTCalParameterManagementViewModel")]
    public class ThermohygrometerUUTCalParameterManagementViewModel : ViewModel
    {
        #region Properties

        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        public string Title { get; set; }

        private ObservableCollection<ThermohygrometerUUTCalibrationParameter> _ParameterList;
        public ObservableCollection<ThermohygrometerUUTCalibrationParameter> ParameterList
        {
            get { return _ParameterList; }
            set { SetPropertyValue(ref _ParameterList, value, () => ParameterList); }
        }
        /// <summary>
        /// Any selected parameter can be edited, but CanDelete further requires IsCustom, so
        /// built-in parameters can never be deleted from here.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return SelectedParameter != null;
            }
        }

        public bool CanDelete
        {
            get
            {
                return SelectedParameter != null && SelectedParameter.IsCustom;
            }
        }

        private ThermohygrometerUUTCalibrationParameter _SelectedParameter;
        public ThermohygrometerUUTCalibrationParameter SelectedParameter
        {
            get { return _SelectedParameter; }
            set { SetPropertyValue(ref _SelectedParameter, value, () => SelectedParameter); }
        }

        /// <summary>
        /// Filled from UUTProfileDAO only when it is null or empty, then reused by every later
        /// Refresh to resolve each parameter's configuration.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, () => UUTConfigurationList); }
        }

        private UUTType _CurrentUUTType;
        public UUTType CurrentUUTType
        {
            get
            {
                return _CurrentUUTType;
            }
            set
            {
                SetPropertyValue(ref _CurrentUUTType, value, () => CurrentUUTType);
            }
        }
        private UUTConfiguration _CurrentUUTConfiguration;
        public UUTConfiguration CurrentUUTConfiguration
        {
            get
            {
                return _CurrentUUTConfiguration;
            }
            set
            {
                SetPropertyValue(ref _CurrentUUTConfiguration, value, () => CurrentUUTConfiguration);
            }
        }

        /// <summary>
        /// Set only by the three-argument constructor and defaults to false.
        /// </summary>
        private bool _IsSelectCalParameterView = false;
        public bool IsSelectCalParameterView
        {
            get
            {
                return _IsSelectCalParameterView;
            }
            set
            {
                SetPropertyValue(ref _IsSelectCalParameterView, value, () => IsSelectCalParameterView);
            }
        }

        /// <summary>
        /// Filled by MEF composition and stays null until the instance is composed, so New and Edit
        /// depend on that having happened.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Refresh runs here while CurrentUUTType is still null, so this call always fetches every
        /// parameter, whatever the chained constructors assign afterwards.
        /// </summary>
        public ThermohygrometerUUTCalParameterManagementViewModel()
        {
            //Command
            FormLoadCommand = new DelegateCommand(FormLoad);
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OKCommand = new DelegateCommand(OK);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILEMANAGEMENT");
            Refresh("");
        }

        /// <summary>
        /// The title gets the type and configuration names appended. For type "T1" with
        /// configuration "C1" it ends in " - T1 -C1". With a null configuration it ends in " - T1 "
        /// with a trailing space. uutType must not be null, or reading Name throws.
        /// </summary>
        public ThermohygrometerUUTCalParameterManagementViewModel(UUTType uutType, UUTConfiguration uutConfiguration) : this()
        {
            CurrentUUTType = uutType;
            CurrentUUTConfiguration = uutConfiguration;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILEMANAGEMENT");
            Title += string.Format(" - {0} {1}", uutType.Name, uutConfiguration != null ? "-" + uutConfiguration.Name : "");
        }
        public ThermohygrometerUUTCalParameterManagementViewModel(UUTType uutType, UUTConfiguration uutConfiguration, bool isSelectCalParameterView) : this(uutType, uutConfiguration)
        {
            IsSelectCalParameterView = isSelectCalParameterView;
        }
        #endregion

        #region Method

        private void FormLoad()
        {
            Refresh("");
        }

        private void Refresh()
        {
            Refresh("");
        }

        public void OK()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Chooses the unfiltered or the filtered DAO call by whether a type is set. With a
        /// non-empty id, it reselects the parameter whose ParameterID matches, or clears the
        /// selection if none does. An empty id selects the first row. A null or empty result clears
        /// the selection.
        /// </summary>
        private void Refresh(string parameterID)
        {
            //载入所有参数
            if (CurrentUUTType == null)
                ParameterList = ThermohygrometerUUTCalibrationParameterDAO.GetData();
            else
                ParameterList = ThermohygrometerUUTCalibrationParameterDAO.GetData(CurrentUUTType, CurrentUUTConfiguration);
            if (ParameterList != null && ParameterList.Count > 0)
            {
                SequencingService.SetCollectionSequence(ParameterList);
                if (UUTConfigurationList == null || UUTConfigurationList.Count == 0)
                    UUTConfigurationList = UUTProfileDAO.GetAllProfiles();
                foreach (var parameter in ParameterList)
                {
                    // A parameter whose UUTConfigurationID has no matching profile gets a null
                    // CurrentUUTConfiguration.
                    parameter.CurrentUUTConfiguration = UUTConfigurationList.FirstOrDefault((t) => t.ID == parameter.UUTConfigurationID);
                }
                if (string.IsNullOrEmpty(parameterID))
                    SelectedParameter = ParameterList[0];
                else
                    SelectedParameter = ParameterList.FirstOrDefault((t) => t.ParameterID == parameterID);
            }
            else
            {
                SelectedParameter = null;
            }
        }

        /// <summary>
        /// Passes the current type and configuration to the dialog. A successful save reloads the
        /// list and selects the first row, not the new parameter.
        /// </summary>
        private void New()
        {
            try
            {
                NewThermohygrometerUUTCalParameterViewModel viewModel = new NewThermohygrometerUUTCalParameterViewModel(CurrentUUTType, CurrentUUTConfiguration);
                var result = _uiVisualizer.ShowDialog("Cal2UI_Thermohygrometer_UUTCalParameter_Edit_View", viewModel, MyViewWindow);
                if (result != null && result.Value)
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Edit()
        {
            try
            {
                // The dialog works on a serialized clone, so cancelling the dialog leaves the
                // listed parameter untouched.
                ThermohygrometerUUTCalibrationParameter wrapper = CloneHelper.CloneSerialiableObject(SelectedParameter);

                NewThermohygrometerUUTCalParameterViewModel viewModel = new NewThermohygrometerUUTCalParameterViewModel(wrapper);
                var result = _uiVisualizer.ShowDialog("Cal2UI_Thermohygrometer_UUTCalParameter_Edit_View", viewModel, MyViewWindow);
                if (result != null && result.Value)
                {
                    // Reselects the edited parameter by the ID the dialog ends with, so the cursor
                    // stays on the same row after the reload.
                    Refresh(viewModel.UUTParameter.ParameterID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Relies on CanDelete to ensure a custom parameter is selected. The list reloads only if
        /// the DAO reports success, and a false result leaves the current view as is.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                if (ThermohygrometerUUTCalibrationParameterDAO.Delete(SelectedParameter.ParameterID))
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// Double-clicks on the scroll area or a column header are swallowed without opening the
        /// editor. Elsewhere, the event is marked handled only when a selection exists and Edit
        /// actually runs.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedParameter != null)
                {
                    Edit();
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
