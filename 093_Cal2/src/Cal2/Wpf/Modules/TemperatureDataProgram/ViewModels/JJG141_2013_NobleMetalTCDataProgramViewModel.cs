/*
 * Builds the data-entry view model for noble-metal thermocouple calibration records whose test
 * data is JJG141_2013_TestData; the class is exported by name and a new instance is created for
 * each import. The base class loads one or more CalibrationRecords and calls the overridden hooks
 * here. InitializeSetPointDatas builds the shared as-found and as-left indicator view models.
 * SynchronousTestData then pushes their set points, the appearance check and the electrode
 * diameter into every record's test data. UUTInfoChange sends the diameter the other way, from the
 * UUT info into the test data. Validation, calculation-process export and error-chart scaling each
 * work on the selected record.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using System.Diagnostics.Contracts;
using Cal2.Wpf.Business;
using Cal2Chart.Helper;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    ///  ExportViewModel exports this class as a ViewModel, and gives this ViewModel a name
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG141_2013_NobleMetalTCDataProgramViewModel")]
    public class JJG141_2013_NobleMetalTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        /// <summary>
        /// Returns the view key fixed in the constructor, which the base class uses to locate the
        /// matching view.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        private string _View = string.Empty;

        /// <summary>
        /// Names the concrete test data type the base reflects over when it builds or reads test
        /// items.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG141_2013_TestData); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG141_2013_NobleMetalTCDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG141_2013_NobleMetalTCDataProgramView";

            #region

            // The global flag is read once, when the instance is built, so later changes to
            // GlobalParam do not reach an open screen.
            this.IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;

            #endregion

        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first so that the new-record title set next replaces any title
            // the base assigns.
            base.InitializeCalibrationRecord(record);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_NOBLEMETALTC");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // The edit title replaces the base title in the same way as the new-record path does.
            base.CreateByCalibrationRecord(records);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_NOBLEMETALTC");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records the view models are not rebuilt and keep whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // Each selector picks one record's indicator item; the null-conditional yields null
            // for records whose as-found data is missing or of another test data type.
            this.AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, (t) => (t.AsFoundData as JJG141_2013_TestData)?.TestItemOfIndicator);
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, (t) => (t.AsLeftData as JJG141_2013_TestData)?.TestItemOfIndicator);
        }

        /// <summary>
        /// 联动赋值
        /// </summary>
        protected override void SynchronousTestData()
        {
            // With fewer than two records there is no cross-record sync, and only the electrode
            // diameter is copied into the UUT info. For example, one record with the diameter item
            // checked and a value of 0.5 sets TCDiameter to 0.5 and returns.
            if (this.CalRecord == null || CalibrationRecords == null) return;

            if (this.CalibrationRecords.Count < 2)
            {
                //检测校准表孔径
                var testdata = this.CalRecord.TestData as JJG141_2013_TestData;
                if (testdata != null && this.CalRecord.UUTInfo is NobleMetalTCInfo)
                {
                    // An unchecked diameter item leaves TCDiameter as it is.
                    if (testdata.TestItemOfElectrodeDiameter.IsCheck)
                        (this.CalRecord.UUTInfo as NobleMetalTCInfo).TCDiameter = testdata.TestItemOfElectrodeDiameter.Value;
                }

                return;
            }

            // With two or more records the base sync runs before the per-record copying below.
            base.SynchronousTestData();

            // For each record, the values entered on its TestData are assigned into both its
            // as-found and its as-left data. The set-point summaries from the shared view models
            // are imported into every record's indicator item.
            foreach (var calRecord in CalibrationRecords)
            {
                //检测校准表孔径
                var testdata = calRecord.TestData as JJG141_2013_TestData;
                if (testdata != null)
                {
                    if (testdata.TestItemOfElectrodeDiameter.IsCheck)
                        (calRecord.UUTInfo as NobleMetalTCInfo).TCDiameter = testdata.TestItemOfElectrodeDiameter.Value;

                    var asFoundData = calRecord.AsFoundData as JJG141_2013_TestData;

                    if (asFoundData != null)
                    {
                        //温度显示装置误差
                        var data = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        // The summaries are wrapped in a new ObservableCollection because
                        // ImportCommonData takes that type.
                        if (data != null)
                        {
                            var obversableData = new ObservableCollection<SetPointDataBase>(data);
                            asFoundData.TestItemOfIndicator.ImportCommonData(obversableData);
                        }

                        //外观检查
                        asFoundData.TestItemOfAppearanceCheck = testdata.TestItemOfAppearanceCheck;

                        //校准表孔径
                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                        // The as-found data receives the record's UUT info before its diameter
                        // item, so both carry the same values.
                        asFoundData.TestItemOfElectrodeDiameter = testdata.TestItemOfElectrodeDiameter;
                    }

                    var asLeftData = calRecord.AsLeftData as JJG141_2013_TestData;
                    if (asLeftData != null)
                    {
                        //温度显示装置误差
                        var data = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (data != null)
                        {
                            var addData = new ObservableCollection<SetPointDataBase>(data);
                            asLeftData.TestItemOfIndicator.ImportCommonData(addData);
                        }

                        //外观检查
                        asLeftData.TestItemOfAppearanceCheck = testdata.TestItemOfAppearanceCheck;

                        //校准表孔径
                        calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                        // The as-left branch mirrors the as-found one, drawing its set points from
                        // the as-left view model.
                        asLeftData.TestItemOfElectrodeDiameter = testdata.TestItemOfElectrodeDiameter;
                    }

                }
            }



        }

        /// <summary>
        /// testDataStatus is indexed in parallel with CalibrationRecords, so the records list must
        /// hold at least as many entries as the status list.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null) return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    // When as-found data is requested and missing, it is created and seeded.
                    // Existing as-found data is kept untouched, and unrequested data is cleared.
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (this.CalibrationRecords[i].AsFoundData == null)
                        {
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            // Set points come from the as-found view model and fall back to the
                            // as-left one when it has none. If both are empty, the new indicator
                            // item stays as GetNewTestData built it.
                            var data = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (data == null || data.Count() == 0)
                            {
                                data = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            }
                            if (data != null && data.Count() > 0)
                            {
                                var obversableData = new ObservableCollection<SetPointDataBase>(data);
                                (this.CalibrationRecords[i].AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.ImportCommonData(obversableData);
                            }
                        }
                    }
                    else
                    {
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    // The as-left branch mirrors the as-found one, trying the as-left set points
                    // first and then the as-found ones.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            var data = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (data == null || data.Count() == 0)
                            {
                                data = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            }
                            if (data != null && data.Count() > 0)
                            {
                                var obversableData = new ObservableCollection<SetPointDataBase>(data);
                                (this.CalibrationRecords[i].AsLeftData as JJG141_2013_TestData).TestItemOfIndicator.ImportCommonData(obversableData);
                            }
                        }

                    }
                    else
                    {
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the base handling and copies TCDiameter from the UUT info into the diameter
        /// item of each existing test data. This is the reverse of the copy done in
        /// SynchronousTestData.
        /// </summary>
        protected override void UUTInfoChange(CalibrationRecord calRecord)
        {
            base.UUTInfoChange(calRecord);

            if (calRecord == null || calRecord.UUTInfo == null) return;
            var asFoundData = calRecord.AsFoundData as JJG141_2013_TestData;
            if (asFoundData != null)
            {
                asFoundData.TestItemOfElectrodeDiameter.Value = (calRecord.UUTInfo as NobleMetalTCInfo).TCDiameter;
            }

            var asLeftData = calRecord.AsLeftData as JJG141_2013_TestData;
            if (asLeftData != null)
            {
                asLeftData.TestItemOfElectrodeDiameter.Value = (calRecord.UUTInfo as NobleMetalTCInfo).TCDiameter;
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;
            // The base result seeds isValid, and messages from the base check stay in
            // errorMessage.
            isValid = base.ValidBaseInfo(ref errorMessage);

            var uutInfo = this.CalRecord.UUTInfo as NobleMetalTCInfo;
            // A missing or non-noble-metal UUT info returns false at once, so the diameter check
            // is skipped.
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            // NaN and negative diameters fail, while zero passes.
            if (double.IsNaN(uutInfo.TCDiameter) || uutInfo.TCDiameter < 0)
            {
                isValid = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString(
                        "LANG_UUT_TC_ELECTRODEDIAMETER") +
                    LanguageHelper.Instance.GetString(
                        "LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }

        /// <summary>
        /// The current data must be saved first, so a failed save ends the export before anything
        /// is built.
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            if (!this.Save(false))
                return;

            try
            {
                // The selection is read as four integers: record index, set point index,
                // round-trip index and round type.
                var selectionData = (ObservableCollection<int>)SelectionDataInfo;

                if (selectionData == null) return;
                int idx = selectionData[0];
                int metroindex = selectionData[1];
                int roundIndex = selectionData[2];
                int roundType = selectionData[3];

                var record = new CalibrationRecord();
                // A new test data is built from the selected record's UUT info, profile and item
                // config. One chosen reading is then placed into its first set point's first round
                // trip.
                record.AsFoundData = new JJG141_2013_TestData(this.CalibrationRecords[idx].UUTInfo, this.CalibrationRecords[idx].AsFoundData.Profile, this.CalibrationRecords[idx].CalibrationInfo.CalibrationItemConfig);
                record.UUTInfo = this.CalibrationRecords[idx].UUTInfo;
                record.CalibrationInfo = this.CalibrationRecords[idx].CalibrationInfo;
                record.UUTConfiguration = this.CalibrationRecords[idx].UUTConfiguration;

                #region
                record.JustToShowCalculationProcess = true;
                (record.AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].CycleIndex = roundIndex;
                // Round type 1 takes the descending reading when one exists; any other type, or a
                // missing descending reading, takes the ascending one. For example, the selection
                // {0, 2, 1, 1} copies the descending data of record 0, set point 2, round trip 1.
                if (roundType == 1 && (this.CalibrationRecords[idx].AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[metroindex].RoundTripSetPointData[roundIndex].DescSetPointData != null)
                {
                    (record.AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (this.CalibrationRecords[idx].AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[metroindex].RoundTripSetPointData[roundIndex].DescSetPointData;
                }
                else
                {
                    (record.AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (this.CalibrationRecords[idx].AsFoundData as JJG141_2013_TestData).TestItemOfIndicator.SetPointDatas[metroindex].RoundTripSetPointData[roundIndex].AscSetPointData;
                }
                #endregion

                // An exception anywhere in the try block is caught here and does not reach the
                // caller.
                CalibrationRecordHelper.ExportRecord(record, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// UUTIndex is one-based, so a UUTIndex of 1 selects the first record.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            CalibrationRecord calibrationRecord = this.CalibrationRecords[this.UUTIndex - 1];
            if (calibrationRecord == null)
                return;
            // The label flag is re-read from the global settings on every refresh.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            var uutInfo = calibrationRecord.UUTInfo as NobleMetalTCInfo;

            var testdata = calibrationRecord.TestData as JJG141_2013_TestData;
            if (testdata == null)
                return;

            // The horizontal axis spans the lowest to the highest temperature set point. With no
            // set points both lookups return null and the chart is left as it is.
            var maxSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxSetPoint == null || minSetPoint == null)
                return;

            // The highest set point is passed first and the lowest second. For example, set points
            // of 600, 1000 and 1200 give 1200 and 600.
            this.SetTemperatureHorizontalByRange(maxSetPoint.TemperatureSetPoint.Value, minSetPoint.TemperatureSetPoint.Value);
            // This call uses the two-argument overload, which also takes the UUT info.
            this.SetTemperatureVerticalRangeByAccuracy(uutInfo, testdata);
            this.GetTemperatureErrorChartParameter(calibrationRecord);
        }

        /// <summary>
        /// Sizes the vertical axis from the largest absolute upper tolerance among the indicator
        /// set points.
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJG141_2013_TestData testdata)
        {
            var maxToleranceSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            double limit = Math.Abs(maxToleranceSetPoint.ToleranceOfMaxReadingError.Upper);
            var range = new Range<double>(-limit, limit);
            // The symmetric span is widened by 2.2. For example, an upper tolerance of -1.5 gives
            // a limit of 1.5 and a range from -3.3 to 3.3. The visible, minimum and maximum
            // vertical ranges all receive that same span.
            this.VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.ChartVerticalAxisType = VerticalAxisType.Value;
        }
    }
}
