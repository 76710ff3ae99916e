/*
 * Holds the results for one calibration set point of an analogue indicating gauge and computes
 * them from the per-cycle readings. InitilizeProfile builds one cycle entry per profile cycle and
 * sets the nominal EMF values. ValidData checks that the needed reference readings are present.
 * Calculate then takes one of two paths: a temperature path when the gauge info reports a linear
 * process type, or an EMF path otherwise. Each path writes per-cycle errors, folds them into the
 * Max* summary properties, and decides Passed against the tolerances held by TestData. Every
 * numeric summary setter also refreshes a rounded display string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Util;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Set-point container whose cycles are Pro_AnalogueIndicator_SingleCyclePointData items. The
    /// loops and casts below assume every entry in SetPointDataList is of that type.
    /// </summary>
    [Serializable]
    public class Pro_AnalogueIndicator_SetPointData : Pro_SetPointData_Base
    {
        #region Fields

        /// <summary>
        /// Offsets from the set point, copied from the gauge info in InitilizeProfile. The positive
        /// and negative checks in Calculate add them to SetPoint, so each one carries its own sign.
        /// </summary>
        private double _PositiveDeviationValue;
        private double _NegativeDeviationValue;
        /// <summary>
        /// Nominal EMF at the set point and at the two deviated points, each paired with a rounded
        /// display string that its setter keeps in step.
        /// </summary>
        private double _NegativeNominalValue;
        private string _NegativeNominalValueStr;
        private double _NominalValue;
        private string _NominalValueStr;
        private double _PositiveNominalValue;
        private string _PositiveNominalValueStr;
        /// <summary>
        /// EMF-path summaries have no initialiser, so they start at 0. Their display strings stay
        /// null until Calculate first sets them.
        /// </summary>
        private double _MaxAscEMFZeroDeviationReadingError;
        private double _MaxDescEMFZeroDeviationReadingError;
        private double _MaxEMFZeroDeviationReadingError;
        private double _MaxEMFReadingError;
        private double _MaxAscEMFPositiveDeviationReadingError;
        private double _MaxDescEMFNegativeDeviationReadingError;
        /// <summary>
        /// Temperature-path and hysteresis summaries start as NaN. A summary that no Calculate run
        /// has reached can be told apart from a real zero error.
        /// </summary>
        private double _MaxAscZeroDeviationReadingError = Double.NaN;
        private double _MaxDescZeroDeviationReadingError = Double.NaN;
        private double _MaxZeroDeviationReadingError = Double.NaN;
        private double _MaxReadingError = Double.NaN;
        private double _MaxAscUUTPositiveDeviationReadingError = Double.NaN;
        private double _MaxDescUUTNegativeDeviationReadingError = Double.NaN;
        private double _MaxEMFHysteresisError = Double.NaN;
        private double _MaxHysteresisError = Double.NaN;

        /// <summary>
        /// Display text for the Max* summaries. Each is written only by the matching numeric
        /// setter, or by setting it directly.
        /// </summary>
        private string _MaxAscEMFZeroDeviationReadingErrorStr;
        private string _MaxDescEMFZeroDeviationReadingErrorStr;
        private string _MaxEMFZeroDeviationReadingErrorStr;
        private string _MaxEMFReadingErrorStr;
        private string _MaxAscEMFPositiveDeviationReadingErrorStr;
        private string _MaxDescEMFNegativeDeviationReadingErrorStr;
        private string _MaxAscZeroDeviationReadingErrorStr;
        private string _MaxDescZeroDeviationReadingErrorStr;
        private string _MaxZeroDeviationReadingErrorStr;
        private string _MaxReadingErrorStr;
        private string _MaxAscPositiveDeviationReadingErrorStr;
        private string _MaxDescNegativeDeviationReadingErrorStr;
        private string _MaxEMFHysteresisErrorStr;
        private string _MaxHysteresisErrorStr;


        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets nothing itself; the list and TestData are left to the base class or to whoever
        /// fills the object.
        /// </summary>
        public Pro_AnalogueIndicator_SetPointData()
        {
        }
        /// <summary>
        /// Used when a set point is created for a test. InitilizeProfile later replaces the empty
        /// list created here with the real cycle entries.
        /// </summary>
        public Pro_AnalogueIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // TestData must be set before any numeric setter below runs, because every setter
            // reads its decimal-digit count from it.
            this.TestData = testData;
            SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Plain values without a display string. They are stored through SetPropertyValue like the
        /// rest, so bound views see changes.
        /// </summary>
        public double PositiveDeviationValue
        {
            get { return _PositiveDeviationValue; }
            set { SetPropertyValue(ref _PositiveDeviationValue, value, () => PositiveDeviationValue); }
        }
        public double NegativeDeviationValue
        {
            get { return _NegativeDeviationValue; }
            set { SetPropertyValue(ref _NegativeDeviationValue, value, () => NegativeDeviationValue); }
        }

        /// <summary>
        /// Each numeric setter writes its string twin first, rounded to
        /// TestData.ReferenceDecimalDigits or set to empty for NaN, and then stores the number. For
        /// example, NaN gives "", and a value rounded at three digits is shown with three decimals.
        /// </summary>
        public double NegativeNominalValue
        {
            get { return _NegativeNominalValue; }
            set { NegativeNominalValueStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _NegativeNominalValue, value, () => NegativeNominalValue); }
        }
        public string NegativeNominalValueStr
        {
            get { return _NegativeNominalValueStr; }
            set { SetPropertyValue(ref _NegativeNominalValueStr, value, () => NegativeNominalValueStr); }
        }

        public double NominalValue
        {
            get { return _NominalValue; }
            set { NominalValueStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _NominalValue, value, () => NominalValue); }
        }
        public string NominalValueStr
        {
            get { return _NominalValueStr; }
            set { SetPropertyValue(ref _NominalValueStr, value, () => NominalValueStr); }
        }


        public double PositiveNominalValue
        {
            get { return _PositiveNominalValue; }
            set { PositiveNominalValueStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _PositiveNominalValue, value, () => PositiveNominalValue); }
        }

        public string PositiveNominalValueStr
        {
            get { return _PositiveNominalValueStr; }
            set { SetPropertyValue(ref _PositiveNominalValueStr, value, () => PositiveNominalValueStr); }
        }


        /// <summary>
        /// EMF summaries are all rounded with the reference digit count, like the nominal values.
        /// </summary>
        public double MaxAscEMFZeroDeviationReadingError
        {
            get { return _MaxAscEMFZeroDeviationReadingError; }
            set { MaxAscEMFZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxAscEMFZeroDeviationReadingError, value, () => MaxAscEMFZeroDeviationReadingError); }
        }


        public double MaxDescEMFZeroDeviationReadingError
        {
            get { return _MaxDescEMFZeroDeviationReadingError; }
            set { MaxDescEMFZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxDescEMFZeroDeviationReadingError, value, () => MaxDescEMFZeroDeviationReadingError); }
        }

        public double MaxEMFZeroDeviationReadingError
        {
            get { return _MaxEMFZeroDeviationReadingError; }
            set { MaxEMFZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxEMFZeroDeviationReadingError, value, () => MaxEMFZeroDeviationReadingError); }
        }


        public double MaxEMFReadingError
        {
            get { return _MaxEMFReadingError; }
            set { MaxEMFReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxEMFReadingError, value, () => MaxEMFReadingError); }
        }


        public double MaxAscEMFPositiveDeviationReadingError
        {
            get { return _MaxAscEMFPositiveDeviationReadingError; }
            set { MaxAscEMFPositiveDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxAscEMFPositiveDeviationReadingError, value, () => MaxAscEMFPositiveDeviationReadingError); }
        }


        public double MaxDescEMFNegativeDeviationReadingError
        {
            get { return _MaxDescEMFNegativeDeviationReadingError; }
            set { MaxDescEMFNegativeDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxDescEMFNegativeDeviationReadingError, value, () => MaxDescEMFNegativeDeviationReadingError); }
        }


        /// <summary>
        /// The ascending and descending zero-deviation summaries are rounded with
        /// TestData.UUTDecimalDigits. The combined zero, reading and hysteresis summaries use
        /// ReferenceDecimalDigits.
        /// </summary>
        public double MaxAscZeroDeviationReadingError
        {
            get { return _MaxAscZeroDeviationReadingError; }
            set { MaxAscZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits); SetPropertyValue(ref _MaxAscZeroDeviationReadingError, value, () => MaxAscZeroDeviationReadingError); }
        }


        public double MaxDescZeroDeviationReadingError
        {
            get { return _MaxDescZeroDeviationReadingError; }
            set { MaxDescZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits); SetPropertyValue(ref _MaxDescZeroDeviationReadingError, value, () => MaxDescZeroDeviationReadingError); }
        }

        public double MaxZeroDeviationReadingError
        {
            get { return _MaxZeroDeviationReadingError; }
            set { MaxZeroDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxZeroDeviationReadingError, value, () => MaxZeroDeviationReadingError); }
        }


        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { MaxReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError); }
        }


        /// <summary>
        /// This setter writes MaxAscPositiveDeviationReadingErrorStr; the string property has no
        /// "UUT" in its name.
        /// </summary>
        public double MaxAscUUTPositiveDeviationReadingError
        {
            get { return _MaxAscUUTPositiveDeviationReadingError; }
            set { MaxAscPositiveDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxAscUUTPositiveDeviationReadingError, value, () => MaxAscUUTPositiveDeviationReadingError); }
        }


        /// <summary>
        /// This setter likewise writes MaxDescNegativeDeviationReadingErrorStr.
        /// </summary>
        public double MaxDescUUTNegativeDeviationReadingError
        {
            get { return _MaxDescUUTNegativeDeviationReadingError; }
            set { MaxDescNegativeDeviationReadingErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxDescUUTNegativeDeviationReadingError, value, () => MaxDescUUTNegativeDeviationReadingError); }
        }


        public double MaxEMFHysteresisError
        {
            get { return _MaxEMFHysteresisError; }
            set { MaxEMFHysteresisErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxEMFHysteresisError, value, () => MaxEMFHysteresisError); }
        }


        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { MaxHysteresisErrorStr = double.IsNaN(value) ? string.Empty : DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits); SetPropertyValue(ref _MaxHysteresisError, value, () => MaxHysteresisError); }
        }



        /// <summary>
        /// String twins hold no logic of their own beyond change notification. Setting one directly
        /// does not change the numeric value.
        /// </summary>
        public string MaxAscEMFZeroDeviationReadingErrorStr
        {
            get { return _MaxAscEMFZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxAscEMFZeroDeviationReadingErrorStr, value, () => MaxAscEMFZeroDeviationReadingErrorStr); }
        }

        public string MaxDescEMFZeroDeviationReadingErrorStr
        {
            get { return _MaxDescEMFZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxDescEMFZeroDeviationReadingErrorStr, value, () => MaxDescEMFZeroDeviationReadingErrorStr); }
        }

        public string MaxEMFZeroDeviationReadingErrorStr
        {
            get { return _MaxEMFZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxEMFZeroDeviationReadingErrorStr, value, () => MaxEMFZeroDeviationReadingErrorStr); }
        }

        public string MaxEMFReadingErrorStr
        {
            get { return _MaxEMFReadingErrorStr; }
            set { SetPropertyValue(ref _MaxEMFReadingErrorStr, value, () => MaxEMFReadingErrorStr); }
        }

        public string MaxAscEMFPositiveDeviationReadingErrorStr
        {
            get { return _MaxAscEMFPositiveDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxAscEMFPositiveDeviationReadingErrorStr, value, () => MaxAscEMFPositiveDeviationReadingErrorStr); }
        }

        public string MaxDescEMFNegativeDeviationReadingErrorStr
        {
            get { return _MaxDescEMFNegativeDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxDescEMFNegativeDeviationReadingErrorStr, value, () => MaxDescEMFNegativeDeviationReadingErrorStr); }
        }

        public string MaxAscZeroDeviationReadingErrorStr
        {
            get { return _MaxAscZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxAscZeroDeviationReadingErrorStr, value, () => MaxAscZeroDeviationReadingErrorStr); }
        }

        public string MaxDescZeroDeviationReadingErrorStr
        {
            get { return _MaxDescZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxDescZeroDeviationReadingErrorStr, value, () => MaxDescZeroDeviationReadingErrorStr); }
        }

        public string MaxZeroDeviationReadingErrorStr
        {
            get { return _MaxZeroDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxZeroDeviationReadingErrorStr, value, () => MaxZeroDeviationReadingErrorStr); }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr); }
        }

        public string MaxAscPositiveDeviationReadingErrorStr
        {
            get { return _MaxAscPositiveDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxAscPositiveDeviationReadingErrorStr, value, () => MaxAscPositiveDeviationReadingErrorStr); }
        }

        public string MaxDescNegativeDeviationReadingErrorStr
        {
            get { return _MaxDescNegativeDeviationReadingErrorStr; }
            set { SetPropertyValue(ref _MaxDescNegativeDeviationReadingErrorStr, value, () => MaxDescNegativeDeviationReadingErrorStr); }
        }

        public string MaxEMFHysteresisErrorStr
        {
            get { return _MaxEMFHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxEMFHysteresisErrorStr, value, () => MaxEMFHysteresisErrorStr); }
        }

        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, () => MaxHysteresisErrorStr); }
        }



        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns true only when every reference reading that Calculate will use is present,
        /// meaning none is NaN. It also stores that result in IsValidData. UUT readings are not
        /// part of this check.
        /// </summary>
        public override bool ValidData()
        {
            // The gauge info must be a Pro_AnalogIndicatorGaugeInfo, because its flags choose
            // which readings are checked.
            var UUTInfo = TestData.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            // Collects the readings from all cycles into one list, so a single NaN anywhere fails
            // the whole set point.
            List<double> validData = new List<double>();
            // Include test points validation.
            foreach (Pro_AnalogueIndicator_SingleCyclePointData analogueCycle in SetPointDataList)
            {
                // The linear type checks the temperature readings and the other types check the
                // EMF readings. This matches the two branches of Calculate.
                if (UUTInfo.IsLinerProcessType)
                {
                    validData.Add(analogueCycle.AscRefZeroDeviationValue);
                    validData.Add(analogueCycle.DescRefZeroDeviationValue);
                    // The positive and negative deviation readings are required only for
                    // deviation-simulation gauges. Only the ascending positive and descending
                    // negative values are read.
                    if (UUTInfo.IsDeviationSimulationGauge)
                    {
                        validData.Add(analogueCycle.AscRefPositiveDeviationValue);
                        validData.Add(analogueCycle.DescRefNegativeDeviationValue);
                    }
                }
                else
                {
                    validData.Add(analogueCycle.AscRefEMFZeroDeviationValue);
                    validData.Add(analogueCycle.DescRefEMFZeroDeviationValue);
                    if (UUTInfo.IsDeviationSimulationGauge)
                    {
                        validData.Add(analogueCycle.AscRefEMFPositiveDeviationValue);
                        validData.Add(analogueCycle.DescRefEMFNegativeDeviationValue);
                    }
                }
            }

            // Valid means the collected list holds no NaN.
            IsValidData = !PressureDataCalculator.ContainNaN(validData);

            // IsValidData is a nullable flag that was assigned just above, so the cast cannot see
            // null.
            return (bool)IsValidData;
        }

        /// <summary>
        /// Rebuilds the cycle list from the profile and recomputes the nominal EMF values. The
        /// isInitilizeRefValue argument is not read here.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // With no profile or gauge info, nothing is built. The existing list and nominal
            // values are kept.
            if (TestData.Profile == null
                || TestData.UUTInfo == null)
            {
                return;
            }
            // Both casts assume the analogue indicator profile and gauge types that the loop and
            // the EMF conversions below need.
            var profile = TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            var UUTInfo = TestData.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // The list is built in a local and assigned once at the end, so SetPointDataList is
            // replaced in a single step rather than filled item by item.
            ObservableCollection<Pro_SingleCyclePointData_Base> _SetPointDataList
                = new ObservableCollection<Pro_SingleCyclePointData_Base>();

            // One entry per profile cycle. A profile with 0 cycles yields an empty list.
            for (var cycleIndex = 0; cycleIndex < profile.Cycles; cycleIndex++)
            {
                var analogueCycle = new Pro_AnalogueIndicator_SingleCyclePointData(TestData, CalibrationPoint);
                // CycleIndex is zero-based and SequenceNumber is one-based. For example, with 3
                // cycles the pairs are 0/1, 1/2 and 2/3.
                analogueCycle.CycleIndex = cycleIndex;
                analogueCycle.SequenceNumber = cycleIndex + 1;
                _SetPointDataList.Add(analogueCycle);
            }

            // The set point converted to EMF by the gauge info. The EMF branch of Calculate uses
            // it as the expected value.
            NominalValue = UUTInfo.TemperatureToEMF(SetPoint);
            // The deviation offsets must be read before the deviated nominals below are computed,
            // because those use SetPoint plus each offset.
            NegativeDeviationValue = UUTInfo.NegativeDeviationValue;
            PositiveDeviationValue = UUTInfo.PositiveDeviationValue;


            // For example, with SetPoint 100 and NegativeDeviationValue -5, this is the EMF of 95.
            // PositiveDeviationValue 5 gives the EMF of 105.
            NegativeNominalValue = UUTInfo.TemperatureToEMF(SetPoint + NegativeDeviationValue);
            PositiveNominalValue = UUTInfo.TemperatureToEMF(SetPoint + PositiveDeviationValue);

            // Replacing the list drops any readings the old cycle entries held.
            SetPointDataList = _SetPointDataList;
        }

        /// <summary>
        /// Resets the UUT readings and the pass flags but leaves the reference readings in each
        /// cycle. The Max* summaries keep their values until Calculate runs again.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var setPointCycleItem in SetPointDataList)
            {
                // A chained assignment sets both the ascending and descending UUT values of each
                // cycle to NaN.
                setPointCycleItem.AscUUTValue = setPointCycleItem.DescUUTValue = Double.NaN;
            }
            // The three error flags become false, while Passed and IsValidData become null,
            // meaning not yet evaluated.
            IsReadingErrorPass = IsHysteresisErrorPass = IsStabilityErrorPass = false;
            // Passed and IsValidData are nullable, so null is distinct from a failed result.
            Passed = IsValidData = null;
        }

        /// <summary>
        /// A full reset: first the result state via ClearResultData, then each cycle clears its own
        /// test data.
        /// </summary>
        public override void ClearTestData()
        {
            // This must run first, because the loop below assumes every entry is the analogue
            // indicator cycle type.
            ClearResultData();
            foreach (Pro_AnalogueIndicator_SingleCyclePointData setPointCycleItem in SetPointDataList)
            {
                setPointCycleItem.ClearTestData();
            }
        }



        /// <summary>
        /// Returns false, with no summary changed, when a required reference reading is missing.
        /// Otherwise it computes all errors and returns true whether the point passed or failed;
        /// the verdict is held in Passed. The EMF branch relies on the nominal values set by
        /// InitilizeProfile.
        /// </summary>
        public override bool Calculate()
        {
            // ValidData also refreshes IsValidData as a side effect.
            if (!ValidData())
            {
                return false;
            }

            // The gauge info must be the analogue indicator type, since its flags and conversions
            // drive both branches.
            var UUTInfo = TestData.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            // Without thermocouple compensation, both wire terms stay 0 and drop out of every
            // error formula below.
            var wireTemperature = 0.0;
            var wireEMF = 0.0;
            // Compensation is taken only for thermocouple-type gauges that have a process
            // calibration profile. The wire EMF comes from that profile and is converted to a
            // temperature for the linear branch.
            if (UUTInfo.IsTCType && TestData.Profile != null && TestData.Profile is ProcessCalibrationProfile)
            {
                wireEMF = (TestData.Profile as ProcessCalibrationProfile).CompenstationWire;
                wireTemperature = UUTInfo.EMFToTemperautre(wireEMF);
            }

            // This branch works in temperature units against SetPoint. The else branch works in
            // EMF against the nominal values.
            if (UUTInfo.IsLinerProcessType)
            {
                #region 不是tc线

                // Per-cycle errors are the expected value minus the compensated reference reading.
                foreach (Pro_AnalogueIndicator_SingleCyclePointData analogueCyclePointData in SetPointDataList)
                {
                    // For example, with SetPoint 100, AscRefZeroDeviationValue 99.6 and
                    // wireTemperature 0, the ascending error is 0.4.
                    analogueCyclePointData.AscZeroDeviationReadingError = SetPoint - (analogueCyclePointData.AscRefZeroDeviationValue + wireTemperature);
                    analogueCyclePointData.DescZeroDeviationReadingError = SetPoint - (analogueCyclePointData.DescRefZeroDeviationValue + wireTemperature);
                    // The cycle's zero error is whichever of its ascending and descending errors
                    // GetAbsMaxValue selects.
                    analogueCyclePointData.MaxZeroDeviationReadingError =
                        PressureDataCalculator.GetAbsMaxValue(new List<double>
                                                                  {
                                                                      analogueCyclePointData.AscZeroDeviationReadingError,
                                                                      analogueCyclePointData.DescZeroDeviationReadingError
                                                                  });
                    // Hysteresis is the absolute gap between the ascending and descending
                    // reference readings. For example, 99.6 and 100.1 give 0.5.
                    analogueCyclePointData.HysteresisError = Math.Abs(analogueCyclePointData.AscRefZeroDeviationValue - analogueCyclePointData.DescRefZeroDeviationValue);
                    // Deviation-simulation gauges also check one point above the set point going
                    // up and one below it going down.
                    if (UUTInfo.IsDeviationSimulationGauge)
                    {
                        // The expected value is the set point moved by the offset. For example,
                        // 100 + 5 - (104.8 + 0) gives 0.2.
                        analogueCyclePointData.AscPositiveDeviationReadingError = SetPoint + UUTInfo.PositiveDeviationValue - (analogueCyclePointData.AscRefPositiveDeviationValue + wireTemperature);
                        // NegativeDeviationValue is added here, so a negative offset such as -5
                        // gives an expected value of 95.
                        analogueCyclePointData.DescNegativeDeviationReadingError = SetPoint + UUTInfo.NegativeDeviationValue - (analogueCyclePointData.DescRefNegativeDeviationValue + wireTemperature);
                    }
                }

                // Summaries gather one error per cycle, so a larger cycle count widens the set
                // they are chosen from.
                MaxAscZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).AscZeroDeviationReadingError).ToList());
                MaxDescZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).DescZeroDeviationReadingError).ToList());
                // The combined zero error is chosen from the two direction summaries.
                MaxZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { MaxAscZeroDeviationReadingError, MaxDescZeroDeviationReadingError });
                // The reading error starts as the zero error and is widened below only for
                // deviation-simulation gauges.
                MaxReadingError = MaxZeroDeviationReadingError;
                // The largest hysteresis error across the cycles, judged separately from the
                // reading error.
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).HysteresisError).ToList());

                if (UUTInfo.IsDeviationSimulationGauge)
                {

                    // The deviation summaries exist only for these gauges. Otherwise they keep
                    // their earlier value, NaN on a fresh object.
                    MaxAscUUTPositiveDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).AscPositiveDeviationReadingError).ToList());
                    MaxDescUUTNegativeDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).DescNegativeDeviationReadingError).ToList());
                    // The overall reading error is chosen from the zero, positive and negative
                    // summaries.
                    MaxReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { MaxReadingError, this.MaxAscUUTPositiveDeviationReadingError, this.MaxDescUUTNegativeDeviationReadingError });
                }
                // Pass on reading error means its magnitude is within ToleranceOfReading. For
                // example, 0.4 against a tolerance of 0.5 passes, and -0.6 fails.
                Passed = Math.Abs(MaxReadingError) <= (TestData as Pro_TestDataBase).ToleranceOfReading;
                // TestData must be a Pro_JJG951_2000_TestData here, because the hysteresis check
                // is switched by its flag.
                if ((TestData as Pro_JJG951_2000_TestData).IsCheckHysteresisError)
                {
                    // A hysteresis result over ToleranceOfHysteresis forces a fail. A hysteresis
                    // result within tolerance keeps the reading-error verdict, so it never turns a
                    // fail into a pass.
                    Passed = Math.Abs(MaxHysteresisError) <= (TestData as Pro_TestDataBase).ToleranceOfHysteresis
                        ? Passed
                        : false;
                }


                #endregion
            }
            else
            {
                // This is the same procedure as the linear branch, but in EMF: the expected values
                // are the nominal EMFs and wireEMF is the compensation.
                foreach (Pro_AnalogueIndicator_SingleCyclePointData analogueCyclePointData in SetPointDataList)
                {
                    // For example, with NominalValue 4.100, AscRefEMFZeroDeviationValue 4.094 and
                    // wireEMF 0, the error is 0.006.
                    analogueCyclePointData.AscEMFZeroDeviationReadingError = NominalValue - (analogueCyclePointData.AscRefEMFZeroDeviationValue + wireEMF);
                    analogueCyclePointData.DescEMFZeroDeviationReadingError = NominalValue - (analogueCyclePointData.DescRefEMFZeroDeviationValue + wireEMF);
                    analogueCyclePointData.MaxEMFZeroDeviationReadingError =
                        PressureDataCalculator.GetAbsMaxValue(new List<double>
                                                                  {
                                                                      analogueCyclePointData.AscEMFZeroDeviationReadingError,
                                                                      analogueCyclePointData.DescEMFZeroDeviationReadingError
                                                                  });

                    // EMF hysteresis is the absolute gap between the ascending and descending EMF
                    // reference readings.
                    analogueCyclePointData.EMFHysteresisError = Math.Abs(analogueCyclePointData.AscRefEMFZeroDeviationValue - analogueCyclePointData.DescRefEMFZeroDeviationValue);
                    if (UUTInfo.IsDeviationSimulationGauge)
                    {
                        // The expected values are the deviated nominals that InitilizeProfile
                        // computed from SetPoint plus each offset.
                        analogueCyclePointData.AscEMFPositiveDeviationReadingError = PositiveNominalValue - (analogueCyclePointData.AscRefEMFPositiveDeviationValue + wireEMF);
                        analogueCyclePointData.DescEMFNegativeDeviationReadingError = NegativeNominalValue - (analogueCyclePointData.DescRefEMFNegativeDeviationValue + wireEMF);
                    }
                }

                // These summaries are the EMF counterparts of the temperature summaries above, and
                // they feed the EMF verdict below.
                MaxAscEMFZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).AscEMFZeroDeviationReadingError).ToList());
                MaxDescEMFZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).DescEMFZeroDeviationReadingError).ToList());
                MaxEMFZeroDeviationReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { MaxAscEMFZeroDeviationReadingError, MaxDescEMFZeroDeviationReadingError });
                // The reading error starts as the zero error and is widened only for
                // deviation-simulation gauges.
                MaxEMFReadingError = MaxEMFZeroDeviationReadingError;
                MaxEMFHysteresisError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).EMFHysteresisError).ToList());

                if (UUTInfo.IsDeviationSimulationGauge)
                {

                    MaxAscEMFPositiveDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).AscEMFPositiveDeviationReadingError).ToList());
                    MaxDescEMFNegativeDeviationReadingError = PressureDataCalculator.GetAbsMaxValue((from t in SetPointDataList select (t as Pro_AnalogueIndicator_SingleCyclePointData).DescEMFNegativeDeviationReadingError).ToList());
                    // The overall EMF reading error is chosen from the zero, positive and negative
                    // EMF summaries.
                    MaxEMFReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { MaxEMFZeroDeviationReadingError, this.MaxAscEMFPositiveDeviationReadingError, this.MaxDescEMFNegativeDeviationReadingError });
                }





                // The EMF reading error is compared with the same ToleranceOfReading used by the
                // temperature branch.
                Passed = Math.Abs(MaxEMFReadingError) <= (TestData as Pro_TestDataBase).ToleranceOfReading;
                // The optional hysteresis check here uses the EMF hysteresis summary. Like the
                // temperature branch, it can only turn a pass into a fail.
                if ((TestData as Pro_JJG951_2000_TestData).IsCheckHysteresisError)
                {
                    Passed = Math.Abs(MaxEMFHysteresisError) <= (TestData as Pro_TestDataBase).ToleranceOfHysteresis
                        ? Passed
                        : false;
                }

            }

            // True means the results were computed, not that the point passed.
            return true;

        }
        #endregion Methods
    }
}
