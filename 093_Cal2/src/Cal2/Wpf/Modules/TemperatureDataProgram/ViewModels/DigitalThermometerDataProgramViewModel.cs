/*
 * Drives the editing screen for digital thermometer calibration data, on top of
 * TemperatureDataProgramViewModelBase. From the shared CalibrationRecords it builds four
 * TemperatureTestDataViewModel instances: indicator and switch items, each for as-found and
 * as-left data. SynchronousTestData copies the set points edited in those view models back into
 * each record's DigitalThermometerTestData. InitializeTestDataByTestDataStatus creates or clears
 * each record's as-found and as-left data from a parallel list of status flags. Validation
 * requires the current record to carry a DigitalThermometerInfo, and RefreshErrorLineData sizes
 * the error chart from the record selected by UUTIndex.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// With the NonShared policy, MEF creates a new instance for each import, so instances do not
    /// share the records or the sub view models held in the fields.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModelAttribute("Cal2DataProgram_DigitalThermometerDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DigitalThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 成员变量

        private ObservableCollection<DUTInfoTitle> _OutputDUTInfoTitles = null;

        private string _View = string.Empty;

        /// <summary>
        /// The switch-item view models stay null until InitializeSetPointDatas runs with at least
        /// one record.
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel = null;
        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel = null;

        private double _AnalogOutputTolerance = 0;
        private double _AnalogOutputError = 0;
        #endregion
        #region
        public override string View { get { return _View; } }

        public ObservableCollection<DUTInfoTitle> OutputDUTInfoTitles { get { return _OutputDUTInfoTitles; } set { SetPropertyValue(ref _OutputDUTInfoTitles, value, "OutputDUTInfoTitles"); } }

        /// <summary>
        /// The records' test data is cast to this same type throughout the class, so entries of any
        /// other type are skipped or cleared.
        /// </summary>
        public override System.Type TestDataReflectionType { get { return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.DigitalThermometerTestData); } }

        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel { get { return _AsFoundSwitchTestDataViewModel; } set { SetPropertyValue(ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel"); } }

        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel { get { return _AsLeftSwitchTestDataViewModel; } set { SetPropertyValue(ref _AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel"); } }

        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // The order is as-found indicator, as-left indicator, as-found switch, as-left
                // switch, and entries can be null before set points are initialized. A new list is
                // built on every read, so adding or removing items in the returned list does not
                // change the view model.
                return new List<TemperatureTestDataViewModel>() { this.AsFoundTestDataViewModel, this.AsLeftTestDataViewModel, this.AsFoundSwitchTestDataViewModel, this.AsLeftSwitchTestDataViewModel };
            }
        }

        /// <summary>
        /// 模拟量输出公差
        /// </summary>
        public double AnalogOutputTolerance { get { return _AnalogOutputTolerance; } set { SetPropertyValue(ref _AnalogOutputTolerance, value, "AnalogOutputTolerance"); } }

        /// <summary>
        /// 模拟量输出误差
        /// </summary>
        public double AnalogOutputError { get { return _AnalogOutputError; } set { SetPropertyValue(ref _AnalogOutputError, value, "AnalogOutputError"); } }
        #endregion
        #region 构造函数
        public DigitalThermometerDataProgramViewModel()
            : base()
        {
            // The view key is fixed here and returned unchanged by View.
            this._View = "Cal2UI_PressureDataProgram_DigitalThermometerDataProgramView";

        }

        #endregion
        #region 虚方法
        public override void InitializeCalibrationRecord(DomainModel.Calibration.CalibrationRecord record)
        {
            // The base runs first, so the title assigned next replaces whatever title it sets.
            base.InitializeCalibrationRecord(record);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_DIGITALTEMPERATURE");
        }


        /// <summary>
        /// 创建新的测试数据
        /// </summary>
        public override void CreateByCalibrationRecord(System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationRecord> records)
        {
            // The base builds the data from the records first, and then the title is switched to
            // the edit text.
            base.CreateByCalibrationRecord(records);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_DIGITALTEMPERATURE");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records, none of the four view models is replaced, so they keep their
            // previous values (null on a new instance).
            if (this.CalibrationRecords == null || this.CalibrationRecords.Count == 0)
                return;

            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The generic argument selects the set point type: indicator items use
            // TemperatureDUTSetPointDataFinalResultBase and switch items use
            // TemperatureSwitchSetPointDataBase. The selector yields null for any record whose
            // AsFoundData is not DigitalThermometerTestData.
            this.AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords,
                                                                          t =>
                                                                          {
                                                                              var data = t.AsFoundData as DigitalThermometerTestData;
                                                                              return data == null ? null : data.TestItemOfIndicator;
                                                                          });


            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(this.CalibrationRecords,
                                                                          t =>
                                                                          {
                                                                              var data = t.AsLeftData as DigitalThermometerTestData;
                                                                              return data == null ? null : data.TestItemOfIndicator;
                                                                          });

            // Switch view models read TestItemOfSwitch from the same as-found and as-left data
            // that the indicator view models read TestItemOfIndicator from.
            this.AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(this.CalibrationRecords,
                                                                          t =>
                                                                          {
                                                                              var data = t.AsFoundData as DigitalThermometerTestData;
                                                                              return data == null ? null : data.TestItemOfSwitch;
                                                                          });

            this.AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(this.CalibrationRecords,
                                                                          t =>
                                                                          {
                                                                              var data = t.AsLeftData as DigitalThermometerTestData;
                                                                              return data == null ? null : data.TestItemOfSwitch;
                                                                          });
        }


        protected override void SynchronousTestData()
        {
            // Syncing needs a current record and at least two records. With a single record,
            // neither the base sync nor the loop below runs.
            if (this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count<2)
                return;
            base.SynchronousTestData();
            foreach (var item in this.CalibrationRecords)
            {
                // Only records whose TestData is DigitalThermometerTestData are updated. Others,
                // and their as-found and as-left data, are left as they are.
                var tagetIndicateData = item.TestData as DigitalThermometerTestData;
                if (tagetIndicateData != null)
                {
                    var asFoundData = item.AsFoundData as DigitalThermometerTestData;
                    if (asFoundData != null)
                    {
                        // Every record receives the same set point summaries currently held by the
                        // shared as-found indicator view model. Each receives them in its own new
                        // collection, so that list is not shared between records.
                        var setPointDatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                            asFoundData.TestItemOfIndicator.ImportCommonData(setPointList);
                        }
                        // The switch item is synced separately from the as-found switch view
                        // model, so indicator and switch set points never mix.
                        setPointDatas = this.AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                            asFoundData.TestItemOfSwitch.ImportCommonData(setPointList);
                        }

                        // After importing, the as-found data is pointed at the record's UUTInfo,
                        // so it refers to the same instrument info as its record.
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    var asLeftData = item.AsLeftData as DigitalThermometerTestData;
                    if (asLeftData != null)
                    {
                        // As-left data is fed only from the as-left view models, independently of
                        // the as-found values above.
                        var setPointDatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                            asLeftData.TestItemOfIndicator.ImportCommonData(setPointList);
                        }
                        setPointDatas = this.AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                            asLeftData.TestItemOfSwitch.ImportCommonData(setPointList);
                        }
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }

                }
            }
        }
        /// <summary>
        /// Entry i of testDataStatus controls CalibrationRecords[i], so the record list must be at
        /// least as long as the status list. Existing data is kept when its flag is set, and a
        /// cleared flag sets it to null. New data is seeded only with indicator set points, not
        /// switch set points. Example: status {AsFound true, AsLeft false} on a record with no
        /// as-found data but existing as-left data creates and seeds the as-found data and drops
        /// the as-left data.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;
            for (var i = 0; i < testDataStatus.Count; i++)
            {
                if (this.CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (this.CalibrationRecords[i].AsFoundData == null)
                        {
                            // GetNewTestData builds the new data from the record's own UUTInfo
                            // before the shared as-found indicator set points are imported into
                            // it.
                            this.CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setPointDatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsFoundData as DigitalThermometerTestData).TestItemOfIndicator.ImportCommonData(setPointList);
                            }
                        }
                    }
                    else
                    {
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (this.CalibrationRecords[i].AsLeftData == null)
                        {
                            this.CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setPointDatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase> setPointList = new ObservableCollection<DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsLeftData as DigitalThermometerTestData).TestItemOfIndicator.ImportCommonData(setPointList);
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
        #region
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            var result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            // The base validation runs first and its messages accumulate in errorMessage. If the
            // current record's UUTInfo is not a DigitalThermometerInfo (including null), a
            // gauge-must-not-be-empty line is appended and false is returned whatever the base
            // said; otherwise the base result stands. CalRecord must be non-null here.
            var uutInfo = this.CalRecord.UUTInfo as DigitalThermometerInfo;
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }
        #endregion
        #region
        public override void RefreshErrorLineData()
        {
            // UUTIndex is 1-based: UUTIndex 1 reads CalibrationRecords[0], and a value outside
            // 1..Count throws.
            var record = CalibrationRecords[UUTIndex - 1];
            if (record != null)
            {
                // The label visibility is copied from the global test configuration on every
                // refresh, so a changed global setting applies at the next redraw.
                this.IsShowErrorLineDataLable = DomainModel.TestConfiguration.GlobalParam.Instance.IsShowErrorLineDataLable;
                // uutInfo is null when the record's UUTInfo is not a DigitalThermometerInfo and is
                // passed on as it is. The horizontal axis comes from the gauge range and the
                // vertical axis from its accuracy with record.TestData, before the chart
                // parameters are computed from the record.
                var uutInfo = record.UUTInfo as DigitalThermometerInfo;
                this.SetHorizontalByTemperatureGaugeRange(uutInfo);
                this.SetTemperatureVerticalRangeByAccuracy(uutInfo, record.TestData);
                GetTemperatureErrorChartParameter(record);
            }
        }
        #endregion
    }
}
