/*
 * Builds calibration records for four kinds of pressure instrument taken from a scanned DPC2 task:
 * digital gauges, transmitters or sensors, switches and I/P converters. Each method casts the
 * task's instrument to its device type, creates the matching UUT info with fixed type codes, and
 * copies identity, ranges and a resolution derived from decimal counts. It then calls
 * Initialize_CommonPressureInstrument, and reads the UUT info's Accuracy only after that call. If
 * the full-scale percent matches no preset in the global accuracy list, it is passed to
 * SaveCustomAccuracy. Finally, as-found and as-left test data are built independently from
 * whichever result info is non-null.
 */
using System;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Devices.DPC2;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.DataAccess;
using Cal2;
using Cal2.Util;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 初始化数字压力表校准记录
        /// <summary>
        /// 初始化数字压力表校准记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_DigitalGauge(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            
            // If the task's instrument is not a digital gauge, the as-cast leaves this null, and
            // reading instrument.Name below throws.
            var instrument = task.Instrument as DIPressureDigitalGauge;
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(100200),
                UUTClassification = UUTTypeHelper.GetUUTClassification(100),
                UUTName = instrument.Name,
                UUTID = instrument.ID.ToString("N"),
                Manufacturer = instrument.Manufacturer,
                InstallLocation = instrument.Location
            };
            // Input range limits and unit name become the gauge's PressureRange. Resolution is one
            // step at the accuracy decimals of the first error entry's span tolerance; for
            // example, AccuracyDecimals 3 gives 1/10^3 = 0.001.
            var range = instrument.InputRange;
            var lrv = range.LRV;
            var urv = range.URV;
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new Cal2.MetrologyBase.PressureRange(lrv, urv, range.Unit.Name);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = 1 / Math.Pow(10, (instrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);

            // Runs after the type-specific fields are set, and before the accuracy lookup below
            // reads Accuracy.FSPercent from the same UUT info.
            Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            #region 定制精度
            // First() throws when no preset lies within 0.00001 of the accuracy, and the catch
            // treats that as a custom value. For example, 0.25 with a preset of 0.25 matches and
            // nothing is saved, while 0.3 with no such preset goes to the catch.
            try
            {
                var resolution = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
                double accuracy = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent;
                double cf = (from t in resolution.AsEnumerable() where Math.Abs(t - accuracy) < 0.00001 select t).First();
            }
            catch
            {
                // Hands the unmatched accuracy to SaveCustomAccuracy, with the digital gauge
                // custom list and the category key used for that device kind.
                SaveCustomAccuracy(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent, "DigitalPressureGauge");
            }
            #endregion

            // As-found and as-left data come from the same builder; a null result info leaves that
            // side of the record as it was.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_PressureDigitalGaugeTestData(calibrationRecord, asFoundResultInfo, instrument);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureDigitalGaugeTestData(calibrationRecord, asLeftResultInfo, instrument);
            }

        }
        #endregion

        #region 初始化压力变送器校准记录(Sensor)
        /// <summary>
        /// 初始化压力变送器校准记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_PressureTransmitter(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            
            // Tries transmitter first, then sensor, through the shared base type so both follow
            // one code path. If the instrument is neither, the method returns before the record is
            // touched.
            DIPressureInstrument instrument = task.Instrument as DIPressureTransmitter;
            if (instrument == null)
                instrument = task.Instrument as DIPressureSensor;
            if (instrument == null)
                return;
            // Transmitters and sensors share UUT type 100300 and are told apart only by the
            // TransmitterType sub-type set below.
            calibrationRecord.UUTInfo = new PressureTransmitterInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(100300),
                UUTClassification = UUTTypeHelper.GetUUTClassification(100),
                UUTName = instrument.Name,
                UUTID = instrument.ID.ToString("N"),
                Model = instrument.Model,
                Manufacturer = instrument.Manufacturer,
                InstallLocation = instrument.Location
            };
            // Transmitters get their sub-type id from GetTransmitSubUUTTypeConstant, while sensors
            // always get the fixed id 10030010.
            if (instrument is DIPressureTransmitter)
            {
                var ptTransmitter = calibrationRecord.UUTInfo as PressureTransmitterInfo;
                UUTType newUutType = new UUTType();
                newUutType.UUTTypeID = GetTransmitSubUUTTypeConstant(instrument as DIPressureTransmitter);
                ptTransmitter.TransmitterType = newUutType;
            }
            else (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = new UUTType() { UUTTypeID = 10030010 };

            // The HART process item is set only for a transmitter whose sub-type id is 10030020. A
            // HartProcessType outside the four listed cases leaves HARTProcessItem unset.
            if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType.UUTTypeID == 10030020 && (instrument is DIPressureTransmitter))
            {
                switch ((instrument as DIPressureTransmitter).HartProcessType)
                 {
                    case HARTProcessType.PV:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.PV;
                        break;
                    case HARTProcessType.AO:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.AO;
                        break;
                    case HARTProcessType.Percent:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.Percent;
                        break;
                    case HARTProcessType.LOOP:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.LOOP;
                        break;
                }
            }
            // The base SubUUTType points at the same UUTType object as TransmitterType, so a
            // change through either reference is seen by both.
            calibrationRecord.UUTInfo.SubUUTType = (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType;

            // Input range limits and unit become the pressure Range. lrv and urv are reused later
            // for the output range, after this value has already been stored.
            double lrv = instrument.InputRange.LRV;
            double urv = instrument.InputRange.URV;
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new Cal2.MetrologyBase.PressureRange(lrv, urv, instrument.InputRange.Unit.Name);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = ConvertTransferFunction(instrument.XferFunction.FunType);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyValue = 24;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyUnit = "V";
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
            // Power supply defaults to 24 V with the TwoWithPowerSuppluy type. An output unit of
            // mA changes only the supply type, so 24 V stays recorded.
            if (instrument.OutputRange.Unit.UnitType == DIUnitType.mA)
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithoutPowerSupply;
            // Output range feeds the electric OutputSignal. Resolution is rounded to 7 decimals,
            // so AccuracyDecimals 3 gives exactly 0.001 rather than a binary approximation.
            var range = instrument.OutputRange;
            lrv = range.LRV;
            urv = range.URV;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, (instrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals), 7);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal() { Type = SignalType.ElectricSignal, LRV = lrv, URV = urv, Unit = instrument.OutputRange.Unit.Name };

            // Same order as for gauges: common initialisation first, then the accuracy lookup
            // against the transmitter presets.
            Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            #region 定制精度
            // No preset within 0.00001 of the transmitter's accuracy makes First() throw, and the
            // catch then records it as custom.
            try
            {
                ObservableCollection<double> resolution = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
                double accuracy = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent;
                double cf = (from t in resolution.AsEnumerable() where Math.Abs(t - accuracy) < 0.00001 select t).First();
            }
            catch{
                SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureTransmitter");
               }
            #endregion

            // The same transmitter builder handles both sides, and each receives the base
            // instrument type, so sensors are covered too.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_PressureTransmitterTestData(calibrationRecord, asFoundResultInfo, instrument);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureTransmitterTestData(calibrationRecord, asLeftResultInfo, instrument);
            }
        }
        #endregion

        #region 初始化压力开关校准记录(Switch)
        /// <summary>
        /// 初始化压力开关校准记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_PressureSwitch(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            
            // An instrument that is not a switch leaves this null, and the property reads below
            // then throw.
            var ptSwitch = task.Instrument as DIPressureSwitch;
            // Unlike the other device kinds, the switch record copies neither Model nor
            // InstallLocation.
            calibrationRecord.UUTInfo = new PressureSwitchInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(100400),
                UUTClassification = UUTTypeHelper.GetUUTClassification(100),
                UUTName = ptSwitch.Name,
                UUTID = ptSwitch.ID.ToString("N"),
                Manufacturer = ptSwitch.Manufacturer,
            };
            #region 转换输入量程
            // Range and resolution are derived the same way as for transmitters: the first span
            // tolerance's decimals, rounded to 7 places.
            var range = ptSwitch.InputRange;
            var lrv = range.LRV;
            var urv = range.URV;
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new Cal2.MetrologyBase.PressureRange(lrv, urv, range.Unit.Name);
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, (ptSwitch.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals), 7);
            #endregion
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;

            // Set point and differential gap are both marked UnRegulate before this call.
            // AccuracyStr is filled from Accuracy.ToString() right after it, so it reflects
            // whatever the common step left in Accuracy.
            Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            (calibrationRecord.UUTInfo as PressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.ToString();
            #region 定制精度
            // Checks the accuracy against the switch presets; a missing match is caught and saved
            // as custom.
            try
            {
                var resolution = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
                double accuracy = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent;
                double cf = (from t in resolution.AsEnumerable() where Math.Abs(t - accuracy) < 0.00001 select t).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureSwitch");
            }
            #endregion

            // A built PressureSwitch_TestData also gets its SourcePressureData grouped by the
            // SequenceNumber property into GroupedTestDataList; any other returned type skips the
            // grouping.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_PressureSwitchTestData(calibrationRecord, asFoundResultInfo, ptSwitch);
                if (calibrationRecord.AsFoundData is PressureSwitch_TestData)
                    (calibrationRecord.AsFoundData as PressureSwitch_TestData).GroupedTestDataList = TestDataBase.CreateGroupedTestDataList((calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData, "SequenceNumber");
            }
            // The as-left side repeats the as-found building and grouping on its own result info.
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureSwitchTestData(calibrationRecord, asLeftResultInfo, ptSwitch);
                if (calibrationRecord.AsLeftData is PressureSwitch_TestData)
                    (calibrationRecord.AsLeftData as PressureSwitch_TestData).GroupedTestDataList = TestDataBase.CreateGroupedTestDataList((calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData, "SequenceNumber");
            }
        }
        #endregion

        #region 初始化压力变换器校准记录
        /// <summary>
        /// 初始化压力变换器校准记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        private void Initialize_IPConverter(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // An instrument that is not an I/P converter leaves this null, and building the UUT
            // info then throws.
            var instrument = task.Instrument as DIIPConverter;
            calibrationRecord.UUTInfo = new IPConvertersInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(1001100),
                UUTClassification = UUTTypeHelper.GetUUTClassification(100),
                UUTName = instrument.Name,
                UUTID = instrument.ID.ToString("N"),
                Manufacturer = instrument.Manufacturer,
            };
            #region 转换输入量程
            // The directions are reversed from a transmitter: the input range is stored as an
            // electric signal and the output range as a pressure range.
            var range = instrument.InputRange;
            var lrv = range.LRV;
            var urv = range.URV;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal() { Type = SignalType.ElectricSignal, LRV = lrv, URV = urv, Unit = instrument.InputRange.Unit.Name };
            range = instrument.OutputRange;
            lrv = range.LRV;
            urv = range.URV;
            (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new Cal2.MetrologyBase.PressureRange(lrv, urv, range.Unit.Name);
            // Resolution decimals come from the first result point's OutputValueDecimals. As-found
            // overrides as-left when both exist; for example, as-left 2 and as-found 3 give 3 and
            // a resolution of 0.001. With no points, count stays 0 and the resolution is 1.
            double count = 0;
            try
            {
                if (asLeftResultInfo != null && asLeftResultInfo.ResultData != null)
                {
                    var leftFirstTestpoint = asLeftResultInfo.ResultData.ProcessPointList.ResultPoints.FirstOrDefault();
                    if (leftFirstTestpoint != null)
                        count = leftFirstTestpoint.OutputValueDecimals;
                }
                if (asFoundResultInfo != null && asFoundResultInfo.ResultData != null)
                {
                    var asFoundFirstTestpoint = asFoundResultInfo.ResultData.ProcessPointList.ResultPoints.FirstOrDefault();
                    if (asFoundFirstTestpoint != null)
                        count = asFoundFirstTestpoint.OutputValueDecimals;
                }
            }
            catch
            {
                // Any exception while reading result points discards a count already taken from
                // as-left and falls back to the first span tolerance's accuracy decimals.
                count = (instrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals;  
            }
            (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = 1 / Math.Pow(10, count);
            (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = ConvertTransferFunction(instrument.XferFunction.FunType);
            #endregion

            // Common initialisation runs after the signals, resolution and transfer function are
            // set, and before the accuracy lookup.
            Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            #region 定制精度
            // Compares the converter's accuracy with the I/P converter presets, using the same
            // 0.00001 tolerance and custom-value fallback as the other device kinds.
            try
            {
                ObservableCollection<double> resolution = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList;
                double accuracy = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent;
                double cf = (from t in resolution.AsEnumerable() where Math.Abs(t - accuracy) < 0.00001 select t).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "IPConverters");
            }
            #endregion

            // Among the methods here, only the I/P converter path assigns a record number, and
            // only when it is null or empty. It does this before the test data are built.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo)) { SetRecordNo(calibrationRecord); };
            // Test data for each side come from the converter builder and are created only when
            // that side's result info is present.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_IPConverterTestData(calibrationRecord, asFoundResultInfo, instrument);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_IPConverterTestData(calibrationRecord, asLeftResultInfo, instrument);
            }

        }
        #endregion
    }
}
