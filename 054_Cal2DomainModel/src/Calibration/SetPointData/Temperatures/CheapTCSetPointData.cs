/*
 * Holds the per-cycle readings and derived results for one calibration set point of a temperature
 * sensor, and turns the raw readings into a pass/fail deviation. Readings live in collections of
 * SetPointDataValue, each pairing a numeric Value with a display string that the UI edits.
 * AssignmentData parses those strings back into numbers, then Calculate checks them with ValidData
 * and builds averages through CalculateAverage. From the readings, the cool-end values, a lookup
 * correction and a compensating value it derives per-cycle temperatures, an averaged signal e, its
 * deviation from nominal, and a temperature deviation tested against the UUT tolerance. Every
 * numeric result property also keeps a formatted string that its setter updates, so the setters
 * depend on TestData and its digit settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using Selbera.Domain.Thermology;

using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// One bindable reading whose numeric Value and display BindingString are kept in step, using
    /// DecimalDigits to format.
    /// </summary>
    [Serializable]
    public class SetPointDataValue : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Text edited through data binding. Typed text is only copied into Value when an owner
        /// parses it, as TCSetPointDataBase.AssignmentData does.
        /// </summary>
        private string _BindingString;
        public string BindingString
        {
            get { return _BindingString; }
            set { SetPropertyValue(ref _BindingString, value, "BindingString"); }
        }

        /// <summary>
        /// Starts as NaN, so a new entry counts as missing until a value is assigned.
        /// </summary>
        private double _Value = double.NaN;
        public double Value
        {
            get { return _Value; }
            set 
            {
                // The display string is rewritten before the value changes, so a listener reacting
                // to Value already sees the matching BindingString.
                BindingString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _Value, value, "Value");         
            }
        }

        /// <summary>
        /// Defaults to four digits until an owner pushes the test's digit setting, as
        /// TCSetPointDataBase.SetUUTDataDecimalDigits does.
        /// </summary>
        private Int32 _DecimalDigits = 4;
        public Int32 DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                // The string is only reformatted when SetPropertyValue reports a change, so
                // assigning the same digit count leaves user-typed text untouched.
                if (SetPropertyValue(ref _DecimalDigits, value, "DecimalDigits"))
                {
                    BindingString = DecimalDigitsRound.Round(Value, _DecimalDigits);
                }
            }
        }

        /// <summary>
        /// Leaves Value as NaN, which marks the entry as not yet measured.
        /// </summary>
        public SetPointDataValue() 
        {
        }

        /// <summary>
        /// Goes through the Value setter, so BindingString is formatted with the default four
        /// digits at construction.
        /// </summary>
        public SetPointDataValue(double value)
        {
            Value = value;
        }

        /// <summary>
        /// Marks every entry as missing by setting it to NaN. A null or empty collection is skipped
        /// without error.
        /// </summary>
        public static void ClearSetPointDataValue(ObservableCollection<SetPointDataValue> spDataValues)
        {
            if (spDataValues != null && spDataValues.Count > 0)
            {
                foreach (SetPointDataValue item in spDataValues)
                {
                    item.Value = double.NaN;
                }
            }
        }

        /// <summary>
        /// Resets every entry to zero instead of NaN, so the entries stay valid for a NaN check. A
        /// null or empty collection is skipped.
        /// </summary>
        public static void SetZeroSetPointDataValue(ObservableCollection<SetPointDataValue> spDataValues)
        {
            if (spDataValues != null && spDataValues.Count > 0)
            {
                foreach (SetPointDataValue item in spDataValues)
                {
                    item.Value = 0;
                }
            }
        }
    }

    /// <summary>
    /// Base for set points whose UUT reports a signal that is converted to temperature. It adds
    /// cool-end readings, a lookup correction and a compensating value on top of the reference-side
    /// handling in TemperatureIndicatorSetPointDataBase.
    /// </summary>
    [Serializable]
    public abstract class TCSetPointDataBase : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// Marked NonSerialized, so this string and UUTeCoolAverageString are not stored with the
        /// object and stay null after binary deserialization until Calculate runs again.
        /// </summary>
        [NonSerialized]
        private string _eTDeviationString;
        public string eTDeviationString
        {
            get { return _eTDeviationString; }
            set { SetPropertyValue(ref _eTDeviationString, value, "eTDeviationString"); }
        }
        /// <summary>
        /// Holds the averaged UUTData minus the averaged raw readings. This is the mean cool-end
        /// contribution that Calculate added.
        /// </summary>
        [NonSerialized]
        private string _UUTeCoolAverageString;
        public string UUTeCoolAverageString
        {
            get { return _UUTeCoolAverageString; }
            set { SetPropertyValue(ref _UUTeCoolAverageString, value, "UUTeCoolAverageString"); }
        }
        /// <summary>
        /// Formatted copy of EUUTCorrectionValue, written by that property's setter.
        /// </summary>
        private string _EUUTCorrectionValueString;
        public string EUUTCorrectionValueString
        {
            get { return _EUUTCorrectionValueString; }
            set { SetPropertyValue(ref _EUUTCorrectionValueString, value, () => EUUTCorrectionValueString); }
        }
        /// <summary>
        /// Formatted copy of CompensatingValue after scaling by 0.001, written by that property's
        /// setter.
        /// </summary>
        private string _CompensatingValueString;
        public string CompensatingValueString
        {
            get { return _CompensatingValueString; }
            set { SetPropertyValue(ref _CompensatingValueString, value, () => CompensatingValueString); }
        }
        /// <summary>
        /// Expected signal for the set point, computed by Calculate through the converter's TtoE.
        /// NaN shows as an empty string.
        /// </summary>
        private double _NominalUUTEValue;
        public double NominalUUTEValue
        {
            get { return _NominalUUTEValue; }
            set
            {
                // NaN is mapped to an empty string here rather than formatted, so cleared results
                // show blank.
                if (double.IsNaN(value))
                    NominalUUTEValueString = "";
                else
                    NominalUUTEValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _NominalUUTEValue, value, "NominalUUTEValue");
            }
        }

        /// <summary>
        /// Slope value from the converter's DC at the set point. Calculate divides by it to turn a
        /// signal deviation into a temperature deviation.
        /// </summary>
        private double _NominalUUTDC;
        public double NominalUUTDC
        {
            get { return _NominalUUTDC; }
            set
            {
                if (double.IsNaN(value))
                    NominalUUTDCString = "";
                else
                    NominalUUTDCString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _NominalUUTDC, value, "NominalUUTDC");
            }
        }

        /// <summary>
        /// Per-cycle raw reading plus cool-end signal, filled by Calculate. It does not include the
        /// correction or the compensating value.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTData;
        public ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set { SetPropertyValue(ref _UUTData, value, "UUTData"); }
        }

        /// <summary>
        /// Per-cycle temperature derived from the signal, expressed in the set point's unit.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTTemperatureData;
        public ObservableCollection<SetPointDataValue> UUTTemperatureData
        {
            get
            {
                // If the collection was set to null or never assigned, the getter rebuilds it with
                // one NaN entry per CalibrationItemProfile.Cycles.
                if (_UUTTemperatureData == null)
                {
                    _UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
                        _UUTTemperatureData.Add(new SetPointDataValue());
                }
                return _UUTTemperatureData;
            }
            // Assigning null is accepted. The next read then rebuilds a fresh collection through
            // the getter.
            set { SetPropertyValue(ref _UUTTemperatureData, value, "UUTTemperatureData"); }
        }

        /// <summary>
        /// Raw per-cycle readings entered by the user. These and CoolEndUUTTemperatureData are the
        /// inputs that ValidData checks.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTElectricityData;
        public ObservableCollection<SetPointDataValue> UUTElectricityData
        {
            get { return _UUTElectricityData; }
            set { SetPropertyValue(ref _UUTElectricityData, value, "UUTElectricityData"); }
        }

        /// <summary>
        /// Per-cycle cool-end temperatures. They start at zero rather than NaN, so they pass
        /// validation unless explicitly cleared to NaN.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _CoolEndUUTTemperatureData;
        public ObservableCollection<SetPointDataValue> CoolEndUUTTemperatureData
        {
            get { return _CoolEndUUTTemperatureData; }
            set { SetPropertyValue(ref _CoolEndUUTTemperatureData, value, "CoolEndUUTTemperatureData"); }
        }

        /// <summary>
        /// Average of UUTData. The setter formats it with no NaN guard, unlike most sibling
        /// properties.
        /// </summary>
        private double _UUTAverage;
        public double UUTAverage
        {
            get { return _UUTAverage; }
            set
            {
                UUTAverageString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UUTAverage, value, "UUTAverage");
            }
        }
        /// <summary>
        /// Average of UUTTemperatureData, formatted with the temperature digit setting
        /// UUTDecimalDigits_T.
        /// </summary>
        private double _UUTTemperatureAverage;
        public double UUTTemperatureAverage
        {
            get { return _UUTTemperatureAverage; }
            set
            {
                // Casts TestData to TemperatureTestData to read UUTDecimalDigits_T. The same cast
                // appears wherever a temperature-valued property is formatted.
                UUTTemperatureAverageString = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _UUTTemperatureAverage, value, "UUTTemperatureAverage");
            }
        }
        private string _UUTTemperatureAverageString;
        public string UUTTemperatureAverageString
        {
            get { return _UUTTemperatureAverageString; }
            set { SetPropertyValue(ref _UUTTemperatureAverageString, value, "UUTTemperatureAverageString"); }
        }
        /// <summary>
        /// Average of the raw readings. UUTeCoolAverageString is derived by subtracting it from
        /// UUTAverage.
        /// </summary>
        private double _UUTElectricityAverage;
        public double UUTElectricityAverage
        {
            get { return _UUTElectricityAverage; }
            set
            {
                if (double.IsNaN(value))
                    UUTElectricityAverageString = "";
                else
                    UUTElectricityAverageString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UUTElectricityAverage, value, "UUTElectricityAverage");
            }
        }
        /// <summary>
        /// Signal result: UUTAverage plus the reference-deviation term, the correction and the
        /// scaled compensating value, computed in Calculate. It is formatted with the signal
        /// digits.
        /// </summary>
        private double _e;
        public double e
        {
            get { return _e; }
            set
            {
                if (double.IsNaN(value))
                    eString = "";
                else
                    eString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _e, value, "e");
            }
        }
        /// <summary>
        /// Set point plus Delta_t, formatted with the temperature digits.
        /// </summary>
        private double _t;
        public double t
        {
            get { return _t; }
            set
            {
                if (double.IsNaN(value))
                    tString = "";
                else
                    tString = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _t, value, "t");
            }
        }
        /// <summary>
        /// Difference between e and NominalUUTEValue. It is divided by NominalUUTDC to get Delta_t
        /// outside IsFoolCalibrationMode.
        /// </summary>
        private double _Delta_e;
        public double Delta_e
        {
            get { return _Delta_e; }
            set
            {
                if (double.IsNaN(value))
                    DeltaString_e = "";
                else
                    DeltaString_e = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _Delta_e, value, "Delta_e");
            }
        }
        /// <summary>
        /// Temperature deviation that is tested against the tolerance to set Passed.
        /// </summary>
        private double _Delta_t;
        public double Delta_t
        {
            get { return _Delta_t; }
            set
            {
                if (double.IsNaN(value))
                    DeltaString_t = "";
                else
                    DeltaString_t = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Delta_t, value, "Delta_t");
            }
        }
        /// <summary>
        /// Negation of Delta_t. For example, Delta_t = 0.3 gives Corrected_t = -0.3.
        /// </summary>
        private double _Corrected_t;
        public double Corrected_t
        {
            get { return _Corrected_t; }
            set
            {
                if (double.IsNaN(value))
                    CorrectedString_t = "";
                else
                    CorrectedString_t = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Corrected_t, value, "Corrected_t");
            }
        }
        /// <summary>
        /// Averaged cool-end temperature. The constructor sets it to 0, and CalculateAverage
        /// recomputes it from CoolEndUUTTemperatureData.
        /// </summary>
        private double _CoolEndUUTTemperature;
        public double CoolEndUUTTemperature
        {
            get { return _CoolEndUUTTemperature; }
            set
            {
                if (double.IsNaN(value))
                    CoolEndUUTTemperatureString = "";
                else
                    CoolEndUUTTemperatureString = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _CoolEndUUTTemperature, value, "CoolEndUUTTemperature");
            }
        }
        /// <summary>
        /// The string properties below are display copies written only by their numeric
        /// counterparts' setters, or blanked on NaN.
        /// </summary>
        private string _NominalUUTEValueString;
        public string NominalUUTEValueString
        {
            get { return _NominalUUTEValueString; }
            set { SetPropertyValue(ref _NominalUUTEValueString, value, "NominalUUTEValueString"); }
        }

        private string _NominalUUTDCString;
        public string NominalUUTDCString
        {
            get { return _NominalUUTDCString; }
            set { SetPropertyValue(ref _NominalUUTDCString, value, "NominalUUTDCString"); }
        }

        private string _UUTAverageString;
        public string UUTAverageString
        {
            get { return _UUTAverageString; }
            set { SetPropertyValue(ref _UUTAverageString, value, "UUTAverageString"); }
        }

        private string _UUTElectricityAverageString;
        public string UUTElectricityAverageString
        {
            get { return _UUTElectricityAverageString; }
            set { SetPropertyValue(ref _UUTElectricityAverageString, value, "UUTElectricityAverageString"); }
        }

        private string _eString;
        public string eString
        {
            get { return _eString; }
            set { SetPropertyValue(ref _eString, value, "eString"); }
        }

        private string _tString;
        public string tString
        {
            get { return _tString; }
            set { SetPropertyValue(ref _tString, value, "tString"); }
        }

        private string _DeltaString_e;
        public string DeltaString_e
        {
            get { return _DeltaString_e; }
            set { SetPropertyValue(ref _DeltaString_e, value, "DeltaString_e"); }
        }

        private string _DeltaString_t;
        public string DeltaString_t
        {
            get { return _DeltaString_t; }
            set { SetPropertyValue(ref _DeltaString_t, value, "DeltaString_t"); }
        }

        private string _CorrectedString_t;
        public string CorrectedString_t
        {
            get { return _CorrectedString_t; }
            set { SetPropertyValue(ref _CorrectedString_t, value, "CorrectedString_t"); }
        }

        private string _CoolEndUUTTemperatureString;
        public string CoolEndUUTTemperatureString
        {
            get { return _CoolEndUUTTemperatureString; }
            set { SetPropertyValue(ref _CoolEndUUTTemperatureString, value, "CoolEndUUTTemperatureString"); }
        }
        /// <summary>
        /// Tolerance of the temperature deviation, filled in Calculate from the UUT info's
        /// GetTolerance at the set point.
        /// </summary>
        private ToleranceValue _ToleranceValue = new ToleranceValue();
        public ToleranceValue ToleranceValue
        {
            get { return _ToleranceValue; }
            set { SetPropertyValue(ref _ToleranceValue, value, "ToleranceValue"); }
        }

        /// <summary>
        /// Second tolerance holder. In this class it is only cleared, in ClearResultData.
        /// </summary>
        private ToleranceValue _ToleranceEValue = new ToleranceValue();
        public ToleranceValue ToleranceEValue
        {
            get { return _ToleranceEValue; }
            set { SetPropertyValue(ref _ToleranceEValue, value, "ToleranceEValue"); }
        }

        /// <summary>
        /// Free-text specification stored alongside the compensating value. Nothing in this class
        /// reads it.
        /// </summary>
        private string _CompensatingCableSpecification;
        public string CompensatingCableSpecification
        {
            get { return _CompensatingCableSpecification; }
            set { SetPropertyValue(ref _CompensatingCableSpecification, value, () => CompensatingCableSpecification); }
        }
        /// <summary>
        /// Stored unscaled. Every use multiplies by 0.001 before adding it to signal values.
        /// </summary>
        private double _CompensatingValue;
        public double CompensatingValue
        {
            get { return _CompensatingValue; }
            set
            {
                // Shows the scaled value. For example, CompensatingValue = 25 is displayed as
                // 0.025 using UUTDecimalDigits.
                CompensatingValueString = DecimalDigitsRound.Round(0.001 * value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
                SetPropertyValue(ref _CompensatingValue, value, () => CompensatingValue);
            }
        }
        /// <summary>
        /// Correction found through EReference.GetECorrection during Calculate. It is 0 when no
        /// reference or no usable correction exists.
        /// </summary>
        private double _EUUTCorrectionValue;
        public double EUUTCorrectionValue
        {
            get { return _EUUTCorrectionValue; }
            set
            {
                EUUTCorrectionValueString = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
                SetPropertyValue(ref _EUUTCorrectionValue, value, () => EUUTCorrectionValue);
            }
        }
        /// <summary>
        /// Identifier of the correction applied. It stays empty when none was applied, and
        /// GetECorrectionIDList only reports it when it is non-empty.
        /// </summary>
        private string _EUUTValueCorrectionID;
        public string EUUTValueCorrectionID
        {
            get { return _EUUTValueCorrectionID; }
            set { SetPropertyValue(ref _EUUTValueCorrectionID, value, () => EUUTValueCorrectionID); }
        }

        /// <summary>
        /// Builds the four per-cycle collections, then takes the compensating value from the UUT's
        /// selected cable when present.
        /// </summary>
        public TCSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            // These assignments replace any collection the UUTTemperatureData getter might have
            // created lazily, so all four collections start with the same length.
            UUTElectricityData = new ObservableCollection<SetPointDataValue>();
            UUTData = new ObservableCollection<SetPointDataValue>();
            CoolEndUUTTemperatureData = new ObservableCollection<SetPointDataValue>();
            UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
            // All four collections get CalibrationItemProfile.Cycles entries. Calculate indexes
            // them in parallel, so their lengths must stay equal.
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTElectricityData.Add(new SetPointDataValue());
                // Cool-end entries start at 0 instead of NaN, so a missing cool-end reading does
                // not block ValidData.
                CoolEndUUTTemperatureData.Add(new SetPointDataValue(0));
                UUTData.Add(new SetPointDataValue());
                UUTTemperatureData.Add(new SetPointDataValue());
            }
            // When the UUT info is not a CheapMetalTCInfo, or has no selected cable,
            // CompensatingValue keeps its default of 0 and adds nothing later.
            CheapMetalTCInfo uutInfo = testData.UUTInfo as CheapMetalTCInfo;
            if (uutInfo != null && uutInfo.CompensatingCableSetting != null && uutInfo.CompensatingCableSetting.SeletedCable != null)
            {
                // This setter reads TestData to format the string, so the base constructor must
                // already have stored testData.
                CompensatingValue = uutInfo.CompensatingCableSetting.SeletedCable.CompensatingValue;
            }
            // Gives the averaged cool-end temperature a defined starting value before any reading
            // is averaged.
            CoolEndUUTTemperature = 0d;
        }

        /// <summary>
        /// Requires the base checks to pass, and also requires that no raw reading and no cool-end
        /// reading is NaN.
        /// </summary>
        public override bool ValidData()
        {
            if (!base.ValidData())
                return false;
            // Both collections go into one list so that a single NaN check covers them.
            List<double> electricity = new List<double>();
            foreach (SetPointDataValue item in UUTElectricityData)
            {
                electricity.Add(item.Value);
            }
            foreach (SetPointDataValue item in CoolEndUUTTemperatureData)
            {
                electricity.Add(item.Value);
            }
            // False if any value in the combined list is NaN. For example, readings {1.2, NaN,
            // 1.3} fail validation.
            return !PressureDataCalculator.ContainNaN(electricity);
        }

        /// <summary>
        /// Copies user-edited BindingString text into Value for the readings and cool-end entries,
        /// after the base class does its own assignment.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            Double value = Double.NaN;
            if (UUTElectricityData != null)
            {
                foreach (SetPointDataValue item in UUTElectricityData)
                {
                    // Unparseable or empty text becomes NaN, which makes ValidData fail. Setting
                    // Value also reformats BindingString.
                    if (Double.TryParse(item.BindingString, out value))
                        item.Value = value;
                    else
                        item.Value = Double.NaN;
                }
            }
            // Cool-end entries follow the same rule, so text cleared by the user turns a default 0
            // into NaN.
            if (CoolEndUUTTemperatureData != null)
            {
                foreach (SetPointDataValue t in CoolEndUUTTemperatureData)
                {
                    if (Double.TryParse(t.BindingString, out value))
                        t.Value = value;
                    else
                        t.Value = Double.NaN;
                }
            }
        }

        /// <summary>
        /// Resets the inputs: readings, UUTData and temperatures go to NaN, cool-end readings go
        /// back to 0, then all results are cleared.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(UUTElectricityData);
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            // Uses zeros instead of NaN so the cool-end entries match their constructed state and
            // stay valid.
            SetPointDataValue.SetZeroSetPointDataValue(CoolEndUUTTemperatureData);
            SetPointDataValue.ClearSetPointDataValue(UUTTemperatureData);
            ClearResultData();
        }

        /// <summary>
        /// Sets the results to NaN so that the setters with a NaN check blank their display
        /// strings.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            // A chained assignment passes the same NaN through every setter from right to left,
            // including the inherited RealTemperatureDeviation.
            CoolEndUUTTemperature = RealTemperatureDeviation = NominalUUTEValue = NominalUUTDC = UUTElectricityAverage = UUTAverage =
                UUTTemperatureAverage = e = Delta_e = Delta_t = Corrected_t = double.NaN;
            // The correction resets to 0 rather than NaN, because Calculate adds it to signal sums
            // and NaN would spread into them.
            EUUTCorrectionValue = 0;
            EUUTValueCorrectionID = string.Empty;
            ToleranceValue.ClearValue();
            ToleranceEValue.ClearValue();
        }

        /// <summary>
        /// Extends the base list with this set point's correction ID only when a correction was
        /// actually applied.
        /// </summary>
        public override List<string> GetECorrectionIDList()
        {
            List<String> correctionIDs = base.GetECorrectionIDList();
            if (!string.IsNullOrEmpty(EUUTValueCorrectionID))
                correctionIDs.Add(EUUTValueCorrectionID);
            return correctionIDs;
        }

        /// <summary>
        /// Pushes the test's digit settings into every reading so that their BindingStrings are
        /// reformatted. Signal collections use UUTDecimalDigits and temperature collections use
        /// UUTDecimalDigits_T.
        /// </summary>
        public override void SetUUTDataDecimalDigits()
        {
            if (TestData == null) return;
            if (UUTElectricityData != null && UUTElectricityData.Count > 0)
            {
                foreach (SetPointDataValue item in UUTElectricityData)
                {
                    item.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (SetPointDataValue item in UUTData)
                {
                    item.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
            if (CoolEndUUTTemperatureData != null && CoolEndUUTTemperatureData.Count > 0)
            {
                foreach (SetPointDataValue item in CoolEndUUTTemperatureData)
                {
                    // Cool-end and temperature entries are temperatures, so they take the
                    // temperature digit setting.
                    item.DecimalDigits = (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T;
                }
            }
            if (UUTTemperatureData != null && UUTTemperatureData.Count > 0)
            {
                foreach (SetPointDataValue item in UUTTemperatureData)
                {
                    item.DecimalDigits = (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T;
                }
            }
        }

        /// <summary>
        /// Runs the base averaging first, then averages the raw readings and the cool-end
        /// temperatures, each rounded with its own digit setting.
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTElectricityData != null && UUTElectricityData.Count > 0)
            {
                // Averages every reading. ValidData is what guarantees that no NaN is included.
                UUTElectricityAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTElectricityData.Select(t => t.Value), (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
            }
            if (CoolEndUUTTemperatureData != null && CoolEndUUTTemperatureData.Count > 0)
            {
                // Replaces the constructor's 0 with the actual mean cool-end temperature.
                CoolEndUUTTemperature = CalculatorWithDigitsRound.AverageWithDigitsRound(CoolEndUUTTemperatureData.Select(t => t.Value), (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
            }
        }

        /// <summary>
        /// Returns true only when every stage completes. Results are left partly updated when it
        /// returns false at a later stage.
        /// </summary>
        public override bool Calculate()
        {
            // On invalid input, reference-side temperatures are still computed so the reference
            // part of the display stays current.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }
            // tDigits rounds signal values and tDigits_T rounds temperatures throughout the rest
            // of the method.
            int tDigits = TestData.UUTDecimalDigits;
            int tDigits_T = (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T;

            // Converts the set point value into a Temperature in the calibration point's unit.
            // That unit decides every conversion below.
            TemperatureUUTInfo cheapUUTInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temperatureSetPoint = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            // The tolerance comes from the UUT info at the set point and is later tested against
            // Delta_t.
            TemperatureRange tolerance = cheapUUTInfo.GetTolerance(temperatureSetPoint);
            ToleranceValue.SetToleranceValue(tolerance, tDigits_T);
            // Averages are computed before the reference data, so they are up to date even when
            // CalculateRefData fails.
            CalculateAverage();
            // Stops when the reference side cannot be computed, because RealTemperatureDeviation
            // and the averages used below depend on it.
            if (!CalculateRefData())
                return false;
            // The converter is chosen by the UUT's sub-type ID. Without one, neither signal values
            // nor temperatures can be derived.
            var tcConverter = TSensorConverterHelper.GetTCConversion(cheapUUTInfo.SubUUTType.UUTTypeID);
            if (tcConverter == null)
                return false;
            // The correction is reset before lookup, so a failed lookup leaves 0 instead of a
            // value from an earlier pass.
            EUUTValueCorrectionID = string.Empty;
            EUUTCorrectionValue = 0;
            if (EReference != null)
            {
                // The correction lookup uses this pass's readings plus cold-junction EMF, so
                // UUTData is filled from the current readings first.
                for (int i = 0; i < UUTElectricityData.Count; i++)
                {
                    // The converter is always given Celsius. For other units, the cool-end reading
                    // is taken in the set point's unit and converted first.
                    double eCRef = temperatureSetPoint.Unit == TemperatureUnit.C
                        ? tcConverter.TtoE(CoolEndUUTTemperatureData[i].Value)
                        : tcConverter.TtoE(new Temperature(CoolEndUUTTemperatureData[i].Value, temperatureSetPoint.Unit).ToUnit(TemperatureUnit.C).Value);
                    UUTData[i].Value = CalculatorWithDigitsRound.AddWithDigitsRound(UUTElectricityData[i].Value, eCRef, tDigits);
                }
                // This interim average is only the lookup key. It is recomputed after the main
                // loop.
                UUTAverage = CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), tDigits);
                // The lookup is keyed by the averaged signal and the test's DUTOutputSingalUnit.
                var correction = EReference.GetECorrection(UUTAverage, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnit);
                // A correction is only applied when it and its value exist and the value is not
                // NaN. Otherwise the reset values of 0 and empty stay.
                if (correction != null && correction.CorrectionValue != null && !double.IsNaN(correction.CorrectionValue.Value))
                {
                    EUUTValueCorrectionID = correction.CorrectionID;
                    EUUTCorrectionValue = correction.CorrectionValue.Value;
                }
            }
            // For each cycle, the converted total of reading, cool-end, correction and scaled
            // compensation becomes that cycle's temperature.
            for (int i = 0; i < UUTElectricityData.Count; i++)
            {
                // For example, a reading of 4.0, a cool-end term of 0.798, a correction of 0.002
                // and a compensating value of 0 give eTR = 4.8 before EtoT.
                double eTR = CalculatorWithDigitsRound.RoundDouble(UUTElectricityData[i].Value, tDigits);
                double eC;
                // Same unit handling as the lookup loop above: cool-end readings go through TtoE
                // in Celsius.
                if (temperatureSetPoint.Unit == TemperatureUnit.C)
                    eC = tcConverter.TtoE(CoolEndUUTTemperatureData[i].Value);
                else
                {
                    eC = tcConverter.TtoE(
                        new Temperature(CoolEndUUTTemperatureData[i].Value, temperatureSetPoint.Unit).ToUnit(TemperatureUnit.C).Value);
                }
                // Each term is rounded to tDigits before it is added, so the sum reflects rounded
                // parts and not a single rounding at the end.
                eTR += CalculatorWithDigitsRound.RoundDouble(eC, tDigits);
                // UUTData keeps only the reading plus the cool-end term. The correction and
                // compensation are added to eTR and to e, not stored here.
                UUTData[i].Value = CalculatorWithDigitsRound.AddWithDigitsRound(UUTElectricityData[i].Value, eC, tDigits);
                // Adds 0 when no correction applied.
                eTR += CalculatorWithDigitsRound.RoundDouble(EUUTCorrectionValue, tDigits);
                // The compensating value is scaled by 0.001 before it is added. For example, 25
                // adds 0.025.
                if (!double.IsNaN(CompensatingValue))
                    eTR += CalculatorWithDigitsRound.RoundDouble(0.001 * CompensatingValue, tDigits);
                // The signal is rounded, converted to Celsius by EtoT, then rounded to temperature
                // digits.
                if (temperatureSetPoint.Unit == TemperatureUnit.C)
                    UUTTemperatureData[i].Value = CalculatorWithDigitsRound.RoundDouble(tcConverter.EtoT(CalculatorWithDigitsRound.RoundDouble(eTR, tDigits)), tDigits_T);
                else
                {
                    // For non-Celsius set points, the temperature rounded in Celsius is converted
                    // back to the set point's unit without rounding again.
                    UUTTemperatureData[i].Value = new Temperature(CalculatorWithDigitsRound.RoundDouble(tcConverter.EtoT(CalculatorWithDigitsRound.RoundDouble(eTR, tDigits)), tDigits_T), TemperatureUnit.C).ToUnit(temperatureSetPoint.Unit).Value;
                }
            }
            // The final average over UUTData, which now holds the current readings plus cool-end
            // terms.
            UUTAverage = CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), tDigits);
            // The difference is the mean cool-end contribution. For example, UUTAverage 4.798 and
            // UUTElectricityAverage 4.0 give 0.798.
            UUTeCoolAverageString = DecimalDigitsRound.Round(UUTAverage - UUTElectricityAverage, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
            // Average temperature over all cycles, rounded to tDigits_T.
            UUTTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(UUTTemperatureData.Average(t => t.Value), tDigits_T);
            // Nominal signal and slope are taken at the set point Temperature, so the converter
            // receives the unit it carries.
            NominalUUTEValue = CalculatorWithDigitsRound.RoundDouble(tcConverter.TtoE(temperatureSetPoint), tDigits);
            NominalUUTDC = CalculatorWithDigitsRound.RoundDouble(tcConverter.DC(temperatureSetPoint), tDigits);
            // Converts the reference's temperature deviation into signal through the slope, with
            // the sign reversed. For example, a deviation of 0.5 with a slope of 0.04 gives -0.02.
            double eDeviation = CalculatorWithDigitsRound.RoundDouble(-RealTemperatureDeviation * NominalUUTDC, tDigits);
            eTDeviationString = DecimalDigitsRound.Round(eDeviation, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
            // Shifts the UUT average so it matches the set point rather than the actual reference
            // temperature, then adds the correction and compensation the same way as eTR.
            e = UUTAverage + eDeviation;
            e += CalculatorWithDigitsRound.RoundDouble(EUUTCorrectionValue, tDigits);
            if (!double.IsNaN(CompensatingValue))
                e += CalculatorWithDigitsRound.RoundDouble(0.001 * CompensatingValue, tDigits);
            // Signal deviation from the nominal value.
            Delta_e = e - NominalUUTEValue;
            // In IsFoolCalibrationMode, Delta_t comes directly from the temperature averages and
            // skips the slope division.
            if(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsFoolCalibrationMode)
            {
                Delta_t = UUTTemperatureAverage - RefTemperatureAverage;
            }
            else
            {
                // For example, Delta_e = 0.012 with NominalUUTDC = 0.04 gives Delta_t = 0.3. A
                // zero slope produces Infinity or NaN through double division, not an exception.
                Delta_t = CalculatorWithDigitsRound.RoundDouble(Delta_e / NominalUUTDC, tDigits_T);
            }
            // For example, SetPoint 100 and Delta_t 0.3 give t = 100.3.
            t = Delta_t + SetPoint;
            // The correction is the opposite sign of the deviation.
            Corrected_t = -Delta_t;
            // Passes when Delta_t, as a temperature in the set point's unit, falls inside the
            // tolerance span.
            Passed = tolerance.Contains_Span(new Temperature(Delta_t, temperatureSetPoint.Unit));
            return true;
        }
    }

    /// <summary>
    /// Concrete set point type that adds nothing to TemperatureIndicatorSetPointDataBase. All
    /// behaviour comes from the base.
    /// </summary>
    [Serializable]
    public class TemperatureIndicatorSetPointRefData : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// Passes the point, test data and trip type straight to the base constructor.
        /// </summary>
        public TemperatureIndicatorSetPointRefData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }
    }
}
