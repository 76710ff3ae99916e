/*
 * Two view models, one for infrared ear thermometers (JJG1164_2019) and one for glass liquid
 * thermometers (JJG130_2011), share one pattern on top of TemperatureDataProgramViewModelBase.
 * InitializeSetPointDatas builds an as-found and an as-left TemperatureTestDataViewModel over the
 * loaded calibration records. SynchronousTestData later copies the set-point summaries from those
 * two view models into each record's matching test data, together with check items taken from the
 * record's main TestData. InitializeTestDataByTestDataStatus creates or clears each record's
 * as-found and as-left data from per-record flags, and it reads the same two view models, so
 * InitializeSetPointDatas has to run before it. ValidBaseInfo adds a UUT type check to the base
 * validation, and RefreshErrorLineData sets the error chart's axes for the record chosen by the
 * one-based UUTIndex.
 */
using Cal2.Wpf.Modules.TestProgramBase;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.Util;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UncertaintyCenter;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Helpers;
using Cal2Chart;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{  
    #region 辐射式测温仪
    /// <summary>
    /// 辐射式测温仪数据程序的ViewModel。
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG1164_2019_InfraredEarThemermometerDataProgramViewModel")]
    public class JJG1164_2019_InfraredEarThemermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Returns the view key stored by the constructor; nothing else in this class changes it.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(DomainModel.Calibration.TestData.Temperatures.JJG1164_2019_TestData);
            }
        }

        /// <summary>
        /// View key, set once in the constructor.
        /// </summary>
        private string _View = string.Empty;

        public JJG1164_2019_InfraredEarThemermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG1164_2019_InfraredEarThermometerDataProgramView";
        }

        /// <summary>
        /// Title is set after the base call, so the localized "new" title is the value left in
        /// place.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_INFRAREDEARTHERMOMETER");
        }

        /// <summary>
        /// Same pattern for editing existing records: the base call runs first, then the localized
        /// "edit" title is set.
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_INFRAREDEARTHERMOMETER");
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to bind, so both test data view models stay as they
            // were. They may be null, and later calls that read SetPointDatas depend on them.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
            {
                return;
            }
            // The selector casts each record's as-found data to this standard's test data type.
            // Through ?. a record whose data is missing or of another type yields a null indicator
            // item instead of throwing.
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize(CalibrationRecords,
                                                t => (t.AsFoundData as JJG1164_2019_TestData)?.TestItemOfIndicator);

            // A separate instance for as-left data, so as-found and as-left set points are edited
            // independently.
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords,
                                                t => (t.AsLeftData as JJG1164_2019_TestData)?.TestItemOfIndicator);

        }

        /// <summary>
        /// For each record whose TestData is JJG1164_2019_TestData, pushes the edited set points,
        /// the ambient profile and the check items into that record's as-found and as-left data.
        /// Records with any other TestData type are skipped entirely.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null) return;

            // The base sync runs before the per-record copies below.
            base.SynchronousTestData();
            foreach (var calrecord in CalibrationRecords)
            {
                var testData = calrecord.TestData as JJG1164_2019_TestData;
                if (testData != null)
                {
                    var asFoundTestData = calrecord.AsFoundData as JJG1164_2019_TestData;
                    if (asFoundTestData != null)
                    {
                        // The same summaries from the shared as-found view model go to every
                        // record. The ObservableCollection built from them is a snapshot taken
                        // when it is enumerated here.
                        var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asFoundTestData.TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                        }
                        // Ambient temperature and unit come from CalRecord, not from each record,
                        // so every synced record gets CalRecord's values.
                        asFoundTestData.Profile.Temperature = CalRecord.CalibrationInfo.Temperature;
                        asFoundTestData.Profile.TemperatureUnit = CalRecord.CalibrationInfo.TemperatureUnit;
                        // Check items are assigned from the main TestData. After a sync, as-found
                        // and as-left hold whatever TestData holds at that moment.
                        asFoundTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asFoundTestData.TestItemOfOpticalSystem = testData.TestItemOfOpticalSystem;
                        asFoundTestData.TestItemOfWorking = testData.TestItemOfWorking;
                        asFoundTestData.TestItemOfModeReminder = testData.TestItemOfModeReminder;
                        // Keeps the as-found data's UUT info in line with the record's current
                        // device info.
                        calrecord.AsFoundData.UUTInfo = calrecord.UUTInfo;
                    }

                    // Mirrors the as-found branch but takes its set points from
                    // AsLeftTestDataViewModel.
                    var asLeftTestData = calrecord.AsLeftData as JJG1164_2019_TestData;
                    if (asLeftTestData != null)
                    {
                        var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asLeftTestData.TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                        }
                        asLeftTestData.Profile.Temperature = CalRecord.CalibrationInfo.Temperature;
                        asLeftTestData.Profile.TemperatureUnit = CalRecord.CalibrationInfo.TemperatureUnit;
                        asLeftTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asLeftTestData.TestItemOfOpticalSystem = testData.TestItemOfOpticalSystem;
                        asLeftTestData.TestItemOfWorking = testData.TestItemOfWorking;
                        asLeftTestData.TestItemOfModeReminder = testData.TestItemOfModeReminder;
                        calrecord.AsLeftData.UUTInfo = calrecord.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Status i is applied to CalibrationRecords[i], so the status list must be ordered like
        /// the records and must be no longer than them.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
            {
                return;
            }

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Data is created only when missing, so re-applying a status keeps already
                        // entered values. For example, IsAsFoundTestData true with existing
                        // AsFoundData leaves it untouched, while false clears it.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The new data's indicator item is reached through a cast to
                            // JJG1164_2019_TestData, so GetNewTestData is expected to return that
                            // type for this UUT info. It is seeded with the current as-found set
                            // points.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsFoundData as JJG1164_2019_TestData).TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                            }
                        }
                    }
                    else
                    {
                        // Turning the flag off discards any as-found data the record had.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // As-left data is created the same way, seeded from the as-left view
                            // model's set points.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsLeftData as JJG1164_2019_TestData).TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                            }
                        }
                    }
                    else
                    {
                        // Turning the as-left flag off discards that data.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 判断数据是否符合规定逻辑
        /// </summary>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base result is kept and returned unless the UUT check below fails.
            bool isValid = true;
            isValid = base.ValidBaseInfo(ref errorMessage);
            
            // A null UUTInfo and a UUTInfo of another type both fail this check.
            var uut = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.InfraredThermometerInfo;
            if (uut == null)
            {
                // Each message ends with CRLF so that it stacks after any messages the base has
                // already appended.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE")
                                + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// UUTIndex is one-based: UUTIndex 1 selects CalibrationRecords[0].
        /// </summary>
        public override void RefreshErrorLineData()
        {
            var record = CalibrationRecords[UUTIndex - 1];
            if (record == null) return;

            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // If the record's UUT info is another type, uut is null and is passed on as null.
            var uut = record.UUTInfo as DomainModel.Calibration.UUTInfo.InfraredThermometerInfo;
            // The horizontal axis comes from the gauge range, the vertical axis from accuracy and
            // TestData, and then the chart parameters are built from the record.
            SetHorizontalByTemperatureGaugeRange(uut);
            SetTemperatureVerticalRangeByAccuracy(uut, record.TestData);
            GetTemperatureErrorChartParameter(record);
        }


    }
    #endregion

    #region 玻璃液体温度计
    /// <summary>
    /// 玻璃液体温度计数据程序的ViewModel。
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG130_2011_GlassLiquidThermometerDataProgramViewModel")]
    public class JJG130_2011_GlassLiquidThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Returns the view key stored by the constructor.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(DomainModel.Calibration.TestData.Temperatures.JJG130_2011_TestData);
            }
        }

        /// <summary>
        /// View key, set once in the constructor.
        /// </summary>
        private string _View = string.Empty;

        public JJG130_2011_GlassLiquidThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG130_2011_GlassLiquidThermometerDataProgramViewModel";
        }

        /// <summary>
        /// The localized "new" title is set after the base call, so it is the value that remains.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_GLASSLIQUIDTHERMOMETER");
        }

        /// <summary>
        /// The base call runs first, then the localized "edit" title is set.
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_GLASSLIQUIDTHERMOMETER");
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records, both test data view models stay unchanged.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
            {
                return;
            }
            // Binds as-found indicator items, casting each record's data to JJG130_2011_TestData;
            // records with missing or other-type data yield null.
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize(CalibrationRecords,
                                                t => (t.AsFoundData as JJG130_2011_TestData)?.TestItemOfIndicator);

            // A separate instance for as-left indicator items.
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords,
                                                t => (t.AsLeftData as JJG130_2011_TestData)?.TestItemOfIndicator);
        }

        /// <summary>
        /// Same flow as the infrared sync, except that no ambient profile is copied. The check
        /// items here are appearance, stability and linearity.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null) return;

            // The base sync runs before the per-record copies.
            base.SynchronousTestData();
            foreach (var calrecord in CalibrationRecords)
            {
                var testData = calrecord.TestData as JJG130_2011_TestData;
                if (testData != null)
                {
                    var asFoundTestData = calrecord.AsFoundData as JJG130_2011_TestData;
                    if (asFoundTestData != null)
                    {
                        // One snapshot of the shared as-found summaries is imported into each
                        // record's as-found indicator item.
                        var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asFoundTestData.TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                        }
                        // Check items come from the record's main TestData, so as-found and
                        // as-left hold whatever TestData holds at this moment.
                        asFoundTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asFoundTestData.TestItemOfStability = testData.TestItemOfStability;
                        asFoundTestData.TestItemOfLinearity = testData.TestItemOfLinearity;
                        // Keeps the as-found UUT info in line with the record.
                        calrecord.AsFoundData.UUTInfo = calrecord.UUTInfo;
                    }

                    var asLeftTestData = calrecord.AsLeftData as JJG130_2011_TestData;
                    if (asLeftTestData != null)
                    {
                        // As-left set points come from AsLeftTestDataViewModel, independent of
                        // as-found.
                        var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asLeftTestData.TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                        }
                        asLeftTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asLeftTestData.TestItemOfStability = testData.TestItemOfStability;
                        asLeftTestData.TestItemOfLinearity = testData.TestItemOfLinearity;
                        calrecord.AsLeftData.UUTInfo = calrecord.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// As in the infrared class, status i is applied to CalibrationRecords[i] by position.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
            {
                return;
            }

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Only missing data is created, so existing entries survive a repeated
                        // status update.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The cast below requires GetNewTestData to return
                            // JJG130_2011_TestData for this UUT info.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsFoundData as JJG130_2011_TestData).TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                            }
                        }
                    }
                    else
                    {
                        // A false flag clears the record's as-found data.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // As-left data is created and seeded the same way, from the as-left
                            // set points.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var setPointDataCollection = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsLeftData as JJG130_2011_TestData).TestItemOfIndicator.ImportCommonData(setPointDataCollection);
                            }
                        }
                    }
                    else
                    {
                        // A false flag clears the record's as-left data.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 判断数据是否符合规定逻辑
        /// </summary>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;
            // The base result stands unless the UUT is missing or not GlassLiquidThermometerInfo.
            isValid = base.ValidBaseInfo(ref errorMessage);

            var uut = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.GlassLiquidThermometerInfo;
            if (uut == null)
            {
                // The message is appended with CRLF after any base messages, and the method
                // returns false.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE")
                                + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return isValid;
        }

        public override void RefreshErrorLineData()
        {
            // The one-based UUTIndex maps to a zero-based list position.
            var record = CalibrationRecords[UUTIndex - 1];
            if (record == null) return;

            // Copies the global label setting before the chart is recomputed.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uut = record.UUTInfo as DomainModel.Calibration.UUTInfo.GlassLiquidThermometerInfo;
            // Horizontal range first, then vertical range from accuracy, then the chart
            // parameters. A null uut from a mismatched type is passed on as null.
            SetHorizontalByTemperatureGaugeRange(uut);
            SetTemperatureVerticalRangeByAccuracy(uut, record.TestData);
            GetTemperatureErrorChartParameter(record);
        }
    }
    #endregion

}
