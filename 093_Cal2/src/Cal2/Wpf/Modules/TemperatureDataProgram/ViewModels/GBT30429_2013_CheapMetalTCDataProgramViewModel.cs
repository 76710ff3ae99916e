/*
 * View model for a thermocouple data program whose records carry GBT30429_2013_TestData. It sets
 * the view key and window title, and builds as-found and as-left set-point view models from each
 * record's indicator test item. It copies set-point summaries, the appearance check and UUT info
 * into both tabs' test data, and creates or clears each record's test data according to its
 * status. It also validates the electrode diameter, exports a calculation-process record for one
 * chosen reading, and sizes the error chart axes. Synchronising and status-driven creation read
 * the set-point view models that InitializeSetPointDatas assigns.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
#endregion

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// A new instance is created for each import, so every data-program window gets its own
    /// set-point view models and state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_GBT30429_2013_CheapMetalTCDataProgramViewModel")]
    public class GBT30429_2013_CheapMetalTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor and returned by View; nothing else in this class changes it.
        /// </summary>
        private string _View = string.Empty;

        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Reports the concrete test-data type these records hold, the same type every cast in this
        /// class expects.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof (GBT30429_2013_TestData); }
        }

        #endregion

        #region Constructor

        public GBT30429_2013_CheapMetalTCDataProgramViewModel()
        {
            // The view key is fixed here for the lifetime of the instance.
            _View = "Cal2UI_PressureDataProgram_GBT30429_2013_CheapMetalTCDataProgramView";
            // 是否支持导出计算过程
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        #endregion

        #region Method

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Title is set after the base call, so this text is the one left in place when a new
            // record is initialised.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CHEAPMETALTC2017");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Same pattern as for a new record, but with the edit-mode title text.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CHEAPMETALTC2017");
        }

        /// <summary>
        ///     初始化设定值
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records, the two test-data view models are not replaced and keep whatever
            // they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector yields null for records whose as-found data is missing or of another
            // type, so such records contribute no indicator item.
            AsFoundTestDataViewModel.Initialize(CalibrationRecords,
                t => (t.AsFoundData as GBT30429_2013_TestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords,
                t => (t.AsLeftData as GBT30429_2013_TestData)?.TestItemOfIndicator);
        }

        /// <summary>
        ///     同步两个选项卡的测试数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Syncing between tabs needs the current record and at least one record; with none,
            // nothing is changed.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            // The base sync runs first, then this type's own items are copied record by record.
            base.SynchronousTestData();
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                // Records whose TestData is not of this type are skipped, leaving both of their
                // tabs untouched.
                var newTestData = record.TestData as GBT30429_2013_TestData;
                if (newTestData == null) continue;
                var asFoundData = record.AsFoundData as GBT30429_2013_TestData;
                if (asFoundData != null)
                {
                    // The same as-found set-point summaries are imported into every record's
                    // as-found indicator item, so all records share one set-point list for that
                    // tab.
                    var setPointDatas =
                        AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setPointDatas != null)
                    {
                        var collection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                        asFoundData.TestItemOfIndicator.ImportCommonData(collection);
                    }
                    // The appearance check comes from the record's TestData, so both tabs end up
                    // holding the value currently edited there.
                    asFoundData.TestItemOfAppearanceCheck = newTestData.TestItemOfAppearanceCheck;
                    // Keeps the tab's UUT info in step with the record's current UUT info.
                    record.AsFoundData.UUTInfo = record.UUTInfo;
                }

                var asLeftData = record.AsLeftData as GBT30429_2013_TestData;
                if (asLeftData != null)
                {
                    // Mirrors the as-found branch, using the as-left tab's set-point summaries.
                    var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setPointDatas != null)
                    {
                        var collection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                        asLeftData.TestItemOfIndicator.ImportCommonData(collection);
                    }

                    asLeftData.TestItemOfAppearanceCheck = newTestData.TestItemOfAppearanceCheck;
                    record.AsLeftData.UUTInfo = record.UUTInfo;
                }
            }
        }

        /// <summary>
        ///     根据测试数据的状态初始化相应的测试数据
        /// </summary>
        /// <param name="testDataStatus"></param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Statuses are matched to records by position, so CalibrationRecords needs at least as
            // many entries as testDataStatus.
            if (testDataStatus == null)
                return;
            for (int i = 0; i < testDataStatus.Count; i++)
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing data is kept; new data is created only when missing, so calling
                        // this again does not wipe entered readings.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setPointDatas =
                                AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var collection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                ((GBT30429_2013_TestData) CalibrationRecords[i].AsFoundData).TestItemOfIndicator
                                    .ImportCommonData(collection);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the as-found flag discards that record's as-found data
                        // entirely.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // New as-left data is seeded from the as-left tab's set-point
                            // summaries, just as the as-found branch does.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var collection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                ((GBT30429_2013_TestData) CalibrationRecords[i].AsLeftData).TestItemOfIndicator
                                    .ImportCommonData(collection);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
        }

        /// <summary>
        /// 是否完整
        /// </summary>
        /// <param name="errorMessage">验证的时候返回的错误信息</param>
        /// <returns>验证是否通过</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool validSuccess = true;
            // The initial true is replaced by the base result, so a base failure carries through
            // even when the checks below pass.
            validSuccess = base.ValidBaseInfo(ref errorMessage);
            // Only TCInfo is accepted here; any other UUT info type adds a message and fails at
            // once, skipping the diameter check.
            var uutInfo = CalRecord.UUTInfo as TCInfo;
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // NaN or negative diameters fail, while zero passes: -0.5 adds the message, 0 does
            // not.
            if (double.IsNaN(uutInfo.TCDiameter) || uutInfo.TCDiameter < 0)
            {
                validSuccess = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return validSuccess;
        }

        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Export goes ahead only when Save(false) reports success.
            if (Save(false) == false)
                return;
            try
            {
                // The selection holds four ints: record index, set-point index, round-trip index
                // and direction. A wrong type or short list throws, and the empty catch below
                // swallows it.
                var selectedParam = (ObservableCollection<int>) SelectionDataInfo;
                if (selectedParam == null) return;
                var recordIndex = selectedParam[0];
                var setPointIndex = selectedParam[1];
                var roundTripIndex = selectedParam[2];
                var descOrAscIndex = selectedParam[3];

                // A throwaway record, flagged to show the calculation process only, is built from
                // fresh test data using the chosen record's UUT info, profile and item config.
                var tempCalrecord = new CalibrationRecord();
                tempCalrecord.AsFoundData = new GBT30429_2013_TestData(CalibrationRecords[recordIndex].UUTInfo,
                    CalibrationRecords[recordIndex].AsFoundData.Profile,
                    CalibrationRecords[recordIndex].CalibrationInfo.CalibrationItemConfig);
                tempCalrecord.UUTInfo = CalibrationRecords[recordIndex].UUTInfo;
                tempCalrecord.CalibrationInfo = CalibrationRecords[recordIndex].CalibrationInfo;
                tempCalrecord.UUTConfiguration = CalibrationRecords[recordIndex].UUTConfiguration;
                tempCalrecord.JustToShowCalculationProcess = true;
                // Direction 1 with a descending reading present copies the descending reading;
                // anything else copies the ascending one. In both cases it lands in the ascending
                // slot of the first set point's first round trip. For example, [0,2,1,1] takes
                // record 0, set point 2, round trip 1, descending.
                if (descOrAscIndex == 1 &&
                    (((GBT30429_2013_TestData) CalibrationRecords[recordIndex].AsFoundData).TestItemOfIndicator
                        .SetPointDatas[setPointIndex]
                        .RoundTripSetPointData[roundTripIndex].DescSetPointData != null))
                {
                    ((GBT30429_2013_TestData) tempCalrecord.AsFoundData).TestItemOfIndicator.SetPointDatas[0].
                        RoundTripSetPointData[0]
                        .AscSetPointData =
                        ((GBT30429_2013_TestData) CalibrationRecords[recordIndex].AsFoundData).TestItemOfIndicator
                            .SetPointDatas[setPointIndex]
                            .RoundTripSetPointData[roundTripIndex].DescSetPointData;
                }
                else
                {
                    ((GBT30429_2013_TestData) tempCalrecord.AsFoundData).TestItemOfIndicator.SetPointDatas[0].
                        RoundTripSetPointData[0]
                        .AscSetPointData =
                        ((GBT30429_2013_TestData) CalibrationRecords[recordIndex].AsFoundData).TestItemOfIndicator
                            .SetPointDatas[setPointIndex]
                            .RoundTripSetPointData[roundTripIndex].AscSetPointData;
                }

                // Exports the single-reading record built above.
                CalibrationRecordHelper.ExportRecord(tempCalrecord, null);
            }
            catch
            {
            }
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based: UUTIndex 1 reads CalibrationRecords[0].
            var record = CalibrationRecords[UUTIndex - 1];
            if (record == null) return;
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // Null when the UUT info is not CheapMetalTCInfo; it is still passed on to the
            // vertical-range call below.
            var uutInfo = record.UUTInfo as CheapMetalTCInfo;
            var testData = record.TestData as GBT30429_2013_TestData;
            if (testData == null) return;
            // The highest and lowest set-point temperatures bound the horizontal axis: set points
            // 100, 300 and 200 give max 300 and min 100.
            var maxTemperateSetPoint =
                testData.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value)
                    .FirstOrDefault();
            var minTemperateSetPoint =
                testData.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            // An empty set-point list gives nulls here and leaves the chart unchanged.
            if (maxTemperateSetPoint == null || minTemperateSetPoint == null) return;
            SetTemperatureHorizontalByRange(maxTemperateSetPoint.TemperatureSetPoint.Value,
                minTemperateSetPoint.TemperatureSetPoint.Value);
            //  设置垂直坐标轴上的误差点数据    
            SetTemperatureVerticalRangeByAccuracy(uutInfo, testData);
            // Chart parameters for the record are computed last, after both axes are set.
            GetTemperatureErrorChartParameter(record);
        }

        /// <summary>
        /// 根据允许差 计算垂直坐标的范围
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(GBT30429_2013_TestData testdata)
        {
            // Picks the set point with the largest absolute upper tolerance: uppers 1.5 and -2.5
            // give 2.5.
            var maxSetpoint =
                testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper))
                    .FirstOrDefault();
            var dAccuracyValue = Math.Abs(maxSetpoint.ToleranceOfMaxReadingError.Upper);
            // The judgement band is symmetric about zero, for example -2.5 to 2.5.
            var judgemonetrange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-dAccuracyValue, dAccuracyValue);
            // The visible range, and the min and max ranges below, are all set to 2.2 times the
            // band, so ±2.5 becomes ±5.5.
            VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(judgemonetrange.Min * 2.2,
                judgemonetrange.Max * 2.2);
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(judgemonetrange.Min * 2.2,
                judgemonetrange.Max * 2.2);
            MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(judgemonetrange.Min * 2.2,
                judgemonetrange.Max * 2.2);
            // The vertical axis shows plain error values.
            ChartVerticalAxisType = Cal2Chart.Helper.VerticalAxisType.Value;
        }

        #endregion
    }

}
