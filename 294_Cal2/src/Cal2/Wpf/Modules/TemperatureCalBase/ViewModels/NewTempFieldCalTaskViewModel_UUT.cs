/*
 * Attaches, edits and removes the device under test on the task, and manages the field-model and
 * test-solution lists the form picks from. Every path that changes Task.DUTInfo goes through
 * OnDUTInfoChanged, which rebuilds the task's calibration points from the DUT's own profile and
 * selects the field model that profile names. The management and edit commands open dialogs, then
 * reload their list from the data layer and reselect the earlier item by ID.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTempFieldCalTaskViewModel
    {
        #region Public property

        public bool CanEditUUT
        {
            get
            {
                // While a task is present, exactly one of CanEditUUT and CanNewUUT is true: edit
                // and remove need a DUT, while query, queue and new need none.
                return Task != null && Task.DUTInfo != null;
            }
        }
        public bool CanNewUUT
        {
            get
            {
                return Task != null && Task.DUTInfo == null;
            }
        }

        private bool _IsOpenFieldModelPanel;
        public bool IsOpenFieldModelPanel
        {
            get
            {
                // Set true by OpenFieldModelPanelCommand to show the field-model panel.
                return _IsOpenFieldModelPanel;
            }

            set
            {
                SetPropertyValue(ref _IsOpenFieldModelPanel, value, "IsOpenFieldModelPanel");
            }
        }

        private bool _IsOpenTestSolutionPanel;
        public bool IsOpenTestSolutionPanel
        {
            get
            {
                // Set true by OpenTestSolutionPanelCommand to show the test-solution panel.
                return _IsOpenTestSolutionPanel;
            }

            set
            {
                SetPropertyValue(ref _IsOpenTestSolutionPanel, value, "IsOpenTestSolutionPanel");
            }
        }

        private bool _IsOpenProbeSolutionPanel;
        public bool IsOpenProbeSolutionPanel
        {
            get
            {
                return _IsOpenProbeSolutionPanel;
            }

            set
            {
                SetPropertyValue(ref _IsOpenProbeSolutionPanel, value, "IsOpenProbeSolutionPanel");
            }
        }

        private bool _IsAddedEnvironmentalEquipment;
        public bool IsAddedEnvironmentalEquipment
        {
            get
            {
                // True when the attached DUT is environmental test equipment; cleared when the DUT
                // is removed.
                return _IsAddedEnvironmentalEquipment;
            }

            set
            {
                SetPropertyValue(ref _IsAddedEnvironmentalEquipment, value, "IsAddedEnvironmentalEquipment");
            }
        }

        #endregion

        #region UUT

        public IDelegateCommand QueryUUTCommand { get; private set; }
        public IDelegateCommand NewUUTCommand { get; private set; }
        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand RemoveUUTCommand { get; private set; }
        public IDelegateCommand OpenFieldModelPanelCommand { get; private set; }
        public IDelegateCommand ManageFieldModeCommand { get; private set; }
        public IDelegateCommand EditFieldModeCommand { get; private set; }
        public IDelegateCommand OpenTestSolutionPanelCommand { get; private set; }
        public IDelegateCommand ManageTestSolutionCommand { get; private set; }
        public IDelegateCommand EditTestSolutionCommand { get; private set; }

        private void InitializeDUTCommand()
        {
            // Attaching a DUT is gated on none being attached, and editing or removing on one
            // being present. The field-model and test-solution commands have no enable condition.
            QueryUUTCommand = new DelegateCommand(QueryUUT, () => CanNewUUT);
            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue, () => CanNewUUT);
            NewUUTCommand = new DelegateCommand(NewUUT, () => CanNewUUT);
            EditUUTCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            RemoveUUTCommand = new DelegateCommand(RemoveUUT, () => CanEditUUT);
            OpenFieldModelPanelCommand = new DelegateCommand(OpenFieldModelPanel);
            ManageFieldModeCommand = new DelegateCommand(ManageFieldMode);
            EditFieldModeCommand = new DelegateCommand(EditFieldMode);
            OpenTestSolutionPanelCommand = new DelegateCommand(OpenTestSolutionPanel);
            ManageTestSolutionCommand = new DelegateCommand(ManageTestSolution);
            EditTestSolutionCommand = new DelegateCommand(EditTestSolution);
        }

        private void QueryUUT()
        {
            // Picks an existing UUT of the selected type from the test queue. On confirm, the
            // first selected entry becomes the DUT. If that entry is not temperature-field UUT
            // info, the task ends up with no DUT, which also empties the points.
            AddUUTTestQueueViewModel vm = new AddUUTTestQueueViewModel(SelectedUUTType, true) { IsShowAddUUTTestQueue = IsShowAddUUTTestQueue };
            bool? ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
            if(ret.HasValue && ret.Value)
            {
                Task.DUTInfo = vm.SelectedTodoUUTList.FirstOrDefault() as SpaceTemperatureFieldUUTInfo;
                OnDUTInfoChanged();
            }
        }

        private void NewUUT()
        {
            // Creates a blank UUT preset to the temperature-field classification and the selected
            // type, with the type locked in the editor. On confirm, the edited UUT is converted to
            // UUT info and attached through HandleNewUUT.
            Cal2.DomainModel.UUT uut = new Cal2.DomainModel.UUT();
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);
            uut.CurrentUUTType = SelectedUUTType;
            EditUUTViewModel vm = new EditUUTViewModel(uut, new RefreshUUTHandler(HandleNewUUT), SelectedUUTConfiguration, false)
            { Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"), IsEnableEditUUTType = false, IsShowOnlyAddBtn = true };
            bool? ret = this._uiVisualizer.ShowDialog("EditUUTView", vm, this.MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                HandleNewUUT(UUTBaseInfo.CreateInstance(vm.UUT));
            }
        }

        private void EditUUT()
        {
            try
            {
                // Edits a UUT rebuilt from the current DUT info; if the conversion returns null,
                // the edit is abandoned. On confirm, the DUT is replaced and the points are
                // rebuilt from the edited DUT's profile, so point edits made in this dialog are
                // replaced.
                Cal2.DomainModel.UUT uut = Task.DUTInfo.ConvertToUUT();
                if (uut == null) return;
                EditUUTViewModel vm = new EditUUTViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT") };
                bool? ret = this._uiVisualizer.ShowDialog("EditUUTView", vm, this.MyViewWindow);

                if (ret.HasValue && ret.Value)
                {
                    HandleNewUUT(UUTBaseInfo.CreateInstance(vm.UUT));
                    OnDUTInfoChanged();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void RemoveUUT()
        {
            try
            {
                // Asks first; only a Yes detaches the DUT, which clears the field model and
                // empties the points. Only EntityException is caught here.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
                {
                    return;
                }
                Task.DUTInfo = null;
                OnDUTInfoChanged();
            }
            catch (System.Data.Entity.Core.EntityException ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void AddUUTTestQueue()
        {
            // Opens the test-queue window for the selected type and attaches the first selected
            // entry on confirm.
            UUTTestQueueWindowViewModel vm = new UUTTestQueueWindowViewModel(this.SelectedUUTType);
            bool? ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_UUTTestQueueView", vm, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
            if(ret.HasValue && ret.Value)
            {
                HandleNewUUT(vm.SelectedTodoUUTList.FirstOrDefault());
            }
        }

        private void HandleNewUUT(Cal2.DomainModel.UUT uut)
        {
            // Converts a UUT to its info form, marks it as calibrating, attaches it and rebuilds
            // the points.
            SpaceTemperatureFieldUUTInfo info = UUTBaseInfo.CreateInstance(uut) as SpaceTemperatureFieldUUTInfo;
            info.IsCalibrating = true;
            Task.DUTInfo = info;
            OnDUTInfoChanged();
        }

        public void HandleNewUUT(UUTBaseInfo uutinfo)
        {
            // Info that is not temperature-field UUT info, including null, detaches the DUT
            // instead of attaching it; in both cases the points are rebuilt.
            SpaceTemperatureFieldUUTInfo info = uutinfo as SpaceTemperatureFieldUUTInfo;
            if (info != null)
            {
                info.IsCalibrating = true;
                Task.DUTInfo = info;
            }
            else
            {
                Task.DUTInfo = null;
            }
            OnDUTInfoChanged();
        }

        private void OnDUTInfoChanged()
        {
            // With no DUT, the field model and points are cleared. With a DUT, the field model is
            // looked up by the profile's model ID and is left unchanged when the DUT has no
            // profile. The points become NewCopy instances of the profile's points rather than the
            // profile's own objects, so three profile points yield three task points, resequenced
            // by RefreshCalPoint.
            if (Task.DUTInfo == null)
            {
                IsAddedEnvironmentalEquipment = false;
                this.SelectedFieldModel = null;
                Task.CalProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            }
            else
            {
                if (Task.DUTInfo.DUTProfile != null)
                {
                    this.SelectedFieldModel = FieldModelList.FirstOrDefault(t => t.ID == (Task.DUTInfo.DUTProfile as TempFieldDUTCalibrationProfile).TempFieldModelID);
                }
                IsAddedEnvironmentalEquipment = Task.DUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT;
                ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
                if (Task.DUTInfo.DUTProfile != null)
                {
                    foreach (TempFieldCalibrationPointInfo info in Task.DUTInfo.DUTProfile.Points)
                    {
                        points.Add(info.NewCopy());
                    }
                }
                Task.CalProfile.Points = points;
                // A collection parameter already on the profile is kept; only a missing one gets
                // the default derived from the DUT.
                if (this.Task.CalProfile.CollectionParameter == null) this.Task.CalProfile.CollectionParameter = TempFieldCollectionParameter.GetDefaultParameter(this.Task.DUTInfo);
                RefreshCalPoint();
            }
        }



        private void OpenFieldModelPanel()
        {
            IsOpenFieldModelPanel = true;
        }

        private void ManageFieldMode()
        {
            try
            {
                // The field models are reloaded after the management dialog closes, whatever its
                // result. The previous model is reselected by ID and becomes null if it is gone;
                // when nothing was selected, the first model is taken.
                string oldModelID = string.Empty;
                if (SelectedFieldModel != null) oldModelID = SelectedFieldModel.ID;
                FieldModelManagementViewModel vm = new FieldModelManagementViewModel();
                _uiVisualizer.ShowDialog("Cal2UI_Space_Temperature_Field_Model_Diagram_Management_View", vm);

                FieldModelList = FieldModelDAO.GetData();

                if (!string.IsNullOrEmpty(oldModelID)) SelectedFieldModel = FieldModelList.FirstOrDefault(t => t.ID == oldModelID);
                else SelectedFieldModel = FieldModelList.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void EditFieldMode()
        {
            try
            {
                if (SelectedFieldModel == null) return;
                // Edits a clone, so a cancelled dialog leaves the selected model unchanged. On
                // confirm, the list is reloaded and the edited model is reselected by ID.
                FieldModel fieldModel = SelectedFieldModel.CloneSerialiableObject();
                NewFieldModelViewModel vm = new NewFieldModelViewModel(fieldModel);
                bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_Space_Temperature_Field_Model_Diagram_Edit_View", vm, this.MyViewWindow);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    FieldModelList = FieldModelDAO.GetData();
                    SelectedFieldModel = FieldModelList.FirstOrDefault(t => t.ID == vm.FieldModel.ID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void OpenTestSolutionPanel()
        {
            IsOpenTestSolutionPanel = true;
        }

        private void ManageTestSolution()
        {
            try
            {
                // Follows the same reload pattern as the field models. The subscription view's
                // result is ignored and the solutions are reloaded. The old selection is found by
                // ID and becomes null if the solution is no longer subscribed; when nothing was
                // selected, the first solution is taken.
                string oldSolutionID = string.Empty;
                if (SelectedTestSolution != null) oldSolutionID = SelectedTestSolution.ID;
                TestSolutionSubScriptionViewModel vm = new TestSolutionSubScriptionViewModel(UUTClassificationConstant.TEMP_FEILD_TEST);
                ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_SystemProfiles_TestSolutionSubScriptionView", vm, null);

                AvailableTestSolutionList = NewTestSolutionDAO.GetTempFieldTestSolution();
                if (!string.IsNullOrEmpty(oldSolutionID)) SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == oldSolutionID);
                else SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        private void EditTestSolution()
        {
            try
            {
                if (SelectedTestSolution == null) return;

                // Edits the client's subscribed view of the selected solution, which is created if
                // missing, and stamps it with the task's UUT type. On confirm, the list is
                // reloaded and the same solution is reselected, falling back to the first if it
                // has disappeared.
                string solutionID = this.SelectedTestSolution.ID;
                SubscribedTestSolutionDataView view = SubscribedTestSolutionDataViewDAO.GetOrCreateSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, this.SelectedTestSolution);
                view.UUTTypeID = this.Task.UUTType.UUTTypeID;
                NewTestSolutionConfigurationViewModel vm = new NewTestSolutionConfigurationViewModel(view);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", vm, this.MyViewWindow);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    AvailableTestSolutionList = NewTestSolutionDAO.GetTempFieldTestSolution();
                    SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == solutionID);
                    if (SelectedTestSolution == null) SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
