/*
 * Lists temperature calibration parameters, either all of them or only those for one unit type and
 * configuration, and lets the user add, edit and delete entries through a shared edit dialog. The
 * constructor wires every command. Each action that succeeds ends in Refresh. Refresh reloads the
 * list from the DAO, sequences it and links each parameter to its configuration from a
 * configuration list loaded once and reused. It then restores a selection. OK only asks the host
 * window to close with a true result.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.DataAccess.Config;
using System.Windows;
using Cal2.Core.Services;
using Cal2.Util;
using System.Windows.Input;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// Registered under this key so the view-model locator can create it by name.
    /// </summary>
    [ExportViewModel("Cal2_TemperatureUUTCalParameterManagementViewModel")]
    public class TemperatureUUTCalParameterManagementViewModel : ViewModel
    {
        private UUTType _CurrentUUTType;
        /// <summary>
        /// 当前型号类型
        /// </summary>
        public UUTType CurrentUUTType
        {
            get { return _CurrentUUTType; }
            set { SetPropertyValue(ref _CurrentUUTType, value, () => CurrentUUTType); }
        }

        private UUTConfiguration _CurrentUUTConfiguration;
        /// <summary>
        /// 当前型号配置
        /// </summary>
        public UUTConfiguration CurrentUUTConfiguration
        {
            get { return _CurrentUUTConfiguration; }
            set { SetPropertyValue(ref _CurrentUUTConfiguration, value, () => CurrentUUTConfiguration); }
        }

        private UUTType _CurrentSubUUTType;
        /// <summary>
        /// 当前子型号类型
        /// </summary>
        public UUTType CurrentSubUUTType
        {
            get { return _CurrentSubUUTType; }
            set { SetPropertyValue(ref _CurrentSubUUTType, value, () => CurrentSubUUTType); }
        }

        private ObservableCollection<TemperatureUUTCalibrationParameter> _ParameterList;
        /// <summary>
        /// 校准参数的列表
        /// </summary>
        public ObservableCollection<TemperatureUUTCalibrationParameter> ParameterList
        {
            get { return _ParameterList; }
            set { SetPropertyValue(ref _ParameterList, value, () => ParameterList); }
        }

        private TemperatureUUTCalibrationParameter _SelectedParameter;
        /// <summary>
        /// 当前选中的温度校准参数
        /// </summary>
        public TemperatureUUTCalibrationParameter SelectedParameter
        {
            get { return _SelectedParameter; }
            set { SetPropertyValue(ref _SelectedParameter, value, () => SelectedParameter); }
        }

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        /// <summary>
        /// 当前型号配置对象列表
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, () => UUTConfigurationList); }
        }

        /// <summary>
        /// 获取窗体加载动作的命令
        /// </summary>
        public IDelegateCommand FormLoadCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取刷新动作的命令
        /// </summary>
        public IDelegateCommand RefreshCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取新建操作的命令
        /// </summary>
        public IDelegateCommand NewCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取修改操作的命令
        /// </summary>
        public IDelegateCommand EditCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取删除操作的命令
        /// </summary>
        public IDelegateCommand DeleteCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取页面标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Read by EditCommand's can-execute predicate, so editing is offered only while a row is
        /// selected.
        /// </summary>
        public bool CanEdit
        {
            get { return SelectedParameter != null; }
        }

        public bool CanDelete
        {
            // Deletion needs a selected row that is flagged IsCustom; rows without the flag can be
            // edited but not deleted.
            get { return SelectedParameter != null && SelectedParameter.IsCustom; }
        }

        public IDelegateCommand DoubleEditCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public bool IsSelectCalParameterView
        {
            get { return _IsSelectCalParameterView; }
            set { SetPropertyValue(ref _IsSelectCalParameterView, value, "IsSelectCalParameterView"); }
        }

        /// <summary>
        /// Filled in by MEF composition, so it stays null until the instance is composed. New and
        /// Edit call it, and a null here would throw inside their try blocks and go to
        /// ExceptionHelper.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public TemperatureUUTCalParameterManagementViewModel()
        {
            this.FormLoadCommand = new DelegateCommand(FormLoad);
            this.RefreshCommand = new DelegateCommand(Refresh);
            this.NewCommand = new DelegateCommand(New);
            // Edit and Delete get can-execute predicates; the other commands are always
            // executable.
            this.EditCommand = new DelegateCommand(Edit, () => CanEdit);
            this.DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            this.DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OKCommand = new DelegateCommand(OK);
            // Default title with no type or configuration suffix; the two-argument constructor
            // rebuilds it.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILEMANAGEMENT");
        }
        public TemperatureUUTCalParameterManagementViewModel(UUTType uutType, UUTConfiguration uutConfiguration)
            : this()
        {
            this.CurrentUUTType = uutType;
            this.CurrentUUTConfiguration = uutConfiguration;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILEMANAGEMENT");
            // The uutType argument is dereferenced here, so it must not be null. Example: type
            // "T1" with configuration "C1" gives "<title> - T1 -C1". A null configuration gives
            // "<title> - T1 " with a trailing space.
            Title += string.Format(" - {0} {1}", uutType.Name, uutConfiguration != null ? "-" + uutConfiguration.Name : "");
        }
        bool _IsSelectCalParameterView = false;
        /// <summary>
        /// Chained constructors run in order: parameterless, then the type/configuration one, then
        /// this body.
        /// </summary>
        public TemperatureUUTCalParameterManagementViewModel(UUTType uutType, UUTConfiguration uutConfiguration , bool isSelectCalParameterView)
            : this(uutType, uutConfiguration)
        {
            IsSelectCalParameterView = isSelectCalParameterView;
        }

        private void FormLoad()
        {
            // An empty id makes Refresh select the first row after loading.
            Refresh("");           
        }

        private void Refresh()
        {
            Refresh("");
        }


        public void OK()
        {
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// With no CurrentUUTType the DAO returns every parameter; otherwise only those for the
        /// type and configuration. When the result is null or empty, the selection is cleared and
        /// ParameterList keeps whatever the DAO returned.
        /// </summary>
        private void Refresh(string parameterID)
        {
            if (CurrentUUTType == null)
                ParameterList = TemperatureUUTCalibrationParameterDAO.GetData();
            else
                ParameterList = TemperatureUUTCalibrationParameterDAO.GetData(CurrentUUTType, this.CurrentUUTConfiguration);
            if (ParameterList != null && ParameterList.Count > 0)
            {
                SequencingService.SetCollectionSequence(ParameterList);
                // The configuration list is fetched only while it is null or empty, then reused by
                // later refreshes.
                if (UUTConfigurationList == null || UUTConfigurationList.Count == 0)
                    UUTConfigurationList = UUTProfileDAO.GetAllProfiles();
                foreach (TemperatureUUTCalibrationParameter parameter in ParameterList)
                {
                    // A parameter whose UUTConfigurationID matches no loaded configuration gets
                    // null here.
                    parameter.CurrentUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == parameter.UUTConfigurationID);
                }
                // Example: Refresh("P7") after editing reselects the row with ParameterID "P7". If
                // no row has that id, the selection becomes null rather than falling back to the
                // first row.
                if (string.IsNullOrEmpty(parameterID))
                    SelectedParameter = ParameterList[0];
                else
                    SelectedParameter = ParameterList.FirstOrDefault(t => t.ParameterID == parameterID);
            }
            else
            {
                SelectedParameter = null;
            }
        }

        private void New()
        {
            try
            {
                // The dialog view model receives the current type, configuration and list. The
                // list is reloaded only on a true dialog result; false or null leaves it
                // untouched.
                NewTemperatureUUTCalParameterViewModel viewModel = new NewTemperatureUUTCalParameterViewModel(CurrentUUTType, this.CurrentUUTConfiguration, ParameterList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalParameter_Edit_View", viewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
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
                // The dialog gets the object returned by CloneSerialiableObject, not
                // SelectedParameter itself.
                TemperatureUUTCalibrationParameter parameter = CloneHelper.CloneSerialiableObject(this.SelectedParameter);

                NewTemperatureUUTCalParameterViewModel viewModel = new NewTemperatureUUTCalParameterViewModel(parameter);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalParameter_Edit_View", viewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // Reloads and keeps the edited parameter selected by passing its id back to
                    // Refresh.
                    Refresh(viewModel.UUTParameter.ParameterID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing happens unless the user answers Yes. The list is reloaded only when the
                // DAO reports success, and the selection then moves to the first row.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    // SelectedParameter is dereferenced without a check; this relies on CanDelete
                    // keeping the command disabled while nothing is selected.
                    if(TemperatureUUTCalibrationParameterDAO.Delete(SelectedParameter.ParameterID))
                    {
                        Refresh("");
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicks that land on the grid's scroll viewer or a column header are swallowed
        /// without editing. Elsewhere, an edit opens only when a row is selected. With no
        /// selection, the event is left unhandled.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs  e)
        {
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (this.SelectedParameter != null)
            {
                Edit();
                e.Handled = true;
            }
        }
    }
}
