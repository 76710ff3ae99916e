using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Metro.Controls;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointSummaryData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.ProductInfo;
using Cal2.DomainModel.Enums;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// View model for base-metal thermocouple uncertainty data; MEF creates a new instance for each
    /// import because the creation policy is NonShared, so no state is shared between open screens.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_CheapMetalTCUncertaintyDataProgramViewModel")]
    public class CheapMetalTCUncertaintyDataProgramViewModel : UncertaintyDataProgramViewModelBase
    {
        #region Initialie, Operate, Destroy...

        private string _View = string.Empty;

        public override string View
        {
            get
            {
                return _View;
            }
        }

        public override Type TestDataReflectionType
        {
            // The base class uses this type to decide which test data class belongs to this
            // screen; the casts below assume CheapMetalTC_UncertaintyTestData.
            get { return typeof(CheapMetalTC_UncertaintyTestData); }
        }

        #endregion

        #region CreateBy

        public CheapMetalTCUncertaintyDataProgramViewModel()
        {
            // The view name is fixed here and returned unchanged by View; it must match the
            // exported view key exactly or the screen cannot be resolved.
            _View = "Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView";
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCUNCERTAINTY");
        }

        public override void CreateByCalibrationRecord(System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> records)
        {
            // The edit title is set after the base call, so it replaces any title set during base
            // creation.
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TCUNCERTAINTY");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to bind, and both set-point view models stay as
            // they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The null-conditional cast yields null for records whose as-found data is missing or
            // of another type, so those records add no set points.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t => (t.AsFoundData as CheapMetalTC_UncertaintyTestData)?.TestItemOfUncertainty);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t => (t.AsLeftData as CheapMetalTC_UncertaintyTestData)?.TestItemOfUncertainty);
        }

        /// <summary>
        /// 同步所有数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Copying shared data only makes sense across two or more records; with one record, or
            // no current record, nothing is copied and the base sync is skipped too.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;

            base.SynchronousTestData();
            // Only records whose main test data is of this type get the shared set points; other
            // records are left untouched.
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                CheapMetalTC_UncertaintyTestData testData = record.TestData as CheapMetalTC_UncertaintyTestData;
                if (testData != null)
                {
                    CheapMetalTC_UncertaintyTestData asFoundData = record.AsFoundData as CheapMetalTC_UncertaintyTestData;
                    if (asFoundData != null)
                    {
                        // The query is deferred and never null, so this check always passes; the
                        // set points are read when the collection below is built.
                        var asFoundDataSource = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                        if (asFoundDataSource != null)
                        {
                            ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(asFoundDataSource);
                            asFoundData.TestItemOfUncertainty.ImportCommonData(asFoundSetPointDatas);
                        }
                        // Keeps the as-found data pointing at the same UUT details as its record,
                        // so a change to the thermocouple info shows in both.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    CheapMetalTC_UncertaintyTestData asLeftData = record.AsLeftData as CheapMetalTC_UncertaintyTestData;
                    if (asLeftData != null)
                    {
                        var asLeftDataSource = from t in AsLeftTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                        if (asLeftDataSource != null)
                        {
                            ObservableCollection<SetPointDataBase> asLeftSetPointDatas = new ObservableCollection<SetPointDataBase>(asLeftDataSource);
                            asLeftData.TestItemOfUncertainty.ImportCommonData(asLeftSetPointDatas);
                        }
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 根据是否检测状态同步检测数据
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // Assumes CalibrationRecords has at least as many entries as testDataStatus and that
            // both lists are in the same order; a longer status list throws an index error.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept as entered; only a missing one is created
                        // and filled with the shared set points.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The new data is assumed to be CheapMetalTC_UncertaintyTestData; if
                            // GetNewTestData returns another type, the cast below gives null and
                            // the call throws.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var source = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                            if (source != null)
                            {
                                ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(source);
                                (CalibrationRecords[i].AsFoundData as CheapMetalTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(asFoundSetPointDatas);
                            }
                        }
                    }
                    else
                        CalibrationRecords[i].AsFoundData = null;

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var source = from t in AsLeftTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                            if (source != null)
                            {
                                ObservableCollection<SetPointDataBase> asLeftSetPointDatas = new ObservableCollection<SetPointDataBase>(source);
                                (CalibrationRecords[i].AsLeftData as CheapMetalTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(asLeftSetPointDatas);
                            }
                        }
                    }
                    else
                        CalibrationRecords[i].AsLeftData = null;
                }
            }
        }
        #endregion

        #region Validation
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool ret = true;
            // The base result is the starting value; the checks below can only turn it to false,
            // never back to true.
            ret = base.ValidBaseInfo(ref errorMessage);

            // Reads only the current record, not every record in CalibrationRecords.
            CheapMetalTCInfo uutInfo = CalRecord.UUTInfo as CheapMetalTCInfo;
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                // Returns at once because the diameter check below needs the UUT info.
                return false;
            }

            // NaN stands for an empty diameter field; zero passes, while any negative value is
            // rejected with the same not-empty message.
            if (double.IsNaN(uutInfo.TCDiameter) || uutInfo.TCDiameter < 0)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return ret;
        }
        #endregion
    }
}
