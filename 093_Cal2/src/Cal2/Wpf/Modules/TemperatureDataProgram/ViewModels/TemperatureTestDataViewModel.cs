/*
 * Lays out one side of calibration data, as-found or as-left, as rows per calibration point with
 * one column per record. Initialize applies a selector to each record and drops records for which
 * it gives null. It collects the kept records, their header titles and their test items in the
 * same order, then passes the records' UUT infos to SequencingService.SetCollectionSequence.
 * InitializeSetPointDatas then builds the rows from the first item's calibration profile, and
 * IsExistData tells whether any row was made. Initialize appends to CalibrationRecords and
 * DUTInfoTitles without clearing them, so a second call on the same instance adds to the first
 * call's entries.
 */
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// 检定数据ViewModel
    /// </summary>
    public class TemperatureTestDataViewModel : SimpleViewModel
    {
        #region 成员变量及属性
        private ObservableCollection<CalibrationRecord> _CalibrationRecords;
        private ObservableCollection<DUTInfoTitle> _DUTInfoTitles;
        private ObservableCollection<TestItemBase> _TestItems;
        private ObservableCollection<TemperatureSetPointDataViewModel> _SetPointDatas;
        private bool _IsExistData = false;
        /// <summary>
        /// True when at least one row shows the second reference column; it is reset on every row
        /// rebuild.
        /// </summary>
        private bool _IsShowSecondRef = false;

        /// <summary>
        /// 构造
        /// </summary>
        public TemperatureTestDataViewModel()
        {
            CalibrationRecords = new ObservableCollection<CalibrationRecord>();
            DUTInfoTitles = new ObservableCollection<DUTInfoTitle>();
            SetPointDatas = new ObservableCollection<TemperatureSetPointDataViewModel>();
        }

        public ObservableCollection<CalibrationRecord> CalibrationRecords
        {
            get { return _CalibrationRecords; }
            set { SetPropertyValue(ref _CalibrationRecords, value, "CalibrationRecords"); }
        }

        public ObservableCollection<DUTInfoTitle> DUTInfoTitles
        {
            get { return _DUTInfoTitles; }
            set { SetPropertyValue(ref _DUTInfoTitles, value, "DUTInfoTitles"); }
        }

        public ObservableCollection<TestItemBase> TestItems
        {
            get { return _TestItems; }
            set { SetPropertyValue(ref _TestItems, value, "TestItems"); }
        }

        public ObservableCollection<TemperatureSetPointDataViewModel> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { SetPropertyValue(ref _SetPointDatas, value, "SetPointDatas"); }
        }
        public bool IsExistData
        {
            get { return _IsExistData; }
            set { SetPropertyValue(ref _IsExistData, value, "IsExistData"); }
        }
        public bool IsShowSecondRef
        {
            get { return _IsShowSecondRef; }
            set { SetPropertyValue(ref _IsShowSecondRef, value, () => IsShowSecondRef); }
        }
        #endregion

        /// <summary>
        /// 初始化检定数据
        /// </summary>
        /// <param name="calRecords">检定记录</param>
        /// <param name="func">数据委托体</param>
        public void Initialize<T>(ObservableCollection<CalibrationRecord> calRecords, Func<CalibrationRecord, TestDataItemBase<T>> func) where T : TemperatureSetPointDataBase
        {
            //构造测试数据分页
            var testDataItemList = new List<TestDataItemBase<T>>();
            // The header number is the record's IndexInTemperatureTask when set, otherwise its
            // 1-based position in calRecords. Skipped records still count toward that position: if
            // the first record is skipped, the third still shows "3".
            string indexInTask = "";
            for (int i = 0; i < calRecords.Count; i++)
            {
                #region -------------------------初始化参数-------------------------------
                CalibrationRecord calRecord = calRecords[i];
                if (calRecord == null) continue;

                // A null test item excludes the record from the records, titles and rows alike.
                var testDataItem = func(calRecord);
                if (testDataItem == null) continue;
                //更新表头信息
                if (!string.IsNullOrEmpty(calRecord.IndexInTemperatureTask))
                    indexInTask = calRecord.IndexInTemperatureTask;
                else
                    indexInTask = (i + 1).ToString();
                CalibrationRecords.Add(calRecord);
                // The output unit is read by casting calRecord.TestData to TemperatureTestData,
                // and the UUTInfo is taken from that test data rather than from the record.
                DUTInfoTitles.Add(new DUTInfoTitle
                              {
                                  Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + indexInTask,
                                  DUTOutputSingalUnit = ((TemperatureTestData)calRecord.TestData).DUTOutputSingalUnitString,
                                  UUTInfo = calRecord.TestData.UUTInfo
                              });
                testDataItemList.Add(testDataItem);
                #endregion
            }

            // The service receives a new collection holding the UUT infos of the kept records in
            // header order.
            SequencingService.SetCollectionSequence(new ObservableCollection<UUTBaseInfo>(CalibrationRecords.Select(t => t.UUTInfo)));
            //初始化检定数据
            InitializeSetPointDatas(testDataItemList);
            // IsExistData is false when no record was kept or no point produced a summary.
            IsExistData = SetPointDatas != null && SetPointDatas.Count > 0;
        }

        private void InitializeSetPointDatas<T>(List<TestDataItemBase<T>> testDataItemList) where T : TemperatureSetPointDataBase
        {
            // TestItems is replaced with all kept items. IsShowSecondRef is reset so only the rows
            // built below can turn it on.
            TestItems = new ObservableCollection<TestItemBase>(testDataItemList);
            SetPointDatas = new ObservableCollection<TemperatureSetPointDataViewModel>();
            IsShowSecondRef = false;
            // An empty list or a first item without a profile leaves SetPointDatas empty.
            if (testDataItemList != null && testDataItemList.Count > 0 && testDataItemList[0] != null && testDataItemList[0].CalibrationItemProfile != null)
            {
                // Only the first item's TestData is checked; a null value there stops the build
                // with no rows.
                var testData = testDataItemList[0].TestData;
                if (testData == null) return;

                //从testDataItemList[0]中取检定点，所有的检定项目应该有相同的检定点
                foreach (GeneralTemperatureTaskCalPointInfo point in testDataItemList[0].CalibrationItemProfile.Points)
                {
                    // Each calibration point of the first item's profile yields at most one row.
                    var setPointData = new TemperatureSetPointDataViewModel();

                    #region 循序次数设置
                    setPointData.SequenceNumberList = new List<int>();
                    
                    // Sequence numbers run from 1 to Cycles, so Cycles = 3 gives [1, 2, 3], and
                    // Cycles of 0 or less gives an empty list.
                    for (int i = 1; i <= testDataItemList[0].CalibrationItemProfile.Cycles; i++)
                    {
                        setPointData.SequenceNumberList.Add(i);
                    }
                    // Only indicator profiles set the row flag; for other profiles it keeps its
                    // default. Strengthen mode turns on both the row flag and the view-model flag,
                    // and the view-model flag is never turned back off within one build.
                    if (testDataItemList[0].CalibrationItemProfile is TemperatureIndicatorCalibrationItem)
                    {
                        if (((TemperatureIndicatorCalibrationItem)testDataItemList[0].CalibrationItemProfile).STDCollectionMode == STDCollectionMode.Strengthen)
                        {
                            setPointData.IsShowSecondRef = true;
                            IsShowSecondRef = true;
                        }
                        else
                        {
                            setPointData.IsShowSecondRef = false;
                        }
                    }
                    #endregion

                    setPointData.UUTSetPointDataList = new ObservableCollection<SetPointDataBase>();
                    foreach (TestDataItemBase<T> testDataItem in testDataItemList)
                    {
                        // The record's set point for this point is matched by InnerID. A record
                        // without one gets a NullSetPointData placeholder, so the list holds one
                        // entry per item in the same order as DUTInfoTitles.
                        T uutSetPointData = testDataItem.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == point.InnerID);
                        if (uutSetPointData != null)
                        {
                            setPointData.UUTSetPointDataList.Add(uutSetPointData);
                        }
                        else
                        {
                            var setPointDataBase = new NullSetPointData();
                            setPointData.UUTSetPointDataList.Add(setPointDataBase);
                        }
                    }
                    // The summary is the first real entry that passes ValidData, falling back to
                    // the first real entry. Example: [Null, invalid A, valid B] gives B, and
                    // [Null, invalid A] gives A.
                    setPointData.SetPointSummaryInfo = setPointData.UUTSetPointDataList.FirstOrDefault(t => !(t is NullSetPointData) && t.ValidData());
                    if (setPointData.SetPointSummaryInfo == null)
                        setPointData.SetPointSummaryInfo = setPointData.UUTSetPointDataList.FirstOrDefault(t => !(t is NullSetPointData));

                    // A point where every record has only a placeholder produces no row.
                    if (setPointData.SetPointSummaryInfo == null)
                        continue;
                    
                    SetPointDatas.Add(setPointData);
                }
            }
        }
    }
}
