/*
 * A view model for the data program of pressure-filled thermometers whose test data is
 * JJG310_2002_TestData. It keeps four TemperatureTestDataViewModel instances: indicator points and
 * switch points, each for as-found and as-left data. InitializeSetPointDatas builds these from the
 * loaded calibration records. SynchronousTestData later writes the set-point summaries edited in
 * those view models back into each record's as-found and as-left data, together with the
 * appearance-check and insulation-resistance items from the record's TestData.
 * InitializeTestDataByTestDataStatus creates or clears as-found and as-left data per record from
 * status flags, and RefreshErrorLineData prepares the error chart for the record at UUTIndex.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.Modules.DataProgramBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using Cal2.DomainModel.Calibration;
    using Cal2.Device.Base;
    using Cal2.DomainModel;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    #endregion //Using Directives

    /// <summary>
    /// With a non-shared MEF creation policy, each import gets its own instance, so the four view
    /// models and the record list are not shared between program windows.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG310_2002_PressureFilledThermometerDataProgramViewModel")]
    public class JJG310_2002_PressureFilledThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region Private Members
        /// <summary>
        /// Switch set points for as-found data; filled by InitializeSetPointDatas, then read back
        /// by SynchronousTestData.
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        private string _View = string.Empty;
        #endregion //Private Members

        #region Public Properties

        public override string View { get { return _View; } }

        public override Type TestDataReflectionType
        {
            // The casts throughout this class use this same type; records holding another test
            // data type are skipped or yield null items.
            get { return typeof(JJG310_2002_TestData); }
        }

        /// <summary>
        /// 开关值检定  指示装置检定点
        /// </summary>
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get { return _AsFoundSwitchTestDataViewModel; }
            set
            {
                // The name string passed here must stay equal to the property name when the
                // property is renamed.
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel");
            }
        }

        /// <summary>
        /// 开关值检定  指示装置检定点
        /// </summary>
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get { return _AsLeftSwitchTestDataViewModel; }
            set
            {
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel");
            }
        }

        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new list is built on every get, so adding to or removing from the returned
                // list has no lasting effect. Order is indicator as-found, indicator as-left,
                // switch as-found, switch as-left, and entries are null until
                // InitializeSetPointDatas has run.
                return new List<TemperatureTestDataViewModel>
                {
                    AsFoundTestDataViewModel, 
                    AsLeftTestDataViewModel,
                    AsFoundSwitchTestDataViewModel, 
                    AsLeftSwitchTestDataViewModel
                };
            }
        }
        #endregion //Public Properties

        #region Constructor
        public JJG310_2002_PressureFilledThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG310_2002_PressureFilledThermometerDataProgramView";
        }
        #endregion //Constructor
        #region Public Methods
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // Set after the base call and uses the "new" text key; CreateByCalibrationRecord uses
            // the "edit" key instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_PRESSUREFILLEDTHERMOMETER");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_PRESSUREFILLEDTHERMOMETER");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records, the existing view models are left as they are rather than replaced.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The generic argument picks the set-point data type: the final-result base for
            // indicator points and the switch set-point base for switch points. The selector
            // returns null for a record with no as-found data or with data of another type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testData = t.AsFoundData as JJG310_2002_TestData;
                return testData != null ? testData.TestItemOfIndicator : null;
            });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testData = t.AsLeftData as JJG310_2002_TestData;
                return testData != null ? testData.TestItemOfIndicator : null;
            });

            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var testData = t.AsFoundData as JJG310_2002_TestData;
                return testData != null ? testData.TestItemOfSwitch : null;
            });

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t =>
            {
                var testData = t.AsLeftData as JJG310_2002_TestData;
                return testData != null ? testData.TestItemOfSwitch : null;
            });
        }

        /// <summary>
        /// Runs for one or more records. The shared set-point summaries, appearance check and
        /// insulation resistance are copied from the screen into each record's as-found and as-left
        /// data. Records whose TestData is not JJG310_2002_TestData are skipped whole.
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // The base synchronisation runs first, then each record is updated on its own.
            base.SynchronousTestData();
            foreach (var calRecord in CalibrationRecords)
            {
                // The record's own TestData is the source of the appearance-check and
                // insulation-resistance items given to both as-found and as-left data.
                var testData = calRecord.TestData as JJG310_2002_TestData;
                if (testData == null)
                    continue;

                var asFoundData = calRecord.AsFoundData as JJG310_2002_TestData;
                if (asFoundData != null)
                {
                    // Summaries come from the screen's as-found indicator points, and the same
                    // summaries are imported into every record. For example, with three records,
                    // all three receive identical indicator common data.
                    var indctCommonData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (indctCommonData != null)
                    {
                        // The Select query is lazy; wrapping it in a new collection evaluates it
                        // here and gives each ImportCommonData call its own collection.
                        var spdList = new ObservableCollection<SetPointDataBase>(indctCommonData);
                        asFoundData.TestItemOfIndicator.ImportCommonData(spdList);
                    }

                    var switchCommonData = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (switchCommonData != null)
                    {
                        var spdList = new ObservableCollection<SetPointDataBase>(switchCommonData);
                        asFoundData.TestItemOfSwitch.ImportCommonData(spdList);
                    }

                    // Both as-found and as-left data are assigned the items held in TestData, so
                    // the shared checks stay identical across all three.
                    asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                    asFoundData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                    // Keeps the as-found data's UUT info equal to the record's.
                    calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                }


                // The as-left branch follows the same steps but reads from the as-left indicator
                // and switch view models.
                var asLeftData = calRecord.AsLeftData as JJG310_2002_TestData;
                if (asLeftData != null)
                {
                    var indctCommonData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (indctCommonData != null)
                    {
                        var spdList = new ObservableCollection<SetPointDataBase>(indctCommonData);
                        asLeftData.TestItemOfIndicator.ImportCommonData(spdList);
                    }

                    var switchCommonData = AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (switchCommonData != null)
                    {
                        var spdList = new ObservableCollection<SetPointDataBase>(switchCommonData);
                        asLeftData.TestItemOfSwitch.ImportCommonData(spdList);
                    }

                    asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                    asLeftData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                    calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                }
            }
        }

        /// <summary>
        /// 根据检定数据中检定方法为当前检定记录生成新的检定数据集合
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;


            // Records are matched to statuses by position, so the status list must not be longer
            // than CalibrationRecords.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    #region AsFound

                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept as it is; new data is created only when
                        // none exists. When the flag is off, the data is set to null and
                        // discarded.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var asFoundData = CalibrationRecords[i].AsFoundData as JJG310_2002_TestData;

                            var indctCommonData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (indctCommonData != null)
                            {
                                var spdList = new ObservableCollection<SetPointDataBase>(indctCommonData);
                                // Only indicator summaries are imported into new data here; switch
                                // points and the shared items are filled by SynchronousTestData.
                                asFoundData.TestItemOfIndicator.ImportCommonData(spdList);
                            }
                        }
                    }
                    else
                        CalibrationRecords[i].AsFoundData = null;
                    #endregion

                    #region AsLeft

                    // Example: with IsAsFoundTestData true and IsAsLeftTestData false, missing
                    // as-found data is created and any as-left data is set to null.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var asLeftData = CalibrationRecords[i].AsLeftData as JJG310_2002_TestData;

                            var indctCommonData = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (indctCommonData != null)
                            {
                                var spdList = new ObservableCollection<SetPointDataBase>(indctCommonData);
                                asLeftData.TestItemOfIndicator.ImportCommonData(spdList);
                            }
                        }
                    }
                    else
                        CalibrationRecords[i].AsLeftData = null;
                    #endregion
                } 
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            var result = true;

            // The base result is stored, but the UUT type check below still runs, so its message
            // is appended even when the base check already failed. Messages build up in
            // errorMessage, each ending with a line break.
            result = base.ValidBaseInfo(ref errorMessage);

            // Fails when CalRecord's UUT info is not a PressureFilledThermometerInfo, including
            // when it is null.
            var uut = CalRecord.UUTInfo as PressureFilledThermometerInfo;
            if (uut == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return result;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex counts from 1, so UUTIndex 1 selects the first record.
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            if (record == null)
                return;

            // The global setting is read again on each refresh, so a change to it shows on the
            // next call.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uut = record.UUTInfo as PressureFilledThermometerInfo;
            // Horizontal range comes from the gauge range, then the vertical range from accuracy,
            // and the chart parameters are computed last.
            SetHorizontalByTemperatureGaugeRange(uut);
            SetTemperatureVerticalRangeByAccuracy(uut, record.TestData);
            GetTemperatureErrorChartParameter(record);             
        }
        #endregion //Public Methods
    }
}
