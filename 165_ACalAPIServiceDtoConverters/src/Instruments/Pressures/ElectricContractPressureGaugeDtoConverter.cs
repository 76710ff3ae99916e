/*
 * Converts electric contact dial pressure gauges and their calibration profiles between the Cal2
 * domain model and the ACal DTOs, in both directions. Each instrument method hands the shared
 * gauge fields (accuracy, range, pressure type and resolution) to PressureGaugeDtoConverter and
 * handles the stop pin, estimated accuracy, adjustment type and gauge type itself. The profile
 * methods work the same way: they call the base class's static ConvertProfile for range, cycles,
 * stroke and set points, then copy tapping, adjustment type and the two electric contact set-point
 * lists. The attribute pairs this converter with the P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE UUT
 * type and the matching DTO instrument type.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// 电接点压力表
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE, InstrumentType.Pressure_ElectricContactDialPressureGauge)]
    public class ElectricContractPressureGaugeDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// Expects uutInfo to be an ElectricContactPressureGaugeInfo, because the cast result p is
        /// used without a check. The base Convert call fills the shared gauge fields into the new
        /// DTO before the electric contact fields are set.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            ElectricContactPressureGaugeInfo p = uutInfo as ElectricContactPressureGaugeInfo;

            Selbera.ACal.Dto.Instruments.Pressures.ElectricContactDialPressureGauge result = new Selbera.ACal.Dto.Instruments.Pressures.ElectricContactDialPressureGauge();
            Convert(uutInfo, result);

            result.Shotpin = p.StopPin;
            // The estimated accuracy comes from the record.
            result.EstimatedAccuracy = p.EstimatedAccuracy;

            // Only ThreeAdjustment maps to Three, and every other domain value is written as Two.
            if (p.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
            {
                result.AdjustType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Three;
            }
            else
            {
                result.AdjustType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Two;
            }

            // Any gauge type other than DirectOperated is exported as OptimizedMagnetism.
            if (p.InstrumentType == ElectricContactPressureGaugeType.DirectOperated)
            {
                result.GaugeType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeType.DirectOperated;
            }
            else
            {
                result.GaugeType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeType.OptimizedMagnetism;
            }

            return result;
        }

        /// <summary>
        /// Builds a new domain record from a DTO that must be an ElectricContactDialPressureGauge.
        /// Classification and UUT type are set from the pressure constants and the electric contact
        /// fields are copied. Only then does the base Convert at the end fill accuracy, range,
        /// sensor type and resolution and apply its defaults.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Selbera.ACal.Dto.Instruments.Pressures.ElectricContactDialPressureGauge dtoInsBase = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.ElectricContactDialPressureGauge;
            ElectricContactPressureGaugeInfo p = new ElectricContactPressureGaugeInfo();
            p.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            p.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE);

            p.StopPin = dtoInsBase.Shotpin;
            // This copies the imported estimated accuracy, as export writes the record's own value.
            p.EstimatedAccuracy = dtoInsBase.EstimatedAccuracy;
            
            // Mirrors the export mapping: Three becomes ThreeAdjustment, and anything else,
            // including None, becomes TwoAdjustment.
            if (dtoInsBase.AdjustType == Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Three)
            {
                p.ElectricContactAdjustType = Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
            }
            else
            {
                p.ElectricContactAdjustType = Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.TwoAdjustment;
            }

            // Anything other than DirectOperated becomes OptimizedMagnetism, so both gauge types
            // survive a round trip unchanged.
            if (dtoInsBase.GaugeType == Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeType.DirectOperated)
            {
                p.InstrumentType = Cal2.DomainModel.ElectricContactPressureGaugeType.DirectOperated;
            }
            else
            {
                p.InstrumentType = Cal2.DomainModel.ElectricContactPressureGaugeType.OptimizedMagnetism;
            }


            Convert(dtoIns, p);

            return p;
        }

        /// <summary>
        /// Returns null when _ACalUUTBaseInfo has no UUT. Otherwise it starts from the profile that
        /// UUTCalibrationProfileHelper gives for that UUT, or from a new empty profile when that
        /// result is not an electric contact profile. The DTO values are then written over it.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            if (_ACalUUTBaseInfo.UUT == null) return null;

            ElectricContactPressureGaugeCalibrationProfile filledProfile = null;

            var uutHelper = new UUTCalibrationProfileHelper(_ACalUUTBaseInfo.UUT, null, false, false, null);
            filledProfile = uutHelper.Profile as ElectricContactPressureGaugeCalibrationProfile;

            if (filledProfile == null)
            {
                filledProfile = new ElectricContactPressureGaugeCalibrationProfile();
            }

            var dtoPressureProfile = dtoProfile as Selbera.ACal.Dto.Profiles.Pressures.ElectricContactPressureGaugeTestProfile;
            // A DTO of another profile type leaves the starting profile untouched, and that
            // profile is returned as it is.
            if (dtoPressureProfile == null) return filledProfile;

            // Range, cycles, stroke and the general set points come from the shared static
            // conversion, which has its own rules for empty lists and cycle clamping.
            ConvertProfile(dtoPressureProfile, filledProfile);
            filledProfile.IsTapping = dtoPressureProfile.IsTapping;
            if (dtoPressureProfile.AdjustType == Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Three)
            {
                filledProfile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
            }
            else
            {
                filledProfile.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
            }

            int sequenceNumber = 1;
            // A null list keeps the set points the starting profile already had, but an empty
            // non-null list clears them. The general points behave differently and are replaced
            // only when the list is non-empty.
            if (dtoPressureProfile.ElectricContactSetPoints != null)
            {
                filledProfile.ElectricContactSetPoints = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

                sequenceNumber = 1;
                // All serves as a loop here: the lambda always returns true, so every element is
                // visited. Each point is numbered from 1 in list order and tagged with the profile
                // unit's Display text, which needs dtoPressureProfile.Unit to be set. For set
                // points 0.4 and 0.8 the sequence numbers are 1 and 2.
                dtoPressureProfile.ElectricContactSetPoints.All(t =>
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo calibPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(t)
                    {
                        SequenceNumber = sequenceNumber++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    filledProfile.ElectricContactSetPoints.Add(calibPoint);

                    return true;
                });
            }

            if (dtoPressureProfile.ElectricContactUpperLimitSetPoints != null)
            {
                filledProfile.ElectricContactUpperLimitSetPoints = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

                // The counter restarts, so the upper-limit points are numbered from 1 separately
                // from the set points.
                sequenceNumber = 1;
                dtoPressureProfile.ElectricContactUpperLimitSetPoints.All(t =>
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo calibPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(t)
                    {
                        SequenceNumber = sequenceNumber++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    filledProfile.ElectricContactUpperLimitSetPoints.Add(calibPoint);

                    return true;
                });
            }

            return filledProfile;
        }

        /// <summary>
        /// Returns null unless dutProfile is an electric contact profile. The shared fields go
        /// through the base static conversion first.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            ElectricContactPressureGaugeCalibrationProfile acalProfile = dutProfile as ElectricContactPressureGaugeCalibrationProfile;
            if (acalProfile == null) return null;

            var dtoProfile = new Selbera.ACal.Dto.Profiles.Pressures.ElectricContactPressureGaugeTestProfile();
            ConvertProfile(acalProfile, dtoProfile);
            dtoProfile.IsTapping = acalProfile.IsTapping;
            // Unlike the instrument mapping, a value that is neither TwoAdjustment nor
            // ThreeAdjustment is exported as None, and importing None back yields TwoAdjustment.
            if (acalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.TwoAdjustment)
            {
                dtoProfile.AdjustType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Two;
            }
            else if (acalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
            {
                dtoProfile.AdjustType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.Three;
            }
            else
            {
                dtoProfile.AdjustType = Selbera.ACal.Dto.Instruments.Pressures.Data.ElectricContactPressureGaugeAdjustType.None;
            }

            //示值
            dtoProfile.ElectricContactSetPoints = new List<double>();
            // Only the SetPoint values are exported; sequence numbers and units are dropped and
            // rebuilt from list order on import. Both collections are read without a null check,
            // so they must exist on the profile.
            acalProfile.ElectricContactSetPoints.All(t =>
            {
                dtoProfile.ElectricContactSetPoints.Add(t.SetPoint);

                return true;
            });

            //上限值
            dtoProfile.ElectricContactUpperLimitSetPoints = new List<double>();
            acalProfile.ElectricContactUpperLimitSetPoints.All(t =>
            {
                dtoProfile.ElectricContactUpperLimitSetPoints.Add(t.SetPoint);

                return true;
            });

            return dtoProfile;
        }
    }
}
