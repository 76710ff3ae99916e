/*
 * Drives the data-program screen for bimetal thermometer calibrations whose test data is
 * JJF1908_2021_TestData. It keeps four TemperatureTestDataViewModel instances: as-found and
 * as-left for the indicator, and as-found and as-left for the switch. InitializeSetPointDatas
 * builds all four from CalibrationRecords. SynchronousTestData and
 * InitializeTestDataByTestDataStatus then read those models' SetPointDatas and write them into
 * each record's AsFoundData and AsLeftData. The view models must therefore be built before either
 * of those methods runs. The shared appearance, angular-adjustment and insulation items are copied
 * by reference from each record's TestData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// The string is the key the view model is exported under; NonShared makes the MEF container
    /// create a new instance for every import, so each screen gets its own record state.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJF1908_2021_BimetalThermometerDataProgramViewModel")]   
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJF1908_2021_BimetalThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds the switch set points for the as-found data; the indicator counterparts live in
        /// the base class.
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;

        /// <summary>
        /// Set once in the constructor and only read through View.
        /// </summary>
        private string _View = string.Empty;
        #endregion

        #region Constructors

        public JJF1908_2021_BimetalThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJF1908_2021_BimetalThermometerDataProgramView";
        }

        #endregion

        #region Properties


        public override string View
        {
            get { return _View; }
        }

        public override Type TestDataReflectionType
        {
            // Tells the base class which concrete test-data type this program works with.
            get { return typeof(JJF1908_2021_TestData); }
        }
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get
            {
                return this._AsFoundSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue(ref this._AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel");
            }
        }


        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get
            {
                return this._AsLeftSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue(ref this._AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel");
            }
        }

        /// <summary>
        /// Builds a new list on every read, in a fixed order: indicator as-found, indicator
        /// as-left, switch as-found, switch as-left. Before InitializeSetPointDatas has run, the
        /// entries can be null.
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                return new List<TemperatureTestDataViewModel>()
                {
                    this.AsFoundTestDataViewModel,
                    this.AsLeftTestDataViewModel,
                    this.AsFoundSwitchTestDataViewModel,
                    this.AsLeftSwitchTestDataViewModel
                };
            }
        }
        #endregion

        #region Public Methods

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base initialisation runs first, so the title set here replaces any title the
            // base assigned.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_BIMETALTHERMOMETER");
        }

        public override void CreateByCalibrationRecord(System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // As in InitializeCalibrationRecord, the base runs first and the edit title is applied
            // afterwards.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_BIMETALTHERMOMETER");
        }

        #endregion

        #region Protected Methods

        protected override void InitializeSetPointDatas()
        {
            // With no records, the four view models keep whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // Each selector takes a record and returns its test item; the `as` cast with `?.`
            // yields null when the data is missing or is of another type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t => (t.AsFoundData as JJF1908_2021_TestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t => (t.AsLeftData as JJF1908_2021_TestData)?.TestItemOfIndicator);

            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            // The switch models use the switch set-point type and read TestItemOfSwitch, while the
            // indicator models read TestItemOfIndicator.
            AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t => (t.AsFoundData as JJF1908_2021_TestData)?.TestItemOfSwitch);

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, t => (t.AsLeftData as JJF1908_2021_TestData)?.TestItemOfSwitch);
        }

        protected override void SynchronousTestData()
        {
            // Synchronisation runs only with a current record and at least one calibration
            // record; with no records neither the base step nor the copying below happens.
            if (CalRecord != null && this.CalibrationRecords != null && this.CalibrationRecords.Count >= 1)
            {
                base.SynchronousTestData();

                //同步 TestData 到 AsFound/AsLeft 数据
                foreach (CalibrationRecord record in this.CalibrationRecords)
                {
                    // Records whose TestData is not JJF1908_2021_TestData are skipped entirely,
                    // leaving their AsFound and AsLeft data untouched.
                    if (!(record.TestData is JJF1908_2021_TestData testData))
                    {
                        continue;
                    }
                    //同步 AsFound 数据
                    if (record.AsFoundData is JJF1908_2021_TestData asFoundData)
                    {
                        # region 同步测试项基本信息

                        //刻度点
                        var posListOfAsFoundData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        // A new ObservableCollection is built from the current summaries each
                        // time, so the imported collection does not alias the view model's
                        // sequence.
                        if (posListOfAsFoundData != null)
                            asFoundData.TestItemOfIndicator.ImportCommonData(
                                new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsFoundData));

                        //切换差的刻度点
                        var posListOfAsFoundSwitchData = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (posListOfAsFoundSwitchData != null)
                            asFoundData.TestItemOfSwitch.ImportCommonData(
                                new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsFoundSwitchData));

                        //其他原始数据完全相同，可直接引用
                        asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        // These are reference assignments, so a later edit to any of these items
                        // through TestData is also seen through AsFoundData.
                        asFoundData.TestItemOfAngularAdjustmentError = testData.TestItemOfAngularAdjustmentError;
                        asFoundData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        # endregion

                        // The record's own UUT info object is attached to the as-found data.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    //同步 AsLeft 数据
                    if (record.AsLeftData is JJF1908_2021_TestData asLeftData)
                    {
                        # region 同步测试项基本信息
                        //刻度点
                        var posListOfAsLeftData = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (posListOfAsLeftData != null)
                            asLeftData.TestItemOfIndicator.ImportCommonData(
                                new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsLeftData));

                        //切换差的刻度点
                        var posListOfAsLeftSwitchData = this.AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (posListOfAsLeftSwitchData != null)
                            asLeftData.TestItemOfSwitch.ImportCommonData(
                                new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsLeftSwitchData));

                        //其他原始数据完全相同，可直接引用
                        asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        // As in the as-found branch, the as-left data ends up sharing these item
                        // objects with TestData.
                        asLeftData.TestItemOfAngularAdjustmentError = testData.TestItemOfAngularAdjustmentError;
                        asLeftData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        #endregion

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Entry i of testDataStatus governs CalibrationRecords[i]. CalibrationRecords must hold at
        /// least as many entries as testDataStatus, or indexing throws. A flag that is set keeps
        /// existing data or creates new data; a flag that is clear discards the data.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(System.Collections.ObjectModel.ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null) return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (this.CalibrationRecords[i].AsFoundData == null)//实测数据没有创建前才增加新建
                        {
                            // New data only receives the indicator set points here; its switch
                            // item gets set points when SynchronousTestData next runs.
                            this.CalibrationRecords[i].AsFoundData =
                                GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            //初始化刻度点
                            var posListOfAsFoundData = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            // The `as` cast assumes GetNewTestData returns JJF1908_2021_TestData;
                            // any other type makes this line throw.
                            if (posListOfAsFoundData != null)
                                (this.CalibrationRecords[i].AsFoundData as JJF1908_2021_TestData).TestItemOfIndicator.ImportCommonData(
                                    new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsFoundData));
                        }
                    }
                    else
                    {
                        // Clearing the flag drops any as-found data already recorded for this UUT.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData =
                                GetNewTestData(this.CalibrationRecords[i].UUTInfo);
                            //初始化刻度点
                            var posListOfAsLeftData =
                                this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (posListOfAsLeftData != null)
                                (this.CalibrationRecords[i].AsLeftData as JJF1908_2021_TestData).TestItemOfIndicator.ImportCommonData(
                                    new System.Collections.ObjectModel.ObservableCollection<SetPointDataBase>(posListOfAsLeftData));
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
            bool isValid = true;
            // The base result is kept, and the base may already have appended text to
            // errorMessage.
            isValid = base.ValidBaseInfo(ref errorMessage);

            // If the base reported an error and the UUT info is not BimetalThermometerInfo, both
            // messages end up in errorMessage and the result is false.
            if (!(this.CalRecord.UUTInfo is BimetalThermometerInfo gaugeInfo))
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                // Returns straight away; when the type check passes, the base result decides.
                return false;
            }

            return isValid;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based: for example, UUTIndex 1 selects CalibrationRecords[0], and
            // UUTIndex 0 would be out of range.
            var currentCalRecords = CalibrationRecords[UUTIndex - 1];

            if (currentCalRecords == null)
            {
                return;
            }

            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            // Any other UUT info type gives null, which is passed on to the range helpers as it
            // is.
            var bimetalThermometerInfo = currentCalRecords.UUTInfo as BimetalThermometerInfo;

            //设置图像的水平刻度范围
            SetHorizontalByTemperatureGaugeRange(bimetalThermometerInfo);

            SetTemperatureVerticalRangeByAccuracy(bimetalThermometerInfo, currentCalRecords.TestData);

            GetTemperatureErrorChartParameter(currentCalRecords);
        }

        #endregion
    }
}
