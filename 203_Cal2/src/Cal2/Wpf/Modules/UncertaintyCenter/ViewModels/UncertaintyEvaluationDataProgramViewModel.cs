/*
 * Drives the dialog that creates or edits an uncertainty evaluation record for one UUT type and
 * configuration. The base constructor loads the operator, item-type, configuration and unit lists.
 * The other constructors then either start an empty record or load an existing one, and optionally
 * attach a calibration record. Evaluation data is created only when the profile is edited or
 * reset, and the calculate, save, preview, export and print commands stay disabled until
 * IsExistEvaluationData is true. Save validates, recalculates and persists. Preview, export and
 * print first save silently and stop if that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components;
using ComponentDataSources = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each opened dialog gets its
    /// own state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UncertaintyEvaluationDataProgramViewModel : ViewModel, IAuthority
    {
        /// <summary>
        /// Supplied by MEF composition, so it stays null until the part is composed;
        /// EditEvaluationProfile and DoubleEditCalibrationReference both open dialogs through it.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
      
        /// <summary>
        /// Shared setup that every other constructor chains to. If the UUT type is not found, the
        /// configuration list, the current configuration and Units stay null. The configuration
        /// argument is dereferenced only in that found case.
        /// </summary>
        public UncertaintyEvaluationDataProgramViewModel(int uutTypeID,UUTConfiguration configuration)
        {
            #region Declaretions
            OperatorList = new ObservableCollection<string>(UserHelper.Operators);
            CalItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>(UncertaintyCalibrationItemType.GetItems());
            #endregion Declaretions

            #region Initializations
            CurrentUUTType = UUTTypeHelper.GetUUTType(uutTypeID);
            if (CurrentUUTType != null)
            {
                // Picks the matching entry from the freshly loaded list rather than keeping the
                // passed object. It becomes null if no ID matches. Assigning it also loads
                // UncertaintyModels through the property setter.
                UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(CurrentUUTType, true));
                CurrentUUTConfiguration = UUTConfigurationList.Where(p => p.ID == configuration.ID).FirstOrDefault();
                // ClassID 100 selects pressure units and 200 selects temperature units; any other
                // class gets an empty unit list.
                if (CurrentUUTType.ClassID == 100)
                {
                    Units = PressureUnit.GetPressureUnitValues().ToList();
                }
                else if (CurrentUUTType.ClassID == 200)
                {
                    Units = Unit.GetTemperatureUnits().Select(t => t.Name).ToList();
                }
                else
                {
                    Units = new List<string>();
                }
            }
         
            #endregion Initializations
        }

        /// <summary>
        /// isNew chooses between starting a blank record and loading the given one. The cal-record
        /// flag and the UUT feature view model are set only after EvaluationRecord exists.
        /// </summary>
        public UncertaintyEvaluationDataProgramViewModel(int uutTypeID, UncertaintyEvaluationRecord record, bool isNew, bool isFromDataCenter = false)
            : this(uutTypeID, record.UUTConfiguration)
        {
            IsFromDataCenter = isFromDataCenter;
            if (isNew) InitializeCalibrationRecord(record);
            else CreateByCalibrationRecord(record);

            IsShowCalRecord = EvaluationRecord.CalRecord != null;
            CreateUUTFeatureViewModel();
        }

        // New By calrecord
        public UncertaintyEvaluationDataProgramViewModel(CalibrationRecord record)
            : this(record.UUTInfo.UUTType.UUTTypeID, record.UUTConfiguration)
        { 
            // new 
            InitializeCalibrationRecord(new UncertaintyEvaluationRecord{ IsFromCalRecord = true });
            // The cal record is attached after InitializeCalibrationRecord, whose own
            // InitializeCalDeviceList call returned early because no cal record was set yet. The
            // device list is therefore built again here.
            SetCalibrationRecord(record);
            InitializeCalDeviceList();
            if (record.CalibrationInfo != null)
            {
                // The calibration record number becomes the data number only when it is non-empty,
                // so IsValid can still reject a blank one.
                if (!string.IsNullOrEmpty(record.CalibrationInfo.RecordNo))
                    EvaluationRecord.DataNo = record.CalibrationInfo.RecordNo;                
            } 

            CreateUUTFeatureViewModel();
        }

        /// <summary>
        /// No EvaluationData is created here, so IsExistEvaluationData is false and the
        /// data-dependent commands stay disabled until EditEvaluationProfile builds the data. The
        /// operator defaults to the first known operator, or null when the list is empty.
        /// </summary>
        public void InitializeCalibrationRecord(UncertaintyEvaluationRecord record)
        {
            IsNew = true;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_NEWRECORD");
            EvaluationRecord = record;
            IsExistEvaluationData = false;

            EvaluationRecord.EvaluationDate = DateTime.Now;
            EvaluationRecord.UUTConfiguration = CurrentUUTConfiguration;

            EvaluationRecord.Profile = new EvaluationProfile();
            EvaluationRecord.Profile.SetPoints = new ObservableCollection<EvaluationPoint>();
            EvaluationRecord.Operator = OperatorList.FirstOrDefault();

            EvaluationRecord.CurrentUUTType = CurrentUUTType;
        
            InitializeCommand();
            InitializeCalDeviceList();
        }

        /// <summary>
        /// Loads a stored record. It reruns the calculation without a message box so the computed
        /// results are shown on open.
        /// </summary>
        public void CreateByCalibrationRecord(UncertaintyEvaluationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_EDITRECORD");
            EvaluationRecord = record;
            IsExistEvaluationData = true;

            // A stored operator that is no longer among the known operators is added to the list,
            // so the selection can still show it.
            if (!string.IsNullOrEmpty(EvaluationRecord.Operator) && !OperatorList.Contains(EvaluationRecord.Operator))
                OperatorList.Add(EvaluationRecord.Operator);

            InitializeCommand();
            InitializeCalDeviceList();
            Calculate(false);
        }

        public void InitializeCommand()
        {
            // These CanExecute checks read IsExistEvaluationData, so calculating, saving and
            // output are allowed only once evaluation data exists.
            CalculateCommand = new DelegateCommand(Calculate, () => IsExistEvaluationData);
            SaveCommand = new DelegateCommand(Save, () => IsExistEvaluationData);
            PreviewCommand = new DelegateCommand(Preview, () => IsExistEvaluationData);
            ExportCommand = new DelegateCommand(Export, () => IsExistEvaluationData);
            PrintCommand = new DelegateCommand(Print, () => IsExistEvaluationData);
            EditEvaluationProfileCommand = new DelegateCommand(EditEvaluationProfile);
            ExitCommand = new DelegateCommand(Exit);
            ExtractDataFromCalRecordCommand = new DelegateCommand(ExtractDataFromCalRecord);
            DoubleEditCalibrationReferenceCommand = new DelegateCommand<object>(DoubleEditCalibrationReference);
            ResetDataCommand = new DelegateCommand(ResetData);
        }

        /// <summary>
        /// Rebuilds CalibrationDeviceList from the attached cal record. It does nothing when there
        /// is no record, cal record or test data.
        /// </summary>
        public void InitializeCalDeviceList()
        {
            if (EvaluationRecord == null || EvaluationRecord.CalRecord == null || EvaluationRecord.CalRecord.TestData == null) return;

            // An empty device list is created on the cal record's calibration info when none
            // exists, so later code can rely on it being non-null.
            if (EvaluationRecord.CalRecord.CalibrationInfo.CalibrationDeviceList == null)
            {
                EvaluationRecord.CalRecord.CalibrationInfo.CalibrationDeviceList =
                    new ObservableCollection<LabDevice>();
            }

            CalibrationDeviceList =
                new ObservableCollection<LabDevice>();

           
            // Temperature test data keeps its reference devices in a separate list; every other
            // kind of test data uses the calibration info list.
            if (EvaluationRecord.CalRecord.TestData is Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData)
            {
                // All with a lambda that always returns true visits every element, which copies
                // each device into the view-model list.
                EvaluationRecord.CalRecord.TemperatureCalibrationDeviceList.All(t => { CalibrationDeviceList.Add(t); return true; }); 
            }
            else
            {
                EvaluationRecord.CalRecord.CalibrationInfo.CalibrationDeviceList.All(t => { CalibrationDeviceList.Add(t); return true; }); 
            }
        }

        public void SetCalibrationRecord(CalibrationRecord record)
        {
            if (EvaluationRecord != null)
            {
                EvaluationRecord.SetCalibrationRecord(record);
                IsShowCalRecord = record != null;
            }
        }

        /// <summary>
        /// Parameterless overload used by CalculateCommand; it always reports the outcome to the
        /// user.
        /// </summary>
        public void Calculate()
        {
            Calculate(true);
        }

        public void Calculate(bool showMessage)
        {
            if (EvaluationRecord != null && EvaluationRecord.EvaluationData != null)
            {
                bool retult = EvaluationRecord.EvaluationData.Calculate();

                if (showMessage)
                {
                    // The boolean from EvaluationData.Calculate selects the success or failure
                    // text.
                    string message = LanguageHelper.Instance.GetString(retult ? "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONSUCCESSFUL" : "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONFAILED");
                    ACalMessageBox.ShowInfo(message);
                }
            }
        }

        /// <summary>
        /// Runs IsValid first and shows its messages instead of saving when validation fails.
        /// </summary>
        public void Save()
        {
            string message = string.Empty;
            if (!IsValid(out message))
            {
                ACalMessageBox.ShowInfo(message);
            }

            else SaveWithBoolean(true);
        }

        /// <summary>
        /// Recalculates before persisting, so the stored results match the current inputs. The
        /// record is written only if the calculation succeeds. Returns false at once when there is
        /// no evaluation data.
        /// </summary>
        public bool SaveWithBoolean(bool isShowMessage)
        {
            if (EvaluationRecord == null || EvaluationRecord.EvaluationData == null) return false;

            bool retult = EvaluationRecord.EvaluationData.Calculate();

            if (retult)
            {
               retult = UncertaintyAccessDataDAO.SaveEvaluationRecord(EvaluationRecord);
               if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString(retult ? "LANG_COMMON_SAVESUCCESSFULLY" : "LANG_COMMON_SAVEFAILED"));
            }
            else
            {
                if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONFAILED"));
            }

            // HaveSaved is only ever set to true here, never cleared. Exit passes it on, so one
            // successful save marks the whole session as saved.
            if (retult) HaveSaved = true;
            return retult;
        }

        /// <summary>
        /// Collects one message line per failed rule. The only rule checked is a non-empty DataNo.
        /// </summary>
        public bool IsValid(out string message)
        {
            bool isValid = true;
            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(EvaluationRecord.DataNo))
            {
                isValid = false;
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_DATANUMBER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY"));
            }

            message = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Preview, Export and Print call SaveWithBoolean(false) rather than Save. IsValid is not
        /// run, and a failed calculation or save ends the action without a message.
        /// </summary>
        public void Preview()
        {
            if (!SaveWithBoolean(false)) return;
            RecordPreviewHelper.PreviewUncertaintyRecord(EvaluationRecord);
        }

        public void Export()
        {
            if (!SaveWithBoolean(false)) return;
            UncertaintyRecordHelper.ExportUncertaintyRecord(EvaluationRecord);
        }

        public void Print()
        {
            if (!SaveWithBoolean(false)) return;
            UncertaintyRecordHelper.PrintUncertaintyRecord(EvaluationRecord);
        }

        /// <summary>
        /// Before the dialog opens, the unit is filled when it is empty or no data exists yet. It
        /// comes from the cal record's measuring range if one is attached, otherwise from the first
        /// entry of Units.
        /// </summary>
        public void EditEvaluationProfile()
        {
            if (string.IsNullOrEmpty(EvaluationRecord.Profile.Unit) || EvaluationRecord.EvaluationData == null)
                EvaluationRecord.Profile.Unit = EvaluationRecord.CalRecord == null ? Units.FirstOrDefault() : EvaluationRecord.CalRecord.UUTInfo.GetMeasureRangeUnit();

            EditEvaluationProfileViewModel viewModel = new EditEvaluationProfileViewModel(EvaluationRecord.Profile, CurrentUUTConfiguration);
            bool? isSuccessful = _uiVisualizer.ShowDialog("CalUI_EditEvaluationProfileView", viewModel);
            // ShowDialog returns a nullable bool; only an explicit true applies the edited
            // profile.
            if (isSuccessful.HasValue && isSuccessful.Value)
            {
                // A first-time profile, or a change that IsNeedResetData flags, replaces both the
                // profile and the evaluation data and then re-extracts from the cal record.
                // Otherwise only the two decimal-digit settings are copied, and the existing data
                // is recalculated with a message. Other changes to viewModel.Profile are not
                // applied on that branch.
                if (EvaluationRecord.EvaluationData == null || EvaluationRecord.Profile.IsNeedResetData(viewModel.Profile))
                {
                    EvaluationRecord.Profile = viewModel.Profile;
                    EvaluationRecord.EvaluationData = new CompleteEvaluationData(EvaluationRecord.Profile, EvaluationRecord.CalRecord);
                    if (EvaluationRecord.CalRecord != null) EvaluationRecord.EvaluationData.CalRecord = EvaluationRecord.CalRecord;
                    IsExistEvaluationData = true;
                    ExtractDataFromCalRecord();
                }
                else
                {
                    EvaluationRecord.Profile.UncertaintyDecimalDigit = viewModel.Profile.UncertaintyDecimalDigit;
                    EvaluationRecord.Profile.ExUncertaintyDecimalDigit = viewModel.Profile.ExUncertaintyDecimalDigit;
                    EvaluationRecord.EvaluationData.Profile = EvaluationRecord.Profile;
                    Calculate();
                }
            }
        }

        /// <summary>
        /// Discards the current evaluation data and builds a fresh set from the current profile and
        /// cal record. It enables the data commands and re-extracts values.
        /// </summary>
        public void ResetData()
        {
            EvaluationRecord.EvaluationData = new CompleteEvaluationData(EvaluationRecord.Profile, EvaluationRecord.CalRecord);
            if (EvaluationRecord.CalRecord != null) EvaluationRecord.EvaluationData.CalRecord = EvaluationRecord.CalRecord;
            IsExistEvaluationData = true;
            ExtractDataFromCalRecord();
        }

        public void Exit()
        {
            RaiseCloseRequest(HaveSaved);
        }

        /// <summary>
        /// Opened from the data center with a manual-input data source, this returns early so the
        /// entered values are kept. Otherwise it overwrites the profile unit the same way
        /// EditEvaluationProfile chooses it, then lets the evaluation data pull values from the cal
        /// record.
        /// </summary>
        public void ExtractDataFromCalRecord()
        {
            if (EvaluationRecord == null || EvaluationRecord.EvaluationData == null)
            {
                return;
            }
            if (IsFromDataCenter && EvaluationRecord.EvaluationData.Profile.DataSource == ComponentDataSources.TypeADataSource.ManualInput)
            {
                return;
            }
            EvaluationRecord.Profile.Unit = EvaluationRecord.CalRecord == null ? Units.FirstOrDefault() : EvaluationRecord.CalRecord.UUTInfo.GetMeasureRangeUnit();
            EvaluationRecord.EvaluationData.ExtractDataFromCalRecord();
        }

        /// <summary>
        /// Same checks as the parameterless version. With reloadProfile true, it also rebuilds the
        /// evaluation data from the profile and re-attaches the cal record through the record
        /// before extracting.
        /// </summary>
        public void ExtractDataFromCalRecord(bool reloadProfile)
        {
            if (EvaluationRecord == null || EvaluationRecord.EvaluationData == null)
            {
                return;
            }

            if (IsFromDataCenter && EvaluationRecord.EvaluationData.Profile.DataSource == ComponentDataSources.TypeADataSource.ManualInput)
            {
                return;
            }

            EvaluationRecord.Profile.Unit = EvaluationRecord.CalRecord == null ? Units.FirstOrDefault() : EvaluationRecord.CalRecord.UUTInfo.GetMeasureRangeUnit();
            

            if (reloadProfile)
            {
                EvaluationRecord.EvaluationData = new CompleteEvaluationData(EvaluationRecord.Profile, EvaluationRecord.CalRecord);
                EvaluationRecord.SetCalibrationRecord(EvaluationRecord.CalRecord);
            }
            EvaluationRecord.EvaluationData.ExtractDataFromCalRecord();
        }

        /// <summary>
        /// Bound to a double-click on a reference device. The device is reloaded by its ID rather
        /// than edited from the list entry, and the edit dialog opens with its edit-record button
        /// hidden. Any exception is passed to ExceptionHelper instead of propagating to the view.
        /// </summary>
        public void DoubleEditCalibrationReference(object obj)
        {        
            LabDevice device = obj as LabDevice;
            if (device == null) return;
            try
            {
                LabDevice dev = LabDeviceDAO.GetLabDeviceByDeviceID(device.DeviceID);
                NewLabDeviceViewModelV2 m = new NewLabDeviceViewModelV2(dev);
                m.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                m.IsShowEditRecordButton = false;
                _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", m);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the UUT feature panel from the cal record's UUT info and configuration. Without a
        /// cal record, UUTFeatureData keeps its previous value.
        /// </summary>
        public void CreateUUTFeatureViewModel()
        {
            if (EvaluationRecord != null && EvaluationRecord.CalRecord != null)
            {
                UUTFeatureData = FeatureDataViewModelBase.Create(null, EvaluationRecord.CalRecord.UUTInfo.ConvertToUUT(), EvaluationRecord.CalRecord.UUTConfiguration);
            }
        }



        #region Property

        private bool _IsNew;
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref _IsNew, value, () => IsNew);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it is read only by Exit.
        /// </summary>
        public bool HaveSaved { get; set; }

        private bool _IsExistEvaluationData;
        public bool IsExistEvaluationData
        {
            get
            {
                return _IsExistEvaluationData;
            }
            set
            {
                SetPropertyValue(ref _IsExistEvaluationData, value, () => IsExistEvaluationData);
            }
        }

        private bool _IsFromDataCenter;
        public bool IsFromDataCenter
        {
            get
            {
                return _IsFromDataCenter;
            }
            set
            {
                SetPropertyValue(ref _IsFromDataCenter, value, () => IsFromDataCenter);
            }
        }

        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        private UncertaintyEvaluationRecord _EvaluationRecord;
        public UncertaintyEvaluationRecord EvaluationRecord
        {
            get
            {
                return _EvaluationRecord;
            }
            set
            {
                SetPropertyValue(ref _EvaluationRecord, value, () => EvaluationRecord);
            }
        }


        private ObservableCollection<UncertaintyModel> _UncertaintyModels;
        public ObservableCollection<UncertaintyModel> UncertaintyModels
        {
            get
            {
                return _UncertaintyModels;
            }
            set
            {
                SetPropertyValue(ref _UncertaintyModels, value, () => UncertaintyModels);
            }
        }

        private List<string> _Units;
        public List<string> Units
        {
            get
            {
                return _Units;
            }
            set
            {
                SetPropertyValue(ref _Units, value, () => Units);
            }
        }

        private ObservableCollection<UncertaintyCalibrationItemType> _CalItemTypeList;
        public ObservableCollection<UncertaintyCalibrationItemType> CalItemTypeList
        {
            get
            {
                return _CalItemTypeList;
            }
            set
            {
                SetPropertyValue(ref _CalItemTypeList, value, () => CalItemTypeList);
            }
        }

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set
            {
                SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList");
            }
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
        /// <summary>
        /// A changed, non-null configuration reloads UncertaintyModels for its ID. Setting null
        /// leaves the previous models in place.
        /// </summary>
        public UUTConfiguration CurrentUUTConfiguration
        {
            get
            {
                return _CurrentUUTConfiguration;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentUUTConfiguration, value, () => CurrentUUTConfiguration))
                {
                    if (value != null)
                    {
                        UncertaintyModels = UncertaintyModelDAO.GetDataByUUTConfigurationID(value.ID);
                    }
                }
            }
        }

        private ObservableCollection<string> _OperatorList;
        public ObservableCollection<string> OperatorList
        {
            get
            {
                return _OperatorList;
            }
            set
            {
                SetPropertyValue(ref _OperatorList, value, () => OperatorList);
            }
        }

        private bool _IsShowCalRecord;
        public bool IsShowCalRecord
        {
            get { return _IsShowCalRecord; }
            set
            {
                SetPropertyValue(ref _IsShowCalRecord, value, () => IsShowCalRecord);
            }
        }

        private NewModelViewModel _UncertaintyModelVM;
        public NewModelViewModel UncertaintyModelVM
        {
            get { return _UncertaintyModelVM; }
            set
            {
                SetPropertyValue(ref _UncertaintyModelVM, value, () => UncertaintyModelVM);
            }
        }

        private FeatureDataViewModelBase _UUTFeatureData;
        public FeatureDataViewModelBase UUTFeatureData
        {
            get { return _UUTFeatureData; }
            set
            {
                SetPropertyValue(ref _UUTFeatureData, value, "UUTFeatureData");
            }
        }

        private ObservableCollection<LabDevice> _CalibrationDeviceList;
        public ObservableCollection<LabDevice> CalibrationDeviceList
        {
            get
            {
                return _CalibrationDeviceList;
            }
            set
            {
                SetPropertyValue(ref _CalibrationDeviceList, value, () => CalibrationDeviceList);
            }
        }
        #endregion Property

        #region Command
        public IDelegateCommand ImportCalRecordCommand { get; private set; }
        public IDelegateCommand CalculateCommand { get; private set; }
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand PreviewCommand { get; private set; }
        public IDelegateCommand ExportCommand { get; private set; }
        public IDelegateCommand PrintCommand { get; private set; }
        public IDelegateCommand EditEvaluationProfileCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand ExtractDataFromCalRecordCommand { get; private set; }
        public IDelegateCommand DoubleEditCalibrationReferenceCommand { get; private set; }
        public IDelegateCommand ResetDataCommand { get; private set; }
        #endregion Command

        #region IAuthority

        /// <summary>
        /// app.
        /// </summary>
        IApp _App;
        /// <summary>
        /// Resolved lazily from Application.Current and cached. It stays null if the running
        /// application does not implement IApp.
        /// </summary>
        public IApp App
        {
            get
            {
                if (_App == null)
                    _App = Application.Current as IApp;
                return _App;
            }
        }

        public void SetAuthoritys()
        {
        }

        #endregion IAuthority
    }
}
