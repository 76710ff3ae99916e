/*
 * Converts flow volume totalizer instruments and their calibration profiles between the domain
 * model and the DTO layer. Instrument conversion builds the target object and hands it to the
 * inherited flow gauge Convert for the shared fields. In the DTO-to-domain direction it then
 * stamps the flow classification and the totalizer UUT type. Profile conversion calls the shared
 * static ConvertProfile first, which returns at once for totalizer profiles. The set-point count,
 * cycles and set points are therefore copied here, and the input signal range is not transferred
 * in either direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using InstrumentObjectConvert = ACalAPIService.DtoConverters.Attributes.InstrumentObjectConvertAttribute;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.FlowProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.FlowProcess;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    /// <summary>
    /// Pairs the domain totalizer UUT type constant with the DTO instrument type for this
    /// converter.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER, InstrumentType.Process_FlowVolumeTotalizer)]
    public class Process_FlowVolumeTotalizerDtoConverter : FlowProcessGaugeDtoConverter
    {
        #region Overrides of UUTDtoConverterBase

        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            // A non-totalizer input makes acalIns null, and the inherited Convert then receives
            // null.
            FLOWVolumeTotalizersGaugeInfo acalIns = uutInfo as FLOWVolumeTotalizersGaugeInfo;
            Process_FlowVolumeTotalizer dtoIns = new Process_FlowVolumeTotalizer();
            Convert(acalIns, dtoIns);
            return dtoIns;
        }

        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            Process_FlowVolumeTotalizer dtoTmp = dtoIns as Process_FlowVolumeTotalizer;
            FLOWVolumeTotalizersGaugeInfo acalIns = new FLOWVolumeTotalizersGaugeInfo();
            Convert(dtoTmp, acalIns);
            // These are set after the shared conversion, so these classification and type values
            // are what the returned object carries.
            acalIns.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
            acalIns.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER);
            return acalIns;
        }

        #endregion

        #region Overrides of AbstractDtoConverter<AbstractCalibrationProfile,InstrumentTestProfileBase>

        /// <summary>
        /// 将仪表检定的数据传输至dto中
        /// </summary>
        /// <param name="dutProfile">要传输的数据</param>
        /// <returns>结果</returns>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile gives a null result rather than an exception.
            if (dutProfile == null)
            {
                return null;
            }
            Cal2.DomainModel.Calibration.Profiles.Process.FLOWVolumeTotalizersCalibrationProfile acalProfile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Process.FLOWVolumeTotalizersCalibrationProfile;
            Process_FlowVolumeTotalizerTestProfile dtoProfile = new Process_FlowVolumeTotalizerTestProfile();
            //基本信号设置
            ConvertProfile(acalProfile, dtoProfile);
            //特有的信号设置
            dtoProfile.SetpointCount = acalProfile.SetPointNumber;
            // These are copied here because the shared helper returned early for this profile type
            // and set nothing.
            dtoProfile.Cycles = acalProfile.Cycles;
            dtoProfile.SetPoints = new List<double>();
            // Points must be non-null. Each point's SetPoint is copied in order through the
            // always-true All.
            acalProfile.Points.All(t => { dtoProfile.SetPoints.Add(t.SetPoint); return true; });
            return dtoProfile;
        }

        /// <summary>
        /// 将dto中的数据传输至校验仪中
        /// </summary>
        /// <param name="_dtoProfile">需要传输的数据</param>
        /// <returns>结果</returns>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
            {
                return null;
            }
            // A profile of any other type casts to null, and the following accesses throw.
            Process_FlowVolumeTotalizerTestProfile dtoProfile = _dtoProfile as Process_FlowVolumeTotalizerTestProfile;
            var acalProfile = new Cal2.DomainModel.Calibration.Profiles.Process.FLOWVolumeTotalizersCalibrationProfile();
            //基本信号设置
            ConvertProfile(dtoProfile, acalProfile);
            //特有的信号设置
            acalProfile.SetPointNumber = dtoProfile.SetpointCount;
            acalProfile.Cycles = dtoProfile.Cycles;
            // Only a non-empty SetPoints list replaces the points. They are numbered from 1 and
            // tagged with the range unit's display text, which needs dtoProfile.Range to be set.
            if (dtoProfile.SetPoints != null && dtoProfile.SetPoints.Count > 0)
            {
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                int index = 1;
                dtoProfile.SetPoints.All(t => { var info = new CalibrationPointInfo(t) { SequenceNumber = index++, Unit = dtoProfile.Range.Unit.Display }; acalProfile.Points.Add(info); return true; });
            }
            return acalProfile;
        }

        #endregion
    }
}
