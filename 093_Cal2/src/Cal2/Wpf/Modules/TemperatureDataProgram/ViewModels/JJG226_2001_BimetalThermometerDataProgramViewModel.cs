/*
 * Drives the data program page for bimetal thermometers whose test data is JJG226_2001_TestData.
 * InitializeSetPointDatas builds four TemperatureTestDataViewModel instances from
 * CalibrationRecords: indicator and switch, each for as-found and as-left data.
 * SynchronousTestData and InitializeTestDataByTestDataStatus read the set points of those view
 * models and push them into each record's AsFoundData and AsLeftData, so the view models must be
 * built first. SynchronousTestData also copies shared check items from each record's TestData into
 * both data sets. ValidBaseInfo requires a BimetalThermometerInfo UUT, and RefreshErrorLineData
 * sets up the error chart for the selected UUT.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

    /// <summary>
    /// 双金属温度计检定程序页ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG226_2001_BimetalThermometerDataProgramViewModel")]
    public class JJG226_2001_BimetalThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Name of the view bound to this view model; it is set once in the constructor and
        /// returned by View.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// 初始化 <see cref="JJG226_2001_BimetalThermometerDataProgramViewModel"/> 类的新实例。
        /// </summary>
        public JJG226_2001_BimetalThermometerDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJG226_2001_BimetalThermometerDataProgramView";
        }

        /// <summary>
        /// View名称
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// 检定数据的类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                // Every cast in this class on TestData, AsFoundData and AsLeftData targets this
                // same type, so records built with any other test data type are skipped or get
                // null test items.
                return typeof(JJG226_2001_TestData);
            }
        }

        #region AsFoundSwitch和AsLeftSwitch数据的TestDataViewModel
        /// <summary>
        /// As-found switch set points, built in InitializeSetPointDatas from TestItemOfSwitch of
        /// each record's as-found data.
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        /// <summary>
        /// 检定前温度开关
        /// </summary>
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get
            {
                return _AsFoundSwitchTestDataViewModel;
            }
            set
            {
                // The property name is passed as a literal, so renaming the property means
                // updating this string as well.
                SetPropertyValue(ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel");
            }
        }

        /// <summary>
        /// As-left counterpart of AsFoundSwitchTestDataViewModel, built from TestItemOfSwitch of
        /// the as-left data.
        /// </summary>
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        /// <summary>
        /// 检定后温度开关
        /// </summary>
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get
            {
                return _AsLeftSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue(ref _AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel");
            }
        }

        /// <summary>
        /// 返回所有的TestDataViewModel
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new list is built on each read in a fixed order: indicator as-found, indicator
                // as-left, switch as-found, switch as-left. Entries are null until
                // InitializeSetPointDatas has assigned them.
                return new List<TemperatureTestDataViewModel>()
                   {
                       AsFoundTestDataViewModel
                       ,AsLeftTestDataViewModel

                       ,AsFoundSwitchTestDataViewModel
                       ,AsLeftSwitchTestDataViewModel
                   };
            }
        }
        #endregion

        /// <summary>
        /// 根据选中的数据发生器初始化数据发生器的设置值，子类可以覆盖本方法自行设值
        /// </summary>
        /// <param name="record">检定记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Title is assigned after the base call, so this localized new-record title is the
            // value left once initialization finishes.
            base.InitializeCalibrationRecord(record);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_BIMETALTHERMOMETER");
        }

        /// <summary>
        /// 从数据库所查询到的记录实体创建ViewModel
        /// </summary>
        /// <param name="records">记录</param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            // Records loaded for editing get a different title key than the one used for a new
            // record in InitializeCalibrationRecord.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_BIMETALTHERMOMETER");
        }

        /// <summary>
        /// 初始化ViewModel中的设置值，子类需要覆盖本方法
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records, the four view models are left as they were and are not rebuilt.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns the indicator test item for each record, or null when the
            // record has no JJG226_2001_TestData as-found data. The generic argument picks the DUT
            // final-result set point type for indicator items.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var data = t.AsFoundData as JJG226_2001_TestData;
                return data == null ? null : data.TestItemOfIndicator;
            });

            // Same as the as-found indicator view model, but reading from each record's
            // AsLeftData.
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var data = t.AsLeftData as JJG226_2001_TestData;
                return data == null ? null : data.TestItemOfIndicator;
            });

            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            // Switch view models use TemperatureSwitchSetPointDataBase and TestItemOfSwitch
            // instead of the indicator item.
            AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var data = t.AsFoundData as JJG226_2001_TestData;
                return data == null ? null : data.TestItemOfSwitch;
            });

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var data = t.AsLeftData as JJG226_2001_TestData;
                return data == null ? null : data.TestItemOfSwitch;
            });
        }

        /// <summary>
        /// 同步检定数据的校准数据、检定项目设置信息、均匀性测试，附属于检定实体级别的数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronisation only runs with at least one record loaded; with no record
            // neither the base synchronisation nor the copying below takes place.
            if (CalRecord != null && CalibrationRecords != null && CalibrationRecords.Count >= 1)
            {
                // The base synchronisation runs before the JJG226-specific copying below.
                base.SynchronousTestData();

                foreach (var record in CalibrationRecords)
                {
                    // A record whose TestData is not JJG226_2001_TestData is skipped entirely, and
                    // its as-found and as-left data are left untouched.
                    JJG226_2001_TestData _testData = record.TestData as JJG226_2001_TestData;
                    if (_testData != null)
                    {
                        #region 同步设置点关联数据
                        JJG226_2001_TestData afTestData = record.AsFoundData as JJG226_2001_TestData;
                        if (afTestData != null)
                        {
                            // The set point summaries come from the shared view model, so every
                            // record receives the same list. Each ImportCommonData call gets its
                            // own new ObservableCollection.
                            var setPoints = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                afTestData.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }
                            setPoints = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                afTestData.TestItemOfSwitch.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }

                            // These four check items come from the record's TestData rather than
                            // from set points, so both as-found and as-left data carry the values
                            // held in TestData at each sync.
                            afTestData.TestItemOfAppearanceCheck = _testData.TestItemOfAppearanceCheck;
                            afTestData.TestItemOfAngularAdjustmentError = _testData.TestItemOfAngularAdjustmentError;
                            afTestData.TestItemOfThermalStability = _testData.TestItemOfThermalStability;
                            afTestData.TestItemOfInsulationResistance = _testData.TestItemOfInsulationResistance;

                            //其他的附属数据
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                        }

                        // Mirrors the as-found block, using the as-left indicator and switch view
                        // models.
                        JJG226_2001_TestData alTestData = record.AsLeftData as JJG226_2001_TestData;
                        if (alTestData != null)
                        {
                            var setPoints = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                alTestData.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }
                            setPoints = AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                alTestData.TestItemOfSwitch.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }

                            alTestData.TestItemOfAppearanceCheck = _testData.TestItemOfAppearanceCheck;
                            alTestData.TestItemOfAngularAdjustmentError = _testData.TestItemOfAngularAdjustmentError;
                            alTestData.TestItemOfThermalStability = _testData.TestItemOfThermalStability;
                            alTestData.TestItemOfInsulationResistance = _testData.TestItemOfInsulationResistance;

                            //其他的附属数据
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// 根据测试数据的状态初始化测试数据。
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // A null status list leaves all records unchanged.
            if (testDataStatus == null)
                return;

            // Status i applies to CalibrationRecords[i], so CalibrationRecords must hold at least
            // as many entries as testDataStatus.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept. New data is created only when it is
                        // missing, built from the record's UUTInfo.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            // Only the indicator item is seeded here. TestItemOfSwitch receives
                            // its set points in SynchronousTestData.
                            var setPoints = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                (CalibrationRecords[i].AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }
                        }
                    }
                    else
                    {
                        // A status that excludes as-found data discards any existing as-found data
                        // for that record.
                        CalibrationRecords[i].AsFoundData = null;
                    }
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // Same creation rule as the as-found branch, seeded from the as-left
                            // indicator view model.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPoints = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPoints != null)
                            {
                                (CalibrationRecords[i].AsLeftData as JJG226_2001_TestData).TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPoints));
                            }
                        }
                    }
                    else
                    {
                        // A status that excludes as-left data discards any existing as-left data
                        // for that record.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 合格性判别前对UUT的基本信息进行检查
        /// </summary>
        /// <param name="errorMessage">错误消息</param>
        /// <returns>检查是否有效</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // The base check runs first, and its message text is kept ahead of anything appended
            // below.
            result = base.ValidBaseInfo(ref errorMessage);

            // A UUT that is not a BimetalThermometerInfo fails regardless of the base result. For
            // example, if the base returns true but UUTInfo has another type, the method returns
            // false with the not-empty gauge message. If the base returns false and the type is
            // correct, the method returns false with only the base message.
            BimetalThermometerInfo bimetalThermometerInfo = CalRecord.UUTInfo as BimetalThermometerInfo;
            if (bimetalThermometerInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";

                return false;
            }

            return result;
        }

        /// <summary>
        /// 刷新误差折线图的数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based: a UUTIndex of 1 selects CalibrationRecords[0].
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            if (record != null)
            {
                // The label visibility is re-read from the global setting on every refresh, so a
                // change to that setting takes effect at the next refresh.
                IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

                var uutInfo = record.UUTInfo as BimetalThermometerInfo;
                // The horizontal axis is set from the gauge range, then the vertical axis from the
                // accuracy and TestData, and then the chart parameters are read from the record.
                SetHorizontalByTemperatureGaugeRange(uutInfo);
                SetTemperatureVerticalRangeByAccuracy(uutInfo, record.TestData);
                //设置图表的参数
                GetTemperatureErrorChartParameter(record);
            }
        }
    }
}
