/*
 * Drives the data-entry screen for a cheap-metal thermocouple calibration program whose results
 * are stored as JJG351_1996_TestData. It builds as-found and as-left set point view models from
 * the loaded calibration records. On synchronization it pushes their set point summaries back into
 * each matching record's indicator test item, together with the appearance check and the UUT info.
 * Test data status flags create or clear each record's as-found and as-left data, and new data is
 * seeded from the same set point summaries. It also validates the UUT base info, exports one
 * reading's calculation process as a separate record, and sizes the error chart axes from set
 * point temperatures and tolerances.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System.Text;
using Cal2.Wpf.Business;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for each import, so the records and set point
    /// state held here are not shared between imports.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG351_1996_CheapMetalTCDataProgramViewModel")]
    public class JJG351_1996_CheapMetalTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        #region 属性

        /// <summary>
        /// Holds the view contract name; it is set once in the constructor, and View only reads it.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Tells callers which concrete type the test data of this program is.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG351_1996_TestData);
            }
        }
        #endregion

        #region 方法重载

        public JJG351_1996_CheapMetalTCDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";
            // Whether calculation processes can be exported is read from the global setting when
            // the view model is created.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        /// <summary>
        /// 新建记录
        /// </summary>
        public override void InitializeCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The base initialization runs first, and then the title is replaced with the
            // localized caption for a new record.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CHEAPMETALTC");
        }

        /// <summary>
        /// 根据记录创建
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CHEAPMETALTC");
        }

        /// <summary>
        /// 初始化校准点数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to build, and both test data view models are left
            // as they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // Each record contributes its as-found indicator test item; a record whose as-found
            // data is missing or of another type yields null through the ?. operator.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t => (t.AsFoundData as JJG351_1996_TestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // The as-left view model is built separately in the same way, so the as-found and
            // as-left set points can differ.
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t => (t.AsLeftData as JJG351_1996_TestData)?.TestItemOfIndicator);
        }

        /// <summary>
        /// 同步测试数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Without a current record or any records there is nothing to synchronize into the
            // test data.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // The base synchronization runs before the per-record copy below.
            base.SynchronousTestData();
            foreach (CalibrationRecord cal in CalibrationRecords)
            {
                // Only records whose main TestData is JJG351_1996_TestData are updated, which also
                // lets the later casts of cal.TestData succeed.
                if (cal.TestData as JJG351_1996_TestData != null)
                {
                    var testdata = cal.AsFoundData as JJG351_1996_TestData;
                    if (testdata != null)
                    {
                        // The summaries come from the single as-found view model, so every
                        // matching record receives the same set point list.
                        var setpoints = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoints != null)
                        {
                            ObservableCollection<SetPointDataBase> fixtures = new ObservableCollection<SetPointDataBase>(setpoints);
                            testdata.TestItemOfIndicator.ImportCommonData(fixtures);
                        }
                        // The appearance check item is taken from the record's main test data so
                        // that it matches there.
                        testdata.TestItemOfAppearanceCheck = (cal.TestData as JJG351_1996_TestData).TestItemOfAppearanceCheck;
                        // UUT info is copied over so the as-found data carries the record's
                        // current UUT.
                        cal.AsFoundData.UUTInfo = cal.UUTInfo;
                    }

                    var testdata1 = cal.AsLeftData as JJG351_1996_TestData;
                    if (testdata1 != null)
                    {
                        // The as-left data gets the same treatment from the as-left view model.
                        var setpoints = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoints != null)
                        {
                            ObservableCollection<SetPointDataBase> fixtures = new ObservableCollection<SetPointDataBase>(setpoints);
                            testdata1.TestItemOfIndicator.ImportCommonData(fixtures);
                        }
                        testdata1.TestItemOfAppearanceCheck = (cal.TestData as JJG351_1996_TestData).TestItemOfAppearanceCheck;
                        cal.AsLeftData.UUTInfo = cal.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 根据测试数据状态初始化测试数据
        /// </summary>
        /// <param name="testDataStatus">测试数据状态</param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;
            // testDataStatus and CalibrationRecords are used as parallel lists: status i applies
            // to record i, so CalibrationRecords must have at least as many entries as
            // testDataStatus.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept and only missing data is created, so
                        // setting the flag again does not replace entered readings.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpoints = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpoints != null)
                            {
                                // New data is seeded with the current as-found set points; the
                                // cast requires GetNewTestData to return JJG351_1996_TestData.
                                ObservableCollection<SetPointDataBase> fixtures = new ObservableCollection<SetPointDataBase>(setpoints);
                                (((JJG351_1996_TestData)CalibrationRecords[i].AsFoundData).TestItemOfIndicator).ImportCommonData(fixtures);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the flag discards the record's as-found data entirely.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // New as-left data is created and seeded the same way, from the
                            // as-left set points.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpoints = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpoints != null)
                            {
                                ObservableCollection<SetPointDataBase> fixtures = new ObservableCollection<SetPointDataBase>(setpoints);
                                (((JJG351_1996_TestData)CalibrationRecords[i].AsLeftData).TestItemOfIndicator).ImportCommonData(fixtures);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the as-left flag discards the as-left data.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 基础测试信息有效性验证
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base result is kept unless a check below fails; errorMessage is appended to, so
            // the base messages stay in it.
            result = base.ValidBaseInfo(ref errorMessage);

            CheapMetalTCInfo tc = CalRecord.UUTInfo as CheapMetalTCInfo;
            // Without CheapMetalTCInfo the diameter cannot be checked, so validation stops here
            // with false.
            if (tc == null)
            {
                errorMessage += 
                    LanguageHelper.Instance.GetString("LANG_UUT_GAUGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            // A NaN diameter counts as empty and a negative one as invalid, while zero passes; for
            // example, TCDiameter = -0.5 sets result to false and appends the electrode diameter
            // message.
            if (double.IsNaN(tc.TCDiameter) || tc.TCDiameter < 0)
            {
                result = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// 导出计算过程数据
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Save(false) must succeed before anything is exported.
            if (!Save(false))
                return;
            try
            {
                // The selection is an ordered list of four indices: UUT, set point, repeat and
                // direction.
                ObservableCollection<int> selectionDataInfo = (ObservableCollection<int>)SelectionDataInfo;
                if (selectionDataInfo == null)
                    return;

                int uutNo = selectionDataInfo[0];
                int setpointsNo = selectionDataInfo[1];
                int repeats = selectionDataInfo[2];
                int direction = selectionDataInfo[3];

                // A temporary record is built around fresh test data that uses the selected UUT's
                // profile and item config, and it is flagged JustToShowCalculationProcess.
                var cr = new CalibrationRecord();
                cr.AsFoundData = new JJG351_1996_TestData(CalibrationRecords[uutNo].UUTInfo, CalibrationRecords[uutNo].AsFoundData.Profile, CalibrationRecords[uutNo].CalibrationInfo.CalibrationItemConfig);
                cr.UUTInfo = CalibrationRecords[uutNo].UUTInfo;
                cr.CalibrationInfo = CalibrationRecords[uutNo].CalibrationInfo;
                cr.UUTConfiguration = CalibrationRecords[uutNo].UUTConfiguration;
                cr.JustToShowCalculationProcess = true;

                // Direction 1 selects the descending reading when one exists; any other direction,
                // or a missing descending reading, falls back to the ascending reading. Either way
                // the reading lands in the ascending slot of the first set point and first repeat
                // of the temporary data. For example, selection {0, 2, 1, 1} copies the descending
                // reading of record 0, set point 2, repeat 1.
                if (direction == 1 && (((JJG351_1996_TestData)CalibrationRecords[uutNo].AsFoundData).TestItemOfIndicator).SetPointDatas[setpointsNo].RoundTripSetPointData[repeats].DescSetPointData != null)
                {
                    (((JJG351_1996_TestData)cr.AsFoundData).TestItemOfIndicator).SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (((JJG351_1996_TestData)CalibrationRecords[uutNo].AsFoundData).TestItemOfIndicator).SetPointDatas[setpointsNo].RoundTripSetPointData[repeats].DescSetPointData;
                }
                else
                {
                    (((JJG351_1996_TestData)cr.AsFoundData).TestItemOfIndicator).SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (((JJG351_1996_TestData)CalibrationRecords[uutNo].AsFoundData).TestItemOfIndicator).SetPointDatas[setpointsNo].RoundTripSetPointData[repeats].AscSetPointData;
                }

                // Exceptions from the cast, the indexing or the export are caught below, so a
                // failing export returns without a message.
                CalibrationRecordHelper.ExportRecord(cr, null);
            }
            catch { }
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so a UUTIndex of 1 selects the first record.
            CalibrationRecord cr = this.CalibrationRecords[this.UUTIndex - 1];
            if (cr == null) return;

            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            CheapMetalTCInfo uutInfo = cr.UUTInfo as CheapMetalTCInfo;
            JJG351_1996_TestData testData = cr.TestData as JJG351_1996_TestData;
            if (testData == null) return;
            // The horizontal axis spans the set point temperatures; for set points 100, 400 and
            // 1000, the maximum is 1000 and the minimum is 100. Both are null only when there are
            // no set points, and then the chart is left unchanged.
            var maxvalue = testData.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minvalue = testData.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxvalue == null || minvalue == null) return;
            this.SetTemperatureHorizontalByRange(maxvalue.TemperatureSetPoint.Value, minvalue.TemperatureSetPoint.Value);

            // The vertical range comes from the overload that takes both the UUT info and the test
            // data.
            SetTemperatureVerticalRangeByAccuracy(uutInfo, testData);
            
            // The chart parameters are read after both axes have been set.
            this.GetTemperatureErrorChartParameter(cr);
        }

        /// <summary>
        /// 根据准确度设置温度纵坐标显示范围
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJG351_1996_TestData testdata)
        {
            // Picks the set point whose upper max reading error tolerance is largest in magnitude;
            // at least one set point is required, because maxRange is dereferenced on the next
            // line.
            var maxRange = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var averageOfFivePointMaxRange = Math.Abs(maxRange.ToleranceOfMaxReadingError.Upper);
            var range = new Range<double>(-averageOfFivePointMaxRange, averageOfFivePointMaxRange);

            // The axis spans 2.2 times that tolerance on each side, so for a largest |Upper| of
            // 1.5 the range is -3.3 to 3.3; the current, minimum and maximum vertical ranges are
            // all given this same span.
            VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            ChartVerticalAxisType = VerticalAxisType.Value;
        }
        #endregion
    }
}
