/*
 * Shared conversion for flow process gauges between the domain UUT and profile models and their
 * DTO counterparts. The protected Convert overrides run the base UUT conversion and then add
 * full-scale accuracy and resolution, in each direction. Subclasses call the static ConvertProfile
 * pair for the common profile fields: input signal range, cycles, set-point count and set points.
 * Both ConvertProfile methods return at once, copying nothing, when given a volume totalizer
 * profile.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using UUTDtoConverter = ACalAPIService.DtoConverters.Instruments.UUTDtoConverter;
using FlowProcessGaugeBase = Selbera.ACal.Dto.Instruments.FlowProcess.FlowProcessGaugeBase;
using InstrumentTestProfileBase = Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase;
using FlowProcessInstrumentTestProfile = Selbera.ACal.Dto.Profiles.FlowProcess.FlowProcessInstrumentTestProfile;
using ProcessTestProfile = Cal2.DomainModel.Calibration.Profiles.Process.ProcessCalibrationProfile;
using ProcessGaugeInfo = Cal2.DomainModel.Calibration.UUTInfo.Process.ProcessGaugeInfo;
using UUTBaseInfo = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Data;
using design_unit = Selbera.ACal.Dto.Unit;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Selbera.ACal.Dto.Profiles.FlowProcess;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;


namespace ACalAPIService.DtoConverters.Instruments.FlowProcess
{
    public abstract class FlowProcessGaugeDtoConverter : UUTDtoConverter
    {
        #region Overrides of UUTDtoConverterBase

        protected override void Convert(UUTBaseInfo acalIns, Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            // Base fields are copied first, and this override then adds the gauge-specific ones.
            base.Convert(acalIns, dtoIns);
            // Requires dtoIns to be a FlowProcessGaugeBase and acalIns to be a ProcessGaugeInfo.
            // The as casts give null otherwise, and the next assignment throws.
            FlowProcessGaugeBase dtoTmp = dtoIns as FlowProcessGaugeBase;
            ProcessGaugeInfo acaIns = acalIns as ProcessGaugeInfo;
            dtoTmp.Accuracy = new FullSpanAccuracy(acaIns.FullScaleAccuracy);
            dtoTmp.Resolution = acaIns.Resolution;
        }

        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns, UUTBaseInfo acalIns)
        {
            base.Convert(dtoIns, acalIns);
            FlowProcessGaugeBase dtoTmp = dtoIns as FlowProcessGaugeBase;
            ProcessGaugeInfo acaIns = acalIns as ProcessGaugeInfo;
            // System.Convert is written out because the class's own Convert methods would hide the
            // bare name. This turns the wrapped FullSpanAccuracy value back into the double stored
            // on the domain gauge.
            acaIns.FullScaleAccuracy = System.Convert.ToDouble(dtoTmp.Accuracy.Value);
            acaIns.Resolution = dtoTmp.Resolution;
        }

        #endregion

        /// <summary>
        /// 将测试模式的数据转化为dto层的数据
        /// </summary>
        public static void ConvertProfile(ProcessTestProfile acalProfile, FlowProcessInstrumentTestProfile dtoProfile)
        {
            // Totalizer profiles leave dtoProfile untouched here, and their own converter fills
            // what it needs.
            if (acalProfile is FLOWVolumeTotalizersCalibrationProfile)
            {
                return;
            }
            //信号∮4-20mA=量程:4-20
            design_unit unit = design_unit.Parse(acalProfile.InputSignalUnit);
            dtoProfile.Range = new PhysicalQuantityRange(acalProfile.InputSignalLRV, acalProfile.InputSignalURV, unit);
            dtoProfile.Cycles = acalProfile.Cycles;
            dtoProfile.SetpointCount = acalProfile.SetPointNumber;
            //转化测试点
            dtoProfile.SetPoints = new List<double>();
            // All with a predicate that always returns true visits every point, so it works as a
            // foreach. Set points are copied in order, and a null Points list throws.
            acalProfile.Points.All(t => { dtoProfile.SetPoints.Add(t.SetPoint); return true; });
        }

        /// <summary>
        /// 将dto层的测试模式数据保存到view模型中
        /// </summary>
        public static void ConvertProfile(FlowProcessInstrumentTestProfile dtoProfile, ProcessTestProfile acalProfile)
        {
            if (dtoProfile is Process_FlowVolumeTotalizerTestProfile)
            {
                return;
            }
            acalProfile.InputSignalLRV = dtoProfile.Range.Lower.Value;
            acalProfile.InputSignalURV = dtoProfile.Range.Upper.Value;
            acalProfile.InputSignalUnit = dtoProfile.Range.Unit.Value.ToString();
            acalProfile.Cycles = dtoProfile.Cycles;
            acalProfile.SetPointNumber = dtoProfile.SetpointCount;
            acalProfile.Cycles = dtoProfile.Cycles;
            //设置选定的测试点
            if (dtoProfile.SetPoints != null && dtoProfile.SetPoints.Count > 0)
            {
                // A non-empty SetPoints list replaces the existing points outright. A null or
                // empty list leaves acalProfile.Points as it was.
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                int index = 1;
                // SequenceNumber counts from 1, so set points [4, 12, 20] become points numbered
                // 1, 2, 3, each tagged with the range unit's display text. Range must therefore be
                // set whenever set points are given.
                dtoProfile.SetPoints.All(t => { var info = new CalibrationPointInfo(t) { SequenceNumber = index++, Unit = dtoProfile.Range.Unit.Display }; acalProfile.Points.Add(info); return true; });
            }
        }
    }
}
