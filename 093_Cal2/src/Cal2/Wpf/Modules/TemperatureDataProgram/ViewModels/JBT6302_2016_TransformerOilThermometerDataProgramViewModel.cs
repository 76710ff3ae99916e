/*
 * Drives the data-programming screen for JBT6302_2016_TestData records. It keeps four
 * TemperatureTestDataViewModel instances: as-found and as-left for the indicator item, and
 * as-found and as-left for the switch item. InitializeSetPointDatas fills them from
 * CalibrationRecords. SynchronousTestData writes their set points back into each record's
 * AsFoundData and AsLeftData, along with appearance and insulation items taken from TestData.
 * InitializeTestDataByTestDataStatus creates or drops as-found and as-left data for each unit.
 * Validation and the error chart both expect a TransformerWindingThermometerInfo UUT.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// JBT6302-2016变压器温度计数据编程视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JBT6302_2016_TransformerOilThermometerDataProgramViewModel")]
    public class JBT6302_2016_TransformerOilThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {

        /// <summary>
        /// 是否选择传输信号
        /// </summary>
        private bool _IsCheckedTeletransmissionSignal;

        /// <summary>
        /// 是否选择传输信号
        /// </summary>
        public bool IsCheckedTeletransmissionSignal
        {
            get { return _IsCheckedTeletransmissionSignal; }
            // InitializeSetPointDatas sets this to true when any record has its teletransmission
            // signal item checked.
            set { SetPropertyValue(ref _IsCheckedTeletransmissionSignal, value, () => IsCheckedTeletransmissionSignal); }
        }

        /// <summary>
        /// Starts empty, and the constructor replaces it, so View returns the fixed view key from
        /// construction on.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// 数据编程视图的View
        /// </summary>
        public override string View
        {
            get { return _View; }
        }


        public JBT6302_2016_TransformerOilThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JBT6302_2016_TransformerWindingThermometerDataProgramView";
        }

        /// <summary>
        /// 试验数据类型的反射类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            // InitializeSetPointDatas and the sync methods cast record data to this same type.
            get { return typeof(JBT6302_2016_TestData); }
        }

        #region TestItem

        /// <summary>
        /// 已修改的指示部分示值
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        /// <summary>
        /// 已修改的指示部分示值
        /// </summary>
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get { return _AsFoundSwitchTestDataViewModel; }
            // The switch counterpart of AsFoundTestDataViewModel, filled from TestItemOfSwitch of
            // each record's AsFoundData.
            set { SetPropertyValue(ref _AsFoundSwitchTestDataViewModel, value, () => AsFoundSwitchTestDataViewModel); }
        }

        /// <summary>
        /// 已修改回程检查部分示值
        /// </summary>
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        /// <summary>
        /// 已修改回程检查部分示值
        /// </summary>
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get { return _AsLeftSwitchTestDataViewModel; }
            set { SetPropertyValue(ref _AsLeftSwitchTestDataViewModel, value, () => AsLeftSwitchTestDataViewModel); }
        }

        /// <summary>
        /// 试验数据视图模型的集合
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new list is built on every read, in the order indicator as-found, indicator
                // as-left, switch as-found, switch as-left. Entries stay null until
                // InitializeSetPointDatas has run.
                return new List<TemperatureTestDataViewModel> { AsFoundTestDataViewModel, AsLeftTestDataViewModel, AsFoundSwitchTestDataViewModel, AsLeftSwitchTestDataViewModel };
            }
        }

        #endregion

        /// <summary>
        /// 通过校准记录来初始化数据
        /// </summary>
        /// <param name="record">校准记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The title is set after the base call so that this model's localized "new" title wins
            // over any title the base call assigns.
            base.InitializeCalibrationRecord(record);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TRANSFORMEROILTHERMOMETER");
        }

        /// <summary>
        /// 通过校准记录来生成校准数据编程（查看/编辑需要）
        /// </summary>
        /// <param name="records">校准记录集合</param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            //初始化证书基本信息
            base.CreateByCalibrationRecord(records);
            //创建标题，如出厂校准数据编程，检定数据编程，期间校准数据编程
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TRANSFORMEROILTHERMOMETER");
        }

        /// <summary>
        /// 初始化设定点集合
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to build, and the four set-point view models keep
            // their previous values.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            //传输信号
            IsCheckedTeletransmissionSignal = CalibrationRecords.Any(t => ((JBT6302_2016_TestData)t.TestData).TestItemOfTeletransmissionSignal.IsCheck == true);
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns null for a unit with no JBT6302 as-found data, so that unit
            // contributes no indicator set points.
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var testData = t.AsFoundData as JBT6302_2016_TestData;
                return testData == null ? null : testData.TestItemOfIndicator;
            });
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var testData = t.AsLeftData as JBT6302_2016_TestData;
                return testData == null ? null : testData.TestItemOfIndicator;
            });
            // Switch view models read TestItemOfSwitch instead of TestItemOfIndicator, from the
            // same AsFoundData and AsLeftData sources.
            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundSwitchTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var testData = t.AsFoundData as JBT6302_2016_TestData;
                return testData == null ? null : testData.TestItemOfSwitch;
            });
            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var testData = t.AsLeftData as JBT6302_2016_TestData;
                return testData == null ? null : testData.TestItemOfSwitch;
            });
        }


        /// <summary>
        /// 同步校准记录的数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronisation needs a current record and at least one unit; with no units there
            // is nothing to copy across, so the base step is skipped as well.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            // The base synchronisation runs first, then the per-unit copy below.
            base.SynchronousTestData();
            foreach (var record in CalibrationRecords)
            {
                // Records whose TestData is not JBT6302 data are skipped entirely, and their
                // as-found and as-left data are left untouched.
                var jbtTestData = record.TestData as JBT6302_2016_TestData;
                if (jbtTestData == null) continue;
                var asFoundTestData = record.AsFoundData as JBT6302_2016_TestData;
                if (asFoundTestData != null)
                {
                    // The set-point summaries come from one shared view model, so every unit
                    // receives the same indicator set points. They are wrapped in a new collection
                    // before import.
                    var asFoundSetPointList = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asFoundSetPointList != null)
                    {
                        var asFoundSetPointObservables = new ObservableCollection<SetPointDataBase>(asFoundSetPointList);
                        asFoundTestData.TestItemOfIndicator.ImportCommonData(asFoundSetPointObservables);
                    }
                    asFoundSetPointList = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asFoundSetPointList != null)
                    {
                        var asFoundSwitchSetpointObservables = new ObservableCollection<SetPointDataBase>(asFoundSetPointList);
                        asFoundTestData.TestItemOfSwitch.ImportCommonData(asFoundSwitchSetpointObservables);
                    }
                    // Appearance and insulation results come from the record's TestData. They are
                    // entered once and carried into both the as-found and the as-left data.
                    asFoundTestData.TestItemOfAppearanceCheck = jbtTestData.TestItemOfAppearanceCheck;
                    asFoundTestData.TestItemOfInsulationResistance = jbtTestData.TestItemOfInsulationResistance;
                    // Keeps the as-found data's UUT info in step with the record's own UUTInfo.
                    record.AsFoundData.UUTInfo = record.UUTInfo;
                }

                // The as-left branch mirrors the as-found one, using the two as-left view models.
                var asLeftTestData = record.AsLeftData as JBT6302_2016_TestData;
                if (asLeftTestData != null)
                {
                    var asLeftSetPointList = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asLeftSetPointList != null)
                    {
                        var asLeftSetPointObservables = new ObservableCollection<SetPointDataBase>(asLeftSetPointList);
                        asLeftTestData.TestItemOfIndicator.ImportCommonData(asLeftSetPointObservables);
                    }
                    asLeftSetPointList = AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asLeftSetPointList != null)
                    {
                        var asLeftSwitchSetpointObservables = new ObservableCollection<SetPointDataBase>(asLeftSetPointList);
                        asLeftTestData.TestItemOfSwitch.ImportCommonData(asLeftSwitchSetpointObservables);
                    }
                    asLeftTestData.TestItemOfAppearanceCheck = jbtTestData.TestItemOfAppearanceCheck;
                    asLeftTestData.TestItemOfInsulationResistance = jbtTestData.TestItemOfInsulationResistance;
                    record.AsLeftData.UUTInfo = record.UUTInfo;
                }
            }
        }

        /// <summary>
        ///  根据测量数据状态赋予测量数据
        /// </summary>
        /// <param name="testDataStatus">测量数据状态</param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Statuses line up with CalibrationRecords by position. CalibrationRecords must
            // therefore hold at least testDataStatus.Count entries, or indexing throws.
            if (testDataStatus == null) return;
            for (var i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] == null) continue;
                if (testDataStatus[i].IsAsFoundTestData)
                {
                    // Existing data is kept as is. Only newly created data is seeded, and only its
                    // indicator item. Switch set points reach it on a later SynchronousTestData
                    // call.
                    if (CalibrationRecords[i].AsFoundData == null)
                    {
                        CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                        var asFoundSetPointList = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (asFoundSetPointList != null)
                        {
                            var asFoundSetPointObservables = new ObservableCollection<SetPointDataBase>(asFoundSetPointList);
                            ((JBT6302_2016_TestData)CalibrationRecords[i].AsFoundData).TestItemOfIndicator.ImportCommonData(
                                asFoundSetPointObservables);
                        }
                    }
                }
                else
                {
                    // An unchecked as-found status discards that unit's as-found data, including
                    // anything already entered.
                    CalibrationRecords[i].AsFoundData = null;
                }
                if (testDataStatus[i].IsAsLeftTestData)
                {
                    if (CalibrationRecords[i].AsLeftData == null)
                    {
                        // Same creation rule as the as-found branch: GetNewTestData builds the
                        // data from the unit's UUTInfo, then indicator set points are imported.
                        CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                        var asLeftSetPointList = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (asLeftSetPointList != null)
                        {
                            var asLeftSetPointObservables = new ObservableCollection<SetPointDataBase>(asLeftSetPointList);
                            ((JBT6302_2016_TestData)CalibrationRecords[i].AsLeftData).TestItemOfIndicator.ImportCommonData(
                                asLeftSetPointObservables);
                        }
                    }
                }
                else
                {
                    // An unchecked as-left status discards that unit's as-left data.
                    CalibrationRecords[i].AsLeftData = null;
                }
            }
        }

        #region 校验UUT

        /// <summary>
        /// 验证证书基本信息
        /// </summary>
        /// <param name="errorMessage">返回验证错误信息</param>
        /// <returns>基本信息是否有效</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            var result = true;
            // The base result replaces the initial true. Any base messages stay in errorMessage.
            result = base.ValidBaseInfo(ref errorMessage);
            var uutInfo = CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            // A UUT that is not a TransformerWindingThermometerInfo fails validation even when the
            // base check passed.
            if (uutInfo == null)
            {
                // Each message ends with a line break, so it stacks after any base messages.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 刷新显示的误差数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex is 1-based: UUTIndex 1 selects CalibrationRecords[0].
            var calRecord = CalibrationRecords[(UUTIndex - 1)];
            if (calRecord == null) return;
            // Label visibility follows the global setting each time the chart refreshes.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // A UUT of another type yields null here, and that null is passed on to both range
            // setters.
            var uutInfo = calRecord.UUTInfo as TransformerWindingThermometerInfo;
            SetHorizontalByTemperatureGaugeRange(uutInfo);
            SetTemperatureVerticalRangeByAccuracy(uutInfo, calRecord.TestData);
            // Chart parameters are taken from the whole record after both axis ranges have been
            // set.
            GetTemperatureErrorChartParameter(calRecord);
        }
    }

}
