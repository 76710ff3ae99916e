/*
 * Converts a measurement-recorder instrument and its calibration profile between the Cal2 domain
 * model and the ACal DTO types, in both directions. Each Convert overload lets the base
 * TemperatureProcessGaugeDtoConverter fill the common fields on the new object first, then sets
 * the recorder fields: sub-type, input range, graduation, record data type and base-error
 * calculation type. The ConvertProfile overloads do the same for profiles, adding the
 * converse-calibration flags, channel count, CJC settings and channel corrections, and also the
 * switch points when switch-value checking is on. Every enum or value mapping goes through the
 * shared DataConvertorHelper.Instance.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.Domain;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    /// <summary>
    /// 测量法记录仪表
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_MEASUREMENTRECORDER, InstrumentType.Process_MeasurementRecorder)]
    public class Process_MeasurementRecorderDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        /// <summary>
        /// Builds a new DTO instrument from domain info. The base two-argument overload fills the
        /// common fields, then the recorder-specific fields are set on the same object.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            Pro_MeasurementRecorderInfo uut = uutInfo as Pro_MeasurementRecorderInfo;

            Process_MeasurementRecorder instrument = new Process_MeasurementRecorder();
            base.Convert(uut,instrument);

            instrument.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(uut.SubUUTType);
            // The unit crosses between the models as text. Here the domain unit's Display string
            // is parsed into a DTO Unit. The reverse method parses the DTO unit's Value into a
            // domain Unit.
            instrument.InputRange = new PhysicalQuantityRange( uut.InputSignalLRV,uut.InputSignalURV,Selbera.ACal.Dto.Unit.Parse(uut.InputSignalUnit.Display));
            instrument.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(uut.InputSignalType);
            instrument.RecordDataType = DataConvertorHelper.Instance.ConvertRecordDataType(uut.SelectedRecordDataType);
            instrument.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType(uut.BaseErrorCalType);

            return instrument;
        }

        /// <summary>
        /// Builds new domain info from a DTO instrument, mirroring the method above field by field.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Process_MeasurementRecorder dInstrument = dtoIns as Process_MeasurementRecorder;

            Pro_MeasurementRecorderInfo uut = new Pro_MeasurementRecorderInfo();
            base.Convert(dInstrument, uut);
            // Classification and type come from fixed constants, not from the DTO, so the result
            // is always tagged as a temperature-process measurement recorder.
            uut.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            uut.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_MEASUREMENTRECORDER);
            uut.SubUUTType = DataConvertorHelper.Instance.ConvertSubUUTType(dInstrument.SubUUTType);

            // The DTO range is split back into separate bounds. For example, a range from 4 to 20
            // sets InputSignalLRV to 4 and InputSignalURV to 20.
            uut.InputSignalLRV = dInstrument.InputRange.LowerValue;
            uut.InputSignalURV = dInstrument.InputRange.UpperValue;

            uut.InputSignalUnit = Selbera.Domain.Unit.Parse(dInstrument.InputRange.Unit.Value);

            uut.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(dInstrument.Graduation);
            uut.SelectedRecordDataType = DataConvertorHelper.Instance.ConvertRecordDataType(dInstrument.RecordDataType);
            uut.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType(dInstrument.BaseErrorCalType);
            
            return uut;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile gives null, not an empty DTO profile.
            if (dutProfile == null) return null;

            Pro_MeasurementRecorderCalibrationProfile acalProfile = dutProfile as Pro_MeasurementRecorderCalibrationProfile;
            Process_MeasurementRecorderTestProfile dtoProfile = new Process_MeasurementRecorderTestProfile();
            #region 公用属性
            // Calls the two-argument overload, not this one, to copy the common profile fields
            // before the recorder-only ones below.
            ConvertProfile(acalProfile, dtoProfile);
            #endregion
            #region 非公用属性
            dtoProfile.IsConverselyCalibration = acalProfile.IsConverselyCalibration;
            dtoProfile.IsShowConverselyCal = acalProfile.IsShowConverselyCal;
            dtoProfile.ChannelsCount = acalProfile.ChannelsCount;
            //20210105新增通道误差修正
            dtoProfile.CJCModeType = DataConvertorHelper.Instance.ConvertCJCModeType(acalProfile.CJCModeSelected);
            // The CJC mode, the CJC value and the per-channel corrections are carried next to
            // ChannelsCount. The same helper converts them back in the reverse method.
            dtoProfile.CJCValue = acalProfile.CJCValue;
            dtoProfile.ChannelCorrectionValues = DataConvertorHelper.Instance.ConvertChannelCorrectionValues(acalProfile.ChannelCorrections);
            #endregion
            #region 新规程标准表测量法所使用的的转换点检查项目；20170206

            // Switch-point data is copied only when this flag is set. Otherwise SwitchCycles,
            // SetpointCount and SwitchPoints keep the new DTO profile's defaults.
            dtoProfile.IsCheckSwitchValue = acalProfile.IsCheckSwitchValue;
            if (dtoProfile.IsCheckSwitchValue)
            {
                dtoProfile.SwitchCycles = acalProfile.SwitchCycle;

                dtoProfile.SetpointCount = acalProfile.SetPointNumber;
                dtoProfile.SwitchPoints = new List<double>();
                // All is used only as a loop. The lambda always returns true, so enumeration never
                // stops early and every set point is added in collection order.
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
            // Mirrors the method above in reverse: null in gives null out.
            if (_dtoProfile == null) return null;

            Process_MeasurementRecorderTestProfile dtoProfile = _dtoProfile as Process_MeasurementRecorderTestProfile;
            Pro_MeasurementRecorderCalibrationProfile acalProfile = new Pro_MeasurementRecorderCalibrationProfile();
            #region 公用属性
            // Two-argument overload for the common fields, the same as in the DTO-bound direction.
            ConvertProfile (dtoProfile,acalProfile);
            #endregion
            #region 非公用属性
            acalProfile.IsConverselyCalibration = dtoProfile.IsConverselyCalibration;
            acalProfile.IsShowConverselyCal = dtoProfile.IsShowConverselyCal;
            acalProfile.ChannelsCount = dtoProfile.ChannelsCount;
            //20210105新增通道误差修正
            acalProfile.CJCModeSelected = DataConvertorHelper.Instance.ConvertCJCModeType(dtoProfile.CJCModeType);
            acalProfile.CJCValue = dtoProfile.CJCValue;
            acalProfile.ChannelCorrections = DataConvertorHelper.Instance.ConvertChannelCorrectionValues(dtoProfile.ChannelCorrectionValues);
           
            #endregion
            #region 新规程标准表测量法所使用的的转换点检查项目；20170206

            acalProfile.IsCheckSwitchValue = dtoProfile.IsCheckSwitchValue;
            if (acalProfile.IsCheckSwitchValue)
            {

                acalProfile.SwitchCycle = dtoProfile.SwitchCycles;

                acalProfile.SetPointNumber = dtoProfile.SetpointCount;
                // When the switch points are rebuilt, the tab selection goes back to index 0.
                acalProfile.TabSelectedIndex = 0;
                // The lambda captures index and post-increments it, so SwitchPoints [10, 50, 90]
                // get sequence numbers 1, 2 and 3.
                int index = 1;
                acalProfile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                    dtoProfile.SwitchPoints.All(t =>
                {
                    // Each point is built from its value and the display text of the profile
                    // range's unit. The initializer sets SetPoint again to the same value t.
                    ProNew_SwitchCalibrationPointInfo x= new ProNew_SwitchCalibrationPointInfo(t, dtoProfile.Range.Unit.Display)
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

            // The returned profile has switch data only if IsCheckSwitchValue was true in the DTO.
            return acalProfile;
        }

       
    }
}
