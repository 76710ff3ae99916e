/*
 * Holds the conversion logic shared by the pressure gauge converters, mapping a PressureGaugeInfo
 * to and from the ACal PressureGauge DTO. Subclasses create the concrete objects and call these
 * overrides, each of which calls UUTDtoConverter first. Import fills gaps with defaults: Valid
 * patches an empty range or a missing accuracy on the DTO itself, and the DTO-to-domain Convert
 * adds its own defaults for accuracy, range and resolution. The two static ConvertProfile methods
 * carry range, cycles, stroke and set points between PressureCalibrationProfile and
 * PressureInstrumentTestProfile.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Profiles.Pressures;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    public abstract class PressureGaugeDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// The shared fields are exported after UUTDtoConverter's own, and both casts assume a
        /// pressure gauge on each side.
        /// </summary>
        protected override void Convert(UUTBaseInfo sourceUUT, Instrument dtoIns)
        {
            base.Convert(sourceUUT, dtoIns);

            Selbera.ACal.Dto.Instruments.Pressures.PressureGauge dtoInsBase = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.PressureGauge;
            PressureGaugeInfo acalPressureGauge = sourceUUT as PressureGaugeInfo;
            dtoInsBase.Accuracy = AccuracyConverter(acalPressureGauge.Accuracy);

            // The range is written only when it is non-empty and has a unit, because the DTO unit
            // is parsed from the unit's Name. Otherwise the DTO range is left as it was.
            if (!acalPressureGauge.Range.IsEmpty() && acalPressureGauge.Range.Unit != null)
                dtoInsBase.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalPressureGauge.Range.Down.P, acalPressureGauge.Range.Up.P, Selbera.ACal.Dto.Unit.Parse(acalPressureGauge.Range.Unit.Name));
            // Any sensor type other than the two matched here, including Unknow, is exported as
            // Gauge, so a record with Unknow comes back as G after a round trip.
            if (acalPressureGauge.SensorType == PressureSensorType.A)
            {
                dtoInsBase.PressureType = Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Absolute;
            }
            else if (acalPressureGauge.SensorType == PressureSensorType.D)
            {
                dtoInsBase.PressureType = Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Differential;
            }
            else
            {
                dtoInsBase.PressureType = Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Gauge;
            }
            dtoInsBase.PressureResolution = acalPressureGauge.Resolution;
        }

        /// <summary>
        /// Keeps the base result in r and returns it unchanged. The checks below never fail
        /// validation; they patch the DTO in place, so an empty range becomes 0 to 10 MPa and a
        /// missing accuracy becomes a numeric level of 2.5.
        /// </summary>
        protected override bool Valid(Instrument ins, out string msg)
        {
            bool r = base.Valid(ins, out msg);

            PressureGauge dtoPressureGauge = ins as PressureGauge;
            if (dtoPressureGauge.Range.IsEmpty())
            {
                Selbera.ACal.Dto.Unit defaultUnit;
                Selbera.ACal.Dto.Unit.TryParse("MPa", out defaultUnit);
                dtoPressureGauge.Range = new Selbera.ACal.Dto.PhysicalQuantityRange { LowerValue = 0, UpperValue = 10, Unit = defaultUnit };
            }
            if (dtoPressureGauge.Accuracy == null)
            {
                dtoPressureGauge.Accuracy = new Selbera.ACal.Dto.Data.NumericLevel(2.5);
            }
            return r;
        }

        protected override void Convert(Instrument dtoIns, UUTBaseInfo acalIns)
        {
            base.Convert(dtoIns, acalIns);
            Selbera.ACal.Dto.Instruments.Pressures.PressureGauge dtoPressureGauge = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.PressureGauge;
            PressureGaugeInfo acalPressureGauge = acalIns as PressureGaugeInfo;
            acalPressureGauge.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.PRESSURE_INSTRUMENTS);

            acalPressureGauge.Accuracy = PressureAccuracyConverter(dtoPressureGauge.Accuracy);
            // A null or Unknow accuracy from the converter is replaced with a verification level
            // of 2.5 percent FS.
            if (acalPressureGauge.Accuracy == null || acalPressureGauge.Accuracy.Type == AccuracyType.Unknow)
            {
                acalPressureGauge.Accuracy = new Cal2.MetrologyBase.PressureAccuracy() { Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel, FSPercent = 2.5 };
            }

            // A non-empty DTO range replaces the record's range, with the unit's Display text used
            // as the unit name.
            if (!dtoPressureGauge.Range.IsEmpty())
                acalPressureGauge.Range = new PressureRange(dtoPressureGauge.Range.LowerValue, dtoPressureGauge.Range.UpperValue, dtoPressureGauge.Range.Unit.Display);
            // If there is still no usable range at this point, a 0 to 1 Pa placeholder keeps Range
            // non-null for the resolution step below.
            if (acalPressureGauge.Range == null || acalPressureGauge.Range.IsEmpty())//兼容压力真空表，不填量程
            {
                acalPressureGauge.Range = new PressureRange(0.0, 1.0, "Pa");
            }
            // DTO pressure types that match none of the cases map to Unknow, which is exported
            // back as Gauge.
            if (dtoPressureGauge.PressureType == Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Gauge)
            {
                acalPressureGauge.SensorType = Cal2.MetrologyBase.PressureSensorType.G;
            }
            else if (dtoPressureGauge.PressureType == Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Absolute)
            {
                acalPressureGauge.SensorType = Cal2.MetrologyBase.PressureSensorType.A;
            }
            else if (dtoPressureGauge.PressureType == Selbera.ACal.Dto.Instruments.Pressures.Data.PressureType.Differential)
            {
                acalPressureGauge.SensorType = Cal2.MetrologyBase.PressureSensorType.D;
            }
            else
            {
                acalPressureGauge.SensorType = PressureSensorType.Unknow;
            }
            acalPressureGauge.Resolution = dtoPressureGauge.PressureResolution;
            // A resolution of zero or less is derived from the range maximum and the accuracy,
            // which is why both are settled above first. With the 0 to 1 Pa placeholder and the
            // 2.5 default accuracy, the helper receives 1.0 and 2.5.
            if (acalPressureGauge.Resolution <= 0)
            {
                acalPressureGauge.Resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(acalPressureGauge.Range.Up.P, acalPressureGauge.Accuracy.FSPercent);
            }
        }

        /// <summary>
        /// Needs acalProfile.Range with a unit, and the parsed unit is used both for the range and
        /// for the profile Unit.
        /// </summary>
        public static void ConvertProfile(PressureCalibrationProfile acalProfile, PressureInstrumentTestProfile dtoProfile)
        {
            Selbera.ACal.Dto.Unit u = Selbera.ACal.Dto.Unit.Parse(acalProfile.Range.Unit.Name);
            dtoProfile.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalProfile.Range.Down.P, acalProfile.Range.Up.P, u);
            dtoProfile.Cycles = acalProfile.Cycles;
            // Any division method other than OneWay is exported as RoundTrip.
            if (acalProfile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
            {
                dtoProfile.Stroke = Selbera.ACal.Dto.Data.TestStroke.OneWay;
            }
            else
            {
                dtoProfile.Stroke = Selbera.ACal.Dto.Data.TestStroke.RoundTrip;
            }
            dtoProfile.Unit = u;

            dtoProfile.SetPoints = new List<double>();
            acalProfile.Points.All(t =>
            {
                dtoProfile.SetPoints.Add(t.SetPoint);

                return true;
            });
        }

        /// <summary>
        /// Imports into an existing profile, so fields the DTO does not supply keep the profile's
        /// current values in the cases noted below.
        /// </summary>
        public static void ConvertProfile(PressureInstrumentTestProfile dtoProfile, PressureCalibrationProfile acalProfile)
        {
            if (!dtoProfile.Range.IsEmpty())
            {
                acalProfile.Range = new PressureRange(dtoProfile.Range.LowerValue,
                    dtoProfile.Range.UpperValue,
                    dtoProfile.Range.Unit.Display);
            }
            // When neither the DTO profile nor the existing profile gives a range, the range of
            // the instrument DTO held in _DtoInstrument is used if it is non-empty; otherwise
            // Range stays null.
            if (acalProfile.Range == null)
            {
                var dtoPressureGauge = _DtoInstrument as Selbera.ACal.Dto.Instruments.Pressures.PressureGauge;
                if (!dtoPressureGauge.Range.IsEmpty())
                {
                    acalProfile.Range = new PressureRange(dtoPressureGauge.Range.LowerValue,
                        dtoPressureGauge.Range.UpperValue,
                        dtoPressureGauge.Range.Unit.Display);
                }
            }
            acalProfile.Cycles = dtoProfile.Cycles;
            // Cycles are clamped to at least 1, so a count of 0 or a negative count becomes 1.
            if (acalProfile.Cycles < 1)
            {
                acalProfile.Cycles = 1;
            }

            // Anything other than OneWay, including RoundTrip, becomes Symmetric.
            if (dtoProfile.Stroke == Selbera.ACal.Dto.Data.TestStroke.OneWay)
            {
                acalProfile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
            }
            else
            {
                acalProfile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }

            //检定点
            if (dtoProfile.SetPoints != null && dtoProfile.SetPoints.Count > 0)
            {
                // Points are rebuilt only for a non-empty list and are numbered from 1 in order,
                // so 1, 2.5 and 4 get sequence numbers 1, 2 and 3. The unit name is null when the
                // profile still has no range.
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                int sequenceNumber = 1;
                dtoProfile.SetPoints.All(t =>
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo calibPoint
                        = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(t)
                        {
                            SequenceNumber = sequenceNumber++,
                            Unit = acalProfile.Range?.Unit?.Name,
                        };

                    acalProfile.Points.Add(calibPoint);

                    return true;
                });
            }

            // SetPointNumber follows the DTO list rather than Points: a null or empty list sets it
            // to 0 even though the earlier Points are kept.
            acalProfile.SetPointNumber = dtoProfile.SetPoints?.Count ?? 0;
        }
    }
}
