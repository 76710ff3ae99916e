/*
 * Manages a data-entry screen for thermocouple calibration records whose test data is
 * JJG368_2000_TestData. InitializeSetPointDatas builds shared as-found and as-left set point
 * editors from the indicator test item of the loaded records. SynchronousTestData and
 * InitializeTestDataByTestDataStatus then push the editors' set point summaries into each record's
 * as-found and as-left copies, so both read the editors that InitializeSetPointDatas creates. The
 * class also validates the electrode diameter, exports one chosen reading as a calculation-process
 * record and sizes the error chart around the current record's set points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared means the composition container gives every importer its own instance, so editors
    /// and records are not shared between open screens.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG368_2000_TTCDataProgramViewModel")]
    public class JJG368_2000_TTCDataProgramViewModel : TCDataProgramViewModelBase
    {

        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Every cast in this class targets this same type, so records holding any other test data
        /// type are skipped or yield null.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG368_2000_TestData);
            }
        }

        private string _View = string.Empty;
 
        public JJG368_2000_TTCDataProgramViewModel()
        {
            _View = @"Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";
            // The flag is copied once here, so a later change to the global setting does not reach
            // an instance that already exists.
            this.IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        #region

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // A new record gets the "new" title, while CreateByCalibrationRecord sets the "edit"
            // title; both assign after the base call returns.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_COPPERNICKELTC");
        }
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_COPPERNICKELTC");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records the editors are not rebuilt and keep whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
            {
                return;
            }
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector uses a null-conditional, so a record whose as-found data is missing or
            // of another type yields null instead of throwing.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(
                CalibrationRecords,
                t => (t.AsFoundData as JJG368_2000_TestData)?.TestItemOfIndicator);
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(
                CalibrationRecords,
                t => (t.AsLeftData as JJG368_2000_TestData)?.TestItemOfIndicator);
        }

        protected override void SynchronousTestData()
        {
            // Synchronization runs only when at least two records are loaded; with one record
            // neither the base step nor the copying below happens.
            if (this.CalRecord != null && CalibrationRecords != null && CalibrationRecords.Count >= 2)
            {
                base.SynchronousTestData();
                foreach (var record in this.CalibrationRecords)
                {
                    if (record.TestData is JJG368_2000_TestData)
                    {
                        if (record.AsFoundData is JJG368_2000_TestData asfound)
                        {
                            // The editor is shared across records, so every record receives the
                            // same list of set point summaries, wrapped in a new collection before
                            // import.
                            var thasfoundSetpointdata = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (thasfoundSetpointdata != null)
                            {
                                ObservableCollection<SetPointDataBase> tempData = new ObservableCollection<SetPointDataBase>(thasfoundSetpointdata);
                                asfound.TestItemOfIndicator.ImportCommonData(tempData);
                            }

                            // The appearance check entered on the record's main test data is
                            // carried into the as-found copy, and the UUT info is realigned so
                            // both copies describe the same gauge.
                            asfound.TestItemOfAppearanceCheck = (record.TestData as JJG368_2000_TestData).TestItemOfAppearanceCheck;

                            record.AsFoundData.UUTInfo = record.UUTInfo;
                        }
                        if (record.AsLeftData is JJG368_2000_TestData asleftdata)
                        {
                            var thasleftSetpointdata = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (thasleftSetpointdata != null)
                            {
                                ObservableCollection<SetPointDataBase> tempData = new ObservableCollection<SetPointDataBase>(thasleftSetpointdata);
                                asleftdata.TestItemOfIndicator.ImportCommonData(tempData);
                            }

                            // Same copying as for as-found, using the as-left editor's set points.
                            asleftdata.TestItemOfAppearanceCheck = (record.TestData as JJG368_2000_TestData).TestItemOfAppearanceCheck;

                            record.AsLeftData.UUTInfo = record.UUTInfo;
                        }
                    }
                }  
            }
        }

        /// <summary>
        /// Status i applies to record i, so CalibrationRecords must hold at least as many entries
        /// as testDataStatus. Existing test data is kept as is, missing data is created only when
        /// its flag is set, and a cleared flag discards the data.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null) return;
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The fresh test data is seeded with the editor's current set points,
                            // so it starts with the same set point list as the other records.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            IEnumerable<SetPointDataBase> tempData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (tempData != null)
                            {
                                ObservableCollection<SetPointDataBase> ts = new ObservableCollection<SetPointDataBase>(tempData);

                                (CalibrationRecords[i].AsFoundData as JJG368_2000_TestData)?.TestItemOfIndicator.ImportCommonData(ts);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the flag drops any entered as-found data for this record.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            IEnumerable<SetPointDataBase> tempData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (tempData != null)
                            {
                                ObservableCollection<SetPointDataBase> ts = new ObservableCollection<SetPointDataBase>(tempData);

                                (CalibrationRecords[i].AsLeftData as JJG368_2000_TestData)?.TestItemOfIndicator.ImportCommonData(ts);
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
        #endregion

        #region 校验之前的方式

        /// <summary>
        /// Messages accumulate in errorMessage, one line per failed rule. Missing or wrongly typed
        /// UUT info returns false at once, and otherwise the result is false if the base check or
        /// the diameter check fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool valid = true;
            valid = base.ValidBaseInfo(ref errorMessage);
            CheapMetalTCInfo uutInfo = this.CalRecord.UUTInfo as CheapMetalTCInfo;
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // Zero is accepted; only NaN or a negative value fails. For example, TCDiameter -0.5
            // appends the message and returns false, while 0 passes.
            if (double.IsNaN(uutInfo.TCDiameter) || uutInfo.TCDiameter < 0)
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return valid;
        }
        #endregion
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Nothing is exported unless saving succeeds first.
            if (Save(false) == false) return;
            try
            {
                // The selection carries four indices: record, set point, round and direction. Any
                // exception in the block, such as a failed cast or an index out of range, ends the
                // export with no message.
                ObservableCollection<int> SelectionDataCollection = (ObservableCollection<int>)SelectionDataInfo;
                if (SelectionDataCollection == null) return;
                int dataIndex = SelectionDataCollection[0];//UUT校验数据组
                int SetPointIndex = SelectionDataCollection[1];//温度

                int RoundIndex = SelectionDataCollection[2];//第几次
                int AscOrDesc = SelectionDataCollection[3];//升降

                CalibrationRecord tempRecord = new CalibrationRecord();
                // The temporary record gets fresh test data built from the chosen record's UUT,
                // profile and item configuration, and its JustToShowCalculationProcess flag marks
                // it for showing the calculation only.
                tempRecord.AsFoundData = new JJG368_2000_TestData(CalibrationRecords[dataIndex].UUTInfo, CalibrationRecords[dataIndex].AsFoundData.Profile, CalibrationRecords[dataIndex].CalibrationInfo.CalibrationItemConfig);
                tempRecord.UUTInfo = CalibrationRecords[dataIndex].UUTInfo;
                tempRecord.CalibrationInfo = CalibrationRecords[dataIndex].CalibrationInfo;
                tempRecord.UUTConfiguration = CalibrationRecords[dataIndex].UUTConfiguration;
                tempRecord.JustToShowCalculationProcess = true;
                // Direction 1 picks the descending reading when one exists; any other value, or a
                // missing descending reading, falls back to ascending. For example, selection {0,
                // 2, 1, 1} takes record 0, set point 2, round 1, descending. The reading always
                // lands in the ascending slot of the first set point and first round of the
                // temporary record.
                if (AscOrDesc == 1 && ((CalibrationRecords[dataIndex].AsFoundData as JJG368_2000_TestData).TestItemOfIndicator.SetPointDatas[SetPointIndex].RoundTripSetPointData[RoundIndex].DescSetPointData) != null)
                {
                    (tempRecord.AsFoundData as JJG368_2000_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[dataIndex].AsFoundData as JJG368_2000_TestData).TestItemOfIndicator.SetPointDatas[SetPointIndex].RoundTripSetPointData[RoundIndex].DescSetPointData;
                }
                else
                {
                    (tempRecord.AsFoundData as JJG368_2000_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[dataIndex].AsFoundData as JJG368_2000_TestData).TestItemOfIndicator.SetPointDatas[SetPointIndex].RoundTripSetPointData[RoundIndex].AscSetPointData;
                }
                

                CalibrationRecordHelper.ExportRecord(tempRecord, null);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 获取绘图信息
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so 1 selects the first record.
            var record = this.CalibrationRecords[UUTIndex - 1];
            if (record == null) return;
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var data = record.TestData as JJG368_2000_TestData;

            if (data == null) return;

            // The horizontal axis spans the lowest to the highest temperature set point. With no
            // set points the chart is not drawn.
            var maxData = data.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minData = data.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxData == null || minData == null) return;
            var gauge = record.UUTInfo as CheapMetalTCInfo;
            // The highest set point is passed first and the lowest second.
            SetTemperatureHorizontalByRange(maxData.TemperatureSetPoint.Value, minData.TemperatureSetPoint.Value);
            SetTemperatureVerticalRangeByAccuracy(gauge, data);
            GetTemperatureErrorChartParameter(record);
        }

        /// <summary>
        /// The vertical axis is symmetric around zero at 2.2 times the largest absolute upper
        /// tolerance of maximum reading error. For example, tolerances of 0.8 and -1.5 upper give
        /// 1.5, so the range is -3.3 to 3.3. Current, minimum and maximum ranges get the same
        /// bounds, and at least one set point is expected.
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJG368_2000_TestData testdata)
        {
            var maxData = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var maxAccuracy = Math.Abs(maxData.ToleranceOfMaxReadingError.Upper);
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> range = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-maxAccuracy, maxAccuracy);
            this.VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            this.ChartVerticalAxisType = Cal2Chart.Helper.VerticalAxisType.Value;
        }
    }
}
