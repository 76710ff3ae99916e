/*
 * Drives the data-entry screen for pressure-filled thermometer calibrations whose records carry
 * JJF1909_2021_TestData. InitializeSetPointDatas builds four TemperatureTestDataViewModels
 * (as-found and as-left, each for the indicator item and the switch item) over the shared
 * CalibrationRecords. Each view model pulls its test item from every record through a selector.
 * SynchronousTestData and InitializeTestDataByTestDataStatus later read those view models'
 * SetPointDatas and write the summaries back into each record's test data, so the four view models
 * must be built before either runs. The class also checks the UUT info type and sets up the error
 * chart for the selected record.
 */
using Cal2.Core;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// JJF1909-2021 EN 13190-2010 压力式温度计
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJF1909_2021_PressureFilledThermometerDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJF1909_2021_PressureFilledThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// View name handed out by View; it is assigned only in the constructor and has no setter,
        /// so it is fixed for the life of the instance.
        /// </summary>
        private string _View = String.Empty;
        public JJF1909_2021_PressureFilledThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJF1909_2021_PressureFilledThermometerDataProgramView";
        }

        /// <summary>
        /// 设置视图
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// 数据模型类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                // Declares JJF1909_2021_TestData as the test data model; the casts throughout this
                // class expect records to carry that type.
                return typeof(JJF1909_2021_TestData);
            }
        }

        /// <summary>
        /// 送检开关试验项目视图模型
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;

        /// <summary>
        /// 送检开关试验项目视图模型
        /// </summary>
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get
            {
                return _AsFoundSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue(ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel");
            }
        }

        /// <summary>
        /// 校准后开关试验项目视图模型
        /// </summary>
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;

        /// <summary>
        /// 校准后开关试验项目视图模型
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
        /// 测试数据模型集合,需增加或减少模型后，进行重写
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new list is built on every get, in the order as-found, as-left, as-found
                // switch, as-left switch; entries are null until InitializeSetPointDatas has
                // assigned them.
                return new List<TemperatureTestDataViewModel>() { AsFoundTestDataViewModel, AsLeftTestDataViewModel, AsFoundSwitchTestDataViewModel, AsLeftSwitchTestDataViewModel };
            }
        }

        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Title is assigned after the base call, so this localized new-record title is the
            // value left in place.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_PRESSUREFILLEDTHERMOMETER");
        }

        /// <summary>
        /// 从新建记录添加记录 （跨量块）
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // Title is set after the base call, giving the localized edit title for records opened
            // from an existing collection.
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_PRESSUREFILLEDTHERMOMETER");
        }

        /// <summary>
        /// 这个接口暂时用不到，只是继续该父类，必须实现
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
        }

        /// <summary>
        /// 初始化测试点数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // Without records there is nothing to build, and the four view models keep whatever
            // they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns the indicator item for records whose as-found data is
            // JJF1909_2021_TestData, and null for any other record or a missing as-found set.
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, (t) =>
            {
                if (t.AsFoundData is JJF1909_2021_TestData)
                {
                    return (t.AsFoundData as JJF1909_2021_TestData).TestItemOfIndicator;
                }
                return null;
            });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, (t) =>
            {
                if (t.AsLeftData is JJF1909_2021_TestData)
                {
                    return (t.AsLeftData as JJF1909_2021_TestData).TestItemOfIndicator;
                }
                return null;
            });

            // The switch view models use the same pattern but select TestItemOfSwitch, so
            // indicator and switch set points are edited in separate grids.
            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundSwitchTestDataViewModel.Initialize(CalibrationRecords, (t) =>
            {
                if (t.AsFoundData is JJF1909_2021_TestData)
                {
                    return (t.AsFoundData as JJF1909_2021_TestData).TestItemOfSwitch;
                }
                return null;
            });

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize(CalibrationRecords, (t) =>
            {
                if (t.AsLeftData is JJF1909_2021_TestData)
                {
                    return (t.AsLeftData as JJF1909_2021_TestData).TestItemOfSwitch;
                }
                return null;
            });
        }

        /// <summary>
        /// 同步试验数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Syncing applies shared results to every record, so with no records there is nothing
            // to sync and the base sync is skipped too.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            // Base sync runs first, then each record's JJF1909 data is filled from the shared
            // grids.
            base.SynchronousTestData();
            foreach (var r in CalibrationRecords)
            {
                // r.TestData is the record's own data; its appearance check and insulation
                // resistance items are assigned to both the as-found and as-left sets. Records
                // whose TestData is not JJF1909_2021_TestData are skipped entirely.
                JJF1909_2021_TestData testData = r.TestData as JJF1909_2021_TestData;

                if (testData != null)
                {
                    if (r.AsFoundData is JJF1909_2021_TestData asFoundData)
                    {
                        // Select is lazy, so SetPointSummaryInfo is read only when the
                        // ObservableCollection constructor enumerates it. Every record receives
                        // the same list: with three records and a five-point grid, each record's
                        // indicator item imports those same five summaries.
                        var setPointDatasAsFound = AsFoundTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                        if (setPointDatasAsFound != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDataLstAsFound = new ObservableCollection<SetPointDataBase>(setPointDatasAsFound);
                            asFoundData.TestItemOfIndicator.ImportCommonData(setPointDataLstAsFound);
                        }

                        var setPointDatasAsFoundSwitch = AsFoundSwitchTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                        if (setPointDatasAsFoundSwitch != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDataLstAsFoundSwitch = new ObservableCollection<SetPointDataBase>(setPointDatasAsFoundSwitch);
                            asFoundData.TestItemOfSwitch.ImportCommonData(setPointDataLstAsFoundSwitch);
                        }

                        asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asFoundData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        // The UUT info is copied onto the test data so the stored results follow
                        // the record's current UUT info.
                        r.AsFoundData.UUTInfo = r.UUTInfo;
                    }

                    if (r.AsLeftData is JJF1909_2021_TestData asLeftData)
                    {
                        // Same import as for as-found, but the as-left grids feed the as-left
                        // indicator and switch items.
                        var setPointDatasAsLeft = AsLeftTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                        if (setPointDatasAsLeft != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDataLstAsLeft = new ObservableCollection<SetPointDataBase>(setPointDatasAsLeft);
                            asLeftData.TestItemOfIndicator.ImportCommonData(setPointDataLstAsLeft);
                        }

                        var setPointDatasAsLeftSwitch = AsLeftSwitchTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                        if (setPointDatasAsLeftSwitch != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDataLstAsLeftSwitch = new ObservableCollection<SetPointDataBase>(setPointDatasAsLeftSwitch);
                            asLeftData.TestItemOfSwitch.ImportCommonData(setPointDataLstAsLeftSwitch);
                        }

                        asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asLeftData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        r.AsLeftData.UUTInfo = r.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 按类型创建及初始测试数据
        /// </summary>
        /// <param name="testDataStatus">测试数据状态</param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Records are indexed with the same i as the status list, so testDataStatus must not
            // be longer than CalibrationRecords, or the indexer throws.
            if (testDataStatus == null) return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    //创建送检数据
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept; new data is created only when none
                        // exists, so running this again does not wipe entered results.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // GetNewTestData builds the data from the record's UUT info; the cast
                            // below expects it to return JJF1909_2021_TestData.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            // Only the indicator item is seeded with the current set points here;
                            // the switch item is left as GetNewTestData made it.
                            var setPointDatasAsFound = AsFoundTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                            if (setPointDatasAsFound != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDataLstAsFound = new ObservableCollection<SetPointDataBase>(setPointDatasAsFound);
                                (CalibrationRecords[i].AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData).TestItemOfIndicator.ImportCommonData(setPointDataLstAsFound);
                            }

                        }
                    }
                    else
                    {
                        // A record not marked for as-found testing loses any as-found data it had.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    //创建校准后数据
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // As-left data follows the same create-only-if-missing rule, seeded
                            // from the as-left indicator grid.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatasAsLeft = AsLeftTestDataViewModel.SetPointDatas.Select((t) => t.SetPointSummaryInfo);
                            if (setPointDatasAsLeft != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDataLstAsLeft = new ObservableCollection<SetPointDataBase>(setPointDatasAsLeft);
                                (CalibrationRecords[i].AsLeftData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData).TestItemOfIndicator.ImportCommonData(setPointDataLstAsLeft);
                            }
                        }
                    }
                    else
                    {
                        // A record not marked for as-left testing loses any as-left data it had.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 验证基本信息页面数据
        /// </summary>
        /// <param name="errorMessage">验证错误信息</param>
        /// <returns>是否验证通过</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool res = true;
            // The initial true is replaced by the base result, and any base error text stays in
            // errorMessage.
            res= base.ValidBaseInfo(ref errorMessage);
            var utt = CalRecord.UUTInfo as PressureFilledThermometerInfo;
            // A UUT that is not a PressureFilledThermometerInfo fails even if the base passed, and
            // the gauge-not-empty message is appended to the base messages; otherwise the base
            // result stands.
            if (utt == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return res;
        }

        /// <summary>
        /// 刷新绘图数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so UUTIndex 1 selects CalibrationRecords[0]; a value of 0 or
            // one past the end makes the indexer throw before the null check.
            var calRecord = CalibrationRecords[UUTIndex - 1];
            if (calRecord == null) return;

            // The label flag is re-read from the global parameters on every refresh, so changes to
            // that setting take effect on the next redraw.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // utt is null when the UUT info is of another type; it is passed on unchanged to the
            // axis setup below.
            var utt = calRecord.UUTInfo as PressureFilledThermometerInfo;
            //设置横轴为被校压力式温度计量程设置
            SetHorizontalByTemperatureGaugeRange(utt);

            //根据准确度等级，设置纵轴数据范围
            SetTemperatureVerticalRangeByAccuracy(utt, calRecord.TestData);

            // The error chart parameters come from the same record whose range and accuracy set
            // the axes.
            GetTemperatureErrorChartParameter(calRecord);
        }
    }
}
