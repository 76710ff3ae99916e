/*
 * Provides the view model for a temperature data-program screen that edits calibration records
 * whose test data is JJF1637_2017_TestData and whose unit info is CheapMetalTCInfo, building on
 * TCDataProgramViewModelBase. It creates separate as-found and as-left set-point view models from
 * the loaded records. When data is synchronized or newly created, it pushes their shared set-point
 * summaries back into each record's as-found and as-left indicator items. It also checks the
 * unit's electrode diameter, exports a single set-point reading as a standalone record to show the
 * calculation, and sizes the error chart from set-point temperatures and tolerances. The sync and
 * status methods read the as-found and as-left view models that InitializeSetPointDatas creates.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using SetPointData = Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using System.Collections.ObjectModel;

#endregion //Using Directives

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// ViewModels for Cal2DataProgram_JJF1637_2017_CheapMetalTCDataProgramViewModel.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_JJF1637_2017_CheapMetalTCDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJF1637_2017_CheapMetalTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        #region Public Property

        public override string View
        {
            get { return _View; }
        }

        public override Type TestDataReflectionType
        {
            get { return typeof(JJF1637_2017_TestData); }
        }

        #endregion //Public Property

        #region Private Field

        /// <summary>
        /// Name of the view shown for this program; it is set once in the constructor and returned
        /// by View.
        /// </summary>
        private string _View = string.Empty;

        #endregion Private Field

        /// <summary>
        /// Fixes the view name and copies the export-calculation switch from the global parameters,
        /// so the option follows the application setting at the time the view model is built.
        /// </summary>
        public JJF1637_2017_CheapMetalTCDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";

            //read gobal parameter setting
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        /// <summary>
        /// Lets the base load the record first, then sets the title for a new record; the edit path
        /// in CreateByCalibrationRecord sets a different title string after its own base call.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CHEAPMETALTC2017");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CHEAPMETALTC2017");
        }

        /// <summary>
        /// Does nothing when no records are loaded. Each selector returns null for a record whose
        /// as-found or as-left data is not JJF1637_2017_TestData, so such a record contributes no
        /// indicator item to that view model.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            //As found
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var jjf_2017TD = t.AsFoundData as JJF1637_2017_TestData;
                return jjf_2017TD == null ? null : jjf_2017TD.TestItemOfIndicator;
            });

            //As left
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, t =>
            {
                var jjf_2017TD = t.AsLeftData as JJF1637_2017_TestData;
                return jjf_2017TD == null ? null : jjf_2017TD.TestItemOfIndicator;
            });
        }

        /// <summary>
        /// Runs only when a current record exists and at least two records are loaded; with fewer,
        /// nothing is synced here, not even the base step. For each record with JJF1637 test data,
        /// the summaries from the shared as-found and as-left set-point lists are imported into
        /// that record's own indicator items, and the appearance check and unit info are copied
        /// onto both data sets.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord != null && CalibrationRecords != null && CalibrationRecords.Count >= 2)
            {
                base.SynchronousTestData();

                foreach (var record in CalibrationRecords)
                {
                    var jjf_2017TD = record.TestData as JJF1637_2017_TestData;
                    if (jjf_2017TD != null)
                    {
                        var asFound = record.AsFoundData as JJF1637_2017_TestData;
                        if (asFound != null)
                        {
                            // SetPointSummaryInfo is taken from each entry of the shared list and
                            // placed in a new collection before being imported.
                            IEnumerable<SetPointData.SetPointDataBase> setPointCmonData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointCmonData != null)
                            {
                                var updateData = new ObservableCollection<SetPointData.SetPointDataBase>(setPointCmonData);
                                asFound.TestItemOfIndicator.ImportCommonData(updateData);
                            }

                            //temperature data save appearance check data
                            asFound.TestItemOfAppearanceCheck = jjf_2017TD.TestItemOfAppearanceCheck;
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                        }

                        var asLeft = record.AsLeftData as JJF1637_2017_TestData;
                        if (asLeft != null)
                        {
                            IEnumerable<SetPointData.SetPointDataBase> setPointCmonData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointCmonData != null)
                            {
                                var updateData = new ObservableCollection<SetPointData.SetPointDataBase>(setPointCmonData);
                                asLeft.TestItemOfIndicator.ImportCommonData(updateData);
                            }

                            //temperature data save appearance check data
                            asLeft.TestItemOfAppearanceCheck = jjf_2017TD.TestItemOfAppearanceCheck;
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assumes CalibrationRecords has at least as many entries as testDataStatus, since both
        /// are indexed by i. A set flag creates test data only when none exists, seeding its
        /// indicator item from the shared set-point summaries; existing data is kept as is. A clear
        /// flag discards that data set.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The new data is built from the record's unit info, and the cast
                            // below expects it to be JJF1637_2017_TestData.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            IEnumerable<SetPointData.SetPointDataBase> setPointCmonData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointCmonData != null)
                            {
                                var updateData = new ObservableCollection<SetPointData.SetPointDataBase>(setPointCmonData);
                                (CalibrationRecords[i].AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.ImportCommonData(updateData);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            IEnumerable<SetPointData.SetPointDataBase> setPointCmonData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointCmonData != null)
                            {
                                var updateData = new ObservableCollection<SetPointData.SetPointDataBase>(setPointCmonData);
                                (CalibrationRecords[i].AsLeftData as JJF1637_2017_TestData).TestItemOfIndicator.ImportCommonData(updateData);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the base result, then adds the checks for this program. Unit info that is
        /// missing or not CheapMetalTCInfo ends validation at once with false. Otherwise a NaN or
        /// negative electrode diameter fails, while zero passes. Messages are appended, each ending
        /// in a line break, so several failures build up in errorMessage.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // check record base info
            result = base.ValidBaseInfo(ref errorMessage);

            var uutInfo = CalRecord.UUTInfo as CheapMetalTCInfo;
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            if (Double.IsNaN(uutInfo.TCDiameter) || (uutInfo.TCDiameter < 0))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// Saves first and stops if saving fails. SelectionDataInfo must be an
        /// ObservableCollection&lt;int&gt; of four indices: unit, set point, round trip and table.
        /// The chosen reading is copied into the first set point of a fresh as-found record flagged
        /// JustToShowCalculationProcess, which is then passed to the export helper. Any exception
        /// thrown while building or exporting is caught, and the method returns without reporting
        /// it.
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            if (!Save(false))
                return;

            try
            {
                var item = SelectionDataInfo as ObservableCollection<int>;
                if (item == null)
                    return;

                var uutIndex = item[0]; // uut index
                var setPointIndex = item[1];    // setpoint index
                var roundTripIndex = item[2];   // roudtrip index
                var tableIndex = item[3];   // 是否是第一个标，0--第一个标，1---正行程，2--逆行程

                var record = new CalibrationRecord();
                // The new test data is built from the source record's unit info, as-found profile
                // and item configuration, so it follows the same setup as the original.
                record.AsFoundData = new JJF1637_2017_TestData(CalibrationRecords[uutIndex].UUTInfo, CalibrationRecords[uutIndex].AsFoundData.Profile, CalibrationRecords[uutIndex].CalibrationInfo.CalibrationItemConfig);
                record.UUTInfo = CalibrationRecords[uutIndex].UUTInfo;
                record.CalibrationInfo = CalibrationRecords[uutIndex].CalibrationInfo;
                record.UUTConfiguration = CalibrationRecords[uutIndex].UUTConfiguration;
                record.JustToShowCalculationProcess = true;

                // When tableIndex is 1 and a descending reading is present, the descending reading
                // is exported. Every other case, including tableIndex 1 with no descending
                // reading, exports the ascending one, and either way the reading lands in the Asc
                // slot of the new record. Example: indices 0,2,1,1 take set point 2, round trip 1
                // of unit 0 and export its descending reading if it is set.
                if (tableIndex == 1 && (CalibrationRecords[uutIndex].AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas[setPointIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData != null)
                {
                    (record.AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[uutIndex].AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas[setPointIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData;
                }
                else
                {
                    (record.AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[uutIndex].AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas[setPointIndex].RoundTripSetPointData[roundTripIndex].AscSetPointData;
                }

                CalibrationRecordHelper.ExportRecord(record, null);
            }
            catch
            {

            }
        }

        /// <summary>
        /// UUTIndex is one-based, so a UUTIndex of 1 reads CalibrationRecords[0]. Sets the
        /// horizontal range from set-point temperatures and the vertical range from the unit info
        /// and test data, then loads the error-chart parameters for that record.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            var tempRecord = CalibrationRecords[UUTIndex - 1];
            if (tempRecord == null)
                return;

            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            var temperatureUUTInfo = tempRecord.UUTInfo as CheapMetalTCInfo;
            var temperatrueTestData = tempRecord.TestData as JJF1637_2017_TestData;
            if (temperatrueTestData == null)
                return;

            // Horizontal range runs from the lowest to the highest set-point temperature; with no
            // set points the chart is not drawn.
            var tempMax = temperatrueTestData.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var tempMin = temperatrueTestData.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (tempMax == null || tempMin == null)
                return;
            // The maximum temperature is passed before the minimum.
            SetTemperatureHorizontalByRange(tempMax.TemperatureSetPoint.Value, tempMin.TemperatureSetPoint.Value);

            SetTemperatureVerticalRangeByAccuracy(temperatureUUTInfo, temperatrueTestData);

            GetTemperatureErrorChartParameter(tempRecord);
        }

        /// <summary>
        /// Makes the vertical range symmetric around zero, at 2.2 times the largest absolute upper
        /// tolerance of maximum reading error. Example: upper limits of 0.8 and -1.5 give maxValue
        /// 1.5 and a range of -3.3 to 3.3. The current, minimum and maximum vertical ranges all get
        /// that same span, and the axis shows plain values. RefreshErrorLineData calls the
        /// two-argument version instead of this one.
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJF1637_2017_TestData testdata)
        {
            var tempSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            double maxValue = Math.Abs(tempSetPoint.ToleranceOfMaxReadingError.Upper);

            Range<double> temp = new Range<double>(-maxValue, maxValue);

            VerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
            MinVerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
            MaxVerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
            ChartVerticalAxisType = VerticalAxisType.Value;
        }
    }
}
