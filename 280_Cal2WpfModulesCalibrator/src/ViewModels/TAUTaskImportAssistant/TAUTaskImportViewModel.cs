/*
 * Drives the TAU task import assistant. It opens a TAU device from the given communication
 * settings and exposes commands and bindable state to the view, such as status text, cursor,
 * progress bar and selection. It also imports application data read from the device into
 * calibration records. Import and ImportAndDelete reset the already-existing collections and load
 * the reference device and default laboratory into fields. They then hand every TestResults entry
 * and the ImportResult callback to the base class's ImportData. ImportResult reads one file's data
 * from the device with up to three attempts, builds and saves calibration records, and reports
 * Success, Failed or AlreadyExisting.
 */
#region usings

using System.Windows;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel.Composition;


using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;

using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;


using Selbera.Comm.Core;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Cal2.Wpf.Business.Base.DataClass;
using Selbera.Domain;
using Selbera.Comm.Devices.TAU;

using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

#endregion
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        #region properity

        public Cal2.Windows.Interfaces.IDelegateCommand AutoScanCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand ImportCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand RefreshCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectAllCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand InverseAllCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteAllCommand
        {
            get;
            private set;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand ExitCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 导入并清除
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ImportAndDeleteCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Device used by ImportResult for every data read; created and closed once in the
        /// constructor, so it is null if TAUBase's constructor throws there.
        /// </summary>
        private Selbera.Comm.Devices.TAUBase _TAUdeviceInstance;
        public Selbera.Comm.Devices.TAUBase TAUdeviceInstance
        {
            get { return _TAUdeviceInstance; }
            set { base.SetPropertyValue<Selbera.Comm.Devices.TAUBase>(ref _TAUdeviceInstance, value, "TAUdeviceInstance"); }
        }

        private TAUTaskKindSelectViewModel queryConditionVM;
        public TAUTaskKindSelectViewModel QueryConditionVM
        {
            get { return queryConditionVM; }
            private set
            {
                if (base.SetPropertyValue<TAUTaskKindSelectViewModel>(ref queryConditionVM, value, () => QueryConditionVM))
                {
                }
            }
        }

        private bool _IsShowInitUI = true;
        /// <summary>
        /// 换页
        /// </summary>
        public bool IsShowInitUI
        {
            get { return _IsShowInitUI; }
            set { base.SetPropertyValue<bool>(ref _IsShowInitUI, value, "IsShowInitUI"); }
        }

        /// <summary>
        /// True only when a query result is shown, TestResults exists and at least one entry has
        /// IsSelected set; gates the delete and both import commands.
        /// </summary>
        public bool HasSelectedData
        {
            get
            {
                if (QueryTestResult == true && TestResults != null)
                    return TestResults.Count(t => t.IsSelected) > 0;
                else
                    return false;
            }
        }
        /// <summary>
        /// True when a query result is shown and TestResults holds at least one entry, selected or
        /// not; gates select all, inverse and delete all.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                if (QueryTestResult == true && TestResults != null)
                    return TestResults.Count() > 0;
                else
                    return false;
            }
        }

        private bool _EnableToolbar = true;
        public bool EnableToolbar
        {
            get { return _EnableToolbar; }
            set
            {
                base.SetPropertyValue<bool>(ref _EnableToolbar, value, () => EnableToolbar);
            }
        }

        /// <summary>
        /// Besides the codes named beside this field, the setter maps 3 to the import-successful
        /// text and 4 to the import-failed text; any other value shows the same text as 1.
        /// </summary>
        private int _StatusFlag = 0;//0：正在读取数据；1：读取数据完成；2：正在导入数据
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                // ReadingStatus is reassigned on every set, even when the flag value does not
                // change, so the text is refreshed after a language change.
                base.SetPropertyValue<int>(ref _StatusFlag, value, "StatusFlag");
                switch (value)
                {
                    case 0:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case 1:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case 2:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case 3:
                        ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        break;
                    case 4:
                        ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;

                }

            }
        }
        /// <summary>
        /// Starts with the same text as StatusFlag 0, which keeps the label consistent with the
        /// flag's initial value before any setter runs.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { base.SetPropertyValue<string>(ref _ReadingStatus, value, "ReadingStatus"); }
        }


        /// <summary>
        /// Setting true shows the wait cursor and dims the reading area to 0.7 opacity; setting
        /// false restores the arrow cursor and full opacity, so callers toggle only this flag.
        /// </summary>
        private bool _CoursorFlag = false;
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                base.SetPropertyValue<bool>(ref _CoursorFlag, value, "CoursorFlag");
                if (value == true)
                {
                    CursorStatus = Cursors.Wait;
                    ReadingTaskOpacity = 0.7;
                }
                else
                {
                    CursorStatus = Cursors.Arrow;
                    ReadingTaskOpacity = 1;
                }
            }
        }

        private double _ReadingTaskOpacity = 1;
        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set { base.SetPropertyValue<double>(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity"); }
        }

        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { base.SetPropertyValue<Cursor>(ref _CursorStatus, value, "CursorStatus"); }
        }

        private bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set { base.SetPropertyValue<bool>(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag"); }
        }

        private int _BarMaxValue = 0;
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set { base.SetPropertyValue<int>(ref _BarMaxValue, value, "BarMaxValue"); }
        }

        private int _BarCurrentValue = 0;
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set { base.SetPropertyValue<int>(ref _BarCurrentValue, value, "BarCurrentValue"); }
        }

        private string _ImportShowInfo = string.Empty;
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { base.SetPropertyValue<string>(ref _ImportShowInfo, value, "ImportShowInfo"); }
        }

        private string _ImportShowDetail = string.Empty;
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { base.SetPropertyValue<string>(ref _ImportShowDetail, value, "ImportShowDetail"); }
        }

        private bool _QueryTestResult;
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set
            {
                base.SetPropertyValue<bool>(ref _QueryTestResult, value, () => QueryTestResult);
            }
        }

        List<string> importFailInfos = new List<string>();    // 导入失败的计划
        private ObservableCollection<TAUApplicationDataInfo> _TestResults = new ObservableCollection<TAUApplicationDataInfo>();
        public ObservableCollection<TAUApplicationDataInfo> TestResults
        {
            get { return _TestResults; }
            set { base.SetPropertyValue<ObservableCollection<TAUApplicationDataInfo>>(ref _TestResults, value, () => TestResults); }
        }

        private ListCollectionView _GroupedTestResultList;
        public ListCollectionView GroupedTestResultList
        {
            get { return _GroupedTestResultList; }
            set { base.SetPropertyValue<ListCollectionView>(ref _GroupedTestResultList, value, () => GroupedTestResultList); }
        }

        /// <summary>
        /// Counts survive across import runs: importACalRecordCount rises once per calibration
        /// record saved by ImportResult, and nothing in this class resets either counter.
        /// </summary>
        int importSuccessedCount = 0;      // 导入数据成功计数
        int importACalRecordCount = 0;   // 导入数据成功计数

        /// <summary>
        /// One localized line per file found to exist already, in the form "type label:application
        /// name,task label:task name"; filled by ImportResult and cleared at the start of each
        /// import.
        /// </summary>
        private ObservableCollection<string> _AlreadyExistingDataInfos = new ObservableCollection<string>();
        /// <summary>
        /// 数据已存在的数据Guid
        /// </summary>
        public ObservableCollection<string> AlreadyExistingDataInfos
        {
            get { return _AlreadyExistingDataInfos; }
            set { base.SetPropertyValue<ObservableCollection<string>>(ref _AlreadyExistingDataInfos, value, () => AlreadyExistingDataInfos); }
        }

        /// <summary>
        /// Maps each already-existing file to the full list of data read for it; Dictionary.Add
        /// throws on a repeated key, which ImportResult's catch turns into a Failed result.
        /// </summary>
        private Dictionary<TAUApplicationDataInfo, List<PBDataSaveModelBase>> _AlreadyExistingDatas = new Dictionary<TAUApplicationDataInfo, List<PBDataSaveModelBase>>();
        public Dictionary<TAUApplicationDataInfo, List<PBDataSaveModelBase>> AlreadyExistingDatas
        {
            get { return _AlreadyExistingDatas; }
            set { base.SetPropertyValue<Dictionary<TAUApplicationDataInfo, List<PBDataSaveModelBase>>>(ref _AlreadyExistingDatas, value, () => AlreadyExistingDatas); }
        }

        /// <summary>
        /// Filled by MEF composition through the Import attribute, not by this class.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Reference device assigned before each import run; like labInfo it is state shared with
        /// the record building that ImportResult triggers.
        /// </summary>
        LabDevice labDevice = null;

        /// <summary>
        /// 实验室信息
        /// </summary>
        private CalibrationLabInfo labInfo;
        #endregion


        /// <summary>
        /// Create a new instance from the class TAUTaskImportViewModel
        /// </summary>
        public TAUTaskImportViewModel(CommSettings comSetting)
            : base()
        {

            // Each command takes its enabled state from CanSelect or HasSelectedData, so the view
            // only offers select, delete and import once a result list is loaded.
            RefreshCommand = new Cal2.Windows.Mvvm.DelegateCommand(GetCalibratorData);
            SelectAllCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectAll, () => CanSelect);
            InverseAllCommand = new Cal2.Windows.Mvvm.DelegateCommand(InverseAll, () => CanSelect);
            DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(DeleteData, () => HasSelectedData);
            DeleteAllCommand = new Cal2.Windows.Mvvm.DelegateCommand(ClearData, () => CanSelect);
            ImportCommand = new Cal2.Windows.Mvvm.DelegateCommand(Import, () => HasSelectedData);
            ImportAndDeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(ImportAndDelete, () => HasSelectedData);

            IsShowInitUI = true;

            // Any failure while creating or configuring the device is swallowed, so construction
            // always completes and the view can still open.
            try
            {
                this.TAUdeviceInstance = new TAUBase(comSetting);
                this.TAUdeviceInstance.Policy = new Selbera.Comm.Commander.iPolicy(2000, 300, 1, TAUdeviceInstance.CmdPostfixs);
                // The port is closed right after setup; later reads through TAUdeviceInstance run
                // with the Policy set here.
                this.TAUdeviceInstance.Close();
            }
            catch
            { }

        }

        private void Import()
        {
            // Cleared before each run so the lists report only files found to exist already during
            // this import.
            AlreadyExistingDataInfos.Clear();
            AlreadyExistingDatas.Clear();
            // 处理试验计划导入
            if (queryConditionVM.QueryApplicationData)
            {
                // Both fields must be set before ImportData runs, because ImportResult passes
                // labInfo on for record creation.
                labDevice = GetOrCreateT02ReferenceInfo();

                labInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // The whole TestResults list is passed; the final false is the only argument that
                // differs from ImportAndDelete.
                ImportData(TestResults.Cast<TAUApplicationDataInfo>(), ImportResult, false);
            }
        }

        private void ImportAndDelete()
        {
            AlreadyExistingDataInfos.Clear();
            AlreadyExistingDatas.Clear();
            // 处理试验计划导入
            if (queryConditionVM.QueryApplicationData)
            {
                labDevice = GetOrCreateT02ReferenceInfo();

                labInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // Same steps as Import, except true is passed as the last argument to ImportData.
                ImportData(TestResults.Cast<TAUApplicationDataInfo>(), ImportResult, true);
            }
        }

        private ImportResultType ImportResult(TAUFileInfoBase data)
        {
            // If data is not a TAUApplicationDataInfo, fileInfo is null and the switch below
            // throws on every attempt, so the call ends as Failed.
            TAUApplicationDataInfo fileInfo = data as TAUApplicationDataInfo;
            List<PBDataSaveModelBase> importData = null;
            string response = "";
            int repeatTimes = 0;
            // Retry loop: an attempt that throws is repeated, up to three attempts in total; an
            // attempt that returns normally ends the loop even if the device reported an error.
            do
            {
                try
                {
                    switch (fileInfo.ApplicationType)
                    {
                        // Types with an empty branch, like any type not listed, leave importData
                        // null, so the method logs and returns Failed with an empty response text.
                        case Selbera.Comm.Data.TAU.ApplicationTypes.MWPwrPM:
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N11667rtf:
                            iResponse response_ETF = this.TAUdeviceInstance.GetApplicationPBData<PBDataSaveModel_ETF>(fileInfo.FileFullName, fileInfo.ApplicationType);
                            // The typed result list is copied into a List<PBDataSaveModelBase>, so
                            // the save phase handles every supported type through the base class;
                            // the response text is kept for logging even on error.
                            if (response_ETF.IsCorrect) importData = new List<PBDataSaveModelBase>((response_ETF as iResponse<List<PBDataSaveModel_ETF>>).Result);
                            response = response_ETF.GetContent(true, true);
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N1055EA:
                            iResponse response_SW = this.TAUdeviceInstance.GetApplicationPBData<PBDataSaveModel_SW>(fileInfo.FileFullName, fileInfo.ApplicationType);
                            if (response_SW.IsCorrect) importData = new List<PBDataSaveModelBase>((response_SW as iResponse<List<PBDataSaveModel_SW>>).Result);
                            response = response_SW.GetContent(true, true);
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N1055BC:
                            iResponse response_TF = this.TAUdeviceInstance.GetApplicationPBData<PBDataSaveModel_TF>(fileInfo.FileFullName, fileInfo.ApplicationType);
                            if (response_TF.IsCorrect) importData = new List<PBDataSaveModelBase>((response_TF as iResponse<List<PBDataSaveModel_TF>>).Result);
                            response = response_TF.GetContent(true, true);
                            break;
                        // These six application types are all read as SE data, which later gets
                        // one calibration record GUID per set point.
                        case Selbera.Comm.Data.TAU.ApplicationTypes.EPMCalibration:
                        case Selbera.Comm.Data.TAU.ApplicationTypes.EPMSensorCalibration:
                        case Selbera.Comm.Data.TAU.ApplicationTypes.PMSensorCalibration:
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N1913A1:
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N1914A:
                        case Selbera.Comm.Data.TAU.ApplicationTypes.U2000A315:
                            iResponse response_SE = this.TAUdeviceInstance.GetApplicationPBData<PBDataSaveModel_SE>(fileInfo.FileFullName, fileInfo.ApplicationType);
                            if (response_SE.IsCorrect) importData = new List<PBDataSaveModelBase>((response_SE as iResponse<List<PBDataSaveModel_SE>>).Result);
                            response = response_SE.GetContent(true, true);
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.BenchLink:
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.BRACEStability:
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.PowerTrackCompensation:
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.PowerTrackCompensationCertificate:
                            break;
                        case Selbera.Comm.Data.TAU.ApplicationTypes.N11714E_10MHz_18GHz:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Trace: throws on attempts one and two raise repeatTimes to 1 and 2 without
                    // logging; the third raises it to 3, logs, and continue jumps to the loop
                    // test, which then fails.
                    repeatTimes++;
                    if (repeatTimes > 2)
                        Cal2Logger.Instance.Exception(ex);
                    continue;
                }
                // Reached only when the attempt did not throw; it stops further retries.
                break;
            } while (repeatTimes < 3);


            // Null here means every attempt threw, the device reported an error, or the type has
            // no read branch.
            if (importData == null)
            {
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + response));
                return ImportResultType.Failed;
            }

            try
            {
                // SW数据导入
                if (fileInfo.ApplicationType == Selbera.Comm.Data.TAU.ApplicationTypes.N1055EA)
                {
                    // SW data gets a single new GUID, shared by every record created from this
                    // file.
                    List<string> calibrationRecordGuidList = new List<string> { Cal2Guid.NewGuid() };
                    // Only the first element of the read list is used for SW data; a missing
                    // element or null Data fails the file.
                    PBDataSaveModel_SW SWHistoryData = importData.FirstOrDefault() as PBDataSaveModel_SW;
                    if (SWHistoryData == null || SWHistoryData.Data == null)
                    {
                        return ImportResultType.Failed;
                    }
                    // One calibration record is built per non-empty key that has a non-null action
                    // dictionary; other entries are skipped silently, and no already-exists check
                    // is made for SW data.
                    foreach (KeyValuePair<string, Dictionary<int, SwActionInfo>> item in SWHistoryData.Data)
                    {
                        if (string.IsNullOrEmpty(item.Key))
                            continue;
                        if (item.Value == null)
                            continue;

                        // 每一个数据GUID都有一个校准记录
                        CalibrationRecord newRecord = new CalibrationRecord();
                        newRecord = CreateCalibrationRecord(labInfo, SWHistoryData, fileInfo, calibrationRecordGuidList, item.Key, true);
                        // A failed save stops the loop at once; records saved earlier in the loop
                        // are not undone here.
                        if (!CalibrationDataBAO.SaveForDataCenter(newRecord))
                            return ImportResultType.Failed;
                        importACalRecordCount++;
                    }
                }
                else
                {
                    // 校准记录Guid列表
                    List<string> calibrationRecordGuidList = null;
                    // Each item's existence is checked by its FileGuid in upper case with the
                    // hyphens removed, the form the data view lookup is called with, before any
                    // save.
                    foreach (PBDataSaveModelBase item in importData)
                    {
                        //如果已经存在则退出
                        if (CalibrationDataViewDAO.GetViewDataByDataID((item.FileGuid.ToString().Replace("-", "").ToUpper())) != null)
                        {
                            string strTypeInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_APPLICATIONTYPES")
                                + ":{0}," + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME") + ":{1}";
                            AlreadyExistingDataInfos.Add(string.Format(strTypeInfo,
                              fileInfo.ApplicationName, fileInfo.TaskName));

                            // The first existing item returns AlreadyExisting for the whole file,
                            // so later items are not saved even when earlier items of this file
                            // already were.
                            AlreadyExistingDatas.Add(fileInfo, importData);

                            return ImportResultType.AlreadyExisting;
                        }

                        // The GUID list is built once per file, at the first SE item, with one new
                        // GUID per SetPointsValue entry; three set points give three GUIDs, reused
                        // by later items of the same file.
                        if (item is PBDataSaveModel_SE &&
                            calibrationRecordGuidList == null)
                        {
                            calibrationRecordGuidList = new List<string>();
                            foreach (var Freq in (item as PBDataSaveModel_SE).SetPointsValue)
                            {
                                calibrationRecordGuidList.Add(Cal2Guid.NewGuid());
                            }
                        }


                        CalibrationRecord newRecord = new CalibrationRecord();
                        // For ETF and TF data the GUID list stays null, and no key is passed,
                        // unlike the SW path.
                        newRecord = CreateCalibrationRecord(labInfo, item, fileInfo, calibrationRecordGuidList, null, true);
                        if (!CalibrationDataBAO.SaveForDataCenter(newRecord))
                            return ImportResultType.Failed;
                        importACalRecordCount++;
                    }
                }

            }
            catch
            {
                // Any exception while building or saving records marks the file as Failed without
                // logging it.
                return ImportResultType.Failed;
            }

            // Reached only when every item was saved, or when there were no items to save.
            return ImportResultType.Success;
        }
    }
}
