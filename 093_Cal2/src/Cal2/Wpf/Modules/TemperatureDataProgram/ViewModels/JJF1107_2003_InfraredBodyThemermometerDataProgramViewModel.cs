/*
 * A view model for a data program that keeps separate as-found and as-left test data for a set of
 * calibration records. It builds one test data view model for the as-found set points and one for
 * the as-left set points across all records. When data is synchronized, the summary set point
 * data, the profile temperature and unit, the appearance check and the UUT info are copied from
 * each record's TestData into its as-found and as-left data. A per-record status list decides
 * whether as-found or as-left data is created or cleared. Base validation additionally requires an
 * InfraredThermometerInfo UUT.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Selbera.Domain;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Business;

using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// A new instance is built for each import and exported under the name the data center
    /// resolves.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1107_2003_InfraredBodyThemermometerDataProgramViewModel")] 
    public class JJF1107_2003_InfraredBodyThemermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 属性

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
            get { return typeof(JJF1107_2003_TestData); }
        }
        #endregion

       
        public JJF1107_2003_InfraredBodyThemermometerDataProgramViewModel()
        {
            // The key of the view used for this program.
            _View = "Cal2UI_PressureDataProgram_JJF1107_2003_InfraredBodyThermometerDataProgramView";
        }
 
        #region 方法

        public override void InitializeCalibrationRecord(DomainModel.Calibration.CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The localized "new" title is set after the base call, so it replaces any title the
            // base set.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_INFRAREDBODYTHERMOMETER");

        }

        public override void CreateByCalibrationRecord( System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_INFRAREDBODYTHERMOMETER");
            
        }


        protected override void InitializeSetPointDatas()
        {
            // With no records, the as-found and as-left view models are left as they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // For each record the selector returns the indicator test item of its as-found data.
            // It returns null when that data is missing or of another type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t =>
                    {
                        JJF1107_2003_TestData testData = t.AsFoundData as JJF1107_2003_TestData;
                        return testData == null ? null : testData.TestItemOfIndicator;

                    });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                t =>
                {
                    JJF1107_2003_TestData testData = t.AsLeftData as JJF1107_2003_TestData;
                    return testData == null ? null : testData.TestItemOfIndicator;

                });
        }


        /// <summary>
        /// 统一测试数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Needs both the current record and the record list, and the base synchronization runs
            // before the per-record copying.
            if (CalRecord == null || CalibrationRecords == null) return;

            base.SynchronousTestData();

            foreach (var item in CalibrationRecords)
            {
                // Records whose TestData is not this program's type are skipped, so their as-found
                // and as-left data stay as they were.
                JJF1107_2003_TestData ptestData = item.TestData as JJF1107_2003_TestData;
                if (ptestData != null)
                {
                    JJF1107_2003_TestData atestData = item.AsFoundData as JJF1107_2003_TestData;

                    if (atestData != null)
                    {
                        // The query takes the summary object of every set point in the as-found
                        // view model. These are copied into a new collection and imported as
                        // common data into each record's indicator item.
                        var tempData = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;

                        if (tempData != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDatasCopy = new ObservableCollection<SetPointDataBase>(tempData);
                            atestData.TestItemOfIndicator.ImportCommonData(setPointDatasCopy);
                        }



                        // The profile temperature and its unit come from the record's TestData, so
                        // the as-found profile matches it.
                        atestData.Profile.Temperature = ptestData.Profile.Temperature;

                        atestData.Profile.TemperatureUnit = ptestData.Profile.TemperatureUnit;

                        atestData.TestItemOfAppearanceCheck = ptestData.TestItemOfAppearanceCheck;/////外观检查
                        // The as-found data carries the record's current UUT info.
                        item.AsFoundData.UUTInfo = item.UUTInfo;
                    }

                    JJF1107_2003_TestData ldata = item.AsLeftData as JJF1107_2003_TestData;
                    if (ldata != null)
                    {
                        // The as-left branch mirrors the as-found one, but it takes its summaries
                        // from the as-left view model.
                        var tempData = from t in AsLeftTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;

                        if (tempData != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointDatasCopy = new ObservableCollection<SetPointDataBase>(tempData);
                            ldata.TestItemOfIndicator.ImportCommonData(setPointDatasCopy);
                        }



                        ldata.Profile.Temperature = ptestData.Profile.Temperature;

                        ldata.Profile.TemperatureUnit = ptestData.Profile.TemperatureUnit;

                        ldata.TestItemOfAppearanceCheck = ptestData.TestItemOfAppearanceCheck;/////外观检查
                        item.AsLeftData.UUTInfo = item.UUTInfo;
                    }

                }
            }
        }

        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {

            // Entry i of the status list applies to CalibrationRecords[i], so the two lists are
            // read in step.
            if (testDataStatus == null) return;
            for (int i = 0; i < testDataStatus.Count; i++)
            {

                if (CalibrationRecords[i] != null)
                {

                    if (testDataStatus[i].IsAsFoundTestData)
                    {


                        // Existing as-found data is kept. Only missing data is created through
                        // GetNewTestData and seeded with the as-found view model's common set
                        // point data.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);


                            var tempData = from t in AsFoundTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;

                            if (tempData != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasCopy = new ObservableCollection<SetPointDataBase>(tempData);
                                (CalibrationRecords[i].AsFoundData as JJF1107_2003_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasCopy);
                            }
                        }



                    }
                    else
                    {
                        // When the as-found flag is off, any as-found data on the record is
                        // discarded.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {

                        // Same rule as for as-found: keep existing as-left data, and create and
                        // seed it only when it is missing.
                        if (CalibrationRecords[i].AsLeftData == null )
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);


                            var tempData = from t in AsLeftTestDataViewModel.SetPointDatas select t.SetPointSummaryInfo;

                            if (tempData != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasCopy = new ObservableCollection<SetPointDataBase>(tempData);
                                (CalibrationRecords[i].AsLeftData as JJF1107_2003_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasCopy);
                            }
                        }



                    }
                    else
                    {
                        // When the as-left flag is off, any as-left data on the record is
                        // discarded.
                        CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }


        }

        public override bool  ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
 
            // The base check runs first and may already have added text to errorMessage.
            result = base.ValidBaseInfo(ref errorMessage);

            InfraredThermometerInfo UUTInfo = CalRecord.UUTInfo as InfraredThermometerInfo;
            if (UUTInfo == null)
            {
                // A UUT that is not an InfraredThermometerInfo appends the gauge label, the
                // not-empty message and a line break, and returns false whatever the base result
                // was.
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                               LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return result;
        }


        #endregion
    }
}
