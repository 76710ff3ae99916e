/*
 * Turns a scanned DPC2 task into a filled CalibrationRecord. It handles five instrument kinds: a
 * temperature transmitter with sensor, a temperature switch, a temperature switch with sensor, a
 * temperature indicator with sensor, and a loop indicator. Each entry method follows the same
 * order. It casts task.Instrument to its concrete type and builds a UUT info object from it, which
 * it stores in calibrationRecord.UUTInfo. It then runs the shared temperature or loop initializer
 * and assigns a record number only if none was set. Last, it builds AsFoundData and then
 * AsLeftData through same-named or similarly named helpers, one call per result set that is
 * present.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.Temperatures;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Selbera.Comm.Devices.DPC2;
    using Selbera.Domain;

    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region Temperature transmitter with sensor

        /// <summary>
        /// Fills a record for a temperature transmitter with sensor. task.Instrument must be a
        /// DITemperatureTransmitterWithSensor, or the cast at the next line yields null and the
        /// first member read throws. At least one of the two result infos must be non-null, because
        /// one of them supplies the resolution. labDevice is not read here; it is only passed on to
        /// the per-result-set builder.
        /// </summary>
        private void Initialize_TemperatureTransmitterWithSensor(ScanedTask task, CalibrationRecord calibrationRecord,
            DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo, DomainModel.TestConfiguration.LabDevice labDevice)
        {
            var instrumentInfo = task.Instrument as DITemperatureTransmitterWithSensor;

            #region process "UUTInfo" info

            var uutInfo = new TemperatureTransmitterInfo();
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(220010);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);
            uutInfo.UUTName = instrumentInfo.Name;
            uutInfo.UUTID = instrumentInfo.ID.ToString("N");
            // The accuracy comes from the first error entry, so TError.Errors needs at least one
            // item. That item's tolerance must be a DISpanErrorTolerance. It is stored as a
            // full-span accuracy value unchanged.
            uutInfo.Accuracy = new TemperatureAccuracy
                                   {
                                       Type = TemperatureAccuracyType.FullSpan,
                                       Value = ((instrumentInfo.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy)
                                   };
            // The unit name from the scanned range is parsed into a Unit so the measure range
            // carries a typed unit rather than a string.
            uutInfo.MeasureRange = new TemperatureRange(instrumentInfo.InputRange.LRV, instrumentInfo.InputRange.URV,Unit.Parse(instrumentInfo.InputRange.Unit.Name));
            uutInfo.OutputSignal = new Signal
                                       {
                                           Type = SignalType.ElectricSignal,
                                           LRV = instrumentInfo.OutputRange.LRV,
                                           URV = instrumentInfo.OutputRange.URV,
                                           Unit = instrumentInfo.OutputRange.Unit.Name
                                       };

            // The as-found result is preferred for reading resolution. The as-left result is used
            // only when no as-found result exists.
            DITResultInfo dit = asFoundResultInfo ?? asLeftResultInfo;

            // Only the first result point is consulted. Its input and output decimal counts are
            // taken as the resolution for the whole instrument.
            var ritem = dit.ResultData.ProcessPointList.ResultPoints.FirstOrDefault();
            if (ritem != null)
            {
                uutInfo.Resolution = ritem.InputValueDecimals;
                uutInfo.ElectricalResolution = ritem.OutputValueDecimals;
            }
            else
            {
                // With no result points, the defaults are 2 decimals for the temperature reading
                // and 3 for the electrical output.
                uutInfo.Resolution = 2;
                uutInfo.ElectricalResolution = 3;
            }

            // Only a TwoWire transmitter gets the first sub-type constant. Every other
            // TransmitterType value falls to the second one.
            if (instrumentInfo.TransmitterType == TransmitterType.TwoWire)
                uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22001020);
            else
                uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22001010);

            uutInfo.WireType = ConvertRTDWireType(instrumentInfo.Wire);

            uutInfo.IsTransmitterWithSensorInfo = false;

            // Collects the sub-type lists of three temperature UUT type groups into one list, so
            // the sensor name can be matched against all of them at once.
            var uutlist = new List<UUTType>();
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).
                                        SubUUTTypeList);
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).
                                        SubUUTTypeList);
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).
                                        SubUUTTypeList);

            // Matching is by exact name. If no entry matches, the sensor type is null. If the name
            // occurs in more than one group, the first group added wins.
            uutInfo.TransmitterSensorType = uutlist.FirstOrDefault(t => t.Name == instrumentInfo.TSensorName);

            uutInfo.Manufacturer = instrumentInfo.Manufacturer;
            uutInfo.InstallLocation = instrumentInfo.Location;

            calibrationRecord.UUTInfo = uutInfo;
            #endregion process "UUTInfo" info

            // Runs after UUTInfo is assigned, so the shared initializer sees this record's UUT
            // info.
            Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            // A record number already present, for example one set by the shared initializer, is
            // kept. SetRecordNo runs only when it is null or empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                this.SetRecordNo(calibrationRecord);
            }

            if(asFoundResultInfo != null)
            {
                // As-found and as-left data are built independently from their own result info. A
                // missing result set leaves that side of the record untouched.
                calibrationRecord.AsFoundData = Initialize_TemperatureTransmitterWithSensor(calibrationRecord, asFoundResultInfo, instrumentInfo, labDevice);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData =Initialize_TemperatureTransmitterWithSensor(calibrationRecord, asLeftResultInfo, instrumentInfo, labDevice);
            }
        }

        #endregion Temperature transmitter with sensor

        #region temperature switch

        /// <summary>
        /// Fills a record for a temperature switch. task.Instrument must cast to
        /// DITemperatureSwitch here and to DITemperatureInstrument further down; both casts read
        /// the same object. No lab device is taken, and the per-result-set builder receives only
        /// the record, result info and instrument.
        /// </summary>
        private void Initialize_TemperatureSwitch(ScanedTask task, CalibrationRecord calibrationRecord,
            DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var instrumentInfo = task.Instrument as DITemperatureSwitch;

            #region process "UUTInfo" info

            #region process "Gauge" info

            // The gauge-style info holds only identity, manufacturer and location at first.
            // Input-signal fields are added after the shared initializer has run.
            var uutInfo = new Pro_TemperatureSwitchGaugeInfo();
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(400030);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            uutInfo.UUTName = instrumentInfo.Name;
            uutInfo.UUTID = instrumentInfo.ID.ToString("N");
            uutInfo.Manufacturer = instrumentInfo.Manufacturer;
            uutInfo.InstallLocation = instrumentInfo.Location;
            calibrationRecord.UUTInfo = uutInfo;

            #endregion

            #region process "TemperatureSwitch" info

            // Called between the two halves of UUT info setup, so the input-signal fields below
            // are written after this call returns.
            Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            // Reads the same instrument through the DITemperatureInstrument type to reach
            // InputRange and TSensorName.
            var instrumentInfo2 = task.Instrument as DITemperatureInstrument;
            var inputRange_LRV = instrumentInfo2.InputRange.LRV;
            var inputRange_URV = instrumentInfo2.InputRange.URV;

            // Re-reads UUTInfo from the record rather than using the local. The input-signal
            // fields are therefore written to whatever object the record holds after the shared
            // initializer.
            var temperatureNew = calibrationRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            temperatureNew.InputSignalURV = inputRange_URV;
            temperatureNew.InputSignalLRV = inputRange_LRV;
            temperatureNew.InputSignalUnit = Unit.Parse(instrumentInfo2.InputRange.Unit.Name);

            var uutlist = new List<UUTType>();
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).
                                        SubUUTTypeList);
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).
                                        SubUUTTypeList);
            uutlist.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).
                                        SubUUTTypeList);
            // Looks the sensor name up across the same three temperature groups as the transmitter
            // path. No match leaves InputSignalType null.
            temperatureNew.InputSignalType = uutlist.FirstOrDefault(t => t.Name == instrumentInfo2.TSensorName);
            // The sub-type here is a fixed constant, unlike the switch-with-sensor path, which
            // derives it from the switch category.
            temperatureNew.SubUUTType = UUTTypeHelper.GetUUTSubType(22000010);
            #endregion process "TemperatureSwitch" info

            #endregion process "UUTInfo" info

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                this.SetRecordNo(calibrationRecord);
            }

            if(asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_TemperatureSwitch(calibrationRecord, asFoundResultInfo, instrumentInfo);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureSwitch(calibrationRecord, asLeftResultInfo, instrumentInfo);
            }
        }

        #endregion temperature switch

        #region temperature switch with sensor

        /// <summary>
        /// Fills a record for a temperature switch with sensor. task.Instrument must be a
        /// DITemperatureSwitchWithSensor, and its first error entry must hold a
        /// DISpanErrorTolerance. That tolerance supplies the accuracy, the deadband rounding and
        /// the resolution.
        /// </summary>
        private void Initialize_TemperatureSwitchWithSensor(ScanedTask task, CalibrationRecord calibrationRecord,
            DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo, DomainModel.TestConfiguration.LabDevice labDevice)
        {
            var instrumentInfo = task.Instrument as DITemperatureSwitchWithSensor;

            var tlerance = instrumentInfo.TError.Errors[0].Tolerace as DISpanErrorTolerance;

            double inputRange_LRV = instrumentInfo.InputRange.LRV;
            double inputRange_URV = instrumentInfo.InputRange.URV;
            Unit inputRange_Unit = Unit.Parse(instrumentInfo.InputRange.Unit.Name);

            #region process "UUTInfo" info

            var uutInfo = new TemperatureSwitchInfo();
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(220020);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);
            // The sub-type is picked from the instrument's switch category through a helper that
            // returns the constant passed to GetUUTSubType.
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(GetTemperatureSwtichSubUUTTypeConstant(instrumentInfo.SwitchCategory));
            uutInfo.UUTName = instrumentInfo.Name;
            uutInfo.UUTID = instrumentInfo.ID.ToString("N");
            uutInfo.MeasureRange = new TemperatureRange(inputRange_LRV, inputRange_URV, inputRange_Unit);
            uutInfo.Accuracy = new TemperatureAccuracy
            {
                Type = TemperatureAccuracyType.FullSpan,
                Value = tlerance.Accuracy
            };

            // The deadband limits are rounded to the tolerance's accuracy decimals. For example,
            // with 1 decimal a DeadbandMin of 1.234 becomes 1.2 and a DeadbandMax of 2.96 becomes
            // 3.0.
            uutInfo.Accuracy2 = new TemperatureAccuracy
            {
                Type = TemperatureAccuracyType.Deadband,
                Value = Math.Round(instrumentInfo.DeadbandMin, tlerance.AccuracyDecimals),
                Value2 = Math.Round(instrumentInfo.DeadbandMax, tlerance.AccuracyDecimals)
            };

            // Resolution is the step size implied by the decimal count. AccuracyDecimals 2 gives 1
            // / 10^2 = 0.01, and 0 gives 1.
            uutInfo.Resolution = 1 / Math.Pow(10, tlerance.AccuracyDecimals);

            calibrationRecord.UUTInfo = uutInfo;

            #endregion process "UUTInfo" info

            Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                this.SetRecordNo(calibrationRecord);
            }

            if (asFoundResultInfo != null)
            {
                // Uses Initialize_TemperatureSwitchWitchSensor, the builder that takes the lab
                // device, for both result sets.
                calibrationRecord.AsFoundData = Initialize_TemperatureSwitchWitchSensor(calibrationRecord, asFoundResultInfo, instrumentInfo, labDevice);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureSwitchWitchSensor(calibrationRecord, asLeftResultInfo, instrumentInfo, labDevice);
            }
        }

        #endregion temperature switch with sensor

        #region temperature indicator with sensor

        /// <summary>
        /// Fills a record for a temperature indicator with sensor. task.Instrument must be a
        /// DITemperatureIndicatorWithSensor, and its first error entry must hold a
        /// DISpanErrorTolerance.
        /// </summary>
        private void Initialize_TemperatureIndicatorWithSensor(ScanedTask task, CalibrationRecord calibrationRecord,
            DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo, DomainModel.TestConfiguration.LabDevice labDevice)
        {
            var instrumentInfo = task.Instrument as DITemperatureIndicatorWithSensor;

            #region process "UUTInfo" info

            var uutInfo = new TemperatureIndicationController();
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(220000);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);
            uutInfo.UUTName = instrumentInfo.Name;
            uutInfo.UUTID = instrumentInfo.ID.ToString("N");
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22000001);

            double span_accuracy = (instrumentInfo.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // Converts the percent-of-span figure to an absolute value. A 100-unit span with
            // accuracy 0.5 gives 100 * 0.5 * 0.01 = 0.5.
            uutInfo.Accuracy = new TemperatureAccuracy
                                   {
                                            Type = TemperatureAccuracyType.FixedValue,
                                            Value = instrumentInfo.InputRange.Span * span_accuracy * 0.01 //"Accuracy" item always filled as "fixed value", even "%FS" configed.
                                   };

            uutInfo.Remark = instrumentInfo.Note;

            uutInfo.MeasureRange = new TemperatureRange(instrumentInfo.InputRange.LRV, instrumentInfo.InputRange.URV, Unit.Parse(instrumentInfo.InputRange.Unit.Name));
            // Same step-size rule as the switch path: AccuracyDecimals 1 gives a resolution of
            // 0.1.
            uutInfo.Resolution = 1 / Math.Pow(10, (((instrumentInfo.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals)));
            uutInfo.Manufacturer = instrumentInfo.Manufacturer;
            uutInfo.InstallLocation = instrumentInfo.Location;
            calibrationRecord.UUTInfo = uutInfo;

            #endregion process "UUTInfo" info

            Initialize_CommonTemperatureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                this.SetRecordNo(calibrationRecord);
            }

            if(asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_TemperatureIndicatorWithSensor(calibrationRecord, asFoundResultInfo, instrumentInfo, labDevice);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureIndicatorWithSensor(calibrationRecord, asLeftResultInfo, instrumentInfo, labDevice);
            }
        }

        #endregion temperature indicator with sensor

        #region loop indicator

        /// <summary>
        /// Fills a record for a loop indicator. task.Instrument must be a DILoopDisplayer. Unlike
        /// the temperature paths, this one uses the loop initializer, and it tolerates both result
        /// infos being null when setting resolution.
        /// </summary>
        private void Initialize_LoopIndicator(ScanedTask task, CalibrationRecord calibrationRecord,
            DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var instrumentInfo = task.Instrument as DILoopDisplayer;

            #region process "UUTInfo" info

            #region process "LOOPIndicatorsGaugeInfo" info

            var uutInfo = new LOOPIndicatorsGaugeInfo();
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(330010);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            uutInfo.UUTName = instrumentInfo.Name;
            uutInfo.UUTID = instrumentInfo.ID.ToString("N");

            // The as-left result is preferred here, the reverse of the transmitter path.
            DITResultInfo dit = asLeftResultInfo ?? asFoundResultInfo;

            // Each link of the chain is checked, so a missing test info, process setting or empty
            // point list leaves Resolution at its default instead of throwing.
            if (dit != null && dit.TestInfo != null && dit.TestInfo.ProcessSetting != null && dit.TestInfo.ProcessSetting.TestPointList != null && dit.TestInfo.ProcessSetting.TestPointList.Count > 0)
            {
                var l = dit.TestInfo.ProcessSetting.TestPointList.FirstOrDefault();
                if(l != null)
                {
                    // The first test point's set-value decimals become a step size: 3 decimals
                    // gives 0.001.
                    uutInfo.Resolution = 1 / Math.Pow(10, l.SetValueDecimals);
                }
            }
            uutInfo.Manufacturer =  instrumentInfo.Manufacturer;
            uutInfo.InstallLocation = instrumentInfo.Location;
            // Output values and unit start as copies of the input range, so an instrument with no
            // OutputRange reports output equal to input.
            uutInfo.OutputDownValue = uutInfo.InputDownValue = instrumentInfo.InputRange.LRV;
            uutInfo.OutputUpValue = uutInfo.InputUpValue = instrumentInfo.InputRange.URV;
            uutInfo.InputUnitStr = uutInfo.OutputUnitStr = instrumentInfo.InputRange.Unit.Name;
            // The input unit is parsed as an electrical signal unit, while the output unit below
            // is parsed as a general Unit.
            uutInfo.InputSeletedItem = ElectricSignalUnit.Parse(instrumentInfo.InputRange.Unit.Name);
            uutInfo.TransferFunctionSeletedItem = ConvertTransferFunction(instrumentInfo.XferFunction.FunType);

            // When an output range exists, it overwrites the input-copied output values and also
            // sets the typed output unit and its signal type. Neither of those is set otherwise.
            if (instrumentInfo.OutputRange != null)
            {
                uutInfo.OutputDownValue = instrumentInfo.OutputRange.LRV;
                uutInfo.OutputUpValue = instrumentInfo.OutputRange.URV;
                uutInfo.OutputUnit = Unit.Parse(instrumentInfo.OutputRange.Unit.Name);
                uutInfo.OutputUnitStr = instrumentInfo.OutputRange.Unit.Name;
                // The signal type is derived from the already parsed OutputUnit, so it must be set
                // after OutputUnit.
                uutInfo.OutputSignalType = ConvertToSignalType(uutInfo.OutputUnit);
            }
            calibrationRecord.UUTInfo = uutInfo;

            #endregion process "LOOPIndicatorsGaugeInfo" info

            #endregion process "UUTInfo" info

            // Runs after UUTInfo is stored on the record, following the same order as the
            // temperature paths.
            Initialize_CommonLoopInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                this.SetRecordNo(calibrationRecord);
            }

            if(asFoundResultInfo != null)
            {
                // Builds as-found data before as-left data, each only when its result info is
                // present.
                calibrationRecord.AsFoundData = Initialize_LoopIndicator(calibrationRecord, asFoundResultInfo, instrumentInfo);
            }

            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopIndicator(calibrationRecord, asLeftResultInfo, instrumentInfo);
            }
        }

        #endregion loop indicator

    }

}
