/*
 * Runs the data-entry screen for records whose test data is JJG002_2015_TestData, working mainly
 * on its indicator test item. Set-up binds an as-found and an as-left temperature view model to
 * each record's indicator item. SynchronousTestData copies their set-point summaries back into
 * every record, together with the appearance check and UUT info.
 * InitializeTestDataByTestDataStatus creates or clears as-found and as-left data per record from a
 * status list. Calculate raises an uncertainty flag and reports when all records pass,
 * ExportCalculationProcess exports a one-set-point copy of a chosen reading, and
 * RefreshErrorLineData sizes the error chart from the current record's set points.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Cal2Chart.Helper;
    using Microsoft.Research.DynamicDataDisplay.Charts;

    [ExportViewModel("Cal2DataProgram_JJG002_2015_MetRTDDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJG002_2015_MetRTDDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Key returned by View; only the constructor assigns it.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Concrete test data type for this screen; the casts throughout this class use the same
        /// type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG002_2015_TestData); }
        }

        public JJG002_2015_MetRTDDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG002_2015_MetRTDDataProgramView";
            // Whether the calculation process can be exported is taken from the global setting
            // when the instance is built.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // Assigned after the base call so this text is what remains; CreateByCalibrationRecord
            // sets the edit text instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_METEOROLOGY_RTD");

        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_METEOROLOGY_RTD");

        }

        protected override void InitializeSetPointDatas()
        {
            // With no records, neither view model is assigned here.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // Each selector yields the indicator item, or null when that record's data is missing
            // or of another type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testdata = t.AsFoundData as JJG002_2015_TestData;
                return testdata == null ? null : testdata.TestItemOfIndicator;
            });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testdata = t.AsLeftData as JJG002_2015_TestData;
                return testdata == null ? null : testdata.TestItemOfIndicator;
            });

        }

        //② 数据的同步
        protected override void SynchronousTestData()
        {
            // No current record or fewer than two records means nothing is synchronised, not even
            // by the base method.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;

            base.SynchronousTestData();

            foreach (var item in CalibrationRecords)
            {
                // The main test data both gates the record and supplies the appearance check
                // copied below.
                JJG002_2015_TestData testdata = item.TestData as JJG002_2015_TestData;
                if (testdata == null)
                    continue;

                //As Found
                JJG002_2015_TestData asfoundData = item.AsFoundData as JJG002_2015_TestData;
                if (asfoundData != null)
                {
                    //把DataViewModel中的基础数据赋值到testdata中。
                    IEnumerable<SetPointDataBase> list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (list != null)
                    {
                        // Each record gets its own collection built from the shared as-found view
                        // model summaries.
                        ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                        asfoundData.TestItemOfIndicator.ImportCommonData(list1);
                    }
                    // The appearance check comes from the main test data rather than from a view
                    // model, so as-found and as-left both take the value the main data holds.
                    asfoundData.TestItemOfAppearanceCheck = testdata.TestItemOfAppearanceCheck;
                    item.AsFoundData.UUTInfo = item.UUTInfo;
                }
                //As Left
                JJG002_2015_TestData aslefttData = item.AsLeftData as JJG002_2015_TestData;
                if (aslefttData != null)
                {
                    // Same steps as the as-found branch, reading from the as-left view model.
                    IEnumerable<SetPointDataBase> list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (list != null)
                    {
                        ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                        aslefttData.TestItemOfIndicator.ImportCommonData(list1);
                    }

                    aslefttData.TestItemOfAppearanceCheck = testdata.TestItemOfAppearanceCheck;
                    item.AsLeftData.UUTInfo = item.UUTInfo;
                }
            }
        }


        // 过滤器
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // A null status list leaves every record unchanged.
            if (testDataStatus == null)
                return;

            // Entry k of the status list describes CalibrationRecords[k], so the status list must
            // not be longer than the record list.
            for (int k = 0; k < testDataStatus.Count; k++)
            {
                //AsFoundData
                if (CalibrationRecords[k] != null)
                {
                    // Data is created only when the flag is set and none exists yet, so readings
                    // already entered survive a repeated filter.
                    if (testDataStatus[k].IsAsFoundTestData)
                    {
                        if (CalibrationRecords[k].AsFoundData == null)
                        {
                            // New data is built from the record's UUT info and then receives the
                            // current as-found set-point summaries.
                            CalibrationRecords[k].AsFoundData = GetNewTestData(CalibrationRecords[k].UUTInfo);
                            IEnumerable<SetPointDataBase> list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (list != null)
                            {
                                ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                                (CalibrationRecords[k].AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.ImportCommonData(list1);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the flag drops the record's as-found data together with any
                        // readings entered in it.
                        CalibrationRecords[k].AsFoundData = null;
                    }

                    //AsLeftData
                    if (testDataStatus[k].IsAsLeftTestData)
                    {
                        // The as-left half follows the same rules as the as-found half, using the
                        // as-left view model.
                        if (CalibrationRecords[k].AsLeftData == null)
                        {
                            CalibrationRecords[k].AsLeftData = GetNewTestData(CalibrationRecords[k].UUTInfo);
                            IEnumerable<SetPointDataBase> list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (list != null)
                            {
                                ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                                (CalibrationRecords[k].AsLeftData as JJG002_2015_TestData).TestItemOfIndicator.ImportCommonData(list1);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[k].AsLeftData = null;
                    }
                }
            }
        }
        /// <summary>
        /// 验证基础信息
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The initial true is replaced by the base result; the base error text is kept and
            // extended below.
            result = base.ValidBaseInfo(ref errorMessage);

            // A null UUT info and one of another type both fail this cast, and both append the
            // message and return false whatever the base returned.
            var UUT = CalRecord.UUTInfo as TemperatureUUTInfo;
            if (UUT == null)
            {
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            // Otherwise the outcome is exactly the base result.
            return result;

        }

        protected override void Calculate()
        {
            // The uncertainty flag is set only for the span of this call and cleared at its end.
            IsNeedCalclulateUncertainty = true;
            Calculate(false);
            // The message shows only when every record's result is Pass; two passes and one fail
            // show nothing, and with no records All is true, so it shows.
            if (CalibrationRecords.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
            }
            IsNeedCalclulateUncertainty = false;
        }

        /// <summary>
        /// 导出计算过程
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            #region
            //根据选定内容导出计算过程
            if (!Save(false))
                return;

            // Reached only after Save(false) succeeds; an exception from the cast, the indexing or
            // the export below is caught and the command ends without a message.
            try
            {
                ObservableCollection<int> data = (ObservableCollection<int>)SelectionDataInfo;

                if (data == null)
                    return;

                // The selection holds four zero-based integers: DUT index, set-point group, cycle
                // and table; for example [0, 2, 1, 1] means record 0, group 2, cycle 1, table 1.
                int DUTIndex = data[0];
                int groupNo = data[1];
                int circleNumber = data[2];
                int tableIndex = data[3];

                //复制一个实例用于展示计算过程 

                var record = new CalibrationRecord();
                // The new test data acts only as a container built from the chosen DUT's UUT info,
                // as-found profile and item config; the DUT's as-found data must therefore exist.
                record.AsFoundData = new JJG002_2015_TestData(CalibrationRecords[DUTIndex].UUTInfo, CalibrationRecords[DUTIndex].AsFoundData.Profile, CalibrationRecords[DUTIndex].CalibrationInfo.CalibrationItemConfig);
                record.UUTInfo = CalibrationRecords[DUTIndex].UUTInfo;
                record.CalibrationInfo = CalibrationRecords[DUTIndex].CalibrationInfo;
                record.UUTConfiguration = CalibrationRecords[DUTIndex].UUTConfiguration;
                record.JustToShowCalculationProcess = true;

                // Table 1 picks the descending reading when that cycle has one; any other case,
                // including table 0, uses the ascending reading. Either one goes into the
                // ascending slot of group 0, cycle 0, so [0, 2, 1, 1] exports group 2, cycle 1's
                // descending point.
                if (tableIndex == 1 && (CalibrationRecords[DUTIndex].AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.SetPointDatas[groupNo].RoundTripSetPointData[circleNumber].DescSetPointData != null)
                {
                    (record.AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[DUTIndex].AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.SetPointDatas[groupNo].RoundTripSetPointData[circleNumber].DescSetPointData;
                }
                else
                {
                    (record.AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[DUTIndex].AsFoundData as JJG002_2015_TestData).TestItemOfIndicator.SetPointDatas[groupNo].RoundTripSetPointData[circleNumber].AscSetPointData;
                }
                //导出
                CalibrationRecordHelper.ExportRecord(record, null);

            }
            catch
            {

            }
            #endregion

        }

        /// <summary>
        /// 刷新误差线数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex counts from one: a UUTIndex of 1 reads CalibrationRecords[0].
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];

            if (record == null)
                return;
            // Label visibility follows the global setting again on each refresh.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            // The chart uses the record's main test data, not its as-found or as-left data.
            JJG002_2015_TestData rtd = record.TestData as JJG002_2015_TestData;
            if (rtd == null)
                return;

            // Highest and lowest set point by temperature; set points at 0, 100 and 50 give a
            // maximum of 100 and a minimum of 0.
            TemperatureDUTSetPointDataFinalResultBase maxTemperature = rtd.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();

            TemperatureDUTSetPointDataFinalResultBase minTemperature = rtd.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            // An empty set-point list gives null for both, and the method returns before touching
            // the chart.
            if (maxTemperature == null || minTemperature == null)
                return;

            // Null when the UUT info is not RTDInfo; it is passed on as it is.
            RTDInfo info = record.UUTInfo as RTDInfo;

            SetTemperatureHorizontalByRange(maxTemperature.TemperatureSetPoint.Value,
                minTemperature.TemperatureSetPoint.Value);

            // With two arguments this call goes to an overload that also takes the UUT info, not
            // the one-argument method defined below.
            SetTemperatureVerticalRangeByAccuracy(info, rtd);

            GetTemperatureErrorChartParameter(record);
        }

        /// <summary>
        /// 设置垂直方向显示范围
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJG002_2015_TestData testdata)
        {
            // The set point whose tolerance upper bound has the largest magnitude sets the scale;
            // the set-point list must not be empty, since the next line reads the result without a
            // check.
            var data = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();

            double val = Math.Abs(data.ToleranceOfMaxReadingError.Upper);

            Range<double> range = new Range<double>(-val, val);
            // The symmetric range is widened 2.2 times: a largest bound of 0.5 gives -1.1 to 1.1,
            // and the current, minimum and maximum ranges all receive those same bounds.
            VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            ChartVerticalAxisType = VerticalAxisType.Value;
        }

    }

}
