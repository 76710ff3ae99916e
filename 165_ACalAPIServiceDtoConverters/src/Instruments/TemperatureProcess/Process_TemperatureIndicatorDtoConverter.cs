/*
 * Maps a digital process temperature indicator, and its calibration profile, between the domain
 * calibration model and the API DTOs in both directions. Each method creates a new target, lets
 * the base TemperatureProcessGaugeDtoConverter copy the shared fields, and then fills the
 * indicator-specific fields, translating enums through the DataConvertorHelper singleton. The
 * class attribute pairs PRO_DIGITAL_INDICATOR with InstrumentType.Process_TemperatureIndicator,
 * and the DTO-to-domain Convert writes that same type constant back. Switch-point settings in the
 * profile are copied only when IsCheckSwitchValue is set.
 */
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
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
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    [InstrumentObjectConvert(UUTTypeConstant.PRO_DIGITAL_INDICATOR, InstrumentType.Process_TemperatureIndicator)]
    public class Process_TemperatureIndicatorDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The cast yields null when uutInfo is any other type, so every member read below
            // depends on callers passing Pro_TemperatureIndicatorGaugeInfo.
            Pro_TemperatureIndicatorGaugeInfo instrumentInfo = uutInfo as Pro_TemperatureIndicatorGaugeInfo;

            var instrument = new Process_TemperatureIndicator();
            // The shared fields are filled first, so any property written both there and below
            // ends up with the value set here.
            base.Convert(instrumentInfo, instrument);

            instrument.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(instrumentInfo.SubUUTType);

            // The DTO unit is parsed from the domain unit's Display text, while the reverse method
            // parses the DTO unit's Value.
            instrument.InputRange = new Selbera.ACal.Dto.PhysicalQuantityRange(instrumentInfo.InputSignalLRV, instrumentInfo.InputSignalURV, Selbera.ACal.Dto.Unit.Parse(instrumentInfo.InputSignalUnit.Display));
            instrument.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(instrumentInfo.InputSignalType);
            instrument.ControlModeType = DataConvertorHelper.Instance.ConvertControlModelType(instrumentInfo.SelectedControlModelType);
            instrument.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType(instrumentInfo.BaseErrorCalType);
            

            return instrument;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Process_TemperatureIndicator ins = dtoIns as Process_TemperatureIndicator;

            var instrument = new  Pro_TemperatureIndicatorGaugeInfo();
            base.Convert(ins,instrument);

            instrument.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            instrument.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
            // The chained assignment stores one converted value in both SubUUTType and
            // IndicatorGaugeType, so the two match after conversion.
            instrument.SubUUTType = instrument.IndicatorGaugeType = DataConvertorHelper.Instance.ConvertSubUUTType(ins.SubUUTType);
            instrument.InputSignalLRV = ins.InputRange.LowerValue;
            instrument.InputSignalURV = ins.InputRange.UpperValue;
            instrument.InputSignalUnit = Unit.Parse(ins.InputRange.Unit.Value);
            instrument.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(ins.Graduation);
            instrument.SelectedControlModelType = DataConvertorHelper.Instance.ConvertControlModelType(ins.ControlModeType);
            instrument.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType( ins.BaseErrorCalType);
            


            return instrument;
        }


        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile yields null rather than an empty DTO.
            if (dutProfile == null)
            {
                return null;
            }

            Pro_Digital_IndicatorCalibrationProfile profile = dutProfile as Pro_Digital_IndicatorCalibrationProfile;

            var dtoProfile = new Process_TemperatureIndicatorTestProfile();
            ConvertProfile(profile, dtoProfile);

            dtoProfile.IsConverselyCalibration = profile.IsConverselyCalibration;
            dtoProfile.IsShowConverselyCal = profile.IsShowConverselyCal;

            dtoProfile.IsCheckSwitchValue = profile.IsCheckSwitchValue;//温度指示调节仪的信息要在开关选项中配置
            // With checking off, the DTO's switch fields keep whatever values a new object starts
            // with.
            if (dtoProfile.IsCheckSwitchValue)
            {
                dtoProfile.SwitchCycles = profile.SwitchCycle;
                dtoProfile.SetpointCount = profile.SetPointNumber;
                dtoProfile.SwitchPoints = new System.Collections.Generic.List<double>();
                // All works as a loop here: because the predicate always returns true, every point
                // is visited and its SetPoint is appended in order, and the boolean result is
                // discarded. An empty collection leaves an empty list.
                profile.SwitchPoints.All(t => { dtoProfile.SwitchPoints.Add(t.SetPoint); return true; });
            }


            return dtoProfile;


        }


        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
            {
                return null;
            }

            Process_TemperatureIndicatorTestProfile dtoProfile = _dtoProfile as Process_TemperatureIndicatorTestProfile;
            var acalProfile = new Pro_Digital_IndicatorCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            acalProfile.IsConverselyCalibration = dtoProfile.IsConverselyCalibration;
            acalProfile.IsShowConverselyCal = dtoProfile.IsShowConverselyCal;

            acalProfile.IsCheckSwitchValue = dtoProfile.IsCheckSwitchValue;//温度指示调节仪的信息要在开关选项中配置
            // This mirrors the outbound gate, so no switch points are built while checking is off.
            if (acalProfile.IsCheckSwitchValue)
            {
                acalProfile.SwitchCycle = dtoProfile.SwitchCycles;
                acalProfile.SetPointNumber = dtoProfile.SetpointCount;
                acalProfile.TabSelectedIndex = 0;
                // The literal 01 is just 1, so sequence numbers start at one. For example,
                // setpoints 50, 100 and 150 get numbers 1, 2 and 3 through the post-increment.
                int index = 01;
                acalProfile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                dtoProfile.SwitchPoints.All(t =>
                {
                    // Each point takes the DTO range's unit Display text, so all switch points
                    // share the profile's unit.
                    CalibrationPointInfo pointInfo = new ProNew_SwitchCalibrationPointInfo(t, dtoProfile.Range.Unit.Display)
                    {
                        SequenceNumber = index++,//序号
                        SetPoint = t,//设定点
                    };
                    acalProfile.SwitchPoints.Add(pointInfo);
                    return true;
                });
            }

            return acalProfile;
        }
    }
}
