/*
 * Converts temperature-process analog indicators between the calibration domain model and the ACal
 * DTOs, in both directions, for the instrument description and for the calibration profile. The
 * attribute registers this converter for the pairing of the PRO_ANALOGUE_INDICATOR UUT type and
 * InstrumentType.Process_AnalogIndicator. Each method follows the same order: cast the argument to
 * the concrete analog-indicator type, create a fresh target object, let the
 * TemperatureProcessGaugeDtoConverter base overload copy the shared fields, then copy the
 * indicator-specific fields. Enum-like values are translated through the DataConvertorHelper
 * singleton. Profile switch-point settings are copied only when switch checking is enabled.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    /// <summary>
    /// 工艺模拟显示表DtoConverter
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_ANALOGUE_INDICATOR, InstrumentType.Process_AnalogIndicator)]
    public class Process_AnalogIndicatorDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        /// <summary>
        /// 被检表转换：UUTInfo-->DUT
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The argument must be a Pro_AnalogIndicatorGaugeInfo; with any other type the as-cast
            // yields null, and reading SubUUTType below throws NullReferenceException at the
            // latest.
            var uutInfo_2 = uutInfo as Pro_AnalogIndicatorGaugeInfo;
            var dtoIns = new Process_AnalogIndicator();
            // The base call fills the shared gauge fields first, and the lines below add the
            // analog-indicator fields to the same new object.
            base.Convert(uutInfo_2, dtoIns);

            dtoIns.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(uutInfo_2.SubUUTType);
            // The range is rebuilt from the lower and upper range values. The unit crosses between
            // the two Unit types as text: the Display string here, and Unit.Value in the reverse
            // Convert.
            dtoIns.InputRange = new PhysicalQuantityRange(uutInfo_2.InputSignalLRV
                , uutInfo_2.InputSignalURV
                , Selbera.ACal.Dto.Unit.Parse(uutInfo_2.InputSignalUnit.Display));
            dtoIns.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(uutInfo_2.InputSignalType);
            // Deviation values are copied only for a deviation-simulation gauge; otherwise they
            // keep the defaults of the new Process_AnalogIndicator. The reverse Convert ties the
            // same copy to SubUUTType being PRO_ANALOGINDICATOR_DEVIATION rather than to this
            // flag.
            if (uutInfo_2.IsDeviationSimulationGauge)
            {
                dtoIns.NegativeDeviationValue = uutInfo_2.NegativeDeviationValue;
                dtoIns.PositiveDeviationValue = uutInfo_2.PositiveDeviationValue;
            }
            dtoIns.ElectricSignalProcessingType = DataConvertorHelper.Instance.ConvertElectricSignalProcessingType(uutInfo_2.ElectricSignalProcessingType);

            return dtoIns;
        }

        /// <summary>
        /// 被检表转换：DUT-->UUTInfo
        /// </summary>
        /// <param name="dtoIns"></param>
        /// <returns></returns>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            // The argument must be a Process_AnalogIndicator; otherwise dtoIns_2 is null and the
            // reads of SubUUTType and InputRange below throw.
            var dtoIns_2 = dtoIns as Process_AnalogIndicator;
            var uutInfo = new Pro_AnalogIndicatorGaugeInfo();
            base.Convert(dtoIns, uutInfo);

            // Classification and type are fixed constants rather than values read from the DTO,
            // and they overwrite anything the base call may have set.
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_ANALOGUE_INDICATOR);

            uutInfo.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(dtoIns_2.SubUUTType);
            uutInfo.InputSignalLRV = dtoIns_2.InputRange.LowerValue;
            uutInfo.InputSignalURV = dtoIns_2.InputRange.UpperValue;
            uutInfo.InputSignalUnit = Selbera.Domain.Unit.Parse(dtoIns_2.InputRange.Unit.Value);
            uutInfo.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(dtoIns_2.Graduation);

            // Only the deviation sub-type brings deviation values across; any other sub-type
            // leaves them at the new info object's defaults.
            if (dtoIns_2.SubUUTType == Selbera.ACal.Dto.Instruments.TemperatureProcess.Process_SubDUTType.PRO_ANALOGINDICATOR_DEVIATION)
            {
                uutInfo.NegativeDeviationValue = dtoIns_2.NegativeDeviationValue;
                uutInfo.PositiveDeviationValue = dtoIns_2.PositiveDeviationValue;
            }
            uutInfo.ElectricSignalProcessingType = DataConvertorHelper.Instance.ConvertElectricSignalProcessingType(dtoIns_2.ElectricSignalProcessingType);

            return uutInfo;
        }

        /// <summary>
        /// 校准方案转换：DutProfile-->AcalProfile
        /// </summary>
        /// <param name="dutProfile"></param>
        /// <returns></returns>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile maps to null. A non-null profile of another type makes the cast below
            // yield null and fails when its members are read.
            if (dutProfile == null)
                return null;

            var acalProfile = dutProfile as Pro_Analogue_IndicatorCalibrationProfile;
            var dtoProfile = new Process_AnalogIndicatorTestProfile();
            ConvertProfile(acalProfile, dtoProfile);

            dtoProfile.CJCModeType = DataConvertorHelper.Instance.ConvertCJCModeType(acalProfile.CJCModeSelected);
            dtoProfile.TemperatureDigit = acalProfile.TemperatureDigit;

            dtoProfile.IsCheckSwitchValue = acalProfile.IsCheckSwitchValue;
            // The flag is copied before it is tested, so switch cycles, set-point count and switch
            // points are sent only when switch checking is on; otherwise they stay at the new
            // profile's defaults.
            if (dtoProfile.IsCheckSwitchValue)
            {
                dtoProfile.SwitchCycles = acalProfile.SwitchCycle;
                dtoProfile.SetpointCount = acalProfile.SetPointNumber;
                dtoProfile.SwitchPoints = new List<double>();
                // All with a lambda that always returns true visits every element, so each point's
                // SetPoint is copied in order: points at 10, 50 and 90 become the list [10, 50,
                // 90].
                acalProfile.SwitchPoints.All(t =>
                    {
                        dtoProfile.SwitchPoints.Add(t.SetPoint);
                        return true;
                    });
            }

            return dtoProfile;
        }

        /// <summary>
        /// 校准方案转换：AcalProfile-->DutProfile
        /// </summary>
        /// <param name="dtoProfile"></param>
        /// <returns></returns>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
                return null;

            var dtoProfile = _dtoProfile as Process_AnalogIndicatorTestProfile;
            var acalProfile = new Pro_Analogue_IndicatorCalibrationProfile();
            ConvertProfile(dtoProfile, acalProfile);

            acalProfile.CJCModeSelected = DataConvertorHelper.Instance.ConvertCJCModeType(dtoProfile.CJCModeType);
            acalProfile.TemperatureDigit = dtoProfile.TemperatureDigit;

            acalProfile.IsCheckSwitchValue = dtoProfile.IsCheckSwitchValue;
            // As in the other direction, the switch settings and points are rebuilt only when
            // switch checking is on.
            if (acalProfile.IsCheckSwitchValue)
            {
                acalProfile.SwitchCycle = dtoProfile.SwitchCycles;
                acalProfile.SetPointNumber = dtoProfile.SetpointCount;

                //设置附加信息
                acalProfile.TabSelectedIndex = 0;

                // Sequence numbers start at 1 and rise by one per point in list order: set points
                // [10, 50, 90] become points numbered 1, 2 and 3.
                int index = 1;
                //设置试验点
                acalProfile.SwitchPoints = new ObservableCollection<CalibrationPointInfo>();
                dtoProfile.SwitchPoints.All(t =>
                {
                    // Each point takes its unit from the display text of the profile's Range unit,
                    // so all switch points share that unit. SetPoint is assigned again in the
                    // initializer with the same value passed to the constructor.
                    var SwitchPoint = new ProNew_SwitchCalibrationPointInfo(t, dtoProfile.Range.Unit.Display)
                    {
                        SequenceNumber = index++,
                        SetPoint = t
                    };
                    acalProfile.SwitchPoints.Add(SwitchPoint);
                    return (true);
                });

            }
            return acalProfile;
        }
    }
}
