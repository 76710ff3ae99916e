/*
 * Abstract base view model for space temperature field data programs, built around the shared
 * CalRecord and View from DataProgramViewModelBase. A new record is prepared by
 * InitializeCalibrationRecord and an existing one is attached by CreateByCalibrationRecord; both
 * build the standards command from the imported _uiVisualizer, so MEF composition must be done
 * before either is called. Calculate prepares the as-found and as-left test data, evaluates each
 * set and writes the overall result into CalibrationInfo, which CanBuildCertificate then reads.
 * Commands created in the constructor route to virtual handlers that open dialogs to edit UUT
 * info, standards, lab info, tolerances and units in the record.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Util;
using System.Linq;
using Cal2.DomainModel.Calibration.UUTInfo;
using ManageStandardViewModel = Cal2.Wpf.Modules.DataCenter.Controls.ManageStandardViewModel;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.ViewModels
{
    public abstract class SpaceTemperatureFieldDataProgramViewModelBase : DataProgramViewModelBase
    {
        /// <summary>
        /// 界面可视化控件
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Starts false; the setter stores the value through SetPropertyValue, which gets the
        /// property name so a change notification can be raised.
        /// </summary>
        private bool _IsAsLeftMode = false;
        /// <summary>
        /// As Left Mode.
        /// </summary>
        public bool IsAsLeftMode
        {
            get
            {
                return _IsAsLeftMode;
            }
            set
            {
                //显示As Left.
                SetPropertyValue(ref _IsAsLeftMode, value, "IsAsLeftMode");
            }
        }

        /// <summary>
        /// Defaults to true, so a fresh view model starts in report mode.
        /// </summary>
        private bool _IsReportMode = true;
        /// <summary>
        /// 是否是报告模式，报告模式若没有校准数据依然可以生成报告，其他模式不可以.
        /// </summary>
        public bool IsReportMode
        {
            get
            {
                return _IsReportMode;
            }
            set
            {
                SetPropertyValue(ref _IsReportMode, value, "IsReportMode");
            }
        }

        /// <summary>
        /// True only when a record is loaded, Calculate has run on it (Calculate sets
        /// IsCalculation), and the result is not InCalibration; a record with neither data set
        /// stays InCalibration after Calculate and so can never build a certificate.
        /// </summary>
        public override bool CanBuildCertificate
        {
            get
            {
                return CalRecord != null && CalRecord.CalibrationInfo.IsCalculation
                    && CalRecord.CalibrationInfo.CalibrationResult != CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// The current calibration profile.
        /// </summary>
        private CalibrationProfileBase _Profile;
        public CalibrationProfileBase Profile
        {
            get
            {
                return _Profile;
            }
            set
            {
                SetPropertyValue(ref _Profile, value, "Profile");
            }
        }

        /// <summary>
        /// Plain display string for relative humidity, initially "%RH".
        /// </summary>
        private string _HumidityUnit = "%RH";
        public string HumidityUnit
        {
            get
            {
                return _HumidityUnit;
            }
            set
            {
                SetPropertyValue(ref _HumidityUnit, value, "HumidityUnit");
            }
        }

        /// <summary>
        /// Returns string.Empty when no record is loaded instead of dereferencing a null CalRecord.
        /// </summary>
        public string TaskID
        {
            get
            {
                if (CalRecord != null) return CalRecord.TemperatureTaskID;
                else return string.Empty;
            }
        }

        //温度单位列表.
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// Works on CalRecord rather than the record parameter after the base call, so the base
        /// call must leave CalRecord set; every later step writes into CalRecord.CalibrationInfo.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            //初始化标准器管理命令.
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer,
                CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            //初始化执行规范
            CalRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();

            // Each industry norm of the UUT configuration is wrapped in a SerializableIndustryNorm
            // and appended in enumeration order, replacing the list created just above.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var item = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(item);
            }

            // The first norm becomes the default code and name; with no norms configured,
            // IndustryNormCode and IndustryNormName keep their previous values.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //初始化检定/校准项目
            CalRecord.CalibrationInfo.CalibrationItemConfig = CalRecord.UUTConfiguration.CalibrationItemList != null ? new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList) : new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>();

            //初始化原始记录编号
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            //初始化证书编号.
            CalRecord.CalibrationInfo.CertificateNo = "";
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            // Certificate wording comes from the PrecisionPressureGauge global settings, and the
            // verifier is the logged-in user's full name.
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            //初始化审核，上传信息.
            CalRecord.CalibrationInfo.Auditor = null;
            // Audit and upload fields are nulled so the new record starts with no audit or upload
            // state.
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The default laboratory is looked up from the logged-in user's NewUserID and may be
            // whatever the DAO returns, including null.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // Every record prepared here is tagged as a calibration business type.
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
        }

        #region DelegateCommmand

        /// <summary>
        /// 管理UUT信息.
        /// </summary>
        public IDelegateCommand ManageUUTInfoCommand { get; private set; }

        /// <summary>
        /// 管理计量标准器.
        /// </summary>
        public IDelegateCommand ManageStandardCommand { get; private set; }

        /// <summary>
        /// 管理地点信息.
        /// </summary>
        public IDelegateCommand ManageLabInfoCommand { get; private set; }

        /// <summary>
        /// 编辑温度公差.
        /// </summary>
        public IDelegateCommand EditTemperatureToleranceCommand { get; private set; }

        /// <summary>
        /// 编辑相对湿度公差.
        /// </summary>
        public IDelegateCommand EditHumidityToleranceCommand { get; private set; }

        /// <summary>
        /// 切换温度单位.
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        #endregion DelegateCommmand

        /// <summary>
        /// 借用服务定位器启动时就执行的命令.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 更改UUT信息后,应该执行该函数来更新一些上下文的信息.
        /// </summary>
        /// <param name="calRecord"></param>
        protected virtual void UUTInfoChange(CalibrationRecord calRecord)
        {
        }

        /// <summary>
        /// Each command is bound once to a virtual handler, so subclasses change behaviour by
        /// overriding the handler without rebinding the command.
        /// </summary>
        public SpaceTemperatureFieldDataProgramViewModelBase()
        {
            ActivateCommand = new DelegateCommand(FormLoad);

            EditTemperatureToleranceCommand = new DelegateCommand(EditTemperatureTolerance);
            EditHumidityToleranceCommand = new DelegateCommand(EditHumidityTolerance);
            ManageUUTInfoCommand = new DelegateCommand(ManageUUTInfo); //管理UUT信息.
            ManageStandardCommand = new DelegateCommand(ManageStandard); //管理计量标准器.
            ManageLabInfoCommand = new DelegateCommand(ManageLabInfo); //编辑地点信息.
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);

            // Builds a new List from the shared UnitsArrayKCF, so changes to this list do not
            // alter that array.
            TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
        }

        #region AssociatedDataProgram (测量程序)

        #region Called By Sub-class Only

        /// <summary>
        /// Attaches an existing record without the setup done in InitializeCalibrationRecord; it
        /// only marks the view model as not new and rebuilds the standards command so it points at
        /// this record, View and the current _uiVisualizer.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord calRecord)
        {
            CalRecord = calRecord;
            IsNew = false;

            //初始化标准器管理命令.
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer,
                CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Initial calibration item based on UUT TYPE.
        /// </summary>
        protected void InitializeCalibrationItem()
        {
            // Does nothing without a record; each existing data set must be a
            // SpaceTemperatureFieldTestDataBase, since the "as" cast would otherwise yield null
            // and the call would throw.
            if (CalRecord == null)
                return;

            if (CalRecord.AsFoundData != null)
                (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).InitialCalibrationItems();

            if (CalRecord.AsLeftData != null)
                (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).InitialCalibrationItems();
        }

        /// <summary>
        /// Returns true only when the data are complete; results are still computed and
        /// IsCalculation is still set when it returns false, except when no record is loaded.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            if (CalRecord == null)
                return false;

            bool bComplete = true;//检定数据是否完整.
            //更新校准数据中的UUT信息.

            if (CalRecord.AsFoundData != null)
            {
                // Both data sets receive the current UUTInfo, decimal digits and assigned data
                // before either is calculated, so tolerances edited in the dialogs are used by the
                // calculation.
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;

                (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
                CalRecord.AsFoundData.AssignmentData();
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;

                (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
                CalRecord.AsLeftData.AssignmentData();
            }

            if (CalRecord.AsFoundData != null)
            {
                // Valid data get a full Calculate; invalid data have old results cleared and then
                // CalculateAllPoints runs, so partial per-point results are still produced.
                if (CalRecord.AsFoundData.IsValidData())
                {
                    CalRecord.AsFoundData.Calculate();
                }
                else
                {
                    (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();
                    // Incomplete as-found data count as incomplete only when there is no as-left
                    // set, because the as-left set decides the result; for example, invalid
                    // as-found with valid as-left leaves bComplete true.
                    if (CalRecord.AsLeftData == null)
                        bComplete = false;
                }
            }

            if (CalRecord.AsLeftData != null)
            {
                if (CalRecord.AsLeftData.IsValidData())
                {
                    CalRecord.AsLeftData.Calculate();
                }
                else
                {
                    //清空AsLeft计算结果.
                    (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();

                    // Any invalid as-left set marks the run incomplete, whatever the as-found
                    // state.
                    bComplete = false; //AsLeft 或 AsFound 都是pass的话才算pass,当输入不完整时不能判定pass或failed.
                }

                // The record's result is the as-left TestResult whenever as-left data exist, even
                // when they were invalid and their results were just cleared.
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }
            else if (CalRecord.AsFoundData != null)
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }
            else
            {
                // With neither data set the record stays not calibrated and the run is incomplete.
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;//未检定
                bComplete = false;
            }

            // Complete and Pass shows the all-passed message, complete with any other result shows
            // the unqualified message, and incomplete data show the incomplete message regardless
            // of the result.
            if (isShowMessage)
            {
                if (bComplete)
                {
                    bool isOk = CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass;
                    if (isOk)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED_DUT_EXIST"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                }
            }

            // Set after the messages and even for incomplete data, so CanBuildCertificate depends
            // only on the stored result once Calculate has run.
            CalRecord.CalibrationInfo.IsCalculation = true;

            //重大改变，计算完重新计算下格子中计算结果的误差.
            RefreshErrorLineData();

            return bComplete;
        }

        /// <summary>
        /// 切换了温度单位.
        /// </summary>
        public virtual void RangeUnitSelectionChanged()
        {
            #region 切换了温度单位.

            // UUTInfo must be a SpaceTemperatureFieldUUTInfo; the lower bound's unit, already
            // switched by the binding, is the source unit for everything else.
            var item = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
            var currentUnit = item.TemperatureMeasureRange.Lower.Unit;
            var tempTİolerances = CloneHelper.CloneSerialiableObject<TemperatureToleranceManager>(item.TemperatureTolerances);
            // Only the unit changes, not the value: an upper bound of 50 with the lower bound
            // switched to K becomes 50 K, and a tolerance of -2 to 2 in °C becomes -2 to 2 in K.
            item.TemperatureMeasureRange.Upper.Unit = currentUnit;
            tempTİolerances.TemperatureTolerance = new TemperatureRange(tempTİolerances.TemperatureTolerance.Lower.Value, tempTİolerances.TemperatureTolerance.Upper.Value, currentUnit);
            tempTİolerances.TemperatureToleranceOfStability = new TemperatureRange(tempTİolerances.TemperatureToleranceOfStability.Lower.Value, tempTİolerances.TemperatureToleranceOfStability.Upper.Value, currentUnit);
            tempTİolerances.TemperatureToleranceOfUniformity = new TemperatureRange(tempTİolerances.TemperatureToleranceOfUniformity.Lower.Value, tempTİolerances.TemperatureToleranceOfUniformity.Upper.Value, currentUnit);
            // The three tolerance ranges are rebuilt on a clone and assigned back as a whole, so
            // the UUT info receives a new object instead of edits in place.
            item.TemperatureTolerances = tempTİolerances;
            #endregion
        }

        #endregion Called By Sub-class Only

        #region Visual Interface

        /// <summary>
        /// 管理UUT信息.
        /// </summary>
        public virtual void ManageUUTInfo()
        {
            // The selection dialog is opened for the current UUT type, with the same true flag
            // passed to the selection view model each time.
            AddUUTTestQueueViewModel tempVM = new AddUUTTestQueueViewModel(CalRecord.UUTInfo.UUTType, true);
            bool? bResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", tempVM, View);
            // A null or false dialog result leaves the record unchanged.
            if (bResult != null && (bool)bResult == true)
            {
                var selectedUUTList = tempVM.SelectedTodoUUTList;
                // Only the first selected UUT is used and any further selections are ignored;
                // UUTInfoChange then lets subclasses refresh context, and does nothing in this
                // class.
                if (selectedUUTList != null && selectedUUTList.Count > 0)
                {
                    CalRecord.UUTInfo = selectedUUTList[0];
                    UUTInfoChange(CalRecord);
                }
            }
        }

        /// <summary>
        /// 管理标准器.
        /// 标准器可以重复选择，仅仅说明该标准器检定了该被检设备.
        /// </summary>
        public virtual void ManageStandard()
        {
            try
            {
                // The dialog gets the record's current device list; on OK that list is cleared and
                // refilled with the dialog's IsSelect entries in the dialog's order.
                ManageStandardViewModel tempVM = new ManageStandardViewModel(CalRecord.CalibrationInfo.CalibrationDeviceList);
                bool? bResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageStandardView", tempVM, View);
                if (bResult != null && (bool)bResult == true)
                {
                    CalRecord.CalibrationInfo.CalibrationDeviceList.Clear();
                    //检查Selected字段.
                    for (int i = 0; i < tempVM.LabDeviceList.Count; i++)
                    {
                        if (tempVM.LabDeviceList[i].IsSelect)
                        {
                            CalRecord.CalibrationInfo.CalibrationDeviceList.Add(tempVM.LabDeviceList[i]);
                        }
                    }

                    // For each chosen device, the latest calibration record supplies the
                    // certificate number, and the due date only when one is stored; devices
                    // without any record keep the values they already carried.
                    for (int i = 0; i < CalRecord.CalibrationInfo.CalibrationDeviceList.Count; i++)
                    {
                        var lastLabDeviceCalibrationRecord = LabDeviceCalibrationRecordDAO.GetLastCalibrationRecordByLabDeviceID(CalRecord.CalibrationInfo.CalibrationDeviceList[i].DeviceID);

                        if (lastLabDeviceCalibrationRecord != null)
                        {
                            CalRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationNo = lastLabDeviceCalibrationRecord.CertNo;
                            if (lastLabDeviceCalibrationRecord.DueDate.HasValue)
                            {
                                CalRecord.CalibrationInfo.CalibrationDeviceList[i].CalibrationDue = lastLabDeviceCalibrationRecord.DueDate.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a lookup failing after the list was cleared, goes to
                // ExceptionHelper, so the device list can be left partly rebuilt.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 管理地点.
        /// </summary>
        public virtual void ManageLabInfo()
        {
            // On OK the dialog's SelectedItem replaces the record's lab info as is; unlike the
            // other handlers this one has no exception handling.
            ManageLabInfoViewModel tempVM = new ManageLabInfoViewModel();
            bool? bResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView", tempVM, View);
            if (bResult != null && (bool)bResult == true)
            {
                CalRecord.CalibrationInfo.LabInfo = tempVM.SelectedItem;
            }
        }

        /// <summary>
        /// 编辑温度公差.
        /// </summary>
        public virtual void EditTemperatureTolerance()
        {
            try
            {
                // UUTInfo must be a SpaceTemperatureFieldUUTInfo; the dialog edits a clone, so
                // cancelling leaves the record's tolerances untouched.
                var item = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
                var tempTİolerances = CloneHelper.CloneSerialiableObject<TemperatureToleranceManager>(item.TemperatureTolerances);
                var vm = new SpaceTemperatureFieldToleranceManagerViewModel(tempTİolerances);
                // Shown through _uiVisualizer directly with MyViewWindow as owner, rather than
                // through ModuleManager with View as the other dialogs are.
                bool? bResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView", vm, MyViewWindow);
                if (bResult == true)
                {
                    // Only an explicit true result copies the edited temperature tolerances back;
                    // null and false are both treated as cancel.
                    item.TemperatureTolerances = vm.TemperatureTolerances;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 编辑相对湿度公差.
        /// </summary>
        public virtual void EditHumidityTolerance()
        {
            try
            {
                // Same flow as EditTemperatureTolerance, but the same tolerance view is given a
                // cloned HumidityToleranceManager and the result is read from HumidityTolerances.
                var item = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
                var tempTİolerances = CloneHelper.CloneSerialiableObject<HumidityToleranceManager>(item.HumidityTolerances);
                var vm = new SpaceTemperatureFieldToleranceManagerViewModel(tempTİolerances);
                bool? bResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView", vm, MyViewWindow);
                if (bResult == true)
                {
                    item.HumidityTolerances = vm.HumidityTolerances;
                }
            }
            catch (Exception ex)
            {
                // Failures, including a UUTInfo of another type, are passed to ExceptionHelper
                // with false, the same call used by EditTemperatureTolerance.
                ExceptionHelper.HandleException(ex, false);
            }
        }
        #endregion Visual Interface
        #endregion AssociatedDataProgram (测量程序)

    }
}
