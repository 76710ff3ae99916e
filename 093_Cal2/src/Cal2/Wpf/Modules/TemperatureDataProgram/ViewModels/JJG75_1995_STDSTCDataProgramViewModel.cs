/*
 * Drives the editing of calibration records whose test data is JJG75_1995_TestData and whose UUT
 * info is STDSTCInfo, on top of TCDataProgramViewModelBase. InitializeSetPointDatas builds
 * separate as-found and as-left set-point view models from each record's indicator test item.
 * SynchronousTestData later pushes the set points edited there into every record's as-found and
 * as-left data, together with the appearance check and electrode diameter from that record's
 * TestData. InitializeTestDataByTestDataStatus creates or clears as-found and as-left data to
 * match each record's status flags, and it seeds new data from the same view models, so those view
 * models must exist before it runs. The electrode diameter is kept in step in both directions, and
 * ExportCalculationProcess saves before exporting a one-point copy of a chosen reading.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// Created anew for each request (NonShared) under this contract name, so every open data
    /// program gets its own instance and its own record state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2DataProgram_JJG75_1995_STDSTCDataProgramViewModel")]
    public class JJG75_1995_STDSTCDataProgramViewModel : TCDataProgramViewModelBase
    {
        /// <summary>
        /// Name of the view that goes with this view model; it is set once in the constructor and
        /// never changed afterwards.
        /// </summary>
        public override string View { get { return _View; } }

        /// <summary>
        /// The concrete test data type this program handles; the casts to JJG75_1995_TestData
        /// throughout this class depend on records holding this type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData); }
        }

        private string _View = String.Empty;

        #region Constructor

        public JJG75_1995_STDSTCDataProgramViewModel()
        { 
            _View = "Cal2UI_PressureDataProgram_JJG75_1995_STDSTCDataProgramView";
            // Reads the global switch once, at construction; a later change to GlobalParam does
            // not reach an instance that already exists.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        #endregion Constructor

        #region Override

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Runs the base setup for a new record, then sets the title used for creating a
            // record.
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_STDSTC");
        }
        
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Runs the base loading of the existing records, then sets the title used for editing.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_STDSTC");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to bind, and both test data view models keep
            // whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The ?. makes the selector return null for any record whose AsFoundData is missing or
            // of another type, so such a record supplies no indicator item.
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => ((t.AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData))?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => ((t.AsLeftData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData))?.TestItemOfIndicator);            
        }

        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null)
                return;

            // A count below two (zero or one record) only copies the diameter into the UUT info;
            // set points are not merged back in this branch.
            if (CalibrationRecords.Count < 2)
            {
                var testData = CalRecord.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData;
                if (testData != null && CalRecord.UUTInfo is Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo)
                {
                    // Only a checked diameter item overwrites the UUT info, so an unchecked item
                    // leaves TCDiameter as the user entered it.
                    if (testData.TestItemOfElectrodeDiameter.IsCheck)
                    (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo).TCDiameter = testData.TestItemOfElectrodeDiameter.Value;
                }
            }
            else
            {
                // Base synchronization runs before the JJG75-specific merge below.
                base.SynchronousTestData();

                // Each record's own TestData supplies the appearance check and the electrode
                // diameter, which are then assigned to that record's as-found and as-left data.
                foreach (var calRecord in CalibrationRecords)
                {
                    var testData = calRecord.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData;
                    if (testData != null)
                    {
                        if (testData.TestItemOfElectrodeDiameter.IsCheck)
                            (calRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo).TCDiameter = testData.TestItemOfElectrodeDiameter.Value;

                        if (calRecord.AsFoundData is Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData asFoundData)
                        {
                            // The same as-found set points from the shared view model go to every
                            // record's indicator item, so values edited on screen become common to
                            // all records.
                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                // ImportCommonData takes an ObservableCollection, so the projected
                                // sequence is materialized into one here.
                                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> list = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                asFoundData.TestItemOfIndicator.ImportCommonData(list);
                            }
                            asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                            // Points the as-found data at the record's current UUT info so that
                            // both refer to the same device details.
                            calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                            asFoundData.TestItemOfElectrodeDiameter = testData.TestItemOfElectrodeDiameter;
                        }

                        if (calRecord.AsLeftData is Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData asLeftData)
                        {
                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase> list = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                asLeftData.TestItemOfIndicator.ImportCommonData(list);
                            }
                            asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                            calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                            asLeftData.TestItemOfElectrodeDiameter = testData.TestItemOfElectrodeDiameter;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Index i pairs testDataStatus[i] with CalibrationRecords[i], so the status list must not
        /// be longer than the record list.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept; data is only created when it is missing,
                        // so switching the flag on again does not discard readings already
                        // entered.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // New data is built for this record's UUT info and is then seeded with
                            // the current as-found set points; the cast below relies on
                            // GetNewTestData returning JJG75_1995_TestData.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);      
                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var list = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.ImportCommonData(list);
                            }    
                        }
                    }
                    else
                    {
                        // Clearing the flag drops this record's as-found data, so re-enabling it
                        // later starts from freshly created data.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    // The as-left side follows the same create-if-missing or clear rule, seeded
                    // from the as-left view model.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var list = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsLeftData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.ImportCommonData(list);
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

        protected override void UUTInfoChange(CalibrationRecord calRecord)
        {
            // The base handling runs before the null checks, so it also receives a record that has
            // no UUT info.
            base.UUTInfoChange(calRecord);
            if (calRecord == null || calRecord.UUTInfo == null)
                return;

            if (calRecord.AsFoundData is Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData asFoundData)
            {
                // Works in the opposite direction to SynchronousTestData: the diameter entered in
                // the UUT info is written into both test data sets.
                asFoundData.TestItemOfElectrodeDiameter.Value = (calRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo).TCDiameter;
            }
            if (calRecord.AsLeftData is Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData asLeftData)
            {
                asLeftData.TestItemOfElectrodeDiameter.Value = (calRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo).TCDiameter;
            }
        }
        #endregion Override

        #region 基本信息

        /// <summary>
        /// 检验基本信息合法性
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The result starts from the base validation, and any messages added below are
            // appended to the same errorMessage.
            result = base.ValidBaseInfo(ref errorMessage);

            var uutInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo;
            // Without STDSTC UUT info the diameter cannot be checked, so the method stops here and
            // returns false even if the base check passed.
            if (uutInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // NaN counts as not entered and negative values are rejected, while zero passes: 0.0
            // is accepted, but -0.5 and NaN are not.
            if (Double.IsNaN(uutInfo.TCDiameter) || uutInfo.TCDiameter < 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }

        #endregion



        /// <summary>
        /// 导出计算过程
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Save(false) must succeed first; if the save fails, the method returns without
            // exporting anything.
            if (!Save(false))
                return;

            try
            {
                // The selection holds four indices in this order: record (team), set point, round
                // trip and template type.
                ObservableCollection<int> realSelectIndex2 = (ObservableCollection<int>)SelectionDataInfo;
                if (realSelectIndex2 == null)
                    return;

                int teamIndex = realSelectIndex2[0];
                int setPointsIndex = realSelectIndex2[1];
                int roundTripIndex = realSelectIndex2[2];
                int templateTypeIndex = realSelectIndex2[3];
                CalibrationRecord _calClibrationRecord = new CalibrationRecord();
                // Builds a throwaway record from the selected record's UUT info, profile and item
                // config, so its as-found data has its own set-point layout to fill in.
                _calClibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData(CalibrationRecords[teamIndex].UUTInfo, CalibrationRecords[teamIndex].AsFoundData.Profile, CalibrationRecords[teamIndex].CalibrationInfo.CalibrationItemConfig);
                _calClibrationRecord.UUTInfo = CalibrationRecords[teamIndex].UUTInfo;
                _calClibrationRecord.CalibrationInfo = CalibrationRecords[teamIndex].CalibrationInfo;
                _calClibrationRecord.UUTConfiguration = CalibrationRecords[teamIndex].UUTConfiguration;
                // Marks the copy as a record used only to show the calculation process.
                _calClibrationRecord.JustToShowCalculationProcess = true;
                // Template type 1 takes the descending reading when one exists; in every other
                // case the ascending reading is used. Either way, the chosen reading lands in slot
                // [0][0] as the ascending value. For example, indices [0,2,1,1] copy the
                // descending reading of record 0, set point 2, round trip 1.
                if (templateTypeIndex == 1 &&  (CalibrationRecords[teamIndex].AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.SetPointDatas[setPointsIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData != null)
                {
                    (_calClibrationRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[teamIndex].AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.SetPointDatas[setPointsIndex].RoundTripSetPointData[roundTripIndex].DescSetPointData;
                }
                else
                {
                    (_calClibrationRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[teamIndex].AsFoundData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJG75_1995_TestData).TestItemOfIndicator.SetPointDatas[setPointsIndex].RoundTripSetPointData[roundTripIndex].AscSetPointData;
                }
                // The one-point record goes to the export helper; an exception from the casts, the
                // indexing or the export is caught by the empty handler below, which ends the
                // export without a message.
                Business.CalibrationRecordHelper.ExportRecord(_calClibrationRecord, null);
            }
            catch
            {

            }
        }
    }
}
