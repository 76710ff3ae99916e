/*
 * Builds a calibration record for an imported pressure sensor, temperature indicator or
 * temperature transmitter. Each entry point casts the scanned task's instrument to its concrete
 * type and replaces calibrationRecord.UUTInfo with a new info object holding identity, ranges,
 * units and type codes. It then calls the shared pressure or temperature initializer. Once the UUT
 * info is complete, as-found and as-left test data are built separately from their own result
 * infos, and a null result info leaves that data unassigned. The two temperature paths also create
 * a record number, but only when the record has none yet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Fills the record for a pressure sensor with fixed type 100600 in classification 100,
        /// then builds test data. The common pressure step and the accuracy lookup run after the
        /// sensor-specific fields are set.
        /// </summary>
        private void Initialize_PressureSensor(ScanedTask task, CalibrationRecord calibrationRecord
         , DITResultInfo asLeftResultInfo
         , DITResultInfo asFoundResultInfo)
        {
            // The instrument must be a DIPressureSensor; otherwise dip is null and reading
            // dip.Name below throws.
            var dip = task.Instrument as DIPressureSensor;

            calibrationRecord.UUTInfo = new PressureSensorInfo()
            {
                //初始化被校对象信息
                UUTType = UUTTypeHelper.GetUUTType(100600),
                UUTClassification = UUTTypeHelper.GetUUTClassification(100),
                UUTName = dip.Name,
                UUTID = dip.ID.ToString("N"),
                Manufacturer = dip.Manufacturer,

            };
            // The input range becomes the gauge range in its unit. Resolution is 1 /
            // 10^AccuracyDecimals of the first error tolerance, so 3 decimals gives 0.001. The
            // output signal range and unit are copied unchanged.
            var lrv = dip.InputRange.LRV;
            var urv = dip.InputRange.URV;
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Range
                = new PressureRange(lrv, urv, dip.InputRange.Unit.Name);

            (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution
                = 1d / Math.Pow(10d, (dip.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);

            (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalUnit = dip.OutputRange.Unit.Name;
            (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalLRV = dip.OutputRange.LRV;
            (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalURV = dip.OutputRange.URV;
            (calibrationRecord.UUTInfo as PressureSensorInfo).SensorLinearType = SensorLinearType.Linear;
            (calibrationRecord.UUTInfo as PressureSensorInfo).SensorWorkLine = SensorWorkLine.EndpointTranslationLine;

            //传递函数
            (calibrationRecord.UUTInfo as PressureSensorInfo).TransferFunction = this.ConvertTransferFunction(dip.XferFunction.FunType);
            // Supply value and unit come from the process test settings only when they are the
            // with-supply kind; in every other case the default is 24 V.
            if (dip.TestInfo != null && dip.TestInfo.ProcessSetting is DITWithSupplyProcessTestSettings)
            {
                var tSettings = dip.TestInfo.ProcessSetting as DITWithSupplyProcessTestSettings;
                (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyValue = tSettings.RunningSupplyValue;
                // Only the mA, Volts and Disable supply types are mapped; any other type leaves
                // PowerSupplyUnit as this code found it.
                if (tSettings.RunningSupplyType == SupplyType.mA)
                {
                    (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.mA.Name;
                }
                else if (tSettings.RunningSupplyType == SupplyType.Volts)
                {
                    (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.Volts.Name;
                }
                else if (tSettings.RunningSupplyType == SupplyType.Disable)
                {
                    (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.Disable.Name;
                }
            }
            else
            {
                (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyValue = 24d;
                (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.Volts.Name;
            }
            //初始化子类型/始终是压力变送器
            (calibrationRecord.UUTInfo as PressureSensorInfo).SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
            //初始化基础被校对象信息
            this.Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //初始化精度
            try
            {
                // Checks whether the record's full-scale accuracy is one of the global standard
                // values. Any exception inside the try sends control to the catch, which stores
                // the value as a custom accuracy under "PressureSensor".
                var li = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
                var tolerance = (calibrationRecord.UUTInfo as PressureSensorInfo).Accuracy.FSPercent;
                var aEnum = li.AsEnumerable<double>();
                // Values match within 0.00001. With a list of {0.1, 0.25, 0.5}, an FSPercent of
                // 0.25 matches and nothing is saved. An FSPercent of 0.3 matches nothing, First
                // throws, and 0.3 is saved as custom.
                var aList = aEnum.Where(t => Math.Abs(t - tolerance) < 0.00001);
                var a = aList.First<double>();
            }
            catch
            {
                //saveCustom
                SaveCustomAccuracy(GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList
                , (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureSensor");
            }
            //根据提供的数据
            if (asFoundResultInfo != null)
            {
                // As-found and as-left data are built by the same helper, each from its own result
                // info and the same sensor.
                calibrationRecord.AsFoundData = this.Initialize_PressureTransducerTestData(calibrationRecord, asFoundResultInfo, task.Instrument as DIPressureSensor);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = this.Initialize_PressureTransducerTestData(calibrationRecord, asLeftResultInfo, task.Instrument as DIPressureSensor);
            }
        }

        /// <summary>
        /// Fills the record for a temperature indicator with fixed type 400010 in classification
        /// 400. It then sets the input signal, the sensor type and the record number, and builds
        /// test data.
        /// </summary>
        private void Initialize_TemperatureIndicator(ScanedTask task, CalibrationRecord calibrationRecord
        , DITResultInfo asLeftResultInfo
        , DITResultInfo asFoundResultInfo)
        {
            // The instrument must be a DITemperatureIndicator, or instrumentInfo is null and
            // reading its Name throws.
            var instrumentInfo = task.Instrument as DITemperatureIndicator;
            calibrationRecord.UUTInfo = new Pro_TemperatureIndicatorGaugeInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(400010),
                UUTClassification = UUTTypeHelper.GetUUTClassification(400),
                UUTName = instrumentInfo.Name,
                UUTID = instrumentInfo.ID.ToString("N"),
                Manufacturer = instrumentInfo.Manufacturer,
                InstallLocation = instrumentInfo.Location,
            };
            // The common temperature step runs before the input range, sensor type and record
            // number are written here.
            this.Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            var inLRV = instrumentInfo.InputRange.LRV;
            var inURV = instrumentInfo.InputRange.URV;
            // The input unit is stored as a Unit parsed from the range unit's name, not as the
            // name string.
            var unit = instrumentInfo.InputRange.Unit.Name;
            (calibrationRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalURV = inURV;
            (calibrationRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalLRV = inLRV;
            (calibrationRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalUnit = Unit.Parse(unit);


            // Collects the sub-types of the three temperature groups 200000, 200100 and 200200, in
            // that order, as candidates for the sensor type.
            List<UUTType> uutTypes = new List<UUTType>();
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);

            (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType =
                uutTypes.FirstOrDefault(t =>
                {
                    // The name must match exactly. If several candidates share a name, the first
                    // in group order wins; if none matches, InputSignalType is null.
                    return t.Name == (instrumentInfo as DITemperatureInstrument).TSensorName;
                });
            //记录号需要单独生成，保证唯一性,而且这里需要判断是否已有，如果已经被输入，就不用重置了.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                // A record number already on the record, for example one typed in by the user, is
                // kept; a new one is generated only when it is null or empty.
                SetRecordNo(calibrationRecord);
            }

            //根据提供的数据
            if (asFoundResultInfo != null)
            {
                // Calls the three-argument overload of the same name, which returns the test data
                // for one result info.
                calibrationRecord.AsFoundData = this.Initialize_TemperatureIndicator(
                    calibrationRecord, asFoundResultInfo, instrumentInfo);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = this.Initialize_TemperatureIndicator(
                    calibrationRecord, asLeftResultInfo, instrumentInfo);
            }
        }

        /// <summary>
        /// Fills the record for a temperature transmitter with fixed type 400020 in classification
        /// 400. It sets the input and output signals, the sensor and sub-types, the transmitter
        /// kind, the transfer function and the wire type. Record number and test data follow the
        /// same rules as the indicator.
        /// </summary>
        private void Initialize_TemperatureTransmitter(ScanedTask task, CalibrationRecord calibrationRecord
       , DITResultInfo asLeftResultInfo
       , DITResultInfo asFoundResultInfo)
        {
            // The instrument must be a DITemperatureTransmitter, or instrumentInfo is null and
            // reading its Name throws.
            var instrumentInfo = task.Instrument as DITemperatureTransmitter;
            calibrationRecord.UUTInfo = new Pro_TemperatureTransmitterGaugeInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(400020),
                UUTClassification = UUTTypeHelper.GetUUTClassification(400),
                UUTName = instrumentInfo.Name,
                UUTID = instrumentInfo.ID.ToString("N"),
                Manufacturer = instrumentInfo.Manufacturer,
                InstallLocation = instrumentInfo.Location,
            };
            this.Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            var inLRV = instrumentInfo.InputRange.LRV;
            var inURV = instrumentInfo.InputRange.URV;
            var unit = instrumentInfo.InputRange.Unit.Name;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).InputSignalURV = inURV;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).InputSignalLRV = inLRV;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).InputSignalUnit = Unit.Parse(unit);

            // The same three-group candidate search as the indicator path; the first exact match
            // on TSensorName wins, or the result is null.
            List<UUTType> uutTypes = new List<UUTType>();
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            (calibrationRecord.UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType =
                uutTypes.FirstOrDefault(t =>
                {
                    return t.Name == (instrumentInfo as DITemperatureInstrument).TSensorName;
                });

            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType =
                UUTTypeHelper.GetUUTSubType(40002010);

            // The output unit is looked up among the pro electric units by either Name or
            // DisplayName. Find returns null when neither matches. The sub-type 40002010 is then
            // given a new list of four sub-types, which includes 40002010 itself.
            var outLRV = instrumentInfo.OutputRange.LRV;
            var outURV = instrumentInfo.OutputRange.URV;
            var outputUnit = instrumentInfo.OutputRange.Unit.Name;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalURV = outURV;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalLRV = outLRV;
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalUnit =
                ElectricSignalUnit.GetProUnits().Find(t => t.Name == outputUnit || t.DisplayName == outputUnit);
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType.SubUUTTypeList
                = new ObservableCollection<UUTType>();
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType.SubUUTTypeList.Add(
                UUTTypeHelper.GetUUTSubType(40002010));
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType.SubUUTTypeList.Add(
                UUTTypeHelper.GetUUTSubType(40002040));
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType.SubUUTTypeList.Add(
                UUTTypeHelper.GetUUTSubType(40002020));
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).SubUUTType.SubUUTTypeList.Add(
                UUTTypeHelper.GetUUTSubType(40002030));
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).TransMittersType =
                this.ConvertTranmitterType(instrumentInfo.TransmitterType);
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).TransferFunction =
               this.ConvertTransferFunction(instrumentInfo.XferFunction.FunType);
            (calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).WireType
                = ConvertRTDWireType(instrumentInfo.Wire);
            //记录号需要单独生成，保证唯一性,而且这里需要判断是否已有，如果已经被输入，就不用重置了.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                // Only an empty or null record number is replaced, so one already entered survives
                // a re-import.
                SetRecordNo(calibrationRecord);
            }

            //根据提供的数据
            if (asFoundResultInfo != null)
            {
                // The transmitter overload turns each non-null result info into test data for the
                // same instrument.
                calibrationRecord.AsFoundData = this.Initialize_TemperatureTransmitter(
                    calibrationRecord, asFoundResultInfo, instrumentInfo);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = this.Initialize_TemperatureTransmitter(
                    calibrationRecord, asLeftResultInfo, instrumentInfo);
            }
        }
    }
}
