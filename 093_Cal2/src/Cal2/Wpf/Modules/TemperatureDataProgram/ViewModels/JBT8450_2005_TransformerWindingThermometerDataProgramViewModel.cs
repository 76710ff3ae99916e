/*
 * Drives a data-entry screen for transformer winding thermometer calibration records whose test
 * data is JBT8450_2005_TestData. InitializeSetPointDatas builds six TemperatureTestDataViewModel
 * instances: an As-Found and As-Left pair for each of the indicator, switch and thermal-simulation
 * items, all read from the shared CalibrationRecords collection. SynchronousTestData later copies
 * the set-point summaries from those view models back into each record's As-Found and As-Left
 * data, so it needs InitializeSetPointDatas to have run first. InitializeTestDataByTestDataStatus
 * creates or clears each record's As-Found and As-Left data. The validation and chart methods work
 * on the UUT info of the current or selected record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase;

using Cal2.Windows.Mvvm;
using Cal2.Windows;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes the MEF container create a fresh instance for each import, so each screen
    /// gets its own set-point view models and record state; the class is exported under the given
    /// name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModelAttribute("Cal2DataProgram_JBT8450_2005_TransformerWindingThermometerDataProgramViewModel")]
    public class JBT8450_2005_TransformerWindingThermometerDataProgramViewModel
        : TemperatureDataProgramViewModelBase
    {
        #region Properties

        /// <summary>
        /// Holds the key that View returns; only the constructor sets it, and View has no setter.
        /// </summary>
        private string _View = string.Empty;

        /// <summary>
        /// True when any loaded record has its time-constant thermal-simulation item in a status
        /// other than NotCalibration. InitializeSetPointDatas sets it, and it stays false when
        /// there are no records.
        /// </summary>
        private bool _IsCheckedTimeConstant = false;
        public bool IsCheckedTimeConstant 
        {
            get
            {
                return _IsCheckedTimeConstant;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckedTimeConstant, value, "IsCheckedTimeConstant");
            }
        }

        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Tells the base which concrete test-data class the records of this program hold.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JBT8450_2005_TestData);
            }
        }

        /// <summary>
        /// As-Found view model for the switch item; like the other three added here, it stays null
        /// until InitializeSetPointDatas runs.
        /// </summary>
        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get
            {
                return _AsFoundSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel");
            }
        }

        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get
            {
                return _AsLeftSwitchTestDataViewModel;
            }
            set
            {
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel");
            }
        }

        private TemperatureTestDataViewModel _AsFoundThermalSimulationTestDataViewModel;
        public TemperatureTestDataViewModel AsFoundThermalSimulationTestDataViewModel
        {
            get
            {
                return _AsFoundThermalSimulationTestDataViewModel;
            }
            set
            {
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsFoundThermalSimulationTestDataViewModel, value, "AsFoundThermalSimulationTestDataViewModel");
            }
        }

        private TemperatureTestDataViewModel _AsLeftThermalSimulationTestDataViewModel;
        public TemperatureTestDataViewModel AsLeftThermalSimulationTestDataViewModel
        {
            get
            {
                return _AsLeftThermalSimulationTestDataViewModel;
            }
            set
            {
                SetPropertyValue<TemperatureTestDataViewModel>(ref _AsLeftThermalSimulationTestDataViewModel, value, "AsLeftThermalSimulationTestDataViewModel");
            }
        }

        /// <summary>
        /// A new list is built on every read, in a fixed order: As-Found, then As-Left, for the
        /// indicator, switch and thermal simulation. Entries are null before
        /// InitializeSetPointDatas has run, and adding to the returned list does not change this
        /// view model.
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                return new List<TemperatureTestDataViewModel>()
                {
                    AsFoundTestDataViewModel,
                    AsLeftTestDataViewModel,
                    AsFoundSwitchTestDataViewModel,
                    AsLeftSwitchTestDataViewModel,
                    AsFoundThermalSimulationTestDataViewModel,
                    AsLeftThermalSimulationTestDataViewModel,
                };
            }
        }

        #endregion

        #region Methods

        public JBT8450_2005_TransformerWindingThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JBT8450_2005_TransformerWindingThermometerDataProgramView";
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The title is set after the base call, so this program's localized title wins over
            // anything the base assigns.
            base.InitializeCalibrationRecord(record);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TRANSFORMERWINDINGTHERMOMETER");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Same order as for a new record, but with the edit title key.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TRANSFORMERWINDINGTHERMOMETER");
        }

        protected override void InitializeSetPointDatas()
        {
            // Without records there is nothing to read set points from, so the six view models are
            // left as they were.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // The cast uses as, so each record's TestData is expected to be JBT8450_2005_TestData
            // here. One record with the time-constant item calibrated is enough: statuses
            // NotCalibration, NotCalibration and any other value give true.
            IsCheckedTimeConstant = CalibrationRecords.Any(t => (
                t.TestData as JBT8450_2005_TestData)
                .TestItemOfThermalSimulation.TestItemOfTimeConstant.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration);

            // Each selector casts the record's As-Found or As-Left data and yields null when that
            // data is missing or of another type, so the selector itself does not throw for such
            // records.
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, (t) => { var data = t.AsFoundData as JBT8450_2005_TestData; return data != null ? data.TestItemOfIndicator : null; });


            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, (t) => { var data = t.AsLeftData as JBT8450_2005_TestData; return data != null ? data.TestItemOfIndicator : null; });

            // The generic argument names the set-point type each item holds: final-result points
            // for the indicator, switch points here and thermal-simulation points below.
            AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, (t) => { var data = t.AsFoundData as JBT8450_2005_TestData; return data != null ? data.TestItemOfSwitch : null; });

            AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>(CalibrationRecords, (t) => { var data = t.AsLeftData as JBT8450_2005_TestData; return data != null ? data.TestItemOfSwitch : null; });

            AsFoundThermalSimulationTestDataViewModel = new TemperatureTestDataViewModel();
            AsFoundThermalSimulationTestDataViewModel.Initialize<TemperatureThermalSimulationSetPointDataBase>(CalibrationRecords, (t) => { var data = t.AsFoundData as JBT8450_2005_TestData; return data != null ? data.TestItemOfThermalSimulation : null; });


            AsLeftThermalSimulationTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftThermalSimulationTestDataViewModel.Initialize<TemperatureThermalSimulationSetPointDataBase>(CalibrationRecords, (t) => { var data = t.AsLeftData as JBT8450_2005_TestData; return data != null ? data.TestItemOfThermalSimulation : null; });
        }

        protected override void SynchronousTestData()
        {
            // Syncing needs a current record and at least one record; with no records there is
            // nothing to copy across, so the method returns before touching the base sync.
            if (this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count == 0)
                return;

            base.SynchronousTestData();

            // Only records whose TestData is JBT8450_2005_TestData are synced. TestData supplies
            // the appearance-check and insulation-resistance items that both sides receive.
            foreach (var record in CalibrationRecords)
            {
                if (record.TestData is JBT8450_2005_TestData)
                {
                    var testData = record.TestData as JBT8450_2005_TestData;

                    if (record.AsFoundData is JBT8450_2005_TestData)
                    {
                        var asfound = record.AsFoundData as JBT8450_2005_TestData;

                        // Each item gets the summary info of every set point in the matching
                        // As-Found view model, wrapped in a new ObservableCollection, so the
                        // collection passed in is not the view model's own.
                        var list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asfound.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }

                        list = AsFoundSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asfound.TestItemOfSwitch.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }


                        list = AsFoundThermalSimulationTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asfound.TestItemOfThermalSimulation.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }
                        // These two items are assigned from TestData rather than imported, so
                        // after syncing both As-Found and As-Left refer to whatever TestData
                        // holds.
                        asfound.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asfound.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        // Copies the record's UUT info onto the As-Found data so that both carry
                        // the same device details after editing.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    if (record.AsLeftData is JBT8450_2005_TestData)
                    {
                        var asleft = record.AsLeftData as JBT8450_2005_TestData;

                        // Mirrors the As-Found block, reading from the three As-Left view models
                        // instead.
                        var list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asleft.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }

                        list = AsLeftSwitchTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asleft.TestItemOfSwitch.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }

                        list = AsLeftThermalSimulationTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (list != null)
                        {
                            asleft.TestItemOfThermalSimulation.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                        }
                        asleft.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asleft.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            if (testDataStatus == null)
                return;

            // Statuses are paired with CalibrationRecords by position, so the status list must not
            // be longer than the record list; for example, status 0 drives record 0.
            for (int i = 0; i < testDataStatus.Count; ++i)
            {
                if (CalibrationRecords[i] != null)
                {
                    // Existing As-Found data is kept when the flag is set. Only missing data is
                    // created from the record's UUT info, so running again with the same statuses
                    // leaves entered data untouched.
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            // Only the indicator item of the new data is given the current
                            // As-Found set-point summaries here; its switch and thermal-simulation
                            // items are not filled by this method.
                            var list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (list != null)
                            {
                                (CalibrationRecords[i].AsFoundData as JBT8450_2005_TestData).TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
                            }
                        }
                    }
                    else
                    {
                        // Clearing the flag drops any As-Found data the record had.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // Same rule as As-Found: create only when missing, and fill only the
                            // indicator item from the As-Left view model.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (list != null)
                            {
                                (CalibrationRecords[i].AsLeftData as JBT8450_2005_TestData).TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(list));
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
            var result = true;
            // The base result is kept, and the UUT check can only turn it to false. Base true with
            // missing thermometer info gives false plus a message, and base false with valid info
            // stays false.
            result = base.ValidBaseInfo(ref errorMessage);

            // Because of the as cast, any other UUT info type counts as missing, the same as null.
            var uutInfo = this.CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            if (uutInfo == null)
            {
                // The message is appended to whatever the base wrote and ends with a line break,
                // so later messages start on a new line.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return result;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based: UUTIndex 1 reads CalibrationRecords[0].
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            if (record == null)
                return;

            // The label visibility is refreshed from the global setting on every call.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uutInfo = record.UUTInfo as TransformerWindingThermometerInfo;

            // Both axis ranges are set, first from the gauge range and then from the accuracy,
            // before the chart parameters are read for the record.
            this.SetHorizontalByTemperatureGaugeRange(uutInfo);

            this.SetTemperatureVerticalRangeByAccuracy(uutInfo, record.TestData);

            GetTemperatureErrorChartParameter(record);
        }

        #endregion
    }
}
