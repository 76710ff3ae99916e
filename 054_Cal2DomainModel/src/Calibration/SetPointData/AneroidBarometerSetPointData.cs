/*
 * Holds the readings and derived results for one aneroid barometer calibration point, plus a small
 * value type for trip direction. Each numeric property has a formatted string twin that its setter
 * refreshes, so callers set numbers and read strings for display. The usual order is
 * AssignmentData to pull typed strings into numbers, then ValidData to check that required inputs
 * are not NaN, then Calculate to derive the reference, the corrected DUT value and the error. One
 * subclass drops the corrections. The other interpolates an extra correction from final results
 * stored on the shared test data, which AneroidBarometerSetPointFinalResult groups by cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Enum-like value with three fixed instances whose identity is the ID alone. Because it is a
    /// struct, the static properties return copies, so setting ID or Name on a returned value does
    /// not change the shared instance. default(SetPointDataTripType) has ID 0 and a null Name, and
    /// it compares equal to None.
    /// </summary>
    [Serializable]
    public struct SetPointDataTripType
    {
        private static readonly SetPointDataTripType _None;
        private static SetPointDataTripType _Asc;
        private static SetPointDataTripType _Desc;

        /// <summary>
        /// Names are looked up once, when the type is first used, so they follow the language that
        /// is active at that moment.
        /// </summary>
        static SetPointDataTripType()
        {
            _None = new SetPointDataTripType(0, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SETPOINTDATA_TRIPTYPE_NONE"));
            _Asc = new SetPointDataTripType(1, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SETPOINTDATA_TRIPTYPE_ASC"));
            _Desc = new SetPointDataTripType(2, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SETPOINTDATA_TRIPTYPE_DESC"));
        }

        private SetPointDataTripType(byte id, string name)
        {
            _ID = id;
            _Name = name;
        }

        /// <summary>
        /// Builds a new list on each call, in ID order 0, 1, 2. Parse searches this list.
        /// </summary>
        public static List<SetPointDataTripType> GetData()
        {
            List<SetPointDataTripType> data = new List<SetPointDataTripType>
            {
                None,
                Asc,
                Desc
            };
            return data;
        }

        public static SetPointDataTripType None
        {
            get { return _None; }
        }

        public static SetPointDataTripType Asc
        {
            get { return _Asc; }
        }

        public static SetPointDataTripType Desc
        {
            get { return _Desc; }
        }

        private byte _ID;

        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Only ID is compared and Name is ignored, so two values with the same ID but differently
        /// localized names are equal.
        /// </summary>
        public static bool operator ==(SetPointDataTripType r1, SetPointDataTripType r2)
        {
            return r1.ID == r2.ID;
        }

        public static bool operator !=(SetPointDataTripType r1, SetPointDataTripType r2)
        {
            return r1.ID != r2.ID;
        }

        /// <summary>
        /// Any object that is not a boxed SetPointDataTripType, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SetPointDataTripType)
            {
                return ((SetPointDataTripType)obj).ID == ID;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first listed value whose ID matches, or None for any unmatched byte. For
        /// example, Parse(2) gives Desc and Parse(7) gives None.
        /// </summary>
        public static SetPointDataTripType Parse(byte id)
        {
            var result = from s in GetData() where s.ID == id select s;
            if (result == null)
            {
                return None;
            }
            else
            {
                var retArr = result.ToArray();
                return retArr.Length == 0 ? None : retArr[0];
            }
        }
    }

    /// <summary>
    /// A single reading at one calibration point. Every double starts as NaN and every string as
    /// empty, and ValidData treats NaN as missing input.
    /// </summary>
    [Serializable]
    public class AneroidBarometerSetPointData : SetPointDataBase
    {
        public AneroidBarometerSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
        }

        public new TestDataBase TestData
        {
            get { return base.TestData; }
            set { base.TestData = value; }
        }

        /// <summary>
        /// Each numeric setter formats the value into its string twin before storing the number.
        /// Reference-side values use ReferenceDecimalDigits and DUT-side values use
        /// UUTDecimalDigits. The string therefore changes before the number does, and TestData must
        /// be non-null or the setter throws.
        /// </summary>
        private double _RefIndication = Double.NaN;

        public double RefIndication
        {
            get { return _RefIndication; }
            set
            {
                RefIndicationString = TestData.DoubleValueToStringValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _RefIndication, value, () => RefIndication);
            }
        }

        private string _RefIndicationString = string.Empty;

        /// <summary>
        /// This string, DUTIndicationString and TemperatureValueString have public setters and are
        /// the ones AssignmentData parses back. Edits to them reach the numbers only after
        /// AssignmentData runs.
        /// </summary>
        public string RefIndicationString
        {
            get { return _RefIndicationString; }
            set { SetPropertyValue(ref _RefIndicationString, value, () => RefIndicationString); }
        }

        private double _RefCorrection = Double.NaN;

        public double RefCorrection
        {
            get { return _RefCorrection; }
            set
            {
                RefCorrectionString = TestData.DoubleValueToStringValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _RefCorrection, value, () => RefCorrection);
            }
        }

        private string _RefCorrectionString = string.Empty;

        public string RefCorrectionString
        {
            get { return _RefCorrectionString; }
            private set { SetPropertyValue(ref _RefCorrectionString, value, () => RefCorrectionString); }
        }

        /// <summary>
        /// Derived in Calculate as RefIndication plus RefCorrection, so NaN in either input gives
        /// NaN here.
        /// </summary>
        private double _RefValue = Double.NaN;

        public double RefValue
        {
            get { return _RefValue; }
            set
            {
                RefValueString = TestData.DoubleValueToStringValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _RefValue, value, () => RefValue);
            }
        }

        private string _RefValueString = string.Empty;

        public string RefValueString
        {
            get { return _RefValueString; }
            private set { SetPropertyValue(ref _RefValueString, value, () => RefValueString); }
        }

        private double _DUTIndication = Double.NaN;

        public double DUTIndication
        {
            get { return _DUTIndication; }
            set
            {
                DUTIndicationString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DUTIndication, value, () => DUTIndication);
            }
        }

        private string _DUTIndicationString = string.Empty;

        public string DUTIndicationString
        {
            get { return _DUTIndicationString; }
            set { SetPropertyValue(ref _DUTIndicationString, value, () => DUTIndicationString); }
        }

        private double _TemperatureCoefficientCorrection = Double.NaN;

        public double TemperatureCoefficientCorrection
        {
            get { return _TemperatureCoefficientCorrection; }
            set
            {
                TemperatureCoefficientCorrectionString = TestData.DoubleValueToStringValue(value, 2);
                // The number is replaced by the value parsed from its two-digit string, so the
                // value Calculate uses matches the displayed text. If TryParseFrom fails, the
                // unrounded value is kept, and NaN skips the round-trip entirely.
                if (!double.IsNaN(value))
                {
                    double y = value;
                    value = TestData.TryParseFrom(TemperatureCoefficientCorrectionString, out y) ? y : value;
                }
                SetPropertyValue(ref _TemperatureCoefficientCorrection, value, () => TemperatureCoefficientCorrection);
            }
        }

        private string _TemperatureCoefficientCorrectionString = string.Empty;

        public string TemperatureCoefficientCorrectionString
        {
            get { return _TemperatureCoefficientCorrectionString; }
            private set { SetPropertyValue(ref _TemperatureCoefficientCorrectionString, value, () => TemperatureCoefficientCorrectionString); }
        }

        /// <summary>
        /// Derived in Calculate. The supplementary subclass adds its interpolated correction on top
        /// of this value.
        /// </summary>
        private double _DUTValue = Double.NaN;

        public double DUTValue
        {
            get { return _DUTValue; }
            set
            {
                DUTValueString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DUTValue, value, () => DUTValue);
            }
        }

        private string _DUTValueString = string.Empty;

        public string DUTValueString
        {
            get { return _DUTValueString; }
            private set { SetPropertyValue(ref _DUTValueString, value, () => DUTValueString); }
        }

        private double _TemperatureValue = Double.NaN;

        public double TemperatureValue
        {
            get { return _TemperatureValue; }
            set
            {
                // Temperature is always formatted with one decimal, matching the one-digit
                // rounding in AssignmentData.
                TemperatureValueString = TestData.DoubleValueToStringValue(value, 1);
                SetPropertyValue(ref _TemperatureValue, value, () => TemperatureValue);
            }
        }

        private string _TemperatureValueString = string.Empty;

        public string TemperatureValueString
        {
            get { return _TemperatureValueString; }
            set { SetPropertyValue(ref _TemperatureValueString, value, () => TemperatureValueString); }
        }

        private double _BarometricError = Double.NaN;

        public double BarometricError
        {
            get { return _BarometricError; }
            set
            {
                BarometricErrorString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _BarometricError, value, () => BarometricError);
            }
        }

        private string _BarometricErrorString = string.Empty;

        public string BarometricErrorString
        {
            get { return _BarometricErrorString; }
            private set { SetPropertyValue(ref _BarometricErrorString, value, () => BarometricErrorString); }
        }

        private double _AltitudeCorrection = Double.NaN;

        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set
            {
                AltitudeCorrectionString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AltitudeCorrection, value, () => AltitudeCorrection);
            }
        }

        private string _AltitudeCorrectionString = string.Empty;

        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            private set
            {
                SetPropertyValue(ref _AltitudeCorrectionString, value, () => AltitudeCorrectionString);
            }
        }

        /// <summary>
        /// Derives, in order, RefValue, the comparison reference, AltitudeCorrection,
        /// TemperatureCoefficientCorrection, DUTValue and BarometricError. Later steps read
        /// properties set by earlier ones, so the order matters. NaN inputs propagate into the
        /// results instead of failing, and the method returns true in every case, so ValidData is
        /// the gate.
        /// </summary>
        public override bool Calculate()
        {
            RefValue = RefIndication + RefCorrection;

            // True when 2007 or 2024 test data uses the SystemPressureError method. In that case
            // the error is measured against the nominal set point instead of the measured
            // RefValue.
            bool isJJG_2007_CalFull = false;
            if (TestData is JJG272_2007_TestData)
            {
                isJJG_2007_CalFull = (TestData as JJG272_2007_TestData).CalculationMethod ==
                                CalculationMethod.SystemPressureError;
            }
            else if (TestData is JJG272_2024_TestData)
            {
                isJJG_2007_CalFull = (TestData as JJG272_2024_TestData).CalculationMethod ==
                                CalculationMethod.SystemPressureError;
            }
            double aneroidRefIndicationValue = isJJG_2007_CalFull ? CalibrationPoint.SetPoint : RefValue;

            // Assumes the profile is an AneroidBarometerCalibrationProfile and the UUT info is a
            // PressureGaugeInfo. Otherwise the as-cast gives null and the member access below
            // throws.
            var cal = TestData.Profile as AneroidBarometerCalibrationProfile;
            if (!cal.IsEnableAltitudeCorrection)
            {
                // With the correction disabled, the value is zero at DUT precision, so it drops
                // out of DUTValue.
                AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, TestData.UUTDecimalDigits);
            }
            else
            {
                double temperatureValue = TemperatureValue;

                // The correction depends on the chosen reference, the gauge range unit name and
                // the current temperature.
                double value = cal.CalAltitudeDiffCorrectionValue(aneroidRefIndicationValue, (TestData.UUTInfo as PressureGaugeInfo).Range.Unit.Name, temperatureValue);
                AltitudeCorrection = DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits);
            }

            // For test data of neither version, isAneroidBarograph stays false and
            // TemperatureCoefficientCorrection keeps its prior value. After a clear that value is
            // NaN, which then makes DUTValue NaN.
            bool isAneroidBarograph = false;
            var testData2007 = TestData as JJG272_2007_TestData;
            if (testData2007 != null)
            {
                isAneroidBarograph = testData2007.FullDUTInfo.AneroidBarometerType.IsAneroidBarograph;
                TemperatureCoefficientCorrection = TemperatureValue * testData2007.TemperatureCoefficient;
            }
            else
            {
                var testData2024 = TestData as JJG272_2024_TestData;
                if (testData2024 != null)
                {
                    isAneroidBarograph = testData2024.FullDUTInfo.AneroidBarometerType.IsAneroidBarograph;
                    TemperatureCoefficientCorrection = TemperatureValue * testData2024.TemperatureCoefficient;
                }
            }

            // Barographs leave out the temperature coefficient term, even though it is still
            // computed above. Example: indication 1000.0, altitude correction 0.3, and temperature
            // 20.0 with coefficient 0.01 give a correction of 0.2 and a DUTValue of 1000.5.
            // Against a reference of 1001.0, the error is 0.5.
            if (!isAneroidBarograph)
            {
                DUTValue = DUTIndication + AltitudeCorrection + TemperatureCoefficientCorrection;
            }
            else
            {
                DUTValue = DUTIndication + AltitudeCorrection;
            }

            // The error is reference minus DUT, so a positive error means the DUT reads below the
            // reference.
            BarometricError = aneroidRefIndicationValue - DUTValue;

            return true;
        }

        /// <summary>
        /// Sets IsValidData to false first, so every early return leaves it false, and returns
        /// false when TestData is null. Otherwise it collects the inputs required for this
        /// configuration and fails if any is NaN. Derived values are not checked.
        /// </summary>
        public override bool ValidData()
        {
            IsValidData = false;
            if (TestData == null) return false;
            List<double> rTestData = new List<double>()
                {
                    RefIndication
                    , RefCorrection
                    , DUTIndication
                };

            // 非空盒气压计录器时需要温度计测量值
            if (TestData is JJG272_2007_TestData)
            {
                if (!(TestData as JJG272_2007_TestData).FullDUTInfo.AneroidBarometerType.IsAneroidBarograph)
                {
                    rTestData.Add(TemperatureValue);
                }
            }
            else if (TestData is JJG272_2024_TestData)
            {
                if (!(TestData as JJG272_2024_TestData).FullDUTInfo.AneroidBarometerType.IsAneroidBarograph)
                {
                    rTestData.Add(TemperatureValue);
                }
            }

            // 如果过是手动输入封闭气体温度系数, 还需要输入该数据
            var cal = TestData.Profile as AneroidBarometerCalibrationProfile;
            // The coefficient lives on the shared test data, not on this point, so a missing
            // manual entry makes this check fail for any point that shares that test data.
            if (cal.IsManualInputTemperatureCoefficient)
            {
                if (TestData is JJG272_2007_TestData)
                {
                    rTestData.Add((TestData as JJG272_2007_TestData).TemperatureCoefficient);
                }
                else if (TestData is JJG272_2024_TestData)
                {
                    rTestData.Add((TestData as JJG272_2024_TestData).TemperatureCoefficient);
                }
            }

            if (PressureDataCalculator.ContainNaN(rTestData)) return false;

            IsValidData = true;
            return true;
        }

        /// <summary>
        /// Assignment chains run right to left, so each numeric setter receives NaN and regenerates
        /// its string. The string chain that follows then forces those strings to empty. Swapping
        /// the two statements would leave whatever text the formatter produces for NaN in place.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            double doubleDefault;

            TemperatureValue = TemperatureCoefficientCorrection = DUTIndication = RefValue = RefCorrection = RefIndication = BarometricError = DUTValue = doubleDefault = double.NaN;
            TemperatureValueString = TemperatureCoefficientCorrectionString = DUTIndicationString = RefValueString = RefCorrectionString = RefIndicationString = BarometricErrorString = DUTValueString = string.Empty;
        }

        /// <summary>
        /// Copies the three user-editable strings into their numbers, rounded to the digit counts
        /// the setters format with. A string that Double.TryParse rejects under the current
        /// culture, such as an empty one, leaves the number unchanged. Setting each number then
        /// rewrites its string in normalized form.
        /// </summary>
        public override void AssignmentData()
        {
            Double reT;
            if (Double.TryParse(RefIndicationString, out reT))
            {
                RefIndication = DecimalDigitsRound.RoundDouble(reT, TestData.ReferenceDecimalDigits);
            }
            if (Double.TryParse(TemperatureValueString, out reT))
            {
                TemperatureValue = DecimalDigitsRound.RoundDouble(reT, 1);
            }
            if (Double.TryParse(DUTIndicationString, out reT))
            {
                DUTIndication = DecimalDigitsRound.RoundDouble(reT, TestData.UUTDecimalDigits);
            }

        }
    }

    /// <summary>
    /// Variant for temperature coefficient points. The error is plain RefValue minus DUTIndication,
    /// with no altitude correction, temperature correction or set-point substitution.
    /// </summary>
    [Serializable]
    public class AneroidBarometerTemperatureCoefficientSetPointData : AneroidBarometerSetPointData
    {
        public AneroidBarometerTemperatureCoefficientSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        { }

        public override bool Calculate()
        {
            RefValue = RefIndication + RefCorrection;

            BarometricError = RefValue - DUTIndication;
            return true;
        }

        /// <summary>
        /// Unlike the base check, temperature is required whatever the barometer type, and no
        /// manual coefficient is checked.
        /// </summary>
        public override bool ValidData()
        {
            IsValidData = false;
            if (TestData == null) return false;
            List<double> rTestData = new List<double>()
                {
                    RefIndication
                    , RefCorrection
                    , DUTIndication
                    , TemperatureValue
                };
            if (PressureDataCalculator.ContainNaN(rTestData)) return false;

            IsValidData = true;
            return true;
        }
    }

    /// <summary>
    /// Variant that adds a correction, interpolated from the stored final results, on top of the
    /// base calculation.
    /// </summary>
    [Serializable]
    public class AneroidBarometerSupplementaryCorrectionValueSetPointData : AneroidBarometerSetPointData
    {
        public AneroidBarometerSupplementaryCorrectionValueSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        { }

        /// <summary>
        /// Unlike the base fields, these start at 0 and null rather than NaN, until a calculation
        /// or clear sets them.
        /// </summary>
        private double _BarometricCorrection;

        public double BarometricCorrection
        {
            get { return _BarometricCorrection; }
            set
            {
                BarometricCorrectionString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _BarometricCorrection, value, () => BarometricCorrection);
            }
        }

        private string _BarometricCorrectionString;

        public string BarometricCorrectionString
        {
            get { return _BarometricCorrectionString; }
            set { SetPropertyValue(ref _BarometricCorrectionString, value, () => BarometricCorrectionString); }
        }

        private double _SupplementaryDUTValue;

        public double SupplementaryDUTValue
        {
            get { return _SupplementaryDUTValue; }
            set
            {
                SupplementaryDUTValueString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _SupplementaryDUTValue, value, () => SupplementaryDUTValue);
            }
        }

        private string _SupplementaryDUTValueString;

        public string SupplementaryDUTValueString
        {
            get { return _SupplementaryDUTValueString; }
            set { SetPropertyValue(ref _SupplementaryDUTValueString, value, () => SupplementaryDUTValueString); }
        }

        private double _SupplementaryCorrectionBarometricError = Double.NaN;

        public double SupplementaryCorrectionBarometricError
        {
            get { return _SupplementaryCorrectionBarometricError; }
            set
            {
                SupplementaryCorrectionBarometricErrorString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _SupplementaryCorrectionBarometricError, value, () => SupplementaryCorrectionBarometricError);
            }
        }

        private string _SupplementaryCorrectionBarometricErrorString = string.Empty;

        public string SupplementaryCorrectionBarometricErrorString
        {
            get { return _SupplementaryCorrectionBarometricErrorString; }
            private set { SetPropertyValue(ref _SupplementaryCorrectionBarometricErrorString, value, () => SupplementaryCorrectionBarometricErrorString); }
        }

        /// <summary>
        /// Runs the full base calculation first, so RefValue and DUTValue are current before the
        /// extra correction is added.
        /// </summary>
        public override bool Calculate()
        {
            if (!base.Calculate()) return false;

            // Reset to zero so that, with fewer than two stored results, SupplementaryDUTValue
            // equals DUTValue.
            BarometricCorrection = 0;

            double currentRefValue = RefValue;

            /* 修正值计算
                *1 各组压力上行、下行平均值与本次测量的压力值之差的绝对值，拥有最小绝对值的一组为第一组数据，拥有第二小绝对值的一组为第二组数据。
                *2 修正值=（第二组数据的基本示值误差的平均值-第一组数据的基本示值误差的平均值）/（第二组数据的压力上行、下行平均值-第一组数据的
                * 压力上行、下行平均值）×（本次测量的压力值-第一组数据的压力上行、下行平均值）+第一组数据的基本示值误差的平均值。
             */
            ObservableCollection<AneroidBarometerSetPointFinalResult> allData = new ObservableCollection<AneroidBarometerSetPointFinalResult>();

            // Only 2007 and 2024 test data provide stored results. Any other type leaves the
            // collection empty.
            var jjgTestData1007 = TestData as JJG272_2007_TestData;
            if (jjgTestData1007 != null)
            {
                allData = jjgTestData1007.SetPointResult;
            }
            else
            {
                var jjgTestData2024 = TestData as JJG272_2024_TestData;
                if (jjgTestData2024 != null)
                {
                    allData = jjgTestData2024.SetPointResult;
                }
            }

            // Orders stored results by the distance between this RefValue and the mean of their
            // first cycle's ascending and descending reference values, then keeps the two nearest.
            // OrderBy is stable, so ties keep collection order. Each result needs a first cycle,
            // because CycleData1 is null otherwise and the lambda throws.
            List<AneroidBarometerSetPointFinalResult> currentFinalResults =
                allData.OrderBy(
                        fr =>
                            {
                                var lists = new List<double>
                                    {
                                        fr.CycleData1.AscSetPointData.RefValue,
                                        fr.CycleData1.DescSetPointData.RefValue
                                    };
                                var averValue = lists.Average();
                                return Math.Abs(currentRefValue - averValue);
                            })
                    .Take(2).ToList();

            // Linear interpolation through the two nearest points. Example: nearest mean 1000 with
            // average error 0.2, next mean 1010 with 0.4, and current reference 1004 give
            // (0.4-0.2)/(1010-1000)*(1004-1000)+0.2 = 0.28. If both means are equal, the division
            // yields infinity or NaN, which flows into the results.
            if (currentFinalResults.Count >= 2)
            {
                var currentFinalResult1 = currentFinalResults.ElementAt(0);
                var currentFinalResult2 = currentFinalResults.ElementAt(1);

                double currentFinalResult1AverageBarometricError = currentFinalResult1.CycleData1.AverageBarometricError;
                double currentFinalResult2AverageBarometricError = currentFinalResult2.CycleData1.AverageBarometricError;

                double dDeltaBarometricError = currentFinalResult2AverageBarometricError -
                                               currentFinalResult1AverageBarometricError;
                double currentFinalResult1AverageBarometricErrorAverRef =
                    (currentFinalResult1.CycleData1.AscSetPointData.RefValue +
                     currentFinalResult1.CycleData1.DescSetPointData.RefValue) / 2;
                double currentFinalResult2AverageBarometricErrorAverRef =
                    (currentFinalResult2.CycleData1.AscSetPointData.RefValue +
                     currentFinalResult2.CycleData1.DescSetPointData.RefValue) / 2;
                double dDeltaDianAverRef =
                    currentFinalResult2AverageBarometricErrorAverRef - currentFinalResult1AverageBarometricErrorAverRef;
                double dCurrentStandardPressDeltaAverageBarometricErrorAverRef =
                    currentRefValue - currentFinalResult1AverageBarometricErrorAverRef;
                BarometricCorrection = dDeltaBarometricError / dDeltaDianAverRef *
                                           dCurrentStandardPressDeltaAverageBarometricErrorAverRef +
                                       currentFinalResult1AverageBarometricError;
            }

            // Uses RefValue, not the set point the base may have chosen for BarometricError, so
            // the two errors can differ in reference as well as in correction.
            SupplementaryDUTValue = DUTValue + BarometricCorrection;
            SupplementaryCorrectionBarometricError = RefValue - SupplementaryDUTValue;
            return true;
        }

        /// <summary>
        /// Chains run right to left, so BarometricCorrection is cleared first. Numbers are set
        /// before strings because each numeric setter rewrites its string.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            double doubleDefault;
            SupplementaryDUTValue = SupplementaryCorrectionBarometricError = doubleDefault = BarometricCorrection = double.NaN;
            string stringDefault;
            SupplementaryDUTValueString = SupplementaryCorrectionBarometricErrorString = stringDefault = BarometricCorrectionString = string.Empty;
        }
    }

    /// <summary>
    /// Groups the round-trip readings taken at one set point, one entry per cycle, and forwards
    /// calculate, validate and clear to each of them.
    /// </summary>
    [Serializable]
    public class AneroidBarometerSetPointFinalResult : SetPointFinalResult
    {

        public AneroidBarometerSetPointFinalResult(TestDataBase testData)
        {
            TestData = testData;
            SetPointDataList = new ObservableCollection<RoundTripAneroidBarometerSetPointData>();
        }

        public new TestDataBase TestData
        {
            get { return base.TestData; }
            set { base.TestData = value; }
        }

        private ObservableCollection<RoundTripAneroidBarometerSetPointData> _SetPointDataList;

        public ObservableCollection<RoundTripAneroidBarometerSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            private set { SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList); }
        }

        /// <summary>
        /// Returns null instead of throwing for a null list or for an index outside 0 to Count-1.
        /// </summary>
        public RoundTripAneroidBarometerSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null
                || cycleIndex < 0
                || cycleIndex >= SetPointDataList.Count) return null;

            return SetPointDataList[cycleIndex];
        }

        public RoundTripAneroidBarometerSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// The first cycle, which the supplementary correction reads. It is null when no cycle has
        /// been added.
        /// </summary>
        public RoundTripAneroidBarometerSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        /// <summary>
        /// Every item is calculated even after one fails, so all cycles are refreshed. The result
        /// is false if any item failed.
        /// </summary>
        public override bool Calculate()
        {
            int errorCount = 0;
            foreach (RoundTripAneroidBarometerSetPointData item in SetPointDataList)
            {
                if (!item.Calculate())
                {
                    errorCount++;
                }
            }

            if (errorCount > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// All stops at the first invalid item, so later items are not validated and keep their
        /// previous IsValidData. An empty list counts as valid.
        /// </summary>
        public override bool ValidData()
        {
            IsValidData = false;
            bool result = SetPointDataList.All(d => d.ValidData());
            IsValidData = result;
            return result;
        }

        /// <summary>
        /// Clears every cycle, then resets the pass verdict to null.
        /// </summary>
        public override void ClearTestData()
        {
            foreach (var item in SetPointDataList)
            {
                item.ClearTestData();
            }
            Passed = null;
        }
    }
}
