/*
 * Drives the data-editing screen for records whose test data is JJG75_2022_TestData and whose UUT
 * is an STDSTCInfo, keeping one as-found and one as-left set-point view model across all open
 * calibration records. InitializeSetPointDatas builds both view models from each record's
 * indicator test item. InitializeTestDataByTestDataStatus adds or drops each record's as-found and
 * as-left data when the user toggles them. SynchronousTestData writes the edited set points, the
 * appearance-check item and the UUT info back into each record before saving. ValidBaseInfo checks
 * the UUT fields, and ExportCalculationProcess saves first, then exports a one-point copy of a
 * selected reading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// 检定/校准数据界面View模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2DataProgram_JJG75_2022_STDSTCDataProgramViewModel")]
    public class JJG75_2022_STDSTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        /// <summary>
        /// Returns the view name assigned once in the constructor.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// The test-data type this screen works with; the same type is the target of every cast of
        /// AsFoundData, AsLeftData and TestData in this class.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG75_2022_TestData); }
        }

        private string _View = string.Empty;

        public JJG75_2022_STDSTCDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG75_1995_STDSTCDataProgramView";

            // Reads the global export setting once, when the view model is created.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }


        #region >> InitializeCalibrationRecord

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The title is set after the base call, so this new-record title is the one left in
            // place on return.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_STDSTC");
        }

        #endregion

        #region >> 通过序列化的方式创建CalibrationRecord

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // As with a new record, the edit title is set after the base call so it is the value
            // left in place.
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_STDSTC");
        }

        #endregion

        #region >> 初始化点对应的检定数据和标准器数据

        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to build, and both set-point view models keep
            // whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector gives null for a record whose AsFoundData is missing or of another
            // type, through the null-conditional cast.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, 
                                                t => (t.AsFoundData as JJG75_2022_TestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, 
                                               t => (t.AsLeftData as JJG75_2022_TestData)?.TestItemOfIndicator);
        }

        #endregion

        #region >> 数据保存之前，需要先把设定分度值的检定数据更新到UUT和标准器检定数据中

        /// <summary>
        /// 数据保存之前，需要先把设定分度值的检定数据更新到UUT和标准器检定数据中
        /// </summary>
        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null) return;
            // Base synchronisation runs before the per-record copies below.
            base.SynchronousTestData();

            foreach (CalibrationRecord record in CalibrationRecords)
            {
                // Records whose TestData is not JJG75_2022_TestData are skipped; for the rest,
                // TestData is the source of the appearance-check item copied into both as-found
                // and as-left data.
                if (record.TestData is JJG75_2022_TestData asTestData)
                {
                    if (record.AsFoundData is JJG75_2022_TestData asFoundTestData)
                    {
                        // The same set-point summaries from the single as-found view model are
                        // imported into every record's as-found indicator item, wrapped in a fresh
                        // ObservableCollection for each record.
                        IEnumerable<SetPointDataBase> certificateValues =
                            AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (certificateValues != null)
                        {
                            ObservableCollection<SetPointDataBase> newCertificateValues =
                                new ObservableCollection<SetPointDataBase>(certificateValues);
                            asFoundTestData.TestItemOfIndicator
                                .ImportCommonData(newCertificateValues);
                        }

                        // The appearance-check result comes from the record's TestData, not from
                        // the as-found view model.
                        asFoundTestData.TestItemOfAppearanceCheck = asTestData.TestItemOfAppearanceCheck;

                        // Set so the as-found data carries the record's current UUT info when it
                        // is saved.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }
                    // Mirrors the as-found branch, using the as-left view model as the source of
                    // set points.
                    if (record.AsLeftData is JJG75_2022_TestData asLeftTestData)
                    {
                        IEnumerable<SetPointDataBase> certificateValues =
                            AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (certificateValues != null)
                        {
                            ObservableCollection<SetPointDataBase> newCertificateValues =
                                new ObservableCollection<SetPointDataBase>(certificateValues);
                            asLeftTestData.TestItemOfIndicator
                                .ImportCommonData(newCertificateValues);
                        }

                        asLeftTestData.TestItemOfAppearanceCheck = asTestData.TestItemOfAppearanceCheck;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }


        #endregion

        #region >> 切换AsFound/AsLeft(AsBase)数据时联动Tabs更新数据

        /// <summary>
        /// 切换AsFound/AsLeft(AsBase)数据时联动Tabs更新数据
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null) return;

            // testDataStatus is read in step with CalibrationRecords: entry i controls record i,
            // so both lists must be in the same order.
            for (int index = 0; index < testDataStatus.Count; index++)
            {
                if (CalibrationRecords[index] != null)
                {
                    if (testDataStatus[index].IsAsFoundTestData)
                    {
                        // Only missing data is created; data already present keeps its readings.
                        if (CalibrationRecords[index].AsFoundData == null)
                        {
                            CalibrationRecords[index].AsFoundData = GetNewTestData(CalibrationRecords[index].UUTInfo);

                            // New data is seeded with the set points currently shown in the
                            // as-found view model, so its points line up with the other records.
                            IEnumerable<SetPointDataBase> certificateValues = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (certificateValues != null)
                            {
                                ObservableCollection<SetPointDataBase> newCertificateValues = new ObservableCollection<SetPointDataBase>(certificateValues);
                                (CalibrationRecords[index].AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.ImportCommonData(newCertificateValues);
                            }
                        }
                    }
                    else
                    {
                        // Turning as-found off discards the record's as-found data entirely,
                        // readings included.
                        CalibrationRecords[index].AsFoundData = null;
                    }

                    // Same create, seed or discard handling as above, applied to the as-left data
                    // and its view model.
                    if (testDataStatus[index].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[index].AsLeftData == null)
                        {
                            CalibrationRecords[index].AsLeftData = GetNewTestData(CalibrationRecords[index].UUTInfo);

                            IEnumerable<SetPointDataBase> certificateValues = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (certificateValues != null)
                            {
                                ObservableCollection<SetPointDataBase> newCertificateValues = new ObservableCollection<SetPointDataBase>(certificateValues);
                                (CalibrationRecords[index].AsLeftData as JJG75_2022_TestData).TestItemOfIndicator.ImportCommonData(newCertificateValues);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[index].AsLeftData = null;
                    }
                }
            }
        }

        #endregion

        #region >> UUT加载事件处理函数

        protected override void UUTInfoChange(CalibrationRecord calRecord)
        {
            base.UUTInfoChange(calRecord);
        }

        #endregion

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool valid = true;

            // The base result is kept, and further messages are appended to errorMessage, each
            // ending in a line break.
            valid = base.ValidBaseInfo(ref errorMessage);
            STDSTCInfo newUUTInfo = CalRecord.UUTInfo as STDSTCInfo;
            // A UUT that is absent or not an STDSTCInfo stops validation at once with false.
            if (newUUTInfo == null)
            {
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // A NaN or negative electrode diameter fails; zero passes.
            if (double.IsNaN(newUUTInfo.TCDiameter) || newUUTInfo.TCDiameter < 0)
            {
                valid = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return valid;
        }

        #region >> 计算过程导出

        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // The current edits must save first; if Save(false) returns false nothing is exported.
            if (!Save(false))
                return;

            try
            {
                ObservableCollection<int> selectionInfos = (ObservableCollection<int>)SelectionDataInfo;
                if (selectionInfos == null)
                    return;

                // The four entries are read in order as record index, set-point index, round-trip
                // index and as-found/as-left flag.
                int trialIndex = selectionInfos[0];
                int pointIndex = selectionInfos[1];
                int pointOfTempDirIndex = selectionInfos[2];
                int asIndex = selectionInfos[3];

                CalibrationRecord NewCalibrationRecord = new CalibrationRecord();

                // A fresh JJG75_2022_TestData is built from the chosen record's UUT info, as-found
                // profile and item config; its first point and first round trip receive the single
                // selected reading.
                NewCalibrationRecord.AsFoundData = new JJG75_2022_TestData(CalibrationRecords[trialIndex].UUTInfo,
                                                                                           CalibrationRecords[trialIndex].AsFoundData.Profile,
                                                                                           CalibrationRecords[trialIndex].CalibrationInfo.CalibrationItemConfig);
                NewCalibrationRecord.UUTInfo = CalibrationRecords[trialIndex].UUTInfo;
                NewCalibrationRecord.CalibrationInfo = CalibrationRecords[trialIndex].CalibrationInfo;
                NewCalibrationRecord.UUTConfiguration = CalibrationRecords[trialIndex].UUTConfiguration;
                // Marks the copy as existing only to show the calculation process for the one
                // selected reading.
                NewCalibrationRecord.JustToShowCalculationProcess = true;

                // With asIndex 1 and a descending reading present, that descending reading is
                // copied; otherwise the ascending one is, and either way it lands in the ascending
                // slot of the copy. Example: selection {0, 2, 1, 1} with descending data present
                // copies record 0, point 2, round trip 1, descending. The source is read from
                // AsFoundData in both branches.
                if (asIndex == 1 && (CalibrationRecords[trialIndex].AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[pointOfTempDirIndex].DescSetPointData != null)
                {
                    (NewCalibrationRecord.AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[trialIndex].AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[pointOfTempDirIndex].DescSetPointData;
                }
                else
                {
                    (NewCalibrationRecord.AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[trialIndex].AsFoundData as JJG75_2022_TestData).TestItemOfIndicator.SetPointDatas[pointIndex].RoundTripSetPointData[pointOfTempDirIndex].AscSetPointData;
                }
                // The throwaway record is passed to the export helper; any exception raised in
                // this block is caught and ignored, so a failed export ends without a message.
                CalibrationRecordHelper.ExportRecord(NewCalibrationRecord, null);
            }
            catch
            {
            }
        }

        #endregion 计算过程导出
    }
}
