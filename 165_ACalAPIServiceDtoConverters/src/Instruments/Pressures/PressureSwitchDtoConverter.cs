/*
 * Converts pressure-switch instruments and their calibration profiles between the domain model and
 * the ACal DTO types, in both directions. Instrument conversion hands the fields shared with
 * gauges to the PressureGaugeDtoConverter base, then maps the switch-specific ones: sub-type to
 * gauge type, regulate flags to adjust booleans, and differential gap tolerances. Profile
 * conversion to DTO copies the range, cycles and every set point. Conversion back starts from a
 * profile built for the current UUT, overrides it only with the DTO values that are present, and
 * numbers the points from 1. The reverse profile conversion reads the _ACalUUTBaseInfo and
 * _DtoInstrument state, so those must be populated before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using DomainSetPointControlType = Cal2.DomainModel.PressureSwitchSetPointControlType;
using DtoSetPointControlType = Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// The attribute pairs the domain UUT type constant P_SWITCHES with the DTO instrument type
    /// Pressure_PressureSwitch for this converter.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SWITCHES, InstrumentType.Pressure_PressureSwitch)]
	public class PressureSwitchDtoConverter : PressureGaugeDtoConverter
	{        
		#region overrider from PressureGaugeDtoConverter

		/// <summary>
		/// Converts the specified UUT information.
		/// </summary>
		/// <param name="uutInfo">The UUT information.</param>
		/// <returns></returns>
		protected override Instrument Convert(UUTBaseInfo uutInfo)
		{
            // Any UUT that is not a PressureSwitchInfo yields null rather than an exception.
            var pressureSwitch = uutInfo as PressureSwitchInfo;
			if(pressureSwitch == null)
                return null;

            var convertedInstrument = new global::Selbera.ACal.Dto.Instruments.Pressures.PressureSwitch();
            // Base conversion runs first and fills the fields shared with gauges; the assignments
            // below then set the switch-specific ones.
            base.Convert(uutInfo, convertedInstrument);

            // A missing sub-type defaults to mechanical and is written back onto the source
            // object, so conversion mutates its input.
            if (pressureSwitch.SubUUTType == null)
            {
                pressureSwitch.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_MECH);
            }

            // A sub-type ID outside these cases leaves GaugeType as it was after base conversion.
            switch (pressureSwitch.SubUUTType.UUTTypeID)
            {
                case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_MECH:
                    convertedInstrument.GaugeType = PressureSwitchGaugesType.Mechanic;
                    break;
                case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_NPN:
                    convertedInstrument.GaugeType = PressureSwitchGaugesType.NPN;
                    break;
                case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_PNP:
                    convertedInstrument.GaugeType = PressureSwitchGaugesType.NPN;
                    break;
            }

            // Only RegulateType.Regulate becomes true; any other value, such as UnRegulate, maps
            // to false.
            convertedInstrument.CanAdjustSetPoint = pressureSwitch.RegulateSetPoint == RegulateType.Regulate;
            convertedInstrument.CanAdjustDeadband = pressureSwitch.RegulateDifferentGap == RegulateType.Regulate;
                
		    // Gap tolerances are copied as-is, with no unit conversion or range check.
		    convertedInstrument.DifferentGapToleranceMin = pressureSwitch.DifferentGapToleranceMin;
            convertedInstrument.DifferentGapToleranceMax = pressureSwitch.DifferentGapToleranceMax;

            return convertedInstrument;
		}

        /// <summary>
        /// Converts the specified dto instrument.
        /// </summary>
        /// <param name="dtoInstrument">The dto instrument.</param>
        /// <returns></returns>
        protected override UUTBaseInfo Convert(Instrument dtoInstrument)
        {
            var dtoSwitchInstrument = dtoInstrument as global::Selbera.ACal.Dto.Instruments.Pressures.PressureSwitch;
            if (dtoSwitchInstrument == null)
                return null;

            // Classification and type are assigned to the new domain object before base conversion
            // fills the shared gauge fields.
            var originUUT = new PressureSwitchInfo();
            originUUT.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            originUUT.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SWITCHES);
            base.Convert(dtoInstrument, originUUT);

            // 设置校准默认等级
            var accuracies = GlobalParam.Instance.PressureSwitch?.Accuracy?.AccuracyList;
            // When a configured accuracy list exists and lacks the converted FS percent, its first
            // entry replaces it as a verification-level accuracy. For example, a list {0.5, 1.0}
            // with an incoming 0.25 gives 0.5. With no list or an empty list, the base-converted
            // accuracy stays.
            if (accuracies != null && accuracies.Count > 0 && !accuracies.Contains(originUUT.Accuracy.FSPercent)) {
                var accuracy = accuracies.FirstOrDefault();
                originUUT.Accuracy = new PressureAccuracy{ Type = AccuracyType.VerificationLevel, FSPercent = accuracy };
            }

            // The switch type is always Bourdon tube, whatever the DTO holds.
            originUUT.SwitchType = PressureSwitchType.BourdonTubeType;
            // Unrecognised gauge types fall back to the mechanical sub-type, the same as the
            // Mechanic case.
            switch (dtoSwitchInstrument.GaugeType)
            {
                case PressureSwitchGaugesType.Mechanic:
                    originUUT.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_MECH);
                    break;
                case PressureSwitchGaugesType.NPN:
                    originUUT.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_NPN);
                    break;
                case PressureSwitchGaugesType.PNP:
                    originUUT.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_PNP);
                    break;
                default:
                    originUUT.SubUUTType = UUTTypeHelper.GetUUTSubType(Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_SWITCH_MECH);
                    break;
            }

            // The booleans map back to Regulate or UnRegulate, the inverse of the
            // instrument-to-DTO mapping.
            originUUT.RegulateSetPoint = dtoSwitchInstrument.CanAdjustSetPoint ? RegulateType.Regulate : RegulateType.UnRegulate;
            originUUT.RegulateDifferentGap = dtoSwitchInstrument.CanAdjustDeadband ? RegulateType.Regulate : RegulateType.UnRegulate;

            var min = dtoSwitchInstrument.DifferentGapToleranceMin;
            originUUT.DifferentGapToleranceMin = min;
            var max = dtoSwitchInstrument.DifferentGapToleranceMax;
            originUUT.DifferentGapToleranceMax = max;

            string valueStr;
            // When TryParsePowerOfTen rejects the resolution's string form, the resolution is
            // recomputed from the upper range pressure via GetDigits with 5 and GetResolution.
            if (TryParsePowerOfTen(originUUT.Resolution.ToString(), out valueStr) == false)
            {
                originUUT.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(originUUT.Range.Up.P, 5));
            }

            return originUUT;
        }

        #endregion

        #region IDtoConverter 成员

        /// <summary>
        /// Converts the profile.
        /// </summary>
        /// <param name="dutProfile">The dut profile.</param>
        /// <returns></returns>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A profile that is not a switch profile yields null.
            var cppProfile = dutProfile as PressureSwitchCalibrationProfile;

            if (cppProfile == null)
                return null;

            //组合成Dto对象
            var dtoProfile = new PressureSwitchTestProfile();

            // The unit is parsed once from the domain range's unit name and used for both the
            // range and the profile's Unit.
            var unit = Unit.Parse(cppProfile.Range.Unit.Name);
            dtoProfile.Range = new PhysicalQuantityRange(cppProfile.Range.Down.P, cppProfile.Range.Up.P, unit);
            dtoProfile.Cycles = cppProfile.Cycles;
            dtoProfile.Unit = unit;

            dtoProfile.IsCustomChangeRateRange = cppProfile.IsCustomChangeRateRange;

            dtoProfile.SetPoints = new List<PressureSwitchSetPointInfo>();
            // All is used only to iterate; the lambda returns true, so every point is visited.
            // Switch-specific fields come from casting each point to SwitchCalibrationPointInfo,
            // while SetPoint is read from the point directly.
            cppProfile.Points.All(t =>
            {
                dtoProfile.SetPoints.Add(new PressureSwitchSetPointInfo
                                             {
                                                 ControlType = new Func<DtoSetPointControlType>(() =>
                                                 {
                                                     // Type IDs 100, 200 and 300 map to High, Low and
                                                     // HighAndLow respectively.
                                                     switch ((t as SwitchCalibrationPointInfo).Type.ID)
                                                     {
                                                         case 100:
                                                             return DtoSetPointControlType.High;
                                                         case 200:
                                                             return DtoSetPointControlType.Low;
                                                         case 300:
                                                             return DtoSetPointControlType.HighAndLow;
                                                     }
                                                     // Any other type ID falls back to High.
                                                     return DtoSetPointControlType.High;
                                                 })(),
                                                 SetPoint = t.SetPoint,
                                                 DeadBandMin = 
                                                     (t as SwitchCalibrationPointInfo).DeadBandMin,
                                                 DeadBandMax = 
                                                     ( t as SwitchCalibrationPointInfo).DeadBandMax,
                                                 ChangeRateLow = 
                                                     (t as SwitchCalibrationPointInfo).ChangeRateLow,
                                                 ChangeRateHigh =  
                                                     (t as SwitchCalibrationPointInfo).ChangeRateHigh,
                                                 WorkPressure = 
                                                     (t as SwitchCalibrationPointInfo).WorkPressure
                                             });
                // Returning true keeps All from stopping early.
                return true;
            });

            return dtoProfile;
        }

        /// <summary>
        /// Converts the profile.
        /// </summary>
        /// <param name="dtoProfile">The dto profile.</param>
        /// <returns></returns>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            // Without a current UUT no profile is produced.
            if (_ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }

            // The helper's profile for the current UUT is the starting point, or an empty switch
            // profile if it is not one. The DTO values below override it only where they are
            // present.
            var  acalProfile = (new UUTCalibrationProfileHelper(_ACalUUTBaseInfo.UUT, null, false, true, false, null, null)).Profile as PressureSwitchCalibrationProfile;
            if(acalProfile == null)
            {
                acalProfile = new  PressureSwitchCalibrationProfile();
            }

            // A DTO profile that is not a switch profile returns the starting profile unchanged.
            var dtoPressureProfile = dtoProfile as PressureSwitchTestProfile;
            if (dtoPressureProfile == null)
            {
                return acalProfile;
            }
            // An empty DTO range keeps the starting profile's range.
            if (dtoPressureProfile.Range.IsEmpty()==false)
            {
                acalProfile.Range = new PressureRange( dtoPressureProfile.Range.LowerValue,
                    dtoPressureProfile.Range.UpperValue,
                    dtoPressureProfile.Range.Unit.Display);
            }
            // If there is still no range, the high range of the DTO instrument, viewed as a
            // PressureRegulator, is used.
            if (acalProfile.Range==null)
            {
                var dtoGauge = _DtoInstrument as PressureRegulator;
                if (dtoGauge.HighRange.IsEmpty()== false)
                {
                    acalProfile.Range = new PressureRange(dtoGauge.HighRange.LowerValue,
                        dtoGauge.HighRange.UpperValue,
                        dtoGauge.HighRange.Unit.Display);
                }
            }

            // Cycles of zero or less keep the starting profile's value.
            if (dtoPressureProfile.Cycles > 0 )
            {
                acalProfile.Cycles = dtoPressureProfile.Cycles;
            }

            // A null or empty set-point list keeps the starting points and SetPointNumber.
            if (dtoPressureProfile.SetPoints != null && dtoPressureProfile.SetPoints.Count > 0)
            {
                // Existing points are cleared, so the DTO set points replace them wholly rather
                // than merging.
                acalProfile.Points.Clear();
                // Sequence numbers start at 1 and grow per point, so three set points get 1, 2 and
                // 3 in list order.
                var index = 1;
                dtoPressureProfile.SetPoints.All(t =>
                {
                    var p = new SwitchCalibrationPointInfo(t.SetPoint)
                    {
                        Type = new Func<DomainSetPointControlType>(() => {
                            // Unrecognised control types fall back to High.
                            switch (t.ControlType)
                            {
                                case DtoSetPointControlType.High:
                                    return DomainSetPointControlType.High;
                                case DtoSetPointControlType.Low:
                                    return DomainSetPointControlType.Low;
                                case DtoSetPointControlType.HighAndLow:
                                    return DomainSetPointControlType.HighAndLow;
                                default:
                                    return DomainSetPointControlType.High;
                            }
                        })()
                    };
                    p.SequenceNumber = index++;
                    // Every point takes the display string of the profile-level unit, not a
                    // per-point unit.
                    p.Unit = dtoPressureProfile.Unit.Display;
                    p.DeadBandMax = t.DeadBandMax;
                    p.DeadBandMin = t.DeadBandMin;
                    p.ChangeRateHigh = t.ChangeRateHigh;
                    p.ChangeRateLow = t.ChangeRateLow;
                    p.WorkPressure = t.WorkPressure;

                    // p is passed by ref after its fields are set, so the instance added next is
                    // whatever CreateCalibrationPointInfo leaves in p.
                    acalProfile.CreateCalibrationPointInfo(ref p, t.SetPoint);
                    acalProfile.Points.Add(p);
                    return true;
                });

                // SetPointNumber is kept equal to the number of points just built.
                acalProfile.SetPointNumber = acalProfile.Points.Count;
            }

            return acalProfile;
          
        }
        #endregion

     

       
    }
}
