/*
 * Builds calibration records for loop instruments (signal isolators, transmitters, limit switches)
 * and flowmeters (differential-pressure, instantaneous, totalizer) from a scanned task. Each
 * method casts task.Instrument to one instrument type and fills a matching gauge-info object with
 * UUT type, classification, name, ID, manufacturer and location. It assigns that object to
 * calibrationRecord.UUTInfo and then calls the shared loop or flow initializer. It then copies
 * range, unit and transfer-function fields, assigns a record number if none exists, and builds
 * as-found and as-left data through same-named overloads for each result info that is not null.
 * The later steps cast calibrationRecord.UUTInfo back to the gauge-info type, so they rely on that
 * property still holding the object assigned before the shared call.
 */
using System;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Selbera.IO;
using Selbera.IO.USB;
using Selbera.Domain;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DataAccess;
using Selbera.Comm.Devices.DPC2;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// 用于DPC2外校任务导入的辅助类
    /// </summary>
    public partial class TaskImportHelpers:DPC2TaskImportViewModel
    {
        #region 信号隔离器的导入

        #region 信号隔离器(24.V回路)的任务导入

        /// <summary>
        /// 用于信号隔离器(24.V回路)的任务导入
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_LoopConvertors(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DILoopTransmitter; otherwise the
            // as cast yields null and reading Name below throws NullReferenceException.
            var loopConvertorInstrument = task.Instrument as DILoopTransmitter;
            var loopConvertorGaugeInfo = new LOOPSignalIsolatorConvertersGaugeInfo();
            // UUTType and UUTClassification come from UUTTypeHelper lookups by numeric code; the
            // loop methods here use 3300x0 codes with 430, and the flow methods use 3200x0 codes
            // with 420.
            loopConvertorGaugeInfo.UUTType = UUTTypeHelper.GetUUTType(330020);
            loopConvertorGaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            loopConvertorGaugeInfo.UUTName = loopConvertorInstrument.Name;
            loopConvertorGaugeInfo.UUTID = loopConvertorInstrument.ID.ToString("N");
            loopConvertorGaugeInfo.Manufacturer = loopConvertorInstrument.Manufacturer;
            loopConvertorGaugeInfo.InstallLocation = loopConvertorInstrument.Location;

            // UUTInfo is set before the shared loop initializer runs, and the property casts below
            // read this same object back.
            calibrationRecord.UUTInfo = loopConvertorGaugeInfo;

            // The shared loop step receives both result infos, either of which may be null, so it
            // runs before the type-specific fields are filled in.
            this.Initialize_CommonLoopInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            //特有信息
            var outLowerRange = loopConvertorInstrument.OutputRange.LRV;
            // Only the output range is copied for this instrument type; LRV becomes
            // OutputDownValue and URV becomes OutputUpValue.
            var outUpperRange = loopConvertorInstrument.OutputRange.URV;
            // The unit is carried as its name string and turned into an ElectricSignalUnit by
            // Parse below.
            var outputRangeUnit = loopConvertorInstrument.OutputRange.Unit.Name;

            (calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputUpValue = outUpperRange;
            (calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputDownValue = outLowerRange;
            (calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputSeletedItem = ElectricSignalUnit.Parse(outputRangeUnit);

            // An existing record number is kept, and SetRecordNo is called only when the number is
            // null or empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            // When no as-found result was scanned, AsFoundData is left as it was rather than
            // cleared.
            if (asFoundResultInfo != null)
            {
                // The four-argument overload builds one data set from a single result info and the
                // instrument, and the same overload is used for both the as-found and the as-left
                // pass.
                calibrationRecord.AsFoundData = Initialize_LoopConvertors(calibrationRecord, asFoundResultInfo, loopConvertorInstrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopConvertors(calibrationRecord, asLeftResultInfo, loopConvertorInstrument);
            }
        }
        #endregion

        #region 信号隔离器(4-L_回路)的任务导入

        /// <summary>
        /// 用于信号变换器(4-L_回路)的任务导入
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_LoopTransmitters(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DISignalIsolator; otherwise this
            // as cast yields null and the next member access throws.
            var loopTransmitterInstrument = task.Instrument as DISignalIsolator;
            var loopTransmitterGaugeInfo = new LOOPSensorsTransmittersGaugeInfo();
            loopTransmitterGaugeInfo.UUTType = UUTTypeHelper.GetUUTType(330030);
            loopTransmitterGaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            loopTransmitterGaugeInfo.UUTName = loopTransmitterInstrument.Name;
            loopTransmitterGaugeInfo.UUTID = loopTransmitterInstrument.ID.ToString("N");
            loopTransmitterGaugeInfo.Manufacturer = loopTransmitterInstrument.Manufacturer;
            loopTransmitterGaugeInfo.InstallLocation = loopTransmitterInstrument.Location;

            calibrationRecord.UUTInfo = loopTransmitterGaugeInfo;

            // The shared loop initializer runs only after UUTInfo holds the transmitter gauge
            // info.
            this.Initialize_CommonLoopInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            //特有信息
            var inLowerRange = loopTransmitterInstrument.InputRange.LRV;
            // The input range feeds the Input* fields, and the output range below feeds the
            // TransMitter* fields.
            var inUpperRange = loopTransmitterInstrument.InputRange.URV;
            var inputRangeUnit = loopTransmitterInstrument.InputRange.Unit.Name;

            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).InputUpValue = inUpperRange;
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).InputDownValue = inLowerRange;
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).InputSeletedItem = ElectricSignalUnit.Parse(inputRangeUnit);

            var outLowerRange = loopTransmitterInstrument.OutputRange.LRV;
            // LRV and URV are copied as they stand; no check is made that the lower value is below
            // the upper.
            var outUpperRange = loopTransmitterInstrument.OutputRange.URV;
            // TransMitterUnit is parsed below from the same output unit name, so both input and
            // output units go through ElectricSignalUnit.Parse.
            var outputRangeUnit = loopTransmitterInstrument.OutputRange.Unit.Name;

            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterUpValue = outUpperRange;
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterDownValue = outLowerRange;
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterUnit = ElectricSignalUnit.Parse(loopTransmitterInstrument.OutputRange.Unit.Name);
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransferFunctionSeletedItem = ConvertTransferFunction(loopTransmitterInstrument.XferFunction.FunType);

            // The record number is assigned before the result data sets are built, as in the loop
            // convertor method.
            if(string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_LoopTransmitters(calibrationRecord, asFoundResultInfo, loopTransmitterInstrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopTransmitters(calibrationRecord, asLeftResultInfo, loopTransmitterInstrument);
            }
        }
        #endregion

        #region 限位开关的导入
        private void Initialize_LoopSwitches(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DILimitSwitch; otherwise the as
            // cast yields null.
            var instrument = task.Instrument as DILimitSwitch;
            var gaugeInfo = new LOOPLimitSwitchesAlarmsGaugeInfo();
            gaugeInfo.UUTType = UUTTypeHelper.GetUUTType(330040);
            gaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            gaugeInfo.UUTName = instrument.Name;
            gaugeInfo.UUTID = instrument.ID.ToString("N");
            gaugeInfo.Manufacturer = instrument.Manufacturer;
            gaugeInfo.InstallLocation = instrument.Location;

            calibrationRecord.UUTInfo = gaugeInfo;

            // The shared loop initializer runs after UUTInfo is set and before the input limits
            // are copied.
            this.Initialize_CommonLoopInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            // Limit switches carry only an input range here; no output range or transfer function
            // is copied.
            var inLowerRange = instrument.InputRange.LRV;
            var inUpperRange = instrument.InputRange.URV;
            var inputRangeUnit = instrument.InputRange.Unit.Name;

            //上下限值
            (calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputUpValue = inUpperRange;
            (calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputDownValue = inLowerRange;
            (calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputSeletedItem = ElectricSignalUnit.Parse(inputRangeUnit);

            //对应各个结果
            if (asFoundResultInfo != null)
            {
                // For limit switches the result data is built before the record number is
                // assigned, the reverse of the two transmitter methods.
                calibrationRecord.AsFoundData = Initialize_LoopSwitches(calibrationRecord, asFoundResultInfo, instrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopSwitches(calibrationRecord, asLeftResultInfo, instrument);
            }

            // The record number is filled only if still empty after the result data sets are
            // built.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }
        }
        #endregion

        #endregion

        #region 流量计的导入

        #region 差压式流量计的导入
        private void Initialize_FlowDelta(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DIDPFlowmeter; otherwise the as
            // cast yields null.
            var instrument = task.Instrument as DIDPFlowmeter;
            var gaugeInfo = new FLOWDeltaPressureFlowmetersGaugeInfo();
            gaugeInfo.UUTType = UUTTypeHelper.GetUUTType(320010);
            gaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            gaugeInfo.UUTName = instrument.Name;
            gaugeInfo.UUTID = instrument.ID.ToString("N");
            gaugeInfo.Manufacturer = instrument.Manufacturer;
            gaugeInfo.InstallLocation = instrument.Location;

            calibrationRecord.UUTInfo = gaugeInfo;

            // Flow instruments use the shared flow initializer instead of the loop one, after
            // UUTInfo is set.
            this.Initialize_CommonFlowInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            var inLowerRange = instrument.InputRange.LRV;
            var inUpperRange = instrument.InputRange.URV;
            // The input unit is stored as a raw string in InputUnitStr and is also used to find a
            // matching entry in the differential-pressure signal list.
            var inputUnit = instrument.InputRange.Unit.Name;

            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputUpValue = inUpperRange;
            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputDownValue = inLowerRange;
            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputUnitStr = inputUnit;


            // The output range is copied the same way, with its unit kept only as a string.
            var outLowerRange = instrument.OutputRange.LRV;
            var outUpperRange = instrument.OutputRange.URV;
            var outputUnit = instrument.OutputRange.Unit.Name;

            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputUpValue = outUpperRange;
            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputDownValue = outLowerRange;
            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputUnitStr = outputUnit;

            var inputSignalUnit = FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
            var unitOutSignalUnit = FlowMeterSignalType.GetFlowElectricSignalList();

            // A list entry matches when its Name equals the unit name ignoring case, or when its
            // AliasName equals the symbol that Unit.Parse gives for that name. For example, unit
            // "kPa" matches an entry named "KPA" on the first test. Null entries are skipped, and
            // Parse runs again for each entry whose name does not match.
            var inputUnitList = inputSignalUnit.FirstOrDefault(t => t != null && (t.Name.ToUpper().Equals(inputUnit.ToUpper())
                || t.AliasName.ToUpper().Equals(Selbera.Domain.Unit.Parse(inputUnit).Symbol.ToUpper())));

            // InputSeletedItem is set only on a match, so an unknown unit leaves its previous
            // value.
            if (inputUnitList != null)
                (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputSeletedItem = inputUnitList;

            (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).TransferFunctionSeletedItem = ConvertTransferFunction(instrument.XferFunction.FunType);

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowDelta(calibrationRecord, asFoundResultInfo, instrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowDelta(calibrationRecord, asLeftResultInfo, instrument);
            }
        }
        #endregion

        #region 瞬时流量计的导入
        private void Initialize_FlowInstant(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DIInstantaneousFlowmeter;
            // otherwise the as cast yields null.
            var instrument = task.Instrument as DIInstantaneousFlowmeter;
            var gaugeInfo = new FLOWInstantaneousFlowmetersGaugeInfo();
            gaugeInfo.UUTType = UUTTypeHelper.GetUUTType(320020);
            gaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            gaugeInfo.UUTName = instrument.Name;
            gaugeInfo.UUTID = instrument.ID.ToString("N");
            // Resolution is one step in the last shown decimal place, 1 / 10^Decimals. For
            // example, Decimals 3 gives 0.001 and Decimals 0 gives 1.
            gaugeInfo.Resolution = 1 / Math.Pow(10, instrument.Decimals);
            gaugeInfo.Manufacturer = instrument.Manufacturer;
            gaugeInfo.InstallLocation = instrument.Location;

            calibrationRecord.UUTInfo = gaugeInfo;

            // The shared flow initializer runs once UUTInfo holds the instantaneous flowmeter
            // gauge info.
            this.Initialize_CommonFlowInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            //特有信息
            var inLowerRange = instrument.InputRange.LRV;
            var inUpperRange = instrument.InputRange.URV;
            var inputUnit = instrument.InputRange.Unit.Name;

            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputUpValue = inUpperRange;
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputDownValue = inLowerRange;
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputUnitStr = inputUnit;

            // OutputSeletedItem is parsed below with Selbera.Domain.Unit.Parse rather than
            // ElectricSignalUnit, unlike the loop methods.
            var outLowerRange = instrument.OutputRange.LRV;
            var outUpperRange = instrument.OutputRange.URV;
            var outputUnit = instrument.OutputRange.Unit.Name;

            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).OutputUpValue = outUpperRange;
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).OutputDownValue = outLowerRange;
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).OutputUnitStr = outputUnit;
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).OutputSeletedItem = Selbera.Domain.Unit.Parse(instrument.OutputRange.Unit.Name);

            // The input unit is looked up in the flow unit list, matching an entry's Name against
            // either the unit name or its parsed symbol, ignoring case.
            var unitVFList = ElectricSignalUnit.GetFlowUnits();

            // Unlike the differential-pressure method, the lookup result is assigned directly, so
            // no match sets InputSeletedItem to FirstOrDefault's default.
            var unitOutSignalUnit = FlowMeterSignalType.GetFlowElectricSignalList();
            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputSeletedItem = unitVFList.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper())
                || t.Name.ToUpper().Equals(Selbera.Domain.Unit.Parse(inputUnit).Symbol.ToUpper()));

            (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).TransferFunctionSeletedItem = ConvertTransferFunction(instrument.XferFunction.FunType);

            // The record number is assigned before the result data sets are built.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowInstant(calibrationRecord, asFoundResultInfo, instrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowInstant(calibrationRecord, asLeftResultInfo, instrument);
            }
        }
        #endregion

        #region 流量累积器的导入
        private void Initialize_FlowVT(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The caller must pass a task whose Instrument is a DIFlowIntegrator; every later read
            // casts task.Instrument to DIFlowIntegrator again.
            var instrument = task.Instrument as DIFlowIntegrator;
            var gaugeInfo = new FLOWVolumeTotalizersGaugeInfo();
            // Totalizers copy no input or output ranges. Instead they take the K parameter, total
            // flow, pulse frequency, voltage amplitude, flow unit, permissible error and decimals
            // from the instrument.
            gaugeInfo.UUTType = UUTTypeHelper.GetUUTType(320030);
            gaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            gaugeInfo.UUTName = instrument.Name;
            gaugeInfo.UUTID = instrument.ID.ToString("N");
            gaugeInfo.KParam = ((task.Instrument as DIFlowIntegrator).KParam);
            gaugeInfo.TotalFlow = ((task.Instrument as DIFlowIntegrator).TotalFlow);
            gaugeInfo.PulseFrequency = ((task.Instrument as DIFlowIntegrator).Frequency);
            gaugeInfo.Amplitude = ((task.Instrument as DIFlowIntegrator).Voltage);
            // The output item is the first ItemClass totalizer entry whose Name equals the
            // instrument's flow unit name ignoring case, or null when none matches.
            gaugeInfo.OutputSeletedItem = ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.Where(t => t.Name.ToLower() == (task.Instrument as DIFlowIntegrator).FlowUnit.Name.ToLower()).FirstOrDefault();
            gaugeInfo.FullScaleAccuracy=((task.Instrument as DIFlowIntegrator).PermissibleeError);
            // Decimals is read through a DIFlowInstrument cast of the same instrument; for
            // example, 2 decimals gives a resolution of 0.01.
            gaugeInfo.Resolution = 1 / Math.Pow(10, (task.Instrument as DIFlowInstrument).Decimals);
            gaugeInfo.Manufacturer = instrument.Manufacturer;
            gaugeInfo.InstallLocation = instrument.Location;

            calibrationRecord.UUTInfo = gaugeInfo;

            // Here every type-specific field is set before the shared flow initializer runs, while
            // the other flow methods fill their fields after it.
            this.Initialize_CommonFlowInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            // Result data sets are built before the record number check, as in the limit switch
            // method.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowVT(calibrationRecord, asFoundResultInfo, instrument);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowVT(calibrationRecord, asLeftResultInfo, instrument);
            }

            // The record number is assigned last and only when still null or empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }
        }
        #endregion

        #endregion
    }
}
