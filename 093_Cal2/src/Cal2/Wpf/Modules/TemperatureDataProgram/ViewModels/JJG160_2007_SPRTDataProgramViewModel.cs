/*
 * Edits SPRT calibration data stored as JJG160_2007_TestData, on top of the temperature data
 * program base, and is exported by MEF as a non-shared part. InitializeSetPointDatas builds
 * separate as-found and as-left test data view models over the calibration records, each reading
 * the TestItemOfIndicator of its own data. When more than one record is edited,
 * SynchronousTestData pushes those view models' summary set points into each record's as-found and
 * as-left data and copies the record's other test items and UUT info onto them.
 * IsNeedShowStability is recomputed both on set point initialization and on UUT info change.
 */
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.LabDevices;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG160_2007_SPRTDataProgramViewModel")]
    public class JJG160_2007_SPRTDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Holds the view key returned by View; it is set only in the constructor.
        /// </summary>
        string _View = string.Empty;
        public override string View
        {
            get
            {
                return _View;
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG160_2007_TestData);
            }
        }

        /// <summary>
        /// True when there is no record or no test data yet; otherwise true only when the test data
        /// is not in its default UUT configuration.
        /// </summary>
        public bool IsJJG
        {
            get
            {
                if (CalRecord != null && CalRecord.TestData != null)
                    return !(CalRecord.TestData as TemperatureTestData).IsDefaultUUTConfiguration;
                return true;
            }
        }

        /// <summary>
        /// Backing field for IsNeedShowStability, which raises change notification through
        /// SetPropertyValue.
        /// </summary>
        bool _IsNeedShowStability;

        public bool IsNeedShowStability
        {
            get
            {
                return _IsNeedShowStability;
            }
            set
            {
                SetPropertyValue(ref _IsNeedShowStability, value, () => IsNeedShowStability);
            }
        }

        public JJG160_2007_SPRTDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG160_2007_SPRTDataProgramView";

            // Calculation process export is turned off for this data program.
            IsSupportExportCalculationProcess = false;
        }

        protected override void UUTInfoChange(CalibrationRecord calRecord)
        {
            base.UUTInfoChange(calRecord);

            // Stability is shown when at least one record in the as-found view model is a first
            // calibration, e.g. records with conditions {FirstCalibration, other} give true.
            IsNeedShowStability = AsFoundTestDataViewModel.CalibrationRecords.Any(t => t.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration);

            // Runs after the base update so each SPRT round-trip point recomputes its self-heating
            // effect; every round-trip entry is cast to SPRTRoundTripSetPointData and the test
            // data to JJG160_2007_TestData.
            foreach (var item in (calRecord.TestData as JJG160_2007_TestData).TestItemOfIndicator.SetPointDatas)
            {
                foreach (var subItem in item.RoundTripSetPointData)
                {
                    (subItem as SPRTRoundTripSetPointData).SetSelfHeatingEffect();
                }
            }
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // The same title key is applied here and in CreateByCalibrationRecord, so both entry
            // paths show the same caption.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_SPRT");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_SPRT");
        }

        protected override void InitializeSetPointDatas()
        {
            // With no records the existing as-found and as-left view models are left as they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The null-conditional lets records without as-found data yield a null indicator item
            // instead of throwing.
            AsFoundTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsFoundData as JJG160_2007_TestData)?.TestItemOfIndicator);

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize(CalibrationRecords, t => (t.AsLeftData as JJG160_2007_TestData)?.TestItemOfIndicator);

            // Same rule as in UUTInfoChange, evaluated once the new as-found view model exists.
            IsNeedShowStability = AsFoundTestDataViewModel.CalibrationRecords.Any(t => t.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration);
        }

        protected override void SynchronousTestData()
        {
            if (CalRecord == null || CalibrationRecords == null)
                return;

            // With a single record only the stability check is adjusted, and the base
            // synchronization is not called.
            if (CalibrationRecords.Count < 2)
            {
                var jjgTestData = CalRecord.TestData as JJG160_2007_TestData;
                // Stability is unchecked for an SPRT record unless its service condition ID
                // matches first calibration; non-JJG data or non-SPRT UUT info leaves it
                // untouched.
                if (jjgTestData != null && CalRecord.UUTInfo is SPRTInfo && 
                    (CalRecord.UUTInfo as SPRTInfo).ServiceCondition.ID != ServiceConditionType.FirstCalibration.ID)
                {
                    jjgTestData.TestItemOfStability.IsCheck = false;
                }
            }
            else
            {
                base.SynchronousTestData();

                foreach (var item in CalibrationRecords)
                {
                    var testData = item.TestData as JJG160_2007_TestData;
                    if (testData != null)
                    {
                        var asFoundData = item.AsFoundData as JJG160_2007_TestData;
                        if (asFoundData != null)
                        {
                            // Summary set points from the shared as-found view model are imported
                            // into every record's as-found indicator, so all records end up with
                            // the same common point data.
                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var sources = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                asFoundData.TestItemOfIndicator.ImportCommonData(sources);
                            }

                            // The non-indicator test items of the as-found data are taken from the
                            // record's main TestData, keeping them identical to it.
                            asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                            asFoundData.TestItemOfStability = testData.TestItemOfStability;
                            asFoundData.TestItemOfAnnealing = testData.TestItemOfAnnealing;
                            asFoundData.TestItemOfSelfHeatingEffect = testData.TestItemOfSelfHeatingEffect;
                            asFoundData.TestItemOfThermalPotential = testData.TestItemOfThermalPotential;
                            asFoundData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                            // The as-found data also takes the record's current UUT info.
                            item.AsFoundData.UUTInfo = item.UUTInfo;
                        }

                        var asLeftData = item.AsLeftData as JJG160_2007_TestData;
                        if (asLeftData != null)
                        {
                            // Mirrors the as-found step using the as-left view model's summary set
                            // points.
                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var sources = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                asLeftData.TestItemOfIndicator.ImportCommonData(sources);
                            }

                            asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                            asLeftData.TestItemOfStability = testData.TestItemOfStability;
                            asLeftData.TestItemOfAnnealing = testData.TestItemOfAnnealing;
                            asLeftData.TestItemOfSelfHeatingEffect = testData.TestItemOfSelfHeatingEffect;
                            asLeftData.TestItemOfThermalPotential = testData.TestItemOfThermalPotential;
                            asLeftData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                            // The as-left data also takes the record's current UUT info.
                            item.AsLeftData.UUTInfo = item.UUTInfo;
                        }
                    }
                }
            }
        }

        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // CalibrationRecords is indexed by the status position, so it must hold at least as
            // many entries as testDataStatus, in the same order.
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept; only missing data is created from the
                        // UUT info and seeded with the current summary set points.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var sources = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsFoundData as JJG160_2007_TestData).TestItemOfIndicator.ImportCommonData(sources);
                            }
                        }
                    }
                    else
                    {
                        // Turning the as-found flag off discards that record's as-found data.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    // Example: status {as-found true, as-left false} for a record with neither set
                    // creates as-found data and leaves as-left null.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                var sources = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (CalibrationRecords[i].AsLeftData as JJG160_2007_TestData).TestItemOfIndicator.ImportCommonData(sources);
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

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // The base result is kept, but the SPRT check below can still force failure, e.g. base
            // true with non-SPRT UUT info returns false.
            result = base.ValidBaseInfo(ref errorMessage);

            SPRTInfo kineticViscosityInfo = CalRecord.UUTInfo as SPRTInfo;
            if (kineticViscosityInfo == null)
            {
                // Appends a localized "must not be empty" message for the gauge, ending with a
                // line break so several messages stack.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }
    }
}
