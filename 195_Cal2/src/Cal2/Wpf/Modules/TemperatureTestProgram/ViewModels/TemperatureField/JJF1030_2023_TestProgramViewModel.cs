/*
 * Drives the thermostatic-bath temperature-field test for one calibration point: fluctuation,
 * uniformity, and optional heating-rate and cooling-rate tests. InitCollectData builds fresh
 * display collections on the UI thread and reloads any saved results from the first DUT panel's
 * JJF1030_2023_TestData. ThermostaticBathCollectDataProcess then runs on a worker thread, letting
 * the operator pick the next item until every required item is done. Each Calibrate* method
 * busy-waits on shared timer and dialog flags and reads the standard sensors. It saves through
 * SaveCurrentPointData, which reaches WriteCurrentSetPointDataToTestData; that method writes only
 * the item whose IsCalibrating flag is set.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Exceptions;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField
{
    /// <summary>
    /// Registered with MEF under a string key and marked NonShared, so each import gets its own
    /// view-model instance and its own per-point state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_ThermostaticBath_JJF1030_2023TestProgramVM")]
    public class JJF1030_2023_TestProgramViewModel : TemperatureFieldTestProgramViewModelBase
    {
        /// <summary>
        /// The value matches the name of the ThermostaticBathCollectDataProcess method below, and
        /// SinglePointCollectProcessMethodOfIndicator returns it.
        /// </summary>
        public const string THERMOSTATIC_BATH_COLLECT_DATA_PROCESS = "ThermostaticBathCollectDataProcess";
        /// <summary>
        /// Starts one day in the past, so the first CJC check in any collection loop is already
        /// more than 30 seconds stale and reads at once. ThermostaticBathCollectDataProcess resets
        /// it the same way for each point.
        /// </summary>
        private DateTime lastReadingCJCDateTime = DateTime.Now.AddDays(-1);

        /// <summary>
        /// Bound command that toggles whether the fluctuation readings are shown; it is created in
        /// InitializeCommand.
        /// </summary>
        public IDelegateCommand ShowFluctuationCollectionDataCommand { get; private set; }

        /// <summary>
        /// Key of the main view used for this program; the ListView key below uses the same prefix.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl_ListView";
            }
        }

        /// <summary>
        /// Type of the DUT test data this program expects. Several methods cast TestData to it and
        /// return early when the cast yields null.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1030_2023_TestData);
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return THERMOSTATIC_BATH_COLLECT_DATA_PROCESS;
            }
        }

        /// <summary>
        /// True only while the program is running or verifying a channel and the current status has
        /// the ChannelVerifing ID. A null ProgramStatus gives false rather than an exception.
        /// </summary>
        public bool IsProgramCollectingDataStatus
        {
            get
            {
                return (IsRunning || IsVerifyingChannel) && ProgramStatus != null
                        && ProgramStatus.ID == TemperatureTestProgramStatus.ChannelVerifing.ID;
            }
        }

        private ThermostaticBathTestPointList _ThermostaticBathTestPointList;
        /// <summary>
        /// Visual map of bath test positions. SetOTestPoint marks the fixed position for
        /// fluctuation and rate tests, SetTestPoint marks a uniformity position, and Reset clears
        /// the map between items. It is rebuilt in InitUniformityCollectionData.
        /// </summary>
        public ThermostaticBathTestPointList ThermostaticBathTestPointList
        {
            get
            {
                return _ThermostaticBathTestPointList;
            }
            set
            {
                SetPropertyValue(ref _ThermostaticBathTestPointList, value, () => ThermostaticBathTestPointList);
            }
        }

        private int _SelectedTestIndex;
        /// <summary>
        /// Set by ThermostaticBathCollectDataProcess before each item runs: 0 for uniformity, 1 for
        /// fluctuation and 2 for either rate test.
        /// </summary>
        public int SelectedTestIndex
        {
            get
            {
                return _SelectedTestIndex;
            }
            set
            {
                SetPropertyValue(ref _SelectedTestIndex, value, () => SelectedTestIndex);
            }
        }

        private bool _IsShowFluctuationCollectionData;
        /// <summary>
        /// Toggled by ShowFluctuationCollectionDataCommand. CalibrateFluctuation forces it to true
        /// and CalibrateUniformity forces it to false.
        /// </summary>
        public bool IsShowFluctuationCollectionData
        {
            get
            {
                return _IsShowFluctuationCollectionData;
            }
            set
            {
                SetPropertyValue(ref _IsShowFluctuationCollectionData, value, () => IsShowFluctuationCollectionData);
            }
        }

        private bool _IsCalibratingFluctuation;
        /// <summary>
        /// While true, WriteCurrentSetPointDataToTestData writes the fluctuation min, max and
        /// readings, and StopAddChartPoint returns true. Skip then fills the timer at once without
        /// asking.
        /// </summary>
        public bool IsCalibratingFluctuation
        {
            get
            {
                return _IsCalibratingFluctuation;
            }
            set
            {
                SetPropertyValue(ref _IsCalibratingFluctuation, value, () => IsCalibratingFluctuation);
            }
        }

        private bool _IsFluctuationTestCompleted;
        /// <summary>
        /// Together with IsUniformityTestCompleted, this is always required by IsTaskCompleted, so
        /// the selection loop repeats until both are true.
        /// </summary>
        public bool IsFluctuationTestCompleted
        {
            get
            {
                return _IsFluctuationTestCompleted;
            }
            set
            {
                SetPropertyValue(ref _IsFluctuationTestCompleted, value, () => IsFluctuationTestCompleted);
            }
        }

        /// <summary>
        /// Number of fluctuation readings per run, computed in InitFluctuationCollectionData.
        /// CalibrateFluctuation's inner loop runs until its 1-based index reaches this count.
        /// </summary>
        private int FluctuationCollectionDataCount = 0;
        private CollectionDataBase _MinimumOfFluctuation;
        /// <summary>
        /// Lowest fixed-sensor reading of the current fluctuation run. It is reset to empty so the
        /// first new reading seeds it.
        /// </summary>
        public CollectionDataBase MinimumOfFluctuation
        {
            get
            {
                return _MinimumOfFluctuation;
            }
            set
            {
                SetPropertyValue(ref _MinimumOfFluctuation, value, () => MinimumOfFluctuation);
            }
        }

        private CollectionDataBase _MaximumOfFluctuation;
        public CollectionDataBase MaximumOfFluctuation
        {
            get
            {
                return _MaximumOfFluctuation;
            }
            set
            {
                SetPropertyValue(ref _MaximumOfFluctuation, value, () => MaximumOfFluctuation);
            }
        }

        private CollectionDataBase _DifferenceOfFluctuation;
        /// <summary>
        /// Max minus min, stored in the set point's unit. It is recomputed only when a reading sets
        /// a new minimum or maximum.
        /// </summary>
        public CollectionDataBase DifferenceOfFluctuation
        {
            get
            {
                return _DifferenceOfFluctuation;
            }
            set
            {
                SetPropertyValue(ref _DifferenceOfFluctuation, value, () => DifferenceOfFluctuation);
            }
        }

        private CollectionDataMuster _FluctuationCollectionData;
        /// <summary>
        /// One slot per fluctuation reading, sized by FluctuationCollectionDataCount. The slots are
        /// located by their 1-based CollectionIndex.
        /// </summary>
        public CollectionDataMuster FluctuationCollectionData
        {
            get
            {
                return _FluctuationCollectionData;
            }
            set
            {
                SetPropertyValue(ref _FluctuationCollectionData, value, () => FluctuationCollectionData);
            }
        }

        private bool _IsCalibratingUniformity;
        /// <summary>
        /// While true, WriteCurrentSetPointDataToTestData copies the current position's fixed and
        /// moving readings into the matching PositionSetPointData.
        /// </summary>
        public bool IsCalibratingUniformity
        {
            get
            {
                return _IsCalibratingUniformity;
            }
            set
            {
                SetPropertyValue(ref _IsCalibratingUniformity, value, () => IsCalibratingUniformity);
            }
        }

        private bool _IsUniformityTestCompleted;
        public bool IsUniformityTestCompleted
        {
            get
            {
                return _IsUniformityTestCompleted;
            }
            set
            {
                SetPropertyValue(ref _IsUniformityTestCompleted, value, () => IsUniformityTestCompleted);
            }
        }

        private ObservableCollection<ThermostaticBathUniformityTestPointData> _UniformityTestData;
        /// <summary>
        /// One entry per ThermostaticBathUniformityTestPoint enum value, in enum order. An entry
        /// counts as done when its IsCompleted flag is set.
        /// </summary>
        public ObservableCollection<ThermostaticBathUniformityTestPointData> UniformityTestData
        {
            get
            {
                return _UniformityTestData;
            }
            set
            {
                SetPropertyValue(ref _UniformityTestData, value, () => UniformityTestData);
            }
        }

        private ThermostaticBathUniformityTestPointData _CurrentUniformityTestPoint;
        /// <summary>
        /// Position whose readings are being collected. It is taken from NextUniformityTestPoint
        /// only after the operator closes the uniformity dialog.
        /// </summary>
        public ThermostaticBathUniformityTestPointData CurrentUniformityTestPoint
        {
            get
            {
                return _CurrentUniformityTestPoint;
            }
            set
            {
                SetPropertyValue(ref _CurrentUniformityTestPoint, value, () => CurrentUniformityTestPoint);
            }
        }

        private ThermostaticBathUniformityTestPointData _NextUniformityTestPoint;
        /// <summary>
        /// Candidate for the next position, chosen by GetNextUniformityTestPoint.
        /// ManualSetTestPointCommand can replace it while the uniformity dialog is open, because it
        /// is read only after that dialog closes.
        /// </summary>
        public ThermostaticBathUniformityTestPointData NextUniformityTestPoint
        {
            get
            {
                return _NextUniformityTestPoint;
            }
            set
            {
                SetPropertyValue(ref _NextUniformityTestPoint, value, () => NextUniformityTestPoint);
            }
        }

        /// <summary>
        /// Created in InitializeTestProgram rather than InitializeCommand; its handler only
        /// replaces NextUniformityTestPoint.
        /// </summary>
        public DelegateCommand<ThermostaticBathUniformityTestPointData> ManualSetTestPointCommand { get; private set; }

        private CollectionDataBase _FixedReferenceData;
        /// <summary>
        /// Latest reading of standard sensor 1, the fixed-position probe, in every test. A null
        /// value means the read returned nothing.
        /// </summary>
        public CollectionDataBase FixedReferenceData
        {
            get
            {
                return _FixedReferenceData;
            }
            set
            {
                SetPropertyValue(ref _FixedReferenceData, value, () => FixedReferenceData);
            }
        }

        private CollectionDataBase _MoveReferenceData;
        /// <summary>
        /// Latest reading of standard sensor 2, the probe moved between uniformity positions.
        /// </summary>
        public CollectionDataBase MoveReferenceData
        {
            get
            {
                return _MoveReferenceData;
            }
            set
            {
                SetPropertyValue(ref _MoveReferenceData, value, () => MoveReferenceData);
            }
        }

        private double _HoldingTimeAfterTheDisplacement = 2;
        /// <summary>
        /// Settling time in minutes after the probe is moved. Before each uniformity position it is
        /// overwritten from CurrentCalibrationParameter, so the default of 2 only shows until then.
        /// </summary>
        public double HoldingTimeAfterTheDisplacement
        {
            get
            {
                return _HoldingTimeAfterTheDisplacement;
            }
            set
            {
                SetPropertyValue(ref _HoldingTimeAfterTheDisplacement, value, () => HoldingTimeAfterTheDisplacement);
            }
        }

        #region Temperature control rate test

        /// <summary>
        /// While true, WriteCurrentSetPointDataToTestData writes the heating or cooling readings
        /// chosen by IsAsc. It is set and cleared in a try/finally inside
        /// CalibrateTemperatureControlRate.
        /// </summary>
        public bool IsTemperatureControlRateDeviationTest
        {
            get
            {
                return _IsTemperatureControlRateDeviationTest;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureControlRateDeviationTest, value, () => IsTemperatureControlRateDeviationTest);
            }
        }

        private bool _IsTemperatureControlRateDeviationTest;

        /// <summary>
        /// Direction of the current rate test: true for heating and false for cooling. It selects
        /// which collection, maximum and deviation fields are filled.
        /// </summary>
        public bool IsAsc
        {
            get
            {
                return _IsAsc;
            }
            set
            {
                SetPropertyValue(ref _IsAsc, value, () => IsAsc);
            }
        }

        private bool _IsAsc;

        private double _HoldingTimeBeforeCollectData = 5;
        public double HoldingTimeBeforeCollectData
        {
            get
            {
                return _HoldingTimeBeforeCollectData;
            }
            set
            {
                SetPropertyValue(ref _HoldingTimeBeforeCollectData, value, () => HoldingTimeBeforeCollectData);
            }
        }

        private double _ControlTemperatureRateTestDurationMinutes = 3;
        /// <summary>
        /// Length of a rate test in minutes. With DataCollectionIntervalMinutes it sets the reading
        /// count as duration / interval + 1, so the defaults of 3 and 1 give 4 readings and 3
        /// rates.
        /// </summary>
        public double ControlTemperatureRateTestDurationMinutes
        {
            get
            {
                return _ControlTemperatureRateTestDurationMinutes;
            }
            set
            {
                SetPropertyValue(ref _ControlTemperatureRateTestDurationMinutes, value, () => ControlTemperatureRateTestDurationMinutes);
            }
        }

        private double _DataCollectionIntervalMinutes = 1;
        /// <summary>
        /// Divisor in the slope calculation, and also stored as the collection interval in the
        /// saved data.
        /// </summary>
        public double DataCollectionIntervalMinutes
        {
            get
            {
                return _DataCollectionIntervalMinutes;
            }
            set
            {
                SetPropertyValue(ref _DataCollectionIntervalMinutes, value, () => DataCollectionIntervalMinutes);
            }
        }

        private double _TemperatureControlRateValue = 1;
        /// <summary>
        /// Target ramp rate, refreshed from CurrentCalibrationParameter at the start of each rate
        /// test. It is sent to the controller as the slew rate, and the maximum measured rate minus
        /// this value is reported as the deviation.
        /// </summary>
        public double TemperatureControlRateValue
        {
            get
            {
                return _TemperatureControlRateValue;
            }
            set
            {
                SetPropertyValue(ref _TemperatureControlRateValue, value, () => TemperatureControlRateValue);
            }
        }

        private double _TemperatureChangedValue = 10;
        /// <summary>
        /// Offset from the set point that the rate test ramps across. With a 50 set point and the
        /// default 10, the test ramps between 50 and 60 or between 40 and 50, depending on the
        /// point's position in the list.
        /// </summary>
        public double TemperatureChangedValue
        {
            get
            {
                return _TemperatureChangedValue;
            }
            set
            {
                SetPropertyValue(ref _TemperatureChangedValue, value, () => TemperatureChangedValue);
            }
        }

        #endregion

        #region Heating Rate Test

        /// <summary>
        /// Set to true at the start of every selection round in ThermostaticBathCollectDataProcess.
        /// </summary>
        public bool CanTemperatureControlRateTest
        {
            get
            {
                return _CanTemperatureControlRateTest;
            }
            set
            {
                SetPropertyValue(ref _CanTemperatureControlRateTest, value, () => CanTemperatureControlRateTest);
            }
        }

        private bool _CanTemperatureControlRateTest;

        /// <summary>
        /// 是否进行升温速率的偏差试验
        /// </summary>
        public bool EnableHeatingRateTest
        {
            get
            {
                return _EnableHeatingRateTest;
            }
            set
            {
                SetPropertyValue(ref _EnableHeatingRateTest, value, () => EnableHeatingRateTest);
            }
        }

        private bool _EnableHeatingRateTest;

        /// <summary>
        /// 是否完成升温速率的偏差试验
        /// </summary>
        public bool IsHeatingRateTestCompleted
        {
            get
            {
                return _IsHeatingRateTestCompleted;
            }
            set
            {
                SetPropertyValue(ref _IsHeatingRateTestCompleted, value, () => IsHeatingRateTestCompleted);
            }
        }

        private bool _IsHeatingRateTestCompleted;

        private CollectionDataMuster _HeatingRateCollectionData;

        /// <summary>
        /// One slot per heating-rate reading. A slot whose TemperatureValue is empty has not been
        /// read yet, and CalibrateTemperatureControlRate relies on this to detect an earlier
        /// complete run.
        /// </summary>
        public CollectionDataMuster HeatingRateCollectionData
        {
            get
            {
                return _HeatingRateCollectionData;
            }
            set
            {
                SetPropertyValue(ref _HeatingRateCollectionData, value, () => HeatingRateCollectionData);
            }
        }

        /// <summary>
        /// 最大升温速率
        /// </summary>
        private CollectionDataBase _MaxHeatingRate;

        /// <summary>
        /// Largest absolute slope between consecutive heating readings, in the set point's unit per
        /// minute.
        /// </summary>
        public CollectionDataBase MaxHeatingRate
        {
            get
            {
                return _MaxHeatingRate;
            }
            set
            {
                SetPropertyValue(ref _MaxHeatingRate, value, () => MaxHeatingRate);
            }
        }

        /// <summary>
        /// 偏差
        /// </summary>
        private CollectionDataBase _HeatingRateDeviation;

        /// <summary>
        /// MaxHeatingRate minus TemperatureControlRateValue. For example, a maximum of 1.1 with a
        /// set rate of 1 gives 0.1.
        /// </summary>
        public CollectionDataBase HeatingRateDeviation
        {
            get
            {
                return _HeatingRateDeviation;
            }
            set
            {
                SetPropertyValue(ref _HeatingRateDeviation, value, () => HeatingRateDeviation);
            }
        }

        #endregion

        #region Collinging Rate Test

        /// <summary>
        /// 是否进行降温速率的偏差试验
        /// </summary>
        public bool EnableCollingRateTest
        {
            get
            {
                return _EnableCollingRateTest;
            }
            set
            {
                SetPropertyValue(ref _EnableCollingRateTest, value, () => EnableCollingRateTest);
            }
        }

        private bool _EnableCollingRateTest;

        /// <summary>
        /// 是否完成降温速率的偏差试验
        /// </summary>
        public bool IsCollingRateTestCompleted
        {
            get
            {
                return _IsCollingRateTestCompleted;
            }
            set
            {
                SetPropertyValue(ref _IsCollingRateTestCompleted, value, () => IsCollingRateTestCompleted);
            }
        }

        private bool _IsCollingRateTestCompleted;

        private CollectionDataMuster _CollingRateCollectionData;

        /// <summary>
        /// Cooling counterpart of HeatingRateCollectionData, filled when IsAsc is false.
        /// </summary>
        public CollectionDataMuster CollingRateCollectionData
        {
            get
            {
                return _CollingRateCollectionData;
            }
            set
            {
                SetPropertyValue(ref _CollingRateCollectionData, value, () => CollingRateCollectionData);
            }
        }

        /// <summary>
        /// 最大降温速率
        /// </summary>
        private CollectionDataBase _MaxCollingRate;

        /// <summary>
        /// Largest absolute slope between consecutive cooling readings. Because the slope is
        /// absolute, the value is positive even though the temperature falls.
        /// </summary>
        public CollectionDataBase MaxCollingRate
        {
            get
            {
                return _MaxCollingRate;
            }
            set
            {
                SetPropertyValue(ref _MaxCollingRate, value, () => MaxCollingRate);
            }
        }

        /// <summary>
        /// 偏差
        /// </summary>
        private CollectionDataBase _CollingRateDeviation;

        public CollectionDataBase CollingRateDeviation
        {
            get
            {
                return _CollingRateDeviation;
            }
            set
            {
                SetPropertyValue(ref _CollingRateDeviation, value, () => CollingRateDeviation);
            }
        }
        #endregion

        /// <summary>
        /// Items the operator can choose in the selection dialog; Unknown means no default applies.
        /// </summary>
        public enum ItemTestType
        {
            Unknown,
            Fluctuation,
            Uniform,
            TemperatureIncreasingRate,
            TemperatureDecreasingRate
        }

        private ItemTestType _SelectedItemTestType;
        /// <summary>
        /// Default choice offered when the selection dialog opens. After the dialog closes, the
        /// value left here decides which test runs.
        /// </summary>
        public ItemTestType SelectedItemTestType
        {
            get
            {
                return _SelectedItemTestType;
            }
            set
            {
                SetPropertyValue(ref _SelectedItemTestType, value, () => SelectedItemTestType);
            }
        }

        /// <summary>
        /// Clears all three item flags once the base check passes. This stops
        /// WriteCurrentSetPointDataToTestData from writing data left over from the previous set
        /// point. When the base returns false the flags are left unchanged.
        /// </summary>
        public override bool BeforeCalibratingSetPoint()
        {
            if(!base.BeforeCalibratingSetPoint())
                return false;

            IsCalibratingFluctuation = false;
            IsCalibratingUniformity = false;
            IsTemperatureControlRateDeviationTest = false;
            return true;
        }

        /// <summary>
        /// The manual test-point command is created after the base initialisation, so it exists
        /// before any uniformity dialog binds to it.
        /// </summary>
        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();
            ManualSetTestPointCommand = new DelegateCommand<ThermostaticBathUniformityTestPointData>(ManualSetTestPoint);
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            ShowFluctuationCollectionDataCommand = new DelegateCommand(ShowFluctuationCollectionData);
        }

        /// <summary>
        /// Flips the visibility flag, so each execution shows or hides the fluctuation readings.
        /// </summary>
        private void ShowFluctuationCollectionData()
        {
            IsShowFluctuationCollectionData = !IsShowFluctuationCollectionData;
        }

        /// <summary>
        /// Resets all per-point view state on the UI thread before collection starts. The order
        /// matters: CurrentCalibrationParameter must be set before InitFluctuationCollectionData
        /// reads it, and the result holders must exist before InitTestData fills them. Max over
        /// StdTestPanelList throws if that list is empty.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            DispatcherInvoke(() =>
            {
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAIT_FOR_TEMP_CONTROL");
                TemperatureFieldTestTimeSpan = TemperatureFieldTestDuration = TimeSpan.Zero;

                int DecimalDigits = StdTestPanelList.Max(t => t.DecimalDigits);
                int DecimalDigits_T = StdTestPanelList.Max(t => t.DecimalDigits_T);

                CurrentCalibrationParameter = CalibrationTask.CalSetting.GetParameter(point.BindingCalPointTemperature);
                MinimumOfFluctuation = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);
                MaximumOfFluctuation = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);
                DifferenceOfFluctuation = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);

                IsFluctuationTestCompleted = false;
                InitFluctuationCollectionData();
                InitUniformityCollectionData();

                //计算降温速率的DataCount
                int count = (int)(ControlTemperatureRateTestDurationMinutes / DataCollectionIntervalMinutes) + 1;

                #region Heating Rate:
                // The cooling flag comes from the point's descending-rate setting; the heating
                // flag, set further down, comes from its ascending setting.
                EnableCollingRateTest = point.EnableDescControlTemperatureRate;
                HeatingRateCollectionData = new CollectionDataMuster(StandardTestDataPanel, count);

                MaxHeatingRate = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);
                HeatingRateDeviation = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);

                IsHeatingRateTestCompleted = false;
                #endregion

                #region Collinging Rate:
                EnableHeatingRateTest = point.EnableAscControlTemperatureRate;
                CollingRateCollectionData = new CollectionDataMuster(StandardTestDataPanel, count);

                MaxCollingRate = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);
                CollingRateDeviation = new CollectionDataBase(DecimalDigits, DecimalDigits_T, 0);

                IsCollingRateTestCompleted = false;
                #endregion

                // Runs last so that saved values overwrite the empty collections and holders just
                // created.
                InitTestData();
            });
        }

        /// <summary>
        /// Slot count is duration in seconds divided by the interval, plus one for the reading at
        /// time zero. For example, 30 minutes at 10 seconds gives 1800 / 10 + 1 = 181 readings. An
        /// interval of 0 seconds leads to a division by zero. The min, max and difference holders
        /// are emptied so the next run reseeds them from its first reading.
        /// </summary>
        private void InitFluctuationCollectionData()
        {
            FluctuationCollectionDataCount =
                (int)(CurrentCalibrationParameter.FluctuationTestDurationMinutes * 60 / CurrentCalibrationParameter.FluctuationTestIntervalSeconds) + 1;
            FluctuationCollectionData = new CollectionDataMuster(StandardTestDataPanel, FluctuationCollectionDataCount);
            if (MinimumOfFluctuation != null)
                MinimumOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
            if (MaximumOfFluctuation != null)
                MaximumOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
            if (DifferenceOfFluctuation != null)
                DifferenceOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
        }

        /// <summary>
        /// Rebuilds one entry per enum value and clears the current, next and reference readings.
        /// IsUniformityTestCompleted is set to false, so both a new point and a retest start the
        /// uniformity item from scratch.
        /// </summary>
        private void InitUniformityCollectionData()
        {
            UniformityTestData = new ObservableCollection<ThermostaticBathUniformityTestPointData>();
            var values = Enum.GetValues(typeof(ThermostaticBathUniformityTestPoint));
            foreach (ThermostaticBathUniformityTestPoint item in values)
            {
                UniformityTestData.Add(new ThermostaticBathUniformityTestPointData(item, this));
            }
            CurrentUniformityTestPoint = null;
            NextUniformityTestPoint = null;
            FixedReferenceData = null;
            MoveReferenceData = null;
            IsUniformityTestCompleted = false;
            ThermostaticBathTestPointList = new ThermostaticBathTestPointList();
        }

        /// <summary>
        /// Restores earlier results for the current set point so a resumed point shows what was
        /// already measured. It returns early when there is no DUT panel or no saved data for the
        /// point's InnerID. The test data is cast to JJF1030_2023_TestData, and each item's
        /// completion flag is recomputed from the saved data.
        /// </summary>
        private void InitTestData()
        {
            var dutPanel = DUTTestPanelList.FirstOrDefault();
            if (dutPanel == null)
                return;

            var unit = CurrentSetPoint.Unit;
            var testData = dutPanel.TestData as JJF1030_2023_TestData;
            var outputSignalUnit = CalibrationTask.OutputSingalUnit;
            var data = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (data == null) return;

            #region 显示温场波动度

            // Saved readings are copied by position into the display slots, with unit and digits
            // taken from the set point; null entries leave their slot unchanged.
            if (data.FluctuationDatas != null)
            {
                SetPointDataValue fluctuationData = null;
                for (int i = 0; i < data.FluctuationDatas.Count; i++)
                {
                    fluctuationData = data.FluctuationDatas[i];
                    var viewItem = FluctuationCollectionData[i];
                    if (fluctuationData == null)
                        continue;
                    viewItem.DecimalDigits_T = fluctuationData.DecimalDigits;
                    viewItem.TemperatureValue = new PhysicalQuantity(fluctuationData.Value, unit);
                    FluctuationCollectionData.Add(viewItem);
                }
            }
            // NaN marks a value that was never recorded, so that holder stays empty.
            if (!double.IsNaN(data.MaxRefData))
            {
                MaximumOfFluctuation.DecimalDigits_T = data.StabilityDecimalDigits_T;
                MaximumOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.MaxRefData, unit);
            }
            if (!double.IsNaN(data.MinRefData))
            {
                MinimumOfFluctuation.DecimalDigits_T = data.StabilityDecimalDigits_T;
                MinimumOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.MinRefData, unit);
            }
            if (!double.IsNaN(data.TemperatureFluctuation))
            {
                DifferenceOfFluctuation.DecimalDigits_T = data.StabilityDecimalDigits_T;
                DifferenceOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.StabilityDeviation, unit);
            }
            // This flag comes from the domain data's own check, not from how many slots were
            // filled above.
            IsFluctuationTestCompleted = data.ValidFluctuationData();
            #endregion

            #region 显示均匀度
            // Only positions whose saved data pass ValidData are restored. Electrical values are
            // always copied; temperatures are copied only when both references carry a RefData_T
            // list. A restored position counts as complete only if its data is valid and Calculate
            // succeeds.
            if (data.PositionSetPointDatas != null)
            {
                foreach (var item in data.PositionSetPointDatas)
                {
                    if (!item.ValidData())
                        continue;

                    var tpData = UniformityTestData.FirstOrDefault(t => t.Point == item.PositionPoint);
                    if (tpData == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < tpData.FixedPointData.Count; i++)
                    {
                        var electricalValue = PhysicalQuantity.CreateRightInstance(item.Ref1.RefData[i].Value, outputSignalUnit.Discription);
                        var electricalValue2 = PhysicalQuantity.CreateRightInstance(item.Ref2.RefData[i].Value, outputSignalUnit.Discription);
                        tpData.FixedPointData[i].ElectricalValue = electricalValue;
                        tpData.MovePointData[i].ElectricalValue = electricalValue2;
                        if (item.Ref1.RefData_T != null && item.Ref2.RefData_T != null)
                        {
                            var temperatureValue = PhysicalQuantity.CreateRightInstance(item.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            var temperatureValue2 = PhysicalQuantity.CreateRightInstance(item.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            tpData.FixedPointData[i].TemperatureValue = temperatureValue;
                            tpData.MovePointData[i].TemperatureValue = temperatureValue2;
                        }
                    }
                    tpData.IsCompleted = tpData.IsValidData() && tpData.Calculate();
                }
                IsUniformityTestCompleted = data.ValidUniformityData();
            }
            #endregion

            #region 升降温速率
            // The current checkbox state is written back to the saved data even when no heating
            // readings exist yet.
            data.IsCheckedHeatingRateTest = EnableHeatingRateTest;
            if (data.HeatingRateTestDatas != null)
            {
                SetPointDataValue sPDataValue = null;
                for (int i = 0; i < data.HeatingRateTestDatas.Count; i++)
                {
                    sPDataValue = data.HeatingRateTestDatas[i];
                    if (sPDataValue == null)
                        continue;

                    var viewItem = HeatingRateCollectionData[i];
                    viewItem.DecimalDigits_T = sPDataValue.DecimalDigits;
                    viewItem.TemperatureValue = new PhysicalQuantity(sPDataValue.Value, unit);
                    HeatingRateCollectionData.Add(viewItem);
                }

                // Maximum and deviation are restored only inside this block, so they stay empty
                // when no heating readings were saved.
                if (!double.IsNaN(data.MaxHeatingRate))
                {
                    MaxHeatingRate.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.MaxHeatingRate, unit);
                }
                if (!double.IsNaN(data.HeatingRateDeviation))
                {
                    HeatingRateDeviation.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.HeatingRateDeviation, unit);
                }
                IsHeatingRateTestCompleted = data.ValidTemperatureIncreasingData();
            }

            // Same restoration as for heating, this time for the cooling readings, maximum,
            // deviation and completion flag.
            data.IsCheckedCollingRateTest = EnableCollingRateTest;
            if (data.CollingRateTestDatas != null)
            {
                SetPointDataValue sPDataValue = null;
                for (int i = 0; i < data.CollingRateTestDatas.Count; i++)
                {
                    sPDataValue = data.CollingRateTestDatas[i];
                    if (sPDataValue == null)
                        continue;

                    var viewItem = CollingRateCollectionData[i];
                    viewItem.DecimalDigits_T = sPDataValue.DecimalDigits;
                    viewItem.TemperatureValue = new PhysicalQuantity(sPDataValue.Value, unit);
                    CollingRateCollectionData.Add(viewItem);
                }

                if (!double.IsNaN(data.MaxCollingRate))
                {
                    MaxCollingRate.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.MaxCollingRate, unit);
                }
                if (!double.IsNaN(data.CollingRateDeviation))
                {
                    CollingRateDeviation.TemperatureValue = PhysicalQuantity.CreateRightInstance(data.CollingRateDeviation, unit);
                }
                IsCollingRateTestCompleted = data.ValidTemperatureDecreasingData();
            }
            #endregion
        }

        /// <summary>
        /// Delegates unchanged to the base indicator process.
        /// </summary>
        public SetPointCalibrationReturnType ThermostaticBathCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// Runs on the worker thread for the whole point. Each round it proposes the first
        /// unfinished item in priority order: uniformity, then fluctuation, then heating and
        /// cooling if enabled. It blocks until the selection dialog closes and runs the chosen
        /// item. It repeats until IsTaskCompleted is true or the task stops.
        /// </summary>
        public void ThermostaticBathCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            lastReadingCJCDateTime = DateTime.Now.AddDays(-1);

            this.CollectDataButtonVisibility = Visibility.Collapsed;
            this.TemperatureFieldTestButtonVisibility = Visibility.Visible;
            this.EnabledStateTime = false;
            try
            {
                do
                {
                    // SelectedItemTestType is reset to Unknown here, so the Unknown test in each
                    // condition below always holds and the first matching condition sets the
                    // default.
                    CanTemperatureControlRateTest = true;
                    SelectedItemTestType = ItemTestType.Unknown;
                    if (!IsUniformityTestCompleted && SelectedItemTestType == ItemTestType.Unknown)
                        SelectedItemTestType = ItemTestType.Uniform;
                    else if (!IsFluctuationTestCompleted && SelectedItemTestType == ItemTestType.Unknown)
                        SelectedItemTestType = ItemTestType.Fluctuation;
                    else if (EnableHeatingRateTest && !IsHeatingRateTestCompleted && SelectedItemTestType == ItemTestType.Unknown)
                        SelectedItemTestType = ItemTestType.TemperatureIncreasingRate;
                    else if (EnableCollingRateTest && !IsCollingRateTestCompleted && SelectedItemTestType == ItemTestType.Unknown)
                        SelectedItemTestType = ItemTestType.TemperatureDecreasingRate;

                    // Waits in 100 ms steps for the operator to close the selection dialog. A stop
                    // request leaves both the wait and the outer loop.
                    IsOpenSelectItemModalDialog = true;
                    while (IsOpenSelectItemModalDialog && IsContinueRunningTask()) { Thread.Sleep(100); }
                    if (!IsContinueRunningTask())
                        break;

                    switch (SelectedItemTestType)
                    {
                        case ItemTestType.Fluctuation:
                            // The channel reading delay is applied only for uniformity, where the
                            // probe is moved between positions.
                            isAppliedChannelReadingDelay = false;
                            SelectedTestIndex = 1;
                            CalibrateFluctuation(point);
                            break;

                        case ItemTestType.Uniform:
                            isAppliedChannelReadingDelay = true;
                            SelectedTestIndex = 0;
                            CalibrateUniformity(point);
                            break;

                        case ItemTestType.TemperatureIncreasingRate:
                            isAppliedChannelReadingDelay = false;
                            IsAsc = true;
                            SelectedTestIndex = 2;
                            CalibrateTemperatureControlRate();
                            break;

                        case ItemTestType.TemperatureDecreasingRate:
                            isAppliedChannelReadingDelay = false;
                            IsAsc = false;
                            SelectedTestIndex = 2;
                            CalibrateTemperatureControlRate();
                            break;
                    }
                } while (!IsTaskCompleted());
            }
            finally
            {
                isAppliedChannelReadingDelay = false;
                IsOpenSelectItemModalDialog = false;
            }

            // Marks the point as completed. After this, WriteCurrentSetPointDataToTestData returns
            // at once and StopAddChartPoint returns true.
            CurrentPointCalibrateProcess = SetPointCalibrateProcess.CalibratingCompleted;
            ThermostaticBathTestPointList.Reset();
            TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
            TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_COMPLETION");
        }

        #region 波动度

        /// <summary>
        /// Runs one fluctuation test on the fixed probe. If valid data already exist, the operator
        /// is asked whether to repeat; No or Cancel keeps the saved data and marks the item done.
        /// Otherwise it takes FluctuationCollectionDataCount timed readings, tracks min, max and
        /// difference, and offers Save or Retest. It returns false only when the task stops during
        /// collection.
        /// </summary>
        private bool CalibrateFluctuation(GeneralTemperatureTaskCalPointInfo point)
        {
            // This result is shared with the retest loop below. The earlier-data prompt leaves a
            // non-retest value, so the first pass does not clear the data again; a Retest answer
            // from the summary dialog clears it on the next pass.
            var result = MessageBoxResult.OK;
            if (DUTTestPanelList != null && DUTTestPanelList.Count > 0)
            {
                var dutPanel = DUTTestPanelList[0];
                var testData = dutPanel.TestData as JJF1030_2023_TestData;
                if (testData != null)
                {
                    var data = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == point.InnerID);

                    // Only the first DUT panel's saved data are checked. If there is no DUT panel
                    // or no saved data, the test starts without asking.
                    if (data != null && data.ValidFluctuationData())
                    {
                        result = MessageBoxResult.OK;
                        DispatcherInvoke(() =>
                        {
                            result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TESTED"));
                        });

                        if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                        {
                            IsFluctuationTestCompleted = true;
                            return true;
                        }
                        else InitFluctuationCollectionData();
                    }
                }
            }

            IsCalibratingFluctuation = true;
            IsShowFluctuationCollectionData = true;
            SwitchTetsPointVisibility = Visibility.Collapsed;
            SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TEST"));

            // Marks the fixed position on the map, then waits until any standard reading already
            // in progress finishes before the first timed reading.
            ThermostaticBathTestPointList.SetOTestPoint();
            do
            {
                Thread.Sleep(10);
                if (!IsContinueRunningTask())
                {
                    break;
                }
            } while (isReadingStandardTemperature);

            do
            {
                if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                {
                    //清空之前的数据
                    InitFluctuationCollectionData();
                }

                // Setting IsSwitchTetsPoint elsewhere ends the current run early and goes straight
                // to the summary dialog with whatever was collected.
                IsSwitchTetsPoint = false;
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_COLLECT_DATA");
                // The field timer is set to the reading interval. It is restarted before every
                // reading except the first, so later readings are one interval apart.
                TemperatureFieldTestDuration = TimeSpan.FromSeconds(CurrentCalibrationParameter.FluctuationTestIntervalSeconds);

                int index = 0;
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingFluctuation = false;
                        return false;
                    }
                    if (IsSwitchTetsPoint)
                    {
                        break;
                    }
                    if (index != 0)
                    {
                        StartTemperatureFieldTestTimer();
                    }

                    index++;
                    // CollectionIndex is 1-based, so the index incremented just above selects
                    // slots 1 to FluctuationCollectionDataCount in order.
                    CollectionDataBase CollectionOfTestPointData = FluctuationCollectionData.FirstOrDefault(t => t.CollectionIndex == index);
                    do
                    {
                        Thread.Sleep(10);
                    } while (!IsTemperatureFieldTestTimerFull);

                    CollectionOfTestPointData.IsCollecting = true;
                    // When the cold-junction channel needs configuring, the external CJC
                    // temperature is read at most once every 30 seconds.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if ((DateTime.Now - lastReadingCJCDateTime).TotalSeconds > 30)
                        {
                            ReadExternalCJCTemperature();
                            lastReadingCJCDateTime = DateTime.Now;
                        }
                    }

                    //读取固定位置的温度,最多读取3次
                    int readingCount = 0;
                    do
                    {
                        FixedReferenceData = ReadStandardTemperatureSensor(1);
                        readingCount++;
                        if (!IsContinueRunningTask())
                        {
                            IsCalibratingFluctuation = false;
                            CollectionOfTestPointData.IsCollecting = false;
                            return false;
                        }
                    } while (FixedReferenceData == null && readingCount < 3);

                    // An empty or missing reading is skipped: its slot stays empty and min and max
                    // keep their values.
                    if (FixedReferenceData != null && FixedReferenceData.TemperatureValue != null && !FixedReferenceData.TemperatureValue.IsEmpty())
                    {
                        if (MinimumOfFluctuation.TemperatureValue == null || MinimumOfFluctuation.TemperatureValue.IsEmpty())
                        {
                            MinimumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                        }
                        if (MaximumOfFluctuation.TemperatureValue == null || MaximumOfFluctuation.TemperatureValue.IsEmpty())
                        {
                            MaximumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                        }

                        // Example: readings of 50.012, 50.008 and 50.015. The first reading seeds
                        // both min and max, so the difference is not set yet. The second gives min
                        // 50.008 and difference 0.004. The third gives max 50.015 and difference
                        // 0.007.
                        if (FixedReferenceData.TemperatureValue < MinimumOfFluctuation.TemperatureValue)
                        {
                            MinimumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                            DifferenceOfFluctuation.TemperatureValue = new PhysicalQuantity((MaximumOfFluctuation.TemperatureValue - MinimumOfFluctuation.TemperatureValue).Value, CurrentSetPoint.Unit);
                        }
                        if (FixedReferenceData.TemperatureValue > MaximumOfFluctuation.TemperatureValue)
                        {
                            MaximumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                            DifferenceOfFluctuation.TemperatureValue = new PhysicalQuantity((MaximumOfFluctuation.TemperatureValue - MinimumOfFluctuation.TemperatureValue).Value, CurrentSetPoint.Unit);
                        }
                        CollectionOfTestPointData.TemperatureValue = FixedReferenceData.TemperatureValue;
                    }
                    CollectionOfTestPointData.IsCollecting = false;
                } while (index < FluctuationCollectionDataCount);

                // The summary uses the maximum's unit, so the maximum must hold a value here; the
                // dialog offers Save (Yes) and Retest (No).
                string unit = MaximumOfFluctuation.TemperatureValue.Unit.Display;
                StringBuilder message = new StringBuilder();
                message.AppendLine(string.Format("{0}: {1}{2}", LanguageHelper.Instance.GetString("LANG_COMMON_MAX"), MaximumOfFluctuation.TemperatureValueString, unit));
                message.AppendLine(string.Format("{0}: {1}{2}", LanguageHelper.Instance.GetString("LANG_COMMON_MIN"), MinimumOfFluctuation.TemperatureValueString, unit));
                message.AppendLine(string.Format("{0}: {1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION"), DifferenceOfFluctuation.TemperatureValueString, unit));
                message.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SAVEFLUCTUATIONDATA"));

                result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    message.ToString(),
                    new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                    new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE"), ClickResult = MessageBoxResult.Yes, Visibility = Visibility.Visible },
                    new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_RETEST"), ClickResult = MessageBoxResult.No, Visibility = Visibility.Visible },
                    MessageBoxResult.Yes, 60);
            } while (result == MessageBoxResult.No || result == MessageBoxResult.Cancel);

            // Saving runs while IsCalibratingFluctuation is still true, so the fluctuation branch
            // of WriteCurrentSetPointDataToTestData writes these readings. The flag is cleared
            // only after saving.
            SaveCurrentPointData();
            RefreshCalTaskStatus();
            IsCalibratingFluctuation = false;
            IsFluctuationTestCompleted = true;
            return true;
        }

        #endregion

        #region 均匀度

        /// <summary>
        /// Runs the uniformity test over every bath position. For each unfinished position it waits
        /// for the operator's dialog, lets the bath settle for HoldingTimeAfterTheDisplacement
        /// minutes, then reads the fixed and moving probes in alternating order until Cycles
        /// readings are taken. When no position is left, Save ends the test and Retest clears all
        /// positions. It returns false only on a stop request.
        /// </summary>
        private bool CalibrateUniformity(GeneralTemperatureTaskCalPointInfo point)
        {
            if (DUTTestPanelList != null && DUTTestPanelList.Count > 0)
            {
                SwitchTetsPointVisibility = Visibility.Visible;
                var dutPanel = DUTTestPanelList[0];
                var testData = dutPanel.TestData as JJF1030_2023_TestData;
                if (testData != null)
                {
                    var data = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == point.InnerID);
                    // If valid uniformity data already exist, No or Cancel keeps them and marks
                    // the item done; any other answer clears every position and retests.
                    if (data != null && data.ValidUniformityData())
                    {
                        MessageBoxResult result = MessageBoxResult.OK;
                        DispatcherInvoke(() =>
                        {
                            result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TESTED"));
                        });

                        if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                        {
                            IsUniformityTestCompleted = true;
                            return true;
                        }
                        else InitUniformityCollectionData();
                    }
                }
            }

            IsCalibratingUniformity = true;
            IsShowFluctuationCollectionData = false;
            SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TEST"));
            // The outer loop visits one position per pass. It ends only through the Save branch
            // below or a stop request.
            do
            {
                ThermostaticBathTestPointList.Reset();
                if (!IsContinueRunningTask())
                {
                    IsCalibratingUniformity = false;
                    return false;
                }

                // With every position complete, the operator chooses Save to leave the loop, or
                // Retest, which clears all positions and starts again from the lowest one.
                NextUniformityTestPoint = GetNextUniformityTestPoint();
                if (NextUniformityTestPoint == null)
                {
                    MessageBoxResult redoResult = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SAVE_UNIFORMITYDATA"),
                        new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                        new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE"), ClickResult = MessageBoxResult.Yes, Visibility = Visibility.Visible },
                        new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_RETEST"), ClickResult = MessageBoxResult.No, Visibility = Visibility.Visible },
                        MessageBoxResult.Yes, 60);

                    if (redoResult == MessageBoxResult.No || redoResult == MessageBoxResult.Cancel)
                    {
                        InitUniformityCollectionData();
                        NextUniformityTestPoint = GetNextUniformityTestPoint();
                    }
                    else
                    {
                        break;
                    }
                }

                HoldingTimeAfterTheDisplacement = CurrentCalibrationParameter.HoldingTimeAfterTheDisplacement;
                // Blocks in 200 ms steps until the dialog flag is cleared, by the dialog or by
                // OnStoppingCalibration. The stop check lets a stopped task leave with false.
                IsOpenUniformityTestModalDialog = true;
                while (IsOpenUniformityTestModalDialog)
                {
                    Thread.Sleep(200);
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingUniformity = false;
                        return false;
                    }
                }

                // The position is fixed only after the dialog closes, so a choice made through
                // ManualSetTestPointCommand during the dialog is used. Initialize prepares that
                // position's data before the settling timer starts.
                CurrentUniformityTestPoint = NextUniformityTestPoint;
                IsSwitchTetsPoint = false;
                ThermostaticBathTestPointList.SetTestPoint(CurrentUniformityTestPoint.Point);
                CurrentUniformityTestPoint.Initialize();
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POST_MOVING_THERMOSTATIC_BATH_BALANCE");
                TemperatureFieldTestDuration = TimeSpan.FromMinutes(HoldingTimeAfterTheDisplacement);
                StartTemperatureFieldTestTimer();

                bool isCollectFixedPoint = true;
                int collectionIndex = 1;
                // Once the settling timer is full, each pass takes one pair of readings with no
                // further timer wait. Before that, the else branch polls for up to 2 seconds per
                // pass. A switch request leaves the position unfinished, and the outer loop then
                // picks the lowest unfinished position again.
                while (true)
                {
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingUniformity = false;
                        return false;
                    }
                    if (IsSwitchTetsPoint)
                    {
                        break;
                    }
                    if (IsTemperatureFieldTestTimerFull)
                    {
                        do
                        {
                            Thread.Sleep(10);
                        } while (isReadingStandardTemperature);
                        TemperatureFieldTestStatus = CurrentUniformityTestPoint.DisplayName + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_COLLECT_DATA");
                        if (CoolTestDataPanel.IsNeedConfigChannel)
                        {
                            if ((DateTime.Now - lastReadingCJCDateTime).TotalSeconds > 30)
                            {
                                ReadExternalCJCTemperature();
                                lastReadingCJCDateTime = DateTime.Now;
                            }
                        }

                        #region 读取固定位置/运动位置

                        // The read order alternates between readings: fixed then moving, then
                        // moving then fixed, and so on. For four readings the order is F M, M F, F
                        // M, M F.
                        if (isCollectFixedPoint)
                        {
                            var FixedCollectionOfIndex = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (FixedCollectionOfIndex != null)
                                FixedCollectionOfIndex.IsCollecting = true;
                            // Any exception during a read is ignored, so that slot keeps its
                            // previous value and collection carries on. The finally block always
                            // clears the collecting marker.
                            try
                            {
                                FixedReferenceData = ReadStandardTemperatureSensor(1);
                                // Accepted readings are tagged with the current index and added on
                                // the UI thread, and only when they carry a non-empty electrical
                                // value.
                                DispatcherInvoke(() =>
                                {
                                    if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        FixedReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                    }
                                });
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (FixedCollectionOfIndex != null)
                                    FixedCollectionOfIndex.IsCollecting = false;
                            }

                            var MoveCollectionOfIndex = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (MoveCollectionOfIndex != null)
                                MoveCollectionOfIndex.IsCollecting = true;
                            try
                            {
                                MoveReferenceData = ReadStandardTemperatureSensor(2);
                                DispatcherInvoke(() =>
                                {
                                    if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        MoveReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                    }
                                });
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (MoveCollectionOfIndex != null)
                                    MoveCollectionOfIndex.IsCollecting = false;
                            }
                        }
                        else
                        {
                            var MoveCollectionOfIndex = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (MoveCollectionOfIndex != null)
                                MoveCollectionOfIndex.IsCollecting = true;
                            try
                            {
                                MoveReferenceData = ReadStandardTemperatureSensor(2);

                                DispatcherInvoke(() =>
                                {
                                    if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        MoveReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                    }
                                });
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (MoveCollectionOfIndex != null)
                                    MoveCollectionOfIndex.IsCollecting = false;
                            }

                            var FixedCollectionOfIndex = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (FixedCollectionOfIndex != null)
                                FixedCollectionOfIndex.IsCollecting = true;
                            try
                            {
                                FixedReferenceData = ReadStandardTemperatureSensor(1);
                                DispatcherInvoke(() =>
                                {
                                    if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        FixedReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                    }
                                });
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (FixedCollectionOfIndex != null)
                                    FixedCollectionOfIndex.IsCollecting = false;
                            }
                        }

                        // The position completes when the next index would pass Cycles. With
                        // Cycles = 4, the fourth pair sets the index to 5, and 5 > 4 ends the
                        // position. Saving runs while CurrentUniformityTestPoint still refers to
                        // this position, so its readings are written to the matching
                        // PositionSetPointData.
                        collectionIndex++;
                        isCollectFixedPoint = !isCollectFixedPoint;
                        CurrentUniformityTestPoint.IsCompleted = collectionIndex > CurrentCalibrationItem.Cycles;
                        if (CurrentUniformityTestPoint.IsCompleted)
                        {
                            CurrentUniformityTestPoint.Calculate();
                            // The uniformity item counts as done only when every position, not
                            // just this one, is complete.
                            IsUniformityTestCompleted = UniformityTestData.All(t => t.IsCompleted);
                            SaveCurrentPointData();
                            RefreshCalTaskStatus();
                            break;
                        }
                        #endregion
                    }
                    else
                    {
                        // Ten 200 ms sleeps make a poll of about 2 seconds that still reacts
                        // quickly to stop and switch requests.
                        for (int i = 0; i < 10; i++)
                        {
                            Thread.Sleep(200);

                            if (!IsContinueRunningTask())
                            {
                                IsCalibratingUniformity = false;
                                return false;
                            }

                            if (IsSwitchTetsPoint)
                            {
                                break;
                            }
                        }
                    }
                }
            } while (true);

            IsCalibratingUniformity = false;
            return true;
        }

        #endregion Uniformity

        #region 控温速率

        /// <summary>
        /// Runs one heating-rate or cooling-rate test, chosen by IsAsc. It drives the bath to a
        /// start temperature, waits for stability and a 10-minute hold, starts a ramp at
        /// TemperatureControlRateValue, then takes timed readings of the fixed probe and updates
        /// the maximum slope and deviation after each one. A stop request returns without marking
        /// the item complete. A controller failure throws, and the finally block always clears the
        /// flag and the test-point map.
        /// </summary>
        private void CalibrateTemperatureControlRate()
        {
            try
            {
                IsTemperatureControlRateDeviationTest = true;
                SwitchTetsPointVisibility = Visibility.Collapsed;
                ThermostaticBathTestPointList.SetOTestPoint();

                Temperature gotoTemperature = null, gotoTemperatureInTimer = null;
                bool isAlreadyReadTest = false;
                int collectDataCount = 0;
                if (IsAsc)
                {
                    // A run counts as already done when every slot holds a temperature; No or
                    // Cancel then keeps it and marks the item complete.
                    isAlreadyReadTest = HeatingRateCollectionData.All(t => !t.TemperatureValue.IsEmpty());
                    collectDataCount = HeatingRateCollectionData.Count;
                }
                else
                {
                    isAlreadyReadTest = CollingRateCollectionData.All(t => !t.TemperatureValue.IsEmpty());
                    collectDataCount = CollingRateCollectionData.Count;
                }

                if (isAlreadyReadTest)
                {
                    MessageBoxResult result = MessageBoxResult.OK;
                    DispatcherInvoke(() =>
                    {
                        result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_RATE_TESTED"));
                    });

                    if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                    {
                        if (IsAsc)
                            IsHeatingRateTestCompleted = true;
                        else IsCollingRateTestCompleted = true;
                        return;
                    }
                    else
                    {
                        //重新计算mustercollection的Datacount
                        if (IsAsc)
                        {
                            // A retest replaces the collection with empty slots of the same count
                            // and clears the maximum and deviation.
                            HeatingRateCollectionData = new CollectionDataMuster(StandardTestDataPanel, collectDataCount);
                            MaxHeatingRate.TemperatureValue = Temperature.Empty;
                            HeatingRateDeviation.TemperatureValue = Temperature.Empty;
                        }
                        else
                        {
                            CollingRateCollectionData = new CollectionDataMuster(StandardTestDataPanel, collectDataCount);
                            MaxCollingRate.TemperatureValue = Temperature.Empty;
                            CollingRateDeviation.TemperatureValue = Temperature.Empty;
                        }
                    }
                }

                #region 读取/保存控温速率
                TemperatureControlRateValue = CurrentCalibrationParameter.TemperatureControlRateValue;

                // The ramp rate is built as a Temperature in the set point's unit and is passed to
                // the controller or shown to the operator.
                Temperature SlewrateTemperature = new Temperature(TemperatureControlRateValue, Unit.Parse(CurrentSetPoint.Unit));
                // Start and end temperatures depend on where the set point sits in the list.
                // Example with a set point of 50 and a change of 10: on the last point, heating
                // ramps from 40 to 50 and cooling from 50 to 40. On any other point, heating ramps
                // from 50 to 60; cooling ramps from 60 to 50 on the first point and from 50 to 40
                // otherwise.
                int index = CurrentCalibrationItem.Points.IndexOf(CurrentSetPoint);
                if (index == 0)
                {
                    if (IsAsc)
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint + TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                    else
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint + TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                }
                else if (index == CurrentCalibrationItem.Points.Count - 1)
                {
                    if (IsAsc)
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint - TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                    else
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint - TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                }
                else
                {
                    if (IsAsc)
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint + TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                    else
                    {
                        gotoTemperature = new Temperature() { Value = CurrentSetPoint.SetPoint, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                        gotoTemperatureInTimer = new Temperature() { Value = CurrentSetPoint.SetPoint - TemperatureChangedValue, Unit = Unit.Parse(CurrentSetPoint.Unit) };
                    }
                }

                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_WAITINGSTABILITY");

                // Drives the bath to the start temperature at full speed; a false result is raised
                // as a temperature-control exception.
                if (!FullSpeedAutoControlTemperature(gotoTemperature, false))
                {
                    throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControlTemperatureError,
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                }

                IsTemperatureFieldTestTimerFull = false;

                // Stability is judged by DataCollector's IsStable, using the fluctuation limit
                // from the calibration parameters. Samples taken during the first 2 minutes are
                // discarded. After that, a sample is added about every 100 ms, from the
                // controller's measured temperature when a controller is available and otherwise
                // from a fresh standard reading. The wait also ends on a stop request or when Skip
                // fills the timer.
                dataCollectorForStablity = new DataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, 9, TimeSpan.FromMinutes(1), true);
                var currentThermostatTime = DateTime.Now;
                TemperatureFieldTestTimeSpan = TemperatureFieldTestDuration = TimeSpan.Zero;
                IsTemperatureFieldTestTimerFull = false;
                do
                {
                    if (!IsContinueRunningTask() || IsTemperatureFieldTestTimerFull)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                    if (DateTime.Now - currentThermostatTime < TimeSpan.FromMinutes(2))
                    {
                        continue;
                    }

                    if (IsExistAvailableTempController
                        && !ControllerMeasureTemperature.IsEmpty())
                    {
                        dataCollectorForStablity.Add(ControllerMeasureTemperature.Value);
                    }
                    else
                    {
                        ReadStandardValue(false);
                        dataCollectorForStablity.Add(StandardTemperature.Value);
                    }
                } while (dataCollectorForStablity.IsStable == false);
                if (!IsContinueRunningTask())
                    return;

                // A fixed 10-minute hold follows stability. Its timer can be filled early through
                // Skip.
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STABILITYDURATIONTIMEING");
                TemperatureFieldTestDuration = TimeSpan.FromMinutes(10);
                StartTemperatureFieldTestTimer();
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                    Thread.Sleep(100);
                } while (!IsTemperatureFieldTestTimerFull);
                if (!IsContinueRunningTask())
                    return;

                Thread.Sleep(TimeSpan.FromSeconds(1));

                // Controllers that support a slew rate get the end temperature and the rate in one
                // call. Otherwise the operator is told to set the rate by hand, and then only the
                // end temperature is sent, or, for a virtual controller, the operator is asked to
                // set it by hand too.
                if (WorkingTemperatureControllerEnableSlewRate)
                {
                    if (!AutoControlTemperature(gotoTemperatureInTimer, SlewrateTemperature))
                    {
                        throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControlTemperatureError,
                         LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                    }
                }
                else
                {
                    MessageBoxResult result = MessageBoxResult.OK;
                    DispatcherInvoke(() =>
                    {
                        result = ShowModalInfo(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THERMOSTATICBATH_SETTEMPERATURERATE_MANUALLY"), SlewrateTemperature.ToString()));
                    });

                    if (WorkingTemperatureController.CommInstance.IsVirtualed)
                    {
                        ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_MANUALLY") + string.Format("：{0}", gotoTemperatureInTimer.ToString()));
                    }
                    else
                    {
                        var tC = WorkingTemperatureController.CommInstance as ITemperatureController;
                        if (!tC.SetTargetTemperature(gotoTemperatureInTimer))
                        {
                            throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControlTemperatureError,
                         LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                        }
                    }
                }

                // The first reading comes 5 minutes after the ramp starts, and each later reading
                // 1 minute after the previous one. Each wait adds a one-second pause. The loop
                // ends after collectDataCount readings, the size of the chosen collection.
                int currentCount = 0;
                do
                {
                    TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TCLINICAL_THERMOMETERS_WAITING");
                    if (currentCount == 0)
                    {
                        TemperatureFieldTestDuration = TimeSpan.FromMinutes(5);
                        StartTemperatureFieldTestTimer();
                        do
                        {
                            Thread.Sleep(10);
                        } while (!IsTemperatureFieldTestTimerFull && IsContinueRunningTask());
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }
                    else
                    {
                        TemperatureFieldTestDuration = TimeSpan.FromMinutes(1);
                        StartTemperatureFieldTestTimer();
                        do
                        {
                            Thread.Sleep(10);
                        } while (!IsTemperatureFieldTestTimerFull && IsContinueRunningTask());
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }

                    if (!IsContinueRunningTask())
                        return;
                    currentCount++;
                    CollectionDataBase CollectionOfTestPointData = null;
                    if (IsAsc)
                        CollectionOfTestPointData = HeatingRateCollectionData.FirstOrDefault(t => t.CollectionIndex == currentCount);
                    else CollectionOfTestPointData = CollingRateCollectionData.FirstOrDefault(t => t.CollectionIndex == currentCount);

                    CollectionOfTestPointData.IsCollecting = true;
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        var ts = DateTime.Now - lastReadingCJCDateTime;
                        if (ts.TotalSeconds > 30)
                        {
                            ReadExternalCJCTemperature();
                            lastReadingCJCDateTime = DateTime.Now;
                        }
                    }

                    //读取固定位置的温度,最多读取3次
                    int readingCount = 0;
                    do
                    {
                        FixedReferenceData = ReadStandardTemperatureSensor(1);
                        readingCount++;
                    } while (FixedReferenceData == null && readingCount < 3);

                    if (FixedReferenceData != null && FixedReferenceData.TemperatureValue != null && !FixedReferenceData.TemperatureValue.IsEmpty())
                    {
                        CollectionOfTestPointData.TemperatureValue = FixedReferenceData.TemperatureValue;

                        // Rates need at least two readings. Each rate is the absolute difference
                        // between consecutive non-empty readings divided by
                        // DataCollectionIntervalMinutes. Example: 20.0, 21.1, 22.0 with an
                        // interval of 1 give rates 1.1 and 0.9, a maximum of 1.1 and, with a set
                        // rate of 1, a deviation of 0.1.
                        if (currentCount > 1)
                        {
                            List<double> valueList = new List<double>();
                            if (IsAsc)
                            {
                                HeatingRateCollectionData.ToList().ForEach(t =>
                                {
                                    if (!t.TemperatureValue.IsEmpty())
                                        valueList.Add(t.TemperatureValue.Value);
                                });
                                var rateValueList = valueList.Zip(valueList.Skip(1), (x, y) => Math.Abs((y - x) / DataCollectionIntervalMinutes)).ToList();

                                MaxHeatingRate.TemperatureValue = new PhysicalQuantity(rateValueList.Max(), string.Format("{0}/min", CurrentSetPoint.Unit));
                                HeatingRateDeviation.TemperatureValue = new PhysicalQuantity(rateValueList.Max() - TemperatureControlRateValue, string.Format("{0}/min", CurrentSetPoint.Unit));
                            }
                            else
                            {
                                var rateValueList = CollingRateCollectionData.Where(t => !t.TemperatureValue.IsEmpty()).Zip
                                    (CollingRateCollectionData.Where(t => !t.TemperatureValue.IsEmpty()).Skip(1), (x, y) => Math.Abs((y.TemperatureValue.Value - x.TemperatureValue.Value) / DataCollectionIntervalMinutes)).ToList();
                                MaxCollingRate.TemperatureValue = new PhysicalQuantity(rateValueList.Max(), string.Format("{0}/min", CurrentSetPoint.Unit));
                                CollingRateDeviation.TemperatureValue = new PhysicalQuantity(rateValueList.Max() - TemperatureControlRateValue, string.Format("{0}/min", CurrentSetPoint.Unit));
                            }
                        }
                    }

                    CollectionOfTestPointData.IsCollecting = false;
                } while (currentCount < collectDataCount);

                // The item is marked complete before saving. Saving runs while
                // IsTemperatureControlRateDeviationTest is still true, so the rate readings are
                // written.
                if (IsAsc)
                    IsHeatingRateTestCompleted = true;
                else
                    IsCollingRateTestCompleted = true;
                SaveCurrentPointData();
                RefreshCalTaskStatus();
                #endregion
            }
            finally
            {
                IsTemperatureControlRateDeviationTest = false;
                ThermostaticBathTestPointList.Reset();
            }
        }

        #endregion

        /// <summary>
        /// Fluctuation and uniformity are always required; a rate test is required only when it is
        /// enabled. For example, with only heating enabled, a point whose heating test has not
        /// finished stays incomplete even if both field tests are done.
        /// </summary>
        public bool IsTaskCompleted()
        {
            var temp = (IsFluctuationTestCompleted && IsUniformityTestCompleted);
            if (EnableHeatingRateTest)
                temp = temp && IsHeatingRateTestCompleted;

            if (EnableCollingRateTest)
                temp = temp && IsCollingRateTestCompleted;

            return temp;
        }

        /// <summary>
        /// 用于非稳定模式下，采集完成后提示保存数据必须停止后续添加数据的操作
        /// </summary>
        /// <returns></returns>
        public override bool StopAddChartPoint()
        {
            // New chart points stop before the pre-test and after completion, once the field timer
            // is full in the two listed phases, and for the whole fluctuation test.
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.WaitingPreTest || CurrentPointCalibrateProcess == SetPointCalibrateProcess.CalibratingCompleted)
                return true;
            if (IsTemperatureFieldTestTimerFull && (CurrentPointCalibrateProcess == SetPointCalibrateProcess.TemperatureControlValing || CurrentPointCalibrateProcess == SetPointCalibrateProcess.Undeflection))
                return true;
            if (IsCalibratingFluctuation)
                return true;
            return false;
        }

        /// <summary>
        /// Clears both uniformity dialog flags and the position map before the base stop logic
        /// runs, so the map shows no active position after stopping.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            IsOpenUniformityTestModalDialog = false;
            IsOpenRedoUniformityTestModalDialog = false;
            ThermostaticBathTestPointList.Reset();

            base.OnStoppingCalibration();
        }

        /// <summary>
        /// Prefixes symbols to str only when str does not already contain it; for example, "5" with
        /// "-" becomes "-5", and "-5" is returned unchanged.
        /// </summary>
        private string AddSymbolsToString(string str, string symbols)
        {
            if (!str.Contains(symbols))
                return symbols + str;
            else return str;
        }

        #region 温控部分操作

        /// <summary>
        /// True only for a real, non-virtual controller that implements one of the two slew-rate
        /// interfaces. Otherwise CalibrateTemperatureControlRate falls back to a manual rate
        /// setting.
        /// </summary>
        private bool WorkingTemperatureControllerEnableSlewRate
        {
            get
            {
                if (WorkingTemperatureController == null || WorkingTemperatureController.CommInstance == null || WorkingTemperatureController.CommInstance.IsVirtualed)
                    return false;
                if (WorkingTemperatureController.CommInstance is ITemperatureSlewratePWM || WorkingTemperatureController.CommInstance is ITemperatureSlewrateValue)
                    return true;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Copies the active item's live readings into the DUT test data for the current set point,
        /// then records them with SetCalRecordData. It does nothing once the point is completed or
        /// when the data are not JJF1030_2023_TestData. Point data missing for the current point
        /// are recreated from the task profile. The early returns also skip SetCalRecordData.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CalibratingCompleted)
                return;
            var testData = dutPanel.TestData as JJF1030_2023_TestData;
            if (testData == null)
                return;
            var data = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (data == null)
            {
                testData.TestItemOfThermostaticBath.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                data = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            if (data == null || data.PositionSetPointDatas == null)
                return;

            // The first standard panel supplies Reference and the second supplies Reference2; a
            // missing second panel leaves Reference2 unchanged.
            if (StdTestPanelList != null)
            {
                if (StdTestPanelList.Count > 0)
                    data.Reference = StdTestPanelList[0].Reference;
                if (StdTestPanelList.Count > 1)
                    data.Reference2 = StdTestPanelList[1].Reference;
            }
            data.EReference = ElectricalReference;
            data.TemperatureController = WorkingTemperatureController.LabDeviceInfo;
            data.TemperatureField = WorkingThermostat.LabDeviceInfo;

            #region 记录温场波动度
            // The saved fluctuation list is rebuilt from the first DataCount slots, skipping null
            // slots and slots flagged with an exception.
            if (IsCalibratingFluctuation)
            {
                data.StabilityDecimalDigits_T = MaximumOfFluctuation.DecimalDigits_T;
                data.MaxRefData = MaximumOfFluctuation.TemperatureValue.Value;
                data.MinRefData = MinimumOfFluctuation.TemperatureValue.Value;
                if (FluctuationCollectionData != null)
                {
                    data.FluctuationDatas.Clear();
                    for (int i = 0; i < FluctuationCollectionData.DataCount; i++)
                    {
                        var item = FluctuationCollectionData[i];
                        if (item == null || item.IsExistException)
                            continue;
                        data.FluctuationDatas.Add(new DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { Value = item.TemperatureValue.Value, DecimalDigits = item.DecimalDigits_T });
                    }
                }
            }
            #endregion

            // Only the current position is written. Values are copied by index into the existing
            // RefData entries, which must be at least as long as the collected data. Temperatures
            // are copied only where a RefData_T list exists.
            if (IsCalibratingUniformity)
            {
                if (CurrentUniformityTestPoint == null)
                    return;
                var positionSetPointData = data.PositionSetPointDatas.FirstOrDefault(t => t.PositionPoint == CurrentUniformityTestPoint.Point);
                if (positionSetPointData == null)
                    return;
                if (CurrentUniformityTestPoint.FixedPointData != null && positionSetPointData.Ref1 != null)
                {
                    for (int i = 0; i < CurrentUniformityTestPoint.FixedPointData.DataCount; i++)
                    {
                        positionSetPointData.Ref1.RefData[i].Value = CurrentUniformityTestPoint.FixedPointData[i].ElectricalValue.Value;
                        if (positionSetPointData.Ref1.RefData_T != null)
                            positionSetPointData.Ref1.RefData_T[i].Value = CurrentUniformityTestPoint.FixedPointData[i].TemperatureValue.Value;
                    }
                }
                if (CurrentUniformityTestPoint.MovePointData != null && positionSetPointData.Ref2 != null)
                {
                    for (int i = 0; i < CurrentUniformityTestPoint.MovePointData.DataCount; i++)
                    {
                        positionSetPointData.Ref2.RefData[i].Value = CurrentUniformityTestPoint.MovePointData[i].ElectricalValue.Value;
                        if (positionSetPointData.Ref2.RefData_T != null)
                            positionSetPointData.Ref2.RefData_T[i].Value = CurrentUniformityTestPoint.MovePointData[i].TemperatureValue.Value;
                    }
                }
            }

            // Each save replaces the whole heating or cooling list with a new one built from the
            // current slots. The collection interval and set rate are stored in the Heating fields
            // in both branches.
            if (IsTemperatureControlRateDeviationTest)
            {
                if (IsAsc)
                {
                    data.HeatingCollectionInterval = DataCollectionIntervalMinutes;
                    data.HeatingRateSetValue = TemperatureControlRateValue;

                    data.HeatingRateTestDatas = new ObservableCollection<SetPointDataValue>();
                    if (HeatingRateCollectionData != null)
                    {
                        foreach (var item in HeatingRateCollectionData)
                        {
                            if (item != null)
                                data.HeatingRateTestDatas.Add(new DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { Value = item.TemperatureValue.Value, DecimalDigits = item.DecimalDigits_T });
                        }
                    }
                }
                else
                {
                    data.HeatingCollectionInterval = DataCollectionIntervalMinutes;
                    data.HeatingRateSetValue = TemperatureControlRateValue;

                    data.CollingRateTestDatas = new ObservableCollection<SetPointDataValue>();
                    if (CollingRateCollectionData != null)
                    {
                        foreach (var item in CollingRateCollectionData)
                        {
                            if (item != null)
                                data.CollingRateTestDatas.Add(new DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { Value = item.TemperatureValue.Value, DecimalDigits = item.DecimalDigits_T });
                        }
                    }
                }
            }
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Returns the unfinished position with the lowest enum value, or null once every position
        /// is complete.
        /// </summary>
        private ThermostaticBathUniformityTestPointData GetNextUniformityTestPoint()
        {
            var temp = from t in UniformityTestData
                       where !t.IsCompleted
                       select t;
            if (temp != null)
            {
                return temp.OrderBy(t => t.Point).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        #region Control Command
        /// <summary>
        /// Handler of ManualSetTestPointCommand; it only changes the candidate, and
        /// CalibrateUniformity reads it after the dialog closes.
        /// </summary>
        private void ManualSetTestPoint(ThermostaticBathUniformityTestPointData tpData)
        {
            NextUniformityTestPoint = tpData;
        }
        #endregion

        /// <summary>
        /// Ends the current timed wait by marking the field timer full. During fluctuation this
        /// happens at once. Otherwise the operator confirms with a prompt that names the current
        /// status, and the flag is checked again in case the timer filled while the prompt was
        /// open.
        /// </summary>
        protected override void Skip()
        {
            if (!IsTemperatureFieldTestTimerFull)
            {
                if (IsCalibratingFluctuation)
                {
                    IsTemperatureFieldTestTimerFull = true;
                }
                else
                {
                    var result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    string.Format("{0} \"{1}\"", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SKIPTIP"), TemperatureFieldTestStatus),
                         MessageBoxResult.Yes, vitalTipCountDownSecond);

                    if (result == MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
                    {
                        if (!IsTemperatureFieldTestTimerFull)
                        {
                            IsTemperatureFieldTestTimerFull = true;
                        }
                    }
                }
            }
        }
    }
}
