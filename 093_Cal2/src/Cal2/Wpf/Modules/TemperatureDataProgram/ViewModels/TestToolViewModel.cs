/*
 * Builds a temperature calibration task, opens the data program view model that the task's
 * configuration names, and fills its as-found or as-left test data with generated readings before
 * showing it. OK drives the whole path. CreateTask shows the new-task dialog and reloads the saved
 * task, CreateCalRecord resolves the data program by name and seeds its calibration records,
 * InitializeData walks every record and test item, and ShowData displays the result and records
 * whether the user accepted it. Readings come either from converting each set point through sensor
 * converters when IsAutoCorrectionData is set, or from GreateTestValue, which packs the UUT,
 * point, group and reading indices into one number. The option properties are shared state read by
 * every fill method, so they must be set before OK runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Selbera.Domain.Thermology;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// View model for the test tool dialog. It holds the generation options as bindable properties
    /// and, through OK, turns one confirmed task into a data program view model whose readings are
    /// already filled in.
    /// </summary>
    internal class TestToolViewModel : ViewModel
    {
        #region 属性

        /// <summary>
        /// Bound to the dialog's confirm button. Only the three-argument constructor assigns it, so
        /// instances built with the other constructors have no command.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        #region SelectedUUTType
        /// <summary>
        /// Backing field for the UUT type that is copied into the new task in CreateTask. It is
        /// null until a constructor or binding sets it.
        /// </summary>
        private UUTType _SelectedUUTType=null;
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType); }
        }
        #endregion
        #region SelectedConfiguration
        /// <summary>
        /// Backing field for the configuration copied into the new task. CreateCalRecord later
        /// reads its DataProcessorDefinition.DataProgram to pick the data program view model, and
        /// its StandardType to pick the JJG calibration mode.
        /// </summary>
        private UUTConfiguration _SelectedConfiguration=null;
        public UUTConfiguration SelectedConfiguration
        {
            get { return _SelectedConfiguration; }
            set { SetPropertyValue(ref _SelectedConfiguration, value, () => SelectedConfiguration); }
        }
        #endregion
        #region IsAutoInitializeUUTInfo
        /// <summary>
        /// Defaults to true. When set, InitializeUUTInfo overwrites the descriptive fields of every
        /// UUT in the reloaded task with placeholder strings; when cleared, the task's UUT info is
        /// left as saved.
        /// </summary>
        private bool _IsAutoInitializeUUTInfo = true;
        public bool IsAutoInitializeUUTInfo
        {
            get { return _IsAutoInitializeUUTInfo; }
            set { SetPropertyValue(ref _IsAutoInitializeUUTInfo, value, () => IsAutoInitializeUUTInfo); }
        }
        #endregion
        #region IsAutoCorrectionData
        /// <summary>
        /// Defaults to true. When true, the fill methods derive each reading from the set point,
        /// usually through a sensor converter. When false, they write GreateTestValue index codes
        /// instead, which makes every reading traceable to its UUT, point, group and position.
        /// </summary>
        private bool _IsAutoCorrectionData = true;
        public bool IsAutoCorrectionData
        {
            get { return _IsAutoCorrectionData; }
            set { SetPropertyValue(ref _IsAutoCorrectionData, value, () => IsAutoCorrectionData); }
        }
        #endregion
        #region IsSimulationData
        /// <summary>
        /// Defaults to true. Among the methods here it is read only by GetSimulationDataOffset,
        /// which returns zero when the flag is cleared.
        /// </summary>
        private bool _IsSimulationData = true;
        public bool IsSimulationData
        {
            get { return _IsSimulationData; }
            set { SetPropertyValue(ref _IsSimulationData, value, () => IsSimulationData); }
        }
        #endregion
        #region IsAsFoundDataAndAsLeftData
        /// <summary>
        /// Set by the parameterless constructor to the opposite of the global calibration mode, so
        /// every constructor chain initialises it the same way.
        /// </summary>
        private bool _IsAsFoundDataAndAsLeftData = false;
        public bool IsAsFoundDataAndAsLeftData
        {
            get { return _IsAsFoundDataAndAsLeftData; }
            set { SetPropertyValue(ref _IsAsFoundDataAndAsLeftData, value, () => IsAsFoundDataAndAsLeftData); }
        }
        #endregion
        #region IsAsLeftData
        /// <summary>
        /// Chooses which half of each calibration record InitializeData fills: AsLeftData when
        /// true, AsFoundData when false. The two are never filled in the same run.
        /// </summary>
        private bool _IsAsLeftData = false;
        public bool IsAsLeftData
        {
            get { return _IsAsLeftData; }
            set { SetPropertyValue(ref _IsAsLeftData, value, () => IsAsLeftData); }
        }
        #endregion
        #region IsCreatedData
        /// <summary>
        /// Set by ShowData from the data program dialog's result. OK passes it to
        /// RaiseCloseRequest, so it tells the caller whether the user accepted the generated data.
        /// </summary>
        private bool _IsCreatedData = false;
        public bool IsCreatedData
        {
            get { return _IsCreatedData; }
            set { SetPropertyValue(ref _IsCreatedData, value, () => IsCreatedData); }
        }
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// Base of the constructor chain; both other constructors reach it through this(...), so
        /// the global calibration mode is read once per instance at construction time.
        /// </summary>
        public TestToolViewModel()
        {
            IsAsFoundDataAndAsLeftData = !GlobalParam.Instance.IsCalibrationMode;
        }
        /// <summary>
        /// Sets only the as-left choice. Because it does not assign OKCommand, a view model built
        /// this way can still run OK directly, but it has no bound command.
        /// </summary>
        public TestToolViewModel(bool isAsLeftData)
            : this()
        {
            IsAsLeftData = isAsLeftData;
        }
        /// <summary>
        /// Full constructor used for the dialog. It runs the chain parameterless, then
        /// isAsLeftData, then this body, so IsAsFoundDataAndAsLeftData and IsAsLeftData are already
        /// set when the command and selections are assigned.
        /// </summary>
        public TestToolViewModel(UUTType uutType, UUTConfiguration configuration, bool isAsLeftData)
            : this(isAsLeftData)
        {
            OKCommand = new DelegateCommand(OK);
            SelectedUUTType = uutType;
            SelectedConfiguration = configuration;
        }

        #endregion

        #region 界面事件

        /// <summary>
        /// Filled by MEF composition through the Import attribute; nothing in this class assigns
        /// it. Both CreateTask and ShowData pass it to ModuleManager.ShowView, so the instance must
        /// be composed before OK runs.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Runs the whole generation in a fixed order: create and reload the task, build the data
        /// program view model, fill its readings, then show it. Each failed step closes the dialog
        /// with false before any later step runs, and the final close result is whatever the user
        /// chose in the data program view.
        /// </summary>
        public void OK()
        {
            TemperatureCalTask task = CreateTask();
            // A cancelled task dialog returns the unsaved task object as built in CreateTask. This
            // check closes with false whenever the returned task has no UUT list or an empty one,
            // so a task with no UUTs is never turned into records.
            if (task == null || task.UUTList == null || task.UUTList.Count == 0)
            {
                RaiseCloseRequest(false);
                return;
            }
            // Null here means either that the configuration names no data program or that the view
            // model locator could not find one under that name.
            TemperatureDataProgramViewModelBase viewModel = CreateCalRecord(task);
            if (viewModel == null)
            {
                RaiseCloseRequest(false);
                return;
            }
            // Filling must happen before ShowData, because ShowData disposes the view model once
            // its dialog closes.
            InitializeData(viewModel);
            ShowData(viewModel);
            RaiseCloseRequest(IsCreatedData);
        }
        /// <summary>
        /// Builds an in-memory task from the selected type and configuration and lets the user
        /// complete it in the new-task dialog. Only on an explicit true result is the task reloaded
        /// from storage by its TaskID. A null or false result returns the unsaved object instead,
        /// which OK then rejects if it has no UUTs.
        /// </summary>
        private TemperatureCalTask CreateTask()
        {
            TemperatureCalTask task = new TemperatureCalTask();
            task.UUTType = SelectedUUTType;
            task.CalConfiguration = SelectedConfiguration;

            // The second argument is passed as false; its meaning is defined by
            // NewTemperatureCalTaskViewModel.
            NewTemperatureCalTaskViewModel taskVm = new NewTemperatureCalTaskViewModel(task, false);
            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", taskVm, null);
            // A nullable result counts as confirmed only when it is non-null and true, so closing
            // the dialog without a choice is treated the same as cancelling.
            if (dialogResult != null && dialogResult.Value)
            {
                // Replaces the local object with the stored task, so later steps see the TaskID
                // and UUT list as the data layer returns them, not the dialog's working copy.
                task = CalibrationTaskDataDAO.GetTaskByID(taskVm.Task.TaskID, true, true);
                InitializeUUTInfo(task);
            }
            // The dialog view model is disposed on every path, confirmed or not, once the task has
            // been read from it.
            taskVm.Dispose();
            taskVm = null;
            return task;
        }

        /// <summary>
        /// Fills each UUT with placeholder descriptive text so the generated records have non-empty
        /// fields. It returns early when IsAutoInitializeUUTInfo is false or when the task or its
        /// UUT list is null. The customer list is read once, before the loop, and shared by all
        /// UUTs.
        /// </summary>
        private void InitializeUUTInfo(TemperatureCalTask task)
        {
            if (!IsAutoInitializeUUTInfo) return;
            if (task == null || task.UUTList == null) return;
            var customers = CustomerDAO.GetData();
            // The loop index becomes the suffix on every placeholder. The third UUT (index 2), for
            // example, gets "UUTName2", "Model2", "FactoryNo2" and so on, so each record can be
            // told apart in the data view.
            for (int i = 0; i < task.UUTList.Count; i++)
            {
                TemperatureUUTInfo uutInfo = task.UUTList[i];
                uutInfo.UUTName = "UUTName" + i;
                uutInfo.Model = "Model" + i;
                uutInfo.FactoryNo = "FactoryNo" + i;
                uutInfo.SampleNo = "SampleNo" + i;
                uutInfo.ReserveNoOne = "ReserveNoOne" + i;
                uutInfo.ReserveNoTwo = "ReserveNoTwo" + i;
                uutInfo.Manufacturer = "Manufacturer" + i;
                uutInfo.ConsignationNo = "ConsignationNo" + i;
                uutInfo.Uncertainty = "Uncertainty" + i;
                uutInfo.EUncertainty = "EUncertainty" + i;
                uutInfo.InstallLocation = "InstallLocation" + i;
                uutInfo.InstallMode = "InstallMode" + i;
                uutInfo.Remark = "Remark" + i;
                uutInfo.CalFee = "CalFee" + i;
                // An existing customer is kept. A missing one is set to the first customer
                // returned by CustomerDAO.GetData, and it stays null when that call returns null
                // or an empty list.
                if (uutInfo.CustomerObject == null) uutInfo.CustomerObject = customers?.FirstOrDefault();
            }
        }
        /// <summary>
        /// Resolves the data program view model by the name stored in the configuration's data
        /// processor definition. It then seeds the view model with a fresh CalibrationRecord that
        /// carries the configuration and the chosen JJG mode. Null is returned when the name is
        /// empty or the locator cannot find a match.
        /// </summary>
        public TemperatureDataProgramViewModelBase CreateCalRecord(TemperatureCalTask task)
        {
            TemperatureDataProgramViewModelBase viewModel = null;

            // Only JJG-standard configurations follow the global calibration mode; every other
            // standard type forces true. A JJG configuration while the global mode is false
            // therefore gives false, and any non-JJG configuration gives true.
            Boolean isJJGCalibrationMode = task.CalConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;

            string vmName = task.CalConfiguration.DataProcessorDefinition.DataProgram;
            if (!string.IsNullOrEmpty(vmName))
            {
                object vm;
                // The view model locator is fetched from the service locator on each call, and
                // TryLocate reports through its return value whether the name matched.
                if (ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IViewModelLocator>().TryLocate(vmName, out vm))
                {
                    viewModel = vm as TemperatureDataProgramViewModelBase;
                    CalibrationRecord calRecord = new CalibrationRecord { UUTConfiguration = task.CalConfiguration, JJGCalibrationMode = isJJGCalibrationMode };
                    // InitializeCalibrationRecordByCalTask receives the template record and the
                    // task and populates the view model's CalibrationRecords. InitializeData later
                    // iterates that collection.
                    viewModel.InitializeCalibrationRecordByCalTask(calRecord, task);
                }
            }
            return viewModel;
        }

        /// <summary>
        /// Public entry for filling an existing data program view model with the current options,
        /// outside the OK flow. Any exception thrown during filling is caught and reported as
        /// false, and readings written before the exception remain in place.
        /// </summary>
        public bool SetDefaultValue(TemperatureDataProgramViewModelBase dppVM)
        {
            try
            {
                InitializeData(dppVM);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Treats the position of each record in CalibrationRecords as the UUT index. That index
        /// feeds GreateTestValue, so the first record's manual test values start with 0 and the
        /// second record's with 1. Null records are skipped, and a null collection or view model
        /// makes the call a no-op.
        /// </summary>
        private void InitializeData(TemperatureDataProgramViewModelBase dppVM)
        {
            if (dppVM == null || dppVM.CalibrationRecords == null) return;
            for (int i = 0; i < dppVM.CalibrationRecords.Count; i++)
            {
                CalibrationRecord record = dppVM.CalibrationRecords[i];
                if (record == null) continue;
                // Exactly one of the two halves is filled per record, chosen by IsAsLeftData. The
                // `as` cast yields null for test data that is not TemperatureTestData, and
                // InitializeTestData then returns immediately.
                if (record.AsFoundData != null && !IsAsLeftData) InitializeTestData(record.AsFoundData as TemperatureTestData, i);
                if (record.AsLeftData != null && IsAsLeftData) InitializeTestData(record.AsLeftData as TemperatureTestData, i);
            }
        }

        /// <summary>
        /// Offers each checked test item to every specialised initializer in turn. Each one
        /// receives the item through an `as` cast and returns at once on null, so only the
        /// initializers whose type matches do any work. An item whose type matches more than one
        /// cast is processed by each matching initializer, in the order listed.
        /// </summary>
        private void InitializeTestData(TemperatureTestData testData, int uutIndex)
        {
            if (testData == null) return;
            foreach (TestItemBase item in testData.TestItems)
            {
                // Unchecked items are left as they are, and pass/fail result items of type
                // TestResultItemWithBool hold no numeric readings to generate.
                if (!item.IsCheck || item is TestResultItemWithBool) continue;
                InitializeIndicatorTestDataItem(item as TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>, uutIndex);
                InitializeSwitchTestDataItem(item as TemperatureSwitchTestDataItemBase, uutIndex);
                InitializeThermalSimulationTestDataItem(item as TemperatureThermalSimulationTestDataItemBase, uutIndex);
                InitializeJJF1030_2010_ThermostaticBathTestDataItem(item as JJF1030_2010_ThermostaticBathTestDataItem, uutIndex);
                InitializeJJF1030_2023_ThermostaticBathTestDataItem(item as JJF1030_2023_ThermostaticBathTestDataItem, uutIndex);
                InitializeJJF1184_2007_CalibrationFurnaceTestDataItem(item as JJF1184_2007_CalibrationFurnaceTestDataItem, uutIndex);
                InitializeJJF1184_2024_CalibrationFurnaceTestDataItem(item as JJF1184_2024_CalibrationFurnaceTestDataItem, uutIndex);
                InitializeJJG351_1996_CalibrationFurnaceTestDataItem(item as JJG351_1996_CalibrationFurnaceTestDataItem, uutIndex);
                InitializeJJG1089_2003_ParasiticPotentialTestDataItem(item as JJG1089_2003_ParasiticPotentialTestDataItem, uutIndex);
                InitializeJJG1089_2003_ChannelCollectDifferenceTestDataItem(item as JJG1089_2003_ChannelCollectDifferenceTestDataItem, uutIndex);
                //JJF1632-2017
                InitializeJJF1632_2007_SwitchTestDataItem(item as JJF1632_2017_TemperatureSwitchTestDataItem, uutIndex);
            }
        }
        #region 测试项数据
        /// <summary>
        /// Handles indicator-style test items. For each set point (index i) and each round trip
        /// within it (index j), both the ascending and descending set point data are filled with
        /// the same point and group indices. Entries that are null are skipped.
        /// </summary>
        private void InitializeIndicatorTestDataItem(TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase> testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                TemperatureDUTSetPointDataFinalResultBase setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null || setPointData.RoundTripSetPointData == null) continue;
                for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    TemperatureDUTRoundTripSetPointDataBase rtSetPointData = setPointData.RoundTripSetPointData[j];
                    if (rtSetPointData == null) continue;
                    // Ascending and descending halves receive identical indices, so in manual mode
                    // their GreateTestValue codes are identical too; only the data object being
                    // written differs.
                    InitializeIndicatorSetPointData(rtSetPointData.AscSetPointData, uutIndex, i, j);
                    InitializeIndicatorSetPointData(rtSetPointData.DescSetPointData, uutIndex, i, j);
                }
            }
        }
        /// <summary>
        /// Fills the high and low switching values of each switch set point. With auto-correction
        /// every value equals the set point. Otherwise each gets GreateTestValue(uutIndex, i, j);
        /// for UUT 1, set point 2, reading 0 that gives 1 + 0.2 + 0.00 = 1.2.
        /// </summary>
        private void InitializeSwitchTestDataItem(TemperatureSwitchTestDataItemBase testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                TemperatureSwitchSetPointDataBase setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;
                if (setPointData.HighSwitchingValue != null)
                {
                    for (int j = 0; j < setPointData.HighSwitchingValue.Count; j++)
                    {
                        // Both lists are indexed by their own j, so the high and low switching
                        // readings at the same position receive the same manual code.
                        setPointData.HighSwitchingValue[j].Value = IsAutoCorrectionData ? setPointData.SetPoint : GreateTestValue(uutIndex, i, j);
                    }
                }
                if (setPointData.LowSwitchingValue != null)
                {
                    for (int j = 0; j < setPointData.LowSwitchingValue.Count; j++)
                    {
                        setPointData.LowSwitchingValue[j].Value = IsAutoCorrectionData ? setPointData.SetPoint : GreateTestValue(uutIndex, i, j);
                    }
                }
            }
        }
        /// <summary>
        /// Same switching-value fill as InitializeSwitchTestDataItem, applied to the
        /// action-and-recovery set point type used by this switch item. The item is passed in from
        /// the JJF1632_2017 cast in InitializeTestData.
        /// </summary>
        private void InitializeJJF1632_2007_SwitchTestDataItem(JJF1632_2017_TemperatureSwitchTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                TemperatureSwitchActionRecoverySetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;
                if (setPointData.HighSwitchingValue != null)
                {
                    for (int j = 0; j < setPointData.HighSwitchingValue.Count; j++)
                    {
                        setPointData.HighSwitchingValue[j].Value = IsAutoCorrectionData ? setPointData.SetPoint : GreateTestValue(uutIndex, i, j);
                    }
                }
                if (setPointData.LowSwitchingValue != null)
                {
                    for (int j = 0; j < setPointData.LowSwitchingValue.Count; j++)
                    {
                        setPointData.LowSwitchingValue[j].Value = IsAutoCorrectionData ? setPointData.SetPoint : GreateTestValue(uutIndex, i, j);
                    }
                }
            }
        }
        /// <summary>
        /// Only set points that are TransformerWindingThermometerThermalSimulationSetPointData are
        /// filled; the cast skips any other kind. For each current sub-point, the 9-minute and
        /// 45-minute readings are set: the UUT reads set point plus the sub-point's
        /// AdditionTemperature, and the reference reads the bare set point. The uutIndex argument
        /// is not used.
        /// </summary>
        private void InitializeThermalSimulationTestDataItem(TemperatureThermalSimulationTestDataItemBase testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometerThermalSimulationSetPointData setPointData = testDataItem.SetPointDatas[i] as TransformerWindingThermometerThermalSimulationSetPointData;
                if (setPointData == null) continue;
                // CurrentSetPointData is enumerated without a null check, so every matching set
                // point is expected to carry this collection.
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase setPointDataSub in setPointData.CurrentSetPointData)
                {
                    //9分钟数据
                    if (setPointDataSub.SubSetPointData9Mins != null)
                    {
                        var uutData9Minutes = setPointDataSub.SubSetPointData9Mins.UUTData;
                        // With SetPoint 80 and AdditionTemperature 25, every 9-minute UUT reading
                        // becomes 105 while the reference readings below become 80. The offset
                        // therefore represents the added winding temperature.
                        if (uutData9Minutes != null) uutData9Minutes.ToList().ForEach(t => t.Value = setPointDataSub.SetPoint + setPointDataSub.CurrentPointInfo.AdditionTemperature);

                        var refData9Minutes = setPointDataSub.SubSetPointData9Mins.RefTemperatureData;
                        if (refData9Minutes != null) refData9Minutes.ToList().ForEach(t => t.Value = setPointDataSub.SetPoint);
                    }
                    //45分钟数据
                    if (setPointDataSub.SubSetPointData45Mins != null)
                    {
                        var uutData45Minutes = setPointDataSub.SubSetPointData45Mins.UUTData;
                        if (uutData45Minutes != null) uutData45Minutes.ToList().ForEach(t => t.Value = setPointDataSub.SetPoint + setPointDataSub.CurrentPointInfo.AdditionTemperature);

                        var refData45Minutes = setPointDataSub.SubSetPointData45Mins.RefTemperatureData;
                        if (refData45Minutes != null) refData45Minutes.ToList().ForEach(t => t.Value = setPointDataSub.SetPoint);
                    }

                }
            }
        }
        /// <summary>
        /// Fills thermostatic bath reference readings. Each set point first gets its field maximum
        /// and minimum set to the set point. Then both reference sensors' converters turn the set
        /// point temperature into electrical values, which are written to every position's Ref1 and
        /// Ref2 electrical lists, while the temperature lists get the set point temperature value.
        /// </summary>
        private void InitializeJJF1030_2010_ThermostaticBathTestDataItem(JJF1030_2010_ThermostaticBathTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                ThermostaicBathSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                //场温度极值信息
                setPointData.MaxRefData = setPointData.SetPoint;
                // Equal maximum and minimum make the generated field appear perfectly uniform at
                // this set point.
                setPointData.MinRefData = setPointData.SetPoint;

                // Reference and Reference2 are dereferenced directly, so both must be present on
                // every bath set point that reaches this line.
                TSensorTechnicalIndicator refIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator);

                TSensorTechnicalIndicator refIndicator2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter2 = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator2);

                // If either reference converter is missing, the whole set point is skipped,
                // including all its positions. The Max/Min assignments above have already happened
                // by then.
                if (refConverter == null || refConverter2 == null) continue;

                // The electrical values are computed once per set point and reused for every
                // position and reading below.
                Double refElec = refConverter.TtoE(setPointData.TemperatureSetPoint);
                Double refElec2 = refConverter2.TtoE(setPointData.TemperatureSetPoint);
                for (int j = 0; j < setPointData.PositionSetPointDatas.Count; j++)
                {
                    ThermostaicBathPositionSetPointData positionSetPointData = setPointData.PositionSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.Ref1 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        // RefData_T receives the temperature value of TemperatureSetPoint, not the
                        // SetPoint number, so it carries whatever unit that temperature holds.
                        foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData_T)
                        {
                            t.Value = setPointData.TemperatureSetPoint.Value;
                        }
                    }
                    if (positionSetPointData.Ref2 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData_T)
                        {
                            t.Value = setPointData.TemperatureSetPoint.Value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same bath fill as the 2010 version, then three extra groups for the 2023 item:
        /// fluctuation readings set to the set point temperature, heating-rate readings, and
        /// cooling-rate readings. The rate readings are each enabled by their own check flag on the
        /// set point.
        /// </summary>
        private void InitializeJJF1030_2023_ThermostaticBathTestDataItem(JJF1030_2023_ThermostaticBathTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                ThermostaicBathSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                //场温度极值信息
                setPointData.MaxRefData = setPointData.SetPoint;
                setPointData.MinRefData = setPointData.SetPoint;

                TSensorTechnicalIndicator refIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator);

                TSensorTechnicalIndicator refIndicator2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter2 = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator2);

                // A missing converter skips the whole set point, including the fluctuation and
                // rate readings further down, not just the position readings.
                if (refConverter == null || refConverter2 == null) continue;

                Double refElec = refConverter.TtoE(setPointData.TemperatureSetPoint);
                Double refElec2 = refConverter2.TtoE(setPointData.TemperatureSetPoint);

                for (int j = 0; j < setPointData.PositionSetPointDatas.Count; j++)
                {
                    ThermostaicBathPositionSetPointData positionSetPointData = setPointData.PositionSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.Ref1 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData_T)
                        {
                            t.Value = setPointData.TemperatureSetPoint.Value;
                        }
                    }
                    if (positionSetPointData.Ref2 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData_T)
                        {
                            t.Value = setPointData.TemperatureSetPoint.Value;
                        }
                    }
                }

                // Each non-null fluctuation reading equals the set point temperature, which gives
                // zero fluctuation at every set point.
                foreach (SetPointDataValue t in setPointData.FluctuationDatas)
                {
                    if (t == null) continue;
                    t.Value = setPointData.TemperatureSetPoint.Value;
                }
                // The heating readings form an evenly stepped ramp spaced by HeatingRateSetValue.
                // Its direction depends on where the set point sits in the list.
                if (setPointData.IsCheckedHeatingRateTest)
                {
                    Int32 heatIndicatorCount = setPointData.HeatingRateTestDatas.Count;
                    // For the last set point of a list with more than one, the ramp ends at the
                    // set point: SetPoint 100, rate 2, three readings give 96, 98, 100. A single
                    // set point has i equal to both 0 and the last index, so the second condition
                    // sends it to the rising branch instead.
                    if (i == testDataItem.SetPointDatas.Count - 1 && i != 0)
                    {
                        for (int t = 0; t < heatIndicatorCount; t++)
                        {
                            SetPointDataValue temp = setPointData.HeatingRateTestDatas[t];
                            if (temp == null) continue;
                            temp.Value = setPointData.SetPoint - ((heatIndicatorCount - 1 - t) * setPointData.HeatingRateSetValue);
                        }
                    }
                    else
                    {
                        // Any other set point starts the ramp at the set point and rises: SetPoint
                        // 100, rate 2, three readings give 100, 102, 104.
                        for (int t = 0; t < heatIndicatorCount; t++)
                        {
                            SetPointDataValue temp = setPointData.HeatingRateTestDatas[t];
                            if (temp == null) continue;
                            temp.Value = setPointData.SetPoint + (t * setPointData.HeatingRateSetValue);
                        }
                    }
                }
                // The cooling ramp is also stepped by HeatingRateSetValue, and its direction is
                // chosen by whether this is the first set point.
                if (setPointData.IsCheckedCollingRateTest)
                {
                    Int32 coolIndicatorCount = setPointData.CollingRateTestDatas.Count;
                    // For the first set point the readings fall toward the set point: SetPoint
                    // 100, step 2, three readings give 104, 102, 100.
                    if (i == 0)
                    {
                        for (int t = 0; t < coolIndicatorCount; t++)
                        {
                            SetPointDataValue temp = setPointData.CollingRateTestDatas[t];
                            if (temp == null) continue;
                            temp.Value = setPointData.SetPoint + ((coolIndicatorCount - 1 - t) * setPointData.HeatingRateSetValue);
                        }
                    }
                    else
                    {
                        for (int t = 0; t < coolIndicatorCount; t++)
                        {
                            SetPointDataValue temp = setPointData.CollingRateTestDatas[t];
                            if (temp == null) continue;
                            // Every later set point gets a rising sequence starting at the set
                            // point, the same shape as the heating ramp's default branch.
                            temp.Value = setPointData.SetPoint + (t * setPointData.HeatingRateSetValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills calibration furnace reference readings for this standard. Both reference
        /// converters turn the set point temperature into electrical values. These are written to
        /// the Ref1 and Ref2 electrical lists of every axial position and of every position inside
        /// each radial group. Only electrical lists are filled here, with no temperature lists.
        /// </summary>
        private void InitializeJJG351_1996_CalibrationFurnaceTestDataItem(JJG351_1996_CalibrationFurnaceTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                CalibrationFurnaceSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                TSensorTechnicalIndicator refIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator);

                TSensorTechnicalIndicator refIndicator2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter2 = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator2);

                // A missing converter for either reference skips the set point entirely, leaving
                // both its axial and radial readings untouched.
                if (refConverter == null || refConverter2 == null) continue;

                Double refElec = refConverter.TtoE(setPointData.TemperatureSetPoint);
                Double refElec2 = refConverter2.TtoE(setPointData.TemperatureSetPoint);
                for (int j = 0; j < setPointData.AxialSetPointDatas.Count; j++)
                {
                    CalibrationFurnacePositionSetPointData positionSetPointData = setPointData.AxialSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.Ref1 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                    }
                    if (positionSetPointData.Ref2 != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                }
                // Radial data is nested one level deeper than axial: each radial entry holds its
                // own list of positions, and all of them receive the same two electrical values.
                for (int j = 0; j < setPointData.RadialSetPointDatas.Count; j++)
                {
                    CalibrationFurnaceRadialSetPointData radialSetPointData = setPointData.RadialSetPointDatas[j];
                    if (radialSetPointData == null) continue;
                    for (int k = 0; k < radialSetPointData.RadialSetPointDatas.Count; k++)
                    {
                        CalibrationFurnacePositionSetPointData positionSetPointData = radialSetPointData.RadialSetPointDatas[k];
                        if(positionSetPointData==null)return;
                        if (positionSetPointData.Ref1 != null)
                        {
                            foreach (SetPointDataValue t in positionSetPointData.Ref1.RefData)
                            {
                                t.Value = refElec;
                            }
                        }
                        if (positionSetPointData.Ref2 != null)
                        {
                            foreach (SetPointDataValue t in positionSetPointData.Ref2.RefData)
                            {
                                t.Value = refElec2;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Furnace fill for the JJF1184-2007 item. Both axial and radial positions carry ascending
        /// and descending round data, and each half's Ref1 and Ref2 electrical lists get the two
        /// converted set point values. Ref1 and Ref2 inside each half are enumerated without null
        /// checks, so both must exist whenever that half exists.
        /// </summary>
        private void InitializeJJF1184_2007_CalibrationFurnaceTestDataItem(JJF1184_2007_CalibrationFurnaceTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                JJF1184_CalibrationFurnaceSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                TSensorTechnicalIndicator refIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator);

                TSensorTechnicalIndicator refIndicator2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter2 = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator2);

                if (refConverter == null || refConverter2 == null) continue;

                Double refElec = refConverter.TtoE(setPointData.TemperatureSetPoint);
                Double refElec2 = refConverter2.TtoE(setPointData.TemperatureSetPoint);
                // Axial and radial lists here share the same position type, so the two loops below
                // are identical apart from the list they read.
                for (int j = 0; j < setPointData.AxialSetPointDatas.Count; j++)
                {
                    JJF1184_CalibrationFurnacePositionRoundSetPointData positionSetPointData = setPointData.AxialSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.AscSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                    if (positionSetPointData.DescSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                }
                for (int j = 0; j < setPointData.RadialSetPointDatas.Count; j++)
                {
                    JJF1184_CalibrationFurnacePositionRoundSetPointData positionSetPointData = setPointData.RadialSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.AscSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                    if (positionSetPointData.DescSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same ascending and descending furnace fill as the 2007 version, using the 2024 set point
        /// and position types. It has the same requirement that Ref1 and Ref2 exist inside every
        /// non-null half.
        /// </summary>
        private void InitializeJJF1184_2024_CalibrationFurnaceTestDataItem(JJF1184_2024_CalibrationFurnaceTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                JJF1184_2024_CalibrationFurnaceSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                TSensorTechnicalIndicator refIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator);

                TSensorTechnicalIndicator refIndicator2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                TSensorConverterBase refConverter2 = TSensorConverterHelper.GetReferenceSensorConversion(refIndicator2);

                if (refConverter == null || refConverter2 == null) continue;

                Double refElec = refConverter.TtoE(setPointData.TemperatureSetPoint);
                Double refElec2 = refConverter2.TtoE(setPointData.TemperatureSetPoint);
                for (int j = 0; j < setPointData.AxialSetPointDatas.Count; j++)
                {
                    JJF1184_2024_CalibrationFurnacePositionRoundSetPointData positionSetPointData = setPointData.AxialSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.AscSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                    if (positionSetPointData.DescSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                }
                for (int j = 0; j < setPointData.RadialSetPointDatas.Count; j++)
                {
                    JJF1184_2024_CalibrationFurnacePositionRoundSetPointData positionSetPointData = setPointData.RadialSetPointDatas[j];
                    if (positionSetPointData == null) continue;
                    if (positionSetPointData.AscSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.AscSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                    if (positionSetPointData.DescSetPointData != null)
                    {
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref1.RefData)
                        {
                            t.Value = refElec;
                        }
                        foreach (SetPointDataValue t in positionSetPointData.DescSetPointData.Ref2.RefData)
                        {
                            t.Value = refElec2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills parasitic potential readings for every channel of every box with random values in
        /// the range [0, 0.4). The values ignore the set point and the indices, so each run
        /// produces different numbers.
        /// </summary>
        private void InitializeJJG1089_2003_ParasiticPotentialTestDataItem(JJG1089_2003_ParasiticPotentialTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                ParasiticPotentialSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;
                for (int j = 0; j < setPointData.BoxSetPointDatas.Count; j++)
                {
                    ParasiticPotentialBoxSetPointData boxSetPointData = setPointData.BoxSetPointDatas[j];
                    if(boxSetPointData==null) continue;
                    if (boxSetPointData.ChannelSetPointDatas != null)
                    {
                        foreach (ParasiticPotentialChannelSetPointData channelSetPointData in boxSetPointData.ChannelSetPointDatas)
                        {
                            if (channelSetPointData.ParasiticPotentialDatas != null)
                            {
                                foreach (SetPointDataValue t in channelSetPointData.ParasiticPotentialDatas)
                                {
                                    // NextDouble returns a value in [0, 1), so scaling by 0.4
                                    // keeps every generated potential below 0.4.
                                    t.Value = new Random().NextDouble() * 0.4;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills channel collect difference readings. The analog temperature in the item's profile
        /// is converted to the analog sensor's electrical value, and every channel reading is set
        /// to that value plus a small random offset, so channels differ only slightly.
        /// </summary>
        private void InitializeJJG1089_2003_ChannelCollectDifferenceTestDataItem(JJG1089_2003_ChannelCollectDifferenceTestDataItem testDataItem, int uutIndex)
        {
            if (testDataItem == null || testDataItem.SetPointDatas == null) return;
            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                ChannelCollectDifferenceSetPointData setPointData = testDataItem.SetPointDatas[i];
                if (setPointData == null) continue;

                // The profile cast is used without a null check, so each set point's
                // CalibrationItemProfile is expected to be a
                // ChannelCollectDifferenceCalibrationItem.
                ChannelCollectDifferenceCalibrationItem profile = setPointData.CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem;
                // The sensor type ID is tried first as a thermocouple and then as an RTD. A set
                // point whose ID matches neither is skipped without writing any readings.
                TSensorConverterBase conversion = TSensorConverterHelper.GetTCConversion(profile.AnalogTemperatureSensorType.UUTTypeID);
                if (conversion == null) conversion = TSensorConverterHelper.GetRTDConversion(profile.AnalogTemperatureSensorType.UUTTypeID);
                if (conversion == null) continue;

                Double analogUutValue = conversion.TtoE(profile.AnalogTemperature);
                for (int j = 0; j < setPointData.BoxSetPointDatas.Count; j++)
                {
                    ChannelCollectDifferenceBoxSetPointData boxSetPointData = setPointData.BoxSetPointDatas[j];
                    if (boxSetPointData == null) continue;
                    if (boxSetPointData.ChannelSetPointDatas != null)
                    {
                        foreach (ChannelCollectDifferenceChannelSetPointData group in boxSetPointData.ChannelSetPointDatas)
                        {
                            if (group.ChannelCollectDatas != null)
                            {
                                foreach (SetPointDataValue t in group.ChannelCollectDatas)
                                {
                                    // The random part lies in [0, 0.01), so an analog value of 4.0
                                    // yields channel readings between 4.0 and just under 4.01.
                                    t.Value = analogUutValue + new Random().NextDouble() * 0.01;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 设定点数据
        #region 智能仪表
        /// <summary>
        /// Reference readings are filled before the UUT readings. InitializeRefValue may also
        /// back-fill reference electrical data from reference temperatures, and that does not
        /// depend on anything the UUT step writes.
        /// </summary>
        private void InitializeIndicatorSetPointData(TemperatureIndicatorSetPointDataBase setPointData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (setPointData == null) return;
            
            InitializeRefValue(setPointData, uutIndex, pointIndex, groupIndex);
            InitializeUUTValue(setPointData, uutIndex, pointIndex, groupIndex);
        }
        /// <summary>
        /// Chooses among three ways to fill reference data. When the set point shows reference
        /// values as temperature, the temperatures are set to the set point and electrical values
        /// are back-filled. Otherwise, with auto-correction and at least one reference sensor,
        /// electrical values come from converters. Otherwise manual index codes are written.
        /// </summary>
        private void InitializeRefValue(TemperatureIndicatorSetPointDataBase setPointData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (setPointData == null) return;
            // IsUseTemperatureShowRefValue selects the temperature-display path in the outer else
            // branch. The two branches below apply only when references are recorded as electrical
            // values.
            if (!setPointData.IsUseTemperatureShowRefValue)
            {
                bool hasRefIndicator = setPointData.Reference != null;
                bool hasRef1Indicator = setPointData.RefData1?.Reference != null;
                bool hasRef2Indicator = setPointData.RefData2?.Reference != null;

                // Auto-correction alone is not enough: with no reference sensor on the set point
                // or on either extra reference group, the code falls through to the manual index
                // fill.
                if (IsAutoCorrectionData && (hasRefIndicator || hasRef1Indicator || hasRef2Indicator))
                {
                    // These stay 0 when a sensor has no technical indicator or no converter, so
                    // such references receive 0 rather than being skipped.
                    double refValue = 0, refValue1 = 0, refValue2 = 0;
                    if (hasRefIndicator)
                    {
                        TSensorTechnicalIndicator refTechnicalIndicator = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        if (refTechnicalIndicator != null)
                        {
                            TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refTechnicalIndicator);
                            // GetReferenceSensorConversion is checked for null here, as in the
                            // thermostatic bath and furnace initializers.
                            if (refConverter != null) refValue = refConverter.TtoE(setPointData.TemperatureSetPoint);
                        }
                    }
                    if (hasRef1Indicator)
                    {
                        TSensorTechnicalIndicator refTechnicalIndicator = setPointData.RefData1.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        if (refTechnicalIndicator != null)
                        {
                            TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refTechnicalIndicator);
                            if (refConverter != null) refValue1 = refConverter.TtoE(setPointData.TemperatureSetPoint);
                        }
                    }
                    if (hasRef2Indicator)
                    {
                        TSensorTechnicalIndicator refTechnicalIndicator = setPointData.RefData2.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        if (refTechnicalIndicator != null)
                        {
                            TSensorConverterBase refConverter = TSensorConverterHelper.GetReferenceSensorConversion(refTechnicalIndicator);
                            if (refConverter != null) refValue2 = refConverter.TtoE(setPointData.TemperatureSetPoint);
                        }
                    }
                    // This is the cold-end temperature: 0 °C expressed in the set point's unit. It
                    // gives 0 for Celsius, 32 for Fahrenheit and 273.15 for kelvin.
                    double s = new Temperature(0, TemperatureUnit.C).ToOtherUnit(setPointData.TemperatureSetPoint.Unit).Value;
                    // RefTemperatureData only sets the count in this branch and is not written.
                    // Every other list indexed with i must hold at least as many entries.
                    for (int i = 0; i < setPointData.RefTemperatureData.Count; i++)
                    {
                        // Cold-end readings apply only to thermocouple references. They are
                        // written to the main data whenever the type is TC, even if that main
                        // reference sensor is absent.
                        if (setPointData.ReferenceType == TSetPointReferenceType.TC)
                        {
                            SetPointDataValue t37 = setPointData.CoolEndRefTemperatureData[i];
                            if (t37 != null) t37.Value = s;
                        }
                        if (hasRefIndicator)
                        {
                            SetPointDataValue t = setPointData.RefElectricityData[i];
                            if (t != null) t.Value = refValue;
                        }
                        if (hasRef1Indicator)
                        {
                            SetPointDataValue t1 = setPointData.RefData1.RefElectricityData[i];
                            if (t1 != null) t1.Value = refValue1;
                            if (setPointData.ReferenceType == TSetPointReferenceType.TC)
                            {
                                SetPointDataValue t37 = setPointData.RefData1.CoolEndRefTemperatureData[i];
                                if (t37 != null) t37.Value = s;
                            }
                        }
                        if (hasRef2Indicator)
                        {
                            SetPointDataValue t2 = setPointData.RefData2.RefElectricityData[i];
                            if (t2 != null) t2.Value = refValue2;
                            if (setPointData.ReferenceType == TSetPointReferenceType.TC)
                            {
                                SetPointDataValue t37 = setPointData.RefData2.CoolEndRefTemperatureData[i];
                                if (t37 != null) t37.Value = s;
                            }
                        }
                    }
                }
                else
                {
                    // The manual fill always passes 0 as the UUT index, so every record gets the
                    // same reference codes. Set point 3, group 1, reading 2 gives 0 + 0.3 + 0.01 +
                    // 0.002 = 0.312. Reference temperatures are still set to the plain set point.
                    for (int i = 0; i < setPointData.RefTemperatureData.Count; i++)
                    {
                        SetPointDataValue elec = setPointData.RefElectricityData[i];
                        // Electrical and cold-end readings share the same code here. Unlike the
                        // auto branch, cold-end is written regardless of reference type.
                        if (elec != null) elec.Value = GreateTestValue(0, pointIndex, groupIndex, i);
                        SetPointDataValue coldEnd = setPointData.CoolEndRefTemperatureData[i];
                        if (coldEnd != null) coldEnd.Value = GreateTestValue(0, pointIndex, groupIndex, i);
                        SetPointDataValue temp = setPointData.RefTemperatureData[i];
                        if (temp != null) temp.Value = setPointData.SetPoint;
                        // RefData1 and RefData2 are filled whenever they exist, without checking
                        // whether they have a reference sensor. They get only electrical and
                        // temperature readings, with no cold-end.
                        if (setPointData.RefData1 != null)
                        {
                            elec = setPointData.RefData1.RefElectricityData[i];
                            if (elec != null) elec.Value = GreateTestValue(0, pointIndex, groupIndex, i);
                            temp = setPointData.RefData1.RefTemperatureData[i];
                            if (temp != null) temp.Value = setPointData.SetPoint;
                        }
                        if (setPointData.RefData2 != null)
                        {
                            elec = setPointData.RefData2.RefElectricityData[i];
                            if (elec != null) elec.Value = GreateTestValue(0, pointIndex, groupIndex, i);
                            temp = setPointData.RefData2.RefTemperatureData[i];
                            if (temp != null) temp.Value = setPointData.SetPoint;
                        }
                    }
                }
            }
            else
            {
                // Every reference temperature becomes the set point. The call below then derives
                // electrical values from these temperatures when none exist yet.
                for (int i = 0; i < setPointData.RefTemperatureData.Count; i++)
                {
                    SetPointDataValue temp = setPointData.RefTemperatureData[i];
                    if (temp != null) temp.Value = setPointData.SetPoint;
                }
                RefElectricityDataCompatible(setPointData);
            }
        }

        /// <summary>
        /// Back-fills reference electrical readings from reference temperatures, but only when
        /// every electrical reading is NaN, so existing electrical data is never overwritten. It
        /// returns silently when there is no reference sensor or converter. Any exception is
        /// swallowed, leaving whatever was already written.
        /// </summary>
        protected void RefElectricityDataCompatible(TemperatureIndicatorSetPointDataBase setPointData)
        {
            try
            {
                // If even one electrical reading already has a number, the whole back-fill is
                // skipped. An empty electrical list passes this check.
                if (setPointData.RefElectricityData.Any(t => !double.IsNaN(t.Value))) return;
                TSensorTechnicalIndicator indicator = setPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                if (indicator == null) return;
                TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(indicator);
                if (converter == null) return;

                // Starts at -1 and is incremented before use, so it matches each temperature's
                // position. NaN temperatures advance the index but leave their electrical slot
                // unchanged.
                int index = -1;
                foreach (SetPointDataValue temp in setPointData.RefTemperatureData)
                {
                    index++;
                    if (double.IsNaN(temp.Value)) continue;
                    // The temperature value is converted position by position. RefElectricityData
                    // must therefore be at least as long as RefTemperatureData.
                    setPointData.RefElectricityData[index].Value = converter.TtoE(temp.Value);
                }
            }
            catch { }
        }
        #endregion

        #region UUT

        /// <summary>
        /// Dispatches on the concrete set point type. Checks run top to bottom and the first match
        /// wins, so a type derived from two of these would take the earlier branch. Set point types
        /// not listed keep their UUT readings untouched.
        /// </summary>
        private void InitializeUUTValue(TemperatureIndicatorSetPointDataBase setPointData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (setPointData == null) return;
            if (setPointData is TCSetPointDataBase)
            {
                InitializeTCValue(setPointData as TCSetPointDataBase, uutIndex, pointIndex, groupIndex);
            }
            else if (setPointData is RTDSetPointData)
            {
                InitializeRTDValue(setPointData as RTDSetPointData, uutIndex, pointIndex, groupIndex);
            }
            else if (setPointData is ThermistorThermometerSetPointData)
            {
                InitializeTTValue(setPointData as ThermistorThermometerSetPointData, uutIndex, pointIndex, groupIndex);
            }
            else if (setPointData is TemperatureTransmitterSetPointData)
            {
                InitializeTranValue(setPointData as TemperatureTransmitterSetPointData, uutIndex, pointIndex, groupIndex);
            }
            else if (setPointData is ThermometerSetPointDataBase)
            {
                InitializeThermValue(setPointData as ThermometerSetPointDataBase, uutIndex, pointIndex, groupIndex);
            }
            // SPRT部分参照热电偶的配制。
            else if (setPointData is SPRTSetPointDataBase)
            {
                InitializeSPRTValue(setPointData as SPRTSetPointDataBase, uutIndex, pointIndex, groupIndex);
            }
        }

        /// <summary>
        /// Fills thermocouple UUT readings. With auto-correction, the set point temperature is
        /// converted to thermocouple voltage and every cold-end reading is set to 0 °C in the set
        /// point's unit. Without it, both lists receive the same GreateTestValue code per reading.
        /// </summary>
        private void InitializeTCValue(TCSetPointDataBase spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData == null) return;
            if (IsAutoCorrectionData)
            {
                TCConverterBase converter = null;
                // UUTs of this multi-function type ignore their own sub-type and always use the
                // fixed thermocouple conversion; every other UUT uses the converter for its
                // SubUUTType ID.
                if (spData.TestData.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS) // 多功能热电偶
                {
                    converter = TSensorConverterHelper.GetTCConversion(20000001); // 转换成S分度
                }
                else
                {
                    converter = TSensorConverterHelper.GetTCConversion(spData.TestData.UUTInfo.SubUUTType.UUTTypeID);
                }
                // Without a converter nothing is written, and the method returns without falling
                // back to manual codes.
                if (converter == null) return;
                double eValue = converter.TtoE(spData.TemperatureSetPoint);
                // For a set point in Fahrenheit this is 32, so the cold end is recorded as the ice
                // point in the same unit as the readings.
                var tmp = new Temperature(0, TemperatureUnit.C).ToOtherUnit(spData.TemperatureSetPoint.Unit).Value;
                for (int i = 0; i < spData.UUTElectricityData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTElectricityData[i];
                    if (data != null) data.Value = eValue;
                    //冷端温度
                    SetPointDataValue tempData = spData.CoolEndUUTTemperatureData[i];
                    if (tempData != null) tempData.Value = tmp;
                }
            }
            else
            {
                for (int i = 0; i < spData.UUTElectricityData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTElectricityData[i];
                    if (data != null) data.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                    //冷端温度
                    SetPointDataValue tempData = spData.CoolEndUUTTemperatureData[i];
                    if (tempData != null) tempData.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                }
            }
        }
        /// <summary>
        /// Fills RTD-style UUT readings. The converter comes from the UUT info, which may be an RTD
        /// or a digital thermometer. Auto-correction writes the converted set point and manual mode
        /// writes index codes. Afterwards, for three-wire RTDs, the lead readings Ra and Rb are
        /// copied from each UUT reading.
        /// </summary>
        private void InitializeRTDValue(RTDSetPointData spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData == null) return;

            TSensorConverterBase converter = null;

            RTDInfo info = spData.TestData.UUTInfo as RTDInfo;
            if (info != null) converter = info.GetConverter();

            // When the UUT info is a DigitalThermometerInfo, its converter is used. It replaces
            // any RTD converter only if the same object matches both casts.
            DigitalThermometerInfo info2 = spData.TestData.UUTInfo as DigitalThermometerInfo;
            if (info2 != null) converter = info2.GetConverter();

           

            if (IsAutoCorrectionData)
            {
                // Returning here also skips the three-wire copy below, so Ra and Rb stay unfilled
                // when auto-correction finds no converter.
                if (converter == null) return;
                double eValue = converter.TtoE(spData.TemperatureSetPoint);
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = eValue;
                    }
                }
            }
            else
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                    }
                }
            }
            // Only RTDInfo carries WireType. Digital thermometer UUTs never reach this copy, and
            // Ra, Rb and UUTData must have matching lengths.
            if (info != null && info.WireType == RTDWireType.Wire3)
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        SetPointDataValue rA = spData.Ra[i];
                        SetPointDataValue rB = spData.Rb[i];
                        if (rA != null && rB != null)
                        {
                            rA.Value = data.Value;
                            rB.Value = data.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills SPRT readings. It returns early when the UUT info is not SPRTInfo. With
        /// auto-correction, the set point is converted with the converter of a newly created
        /// SPRTTechnicalIndicator, the two self-heating values are set to that result, and the
        /// electrical readings are filled. Manual mode writes index codes into UUTData, a different
        /// list.
        /// </summary>
        private void InitializeSPRTValue(SPRTSetPointDataBase spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData == null) return;

            SPRTInfo info = spData.TestData.UUTInfo as SPRTInfo;
            if (info == null) return;

            if (IsAutoCorrectionData)
            {
                // A new indicator is created each time, so the conversion uses that indicator's
                // own settings rather than anything stored on the UUT info.
                SPRTTechnicalIndicator indicator = new SPRTTechnicalIndicator();
                TSensorConverterBase converter = indicator.GetConverter();
                Double eV = converter.TtoE(spData.TemperatureSetPoint);
                // The converted value is rounded to as many decimal places as the UUT's
                // ElectricalResolution, after casting that value to int. Both self-heating fields
                // receive the same rounded number.
                spData.SelfHeatingEffectUnder1mA = spData.SelfHeatingEffectUnder2mA = DecimalDigitsRound.RoundDouble(eV, (int)info.ElectricalResolution);

                // The electrical readings get the unrounded value, so they can carry more digits
                // than the self-heating fields.
                for (int i = 0; i < spData.UUTElectricityData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTElectricityData[i];
                    if (data != null)
                    {
                        data.Value = eV;
                    }
                }
            }
            else
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                    }
                }
            }
        }

        /// <summary>
        /// Fills thermistor thermometer readings from the UUT info's converter, or with index codes
        /// in manual mode. The info cast result is used directly in the auto branch.
        /// </summary>
        private void InitializeTTValue(ThermistorThermometerSetPointData spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData == null) return;
            ThermistorThermometerInfo info = spData.TestData.UUTInfo as ThermistorThermometerInfo;
            if (IsAutoCorrectionData)
            {
                // This changes the Bp value of the UUT's technical indicator in place, before the
                // converter is requested. The adjusted value therefore stays on the UUT info after
                // generation.
                if (info.SubUUTType.UUTTypeID == 20040010 && info.TechnicalIndicator.Bp > 0.3) info.TechnicalIndicator.Bp = 0.02;
                TSensorConverterBase converter = info.GetConverter();
                if (converter == null) return;
                double eV = converter.TtoE(spData.TemperatureSetPoint);
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = eV;
                    }
                }
            }
            else
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                    }
                }
            }
        }

        /// <summary>
        /// Fills temperature transmitter output readings. Auto-correction maps the numeric set
        /// point to an output signal through the UUT info; manual mode writes index codes.
        /// </summary>
        private void InitializeTranValue(TemperatureTransmitterSetPointData spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData == null) return;
            if (IsAutoCorrectionData)
            {
                TemperatureTransmitterInfo info = spData.TestData.UUTInfo as TemperatureTransmitterInfo;
                // The plain SetPoint number is passed rather than TemperatureSetPoint, so the
                // transmitter info is given no unit.
                double eValue = info.TemperatureToOutputSignal(spData.SetPoint);
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null) data.Value = eValue;
                }
            }
            else
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    if (data != null)
                    {
                        data.Value = GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                    }
                }
            }
        }
        /// <summary>
        /// Fills thermometer UUT readings with the set point or index codes. It then handles two
        /// derived kinds: digital thermometers also get their analog output readings, and 2016
        /// transformer winding thermometers also get teletransmission signals when enabled.
        /// </summary>
        private void InitializeThermValue(ThermometerSetPointDataBase spData, int uutIndex, int pointIndex, int groupIndex)
        {
            if (spData != null)
            {
                for (int i = 0; i < spData.UUTData.Count; i++)
                {
                    SetPointDataValue data = spData.UUTData[i];
                    // A thermometer reads temperature directly, so auto-correction needs no
                    // converter; the reading simply equals the set point.
                    if (data != null) data.Value = IsAutoCorrectionData ? spData.SetPoint : GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                }
            }

            DigitalThermometerSetPointData sp2 = spData as DigitalThermometerSetPointData;
            if (sp2 != null)
            {
                for (int i = 0; i < sp2.AnalogOutputData.Count; i++)
                {
                    SetPointDataValue data = sp2.AnalogOutputData[i];
                    // In auto mode each analog output reading comes from GetOutputRefValue on the
                    // set point, given the UUT info cast to DigitalThermometerInfo.
                    if (data != null) data.Value = IsAutoCorrectionData ? sp2.GetOutputRefValue(spData.TestData.UUTInfo as DigitalThermometerInfo) : GreateTestValue(uutIndex, pointIndex, groupIndex, i);
                }
            }
            
            // 遥传信号
            TransformerWindingThermometer2016SetPointData sp3 = spData as TransformerWindingThermometer2016SetPointData;
            // Teletransmission readings do not depend on IsAutoCorrectionData; they are always
            // derived from the set point. Show values equal the set point, and raw values depend
            // on the signal type.
            if (sp3 != null && sp3.IsTeletransmissionSignalEnable)
            {
                var info = spData.TestData.UUTInfo as TransformerWindingThermometerInfo;


                // Multi-channel signals each carry their own signal info, looked up by matching ID
                // in MultiplexedSignalInfoList. Single-channel signals use the UUT's one
                // SignalInfo.
                if(sp3.IsMultiChannelTeletransmissionSignal)
                {
                    for (Int32 i = 0; i < sp3.SignalSetPointDataList.Count; i++)
                    {
                        TeletransmissionSignalSetPointData signalSetPointData = sp3.SignalSetPointDataList[i];
                        if (signalSetPointData == null) continue;
                        // FirstOrDefault returns null when no entry has a matching ID, and the
                        // loop below uses the result directly, so every signal set point is
                        // expected to have matching info.
                        TeletransmissionSignalInfo teletransmissionSignalInfo = info.SignalInfo.MultiplexedSignalInfoList.Where(t=>t.ID == signalSetPointData.ID).FirstOrDefault();
                        for (int j = 0; j < signalSetPointData.TeletransmissionSignalRawData.Count; j++)
                        {
                            SetPointDataValue rawData = signalSetPointData.TeletransmissionSignalRawData[j];
                            SetPointDataValue showData = signalSetPointData.TeletransmissionSignalData[j];
                            if (rawData != null && showData != null)
                            {
                                // A raw reading is written only for the Thermometer, RTD and
                                // Transmitter signal types. For any other type only the show value
                                // is set.
                                showData.Value = spData.SetPoint;
                                if (teletransmissionSignalInfo.SignalType == TeletransmissionSignalType.Thermometer) rawData.Value = spData.SetPoint;
                                if (teletransmissionSignalInfo.SignalType == TeletransmissionSignalType.RTD)
                                {
                                    // RTD signals convert the set point temperature with the
                                    // converter for the signal's RTD sub-type, so the raw value is
                                    // in the RTD's electrical unit.
                                    RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(teletransmissionSignalInfo.RTDSubUUTTypeID);
                                    Double eValue = converter.TtoE(spData.TemperatureSetPoint);
                                    rawData.Value = eValue;
                                }
                                if (teletransmissionSignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                                {
                                    Double span = info.MeasureRange.GetSpan();
                                    Double outputSpan = System.Math.Abs(info.SignalInfo.OutputURV - info.SignalInfo.OutputLRV);
                                    // Linear scaling from the measuring range to the output range.
                                    // With GetSpan returning 150, a lower bound of 0, a 4–20
                                    // output and SetPoint 75: 75 / 150 × 16 + 4 = 12.
                                    rawData.Value = ((spData.SetPoint - info.MeasureRange.Lower.Value) / span) * outputSpan + info.SignalInfo.OutputLRV;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Single-channel path: the same three signal types are applied to the UUT's
                    // single SignalInfo for every reading position.
                    for (int i = 0; i < sp3.TeletransmissionSignalRawData.Count; i++)
                    {
                        SetPointDataValue rawData = sp3.TeletransmissionSignalRawData[i];
                        SetPointDataValue showData = sp3.TeletransmissionSignalData[i];
                        if (rawData != null && showData != null)
                        {
                            showData.Value = spData.SetPoint;
                            if(info.SignalInfo.SignalType == TeletransmissionSignalType.Thermometer) rawData.Value = spData.SetPoint;
                            if(info.SignalInfo.SignalType == TeletransmissionSignalType.RTD)
                            {
                                RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(info.SignalInfo.RTDSubUUTTypeID);
                                Double eValue = converter.TtoE(spData.TemperatureSetPoint);
                                rawData.Value = eValue;
                            }
                            if(info.SignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                            {
                                Double span = info.MeasureRange.GetSpan();
                                Double outputSpan = System.Math.Abs(info.SignalInfo.OutputURV - info.SignalInfo.OutputLRV);
                                rawData.Value = ((spData.SetPoint - info.MeasureRange.Lower.Value) / span) * outputSpan + info.SignalInfo.OutputLRV; 
                            }
                        }
                    }
                }
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Packs indices into a decimal code: the first argument is the integer part and each later
        /// argument adds one decimal place. (1, 2, 3, 4) gives 1 + 0.2 + 0.03 + 0.004 = 1.234. An
        /// index of 10 or more spills into the next place, so (0, 12) gives 1.2. With no arguments
        /// the result is NaN.
        /// </summary>
        private double GreateTestValue(params int[] args)
        {
            double value = double.NaN;
            if (args != null && args.Length > 0)
            {
                value = args[0];
                for (int i = 1; i < args.Length; i++)
                {
                    // Position i is scaled by 10^-i, so the second argument counts tenths, the
                    // third hundredths and the fourth thousandths.
                    value += args[i] * Math.Pow(10, -i);
                }
            }
            return value;
        }


        /// <summary>
        /// Returns a random offset in [0, tolerance) when IsSimulationData is set, and 0 otherwise.
        /// A tolerance of 0.5 gives values from 0 up to just under 0.5.
        /// </summary>
        private double GetSimulationDataOffset(double tolerance)
        {
            if (!IsSimulationData) return 0;
            return new Random().NextDouble() * tolerance;
        }

        /// <summary>
        /// Shows the filled data program in the view named by its View property and records the
        /// user's choice in IsCreatedData. The view model is always disposed afterwards, so callers
        /// must not use it after this returns.
        /// </summary>
        private void ShowData(DataProgramViewModelBase dppVM)
        {
            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, dppVM.View, dppVM, null);
            // As with the task dialog, only an explicit true counts as accepted; null or false
            // both leave IsCreatedData false.
            IsCreatedData = (dialogResult != null && dialogResult.Value);
            dppVM.Dispose();
            dppVM = null;
        }

        #endregion
    }
}
