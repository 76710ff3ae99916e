/*
 * Builds calibration records from scanned tasks and saves them through
 * CalibrationDataBAO.SaveForDataCenter. Each Import_* method creates an empty CalibrationRecord
 * and passes it and the task to Initialize_CommonRecord. It then hands the record to one
 * device-specific Initialize_* method, runs Common_Calculate, and returns the save result. The
 * device-specific methods share one sequence: build the UUT info and capture a UUT through ref,
 * call Initialize_CommonCalibrationInfo, attach a fresh test configuration, and then build
 * as-found and as-left test data for each result info that is present.
 * Initialize_CommonCalibrationInfo reads calibrationRecord.UUTInfo.UUTType, so the UUT info must
 * be assigned before it runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Helpers;
using Cal2.Metro;
using Cal2.Util;
using Cal2.Metro.Controls;

using Cal2.Wpf.ModuleBase.ViewModels;

using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant {
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// 温度变送器
        /// </summary>
        internal bool Import_TemperatureTransmitter(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // The record starts empty and is passed to Initialize_CommonRecord before the
            // device-specific step, so that step works on a record that already holds what the
            // common step set.
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // The initializer takes the record by ref and also returns it. Every initializer shown
            // here returns the same calibrationRecord it received, so the reassignment keeps data
            // on that object.
            data = Initialize_TemperatureTransmitter(task, ref data, asFoundResultInfo, asLeftResultInfo);

            // Common_Calculate runs only after the test data is attached. It receives both result
            // infos, either of which may be null when that phase was not measured.
            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            // The bool from the data-center save is the import's success flag; nothing else in
            // this method reports failure.
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 温度变送器 带隔离
        /// </summary>
        internal bool Import_TemperatureTransmitterWithSensor(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // This follows the same sequence as Import_TemperatureTransmitter, but the device step
            // builds TemperatureTransmitterInfo rather than Pro_TemperatureTransmitterGaugeInfo.
            data = Initialize_TemperatureTransmitterWithSensor(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 温度开关
        /// </summary>
        internal bool Import_TTemperatureSwitch(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // The device step builds Pro_TemperatureSwitchGaugeInfo and the matching switch test
            // data.
            data = Initialize_TTemperatureSwitch(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 压力开关
        /// </summary>
        internal bool Import_TemperatureSwitch(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Here the record is filled by Initialize_PressureSwitch, which builds
            // PressureSwitchInfo and pressure-switch test data.
            data = Initialize_PressureSwitch(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 4-20指示表
        /// </summary>
        internal bool Import_LoopIndicator(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same create, common, device, calculate and save sequence, with the device
            // step Initialize_LoopIndicator.
            data = Initialize_LoopIndicator(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 4-20转换器 I/P 
        /// </summary>
        internal bool Import_LoopConvertors(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_LoopConvertors.
            data = Initialize_LoopConvertors(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 4-20变送器 I出 V入
        /// </summary>
        internal bool Import_LoopTransmitters(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_LoopTransmitters.
            data = Initialize_LoopTransmitters(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 4-20检测开关
        /// </summary>
        internal bool Import_LoopSwitches(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_LoopSwitches.
            data = Initialize_LoopSwitches(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 差压变送器
        /// </summary>
        internal bool Import_FlowDelta(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_FlowDelta.
            data = Initialize_FlowDelta(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 流量积算器
        /// </summary>
        internal bool Import_FlowInstant(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_FlowInstant.
            data = Initialize_FlowInstant(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 流量I/V
        /// </summary>
        internal bool Import_FlowTV(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_FlowTV.
            data = Initialize_FlowTV(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }
        /// <summary>
        /// 流量VI
        /// </summary>
        internal bool Import_FlowVT(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var data = new CalibrationRecord();
            Initialize_CommonRecord(task, data);

            // Uses the same sequence, with the device step Initialize_FlowVT.
            data = Initialize_FlowVT(task, ref data, asFoundResultInfo, asLeftResultInfo);

            Common_Calculate(ref data, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(data);
        }

        /// <summary>
        /// 初始化共用的部分
        /// </summary>
        internal void Initialize_CommonCalibrationInfo(CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo, Cal2.DomainModel.UUT tempUUT)
        {
            // tempUUT is the UUT that the caller's UUT builder filled through its ref parameter.
            // It drives the calibration interval before any profile data is loaded.
            SetCalInterval(calibrationRecord, tempUUT);

            // The default profile is looked up by the UUT type, so calibrationRecord.UUTInfo must
            // already be set. Every device initializer shown assigns it immediately before calling
            // this method.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Both helpers take collections, so the single profile is wrapped in a one-item
            // collection for each call. Init runs first, and the stored item settings are then
            // loaded onto that configuration.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            // The record's item configuration comes from the profile's calibration item list after
            // both helpers have run. Initialize_Dial later edits items through this property.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // When the profile has industry norms, the first one supplies the record's norm code
            // and name, and every norm is copied into a new serializable list. With a null or
            // empty norm list, the three norm fields are left as they were.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

                foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var datanorm = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(datanorm);
                }
            }

            // A record number is generated only when none is present, so a number already on the
            // record is kept.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }

            // As-left data takes priority. With as-left present, JJG mode is switched on and the
            // verifier is the as-left user. With only as-found, the verifier comes from as-found
            // and JJGCalibrationMode is left unchanged. With neither, the mode is set false and
            // the verifier is not touched.
            if (asLeftResultInfo != null)
            {
                calibrationRecord.JJGCalibrationMode = true;
                // The chosen result info must carry a non-null ResultInfo and userMsg, or this
                // line throws.
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.ResultInfo.userMsg.Name;
            }
            else if (asFoundResultInfo != null)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.ResultInfo.userMsg.Name;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }
        }

        /// <summary>
        /// 压力表
        /// </summary>
        private CalibrationRecord Initialize_Dial(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // The tolerance of the first error entry is rounded to that entry's own decimal count,
            // so Errors must hold at least one entry. For example, Value 1.6 with Decimals 1 gives
            // 1.6, and Value 0.25 with Decimals 2 gives 0.25.
            var tolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            // A rounded tolerance of 1 or more selects the dial gauge branch; for example, 1.6 - 1
            // = 0.6 ≥ 0. Below 1, as with 0.25, the precision gauge branch runs, unless the
            // product company is velviza, which always takes the dial branch.
            if (tolerance - 1d >= 0d || ACalProductInfo.Company == CompanyName.velviza)
            {
                // tempUUT starts null and is filled by the UUT builder through ref, then passed on
                // for the calibration interval.
                Cal2.DomainModel.UUT tempUUT = null;
                var uutInfo = new DialPressureGaugeInfo();
                calibrationRecord.UUTInfo = InitializeDialPressureGaugeUUT(scanedTask, ref uutInfo, ref tempUUT);

                Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

                // A new test configuration with a base profile replaces whatever the record held
                // before.
                calibrationRecord.TestConfiguration = new TestProgramConfiguration();
                calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

                // Under the JJG standard, every item coded "TappedChanges" is set to
                // NeverCalibration. The lambda given to All returns true, so All never stops early
                // and visits each match.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                }

                // Each phase is built separately from its own result info. A missing phase leaves
                // that data property unassigned rather than set to an empty object.
                if (asFoundResultInfo != null)
                {
                    calibrationRecord.AsFoundData = Initialize_DialPressureGaugeTestData(scanedTask, asFoundResultInfo, calibrationRecord);
                }
                if (asLeftResultInfo != null)
                {
                    calibrationRecord.AsLeftData = Initialize_DialPressureGaugeTestData(scanedTask, asLeftResultInfo, calibrationRecord);
                }
            }
            else
            {
                // The precision branch mirrors the dial branch step for step, including the JJG
                // TappedChanges rule. It uses PrecisionPressureGaugeInfo and
                // Initialize_PrecisePressureGaugeTestData instead.
                Cal2.DomainModel.UUT tempUUT = null;
                var uutInfo = new PrecisionPressureGaugeInfo();
                calibrationRecord.UUTInfo = Initialize_PrecisionPressureGaugeUUT(scanedTask, ref uutInfo, ref tempUUT);

                Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

                calibrationRecord.TestConfiguration = new TestProgramConfiguration();
                calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                }

                if (asFoundResultInfo != null)
                {
                    calibrationRecord.AsFoundData = Initialize_PrecisePressureGaugeTestData(scanedTask, asFoundResultInfo, calibrationRecord);
                }
                if (asLeftResultInfo != null)
                {
                    calibrationRecord.AsLeftData = Initialize_PrecisePressureGaugeTestData(scanedTask, asLeftResultInfo, calibrationRecord);
                }
            }
            // Both branches return the same object that was passed in by ref.
            return calibrationRecord;
        }
        /// <summary>
        /// 数字式压力表
        /// </summary>
        private CalibrationRecord Initialize_Digital(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Follows the dial gauge sequence, but has no tolerance branch and no TappedChanges
            // rule, with DigitalPressureGaugeInfo as the UUT info.
            Cal2.DomainModel.UUT tempUUT = null;

            var uutInfo = new DigitalPressureGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_DigitalUUT(scanedTask, ref uutInfo, ref tempUUT);

            // This must follow the UUTInfo assignment above, because the common step selects the
            // profile from UUTInfo.UUTType.
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // As-found and as-left test data are built by the same digital gauge builder, each
                // from its own result info.
                calibrationRecord.AsFoundData = Initialize_PressureDigitalGaugeTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureDigitalGaugeTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 压力变送器
        /// </summary>
        private CalibrationRecord Initialize_Transmitter(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Uses the same sequence as the digital gauge, with PressureTransmitterInfo as the UUT
            // info.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new PressureTransmitterInfo();
            calibrationRecord.UUTInfo = Initialize_TransmitterUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // The transmitter test-data builder receives the record, so it runs after the
                // common calibration info is in place.
                calibrationRecord.AsFoundData = Initialize_PressureTransmitterTestData(scanedTask, asFoundResultInfo, calibrationRecord); ;
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureTransmitterTestData(scanedTask, asLeftResultInfo, calibrationRecord); ;
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 压力开关
        /// </summary>
        private CalibrationRecord Initialize_PressureSwitch(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Builds PressureSwitchInfo. Import_TemperatureSwitch uses this initializer for its
            // records.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new PressureSwitchInfo();
            calibrationRecord.UUTInfo = Initialize_PressureSwitchUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // Switch test data is built once for each phase whose result info is present.
                calibrationRecord.AsFoundData = Initialize_PressureSwitchTestData(scanedTask, asFoundResultInfo, calibrationRecord); ;
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureSwitchTestData(scanedTask, asLeftResultInfo, calibrationRecord); ;
            }
            return calibrationRecord;
        }
        /// <summary>
        /// I/P转换器
        /// </summary>
        private CalibrationRecord Initialize_IPConverter(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Uses the same sequence, with IPConvertersInfo and the I/P converter UUT and
            // test-data builders.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new IPConvertersInfo();
            calibrationRecord.UUTInfo = Initialize_IPConverterUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // The converter test data is built from the as-found result info.
                calibrationRecord.AsFoundData = Initialize_IPConverterTestData(scanedTask, asFoundResultInfo, calibrationRecord); ;
            }
            if (asLeftResultInfo != null)
            {
                // The converter test data for the as-left phase uses the same builder with the
                // as-left result info.
                calibrationRecord.AsLeftData = Initialize_IPConverterTestData(scanedTask, asLeftResultInfo, calibrationRecord); ;
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 压力传感器
        /// </summary>
        private CalibrationRecord Initialize_PressureSensor(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Uses the same sequence, with PressureSensorInfo and the pressure sensor builders.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new PressureSensorInfo();
            calibrationRecord.UUTInfo = Initialize_PressureSensorUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // Sensor test data is attached only for phases that have a result info.
                calibrationRecord.AsFoundData = Initialize_PressureSensorTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_PressureSensorTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 温度指示表
        /// </summary>
        private CalibrationRecord Initialize_TemperatureIndicator(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Uses the same sequence, with Pro_TemperatureIndicatorGaugeInfo and the temperature
            // indicator builders.
            Cal2.DomainModel.UUT tempUUT = null;

            var uutInfo = new Pro_TemperatureIndicatorGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_TemperatureIndicatorUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // The indicator test data is built per phase from that phase's result info.
                calibrationRecord.AsFoundData = Initialize_TemperatureIndicatorTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureIndicatorTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 温度变送器
        /// </summary>
        private CalibrationRecord Initialize_TemperatureTransmitter(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Import_TemperatureTransmitter uses this initializer; it builds
            // Pro_TemperatureTransmitterGaugeInfo.
            Cal2.DomainModel.UUT tempUUT = null;

            var uutInfo = new Pro_TemperatureTransmitterGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_TemperatureTransmitterUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // The as-found transmitter test data is built with the record, which already
                // carries its calibration info.
                calibrationRecord.AsFoundData = Initialize_TemperatureTransmitterTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureTransmitterTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 温度变送器，带隔离
        /// </summary>
        private CalibrationRecord Initialize_TemperatureTransmitterWithSensor(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Import_TemperatureTransmitterWithSensor uses this initializer; it builds
            // TemperatureTransmitterInfo through the with-sensor UUT builder.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new TemperatureTransmitterInfo();
            calibrationRecord.UUTInfo = Initialize_TemperatureTransmitterWithSensorUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // The with-sensor test-data builder is used for both phases.
                calibrationRecord.AsFoundData = Initialize_TemperatureTransmitterWithSensorTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureTransmitterWithSensorTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
        /// <summary>
        /// 温度开关
        /// </summary>
        private CalibrationRecord Initialize_TTemperatureSwitch(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // Import_TTemperatureSwitch uses this initializer; it builds
            // Pro_TemperatureSwitchGaugeInfo.
            Cal2.DomainModel.UUT tempUUT = null;
            var uutInfo = new Pro_TemperatureSwitchGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_TTemperatureSwitchUUT(scanedTask, ref uutInfo, ref tempUUT);

            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, tempUUT);

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            if (asFoundResultInfo != null)
            {
                // Temperature switch test data is built for each phase whose result info is
                // present.
                calibrationRecord.AsFoundData = Initialize_TTemperatureSwitchTestData(scanedTask, asFoundResultInfo, calibrationRecord); ;
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TTemperatureSwitchTestData(scanedTask, asLeftResultInfo, calibrationRecord); ;
            }
            // Returns the same record that was passed in by ref, so the caller's reassignment
            // leaves its reference unchanged.
            return calibrationRecord;
        }
    }
}
