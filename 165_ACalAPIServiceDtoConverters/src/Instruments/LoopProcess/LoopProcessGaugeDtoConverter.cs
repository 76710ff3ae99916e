/*
 * Shared conversion for loop process gauges between domain UUT and profile models and their DTOs.
 * The Convert overrides add full-scale accuracy and resolution to the base UUT conversion in each
 * direction. Subclasses use the static ConvertProfile pair for the common profile fields, and both
 * methods return early for limit switch and alarm profiles. The two directions differ.
 * Domain-to-DTO builds Range from the input signal, while DTO-to-domain copies only cycles,
 * set-point count and set points, leaving the input signal fields of acalProfile unchanged.
 */
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using UUTDtoConverter = ACalAPIService.DtoConverters.Instruments.UUTDtoConverter;
using LoopProcessGaugeBase = Selbera.ACal.Dto.Instruments.LoopProcess.LoopProcessGaugeBase;
using InstrumentTestProfileBase = Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase;
using LoopProcessInstrumentTestProfile = Selbera.ACal.Dto.Profiles.LoopProcess.LoopProcessInstrumentTestProfile;
using ProcessTestProfile = Cal2.DomainModel.Calibration.Profiles.Process.ProcessCalibrationProfile;
using ProcessGaugeInfo = Cal2.DomainModel.Calibration.UUTInfo.Process.ProcessGaugeInfo;
using UUTBaseInfo = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Data;
using design_unit = Selbera.ACal.Dto.Unit;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Cal2.DomainModel.Calibration.Profiles;
using Selbera.ACal.Dto.Profiles.LoopProcess;
using Cal2.DomainModel.Calibration.CalibrationPoint;


namespace ACalAPIService.DtoConverters.Instruments.LoopProcess
{
    public abstract class LoopProcessGaugeDtoConverter : UUTDtoConverter
    {
        #region Overrides of UUTDtoConverterBase

        protected override void Convert(UUTBaseInfo acalIns, Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            // Base fields are copied first. This needs a LoopProcessGaugeBase DTO and a
            // ProcessGaugeInfo, because the as casts yield null otherwise.
            base.Convert(acalIns, dtoIns);
            LoopProcessGaugeBase dtoTmp = dtoIns as LoopProcessGaugeBase;
            ProcessGaugeInfo acaIns = acalIns as ProcessGaugeInfo;
            dtoTmp.Accuracy = new FullSpanAccuracy(acaIns.FullScaleAccuracy);
            dtoTmp.Resolution = acaIns.Resolution;
        }

        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns, UUTBaseInfo acalIns)
        {
            base.Convert(dtoIns, acalIns);
            LoopProcessGaugeBase dtoTmp = dtoIns as LoopProcessGaugeBase;
            ProcessGaugeInfo acaIns = acalIns as ProcessGaugeInfo;
            // Reverses the FullSpanAccuracy wrapping done in the other direction. System.Convert
            // is spelled out because the class's own Convert methods hide the bare name.
            acaIns.FullScaleAccuracy = System.Convert.ToDouble(dtoTmp.Accuracy.Value);
            acaIns.Resolution = dtoTmp.Resolution;
        }

        #endregion

        /// <summary>
        /// 将测试模式的数据转化为dto层的数据
        /// </summary>
        public static void ConvertProfile(ProcessTestProfile acalProfile, LoopProcessInstrumentTestProfile dtoProfile)
        {
            //显示/开关
            if (acalProfile is LOOPLimitSwitchesAlarmsCalibrationProfile) return;
            //信号∮4-20mA=量程:4-20
            design_unit unit = design_unit.Parse(acalProfile.InputSignalUnit);
            // The stored unit string is parsed into a DTO unit before the range is built from LRV
            // and URV.
            dtoProfile.Range = new PhysicalQuantityRange(acalProfile.InputSignalLRV, acalProfile.InputSignalURV, unit);
            dtoProfile.SetpointCount = acalProfile.SetPointNumber;
            dtoProfile.Cycles = acalProfile.Cycles;
            //转化测试点
            dtoProfile.SetPoints = new List<double>();
            // The always-true predicate makes All visit each point in order, acting as a foreach.
            // A null Points list throws.
            acalProfile.Points.All(t => { dtoProfile.SetPoints.Add(t.SetPoint); return true; });
        }

        /// <summary>
        /// 将dto层的测试模式数据保存到view模型中
        /// </summary>
        public static void ConvertProfile(LoopProcessInstrumentTestProfile dtoProfile, ProcessTestProfile acalProfile)
        {
            // Limit switch and alarm DTO profiles leave acalProfile untouched.
            if (dtoProfile is Process_LimitSwitchesAlarmTestProfile) return;
            acalProfile.Cycles = dtoProfile.Cycles;
            acalProfile.SetPointNumber = dtoProfile.SetpointCount;
            //设置选定的测试点
            if (dtoProfile.SetPoints != null && dtoProfile.SetPoints.Count > 0)
            {
                // Non-empty SetPoints replace the point list, while null or empty keeps the
                // existing points.
                acalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                int index = 1;
                // Points are numbered from 1 and carry the range unit's display text, so Range
                // must be non-null whenever set points are present.
                dtoProfile.SetPoints.All(t => { var info = new CalibrationPointInfo(t) { SequenceNumber = index++, Unit = dtoProfile.Range.Unit.Display }; acalProfile.Points.Add(info); return true; });
            }

        }
    }
}
