/*
 * Drives the data screen for thermistor thermometer calibration records and the dialog model used
 * to edit a record's NTC coefficient calculator. When records are loaded, the screen picks one of
 * two view keys and a title, then builds as-found and as-left set point grids from each record's
 * TestItemOfIndicator. The grids' set point summaries are copied back into every record's test
 * data on synchronisation and whenever new test data is created. Editing a UUT replaces the
 * record's UUT info and then recalculates. The coefficient dialog works on a copy of the
 * calculator, which is written back and recalculated only when the dialog returns true.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures.Conversions.NTC;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes each import of this export a new instance, so _View and the records belong
    /// to one screen only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ThermistorThermometerDataProgramViewModel")]
    public class ThermistorThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Starts empty; the constructor sets the default view key, and loading a record whose
        /// accuracy has IsThermistorTestBValue set switches it to the CallaTix view key. Nothing in
        /// this class switches it back.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get { return _View; }
        }

        public override Type TestDataReflectionType
        {
            get { return typeof(ThermistorThermometerTestData); }
        }

        public override bool IsEnableCoefficient
        {
            get 
            {
                // Only the first record is checked, so that record's B-value mode decides for the
                // whole screen. In B-value mode the coefficient is always enabled; otherwise the
                // global setting decides.
                if ((CalibrationRecords.FirstOrDefault().UUTInfo as TemperatureUUTInfo).Accuracy.IsThermistorTestBValue)
                {
                    return true;
                }
                return GlobalParam.Instance.IsEnableCoefficient;
            }
        }

        public IDelegateCommand OpenNTCCoefficientCalculatorCommand { get; private set; }

        public ThermistorThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_ThermistorThermometerDataProgramView";
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess; //判断全局设置中是否支持计算过程导出
            // The command parameter is expected to be a CalibrationRecord; any other value makes
            // the handler return without doing anything.
            OpenNTCCoefficientCalculatorCommand = new DelegateCommand<object>(OpenNTCCoefficientCalculator);
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base initialisation runs first, so the record is prepared before its accuracy is
            // read to choose the view.
            base.InitializeCalibrationRecord(record);
            if ((record.UUTInfo as TemperatureUUTInfo).Accuracy.IsThermistorTestBValue)
            {
                _View = "Cal2UI_PressureDataProgram_ThermistorThermometerCallaTixDataProgramView";
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_THERMISTORTHERMOMETER");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_THERMISTORTHERMOMETER");
            // The UUT info is read through the first record's TestData, not through
            // record.UUTInfo, and is used to choose the view for an existing record.
            var uutBaseInfo = (records.FirstOrDefault()?.TestData as TemperatureTestData).UUTInfo;
            if ((uutBaseInfo as TemperatureUUTInfo).Accuracy.IsThermistorTestBValue)
            {
                _View = "Cal2UI_PressureDataProgram_ThermistorThermometerCallaTixDataProgramView";
            }
        }

        public override void EditUUT(string uutTile)
        {
            try
            {
                int uutIndex = GetUUTTileIndex(uutTile);
                if (uutIndex > -1 && uutIndex < CalibrationRecords.Count)
                {
                    // The dialog edits a clone, so the stored record stays unchanged unless the
                    // user confirms both the dialog and the follow-up question.
                    UUTBaseInfo clone = CloneHelper.CloneSerialiableObject(CalibrationRecords[uutIndex].UUTInfo);
                    Cal2.DomainModel.UUT uut = clone.ConvertToUUT();
                    uut.IsTemporaryUUT = true;
                    uut.IsEditUUTInDataCenter = true;

                    // The tolerances are passed only when the clone is a B-value thermistor of
                    // type T_THERMISTOR. The resistance and B-value tolerances travel in the UUT's
                    // OutputSignalLRV and OutputSignalURV fields.
                    if ((clone as ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue && uut.UUTTypeID == UUTTypeConstant.T_THERMISTOR)
                    {
                        uut.ToleranceType2 = 1;//设置系数单位为无单位
                        uut.OutputSignalLRV = (clone as ThermistorThermometerInfo).Accuracy.ResistanceTolerance;
                        uut.OutputSignalURV = (clone as ThermistorThermometerInfo).Accuracy.BValueTolerance;
                    }

                    // IsCanSave follows IsEnableEdit, so a screen that is not editable opens the
                    // dialog for viewing only.
                    var viewmodel = new EditUUTViewModel(uut)
                    {
                        Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                        IsCanSave = IsEnableEdit
                    };

                    var result = _uiVisualizer.ShowDialog("EditUUTView", viewmodel, MyViewWindow);
                    // A null result is treated the same as false and leaves the record untouched.
                    if (result.HasValue && result.Value)
                    {
                        const string msgTitle = "LANG_MESSAGE_INFORMATION"; //提示信息
                        const string dutChangeMsg = "LANG_MODULE_DATACENTER_DUT_CHANGE_MSG"; //DUT的信息已改变，是否同步此改变，并不会马上改变保存的数据
                        var ret = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString(msgTitle),
                                                               LanguageHelper.Instance.GetString(dutChangeMsg)) == MessageBoxResult.Yes;
                        // Answering no drops the edits made in the dialog; the record keeps its
                        // old UUT info.
                        if (!ret) return;

                        CalibrationRecords[uutIndex].UUTInfo = UUTBaseInfo.CreateInstance(viewmodel.UUT);
                        // The new collection wraps the same UUT info objects that the records
                        // hold.
                        SequencingService.SetCollectionSequence(new ObservableCollection<UUTBaseInfo>(CalibrationRecords.Select(t => t.UUTInfo)));
                        UUTInfoChange(CalibrationRecords[uutIndex]);
                        RefreshUUTCalLevel((CalibrationRecords[uutIndex].UUTInfo as TemperatureUUTInfo).Level);

                        // Calibration items are rebuilt from the new UUT info before Calculate
                        // runs, so the recalculation uses the updated items.
                        InitializeCalibrationItem();

                        Calculate(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// With no records the existing grid view models are left in place. The null-conditional
        /// selectors give null for records that have no as-found or as-left data, or whose data is
        /// of another type.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsFoundData as ThermistorThermometerTestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsLeftData as ThermistorThermometerTestData)?.TestItemOfIndicator);

        }

        protected override void SynchronousTestData()
        {
            // Fewer than two records means nothing is synchronised, not even the base step.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2) return;

            #region 同步AsFound与AsLeft的数据项
            base.SynchronousTestData();
            foreach (var tt in CalibrationRecords)
            {
                var uutInfo = tt.TestData as ThermistorThermometerTestData;
                if (uutInfo != null)
                {
                    var asFoundData = tt.AsFoundData as ThermistorThermometerTestData;
                    if (asFoundData != null)
                    {
                        // Every record receives the same grid summaries, one per set point row.
                        // This keeps the set points common across all UUTs.
                        var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var results = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asFoundData.TestItemOfIndicator.ImportCommonData(results);
                        }

                        // The test data is pointed at the record's current UUT info, so a change
                        // made through EditUUT reaches the test data.
                        tt.AsFoundData.UUTInfo = tt.UUTInfo;
                    }

                    var asLeftData = tt.AsLeftData as ThermistorThermometerTestData;
                    if (asLeftData != null)
                    {
                        var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setPointDatas != null)
                        {
                            var results = new ObservableCollection<SetPointDataBase>(setPointDatas);
                            asLeftData.TestItemOfIndicator.ImportCommonData(results);
                        }

                        tt.AsLeftData.UUTInfo = tt.UUTInfo;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Status entries are matched to records by position, so testDataStatus must not be longer
        /// than CalibrationRecords. For example, the status {AsFound = true, AsLeft = false} on a
        /// record that has both keeps its existing as-found data and sets its as-left data to null.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null) return;
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing test data is kept as it is. Only missing data is created and
                        // seeded with the grid's common set points.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var results = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsFoundData as ThermistorThermometerTestData).TestItemOfIndicator.ImportCommonData(results);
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
                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var results = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsLeftData as ThermistorThermometerTestData).TestItemOfIndicator.ImportCommonData(results);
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
        /// The base checks add their messages to errorMessage first. If the UUT info is not
        /// thermistor info, one more line is added and false is returned whatever the base result
        /// was; otherwise the base result is returned.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool ret = true;
            ret = base.ValidBaseInfo(ref errorMessage);
            var thermistorInfo = CalRecord.UUTInfo as ThermistorThermometerInfo;
            if (thermistorInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return ret;
        }

        /// <summary>
        /// The calculator view model works on its own copy. On true, a further copy is stored so
        /// the record does not share an object with the dialog, and the record is recalculated. Any
        /// other result leaves the stored calculator unchanged.
        /// </summary>
        private void OpenNTCCoefficientCalculator(object obj)
        {
            var record = obj as CalibrationRecord;
            if (record == null)
            {
                return;
            }
            var thermistorTestData = record.TestData as ThermistorThermometerTestData;
            // The record's binding sequence number is used as the dialog title, and the set point
            // unit string is shown as its temperature unit.
            var vm = new ThermistorThermometerCoefficientCalculatorViewModel(thermistorTestData.NTCCoefficientCalculator, record.UUTInfo.BindingSequenceNumber, thermistorTestData.SetPointUnitString);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_ThermistorThermometerCoefficientCalculatorView", vm);
            if (result != null && result.Value)
            {
                thermistorTestData.NTCCoefficientCalculator = vm.NTCCoefficientCalculator.Copy();
                Calculate(false);
            }
        }

        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Data is saved first; if the save fails, nothing is exported.
            if (!Save(false)) return;
            try
            {
                // The selection holds four integers: UUT index, set point index, round-trip index
                // and a fourth value. For example, [0, 2, 1, 1] takes the descending reading of
                // record 0, set point 2, round trip 1, or the ascending reading if the descending
                // one is null.
                var SelectionSequenceNos = (ObservableCollection<int>)SelectionDataInfo;
                if (SelectionSequenceNos == null)   return;

                var uutIndex = SelectionSequenceNos[0];
                var pointIndex = SelectionSequenceNos[1];
                var roundTripIndex = SelectionSequenceNos[2];
                var TestDataIndex = SelectionSequenceNos[3];//点AsFound还是AsLen

                var record = new CalibrationRecord();
                // A new test data object is built for the UUT. The selected reading is placed in
                // its first set point's first round trip as the ascending reading, so that only
                // one reading's calculation is exported.
                record.AsFoundData = new ThermistorThermometerTestData(CalibrationRecords[uutIndex].UUTInfo, CalibrationRecords[uutIndex].AsFoundData.Profile, CalibrationRecords[uutIndex].CalibrationInfo.CalibrationItemConfig);
                record.UUTInfo = CalibrationRecords[uutIndex].UUTInfo;
                record.CalibrationInfo = CalibrationRecords[uutIndex].CalibrationInfo;
                record.UUTConfiguration = CalibrationRecords[uutIndex].UUTConfiguration;
                // This flag marks the record as a one-reading record built only to show the
                // calculation.
                record.JustToShowCalculationProcess = true;
                if(TestDataIndex == 1 && ((ThermistorThermometerTestData)(CalibrationRecords[uutIndex].AsFoundData)).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData != null)
                {
                    ((ThermistorThermometerTestData)(record.AsFoundData)).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = ((ThermistorThermometerTestData)(CalibrationRecords[uutIndex].AsFoundData)).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData;
                }
                else
                {
                    ((ThermistorThermometerTestData)(record.AsFoundData)).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = ((ThermistorThermometerTestData)(CalibrationRecords[uutIndex].AsFoundData)).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[roundTripIndex].AscSetPointData;
                }

                CalibrationRecordHelper.ExportRecord(record, null);
            }
            catch
            {
                // Any exception during indexing or export ends the method without a message.
                return;
            }
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex starts at 1, and a value of 0 throws here. The highest and lowest set
            // points set the horizontal range. With an empty set point list the chart is not
            // drawn.
            var record = CalibrationRecords[UUTIndex - 1];
            if (record == null) return;
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable; //根据全局配置参数中开关设置控制是否隐藏误差线上的文字显示
            var thermistorTestData = record.TestData as ThermistorThermometerTestData;
            if (thermistorTestData == null) return;
            // The set points are sorted by TemperatureSetPoint.Value. With a single set point, the
            // maximum and the minimum are the same row.
            var maxSet = thermistorTestData.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var minSet = thermistorTestData.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (maxSet == null || minSet == null) return;
            var thermistorUutInfo = record.UUTInfo as ThermistorThermometerInfo;
            SetTemperatureHorizontalByRange(maxSet.TemperatureSetPoint.Value, minSet.TemperatureSetPoint.Value);
            // The vertical range comes from the UUT accuracy and the test data, and must be set
            // before the chart parameters are computed.
            SetTemperatureVerticalRangeByAccuracy(thermistorUutInfo, record.TestData);
            GetTemperatureErrorChartParameter(record); //误差线的横坐标轴的值需要在纵坐标确定后才能确定
        }
    }

    /// <summary>
    /// Dialog model for editing an NTC coefficient calculator. It reports only whether the user
    /// accepted or cancelled.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ThermistorThermometerCoefficientCalculatorViewModel")]
    public class ThermistorThermometerCoefficientCalculatorViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private string _TempUnit;
        public string TempUnit
        {
            get { return _TempUnit; }
            set { SetPropertyValue(ref _TempUnit, value, () => TempUnit); }
        }

        private CoefficientCalculator _NTCCoefficientCalculator;
        public CoefficientCalculator NTCCoefficientCalculator
        {
            get { return _NTCCoefficientCalculator; }
            set { SetPropertyValue(ref _NTCCoefficientCalculator, value, () => NTCCoefficientCalculator); }
        }

        /// <summary>
        /// The calculator passed in is copied, so edits made in the dialog never reach the caller's
        /// object directly.
        /// </summary>
        public ThermistorThermometerCoefficientCalculatorViewModel(CoefficientCalculator calculator, string title, string tempUnit)
        {
            NTCCoefficientCalculator = calculator.Copy();
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);

            Title = title;
            TempUnit = tempUnit;
        }

        private void OK()
        {
            // Closes the dialog with a true result. OpenNTCCoefficientCalculator writes the edited
            // calculator back only when the dialog reports true.
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            // Closes the dialog with a false result, so the caller discards the edited copy.
            RaiseCloseRequest(false);
        }
    }
}
