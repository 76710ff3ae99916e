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
    /// View model for noble-metal thermocouple uncertainty data; MEF creates a new instance for
    /// each import because the creation policy is NonShared.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_NobleMetalTCUncertaintyDataProgramViewModel")]
    public class NobleMetalTCUncertaintyDataProgramViewModel : UncertaintyDataProgramViewModelBase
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
            // The base class uses this type for the test data; the casts below assume
            // NobleMetalTC_UncertaintyTestData.
            get { return typeof(NobleMetalTC_UncertaintyTestData); }
        }

        #endregion

        #region CreateBy

        public NobleMetalTCUncertaintyDataProgramViewModel()
        {
            // The view name must match the exported view key exactly; it is set once here and
            // never changed.
            _View = "Cal2UI_PressureDataProgram_JJG141_2013_NobleMetalTCDataProgramView";
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCUNCERTAINTY");
        }

        public override void CreateByCalibrationRecord(System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> records)
        {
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
            // A record with no as-found data, or data of another type, gives null here and adds no
            // set points.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t => (t.AsFoundData as NobleMetalTC_UncertaintyTestData)?.TestItemOfUncertainty);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t => (t.AsLeftData as NobleMetalTC_UncertaintyTestData)?.TestItemOfUncertainty);
        }

        /// <summary>
        /// 同步所有数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Shared data is copied only when there are at least two records and a current record;
            // otherwise even the base sync is skipped.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;

            base.SynchronousTestData();
            // Only records whose main test data is of the noble-metal type receive the shared set
            // points.
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                NobleMetalTC_UncertaintyTestData testData = record.TestData as NobleMetalTC_UncertaintyTestData;
                if (testData != null)
                {
                    NobleMetalTC_UncertaintyTestData asFoundData = record.AsFoundData as NobleMetalTC_UncertaintyTestData;
                    if (asFoundData != null)
                    {
                        var asFoundDataSource = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                        // A LINQ query result is never null, so this branch always runs; the
                        // source is read when the collection is built.
                        if (asFoundDataSource != null)
                        {
                            ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(asFoundDataSource);
                            asFoundData.TestItemOfUncertainty.ImportCommonData(asFoundSetPointDatas);
                        }
                        // Keeps the as-found data pointing at the same UUT details as its record.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    NobleMetalTC_UncertaintyTestData asLeftData = record.AsLeftData as NobleMetalTC_UncertaintyTestData;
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

            // Index i is used in both lists, so the records must be at least as many as the status
            // entries and in the same order.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Data already entered is kept; only missing as-found data is created and
                        // seeded with the shared set points.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The cast below assumes GetNewTestData returns
                            // NobleMetalTC_UncertaintyTestData; any other type leads to a null
                            // reference.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var source = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;
                            if (source != null)
                            {
                                ObservableCollection<SetPointDataBase> asFoundSetPointDatas = new ObservableCollection<SetPointDataBase>(source);
                                (CalibrationRecords[i].AsFoundData as NobleMetalTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(asFoundSetPointDatas);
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
                                (CalibrationRecords[i].AsLeftData as NobleMetalTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(asLeftSetPointDatas);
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
            // Starts from the base result; later checks can only set it to false.
            ret = base.ValidBaseInfo(ref errorMessage);

            NobleMetalTCInfo uutInfo = CalRecord.UUTInfo as NobleMetalTCInfo;
            // Only the current record's UUT info is checked; if it is missing or of another type,
            // the method returns false at once.
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            // NaN marks an empty diameter; zero is accepted and negative values are rejected with
            // the not-empty message.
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
