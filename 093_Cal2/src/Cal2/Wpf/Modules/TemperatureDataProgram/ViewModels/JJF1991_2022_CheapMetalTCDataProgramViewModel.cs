/*
 * Backs a thermocouple data screen whose records hold JJF1991_2022_TestData and CheapMetalTCInfo
 * device details. InitializeSetPointDatas builds the as-found and as-left set-point view models
 * from the loaded records. SynchronousTestData and InitializeTestDataByTestDataStatus then copy
 * those view models' set-point summaries back into each record, so the view models must exist
 * before either runs. ValidBaseInfo checks the device details before saving, RefreshErrorLineData
 * sizes the error chart, and ExportCalculationProcess exports one chosen reading as a one-point
 * record.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2Chart.Helper;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1991_2022_CheapMetalTCDataProgramViewModel")]
    public class JJF1991_2022_CheapMetalTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        /// <summary>
        /// Set once in the constructor and returned by View; names the view this model is shown in.
        /// </summary>
        private string _View = string.Empty;

        public override string View
        {
            get { return _View; }
        }

        public JJF1991_2022_CheapMetalTCDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";
            // Copies the global switch when the model is built, so later changes to the global
            // value do not reach an existing instance.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }


        public override System.Type TestDataReflectionType
        {
            // The test data type used for records on this screen; the casts to
            // JJF1991_2022_TestData below depend on it.
            get { return typeof(JJF1991_2022_TestData); }
        }


        #region 创建测试记录

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // Runs after the base has set up the new record, so this title replaces any the base
            // set.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CHEAPMETALTC2017");
        }


        public override void CreateByCalibrationRecord(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            // Same as the new-record case, but uses the edit title for records that already exist.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CHEAPMETALTC2017");
        }

        #endregion 创建测试记录

        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to bind, and both test data view models stay as
            // they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
            {
                return;
            }

            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector picks each record's indicator test item from its as-found data. Records
            // whose as-found data is missing or of another type give null.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, (t) => (t.AsFoundData as JJF1991_2022_TestData)?.TestItemOfIndicator);

            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // Same binding for the as-left side, so the two phases keep separate set-point view
            // models.
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, (t) => (t.AsLeftData as JJF1991_2022_TestData)?.TestItemOfIndicator);

        }

        protected override void SynchronousTestData()
        {
            // With no records nothing is synchronized, and the base synchronization is
            // skipped as well.
            if (this.CalRecord == null || this.CalibrationRecords == null || CalibrationRecords.Count == 0)
            {
                return;
            }

            base.SynchronousTestData();

            foreach (var item in CalibrationRecords)
            {
                // A record whose main TestData is not JJF1991_2022_TestData is skipped entirely,
                // even if it has as-found or as-left data.
                var mastertestdata = item.TestData as JJF1991_2022_TestData;
                if (mastertestdata == null)
                {
                    continue;
                }

                var asfoundtestdata = item.AsFoundData as JJF1991_2022_TestData;
                if (asfoundtestdata != null)
                {
                    // Every record gets the same set-point summaries from the shared as-found view
                    // model, so set points entered once apply to all devices.
                    var setpointdatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setpointdatas != null)
                    {
                        var datas = new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(setpointdatas);
                        asfoundtestdata.TestItemOfIndicator.ImportCommonData(datas);
                    }
                    // Assigns the master record's appearance-check item to the as-found data. Both
                    // then refer to the same object rather than to a copy.
                    asfoundtestdata.TestItemOfAppearanceCheck = mastertestdata.TestItemOfAppearanceCheck;

                    // Keeps the as-found data's device info the same as the record's, in case the
                    // device info was replaced while editing.
                    item.AsFoundData.UUTInfo = item.UUTInfo;
                }

                var asleftdata = item.AsLeftData as JJF1991_2022_TestData;
                if (asleftdata != null)
                {
                    // As-left mirror of the as-found step: imports the shared as-left summaries,
                    // then copies the appearance check and device info below.
                    var setpointdatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (setpointdatas != null)
                    {
                        var datas = new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(setpointdatas);
                        asleftdata.TestItemOfIndicator.ImportCommonData(datas);
                    }
                    asleftdata.TestItemOfAppearanceCheck = mastertestdata.TestItemOfAppearanceCheck;

                    item.AsLeftData.UUTInfo = item.UUTInfo;
                }
            }
        }

        protected override void InitializeTestDataByTestDataStatus(System.Collections.ObjectModel.ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
            {
                return;
            }

            for (var i = 0; i < testDataStatus.Count; i++)
            {
                // The status list and CalibrationRecords are read by the same index, so the status
                // list must not be longer than the record list and must be in the same order.
                if (!object.ReferenceEquals(this.CalibrationRecords[i], null))
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept unchanged. New test data is only created
                        // when the slot is empty, and it gets the current set-point summaries.
                        if (object.ReferenceEquals(this.CalibrationRecords[i].AsFoundData, null))
                        {
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            var setpointdatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointdatas != null)
                            {
                                var datas = new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(setpointdatas);
                                (this.CalibrationRecords[i].AsFoundData as JJF1991_2022_TestData).TestItemOfIndicator.ImportCommonData(datas);
                            }
                        }
                    }
                    else
                    {
                        // Turning the as-found flag off throws away that record's as-found data.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (object.ReferenceEquals(this.CalibrationRecords[i].AsLeftData, null))
                        {
                            // As-left mirror: creates data only when missing, seeds it with the
                            // as-left summaries, and clears it when the flag is off.
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            var setpointdatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointdatas != null)
                            {
                                var datas = new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(setpointdatas);
                                (this.CalibrationRecords[i].AsLeftData as JJF1991_2022_TestData).TestItemOfIndicator.ImportCommonData(datas);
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

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool rlt = true;
            // The base result is kept, and the diameter check below can only change it from true
            // to false.
            rlt = base.ValidBaseInfo(ref errorMessage);
            var uutinfo = this.CalRecord.UUTInfo as CheapMetalTCInfo;
            // Without CheapMetalTCInfo there is no diameter to check, so the method stops here and
            // returns false.
            if (uutinfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // A NaN or negative diameter fails the check. Zero passes, for example a diameter of 0
            // leaves the result unchanged.
            if (double.IsNaN(uutinfo.TCDiameter) || uutinfo.TCDiameter < 0)
            {
                rlt = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return rlt;
        }

        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // The record is saved first and the export stops if the save fails.
            if (!this.Save(false))
            {
                return;
            }
            try
            {
                // The selection holds four indexes in order: device, set point, round trip, and
                // grid row.
                var selectionDataInfo = (System.Collections.ObjectModel.ObservableCollection<int>)SelectionDataInfo;
                if (selectionDataInfo == null)
                {
                    return;
                }
                var selectUUTIndex = selectionDataInfo[0];
                var selectedSetPointDataIndex = selectionDataInfo[1];
                var selectedRoundTripIndex = selectionDataInfo[2];
                var selectedGridRowIndex = selectionDataInfo[3];

                var record = new CalibrationRecord();
                // Builds fresh test data from the chosen device's info, as-found profile and item
                // configuration. Its first set point's first round trip then receives the one
                // reading to export.
                record.AsFoundData = new JJF1991_2022_TestData(CalibrationRecords[selectUUTIndex].UUTInfo, CalibrationRecords[selectUUTIndex].AsFoundData.Profile, CalibrationRecords[selectUUTIndex].CalibrationInfo.CalibrationItemConfig);
                record.UUTInfo = CalibrationRecords[selectUUTIndex].UUTInfo;
                record.CalibrationInfo = CalibrationRecords[selectUUTIndex].CalibrationInfo;
                record.UUTConfiguration = CalibrationRecords[selectUUTIndex].UUTConfiguration;
                // Marks the record as only showing the calculation process.
                record.JustToShowCalculationProcess = true;
                // Grid row 1 means the descending reading, when that reading exists. Otherwise the
                // ascending reading is used. Either one goes into the ascending slot of the new
                // record.
                if (selectedGridRowIndex == 1 &&
                    ((JJF1991_2022_TestData)CalibrationRecords[selectUUTIndex].AsFoundData).TestItemOfIndicator.SetPointDatas[selectedSetPointDataIndex].RoundTripSetPointData[selectedRoundTripIndex].DescSetPointData != null)
                {
                    ((JJF1991_2022_TestData)record.AsFoundData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData =
                        ((JJF1991_2022_TestData)CalibrationRecords[selectUUTIndex].AsFoundData).TestItemOfIndicator.SetPointDatas[selectedSetPointDataIndex].RoundTripSetPointData[selectedRoundTripIndex].DescSetPointData;
                }
                else
                {
                    ((JJF1991_2022_TestData)record.AsFoundData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData =
                        ((JJF1991_2022_TestData)CalibrationRecords[selectUUTIndex].AsFoundData).TestItemOfIndicator.SetPointDatas[selectedSetPointDataIndex].RoundTripSetPointData[selectedRoundTripIndex].AscSetPointData;
                }

                // Any exception during selection or export is caught below and ignored, so nothing
                // is exported and no message is shown.
                CalibrationRecordHelper.ExportRecord(record, null);
            }
            catch { }



        }


        public override void RefreshErrorLineData()
        {
            // UUTIndex counts from 1, so UUTIndex 1 reads the first record.
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            if (record == null)
            {
                return;
            }

            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            var uutinfo = record.UUTInfo as CheapMetalTCInfo;
            var testdata = record.TestData as JJF1991_2022_TestData;
            if (testdata == null)
            {
                return;
            }
            // The highest and lowest temperature set points give the horizontal chart range. For
            // set points of 100, 400 and 1000, the range passed is 1000 to 100.
            var maxSetPointData = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minSetPointData = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            // An empty set-point list gives no range, so the chart is left unchanged.
            if (maxSetPointData == null || minSetPointData == null)
            {
                return;
            }

            this.SetTemperatureHorizontalByRange(maxSetPointData.TemperatureSetPoint.Value, minSetPointData.TemperatureSetPoint.Value);

            // Calls the overload that takes the device info, not the single-argument method
            // declared below.
            this.SetTemperatureVerticalRangeByAccuracy(uutinfo, testdata);

            // Chart parameters are computed last, after both axis ranges have been set.
            this.GetTemperatureErrorChartParameter(record);
        }

        public void SetTemperatureVerticalRangeByAccuracy(Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData testdata)
        {
            // Uses the set point whose upper maximum-reading-error tolerance has the largest
            // absolute value, so the chart fits the widest tolerance.
            var setpointdata = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var setpoint = Math.Abs(setpointdata.ToleranceOfMaxReadingError.Upper);
            var accuracyrange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-setpoint, setpoint);
            // The axis spans 2.2 times the tolerance on each side. For example, an upper tolerance
            // of 1.5 gives -3.3 to 3.3, and the minimum and maximum ranges below are fixed to the
            // same span.
            this.VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(accuracyrange.Min * 2.2, accuracyrange.Max * 2.2);
            this.MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(accuracyrange.Min * 2.2, accuracyrange.Max * 2.2);
            this.MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(accuracyrange.Min * 2.2, accuracyrange.Max * 2.2);
            this.ChartVerticalAxisType = VerticalAxisType.Value;
        }
    }
}
