/*
 * Builds the calibration data screen for temperature indication controllers tested under
 * JJG874_2007, where each record can hold as-found and as-left data with an indicator item and a
 * switch item. InitializeSetPointDatas creates four set-point view models (indicator and switch,
 * as-found and as-left) from CalibrationRecords, and TestDataViewModelList exposes them.
 * SynchronousTestData writes the edited set points back into every record's as-found and as-left
 * data and gives them the shared test items from the main TestData. RefreshErrorLineData sizes the
 * error chart for the current device, and InitializeTestDataByTestDataStatus creates or removes
 * as-found and as-left data from per-device flags.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Mvvm;

using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG874_2007_TemperatureIndicationControllerDataProgramViewModel")]
    public class JJG874_2007_TemperatureIndicationControllerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region"Constructor"

        public JJG874_2007_TemperatureIndicationControllerDataProgramViewModel()
        {
            // View returns this key, so each instance always reports the same view name.
            _View = "Cal2UI_PressureDataProgram_JJG874_2007_TemperatureIndicationControllerDataProgramView";
        }

        #endregion

        #region"Initialize"
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base runs first and the title is set afterwards, so this title replaces any
            // title the base set for a new record.
            base.InitializeCalibrationRecord(record);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TEMPERATUREINDICATIONCONTROLLER");
        }

        /// <summary>
        /// 由校准记录基础上创建本地数据库记录
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // As in InitializeCalibrationRecord, the base runs first and the edit title is applied
            // last.
            base.CreateByCalibrationRecord(records);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TEMPERATUREINDICATIONCONTROLLER");
        }
        #endregion

        #region"View"
        private string _View = string.Empty;
        public override string View
        {
            get
            {
                return _View;
            }
        }
        #endregion

        public override Type TestDataReflectionType
        {
            // Declares JJG874_2007_TestData as the test data type; the casts in this class expect
            // records to carry that type.
            get { return typeof(JJG874_2007_TestData); }
        }

        #region"TestDataViewModelList"

        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get { return _AsFoundSwitchTestDataViewModel; }
            set { SetPropertyValue(ref _AsFoundSwitchTestDataViewModel, value, () => AsFoundSwitchTestDataViewModel); }
        }

        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get { return _AsLeftSwitchTestDataViewModel; }
            set { SetPropertyValue(ref _AsLeftSwitchTestDataViewModel, value, () => AsLeftSwitchTestDataViewModel); }
        }

        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new list is built on every read, in the fixed order as-found, as-left,
                // as-found switch, as-left switch; entries are null until InitializeSetPointDatas
                // has run.
                return new List<TemperatureTestDataViewModel>() { AsFoundTestDataViewModel, AsLeftTestDataViewModel, AsFoundSwitchTestDataViewModel, AsLeftSwitchTestDataViewModel };
            }
        }

        #endregion

        /// <summary>
        /// Each view model gets all records plus a selector that picks one test item from a
        /// record's as-found or as-left data; the generic argument sets the set-point type,
        /// indicator or switch.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records this returns early, and the four view models keep whatever they held
            // before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
                {
                    JJG874_2007_TestData testData = t.AsFoundData as JJG874_2007_TestData;
                    // Records with no as-found data, or data of another type, give null here
                    // instead of throwing.
                    return testData == null ? null : testData.TestItemOfIndicator;
                });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
                {
                    JJG874_2007_TestData testData = t.AsLeftData as JJG874_2007_TestData;
                    return testData == null ? null : testData.TestItemOfIndicator;
                });

            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            // The switch view models use the same pattern but take TestItemOfSwitch and the switch
            // set-point type.
            AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
                {
                    JJG874_2007_TestData testData = t.AsFoundData as JJG874_2007_TestData;
                    return testData == null ? null : testData.TestItemOfSwitch;
                });

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
                {
                    JJG874_2007_TestData testData = t.AsLeftData as JJG874_2007_TestData;
                    return testData == null ? null : testData.TestItemOfSwitch;
                });
        }

        #region"TestDataCalc"

        public override void RefreshErrorLineData()
        {
            // UUTIndex counts from one, so a UUTIndex of 1 picks the first record.
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            if (record == null)
                return;

            // The label setting is read from the global setting on every refresh, so a change
            // there shows on the next redraw.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            JJG874_2007_TestData testData = record.TestData as JJG874_2007_TestData;
            if (testData == null)
                return;

            // The chart's horizontal span comes from the largest and smallest indicator set
            // points, e.g. points 50, 100 and 150 give a span from 50 to 150. With no set points
            // these stay null and the chart is not drawn.
            TemperatureDUTSetPointDataFinalResultBase maxSetPointData = testData.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            TemperatureDUTSetPointDataFinalResultBase minSetPointData = testData.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxSetPointData == null || minSetPointData == null)
                return;

            // The as cast gives null when UUTInfo is some other type; that null is passed on
            // unchanged to the vertical range setup.
            TemperatureIndicationController uutInfo = record.UUTInfo as TemperatureIndicationController;

            // The maximum goes first and the minimum second; with points 50, 100 and 150 this is
            // called with 150 and 50.
            SetTemperatureHorizontalByRange(maxSetPointData.TemperatureSetPoint.Value, minSetPointData.TemperatureSetPoint.Value);
            // The vertical range takes the device info and the test data, so the horizontal span
            // comes from set points and the vertical span from accuracy data.
            SetTemperatureVerticalRangeByAccuracy(uutInfo, record.TestData);
            GetTemperatureErrorChartParameter(record);
        }


        #endregion

        #region"ValidInputData"

        /// <summary>
        /// The base checks run first, so their messages come before the one added here in
        /// errorMessage.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // This overwrites the starting value, so the result is whatever the base validation
            // returned.
            result = base.ValidBaseInfo(ref errorMessage);

            // A missing device, or a device that is not a TemperatureIndicationController, fails
            // validation even when the base checks passed.
            TemperatureIndicationController uutInfo = CalRecord.UUTInfo as TemperatureIndicationController;
            //不为空验证
            if (uutInfo == null)
            {
                // Each message ends with a line break, so messages from the base and from here
                // stack one per line.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }

        #endregion

        #region"其他试验数据拷贝"
        /// <summary>
        /// 同步每个装置之间的数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // With no records there is nothing to sync.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // The base sync runs before this class copies its own items.
            base.SynchronousTestData();

            // Every record takes the same set points from the shared view models, so one device's
            // edits to common set-point data reach all devices.
            foreach (CalibrationRecord item in CalibrationRecords)
            {
                JJG874_2007_TestData testData = item.TestData as JJG874_2007_TestData;
                // Records whose main TestData is not JJG874_2007_TestData are skipped completely,
                // including their as-found and as-left data.
                if (testData == null)
                    continue;

                JJG874_2007_TestData asFoundTestData = item.AsFoundData as JJG874_2007_TestData;

                if (asFoundTestData != null)
                {
                    var asFoundIndicatorSetPointData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asFoundIndicatorSetPointData != null)
                    {
                        // The projected summaries are wrapped in a new collection because
                        // ImportCommonData takes an ObservableCollection of SetPointDataBase.
                        ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(asFoundIndicatorSetPointData);
                        asFoundTestData.TestItemOfIndicator.ImportCommonData(asFoundSetPointDatas);
                    }

                    var asFoundSetPointData = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asFoundSetPointData != null)
                    {
                        ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(asFoundSetPointData);
                        asFoundTestData.TestItemOfSwitch.ImportCommonData(asFoundSetPointDatas);
                    }

                    // These four items (appearance, stability, insulation resistance, insulation
                    // strength) are set from the main TestData, so as-found, as-left and the main
                    // data hold the same values.
                    asFoundTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                    asFoundTestData.TestItemOfStability = testData.TestItemOfStability;
                    asFoundTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                    asFoundTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
                    // The as-found data is given the record's UUTInfo so it matches the device
                    // being edited.
                    item.AsFoundData.UUTInfo = item.UUTInfo;
                }

                JJG874_2007_TestData asLeftTestData = item.AsLeftData as JJG874_2007_TestData;
                if (asLeftTestData != null)
                {
                    var asLeftTestSetPointData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asLeftTestSetPointData != null)
                    {
                        ObservableCollection<SetPointDataBase> asLeftTestSetPointDatas = new ObservableCollection<SetPointDataBase>(asLeftTestSetPointData);
                        asLeftTestData.TestItemOfIndicator.ImportCommonData(asLeftTestSetPointDatas);
                    }

                    // The variable is reused for the switch set points; the indicator import above
                    // has already finished with it.
                    asLeftTestSetPointData = AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (asLeftTestSetPointData != null)
                    {
                        ObservableCollection<SetPointDataBase> asLeftTestSetPointDatas = new ObservableCollection<SetPointDataBase>(asLeftTestSetPointData);
                        asLeftTestData.TestItemOfSwitch.ImportCommonData(asLeftTestSetPointDatas);
                    }

                    asLeftTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                    asLeftTestData.TestItemOfStability = testData.TestItemOfStability;
                    asLeftTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                    asLeftTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
                    // As with as-found, the as-left data is given the record's UUTInfo.
                    item.AsLeftData.UUTInfo = item.UUTInfo;
                }
            }
        }
        #endregion

        #region"Data"

        /// <summary>
        /// 初始化各个被校装置的校准数据
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Flags are matched to records by position: flag i belongs to CalibrationRecords[i].
            if (testDataStatus == null)
                return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept unchanged; new data is only created when
                        // the record has none.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // New data is built from the record's UUTInfo and only its indicator
                            // set points are filled from the as-found view model; its switch item
                            // is not seeded here.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var asFoundSetPointData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (asFoundSetPointData != null)
                            {
                                ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(asFoundSetPointData);
                                (CalibrationRecords[i].AsFoundData as JJG874_2007_TestData).TestItemOfIndicator.ImportCommonData(asFoundSetPointDatas);
                            }
                        }
                    }
                    else
                    {
                        // Turning the flag off drops the record's as-found data entirely.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // New as-left data follows the same rule, taking its indicator set
                            // points from the as-left view model.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var asLeftSetPointData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (asLeftSetPointData != null)
                            {
                                ObservableCollection<SetPointDataBase> asLeftSetPointDatas = new ObservableCollection<SetPointDataBase>(asLeftSetPointData);
                                (CalibrationRecords[i].AsLeftData as JJG874_2007_TestData).TestItemOfIndicator.ImportCommonData(asLeftSetPointDatas);
                            }
                        }
                    }
                    else
                    {
                        // Turning the flag off drops the record's as-left data.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        #endregion
      }
}
