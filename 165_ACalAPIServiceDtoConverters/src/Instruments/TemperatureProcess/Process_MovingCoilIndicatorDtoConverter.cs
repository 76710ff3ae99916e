/*
 * Converts a moving-coil indicator instrument and its calibration profile between the Cal2 domain
 * model and the ACal DTO types, in both directions. Each Convert overload lets the base
 * TemperatureProcessGaugeDtoConverter copy the common fields first, then maps the sub-type, input
 * range and graduation. The ConvertProfile overloads copy the common profile fields, and also the
 * switch cycle, set-point count and switch points when switch-value checking is on. There are no
 * record-data, base-error, channel or CJC fields here. On the way to the domain model, the
 * converted sub-type is stored in both SubUUTType and IndicatorGaugeType.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using Selbera.Domain;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    /// <summary>
    /// 动圈指示仪表
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR, InstrumentType.Process_MovingCoilIndicator)]
    public class Process_MovingCoilIndicatorDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        /// <summary>
        /// The base overload fills the common fields before the indicator fields below are set.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            Pro_MovingCoilIndicatorGaugeInfo uut = uutInfo as Pro_MovingCoilIndicatorGaugeInfo;

            Process_MovingCoilIndicator instrument = new Process_MovingCoilIndicator();
            base.Convert(uut,instrument);

            instrument.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(uut.SubUUTType);
            // The domain unit's Display text is parsed into a DTO Unit. The reverse method parses
            // the DTO unit's Value string back into a domain Unit.
            instrument.InputRange = new PhysicalQuantityRange( uut.InputSignalLRV,uut.InputSignalURV,Selbera.ACal.Dto.Unit.Parse(uut.InputSignalUnit.Display));
            instrument.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(uut.InputSignalType);

            return instrument;
        }

        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Process_MovingCoilIndicator dInstrument = dtoIns as Process_MovingCoilIndicator;

            Pro_MovingCoilIndicatorGaugeInfo uut = new Pro_MovingCoilIndicatorGaugeInfo();
            base.Convert(dInstrument, uut);
            // Classification and type are fixed constants, so the result is always tagged as a
            // temperature-process moving-coil indicator, whatever the DTO says.
            uut.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            uut.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR);
            // A chained assignment: one converted value is written to IndicatorGaugeType and then
            // to SubUUTType, so the two always match after conversion.
            uut.SubUUTType = uut.IndicatorGaugeType = DataConvertorHelper.Instance.ConvertSubUUTType(dInstrument.SubUUTType);

            // The range bounds are split apart. For example, a DTO range from 0 to 50 gives
            // InputSignalLRV 0 and InputSignalURV 50.
            uut.InputSignalLRV =dInstrument.InputRange.LowerValue;
            uut.InputSignalURV = dInstrument.InputRange.UpperValue;
            uut.InputSignalUnit = Selbera.Domain.Unit.Parse(dInstrument.InputRange.Unit.Value);

            uut.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(dInstrument.Graduation);

            return uut;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile gives null, not an empty DTO profile.
            if (dutProfile == null) return null;

            Pro_MovingCoil_IndicatorCalibrationProfile acalProfile = dutProfile as Pro_MovingCoil_IndicatorCalibrationProfile;
            Process_MovingCoilIndicatorTestProfile dtoProfile = new Process_MovingCoilIndicatorTestProfile();
            #region 公用属性
            ConvertProfile(acalProfile, dtoProfile);
            #endregion
            #region 新规程标准表测量法所使用的的转换点检查项目；20170206

            // Switch-point fields are copied only when this flag is true. Otherwise they keep the
            // new DTO profile's defaults.
            dtoProfile.IsCheckSwitchValue = acalProfile.IsCheckSwitchValue;
            if (dtoProfile.IsCheckSwitchValue)
            {
                dtoProfile.SwitchCycles = acalProfile.SwitchCycle;

                dtoProfile.SetpointCount = acalProfile.SetPointNumber;
                dtoProfile.SwitchPoints = new List<double>();
                // The lambda always returns true, so All goes through every switch point and
                // copies each SetPoint in order.
                acalProfile.SwitchPoints.All(t =>
                {
                    dtoProfile.SwitchPoints.Add(t.SetPoint);
                    return true;
                });
            }

            #endregion

            return dtoProfile;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            // Reverse of the method above: null in gives null out.
            if (_dtoProfile == null) return null;

            Process_MovingCoilIndicatorTestProfile dtoProfile = _dtoProfile as Process_MovingCoilIndicatorTestProfile;
            Pro_MovingCoil_IndicatorCalibrationProfile acalProfile = new Pro_MovingCoil_IndicatorCalibrationProfile();
            #region 公用属性
            ConvertProfile(dtoProfile, acalProfile);
            #endregion
          
            #region 新规程标准表测量法所使用的的转换点检查项目；20170206

            acalProfile.IsCheckSwitchValue = dtoProfile.IsCheckSwitchValue;
            if (acalProfile.IsCheckSwitchValue)
            {

                // As in the recorder converter, SetPointNumber is copied back from the DTO.
                acalProfile.SetPointNumber = dtoProfile.SetpointCount;
                acalProfile.SwitchCycle = dtoProfile.SwitchCycles;
                // The tab selection goes back to the first tab, and the sequence numbering below
                // starts at 1.
                acalProfile.TabSelectedIndex = 0;
                int index = 1;
                acalProfile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // index is post-incremented inside the lambda, so two DTO points 20 and 80 get
                // sequence numbers 1 and 2.
                dtoProfile.SwitchPoints.All(t =>
                {
                    // Each point takes its value and the display text of the profile range's unit.
                    // SetPoint is then set again to the same t.
                    ProNew_SwitchCalibrationPointInfo x = new ProNew_SwitchCalibrationPointInfo(t, dtoProfile.Range.Unit.Display)
                    {
                        SequenceNumber = index++,
                        SetPoint = t
                    };
                    CalibrationPointInfo measurePoint = x;
                    acalProfile.SwitchPoints.Add(measurePoint);

                    return true;
                });

            }

            #endregion

            // Switch data is present only if the DTO had IsCheckSwitchValue set.
            return acalProfile;
        }

       
    }
}
