/*
 * Drives the data-editing screen for JJF1262_2010 thermocouple calibration records: it picks a
 * localized title, builds as-found and as-left temperature set-point view models from the records,
 * and pushes their set-point summaries into each record's as-found and as-left test data.
 * InitializeSetPointDatas must run first, because SynchronousTestData and
 * InitializeTestDataByTestDataStatus read SetPointDatas from the two view models it creates.
 * Validation checks the UUT info type and electrode diameter. The class also exports a one-point
 * record that shows a calculation process, and sets the error chart's axes from set points and
 * tolerances.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
 
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
 
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
 
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Business;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
 
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using Cal2Chart.Helper;
 
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, and the instance is exported
    /// under this string contract name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1262_2010_SheathedTCDataProgramViewModel")]
    public class JJF1262_2010_SheathedTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        /// <summary>
        /// Holds the view name returned by View; the constructor sets it once and nothing here
        /// changes it afterwards.
        /// </summary>
        private string _View = string.Empty;
 
        public override string View
        {
            get { return _View; }
        }
 
        /// <summary>
        /// The casts in this class to JJF1262_2010_TestData assume the records carry the type
        /// reported here.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJF1262_2010_TestData); }
        }
 
        public JJF1262_2010_SheathedTCDataProgramViewModel()
            : base()
        {
            _View = @"Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";
 
            // The global flag is read once, at construction, so later changes to GlobalParam do
            // not reach an existing instance.
            this.IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }
 
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Base initialization runs first, and the title is then chosen from the record's UUT
            // configuration.
            base.InitializeCalibrationRecord(record);
 
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_SHEATHEDTC");
            if (record?.UUTConfiguration != null)
            {
                // Only this exact configuration ID switches to the second title key; any other ID,
                // or a null record or configuration, keeps the default title.
                if (record.UUTConfiguration.ID == "722851237ED945D3810AF753B3E9199C")
                {
                    this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TUNGSTENRHENIUM");
                }
            }
        }
 
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
 
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_SHEATHEDTC");
            // Only the first record decides the edit title, and an empty collection leaves the
            // default title.
            if (records.FirstOrDefault()?.UUTConfiguration != null)
            {
                if (records.FirstOrDefault().UUTConfiguration.ID == "722851237ED945D3810AF753B3E9199C")
                {
                    this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TUNGSTENRHENIUM");
                }
            }
        }
 
 
        protected override void InitializeSetPointDatas()
        {
            // With no records the method returns before creating either view model, so they keep
            // their earlier values.
            if (this.CalibrationRecords == null || this.CalibrationRecords.Count == 0)
            {
                return;
            }
 
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector takes each record's as-found indicator item, and a record whose
            // AsFoundData is not JJF1262_2010_TestData yields null through the ?. operator.
            this.AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, (t) => (t.AsFoundData as JJF1262_2010_TestData)?.TestItemOfIndicator);
 
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, (t) => (t.AsLeftData as JJF1262_2010_TestData)?.TestItemOfIndicator);
        }
 
        //以Cal记录为Base，同步到数据记录中
        protected override void SynchronousTestData()
        {
            // Synchronization needs a current record and at least two records; with fewer, even
            // the base synchronization is skipped.
            if (this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count < 2)
            {
                return;
            }
            // The base step runs before the per-record copy below.
            base.SynchronousTestData();
 
            foreach (var item in this.CalibrationRecords)
            {
                var jjf1262_2010_testdata = item.TestData as JJF1262_2010_TestData;
                // A record whose main test data is not this type is skipped entirely, together
                // with its as-found and as-left data.
                if (jjf1262_2010_testdata == null)
                {
                    continue;
                }
                var jjf1262_2010_asfountdata = item.AsFoundData as JJF1262_2010_TestData;
                if (jjf1262_2010_asfountdata != null)
                {
                    // Every record receives the same set-point summaries from the shared as-found
                    // view model, so all records end up with one common set-point list.
                    var setpoints = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setpoints != null)
                    {
                        // A new collection is built for each record, and the projection is
                        // enumerated again each time.
                        ObservableCollection<SetPointDataBase> sps = new ObservableCollection<SetPointDataBase>(setpoints);
                        jjf1262_2010_asfountdata.TestItemOfIndicator.ImportCommonData(sps);
                    }
 
 
 
                    // Insulation resistance comes from the record's main test data, not from the
                    // view model.
                    jjf1262_2010_asfountdata.TestItemOfInsulationResistance = jjf1262_2010_testdata.TestItemOfInsulationResistance;
                    // The as-found data is given the record's current UUT info, so UUT edits reach
                    // it.
                    item.AsFoundData.UUTInfo = item.UUTInfo;
                }
 
 
 
                // As-left data is handled in the same way as as-found data, but from the as-left
                // view model.
                var jjf1262_2010_aslefttdata = item.AsLeftData as JJF1262_2010_TestData;
                if (jjf1262_2010_aslefttdata != null)
                {
                    var setpoints = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setpoints != null)
                    {
                        ObservableCollection<SetPointDataBase> sps = new ObservableCollection<SetPointDataBase>(setpoints);
                        jjf1262_2010_aslefttdata.TestItemOfIndicator.ImportCommonData(sps);
                    }
 
 
                    jjf1262_2010_aslefttdata.TestItemOfInsulationResistance = jjf1262_2010_testdata.TestItemOfInsulationResistance;
                    item.AsLeftData.UUTInfo = item.UUTInfo;
                }
            }
        }
 
 
        /// <summary>
        /// Status i describes record i, so the status list is indexed in step with
        /// CalibrationRecords.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
            {
                return;
            }
 
            for (int i = 0; i < testDataStatus.Count; i++)
            {
 
                // Null records are skipped.
                if (this.CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept untouched; only missing data is created
                        // and seeded with the shared set points.
                        if (this.CalibrationRecords[i].AsFoundData == null)
                        {
                            // GetNewTestData is built from the record's UUT info, and the cast
                            // below assumes it returns JJF1262_2010_TestData.
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
 
                            var setpoints = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpoints != null)
                            {
                                ObservableCollection<SetPointDataBase> sps = new ObservableCollection<SetPointDataBase>(setpoints);
                                (this.CalibrationRecords[i].AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.ImportCommonData(sps);
                            }
                        }
                    }
                    else
                    {
                        // A false as-found status clears the data and discards any results it
                        // held.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
 
                            var setpoints = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpoints != null)
                            {
                                ObservableCollection<SetPointDataBase> sps = new ObservableCollection<SetPointDataBase>(setpoints);
                                (this.CalibrationRecords[i].AsLeftData as JJF1262_2010_TestData).TestItemOfIndicator.ImportCommonData(sps);
                            }
                        }
                    }
                    else
                    {
                        // A false as-left status likewise discards the as-left data.
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }
 
 
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base result is kept, and the checks below can only turn it false.
            result = base.ValidBaseInfo(ref errorMessage);
 
            // The UUT info must be CheapMetalTCInfo; if it is not, a message is appended and the
            // method returns false at once, skipping the diameter check.
            var info = this.CalRecord.UUTInfo as CheapMetalTCInfo;
            if (info == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
 
            // A diameter that is NaN or negative fails, while zero passes; each message ends with
            // CRLF so that appended messages stay on separate lines.
            if (double.IsNaN(info.TCDiameter) || info.TCDiameter < 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
 
            return result;
        }
 
 
 
 
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // The export goes ahead only after Save(false) succeeds, and any exception inside the
            // try block ends it with no message.
            if (!Save(false))
                return;
            try
            {
                // Expects four ints: UUT index, set-point index, round-trip index and data type; a
                // null collection returns without exporting.
                var infos = (ObservableCollection<int>)SelectionDataInfo;
 
                if (infos == null)
                {
                    return;
                }
                var _UUTIndex = infos[0];
                var _SetpointIndex = infos[1];
                var _RoundTripIndex = infos[2];
                var _TestDataType = infos[3];
 
                CalibrationRecord calibrationRecord = new CalibrationRecord();
                // The new as-found data uses the selected record's UUT info, as-found profile and
                // item config, and the code then relies on it holding set point 0 with round trip
                // 0.
                calibrationRecord.AsFoundData = new JJF1262_2010_TestData(this.CalibrationRecords[_UUTIndex].UUTInfo, this.CalibrationRecords[_UUTIndex].AsFoundData.Profile, this.CalibrationRecords[_UUTIndex].CalibrationInfo.CalibrationItemConfig);
                calibrationRecord.UUTInfo = this.CalibrationRecords[_UUTIndex].UUTInfo;
                calibrationRecord.CalibrationInfo = this.CalibrationRecords[_UUTIndex].CalibrationInfo;
                calibrationRecord.UUTConfiguration = this.CalibrationRecords[_UUTIndex].UUTConfiguration;
                // The flag marks the record as built only to show a calculation process.
                calibrationRecord.JustToShowCalculationProcess = true;
 
                // For example, infos {0,2,1,1} takes record 0, set point 2, round trip 1, and uses
                // its descending reading if one exists, otherwise the ascending one; either
                // reading goes into the ascending slot, and it is always taken from the as-found
                // data.
                if (_TestDataType == 1 && (this.CalibrationRecords[_UUTIndex].AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas[_SetpointIndex].RoundTripSetPointData[_RoundTripIndex].DescSetPointData != null)
                {
                    (calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData =
                    (this.CalibrationRecords[_UUTIndex].AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas[_SetpointIndex].RoundTripSetPointData[_RoundTripIndex].DescSetPointData;
                }
                else
                {
                    (calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData =
                    (this.CalibrationRecords[_UUTIndex].AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas[_SetpointIndex].RoundTripSetPointData[_RoundTripIndex].AscSetPointData;
                }
 
                CalibrationRecordHelper.ExportRecord(calibrationRecord, null);
            }
            catch
            {
            }
        }
 
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so UUTIndex 1 selects record 0.
            var curUUTIndex = this.UUTIndex - 1;
            var record = CalibrationRecords[curUUTIndex];
            if (record == null)
            {
                return;
            }
 
            // The label flag is re-read from the global settings on every refresh.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
 
            var testdata = record.TestData as JJF1262_2010_TestData;
            if (testdata == null)
            {
                return;
            }
            // Maximum and minimum set points bound the horizontal axis. With an empty set-point
            // list the chart is not drawn.
            var maxSetpoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minSetpoint = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxSetpoint == null || minSetpoint == null)
            {
                return;
            }
 
            // uutInfo is null when the UUT info is not CheapMetalTCInfo, and it is passed on
            // unchanged.
            var uutInfo = record.UUTInfo as CheapMetalTCInfo;
 
            // The maximum set point is passed first and the minimum second.
            this.SetTemperatureHorizontalByRange(maxSetpoint.TemperatureSetPoint.Value, minSetpoint.TemperatureSetPoint.Value);
 
            this.SetTemperatureVerticalRangeByAccuracy(uutInfo, testdata);
 
            // The chart parameters are gathered after both axes have been set.
            GetTemperatureErrorChartParameter(record);
 
        }
 
        /// <summary>
        /// Makes the vertical range symmetric about zero from the largest absolute upper tolerance
        /// of max reading error, widened by 2.2; for example, uppers 0.5 and -1.5 give a rate of
        /// 1.5 and a range of -3.3 to 3.3.
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJF1262_2010_TestData testdata)
        {
            var maxSetpoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => System.Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var rate = System.Math.Abs(maxSetpoint.ToleranceOfMaxReadingError.Upper);
 
 
            var tempRate = new Range<double>(-rate, rate);
 
            // All three ranges get the same bounds, which pins the visible vertical range to them.
            this.VerticalRange = new Range<double>(tempRate.Min * 2.2, tempRate.Max * 2.2);
            this.MinVerticalRange = new Range<double>(tempRate.Min * 2.2, tempRate.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(tempRate.Min * 2.2, tempRate.Max * 2.2);
 
            // The axis shows values rather than another axis type.
            this.ChartVerticalAxisType = VerticalAxisType.Value;
        }
    }
}
