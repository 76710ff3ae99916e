/*
 * Supplies the data-entry view model for digital thermometer calibration records whose test data
 * is JJF1171_2007TestData. It holds one before-adjustment (AsFound) and one after-adjustment
 * (AsLeft) TemperatureTestDataViewModel spanning all CalibrationRecords. InitializeSetPointDatas
 * builds both view models from each record's TestItemOfIndicator. SynchronousTestData and
 * InitializeTestDataByTestDataStatus later copy set-point summaries from those two view models
 * back into the records' tables through ImportCommonData, so both view models must exist before
 * either method runs. ValidBaseInfo adds a check on the instrument type, and RefreshErrorLineData
 * feeds the error chart for the record chosen by the one-based UUTIndex.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// JJF1171_2007规程的数字显示式温度计数据格程ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_JJF1171_2007DataProgramViewModel")]
    public class JJF1171_2007_DigitalThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        public JJF1171_2007_DigitalThermometerDataProgramViewModel()
        {
            // View has no setter, so every instance resolves to the view key assigned here.
            _View = "Cal2UI_PressureDataProgram_JJF1171_2007_DigitalThermometerDataProgramView";
        }

        private string _View = string.Empty;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Assigning through the setter raises a change notification named "OutputDUTInfoTitles"
        /// via SetPropertyValue.
        /// </summary>
        ObservableCollection<DUTInfoTitle> _OutputDUTInfoTitles;
        public ObservableCollection<DUTInfoTitle> OutputDUTInfoTitles
        {
            get
            {
                return _OutputDUTInfoTitles;
            }
            set
            {
                SetPropertyValue(ref _OutputDUTInfoTitles, value, "OutputDUTInfoTitles");
            }
        }

        /// <summary>
        /// 测试结果数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                // Tells the base class which concrete test-data type records of this standard
                // carry; the casts to JJF1171_2007TestData below depend on it.
                return typeof(JJF1171_2007TestData);
            }
        }

        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // A new two-element list is built on each read, AsFound first and AsLeft second;
                // either entry is null until InitializeSetPointDatas has run with records.
                return new List<TemperatureTestDataViewModel>()
                    {  
                        this.AsFoundTestDataViewModel,
                        this.AsLeftTestDataViewModel, 
                    };
            }
        }

        /// <summary>
        /// 初始化《JJF 1171-2007》计量器具检定记录
        /// </summary>
        /// <param name="record">计量器具基本信息</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base initialization runs first, and the title it may have set is then replaced
            // with the localized caption for a new record.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_DIGITALTEMPERATURE");
        }

        /// <summary>
        /// 根据初始化检定记录List初始化检定过程信息
        /// </summary>
        /// <param name="records">检定记录List</param> 
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Replaces any title set by the base with the localized caption for editing existing
            // records.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_DIGITALTEMPERATURE");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records both view models keep their previous values, which may still be
            // null.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            //AsFound数据
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector maps each record to its indicator test item; a record with no AsFound
            // table, or a table of another type, yields null for that record.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                 t =>
                 {
                     var theTable = t.AsFoundData as JJF1171_2007TestData;
                     return theTable == null ? null : theTable.TestItemOfIndicator;
                 });

            //AsLeft数据
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // Same as the AsFound setup, but reading each record's AsLeft table.
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t =>
                {
                    var theTable = t.AsLeftData as JJF1171_2007TestData;
                    return theTable == null ? null : theTable.TestItemOfIndicator;
                });
        }

        ///// <summary>
        ///// 同步TestData
        ///// </summary>
        protected override void SynchronousTestData()
        {
            // Shared point data is synced for every instrument record, including a single one,
            // so this returns early only when there are no records or no current record. The base
            // sync runs first, before the standard-specific before- and after-adjustment tables
            // are handled.
            if (null == CalRecord || null == CalibrationRecords || CalibrationRecords.Count == 0) return;
            base.SynchronousTestData();

            // Records whose TestData is not a JJF1171_2007TestData are skipped entirely, leaving
            // their AsFound and AsLeft tables untouched.
            foreach (var item in CalibrationRecords)
            {
                var asTestData = item.TestData as JJF1171_2007TestData;
                if (null != asTestData)
                {
                    //AsFound
                    var asFound = item.AsFoundData as JJF1171_2007TestData;
                    if (null != asFound)
                    {
                        // The shared set points are the summaries held by the AsFound view model;
                        // each AsFound table present receives its own ObservableCollection built
                        // from them.
                        var temp = AsFoundTestDataViewModel.SetPointDatas.Select(t=>t.SetPointSummaryInfo);
                        if (null != temp)
                        {
                            var setPointDatas = new ObservableCollection<SetPointDataBase>(temp);
                            asFound.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }
                        // After the import, the table's UUTInfo is pointed at the record's UUTInfo
                        // so its instrument details match the record.
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    //AsLeft
                    var asLeft = item.AsLeftData as JJF1171_2007TestData;
                    if (null != asLeft)
                    {
                        // Same steps as the AsFound branch, using the AsLeft view model's
                        // summaries.
                        var temp = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (null != temp)
                        {
                            var setPointDatas = new ObservableCollection<SetPointDataBase>(temp);
                            asLeft.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 根据测试数据标识初始化测试数据
        /// </summary>
        /// <param name="testDataStatus">测试数据标识</param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Entry i of testDataStatus is applied to CalibrationRecords[i], so the two
            // collections are paired by position.
            if (null == testDataStatus) return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (null != CalibrationRecords[i])
                {
                    //初始化检定前表
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // An existing table is kept as it is; only a missing one is created from
                        // the record's UUTInfo and seeded with the AsFound set-point summaries, so
                        // turning the flag on again does not overwrite entered data.
                        if (null == CalibrationRecords[i].AsFoundData)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var temp = AsFoundTestDataViewModel.SetPointDatas.Select(t=>t.SetPointSummaryInfo);
                            if (null != temp)
                            {
                                var setPointDatas = new ObservableCollection<SetPointDataBase>(temp);
                                (CalibrationRecords[i].AsFoundData as JJF1171_2007TestData).TestItemOfIndicator.ImportCommonData(setPointDatas);
                            }
                        }
                    }
                    else
                    {
                        //清空检定前数据
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    //初始化检定后表
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        // Same rule as AsFound: a set flag creates the AsLeft table only when
                        // absent, seeded from the AsLeft view model; a cleared flag drops it.
                        if (null == CalibrationRecords[i].AsLeftData)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var temp = AsLeftTestDataViewModel.SetPointDatas.Select(t=>t.SetPointSummaryInfo);
                            if (null != temp)
                            {
                                var setPointDatas = new ObservableCollection<SetPointDataBase>(temp);
                                (CalibrationRecords[i].AsLeftData as JJF1171_2007TestData).TestItemOfIndicator.ImportCommonData(setPointDatas);
                            }
                        }
                    }
                    else
                    {
                        //清空检定后数据
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        /// <summary>
        /// 验证基本信息，错误信息显示在界面上
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>合法返回true,非法返回false</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;

            // The base result is kept, and any base messages stay in errorMessage ahead of the
            // check below.
            isValid = base.ValidBaseInfo(ref errorMessage);

            var targetUUT = CalRecord.UUTInfo as DigitalThermometerInfo;
            // A missing instrument or one that is not a DigitalThermometerInfo fails validation
            // whatever the base returned, appending its message followed by CR LF.
            if (null == targetUUT)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// 更新误差图表数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based, so UUTIndex 1 selects CalibrationRecords[0].
            var currentCalibrationRecord = CalibrationRecords[UUTIndex - 1];
            if (null == currentCalibrationRecord) return;
            // The label setting is read from the global parameters on each refresh, so a changed
            // setting takes effect on the next call.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uut = currentCalibrationRecord.UUTInfo as DigitalThermometerInfo;
            // The horizontal axis comes from the thermometer's range and the vertical axis from
            // its accuracy together with the record's TestData; uut is null when the instrument is
            // not a DigitalThermometerInfo.
            SetHorizontalByTemperatureGaugeRange(uut);
            SetTemperatureVerticalRangeByAccuracy(uut, currentCalibrationRecord.TestData);
            // The chart parameters are computed last, after both axis ranges have been set.
            GetTemperatureErrorChartParameter(currentCalibrationRecord);
        }
    }
}
