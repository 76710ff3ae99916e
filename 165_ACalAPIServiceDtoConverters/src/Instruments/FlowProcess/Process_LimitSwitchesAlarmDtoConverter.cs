/*
 * Converts limit-switch alarm loop instruments and their calibration profiles between the domain
 * model and the API DTOs, in both directions. Each Convert overload creates the target object and
 * lets the inherited overload fill its part. It then copies the input range and stamps the UUT
 * classification and type. The profile conversions do the same for the process range, cycle count
 * and set-point count. They also rebuild the switch points one for one, numbering them from 1 on
 * the way back into the domain model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.LoopProcess;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.LoopProcess;

using ACalAPIService.DtoConverters.Attributes;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using ACalAPIService.DtoConverters.Instruments.LoopProcess;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    /// <summary>
    /// The attribute arguments pair this converter with the loop limit-switch UUT type constant and
    /// the matching DTO instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_LIMITSWITCH, InstrumentType.Process_LimitSwitchesAlarm)]
    public class Process_LimitSwitchesAlarmDtoConverter : LoopProcessGaugeDtoConverter
    {
        /// <summary>
        /// Runs the inherited Convert first. Then it builds the input range from the stored lower
        /// and upper values and the unit parsed from InputUnitStr.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var instrumentInfo = uutInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            Process_LimitSwitchesAlarm instrument = new Process_LimitSwitchesAlarm();

            this.Convert(instrumentInfo, instrument);

            instrument.InputRange = new PhysicalQuantityRange(
                instrumentInfo.InputDownValue,
                instrumentInfo.InputUpValue,
                Unit.Parse(instrumentInfo.InputUnitStr));

            return instrument;
        }
        /// <summary>
        /// Splits the DTO range back into lower value, upper value and unit. Classification and UUT
        /// type are set from constants, not copied from the DTO.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var instrument = dtoIns as Process_LimitSwitchesAlarm;
            LOOPLimitSwitchesAlarmsGaugeInfo instrumentInfo = new LOOPLimitSwitchesAlarmsGaugeInfo();

            this.Convert(instrument, instrumentInfo);

            instrumentInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.LOOP_INSTRUMENTS);

            instrumentInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_LOOP_LIMITSWITCH);

            instrumentInfo.InputDownValue = instrument.InputRange.LowerValue;
            instrumentInfo.InputUpValue = instrument.InputRange.UpperValue;
            // The unit is kept twice: as the text of Unit.Value, which Unit.Parse reads in the
            // opposite conversion, and as the ElectricSignalUnit looked up by display name.
            instrumentInfo.InputUnitStr = instrument.InputRange.Unit.Value.ToString();
            instrumentInfo.InputSeletedItem = ElectricSignalUnit.GetUnit(instrument.InputRange.Unit.Display);

            return instrumentInfo;
        }

        /// <summary>
        /// Returns null for a null profile. Otherwise the inherited overload copies its part, then
        /// this method adds the process range, cycles, set-point count and each switch point.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;

            var profile = dutProfile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            var dtoProfile = new Process_LimitSwitchesAlarmTestProfile();
            ConvertProfile(profile, dtoProfile);

            Unit proUnit = Unit.Parse(profile.ProRangeUnit);
            dtoProfile.Range = new PhysicalQuantityRange(profile.ProRangeDown, profile.ProRangeUp, proUnit);

            dtoProfile.Cycles = profile.Cycles;
            dtoProfile.SetpointCount = profile.SetPointNumber;

            dtoProfile.SetPoints = new List<ProcessSwitchSetPointInfoBase>();
            // All is used only to visit every point: the lambda always returns true, so All never
            // stops early. Each point is cast to Pro_SwitchCalibrationPointInfo to reach the
            // switch type, state and dead band, while SetPoint comes from the base point type.
            profile.Points.All(

                (t) =>
                {
                    dtoProfile.SetPoints.Add(
                    new ProcessSwitchSetPointInfoBase()
                    {
                        ControlType = DataConvertorHelper.Instance.ConvertControlType((t as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).Type),
                        SwitchState = DataConvertorHelper.Instance.ConvertSwitchState((t as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).SwitchState),
                        SwitchPoint = t.SetPoint,
                        DeadBandMin = (t as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).DeadBandMin,
                        DeadBandMax = (t as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).DeadBandMax
                    });
                    return true;
                });

            return dtoProfile;
        }

        /// <summary>
        /// Returns null for a null DTO profile. The range unit is written back by its display text
        /// and reused as the unit of every rebuilt point.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null) return null;

            var dtoProfile = _dtoProfile as Process_LimitSwitchesAlarmTestProfile;
            var acalProfile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            acalProfile.ProRangeDown = dtoProfile.Range.Lower.Value;
            acalProfile.ProRangeUp = dtoProfile.Range.Upper.Value;
            acalProfile.ProRangeUnit = dtoProfile.Range.Unit.Display;

            acalProfile.Cycles = dtoProfile.Cycles;
            acalProfile.SetPointNumber = dtoProfile.SetpointCount;

            // Sequence numbers start at 1 and rise by one per DTO set point in list order, so
            // three set points become points 1, 2 and 3.
            int index = 1;
            // A fresh collection is assigned here, so Points holds exactly the DTO set points that
            // follow.
            acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            dtoProfile.SetPoints.All(
                (t) =>
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo point = new Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo(t.SwitchPoint)
                        {
                            SequenceNumber = index++,
                            Type = DataConvertorHelper.Instance.ConvertControlType(t.ControlType),
                            SwitchState = DataConvertorHelper.Instance.ConvertSwitchState(t.SwitchState),
                            Unit = dtoProfile.Range.Unit.Display,
                            DeadBandMin = t.DeadBandMin,
                            DeadBandMax = t.DeadBandMax
                        };
                    acalProfile.Points.Add(point);
                    return true;
                });
            return acalProfile;
        }
    }
}
