/*
 * Converts a process temperature switch and its calibration profile between the domain model and
 * the API DTOs in both directions. Like the indicator converter, each method creates a new target,
 * lets the base converter copy the common fields, and then maps the input range, graduation and
 * sub-type through the DataConvertorHelper singleton. The profile methods carry a list of switch
 * setpoints, each with its control type, switch state and dead-band limits. These setpoints are
 * copied without any IsCheckSwitchValue gate.
 */
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    [InstrumentObjectConvert(UUTTypeConstant.PRO_TEMPERATURE_SWITCH, InstrumentType.Process_TemperatureSwitch)]
    public class Process_TemperatureSwitchDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The cast yields null for any other UUT info type, so the member reads below need a
            // Pro_TemperatureSwitchGaugeInfo.
            Pro_TemperatureSwitchGaugeInfo instrumentInfo = uutInfo as Pro_TemperatureSwitchGaugeInfo;

            var instrument = new Process_TemperatureSwitch();
            base.Convert(instrumentInfo, instrument);

            instrument.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(instrumentInfo.SubUUTType);

            instrument.InputRange = new Selbera.ACal.Dto.PhysicalQuantityRange(instrumentInfo.InputSignalLRV, instrumentInfo.InputSignalURV, Selbera.ACal.Dto.Unit.Parse(instrumentInfo.InputSignalUnit.Display));
            instrument.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(instrumentInfo.InputSignalType);

            return instrument;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Process_TemperatureSwitch ins = dtoIns as Process_TemperatureSwitch;

            var instrument = new Pro_TemperatureSwitchGaugeInfo();
            // dtoIns is the same reference as ins, so the base receives the same object.
            base.Convert(dtoIns, instrument);

            instrument.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            instrument.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_SWITCH);
            // Both SubUUTType and IndicatorGaugeType receive the same converted value.
            instrument.SubUUTType = instrument.IndicatorGaugeType = DataConvertorHelper.Instance.ConvertSubUUTType(ins.SubUUTType);
            instrument.InputSignalLRV = ins.InputRange.LowerValue;
            instrument.InputSignalURV = ins.InputRange.UpperValue;
            // The unit is parsed from the DTO unit's Value, while the outbound method builds the
            // DTO unit from the domain unit's Display.
            instrument.InputSignalUnit = Unit.Parse(ins.InputRange.Unit.Value);
            instrument.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(ins.Graduation);

            return instrument;
        }


        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            {
                return null;
            }

            // profile is null if dutProfile is some other profile type.
            var profile = dutProfile as Pro_TemperatureSwitchCalibrationProfile;

            var dtoProfile = new Process_TemperatureSwitchTestProfile();
            ConvertProfile(profile, dtoProfile);

            dtoProfile.Cycles = profile.SwitchCycle;
            dtoProfile.SetpointCount = profile.SetPointNumber;
            dtoProfile.SetPoints = new System.Collections.Generic.List<ProcessSwitchSetPointInfoBase>();
            // All acts as a loop because the predicate always returns true. Each point is cast to
            // ProNew_SwitchCalibrationPointInfo for its switch fields, so a point of any other
            // type yields null there and reading from it throws NullReferenceException.
            profile.SwitchPoints.All(t =>
            {
                dtoProfile.SetPoints.Add(new ProcessSwitchSetPointInfoBase()
                {
                    ControlType = DataConvertorHelper.Instance.ConvertControlType((t as ProNew_SwitchCalibrationPointInfo).Type),
                    SwitchState = DataConvertorHelper.Instance.ConvertSwitchState((t as ProNew_SwitchCalibrationPointInfo).SwitchState),
                    SwitchPoint = t.SetPoint,
                    DeadBandMin = (t as ProNew_SwitchCalibrationPointInfo).DeadBandMin,
                    DeadBandMax = (t as ProNew_SwitchCalibrationPointInfo).DeadBandMax
                });
                return true;
            });

            return dtoProfile;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
            {
                return null;
            }

            Process_TemperatureSwitchTestProfile dtoProfile = _dtoProfile as Process_TemperatureSwitchTestProfile;

            var acalProfile = new Pro_TemperatureSwitchCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            // This is always set to true, so a switch profile built from the DTO is marked as
            // checking switch values regardless of the DTO's contents.
            acalProfile.IsCheckSwitchValue = true;
            acalProfile.SwitchCycle = dtoProfile.Cycles;
            acalProfile.SetPointNumber = dtoProfile.SetpointCount;

            // Numbering starts at 1 and advances by one per point through the post-increment.
            int index = 01;
            acalProfile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            dtoProfile.SetPoints.All(t =>
            {
                // The unit is passed to the constructor and then assigned again in the
                // initializer, both from the DTO range's Display text. The initializer runs after
                // the constructor, so its value is the one that remains.
                CalibrationPointInfo pointInfo = new ProNew_SwitchCalibrationPointInfo(t.SwitchPoint, dtoProfile.Range.Unit.Display)
                {
                    SequenceNumber = index++,
                    Unit = dtoProfile.Range.Unit.Display,
                    SwitchState = DataConvertorHelper.Instance.ConvertSwitchState(t.SwitchState),
                    Type = DataConvertorHelper.Instance.ConvertControlType(t.ControlType),
                    DeadBandMin = t.DeadBandMin,
                    DeadBandMax = t.DeadBandMax
                };
                // Points are added in DTO list order, so SequenceNumber follows each point's
                // position in that list.
                acalProfile.SwitchPoints.Add(pointInfo);
                return true;
            });

            return acalProfile;
        }
    }
}
