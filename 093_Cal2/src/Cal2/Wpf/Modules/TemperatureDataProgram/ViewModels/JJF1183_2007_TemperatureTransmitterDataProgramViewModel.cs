/*
 * Serves as the view model for editing JJF1183_2007 temperature-transmitter calibration data, for
 * one or more calibration records. InitializeCalRecord reads the electric-signal flag from the
 * unit's info. InitializeSetPointDatas builds one as-found and one as-left setpoint view model
 * from the indicator test items of every record. SynchronousTestData and
 * InitializeTestDataByTestDataStatus then push those shared setpoints into each record's as-found
 * and as-left data. SynchronousTestData also copies the common check items into that data.
 * RefreshErrorLineData sizes the error chart from the selected record's lowest and highest
 * temperature setpoints.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1183_2007_TemperatureTransmitterDataProgramViewModel")]
    public class JJF1183_2007_TemperatureTransmitterDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Holds the name of the view to display. The constructor sets it once and the View
        /// override returns it.
        /// </summary>
        private string _View = string.Empty;

        public override string View
        {
            get { return _View; }
        }

        private bool _IsElectricSignalData = false;

        /// <summary>
        /// Mirrors the electric-signal flag of the current unit's transmitter info. It is refreshed
        /// each time InitializeCalRecord runs.
        /// </summary>
        public bool IsElectricSignalData
        {
            get
            {
                return _IsElectricSignalData;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsElectricSignalData, value, "IsElectricSignalData");
            }
        }

        /// <summary>
        /// Gives the concrete test-data type this view model works with, so that the base class can
        /// handle JJF1183_2007_TestData.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1183_2007_TestData);
            }
        }

        #region 构造函数

        public JJF1183_2007_TemperatureTransmitterDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG1183_2007_TemperatureTransmitterDataProgramView";
        }

        #endregion


        #region 公共方法

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // The title is set after the base call returns, so it shows the new-record caption.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TEMPERATURETRANSMITTER");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            // Uses the edit caption, because this path opens records that already exist.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TEMPERATURETRANSMITTER");
        }

        protected override void InitializeCalRecord()
        {
            base.InitializeCalRecord();

            TemperatureTransmitterInfo info = this.CalRecord.UUTInfo as TemperatureTransmitterInfo;
            // Falls back to false when the unit info is missing or is not a
            // TemperatureTransmitterInfo.
            this.IsElectricSignalData = (info != null ? info.IsElectricSignalData : false);
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to build, and both setpoint view models keep their
            // previous values.
            if (this.CalibrationRecords == null || this.CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // For each record, the selector returns the indicator test item of its as-found data.
            // It returns null when the record has no JJF1183_2007 as-found data, and Initialize
            // receives that null.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, t =>
            {
                JJF1183_2007_TestData testData = t.AsFoundData as JJF1183_2007_TestData;
                return testData != null ? testData.TestItemOfIndicator : null;
            });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // Does the same for the as-left data, giving a second setpoint view model that is
            // independent of the as-found one.
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords, t =>
            {
                JJF1183_2007_TestData testData = t.AsLeftData as JJF1183_2007_TestData;
                return testData != null ? testData.TestItemOfIndicator : null;
            });
        }

        protected override void SynchronousTestData()
        {
            // Synchronisation runs only when there are at least two records. With one record, the
            // data is left as it is.
            if (this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count < 2)
                return;

            // The base synchronisation runs before the JJF1183-specific items are copied below.
            base.SynchronousTestData();

            foreach (CalibrationRecord record in this.CalibrationRecords)
            {
                JJF1183_2007_TestData checkTestData = record.TestData as JJF1183_2007_TestData;
                // Only records whose main test data is JJF1183_2007_TestData serve as the source
                // for the copied check items.
                if (checkTestData != null)
                {
                    JJF1183_2007_TestData asFoundTestData = record.AsFoundData as JJF1183_2007_TestData;
                    if (asFoundTestData != null)
                    {
                        // Takes the summary info of every setpoint in the shared as-found view
                        // model. These become the common setpoint data imported into this record's
                        // indicator item.
                        var setpoints = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoints != null)
                        {
                            ObservableCollection<SetPointDataBase> datas = new ObservableCollection<SetPointDataBase>(setpoints);
                            asFoundTestData.TestItemOfIndicator.ImportCommonData(datas);
                        }

                        // Gives the as-found data the same appearance, insulation resistance and
                        // insulation strength items as the main test data. It also gets the same
                        // temperature rise-and-fall description.
                        asFoundTestData.TestItemOfAppearanceCheck = checkTestData.TestItemOfAppearanceCheck;
                        asFoundTestData.TestItemOfInsulationResistance = checkTestData.TestItemOfInsulationResistance;
                        asFoundTestData.TestItemOfInsulationStrength = checkTestData.TestItemOfInsulationStrength;

                        asFoundTestData.DescriptionOfTemperatureTiseAndFall = checkTestData.DescriptionOfTemperatureTiseAndFall;

                        // Points the as-found data's UUTInfo at the record's own UUTInfo.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    JJF1183_2007_TestData asLeftTestData = record.AsLeftData as JJF1183_2007_TestData;
                    if (asLeftTestData != null)
                    {
                        // Repeats the as-found steps with the as-left view model's setpoints and
                        // the as-left data.
                        var setpoints = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoints != null)
                        {
                            ObservableCollection<SetPointDataBase> datas = new ObservableCollection<SetPointDataBase>(setpoints);
                            asLeftTestData.TestItemOfIndicator.ImportCommonData(datas);
                        }

                        asLeftTestData.TestItemOfAppearanceCheck = checkTestData.TestItemOfAppearanceCheck;
                        asLeftTestData.TestItemOfInsulationResistance = checkTestData.TestItemOfInsulationResistance;
                        asLeftTestData.TestItemOfInsulationStrength = checkTestData.TestItemOfInsulationStrength;

                        asLeftTestData.DescriptionOfTemperatureTiseAndFall = checkTestData.DescriptionOfTemperatureTiseAndFall;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// For each record, creates or clears its as-found and as-left data to match the matching
        /// status entry. Data that already exists is kept untouched.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // Walks the status entries by position against CalibrationRecords. The status list
            // must therefore not be longer than the record list.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (this.CalibrationRecords[i].AsFoundData == null)
                        {
                            // New data comes from GetNewTestData for the record's unit and is then
                            // seeded with the shared as-found setpoints. Data that already exists
                            // keeps its own setpoints.
                            this.CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            ObservableCollection<SetPointDataBase> datas = new ObservableCollection<SetPointDataBase>(AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo));
                            (this.CalibrationRecords[i].AsFoundData as JJF1183_2007_TestData).TestItemOfIndicator.ImportCommonData(datas);
                        }
                    }
                    else
                    {
                        // A status without as-found data removes any as-found data the record had.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            ObservableCollection<SetPointDataBase> datas = new ObservableCollection<SetPointDataBase>(AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo));
                            (this.CalibrationRecords[i].AsLeftData as JJF1183_2007_TestData).TestItemOfIndicator.ImportCommonData(datas);
                        }
                    }
                    else
                    {
                        // A status without as-left data removes any as-left data the record had.
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the base validation. The base result stands unless the unit info is not a
        /// TemperatureTransmitterInfo. In that case a "not empty" message for the gauge is appended
        /// and false is returned, whatever the base returned.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            TemperatureTransmitterInfo info = this.CalRecord.UUTInfo as TemperatureTransmitterInfo;
            if (info == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so UUTIndex 1 selects the first record.
            CalibrationRecord record = this.CalibrationRecords[UUTIndex - 1];
            if (record == null) return;

            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            JJF1183_2007_TestData testdata = record.TestData as JJF1183_2007_TestData;
            if (testdata == null) return;

            // Finds the lowest and the highest temperature setpoints. For setpoints of 0, 50 and
            // 100, minSetPoint is the one at 0 and maxSetPoint the one at 100. A single setpoint
            // is both.
            TemperatureDUTSetPointDataFinalResultBase minSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            TemperatureDUTSetPointDataFinalResultBase maxSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (minSetPoint == null || maxSetPoint == null) return;

            TemperatureTransmitterInfo info = record.UUTInfo as TemperatureTransmitterInfo;
            // Sets the horizontal axis first, passing the maximum before the minimum. Then it sets
            // the vertical range from the unit's accuracy, and finally it loads the chart
            // parameters for the record.
            this.SetTemperatureHorizontalByRange(maxSetPoint.TemperatureSetPoint.Value, minSetPoint.TemperatureSetPoint.Value);
            this.SetTemperatureVerticalRangeByAccuracy(info, record.TestData);
            this.GetTemperatureErrorChartParameter(record);
        }
        #endregion
    }
}
