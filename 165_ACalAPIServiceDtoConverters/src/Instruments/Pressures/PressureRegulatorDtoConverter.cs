/*
 * Converts a two-gauge pressure regulator, with a high-pressure and a low-pressure gauge, between
 * the domain objects (PressureRegulatorInfo and PressureRegulatorCalibrationProfile) and the API
 * DTOs (PressureRegulator and PressureRegulatorTestProfile), in both directions. Each instrument
 * conversion first lets the base converter copy the shared fields, then maps the high-gauge fields
 * (Range, Accuracy, InnerModule1SN…) and the low-gauge fields (Range2, Accuracy2, InnerModule2SN…)
 * side by side. The DTO-to-domain direction also fills defaults, so that both gauges end up with a
 * range, an accuracy, a resolution and a rated pressure. Converting a DTO profile reads the static
 * UUTDtoConverter._ACalUUTBaseInfo.UUT and UUTDtoConverter._DtoInstrument, so these must refer to
 * the current instrument before that call.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using PressureSensorType = Cal2.MetrologyBase.PressureSensorType;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// The attribute links the domain UUT type constant to the DTO InstrumentType that this
    /// converter handles.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_PRESSURE_REGULATOR, InstrumentType.Pressure_PressureRegulator)]
    public class PressureRegulatorDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// Domain to DTO. uutInfo must be a PressureRegulatorInfo: the `as` cast gives null for any
        /// other type, and the first member access then throws.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var ins = uutInfo as PressureRegulatorInfo;
            var apiIns = new PressureRegulator();
            // The base conversion copies the shared UUT fields before the gauge-specific ones are
            // written here.
            base.Convert(uutInfo, apiIns);

            apiIns.HighPressureGaugeNo = ins.InnerModule1SN;
            // An empty domain range leaves HighRange at its DTO default instead of writing an
            // empty range.
            if (!ins.Range.IsEmpty())
                apiIns.HighRange = new PhysicalQuantityRange(ins.Range.Down.P, ins.Range.Up.P,
                    Unit.Parse(ins.Range.Unit.Name));
            apiIns.HighAccuracy = AccuracyConverter(ins.Accuracy);
            apiIns.HighResolution = ins.Resolution;
            apiIns.HighShopin = ins.StopPin;
            apiIns.HighModel = ins.ExtendInfo?.HighGaugeInfo?.Model;
            apiIns.HighManufacturer = ins.ExtendInfo?.HighGaugeInfo?.Manufacturer;

            apiIns.LowPressureGaugeNo = ins.InnerModule2SN;
            if (!ins.Range2.IsEmpty())
                apiIns.LowRange = new PhysicalQuantityRange(ins.Range2.Down.P, ins.Range2.Up.P,
                    Unit.Parse(ins.Range2.Unit.Name));
            apiIns.LowAccuracy = AccuracyConverter(ins.Accuracy2);
            apiIns.LowResolution = ins.Resolution2;
            apiIns.LowShopin = ins.StopPin2;
            apiIns.LowModel = ins.ExtendInfo?.LowGaugeInfo?.Model;
            apiIns.LowManufacturer = ins.ExtendInfo?.LowGaugeInfo?.Manufacturer;

            // A null domain flag becomes the default value of the DTO property.
            apiIns.SafeValve = ins.SafeValve ?? default;
            apiIns.IsIgnoreLowPressureGauge = ins.IsIgnoreLowPressureGauge ?? default;

            var sensorType = ins.SensorType;

            // A maps to Absolute and D maps to Differential; every other sensor type, G included,
            // maps to Gauge.
            if (sensorType == PressureSensorType.A)
            {
                apiIns.PressureType = PressureType.Absolute;
            }
            else if (sensorType == PressureSensorType.D)
            {
                apiIns.PressureType = PressureType.Differential;
            }
            else
            {
                apiIns.PressureType = PressureType.Gauge;
            }

            return apiIns;
        }

        /// <summary>
        /// DTO to domain. dtoIns must be a PressureRegulator. Missing or invalid values are
        /// replaced with defaults in a fixed order: range, then accuracy, then resolution, then
        /// rated pressure, because each later default is computed from the earlier ones.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var ins = dtoIns as PressureRegulator;
            // UUTType is set when the object is created, before the base conversion runs.
            var acalIns = new PressureRegulatorInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRESSURE_REGULATOR)
            };
            base.Convert(dtoIns, acalIns);

            acalIns.InnerModule1SN = ins.HighPressureGaugeNo;
            if (!ins.HighRange.IsEmpty())
                acalIns.Range = new PressureRange(ins.HighRange.LowerValue, ins.HighRange.UpperValue,
                    ins.HighRange.Unit
                        .ToString());
            // This also covers a converted range that is empty, so the high gauge is never left
            // without a range: it falls back to 0–1 MPa.
            if (acalIns.Range == null || acalIns.Range.IsEmpty())
            {
                acalIns.Range = new PressureRange(0, 1, "MPa");
            }

            acalIns.Accuracy = PressureAccuracyConverter(ins.HighAccuracy);
            // When the accuracy converter returns null or an accuracy with the enum's default
            // Type, the accuracy falls back to verification level at 2.5 % FS.
            if (acalIns.Accuracy == null || acalIns.Accuracy.Type == default(AccuracyType))
            {
                acalIns.Accuracy = new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = 2.5 };
            }

            // The same global accuracy list also checks the low gauge. If the list is non-empty
            // and does not contain the FS percent, the first entry replaces it. For example, with
            // the list {1.6, 2.5, 4} and an accuracy of 1.0, the result is 1.6.
            var accuracies = GlobalParam.Instance.PressureRegulator?.Accuracy?.AccuracyList;
            if (accuracies != null && accuracies.Count > 0 && !accuracies.Contains(acalIns.Accuracy.FSPercent))
            {
                var defaultAccuracy = accuracies.FirstOrDefault();
                acalIns.Accuracy = new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = defaultAccuracy };
            }

            acalIns.Resolution = ins.HighResolution;
            // A zero or negative resolution is derived from the range's upper value and the FS
            // percent, which is why the range and the accuracy must already be settled at this
            // point.
            if (acalIns.Resolution <= 0)
            {
                acalIns.Resolution = DialPressureGaugeResolutionHelper.Instance
                    .GetDefaultResolutionByRangeMaxAndAccuracy(acalIns.Range.Up.P, acalIns.Accuracy.FSPercent);
            }

            acalIns.StopPin = ins.HighShopin;

            // These writes require ExtendInfo and HighGaugeInfo to be non-null on the
            // PressureRegulatorInfo created above.
            acalIns.ExtendInfo.HighGaugeInfo.Model = ins.HighModel;
            acalIns.ExtendInfo.HighGaugeInfo.Manufacturer = ins.HighManufacturer;
            acalIns.ExtendInfo.HighGaugeInfo.RatedPressure = ins.HighRatedPressure;
            // The rated pressure is read in the range's own unit. If it is missing or lies outside
            // the range, it becomes the upper bound. For example, with a range of 0–1 MPa and a
            // rated pressure of 1.6, the result is 1.
            if (!acalIns.ExtendInfo.HighGaugeInfo.RatedPressure.HasValue || !acalIns.Range.Contains(
                    new Pressure(acalIns.ExtendInfo.HighGaugeInfo.RatedPressure.Value,
                        acalIns.Range.Unit.Name)))
            {
                acalIns.ExtendInfo.HighGaugeInfo.RatedPressure = acalIns.Range.Up.P;
            }


            acalIns.InnerModule2SN = ins.LowPressureGaugeNo;
            if (!ins.LowRange.IsEmpty())
                acalIns.Range2 = new PressureRange(ins.LowRange.LowerValue, ins.LowRange.UpperValue,
                    ins.LowRange.Unit
                        .ToString());
            // The low gauge falls back to 0–1 kPa, whereas the high gauge falls back to MPa.
            if (acalIns.Range2 == null || acalIns.Range2.IsEmpty())
            {
                acalIns.Range2 = new PressureRange(0, 1, "kPa");
            }

            acalIns.Accuracy2 = PressureAccuracyConverter(ins.LowAccuracy);
            if (acalIns.Accuracy2 == null || acalIns.Accuracy2.Type == default(AccuracyType))
            {
                acalIns.Accuracy2 = new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = 2.5 };
            }

            // The permitted-accuracy check reuses the list read for the high gauge.
            if (accuracies != null && accuracies.Count > 0 &&
                !accuracies.Contains(acalIns.Accuracy2.FSPercent))
            {
                var defaultAccuracy = accuracies.FirstOrDefault();
                acalIns.Accuracy2 = new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = defaultAccuracy };
            }

            acalIns.Resolution2 = ins.LowResolution;
            if (acalIns.Resolution2 <= 0)
            {
                acalIns.Resolution2 = DialPressureGaugeResolutionHelper.Instance
                    .GetDefaultResolutionByRangeMaxAndAccuracy(acalIns.Range2.Up.P, acalIns.Accuracy2.FSPercent);
            }

            acalIns.StopPin2 = ins.LowShopin;

            acalIns.ExtendInfo.LowGaugeInfo.Model = ins.LowModel;
            acalIns.ExtendInfo.LowGaugeInfo.Manufacturer = ins.LowManufacturer;
            acalIns.ExtendInfo.LowGaugeInfo.RatedPressure = ins.LowRatedPressure;
            if (!acalIns.ExtendInfo.LowGaugeInfo.RatedPressure.HasValue || !acalIns.Range2.Contains(
                    new Pressure(acalIns.ExtendInfo.LowGaugeInfo.RatedPressure.Value,
                        acalIns.Range2.Unit.Name)))
            {
                acalIns.ExtendInfo.LowGaugeInfo.RatedPressure = acalIns.Range2.Up.P;
            }

            // Unlike the reverse direction, these flags are copied without replacing null.
            acalIns.SafeValve = ins.SafeValve;
            acalIns.IsIgnoreLowPressureGauge = ins.IsIgnoreLowPressureGauge;

            var pressureType = ins.PressureType;
            // Absolute maps to A and Differential maps to D; every other pressure type maps to G.
            if (pressureType == PressureType.Absolute)
            {
                acalIns.SensorType = PressureSensorType.A;
            }
            else if (pressureType == PressureType.Differential)
            {
                acalIns.SensorType = PressureSensorType.D;
            }
            else
            {
                acalIns.SensorType = PressureSensorType.G;
            }
            return acalIns;
        }

        /// <summary>
        /// DTO profile to domain profile. The result starts from the profile that
        /// UUTCalibrationProfileHelper builds for the current UUT, so any field the DTO leaves
        /// unset or non-positive keeps the helper's value.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            // With no current UUT there is nothing to build on, so the method returns null.
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null) return null;

            PressureRegulatorCalibrationProfile acalProfile = null;
            var helper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            acalProfile = helper.Profile as PressureRegulatorCalibrationProfile;
            if (acalProfile == null)
            {
                acalProfile =
                    new PressureRegulatorCalibrationProfile();
            }

            var profile = dtoProfile as PressureRegulatorTestProfile;
            // When the DTO is not a regulator profile, the helper's profile (or a new empty one)
            // is returned unchanged.
            if (profile == null) return acalProfile;

            #region High Pressure Gauge Test Points

            // Profile ranges take their unit from Unit.Display, while the instrument conversion
            // above uses ToString.
            if (!profile.Range.IsEmpty())
                acalProfile.Range = new PressureRange(profile.Range.LowerValue, profile.Range.UpperValue,
                    profile.Range.Unit.Display);
            // The DTO instrument's high range is used only when neither the DTO profile nor the
            // helper supplied a range.
            if (acalProfile.Range == null)
            {
                var r = UUTDtoConverter._DtoInstrument as PressureRegulator;
                if (!r.HighRange.IsEmpty())
                    acalProfile.Range = new PressureRange(r.HighRange.LowerValue, r.HighRange.UpperValue,
                        r.HighRange.Unit.Display);
            }

            // A Cycles value of zero or less keeps the existing value.
            if (profile.Cycles > 0)
                acalProfile.Cycles = profile.Cycles;

            // Supplied set points replace all existing points. SequenceNumber counts from 0 in
            // list order, and each point takes the unit name of the profile range. For example,
            // [0.2, 0.5, 1.0] gives sequence numbers 0, 1 and 2. All with a predicate that always
            // returns true serves as a loop over every element.
            if (profile.SetPoints != null && profile.SetPoints.Count > 0)
            {
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                var index = 0;
                profile.SetPoints.All(t =>
                {
                    var point = new CalibrationPointInfo(t)
                    {
                        SequenceNumber = index++,
                        Unit = acalProfile.Range?.Unit?.Name
                    };
                    acalProfile.Points.Add(point);
                    return true;
                });
            }
            #endregion

            #region LowPresure Gauge Test Points
            // The low gauge follows the same rules, using Range2, Cycles2 and SetPoints2, with the
            // DTO instrument's LowRange as the fallback.
            if (!profile.Range2.IsEmpty())
            {
                acalProfile.Range2 = new PressureRange(profile.Range2.LowerValue, profile.Range2.UpperValue, profile.Range2.Unit.Display);
            }
            if (acalProfile.Range2 == null)
            {
                var r = UUTDtoConverter._DtoInstrument as PressureRegulator;
                if (!r.LowRange.IsEmpty())
                {
                    acalProfile.Range2 = new PressureRange(r.LowRange.LowerValue, r.LowRange.UpperValue,
                        r.LowRange.Unit.Display);
                }
            }

            if (profile.Cycles2 > 0)
                acalProfile.Cycles2 = profile.Cycles2;

            if (profile.SetPoints2 != null && profile.SetPoints2.Count > 0)
            {
                // These points take the unit of Range2, which may differ from the unit of the high
                // gauge.
                acalProfile.Points2 = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                var index = 0;
                profile.SetPoints2.All(t =>
                {
                    var point = new CalibrationPointInfo(t)
                    {
                        SequenceNumber = index++,
                        Unit = acalProfile.Range2?.Unit?.Name
                    };
                    acalProfile.Points2.Add(point);
                    return true;
                });
            }

            #endregion

            return acalProfile;
        }

        /// <summary>
        /// Domain profile to DTO profile. The method returns null unless the input is a
        /// PressureRegulatorCalibrationProfile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            var acalProfile = dutProfile as PressureRegulatorCalibrationProfile;
            if (acalProfile == null) return null;

            var DtoProfile = new PressureRegulatorTestProfile();

            #region High Pressure Gauge Test Points

            // The unit is parsed whenever Range is non-null, even when the range is empty, so Unit
            // can be set while Range is left unset.
            var u = acalProfile.Range == null ? default(Unit) : Unit.Parse(acalProfile.Range.Unit.Name);
            if (acalProfile.Range != null && !acalProfile.Range.IsEmpty())
                DtoProfile.Range = new PhysicalQuantityRange(acalProfile.Range.Down.P, acalProfile.Range.Up.P, u);

            // Cycles are copied as they are, including zero.
            DtoProfile.Cycles = acalProfile.Cycles;

            DtoProfile.Unit = u;

            // Only each point's SetPoint value is carried over, in collection order. Sequence
            // numbers and point units are not included in the DTO.
            if (acalProfile.Points != null && acalProfile.Points.Count > 0)
            {
                DtoProfile.SetPoints = new System.Collections.Generic.List<double>();
                acalProfile.Points.All(t =>
                {
                    DtoProfile.SetPoints.Add(t.SetPoint);
                    return true;
                });
            }
            #endregion


            #region Low Pressure Gauge Test Points

            // The low gauge is mapped the same way from Range2, Cycles2 and Points2 into Range2,
            // Unit2 and SetPoints2.
            var u2 = acalProfile.Range2 == null ? default(Unit) : Unit.Parse(acalProfile.Range2.Unit.Name);
            if (acalProfile.Range2 != null && !acalProfile.Range2.IsEmpty())
            {
                DtoProfile.Range2 = new PhysicalQuantityRange(acalProfile.Range2.Down.P, acalProfile.Range2.Up.P, u2);
            }

            DtoProfile.Cycles2 = acalProfile.Cycles2;

            DtoProfile.Unit2 = u2;

            if (acalProfile.Points2 != null && acalProfile.Points2.Count > 0)
            {
                DtoProfile.SetPoints2 = new System.Collections.Generic.List<double>();
                acalProfile.Points2.All(t =>
                {
                    DtoProfile.SetPoints2.Add(t.SetPoint);
                    return true;
                });
            }
            #endregion

            return DtoProfile;
        }
    }
}
