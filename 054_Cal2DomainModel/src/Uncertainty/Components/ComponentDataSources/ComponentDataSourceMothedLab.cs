/*
 * Computes the values of individual uncertainty components for a calibration record, with one
 * static method per component. Each method returns a double and reports that value's unit through
 * the ref unitString argument. Inputs come from three places: the record's test data (set-point
 * results, test items, fitted line parameters), the unit-under-test info, and the technical
 * indicators of lab devices, which are looked up by name through TechnicalIndicatorManager. The
 * methods share no state, but several build on each other: ratios and reciprocals reuse the
 * electric-signal methods, HeightEffect multiplies the private profile helpers, and the humidity
 * error methods call the dewpoint tolerance methods. Almost every method wraps its work in a try
 * with an empty catch, so missing data or a failed cast yields a fallback value, mostly 0, instead
 * of an exception.
 */
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures;
using CollectionExtensions = Cal2.Core.Extensions.CollectionExtensions;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Cal2.DomainModel.Uncertainty.Helpers;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using System.Text.RegularExpressions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state and can run in any order.
    /// Most public methods take the same trailing parameters (setpoint, setpointunit,
    /// setpointIndex, ref unitString) after either a CalibrationRecord or a UUTBaseInfo. unitString
    /// is an output naming the unit of the returned number. Several methods leave it untouched on
    /// some paths, and on those paths the caller sees whatever text it passed in.
    /// </summary>
    public class ComponentDataSourceMothedLab
    {
        /// <summary>
        /// Looks up the reference device that the temperature test data assigns to this set point,
        /// picks the converter that matches its temperature-sensor technical indicator, and returns
        /// that converter's DC value at the set point. unitString becomes the indicator's
        /// ElectricySignalUnit display text, a slash, then setpointunit, but only once an indicator
        /// is found. On every earlier miss the caller's unitString is kept and 0 is returned.
        /// setpointIndex is not read.
        /// </summary>
        public static double REFDifferentialElectricSignal(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                // Unit.Parse runs inside the try, so an unparsable setpointunit ends in the catch
                // and the method returns 0.
                var point = new Temperature(setpoint, Unit.Parse(setpointunit));
                // Only TemperatureTestData carries reference assignments here. Any other test-data
                // type, or a null TestData, makes the cast yield null and the method fall through
                // to 0.
                TemperatureTestData data = record.TestData as TemperatureTestData;
                if (data != null)
                {
                    // GetTemperatureReference selects the reference device by the set-point
                    // temperature; a null result means no reference is assigned, and the method
                    // returns 0.
                    var device = data.GetTemperatureReference(point);
                    if (device != null)
                    {
                        var tsti = device.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        if (tsti != null)
                        {
                            // The converter is chosen from the sensor indicator itself, so two
                            // reference devices with different sensor types give different DC
                            // values for the same point.
                            TSensorConverterBase conversion = TSensorConverterHelper.GetReferenceSensorConversion(tsti);
                            // The unit string is written before DC is evaluated, so if DC throws,
                            // the caller keeps this new unit text alongside the 0 fallback.
                            unitString = tsti.ElectricySignalUnit.Display + "/" + setpointunit;
                            return conversion.DC(point);
                        }
                    }
                }
            }
            catch { }
            // Reached on any missing link in the chain of test data, reference device and sensor
            // indicator, or after an exception.
            return 0;
        }

        /// <summary>
        /// Returns the reciprocal of REFDifferentialElectricSignal; for example, 0.04 gives 25.
        /// Magnitudes of 1e-7 or less, which include that method's 0 fallback, give 0 instead of a
        /// huge or infinite value. unitString stays as REFDifferentialElectricSignal set it, so it
        /// still reads signal-unit/set-point-unit rather than the inverse.
        /// </summary>
        public static double REFDifferentialElectricSignalReciprocal(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                double tmp = REFDifferentialElectricSignal(record, setpoint, setpointunit, setpointIndex, ref unitString);
                if (Math.Abs(tmp) > 0.0000001)
                {
                    return 1 / tmp;
                }
                else
                {
                    return 0;
                }

            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Divides the UUT signal by the reference signal and flips the sign: a UUT value of 0.010
        /// and a reference value of 0.004 give -2.5. Both helpers write unitString in turn. The
        /// reference call runs second, so its unit text is the one left when it reaches its
        /// assignment; otherwise the UUT unit text remains.
        /// </summary>
        public static double UUTDifferentialElectricSignalRefDutRatio(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                double tmpU = UUTDifferentialElectricSignal(record.UUTInfo, setpoint, setpointunit, setpointIndex, ref unitString);
                double tmpV = REFDifferentialElectricSignal(record, setpoint, setpointunit, setpointIndex, ref unitString);
                // A reference value within 1e-7 of zero, including its 0 fallback, skips the
                // division and the method returns 0.
                if (Math.Abs(tmpV) > 0.0000001)
                {
                    return tmpU / tmpV * -1;
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Builds a value from the UUT's cool-end readings. It averages all
        /// CoolEndUUTTemperatureData values stored in TC set-point items at this set point. For TC
        /// UUTs other than STDSTCInfo it then returns the subtype converter's DC value at that
        /// average, taken as °C. For STDSTCInfo the average is not used; the STC_S_Converter is
        /// evaluated at the set point instead. Non-TC UUTs get unitString set and return 0.
        /// </summary>
        public static double UUTDifferentialElectricSignalCool(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                double averageValue = 0.0;
                TemperatureTestData data = record.TestData as TemperatureTestData;
                if (data != null)
                {
                    // Only the first test item of type TemperatureIndicatorTestDataItemBase is
                    // searched; later items of the same type are ignored.
                    var indicatorsDataItem = data.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                    if (indicatorsDataItem != null && indicatorsDataItem.SetPointDatas != null)
                    {
                        // Set points are matched by exact double equality, so a stored 99.9999
                        // does not match a requested 100.
                        var setpointData = indicatorsDataItem.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                        // Each matched set-point entry is itself enumerable as
                        // TemperatureDUTSetPointDataBase items, which are copied into a list
                        // before filtering.
                        var setpointDatas = setpointData.Select<TemperatureDUTSetPointDataBase, TemperatureDUTSetPointDataBase>(t => t).ToList();
                        ObservableCollection<SetPointDataValue> datasSource = new ObservableCollection<SetPointDataValue>();
                        foreach (var item in setpointDatas)
                        {
                            // Only TCSetPointDataBase items contribute readings; other set-point
                            // data kinds are skipped without error.
                            if (item is TCSetPointDataBase)
                            {
                                if ((item as TCSetPointDataBase).CoolEndUUTTemperatureData != null && (item as TCSetPointDataBase).CoolEndUUTTemperatureData.Count > 0)
                                {
                                    // The CollectionExtensions alias is called explicitly to
                                    // append a whole collection to the ObservableCollection, which
                                    // has no AddRange of its own.
                                    CollectionExtensions.AddRange(datasSource, (item as TCSetPointDataBase).CoolEndUUTTemperatureData);
                                }
                            }
                        }

                        // With no readings, averageValue stays 0.0 and the non-STDSTC branch below
                        // converts 0 °C.
                        if (datasSource != null && datasSource.Count > 0)
                        {
                            // The average goes through CalculatorWithDigitsRound with the test
                            // data's UUTDecimalDigits_T, so the converted value depends on that
                            // digit setting.
                            averageValue = CalculatorWithDigitsRound.AverageWithDigitsRound(datasSource.Select(t => t.Value), data.UUTDecimalDigits_T);
                        }
                    }
                }

                // Written after the readings are gathered, so it is set even when none were found.
                // GetOutputRangeUnit supplies the unit before the slash.
                unitString = record.UUTInfo.GetOutputRangeUnit() + "/" + setpointunit;
                if (record.UUTInfo.UUTType.IsTC())
                {
                    if (record.UUTInfo is STDSTCInfo)
                    {
                        // A fresh STCTechnicalIndicator is passed, not one taken from a device, so
                        // the result depends only on the set point and setpointunit.
                        STC_S_Converter conversion = new STC_S_Converter(new STCTechnicalIndicator(), 1e-07);
                        double outputValue = conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        return outputValue;
                    }
                    else
                    {
                        TCConverterBase conversion = TSensorConverterHelper.GetTCConversion(record.UUTInfo.SubUUTType.UUTTypeID);
                        // The average is always wrapped as °C here, regardless of setpointunit.
                        double outputValue = conversion.DC(new Temperature(averageValue, TemperatureUnit.C));
                        return outputValue;
                    }
                }

            }
            catch { }

            return 0;
        }


        #region Setpoint

        /// <summary>
        /// Returns the set point unchanged with its own unit; for example, 100 and "℃" give 100
        /// with unitString "℃". Nothing in the try can throw, so the 0 return is not reached.
        /// </summary>
        public static double SetPoint(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;
                return setpoint;
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Multiplies the height difference, medium density and gravity acceleration taken from the
        /// pressure profile, treats the product as pascals and converts it to setpointunit.
        /// Example: a profile DeltaH of 50 becomes 0.5; with density 1000 and gravity 9.8 the
        /// product is 4900 Pa, which is 4.9 when setpointunit is kPa. When the profile enables
        /// altitude correction, all three helpers return 0, so the result is 0.
        /// </summary>
        public static double HeightEffect(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                // Set before the helpers run. None of them writes unitString, so it stays
                // setpointunit.
                unitString = setpointunit;
                double value = DeltaH(record, setpoint, setpointunit, setpointIndex, ref unitString) *
                               MediumDensity(record, setpoint, setpointunit, setpointIndex, ref unitString) *
                               GravityAcceleration(record, setpoint, setpointunit, setpointIndex, ref unitString);
                // PressureUnit.Parse runs inside the try, so an unknown setpointunit leads to the
                // 0 fallback.
                double pressureValue = Pressure.ConvertTo(new Pressure(value, "Pa"), PressureUnit.Parse(setpointunit)).P;
                return pressureValue;
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// When the calibration info marks the environment as a range, returns half the width of
        /// the environment temperature range times the set point: Up 23, Down 17 and set point 100
        /// give 3 × 100 = 300. Otherwise, or on any exception, it returns 0. unitString is the
        /// set-point unit text followed directly by the display text of °C, with no separator.
        /// </summary>
        public static double TemperaturEeffect(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit + TemperatureUnit.C.Display;
                double tmp2;
                if (record.CalibrationInfo.IsEnvironmentRange)
                {
                    // Up and Down are used as plain numbers, so the half-width is in whatever unit
                    // the environment range holds.
                    double delt = (record.CalibrationInfo.EnvitonmentTemperatureRange.Up - record.CalibrationInfo.EnvitonmentTemperatureRange.Down) / 2;

                    tmp2 = delt * setpoint;
                    return tmp2;
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Returns the fitted line parameter b of a pressure-sensor test. The UUT's SensorWorkLine
        /// decides between the endpoint-translation value and the least-squares value.
        /// JJG860_2015_TestData is checked first, then ISO17025_PressureSensor_TestData. A NaN b
        /// falls through to the final 0. unitString is never written.
        /// </summary>
        public static double CycleSensitivity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                #region JJG860_2015压力传感器关键参数偏移量计算

                JJG860_2015_TestData jJG800_2015_TestData = record.TestData as JJG860_2015_TestData;
                if (jJG800_2015_TestData != null)
                {
                    // The as-cast gives null for UUT kinds other than PressureSensorInfo; reading
                    // SensorWorkLine then throws, and the catch returns 0.
                    var currentRecord = (record.UUTInfo as PressureSensorInfo);
                    // Any work line other than EndpointTranslationLine selects the least-squares
                    // value.
                    if (currentRecord.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                    {
                        if (!double.IsNaN(jJG800_2015_TestData.bEndPointTransationLine))
                        {
                            return jJG800_2015_TestData.bEndPointTransationLine;
                        }
                    }
                    else
                    {
                        if (!double.IsNaN(jJG800_2015_TestData.bLeastSquareLine))
                        {
                            return jJG800_2015_TestData.bLeastSquareLine;
                        }
                    }
                }

                #endregion

                #region  ISO17025 压力传感器 JJF1357-2012 B.8 温度传感器 关键参数偏移 不确定度计算
                var source1 = record.TestData as ISO17025_PressureSensor_TestData;
                if (source1 != null)
                {
                    // CalculateB runs before b is read, so this path reports values recomputed
                    // from the current data. The JJG860_2015 path above reads its stored values
                    // without recomputing.
                    source1.CalculateB();
                    var currentRecord = (record.UUTInfo as PressureSensorInfo);
                    if (currentRecord.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                    {
                        if (!double.IsNaN(source1.bEndPointTransationLine))
                        {
                            return source1.bEndPointTransationLine;
                        }
                    }
                    else
                    {
                        if (!double.IsNaN(source1.bLeastSquareLine))
                        {
                            return source1.bLeastSquareLine;
                        }
                    }
                }

                #endregion
            }
            catch { }

            return 0;
        }

        //获取海拔修正对压力测量带来的不确定度
        private static double DeltaH(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Reads the height difference from the pressure profile. With altitude correction
            // enabled it contributes 0; otherwise DeltaH is divided by 100, so 250 becomes 2.5. A
            // profile that is not a PressureCalibrationProfile yields null, throws on access, and
            // returns 0 through the catch.
            try
            {
                PressureCalibrationProfile profile = record.TestData.Profile as PressureCalibrationProfile;
                if (profile.IsEnableAltitudeCorrection)
                {
                    return 0;
                }
                else
                {
                    return profile.DeltaH / 100;
                }
            }
            catch { }

            return 0;
        }

        //获取重力加速度
        private static double GravityAcceleration(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Returns the profile's gravity acceleration unchanged, or 0 when altitude correction
            // is enabled. A zero here makes HeightEffect's whole product 0.
            try
            {
                PressureCalibrationProfile profile = record.TestData.Profile as PressureCalibrationProfile;
                if (profile.IsEnableAltitudeCorrection)
                {
                    return 0;
                }
                else
                {
                    return profile.GravityAcceleration;
                }

            }
            catch { }

            return 0;
        }

        //获取介质密度
        private static double MediumDensity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Density of the pressure medium. Enabled altitude correction returns 0 first; after
            // that, a gas medium uses the ideal-gas density and a liquid uses the profile's stored
            // MediumDensity.
            try
            {
                PressureCalibrationProfile profile = record.TestData.Profile as PressureCalibrationProfile;
                if (profile.IsEnableAltitudeCorrection)
                {
                    return 0;
                }
                // Gas density is M·P/(1000·R·T). P is the set point converted to Pa and T is the
                // profile temperature in kelvin. The 1000 turns the relative molecular mass into
                // kg/mol, so the result is in kg/m³. Example: M 29, P 101325 Pa and 20 °C (T =
                // 293.15 K) give 2938425 / 2437249 ≈ 1.206.
                if (profile.IsGasMediume)
                {
                    int M = profile.RelativeMolecularMass;//分子量
                    double R = 8.314;//理想气体的摩尔常数
                    double T = profile.TemperatureValueWithUnitC;//绝对温度T=273.15+t
                    T += 273.15;
                    // The set point itself is the pressure, so the gas density changes from one
                    // set point to the next along the calibration.
                    double P = Pressure.ConvertTo(new Pressure(setpoint, setpointunit), PressureUnit.Parse("Pa")).P;
                    // Math.Abs keeps the density positive when the set point is a negative
                    // pressure.
                    return Math.Abs(M * P / (1000 * R * T));
                }
                else
                {
                    return profile.MediumDensity;//液体密度
                }

            }
            catch { }

            return 0;
        }
        #endregion

        #region ComponentDataSource
        /// <summary>
        /// Estimates how much the reference humidity would change if the dew point were off by the
        /// dewpoint meter's tolerance. It finds the humidity set-point entry and derives the dew
        /// point (or the frost point when the dew point is below 0) from the entry's SetPoint
        /// temperature in °C and the reference average RH. It shifts that dew point up by the
        /// tolerance, converts back to RH at the same temperature, and returns RH1 - RH. unitString
        /// ends with the value the caller passed in.
        /// </summary>
        public static double DewpointErrorForHumidity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                ThermohygrometerTestData testData = record.TestData as ThermohygrometerTestData;
                if (testData != null)
                {
                    // Only the first IndicationTestItemBase in the test items is used.
                    var indicatorsDataItem = testData.TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
                    if (indicatorsDataItem != null)
                    {
                        // The entry at setpointIndex is taken when its HumiditySetPoint equals
                        // setpoint exactly; otherwise the collection is searched by value. The
                        // indexer is read before that search, so setpointIndex must still lie
                        // within the collection. With no match by value, the entry is null, the
                        // next line throws into the catch, and the method returns 0.
                        var hsetpointData = indicatorsDataItem.HumidityBindingCollection[setpointIndex].HumiditySetPoint == setpoint ? indicatorsDataItem.HumidityBindingCollection[setpointIndex] : indicatorsDataItem.HumidityBindingCollection.FirstOrDefault(t => t.HumiditySetPoint == setpoint);
                        // RH is the standard's average humidity reading for this entry, not the
                        // nominal humidity set point.
                        Double RH = hsetpointData.StandardAverageReadingValue.HumidityValue.Value;
                        // The entry's SetPoint is used as the air temperature and is always
                        // treated as °C.
                        Double TValue = hsetpointData.SetPoint;
                        Unit nnuit = TemperatureUnit.C;
                        double Td = HumidityConverter.GetDewPoint(new Selbera.Domain.Thermology.Temperature(TValue, nnuit), RH).Value;
                        // A negative dew point is replaced by the frost point computed from the
                        // same temperature and RH.
                        if (Td < 0)
                            Td = HumidityConverter.GetFrostPoint(new Selbera.Domain.Thermology.Temperature(TValue, nnuit), RH).Value;
                        // unitString is passed both as setpointunit and by reference, so
                        // DewpointMeterTolerance assigns it its own value and it stays unchanged.
                        // That method does not read the Td argument; the tolerance is simply the
                        // first number in the meter's accuracy text.
                        double tolerance = DewpointMeterTolerance(record, Td, unitString, setpointIndex, ref unitString);

                        double RH1 = HumidityConverter.GetRelativeHumidityByDewpoint(new Selbera.Domain.Thermology.Temperature(TValue, nnuit),
                            new Selbera.Domain.Thermology.Temperature(Td + tolerance, nnuit));
                        // Raising the dew point at a fixed temperature raises RH, so a positive
                        // tolerance gives a positive result.
                        return RH1 - RH;
                    }
                }


            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Counterpart of the dewpoint error. The dew point (or frost point below 0) is computed
        /// the same way, but the air temperature is lowered by the temperature tolerance from the
        /// dewpoint meter's gauge before RH is recomputed, and RH1 - RH is returned. The same entry
        /// lookup applies: first by setpointIndex, then by exact value.
        /// </summary>
        public static double TemperatureErrorForHumidity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                ThermohygrometerTestData testData = record.TestData as ThermohygrometerTestData;
                if (testData != null)
                {
                    var indicatorsDataItem = testData.TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
                    if (indicatorsDataItem != null)
                    {
                        var hsetpointData = indicatorsDataItem.HumidityBindingCollection[setpointIndex].HumiditySetPoint == setpoint ? indicatorsDataItem.HumidityBindingCollection[setpointIndex] : indicatorsDataItem.HumidityBindingCollection.FirstOrDefault(t => t.HumiditySetPoint == setpoint);
                        Double RH = hsetpointData.StandardAverageReadingValue.HumidityValue.Value;
                        Double TValue = hsetpointData.SetPoint;

                        Unit nnuit = TemperatureUnit.C;
                        double Td = HumidityConverter.GetDewPoint(new Selbera.Domain.Thermology.Temperature(TValue, nnuit), RH).Value;
                        if (Td < 0)
                            Td = HumidityConverter.GetFrostPoint(new Selbera.Domain.Thermology.Temperature(TValue, nnuit), RH).Value;
                        // The tolerance is looked up at the air temperature TValue. unitString is
                        // handed to itself as in the dewpoint error method, so it keeps the
                        // caller's value.
                        double tolerance = DewpointMeterTempTolerance(record, TValue, unitString, setpointIndex, ref unitString);

                        // Only the temperature is shifted and the dew point stays at Td, so a
                        // lower temperature at a fixed dew point gives a higher RH1.
                        double RH1 = HumidityConverter.GetRelativeHumidityByDewpoint(new Selbera.Domain.Thermology.Temperature(TValue - tolerance, nnuit),
                            new Selbera.Domain.Thermology.Temperature(Td, nnuit));

                        return RH1 - RH;
                    }
                }


            }
            catch { }

            return 0;
        }


        /// <summary>
        /// Returns the accuracy limit of the pressure standard at the set point, in setpointunit.
        /// The set point is first mapped for I/P converters and, for JJG1084_2013 data, replaced by
        /// the average reference reading. Each calibration device with the pressure-gauge accuracy
        /// indicator is then tried, first on its main instrument range and then on its sub-ranges.
        /// The first accuracy item whose RangeMin..RangeMax holds the point gives (upper range
        /// value × PercentRange + reading × PercentReading) / 100 + FixedValue. If nothing matches
        /// on any device, the result is 0.
        /// </summary>
        public static double PressureDeviceTolerance(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;
                {
                    // For P_IPCONVERTERS UUTs the incoming set point is an electrical value, and
                    // EMFToPressure turns it into a pressure before any lookup; the unit string
                    // stays setpointunit.
                    if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                    {
                        if (record.UUTInfo is IPConvertersInfo)
                        {
                            setpoint = (record.UUTInfo as IPConvertersInfo).EMFToPressure(setpoint);
                        }
                    }
                }
                //从实测值数据中获取压力计的压力值-数字气压计和数字压力计
                if (record.TestData is JJG1084_2013_TestData)
                {
                    var data = record.TestData as JJG1084_2013_TestData;
                    // Rows are matched by exact equality with the possibly mapped set point. With
                    // no matching row, rowData is null, the next line throws into the catch, and
                    // the method returns 0.
                    var rowData = data.SetPointResult.FirstOrDefault(t => t.SetPoint == setpoint);
                    // From here on, the lookup uses the measured average reference value rather
                    // than the nominal set point.
                    setpoint = rowData.AverageRefValue;
                }

                // A null device list is replaced by an empty collection, so the loop is skipped
                // and the method returns 0.
                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") as ReferenceAccuracy;
                    // The main range is used only when it contains the point; otherwise the
                    // sub-range search below takes over for the same device.
                    if (tmp != null && tmp.InsRange.Contains(new Pressure(setpoint, setpointunit)))
                    {
                        var reselectedTech = tmp;
                        Pressure selectedPoint = new Pressure(setpoint, setpointunit);
                        // Items are tried in rising RangeMax order, so where items overlap, the
                        // one with the smallest upper bound is used.
                        var reselectedTechAccuracyItems = reselectedTech.AccuracyItems.OrderBy(t => t.RangeMax);
                        foreach (var item2 in reselectedTechAccuracyItems)
                        {
                            Pressure maxPressure = new Pressure(item2.RangeMax, item2.Unit);
                            Pressure minPressure = new Pressure(item2.RangeMin, item2.Unit);

                            // Both ends are inclusive, so a point exactly at RangeMax or RangeMin
                            // matches.
                            if (selectedPoint <= maxPressure && selectedPoint >= minPressure)
                            {
                                #region 排除RangeMin的部分
                                // minRange holds the instrument range's upper value converted to
                                // the point's unit, and the percent-of-range term is based on it.
                                // Example: upper value 10 MPa, point 4 MPa, PercentRange 0.02,
                                // PercentReading 0.01 and FixedValue 0 give (10 × 0.02 + 4 × 0.01)
                                // / 100 = 0.0024 MPa.
                                double minRange = Pressure.ConvertTo(reselectedTech.InsRange.Up, selectedPoint.Unit).P;
                                double accontemp1 = (minRange * item2.PercentRange + selectedPoint.P * item2.PercentReading);
                                // FixedValue is stated in the item's own unit and converted to the
                                // point's unit before it is added.
                                double accontemp2 = accontemp1 / 100 + Pressure.ConvertTo(new Pressure(item2.FixedValue, item2.Unit), selectedPoint.Unit).P;
                                #endregion
                                return accontemp2;
                            }
                        }

                    }

                    // Also reached when the main range holds the point but none of its items
                    // matched, so the sub-ranges act as a second chance for each device.
                    ReferenceAccuracy tmp2 = tmp;
                    if (tmp2 != null && tmp2.RangeList != null && tmp2.RangeList.Count > 0)
                    {
                        // Sub-ranges are ordered by the numeric P of their upper bound. The first
                        // one containing the point is used, with its own upper value in the
                        // percent-of-range term.
                        foreach (var itemx in tmp2.RangeList.OrderBy(t => t.InsRange.Up.P))
                        {
                            if (itemx.InsRange.Contains(new Pressure(setpoint, setpointunit)))
                            {
                                Pressure selectedPoint = new Pressure(setpoint, setpointunit);
                                var reselectedTechAccuracyItems = itemx.AccuracyItems.OrderBy(t => t.RangeMax);
                                foreach (var item2 in reselectedTechAccuracyItems)
                                {
                                    Pressure maxPressure = new Pressure(item2.RangeMax, item2.Unit);
                                    Pressure minPressure = new Pressure(item2.RangeMin, item2.Unit);

                                    if (selectedPoint <= maxPressure && selectedPoint >= minPressure)
                                    {
                                        #region 排除RangeMin的部分
                                        double minRange = Pressure.ConvertTo(itemx.InsRange.Up, selectedPoint.Unit).P;
                                        double accontemp1 = (minRange * item2.PercentRange + selectedPoint.P * item2.PercentReading);
                                        double accontemp2 = accontemp1 / 100 + Pressure.ConvertTo(new Pressure(item2.FixedValue, item2.Unit), selectedPoint.Unit).P;
                                        return accontemp2;
                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Returns the tolerance of the meter that reads the UUT's electrical output at this set
        /// point. The set point is first turned into the expected output value for transmitters,
        /// sensors and atmospheric pressure sensors; any other UUT type returns 0 at once. Three
        /// lookups follow, each returning on its first hit: IMultimeter correction entries, then
        /// IMultiChannelTemperatureCollector correction entries, then parsing the IMultimeter's
        /// range and accuracy text. A correction entry gives span × PercentRange / 100 + FixedValue
        /// + reading × PercentReading / 100, in the output unit.
        /// </summary>
        public static double MultimeterDeviceTolerance(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double tmpuncertainty = 0.0;
            try
            {
                double setpointValueOfMeasured = double.NaN;
                //the setpoint convert the output range
                if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    setpointValueOfMeasured = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setpoint);
                }
                else if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
                {
                    setpointValueOfMeasured = (record.UUTInfo as PressureSensorInfo).PressureToEMF(setpoint);
                }
                else if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                {
                    // For atmospheric pressure sensors with JJG001_2015 data, the measured average
                    // of the ascending/descending readings at the exact set point replaces the
                    // computed output. A missing row throws into the catch and gives 0.
                    if (record.TestData is JJG001_2015_TestData)
                    {
                        var data = record.TestData as JJG001_2015_TestData;
                        var rowData = data.SetPointResult.FirstOrDefault(t => t.SetPoint == setpoint);
                        setpointValueOfMeasured = rowData.AverageEMFValueOfAscDescAverage;
                    }
                    else
                    {
                        setpointValueOfMeasured = (record.UUTInfo as AtmosphericPressureSensorInfo).PressureToEMF(setpoint);
                    }
                }
                else
                {
                    // Returned before unitString is touched, so unsupported UUT types keep the
                    // caller's unit text.
                    return tmpuncertainty;
                }
                Unit tmpUnit = Unit.unknown;
                // unitString becomes the UUT's output range unit and tmpUnit its parsed form;
                // every later value is converted into this unit.
                unitString = record.UUTInfo.GetOutputRangeUnit();
                tmpUnit = Unit.Parse(unitString);
                // CreateRightInstance builds a quantity of the type that matches tmpUnit, so the
                // range checks below compare like with like.
                PhysicalQuantity tmpinsMeasuredValue = PhysicalQuantity.CreateRightInstance(setpointValueOfMeasured, tmpUnit);
                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                    if (tmp != null && tmp.CorrectionList != null && tmp.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp.CorrectionList)
                        {
                            //收录数据中，温度数据收录设备范围大部分是ppm没有区分量程，导致转换为Ω后换算比例导致
                            //过高的扩展不确定度，故处理：1）收录范围的单位可以换算:计量单位内 2）设备精度点设置没有设置量程
                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {



                                // Entries whose range unit cannot be bridged to the output unit
                                // are skipped, and among the rest the first range containing the
                                // measured value is used. Example with a 0–20 mA range,
                                // PercentRange 0.01, FixedValue 0.001 mA, reading 12 mA and
                                // PercentReading 0.02: 20 × 0.01 / 100 + 0.001 + 12 × 0.02 / 100 =
                                // 0.0054 mA.
                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    // The span comes from the range after it is converted to the
                                    // output unit, and FixedValue is converted from the entry's
                                    // range unit to the output unit.
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }



                }


                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                    if (tmp != null && tmp.CorrectionList != null && tmp.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp.CorrectionList)
                        {
                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {


                                // Same selection and formula as for the multimeter entries,
                                // applied to multichannel collector devices only after no
                                // multimeter entry matched.
                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }

                }

                //如果使用多通道温度测试仪并且设备自动识别，所有参数默认为0，侧按多用表计算
                if (tmpuncertainty == 0.0)
                {
                    // Reached when no correction entry matched on any device. Each device with an
                    // IMultimeter indicator is parsed from its MeasureRangeInfo and AccuracyInfo
                    // text, with one range per line and the accuracy on the line of the same
                    // index. Devices without that indicator are skipped.
                    foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                    {
                        // valueFormat matches a signed decimal such as -2.1; UnitFormat matches a
                        // run of letters or the symbols %, μ, Ω and ℃; UnitValueFormat matches a
                        // number immediately followed by such a unit, such as 100ppm.
                        string valueFormat = "[-]?[0-9]+(\\.[0-9]+)?";//数值的正则表达式
                        string UnitFormat = "[a-zA-Z%μΩ℃]+";//单位的正则表达式
                        string UnitValueFormat = "[-]?[0-9]+(\\.[0-9]+)?[a-zA-Z%μΩ℃]+";//逆序单个量程范围对应的精度的的正则表达式，如百分号前的数值 -2.1ppm-2.0ppm 100ppm

                        string rangeJson = string.Empty;//量程范围中的一个或两个数字字符
                        string accuracyJson = string.Empty;//量程范围对应的精度值，如 -2.1ppm-2.0ppm 100ppm
                        var tmp2 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                        if (tmp2 != null)
                        {
                            accuracyJson = tmp2.AccuracyInfo;
                            rangeJson = tmp2.MeasureRangeInfo;

                        }
                        else
                        {
                            continue;
                        }
                        double MinValue = double.NaN;
                        double MaxValue = double.NaN;
                        string unitJson = string.Empty;
                        int i = -1;
                        Unit preUnit;//量程单位   
                        // Splitting on \n and \r separately keeps empty entries, so a \r\n line
                        // break yields an empty line between two text lines. Both texts are split
                        // the same way, so their line indexes stay aligned only when both use the
                        // same line breaks.
                        string[] rangeList = rangeJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        string[] accuracyList = accuracyJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        if (rangeList != null && rangeList.Count() > 0)
                        {
                            foreach (var tmp in rangeList)
                            {
                                // i counts lines from 0. It ends at the line where the loop
                                // breaks, or at the last line if none breaks, and that index picks
                                // the accuracy line below.
                                i++;
                                MatchCollection value = Regex.Matches(tmp, valueFormat);
                                // A line with exactly two numbers sets MaxValue from the first and
                                // MinValue from the second; for example, "400 0 Ω" gives max 400
                                // and min 0. Other lines keep the previous values, which start as
                                // NaN.
                                if (value != null && value.Count == 2)
                                {
                                    double.TryParse(value[0].Value, out MaxValue);
                                    double.TryParse(value[1].Value, out MinValue);
                                }
                                // Regex.Match never returns null, so this test always passes, and
                                // unitJson becomes the first unit-like run, or an empty string
                                // when the line has none.
                                Match unit = Regex.Match(tmp, UnitFormat);
                                if (unit != null)
                                {
                                    unitJson = unit.Value;
                                }
                                // A line whose unit parses and converts to the output unit ends
                                // the search, with its bounds converted. A parsable but
                                // unconvertible unit moves on to the next line, as does a line
                                // with no parsable unit.
                                if (Unit.TryParse(unitJson, out preUnit))
                                {
                                    if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                    {
                                        MinValue = PhysicalQuantity.CreateRightInstance(MinValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        MaxValue = PhysicalQuantity.CreateRightInstance(MaxValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        preUnit = tmpUnit;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }
                        // The accuracy text must have a line at the chosen index; otherwise this
                        // device is passed over and the next device is tried.
                        if (accuracyList != null && accuracyList.Count() > 0 && accuracyList.Count() >= i + 1)
                        {
                            string acctmp = accuracyList[i];
                            // Matches never returns null, so once the accuracy line exists the
                            // method returns for this device, with 0 when the line has no token or
                            // more than two.
                            var value2 = Regex.Matches(acctmp, UnitValueFormat);
                            if (value2 != null)
                            {
                                tmpuncertainty = 0;
                                // With two tokens, the first is relative to the reading and the
                                // second is relative to the larger of |MinValue| and |MaxValue|,
                                // or is an absolute offset. Example: reading 100 Ω, range 400..0 Ω
                                // and accuracy "20ppm 5ppm" give 100 × 20 / 1000000 + 400 × 5 /
                                // 1000000 = 0.004 Ω.
                                if (value2.Count == 2)
                                {
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    double fSAccorOffset = double.Parse(Regex.Match(value2[1].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[1].Value, UnitFormat).Value;
                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        // A first token with any unit other than ppm or % is still
                                        // read as a percent of the reading.
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    if (value2[1].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 1000000;
                                    }
                                    else if (value2[1].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            // An offset unit that parses but cannot be converted
                                            // stops the device loop entirely, so the method falls
                                            // through to the final 0 instead of returning the
                                            // partial sum. An offset whose unit does not parse is
                                            // added without conversion.
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                fSAccorOffset = PhysicalQuantity.CreateRightInstance(fSAccorOffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + fSAccorOffset;
                                    }
                                }
                                else if (value2.Count == 1)
                                {
                                    // A single token is read against the range size (ppm or %) or
                                    // as an absolute offset; for example, "0.05%" with range
                                    // 400..0 gives 400 × 0.05 / 100 = 0.2.
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[0].Value, UnitFormat).Value;
                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                pRRROffset = PhysicalQuantity.CreateRightInstance(pRRROffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + pRRROffset;
                                    }
                                }
                                // Returned for the first device whose range and accuracy lines
                                // were both found, even when the token count produced nothing and
                                // the result is 0.
                                return tmpuncertainty;
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Searches devices with an IMultiSource indicator for a correction entry whose range unit
        /// bridges to the unit of the quantity built from valueofOutput and setpointunit, and whose
        /// range contains that quantity. It applies the same span, fixed and reading formula as the
        /// multimeter lookup. With no such entry, or on an exception, it returns 0. unitString is
        /// never written.
        /// </summary>
        public static double MultimeterSourceTolerance(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double tmpuncertainty = 0.0;
            try
            {
                // 多功能信号源信号源信号发生器的输出默认加载有标准器或设备自身的数据读取模块
                // 需要考虑多功能信号源自身输出的不确定度
                double valueofOutput = double.NaN;
                // CreateRightInstance receives the unit as the setpointunit string, so the
                // quantity's unit type follows that text.
                PhysicalQuantity tmpinsMeasuredValue = PhysicalQuantity.CreateRightInstance(valueofOutput, setpointunit);
                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiSource") as MultifunctionSourceTechnicalIndicator;
                    if (tmp != null && tmp.CorrectionList != null && tmp.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp.CorrectionList)
                        {

                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpinsMeasuredValue.Unit) == true)
                            {


                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpinsMeasuredValue.Unit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpinsMeasuredValue.Unit).Value + valueofOutput * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }



                }
            }
            catch { }

            return 0;
        }
        /// <summary>
        /// 计算露点仪不确定度
        /// </summary>
        /// <param name="record"></param>
        /// <param name="setpoint"></param>
        /// <param name="setpointunit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="unitString"></param>
        /// <returns></returns>
        public static double DewpointMeterTolerance(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Returns the first unsigned number found in the AccuracyInfo text of the first device
            // that has an IDewpointMeter indicator and non-empty text; for example, "±0.2℃" gives
            // 0.2. The pattern captures no sign, so "-0.5" yields 0.5. The setpoint argument is
            // not read, and unitString is set to setpointunit.
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IDewpointMeter") as DewpointMeterTechnicalIndicator;
                    if (tmp != null && !string.IsNullOrEmpty(tmp.AccuracyInfo))
                    {
                        string valueFormat = "\\d+(\\.\\d+)?";//获取正则表达式，如百分号前的数值 -2.1%-2.0% 2.0%
                        var match = Regex.Match(tmp.AccuracyInfo, valueFormat);
                        // Match is never null. A text with no digits gives an empty value,
                        // TryParse fails, and the loop moves to the next device.
                        if (match != null)
                        {
                            double val = 0;
                            if (double.TryParse(match.Value, out val))
                            {
                                return val;
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// 计算露点温度仪不确定度
        /// </summary>
        /// <param name="record"></param>
        /// <param name="setpoint"></param>
        /// <param name="setpointunit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="unitString"></param>
        /// <returns></returns>
        public static double DewpointMeterTempTolerance(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Only devices that carry both an IDewpointMeter and an ITemperatureGauge indicator
            // are considered. On the first such device, an empty or missing correction list
            // returns 0 at once without trying other devices. Otherwise the first correction whose
            // range holds the set point as °C supplies coefficients that are combined with the
            // gauge's range span and the set point. If no entry matches, the search moves on to
            // the next device.
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp1 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IDewpointMeter") as DewpointMeterTechnicalIndicator;
                    if (tmp1 != null)
                    {
                        var tmptemp = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(ITemperatureGauge).Name) as TGaugeTechnicalIndicator;

                        if (tmptemp != null)
                        {
                            if (tmptemp.CorrectionList == null || tmptemp.CorrectionList.FirstOrDefault() == null)
                            {
                                return 0;
                            }
                            foreach (var item2 in tmptemp.CorrectionList)
                            {
                                if (item2.Range.Contains(new Temperature(setpoint, TemperatureUnit.C)))
                                {
                                    return tmptemp.Range.GetSpan() * item2.PercentRange + setpoint * item2.PercentRange + item2.FixedValue;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }


        /// <summary>
        /// 计算露点仪均匀性不确定度
        /// </summary>
        /// <param name="record"></param>
        /// <param name="setpoint"></param>
        /// <param name="setpointunit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="unitString"></param>
        /// <returns></returns>
        public static double DewpointGeneratorUniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // Returns the first unsigned number in the DewpointEvenness text of the first
            // dewpoint-controller device that has one; for example, "0.2℃" gives 0.2. Devices with
            // empty text or no number are skipped, and 0 comes back when no device qualifies.
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IDewpointController") as DewpointControllerTechnicalIndicator;
                    if (tmp != null && !string.IsNullOrEmpty(tmp.DewpointEvenness))
                    {
                        string valueFormat = "\\d+(\\.\\d+)?";//获取正则表达式，如百分号前的数值 2.0
                        var match = Regex.Match(tmp.DewpointEvenness, valueFormat);
                        if (match != null)
                        {
                            double val = 0;
                            if (double.TryParse(match.Value, out val))
                            {
                                return val;
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// 计算露点仪波动性不确定度
        /// </summary>
        /// <param name="record"></param>
        /// <param name="setpoint"></param>
        /// <param name="setpointunit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="unitString"></param>
        /// <returns></returns>
        public static double DewpointGeneratorFluctuation(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            // The first device with an IDewpointController indicator decides, and its
            // DewpointFluctuation value is returned even if a later device also has one. With no
            // such device the result is 0.
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IDewpointController") as DewpointControllerTechnicalIndicator;
                    if (tmp != null)
                    {
                        return tmp.DewpointFluctuation.Value;
                    }
                }
            }
            catch { }

            return 0;
        }




        /// <summary>
        /// Uses the same text parsing as the dewpoint uniformity, applied to the HumidityEvenness
        /// of IHygroController devices. The number is returned without its unit, and unitString is
        /// setpointunit.
        /// </summary>
        public static double HumidityGeneratorUniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IHygroController") as HygroControllerTechnicalIndicator;
                    if (tmp != null && !string.IsNullOrEmpty(tmp.HumidityEvenness))
                    {
                        string valueFormat = "\\d+(\\.\\d+)?";//获取正则表达式，如百分号前的数值 1
                        var match = Regex.Match(tmp.HumidityEvenness, valueFormat);
                        if (match != null)
                        {
                            double val = 0;
                            if (double.TryParse(match.Value, out val))
                            {
                                return val;
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Returns HumidityFluctuation of the first IHygroController device, without any text
        /// parsing, or 0 when no device has that indicator.
        /// </summary>
        public static double HumidityGeneratorFluctuation(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IHygroController") as HygroControllerTechnicalIndicator;
                    if (tmp != null)
                    {
                        return tmp.HumidityFluctuation.Value;
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Takes the first unsigned number of TemperartureEvenness from IThermoController devices,
        /// in the same way as the humidity and dewpoint uniformity methods.
        /// </summary>
        public static double TempUniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IThermoController") as ThermoControllerTechnicalIndicator;
                    if (tmp != null && !string.IsNullOrEmpty(tmp.TemperartureEvenness))
                    {
                        string valueFormat = "\\d+(\\.\\d+)?";//获取正则表达式，如百分号前的数值 1
                        var match = Regex.Match(tmp.TemperartureEvenness, valueFormat);
                        if (match != null)
                        {
                            double val = 0;
                            if (double.TryParse(match.Value, out val))
                            {
                                return val;
                            }
                        }
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Returns TemperatureFluctuation from the first IThermoController device, or 0 when there
        /// is none or on an error.
        /// </summary>
        public static double TempFluctuation(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;

                foreach (var item in record.CalibrationInfo.CalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IThermoController") as ThermoControllerTechnicalIndicator;
                    if (tmp != null)
                    {
                        return tmp.TemperatureFluctuation.Value;
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Applies GetTError to all of the record's calibration devices rather than only the
        /// references for this set point, so the first device with a recognised sensor indicator
        /// decides. A null device list reaches GetTError as null, which it treats as empty, giving
        /// 0.
        /// </summary>
        public static double TempError(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;

                return GetTError(record.CalibrationInfo.CalibrationDeviceList?.ToList(), setpoint);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Finds the devices examined at this set point and returns the Fluctuation of the first
        /// one with an ITemperatureField indicator, along with its unit text. The test items are
        /// tried in order: indicator item, switch item, then action-recovery item. Only the first
        /// of these that exists is used, and GetOtherDevices on its matching set-point entry fills
        /// the device lists. When no examined device comes back, the record's
        /// TemperatureCalibrationDeviceList is used instead.
        /// </summary>
        public static double Fluctuation(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double value = 0;
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                // Test data that is not TemperatureTestData gives null here, and the member access
                // throws. The method then returns 0, with unitString already set to setpointunit.
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    // At this branch tExaminedDevices is still the empty list created above, so
                    // the count test always passes and only the presence of the switch item
                    // decides.
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                // Also covers a set point with no matching entry in the chosen item, because
                // GetOtherDevices is then never called.
                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    // Technical Indicator must be assigned for the device.
                    var tcti = item.TechnicalIndicatorManager.GetTechnicalIndicator("ITemperatureField");
                    if (tcti != null)
                    {
                        // An ITemperatureField indicator of some other class gives null from the
                        // cast, the access throws, and value stays 0.
                        unitString = (tcti as TemperatureFieldTechnicalIndicator).Fluctuation.Unit.Display;
                        value = (tcti as TemperatureFieldTechnicalIndicator).Fluctuation.Value;
                        // Stops at the first device with the indicator; later devices are never
                        // read.
                        break;
                    }

                }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Uses the same device search and fallback as Fluctuation, but returns the field
        /// indicator's Uniformity value and unit text.
        /// </summary>
        public static double Uniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double value = 0;
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    // Technical Indicator must be assigned for the device.
                    var tcti = item.TechnicalIndicatorManager.GetTechnicalIndicator("ITemperatureField");
                    if (tcti != null)
                    {
                        unitString = (tcti as TemperatureFieldTechnicalIndicator).Uniformity.Unit.Display;
                        value = (tcti as TemperatureFieldTechnicalIndicator).Uniformity.Value;
                        break;
                    }

                }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Uses the same device search as Fluctuation and returns AxialUniformity directly from
        /// inside the loop. The result is 0 when no examined device has an ITemperatureField
        /// indicator.
        /// </summary>
        public static double AxialUniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    // Technical Indicator must be assigned for the device.
                    var tcti = item.TechnicalIndicatorManager.GetTechnicalIndicator("ITemperatureField");
                    if (tcti != null)
                    {
                        unitString = (tcti as TemperatureFieldTechnicalIndicator).AxialUniformity.Unit.Display;
                        return (tcti as TemperatureFieldTechnicalIndicator).AxialUniformity.Value;
                    }

                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Uses the same device search as Fluctuation, returning RadialUniformity and its unit
        /// text.
        /// </summary>
        public static double RadialUniformity(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double value = 0;
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    // Technical Indicator must be assigned for the device.
                    var tcti = item.TechnicalIndicatorManager.GetTechnicalIndicator("ITemperatureField");
                    if (tcti != null)
                    {
                        unitString = (tcti as TemperatureFieldTechnicalIndicator).RadialUniformity.Unit.Display;
                        value = (tcti as TemperatureFieldTechnicalIndicator).RadialUniformity.Value;
                        break;
                    }

                }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Uses the same set-point search as Fluctuation, but stores GetOtherDevices' two out lists
        /// in the opposite order. The first list it returns therefore becomes tExaminedDevices and
        /// is the one searched. The first device with an ITemperatureController indicator supplies
        /// the value and unit text; without one the result is 0.
        /// </summary>
        public static double ControlStability(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double value = 0;
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        // tExaminedDevices receives the first out list here, unlike in the other
                        // field methods.
                        data.GetOtherDevices(out tExaminedDevices, out tReferenceDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tExaminedDevices, out tReferenceDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetOtherDevices(out tExaminedDevices, out tReferenceDevices);
                    }
                }

                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    // Technical Indicator must be assigned for the device.
                    var tcti = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(ITemperatureController).Name);
                    if (tcti != null)
                    {
                        unitString = (tcti as TemperatureControllerTechnicalIndicator).ControlStability.Unit.Display;
                        value = (tcti as TemperatureControllerTechnicalIndicator).ControlAccuracy;
                        break;
                    }

                }


            }
            catch { }

            return value;
        }

        /// <summary>
        /// Returns the tolerance of the multichannel collector or multimeter that reads the UUT at
        /// this set point. The set point is first converted into the UUT's expected electrical
        /// value and unit. Correction entries of the examined devices are then tried, collector
        /// first and then multimeter, and finally the devices' range and accuracy text is parsed.
        /// </summary>
        public static double MultiChannelTemperature(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double tmpuncertainty = 0.0;
            try
            {
                Unit tmpUnit = Unit.unknown;
                double setpointValueOfMeasured = double.NaN;
                //determine unit of uncertainty component projection value in the indicator measure range
                if (record.UUTInfo.UUTType.IsTC())
                {
                    // TC UUTs are judged in mV. TtoE converts the set point to the expected
                    // signal, using the STC_S_Converter for STDSTCInfo and the subtype converter
                    // for other TC UUTs.
                    tmpUnit = VoltageUnit.mV;
                    unitString = tmpUnit.Display; //"mV";
                    if (record.UUTInfo is STDSTCInfo)
                    {
                        STC_S_Converter conversion = new STC_S_Converter(new STCTechnicalIndicator(), 1e-07);
                        setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                    }
                    else
                    {
                        TCConverterBase conversion = TSensorConverterHelper.GetTCConversion(record.UUTInfo.SubUUTType.UUTTypeID);
                        setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                    }
                }
                else if (record.UUTInfo.UUTType.IsRTD())
                {
                    // RTD-type UUTs are judged in Ω. SPRTInfo uses SPRTConverterV2,
                    // ThermistorThermometerInfo uses PTC_Converter or NTC_Converter by subtype,
                    // and anything else uses the subtype RTD converter. A thermistor whose subtype
                    // is neither 20040010 nor 20040020 leaves the value at NaN.
                    tmpUnit = ResistanceUnit.Ohm;
                    // Ω is written with its Symbol text, whereas mV above uses Display.
                    unitString = tmpUnit.Symbol; // "Ω";
                    if (record.UUTInfo is SPRTInfo)
                    {
                        SPRTConverterV2 conversion = new SPRTConverterV2(new SPRTTechnicalIndicator(), 1e-07);
                        setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                    }
                    else if (record.UUTInfo is ThermistorThermometerInfo)
                    {
                        var tmpInfo = record.UUTInfo as ThermistorThermometerInfo;
                        if ((tmpInfo).SubUUTType.UUTTypeID == 20040010)
                        {
                            PTC_Converter conversion = new PTC_Converter();
                            setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                        }

                        if ((tmpInfo).SubUUTType.UUTTypeID == 20040020)
                        {
                            NTC_Converter conversion = new NTC_Converter();
                            setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                        }
                    }
                    else
                    {
                        RTDConverterBase conversion = TSensorConverterHelper.GetRTDConversion(record.UUTInfo.SubUUTType.UUTTypeID);
                        setpointValueOfMeasured = conversion.TtoE(new Temperature(setpoint, TemperatureUnit.Parse(setpointunit)));
                    }
                }
                else if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
                {
                    // Transmitters map the set point through TemperatureToOutputSignal and use
                    // their own output range unit.
                    setpointValueOfMeasured = (record.UUTInfo as TemperatureTransmitterInfo).TemperatureToOutputSignal(setpoint);
                    tmpUnit = Unit.Parse((record.UUTInfo as TemperatureTransmitterInfo).GetOutputRangeUnit());
                    unitString = tmpUnit.Display;
                }
                else
                {
                    // Any other UUT type returns 0 with the set-point unit.
                    unitString = setpointunit;
                    return tmpuncertainty;
                }
                var tmpinsMeasuredValue = PhysicalQuantity.CreateRightInstance(setpointValueOfMeasured, tmpUnit);
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        // GetReferences fills the reference list first and the examined list
                        // second; this method uses only the examined list.
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                // When there are no examined devices, all temperature calibration devices of the
                // record are searched instead.
                if (tExaminedDevices == null || tExaminedDevices.Count <= 0)
                {
                    tExaminedDevices = record.TemperatureCalibrationDeviceList.ToList();
                }

                // Collector correction entries are tried before multimeter entries, the reverse of
                // MultimeterDeviceTolerance. The first range containing the expected value returns
                // span × PercentRange / 100 + FixedValue + value × PercentReading / 100, in
                // tmpUnit.
                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                    if (tmp != null && tmp.CorrectionList != null && tmp.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp.CorrectionList)
                        {

                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {

                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }
                }

                foreach (var item3 in tExaminedDevices ?? new List<LabDevice>())
                {
                    var tmp2 = item3.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                    if (tmp2 != null && tmp2.CorrectionList != null && tmp2.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp2.CorrectionList)
                        {

                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {
                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }

                }

                //如果使用多通道温度测试仪并且设备自动识别，所有参数默认为0，侧按多用表计算
                if (tmpuncertainty == 0)
                {
                    // The text fallback prefers a device's collector range and accuracy text and
                    // uses its multimeter text only when the collector indicator is absent.
                    // Parsing, index alignment and the ppm/% rules are the same as in
                    // MultimeterDeviceTolerance.
                    foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                    {
                        string valueFormat = "[-]?[0-9]+(\\.[0-9]+)?";//数值的正则表达式
                        string UnitFormat = "[a-zA-Z%μΩ℃]+";//单位的正则表达式
                        string UnitValueFormat = "[-]?[0-9]+(\\.[0-9]+)?[a-zA-Z%μΩ℃]+";//逆序单个量程范围对应的精度的的正则表达式，如百分号前的数值 -2.1ppm-2.0ppm 100ppm

                        string rangeJson = string.Empty;//量程范围中的一个或两个数字字符
                        string accuracyJson = string.Empty;//量程范围对应的精度值，如 -2.1ppm-2.0ppm 100ppm
                        var tmp1 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                        if (tmp1 != null)
                        {
                            accuracyJson = tmp1.AccuracyInfo;
                            rangeJson = tmp1.MeasureRangeInfo;
                        }
                        else
                        {
                            var tmp2 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                            if (tmp2 != null)
                            {
                                accuracyJson = tmp2.AccuracyInfo;
                                rangeJson = tmp2.MeasureRangeInfo;

                            }
                            else
                            {
                                continue;
                            }
                        }
                        double MinValue = double.NaN;
                        double MaxValue = double.NaN;
                        string unitJson = string.Empty;
                        int i = -1;
                        Unit preUnit;//量程单位   
                        string[] rangeList = rangeJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        string[] accuracyList = accuracyJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        if (rangeList != null && rangeList.Count() > 0)
                        {
                            foreach (var tmp in rangeList)
                            {
                                i++;
                                MatchCollection value = Regex.Matches(tmp, valueFormat);
                                if (value != null && value.Count == 2)
                                {
                                    double.TryParse(value[0].Value, out MaxValue);
                                    double.TryParse(value[1].Value, out MinValue);
                                }
                                Match unit = Regex.Match(tmp, UnitFormat);
                                if (unit != null)
                                {
                                    unitJson = unit.Value;
                                }
                                if (Unit.TryParse(unitJson, out preUnit))
                                {
                                    if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                    {
                                        MinValue = PhysicalQuantity.CreateRightInstance(MinValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        MaxValue = PhysicalQuantity.CreateRightInstance(MaxValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        preUnit = tmpUnit;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }
                        if (accuracyList != null && accuracyList.Count() > 0 && accuracyList.Count() >= i + 1)
                        {
                            string acctmp = accuracyList[i];
                            var value2 = Regex.Matches(acctmp, UnitValueFormat);
                            if (value2 != null)
                            {
                                tmpuncertainty = 0;
                                if (value2.Count == 2)
                                {
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    double fSAccorOffset = double.Parse(Regex.Match(value2[1].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[1].Value, UnitFormat).Value;

                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    if (value2[1].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 1000000;
                                    }
                                    else if (value2[1].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                fSAccorOffset = PhysicalQuantity.CreateRightInstance(fSAccorOffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                // Leaving the device loop here reaches the final
                                                // return of tmpuncertainty, which may already hold
                                                // the reading-relative part added above.
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + fSAccorOffset;
                                    }
                                }
                                else if (value2.Count == 1)
                                {
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[0].Value, UnitFormat).Value;

                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                pRRROffset = PhysicalQuantity.CreateRightInstance(pRRROffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + pRRROffset;
                                    }
                                }
                                // Returned after the first device whose range and accuracy lines
                                // were both found.
                                return tmpuncertainty;
                            }
                        }


                    }
                }
            }
            catch { }

            // Unlike in MultimeterDeviceTolerance, the end returns tmpuncertainty. It is still 0
            // unless the loop broke out after a partial sum.
            return tmpuncertainty;
        }

        /// <summary>
        /// Works like MultiChannelTemperature, but the expected electrical value comes from the
        /// reference standard instead of the UUT. The first reference device whose
        /// temperature-sensor indicator yields a converter maps the set point with TtoE, and its
        /// signal unit becomes tmpUnit. The examined devices' correction entries are then searched
        /// collector first, then multimeter, then range and accuracy text. When no examined devices
        /// are found, they are not replaced by the record's device list.
        /// </summary>
        public static double MultiChannelTemperatureSTD(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double tmpuncertainty = 0;
            try
            {
                Unit tmpUnit = Unit.unknown;
                double setpointValueOfMeasured = double.NaN;
                // unitString starts as setpointunit and changes only when a reference converter is
                // found.
                unitString = setpointunit;//该分量识别到的信号在标准器中的输出信号类型默认-标准器
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                // Only the first reference device with a usable converter is used; later
                // references are ignored.
                foreach (var item in tReferenceDevices ?? new List<LabDevice>())
                {
                    if (item != null)
                    {
                        var temTis = item.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        if (temTis != null)
                        {
                            var conversion = TSensorConverterHelper.GetReferenceSensorConversion(temTis);
                            if (conversion != null)
                            {
                                setpointValueOfMeasured = conversion.TtoE(setpoint);
                                // Ω is written with its Symbol and other signal units with
                                // Display, as in MultiChannelTemperature.
                                if (temTis.ElectricySignalUnit == ResistanceUnit.Ohm)
                                    unitString = (tmpUnit = ResistanceUnit.Ohm).Symbol;
                                else
                                    unitString = (tmpUnit = temTis.ElectricySignalUnit).Display;
                                break;
                            }
                        }
                    }
                }
                // Without a reference converter, the value is still NaN and tmpUnit is still
                // Unit.unknown at this point.
                var tmpinsMeasuredValue = PhysicalQuantity.CreateRightInstance(setpointValueOfMeasured, tmpUnit);
                foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                    if (tmp != null && tmp.CorrectionList != null && tmp.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp.CorrectionList)
                        {

                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {

                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }
                }

                // Multimeter correction entries are tried only after no collector entry matched.
                foreach (var item3 in tExaminedDevices ?? new List<LabDevice>())
                {
                    var tmp2 = item3.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                    if (tmp2 != null && tmp2.CorrectionList != null && tmp2.CorrectionList.Count > 0)
                    {
                        foreach (var item2 in tmp2.CorrectionList)
                        {

                            if (item2 != null && UnitConverter.HasBridge(item2.Range.Unit, tmpUnit) == true)
                            {

                                if (item2.Range.Contains(tmpinsMeasuredValue))
                                {
                                    tmpuncertainty = item2.Range.ToOtherUnit(tmpUnit).GetSpan() * item2.PercentRange / 100 + PhysicalQuantity.CreateRightInstance(item2.FixedValue, item2.Range.Unit).ToOtherUnit(tmpUnit).Value + setpointValueOfMeasured * item2.PercentReading / 100;
                                    return tmpuncertainty;
                                }
                            }
                        }
                    }

                }

                //如果使用多通道温度测试仪并且设备自动识别，所有参数默认为0，侧按多用表计算
                if (tmpuncertainty == 0)
                {
                    // Uses the same text fallback as MultiChannelTemperature, over the examined
                    // devices only.
                    foreach (var item in tExaminedDevices ?? new List<LabDevice>())
                    {
                        string valueFormat = "[-]?[0-9]+(\\.[0-9]+)?";//数值的正则表达式
                        string UnitFormat = "[a-zA-Z%μΩ℃]+";//单位的正则表达式
                        string UnitValueFormat = "[-]?[0-9]+(\\.[0-9]+)?[a-zA-Z%μΩ℃]+";//逆序单个量程范围对应的精度的的正则表达式，如百分号前的数值 -2.1ppm-2.0ppm 100ppm

                        string rangeJson = string.Empty;//量程范围中的一个或两个数字字符
                        string accuracyJson = string.Empty;//量程范围对应的精度值，如 -2.1ppm-2.0ppm 100ppm
                        var tmp1 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                        if (tmp1 != null)
                        {
                            accuracyJson = tmp1.AccuracyInfo;
                            rangeJson = tmp1.MeasureRangeInfo;
                        }
                        else
                        {
                            var tmp2 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter") as MultimeterTechnicalIndicator;
                            if (tmp2 != null)
                            {
                                accuracyJson = tmp2.AccuracyInfo;
                                rangeJson = tmp2.MeasureRangeInfo;

                            }
                            else
                            {
                                continue;
                            }
                        }
                        double MinValue = double.NaN;
                        double MaxValue = double.NaN;
                        string unitJson = string.Empty;
                        int i = -1;
                        Unit preUnit;//量程单位   
                        string[] rangeList = rangeJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        string[] accuracyList = accuracyJson?.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
                        if (rangeList != null && rangeList.Count() > 0)
                        {
                            foreach (var tmp in rangeList)
                            {
                                i++;
                                MatchCollection value = Regex.Matches(tmp, valueFormat);
                                if (value != null && value.Count == 2)
                                {
                                    double.TryParse(value[0].Value, out MaxValue);
                                    double.TryParse(value[1].Value, out MinValue);
                                }
                                Match unit = Regex.Match(tmp, UnitFormat);
                                if (unit != null)
                                {
                                    unitJson = unit.Value;
                                }
                                if (Unit.TryParse(unitJson, out preUnit))
                                {
                                    if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                    {
                                        MinValue = PhysicalQuantity.CreateRightInstance(MinValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        MaxValue = PhysicalQuantity.CreateRightInstance(MaxValue, preUnit).ToOtherUnit(tmpUnit).Value;
                                        preUnit = tmpUnit;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }
                        if (accuracyList != null && accuracyList.Count() > 0 && accuracyList.Count() >= i + 1)
                        {
                            string acctmp = accuracyList[i];
                            var value2 = Regex.Matches(acctmp, UnitValueFormat);
                            if (value2 != null)
                            {
                                tmpuncertainty = 0;
                                if (value2.Count == 2)
                                {
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    double fSAccorOffset = double.Parse(Regex.Match(value2[1].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[1].Value, UnitFormat).Value;

                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        tmpuncertainty = setpointValueOfMeasured * pRRROffset / 100;
                                    }
                                    if (value2[1].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 1000000;
                                    }
                                    else if (value2[1].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * fSAccorOffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                fSAccorOffset = PhysicalQuantity.CreateRightInstance(fSAccorOffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                // As in MultiChannelTemperature, this leaves the
                                                // device loop, and the partial sum reaches the final
                                                // return.
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + fSAccorOffset;
                                    }
                                }
                                else if (value2.Count == 1)
                                {
                                    double pRRROffset = double.Parse(Regex.Match(value2[0].Value, valueFormat).Value);
                                    string fSAccorOffsetUnit = Regex.Match(value2[0].Value, UnitFormat).Value;

                                    if (value2[0].Value.ToUpper().Contains("PPM"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 1000000;
                                    }
                                    else if (value2[0].Value.ToUpper().Contains("%"))
                                    {
                                        tmpuncertainty = tmpuncertainty + Math.Max(Math.Abs(MinValue), Math.Abs(MaxValue)) * pRRROffset / 100;
                                    }
                                    else
                                    {
                                        //偏差：统一换算到一致单位继续计算
                                        if (Unit.TryParse(fSAccorOffsetUnit, out preUnit))
                                        {
                                            if (UnitConverter.HasBridge(preUnit, tmpUnit))
                                            {
                                                pRRROffset = PhysicalQuantity.CreateRightInstance(pRRROffset, preUnit).ToOtherUnit(tmpUnit).Value;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        tmpuncertainty = tmpuncertainty + pRRROffset;
                                    }
                                }
                                return tmpuncertainty;
                            }
                        }
                    }
                }
            }
            catch { }

            return tmpuncertainty;
        }

        /// <summary>
        /// Returns, in mV, the parasitic potential of the first device that has a multichannel
        /// collector indicator or, failing that on the same device, a multiplex channel switch
        /// indicator. The value is converted from its stored unit to mV. With no such device or on
        /// any error, 0.0004 is returned instead of 0, and unitString is already the mV display
        /// text.
        /// </summary>
        public static double MultiChannelParasiticPotential(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = VoltageUnit.mV.Display;

                // Only the record's TemperatureCalibrationDeviceList is searched here, not
                // CalibrationDeviceList.
                foreach (var item in record.TemperatureCalibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector") as MultiChannelTemperatureCollectorTechnicalIndicator;
                    if (tmp != null)
                    {
                        return PhysicalQuantity.CreateRightInstance(tmp.ParasiticPotential, tmp.ParasiticPotentialUnit).ToOtherUnit(VoltageUnit.mV).Value;
                    }
                    else
                    {
                        var tmp2 = item.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiplexChannelSwitch") as MultiplexChannelSwitchTechnicalIndicator;
                        if (tmp2 != null)
                        {
                            return PhysicalQuantity.CreateRightInstance(tmp2.ParasiticPotential, tmp2.ParasiticPotentialUnit).ToOtherUnit(VoltageUnit.mV).Value;
                        }
                    }
                }
            }
            catch { }

            return 0.0004;
        }


        #endregion


        /// <summary>
        /// Finds the reference devices for this set point with the same item search as Fluctuation,
        /// using GetReferences, and passes them to GetTError. There is no fallback device list, so
        /// with no matching entry the reference list stays empty and the result is 0.
        /// </summary>
        public static double TError(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = setpointunit;
                List<LabDevice> tReferenceDevices = new List<LabDevice>();
                List<LabDevice> tExaminedDevices = new List<LabDevice>();
                var itemUniformity = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                var itemStability = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                var _itemTemperatureFieldActionRecovery = (record.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;

                if (itemUniformity != null)
                {
                    var data = itemUniformity.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (itemStability != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = itemStability.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }
                else if (_itemTemperatureFieldActionRecovery != null && (tExaminedDevices == null || tExaminedDevices.Count <= 0))
                {
                    var data = _itemTemperatureFieldActionRecovery.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (data != null)
                    {
                        data.GetReferences(out tReferenceDevices, out tExaminedDevices);
                    }
                }

                return GetTError(tReferenceDevices, setpoint);
            }
            catch { }

            return 0;
        }


        /// <summary>
        /// Walks the devices in order and returns from the first one carrying a recognised
        /// temperature indicator, tried in the order ISThermocouple, IBThermocouple,
        /// IPlatinumThermalResistance, ICVDSensor, ITemperatureGauge. A certificate uncertainty,
        /// when present, is returned as is; otherwise fixed defaults apply. There is no try here,
        /// so exceptions reach the caller; TempError and TError both catch them and return 0.
        /// </summary>
        private static double GetTError(List<LabDevice> TReferenceDevices, double setpoint)
        {
            foreach (var item in TReferenceDevices ?? new List<LabDevice>())
            {
                {

                    var tmp = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(Cal2.Device.Interfaces.Temperatures.ISThermocouple).Name) as STCTechnicalIndicator;
                    #region STC 标准铂铑热电偶
                    // An STC indicator always ends the search. The result is the certificate value
                    // if set, otherwise 0.003 divided by the converter's DC value at the set
                    // point; for example, a DC value of 0.01 gives 0.3.
                    if (tmp != null)
                    {


                        if (tmp.UncertaintyOfCertificate == null)
                        {
                            TCConverterBase conversion = tmp.GetConverter() as TCConverterBase;
                            conversion.DC(setpoint);
                            return 0.003 / conversion.DC(setpoint);
                        }
                        else
                        {
                            return (double)tmp.UncertaintyOfCertificate.Value;
                        }
                    }
                    #endregion
                    else  //使用铂铑热偶定义
                    {

                        var tmp2 = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(Cal2.Device.Interfaces.Temperatures.IBThermocouple).Name) as BTCTechnicalIndicator;

                        // The BTC case follows the same rule as STC: the certificate value, or
                        // 0.003 over the converter's DC value.
                        if (tmp2 != null)
                        {
                            if (tmp2.UncertaintyOfCertificate == null)
                            {
                                TCConverterBase conversion = tmp2.GetConverter() as TCConverterBase;
                                conversion.DC(setpoint);
                                return 0.003 / conversion.DC(setpoint);
                            }
                            else
                            {
                                return (double)tmp2.UncertaintyOfCertificate.Value;
                            }
                        }
                        var tmp3 = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(Cal2.Device.Interfaces.Temperatures.IPlatinumThermalResistance).Name) as SPRTTechnicalIndicator;

                        // An SPRT indicator without a certificate uncertainty gives the fixed
                        // 0.003.
                        if (tmp3 != null)
                        {
                            if (tmp3.UncertaintyOfCertificate == null)
                            {
                                return 0.003;
                            }
                            else
                            {
                                return (double)tmp3.UncertaintyOfCertificate.Value;
                            }
                        }
                        var tmp4 = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(Cal2.Device.Interfaces.Temperatures.ICVDSensor).Name) as RTDTechnicalIndicator;
                        // An RTD indicator without a certificate uncertainty gives the fixed 0.5.
                        if (tmp4 != null)
                        {
                            if (tmp4.UncertaintyOfCertificate == null)
                            {
                                return 0.5;
                            }
                            else
                            {
                                return (double)tmp4.UncertaintyOfCertificate.Value;
                            }
                        }
                        var tmp5 = item.TechnicalIndicatorManager.GetTechnicalIndicator(typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureGauge).Name) as TGaugeTechnicalIndicator;
                        if (tmp5 != null)
                        {
                            // A gauge with no corrections returns 0.06. Otherwise the first
                            // correction whose range holds the set point as °C is used; if none
                            // matches, the search moves to the next device.
                            if (tmp5.CorrectionList == null || tmp5.CorrectionList.FirstOrDefault() == null)
                            {
                                return 0.06;
                            }
                            foreach (var item2 in tmp5.CorrectionList)
                            {
                                if (item2.Range.Contains(new Temperature(setpoint, TemperatureUnit.C)))
                                {

                                    return tmp5.Range.GetSpan() * item2.PercentRange + setpoint * item2.PercentRange + item2.FixedValue;
                                }
                            }
                        }
                    }

                }
            }

            // Reached when no device has any of the five indicators, or when the only gauges found
            // have no matching correction.
            return 0;
        }

        /// <summary>
        /// Converts the set point to °C, looks it up in SPRTUncertaintyFixPointData, and returns
        /// the matched entry's RepeatValue divided by 1000, so 2 becomes 0.002. With no match the
        /// result is 0, and unitString is setpointunit.
        /// </summary>
        public static double SPRTRepeat(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double uncertainty = 0.0;
            try
            {
                unitString = setpointunit;
                var temp = new Temperature(setpoint, TemperatureUnit.Parse(setpointunit));
                if (temp != null)
                {
                    // Because the set point is converted to °C before the lookup, a set point in
                    // another temperature unit matches by its Celsius value.
                    var fixPoint = SPRTUncertaintyFixPointData.MatchFixPointData(temp.ToOtherUnit(TemperatureUnit.C).Value);
                    if (fixPoint != null)
                    {
                        uncertainty = (double)fixPoint.RepeatValue / 1000;
                        return uncertainty;
                    }
                }
            }
            catch { }
            return uncertainty;
        }
        /// <summary>
        /// Same lookup as SPRTRepeat, returning Stability / 1000.
        /// </summary>
        public static double SPRTStability(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double uncertainty = 0.0;
            try
            {
                unitString = setpointunit;
                var temp = new Temperature(setpoint, TemperatureUnit.Parse(setpointunit));
                if (temp != null)
                {
                    var fixPoint = SPRTUncertaintyFixPointData.MatchFixPointData(temp.ToOtherUnit(TemperatureUnit.C).Value);
                    if (fixPoint != null)
                    {
                        uncertainty = (double)fixPoint.Stability / 1000;
                        return uncertainty;
                    }
                }
            }
            catch { }
            return uncertainty;
        }
        /// <summary>
        /// Same lookup as SPRTRepeat, returning SelfHeating / 1000.
        /// </summary>
        public static double SelfHeating(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double uncertainty = 0.0;
            try
            {
                unitString = setpointunit;
                var temp = new Temperature(setpoint, TemperatureUnit.Parse(setpointunit));
                if (temp != null)
                {
                    var fixPoint = SPRTUncertaintyFixPointData.MatchFixPointData(temp.ToOtherUnit(TemperatureUnit.C).Value);
                    if (fixPoint != null)
                    {
                        uncertainty = (double)fixPoint.SelfHeating / 1000;
                        return uncertainty;
                    }
                }
            }
            catch { }
            return uncertainty;
        }
        /// <summary>
        /// Same lookup as SPRTRepeat, returning TCRepeat / 1000, but unitString is the literal "mV"
        /// rather than the set-point unit.
        /// </summary>
        public static double TCRepeat(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            double uncertainty = 0.0;
            try
            {
                unitString = "mV";//设备输出单位类型
                var temp = new Temperature(setpoint, TemperatureUnit.Parse(setpointunit));
                if (temp != null)
                {
                    var fixPoint = SPRTUncertaintyFixPointData.MatchFixPointData(temp.ToOtherUnit(TemperatureUnit.C).Value);
                    if (fixPoint != null)
                    {
                        uncertainty = (double)fixPoint.TCRepeat / 1000;
                        return uncertainty;
                    }
                }
            }
            catch { }
            return uncertainty;
        }
        /// <summary>
        /// Returns the UUT converter's DC value at the set point, with the converter chosen by UUT
        /// type. TC types use STC_S_Converter for STDSTCInfo and the subtype TC converter
        /// otherwise. RTD types use SPRTConverterV2 for SPRTInfo, PTC_Converter or NTC_Converter
        /// for thermistor subtypes 20040010 and 20040020, and the subtype RTD converter otherwise.
        /// unitString (output range unit, slash, setpointunit) is set before the type checks. Other
        /// UUT types, and thermistors of other subtypes, return 0.
        /// </summary>
        public static double UUTDifferentialElectricSignal(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = uutInfo.GetOutputRangeUnit() + "/" + setpointunit;
                if (uutInfo.UUTType.IsTC())
                {
                    if (uutInfo is STDSTCInfo)
                    {
                        // A new default STCTechnicalIndicator is used, so no device calibration
                        // data enters this value.
                        STC_S_Converter conversion = new STC_S_Converter(new STCTechnicalIndicator(), 1e-07);
                        double outputValue = conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        return outputValue;
                    }
                    else
                    {
                        TCConverterBase conversion = TSensorConverterHelper.GetTCConversion(uutInfo.SubUUTType.UUTTypeID);
                        double outputValue = conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        return outputValue;
                    }
                }
                if (uutInfo.UUTType.IsRTD())
                {
                    if (uutInfo is SPRTInfo)
                    {
                        SPRTConverterV2 conversion = new SPRTConverterV2(new SPRTTechnicalIndicator(), 1e-07);
                        double outputValue = conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        return outputValue;
                    }
                    else if (uutInfo is ThermistorThermometerInfo)
                    {
                        var tmpInfo = uutInfo as ThermistorThermometerInfo;
                        if (tmpInfo.SubUUTType.UUTTypeID == 20040010)
                        {
                            PTC_Converter conversion = new PTC_Converter();
                            return conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        }

                        if (tmpInfo.SubUUTType.UUTTypeID == 20040020)
                        {
                            NTC_Converter conversion = new NTC_Converter();
                            return conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        }
                    }
                    else
                    {
                        RTDConverterBase conversion = TSensorConverterHelper.GetRTDConversion(uutInfo.SubUUTType.UUTTypeID);
                        double outputValue = conversion.DC(new Temperature(setpoint, Unit.Parse(setpointunit)));
                        return outputValue;
                    }
                }
            }
            catch { }

            return 0;
        }
        /// <summary>
        /// Reciprocal of UUTDifferentialElectricSignal with the same 1e-7 cut-off; for example,
        /// 0.0004 gives 2500. unitString is rewritten to the same output-unit/set-point-unit text,
        /// not its inverse.
        /// </summary>
        public static double UUTDifferentialElectricSignalReciprocal(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                double tmp = UUTDifferentialElectricSignal(uutInfo, setpoint, setpointunit, setpointIndex, ref unitString);
                unitString = uutInfo.GetOutputRangeUnit() + "/" + setpointunit;
                if (Math.Abs(tmp) > 0.0000001)
                {
                    return 1 / tmp;
                }
                else
                {
                    return 0;
                }
            }
            catch { }
            return 0;
        }


        /// <summary>
        /// Evaluates the subtype converter's DC value at 0 °C, whatever the set point. TC and RTD
        /// types go straight to the subtype converters, without the STDSTCInfo, SPRTInfo or
        /// thermistor special cases of UUTDifferentialElectricSignal.
        /// </summary>
        public static double UUTDifferentialElectricSignalZero(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                unitString = uutInfo.GetOutputRangeUnit() + "/" + setpointunit;

                if (uutInfo.UUTType.IsTC())
                {
                    TCConverterBase conversion = TSensorConverterHelper.GetTCConversion(uutInfo.SubUUTType.UUTTypeID);
                    double outputValue = conversion.DC(new Temperature(0, TemperatureUnit.C));
                    return outputValue;
                }
                if (uutInfo.UUTType.IsRTD())
                {
                    RTDConverterBase conversion = TSensorConverterHelper.GetRTDConversion(uutInfo.SubUUTType.UUTTypeID);
                    double outputValue = conversion.DC(new Temperature(0, TemperatureUnit.C));
                    return outputValue;
                }
            }
            catch { }

            return 0;
        }



        /// <summary>
        /// Span of the pressure UUT's input range, Up minus Down; for example, 0 to 1.6 MPa gives
        /// 1.6, with unitString the range unit name. Pressure transmitters are checked before
        /// atmospheric pressure sensors. Other UUT types return 0 and leave unitString alone.
        /// </summary>
        public static double PressureTransmitterInputRange(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                var ponit = uutInfo as PressureTransmitterInfo;
                if (ponit != null)
                {
                    unitString = ponit.Range.Unit.Name;
                    return ponit.Range.Up.P - ponit.Range.Down.P;
                }
                var ponitbarometer = uutInfo as AtmosphericPressureSensorInfo;
                if (ponitbarometer != null)
                {
                    unitString = ponitbarometer.Range.Unit.Name;
                    return ponitbarometer.Range.Up.P - ponitbarometer.Range.Down.P;
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Span of the output signal, URV minus LRV; for example, 4 to 20 mA gives 16, with
        /// unitString the signal unit. Other UUT types return 0.
        /// </summary>
        public static double PressureTransmitterOutputRange(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                var ponit = uutInfo as PressureTransmitterInfo;
                if (ponit != null)
                {
                    unitString = ponit.OutputSignal.Unit;
                    return ponit.OutputSignal.URV - ponit.OutputSignal.LRV;
                }
                var ponitbarometer = uutInfo as AtmosphericPressureSensorInfo;
                if (ponitbarometer != null)
                {
                    unitString = ponitbarometer.OutputSignal.Unit;
                    return ponitbarometer.OutputSignal.URV - ponitbarometer.OutputSignal.LRV;
                }
            }
            catch { }

            return 0;
        }


        /// <summary>
        /// Negated ratio of output span to input span: 16 mA over 1.6 MPa gives -10. The input span
        /// is fetched second, so unitString ends as the input range unit. A zero input span, which
        /// includes any UUT type the span methods do not handle, returns 1 rather than 0.
        /// </summary>
        public static double PressureInputOutputRatio(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                double tmpV = PressureTransmitterOutputRange(uutInfo, setpoint, setpointunit, setpointIndex, ref unitString);
                double tmpU = PressureTransmitterInputRange(uutInfo, setpoint, setpointunit, setpointIndex, ref unitString);
                if (tmpU != 0)
                {
                    return tmpV / tmpU * -1;
                }
            }
            catch { }

            return 1;
        }

        /// <summary>
        /// Temperature-transmitter version of the ratio: output span over measure-range span,
        /// negated, so 16 mA over 0 to 100 gives -0.16. unitString is first set to the output unit
        /// and then overwritten by the measure range's display text. A UUT that is not a
        /// temperature transmitter gives null, throws, and returns 1; a zero measure span also
        /// returns 1.
        /// </summary>
        public static double TemperatureInputOutputRatio(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                var ponit = uutInfo as TemperatureTransmitterInfo;

                unitString = ponit.OutputSignal.Unit;
                double tmpV = ponit.OutputSignal.URV - ponit.OutputSignal.LRV;
                var pontResistor = uutInfo as TemperatureTransmitterInfo;
                unitString = pontResistor.MeasureRange.Unit.Display;
                double tmpU = pontResistor.MeasureRange.Upper.Value - pontResistor.MeasureRange.Lower.Value;
                if (tmpU != 0)
                {
                    return tmpV / tmpU * -1;
                }
            }
            catch { }

            return 1;
        }


        /// <summary>
        /// Resolution of the pressure UUT. A pressure regulator returns Resolution2 when its Range2
        /// holds the set point and Resolution otherwise, in its own units and with unitString
        /// untouched. Any other UUT is read as a PressureGaugeInfo, whose resolution is converted
        /// from the gauge range unit to setpointunit; for example, 0.01 MPa becomes 10 kPa. A UUT
        /// of neither kind throws and gives 0.
        /// </summary>
        public static double PressureUUTResolution(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                if (uutInfo is PressureRegulatorInfo)
                {
                    PressureRegulatorInfo uuit = uutInfo as PressureRegulatorInfo;
                    if (uuit.Range2.Contains(new Pressure(setpoint, setpointunit)))
                    {
                        return uuit.Resolution2;
                    }
                    else
                    {
                        return uuit.Resolution;
                    }
                }
                else
                {
                    PressureGaugeInfo gauge = uutInfo as PressureGaugeInfo;
                    unitString = setpointunit;
                    var ponit = new Pressure(gauge.Resolution, gauge.Range.Unit.Name);
                    return Pressure.ConvertTo(ponit, PressureUnit.Parse(setpointunit)).P;
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// For the five listed UUT types, Resolution is a digit count and becomes 10 to the minus
        /// that count, so 3 gives 0.001. For other temperature UUTs the stored Resolution is
        /// returned as a value. Non-temperature UUTs return 0.
        /// </summary>
        public static double TemperatureUUTResolution(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                var pontTemperatureUUT = uutInfo as TemperatureUUTInfo;
                if (pontTemperatureUUT != null)
                {
                    bool IshasResolution = pontTemperatureUUT.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC
    || pontTemperatureUUT.UUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC
    || pontTemperatureUUT.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS
    || pontTemperatureUUT.UUTType.UUTTypeID == UUTTypeConstant.T_RTD
    || pontTemperatureUUT.UUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER;
                    if (IshasResolution)
                    {
                        unitString = setpointunit;
                        return Math.Pow(10, -1 * pontTemperatureUUT.Resolution);
                    }
                    else
                    {
                        unitString = setpointunit;
                        return pontTemperatureUUT.Resolution;
                    }
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// The humidity digit count becomes a step size: 1 digit gives 0.1 and 2 digits give 0.01.
        /// Other UUT kinds return 0.
        /// </summary>
        public static double HumidityUUTResolution(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                if (uutInfo is ThermohygrometerDUTInfo)
                {
                    unitString = setpointunit;
                    return Math.Pow(10, -1 * (uutInfo as ThermohygrometerDUTInfo).HumidityDataDigits);
                }
            }
            catch { }

            return 0;
        }
        /// <summary>
        /// Same step-size rule, applied to the temperature digits of the thermohygrometer.
        /// </summary>
        public static double TempUUTResolution(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                if (uutInfo is ThermohygrometerDUTInfo)
                {
                    unitString = setpointunit;
                    return Math.Pow(10, -1 * (uutInfo as ThermohygrometerDUTInfo).TemperatureDataDigits);
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Temperature channel of a temperature-humidity transmitter: output span over measure
        /// span, negated, so 16 mA over -20 to 80 gives -0.16. unitString ends as the measure
        /// range's display text. Other UUT kinds throw and return 1, as does a zero measure span.
        /// </summary>
        public static double TempInputOutputRatio(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                TemperatureHumidityTransmitterInfo transmitter = uutInfo as TemperatureHumidityTransmitterInfo;
                unitString = transmitter.TemperatureOutputSignal.Unit;
                //变送器输出信号跨度
                double tmpV = transmitter.TemperatureOutputSignal.URV - transmitter.TemperatureOutputSignal.LRV;
                TemperatureHumidityTransmitterInfo temperatureHumidityTransmitter = uutInfo as TemperatureHumidityTransmitterInfo;
                unitString = temperatureHumidityTransmitter.TemperatureMeasureRange.Unit.Display;
                //变送器输入信号跨度
                double tmpU = temperatureHumidityTransmitter.TemperatureMeasureRange.Upper.Value - temperatureHumidityTransmitter.TemperatureMeasureRange.Lower.Value;
                if (tmpU != 0)
                {
                    //获取变送器输入输出比率
                    return tmpV / tmpU * -1;
                }
            }
            catch { }

            return 1;
        }

        /// <summary>
        /// Humidity-channel counterpart of TempInputOutputRatio, using the humidity output signal
        /// and humidity measure range; for example, 16 mA over 0 to 100 gives -0.16, and failures
        /// or a zero span return 1.
        /// </summary>
        public static double HumidityInputOutputRatio(UUTBaseInfo uutInfo, double setpoint, string setpointunit, int setpointIndex, ref string unitString)
        {
            try
            {
                TemperatureHumidityTransmitterInfo transmitter = uutInfo as TemperatureHumidityTransmitterInfo;
                unitString = transmitter.HumidityOutputSignal.Unit;

                double tmpV = transmitter.HumidityOutputSignal.URV - transmitter.HumidityOutputSignal.LRV;
                TemperatureHumidityTransmitterInfo temperatureHumidityTransmitter = uutInfo as TemperatureHumidityTransmitterInfo;
                unitString = temperatureHumidityTransmitter.HumidityMeasureRange.Unit.Display;
                double tmpU = temperatureHumidityTransmitter.HumidityMeasureRange.Upper.Value - temperatureHumidityTransmitter.HumidityMeasureRange.Lower.Value;
                if (tmpU != 0)
                {
                    return tmpV / tmpU * -1;
                }
            }
            catch { }

            return 1;
        }
    }
}
