/*
 * Turns a scanned DPC2 task and its as-found and as-left result sets into a new CalibrationRecord,
 * with one entry method per instrument kind. Each Import method runs the same steps in order:
 * shared record fields first, then a UUT-specific initializer, then a final common calculation.
 * The three sensor-equipped temperature kinds also look up a sensor device between the first two
 * steps. Either result set may be null and is passed on as is. Initialize_DialGauge is one such
 * UUT initializer: it picks an ordinary or precision gauge model from the instrument's accuracy,
 * fills range, resolution, tap-test status and accuracy-list entries, then builds test data for
 * each result set present.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Linq;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Every Import method follows this pattern. The same CalibrationRecord instance is passed
        /// to all three calls, so each later step works on the fields the earlier ones wrote. The
        /// calculation step runs last, on the record after the UUT-specific fields are in place.
        /// </summary>
        internal void Import_PressureTransmitter(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // A fresh record per call keeps the imports of separate tasks from sharing record
            // state.
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_PressureTransmitter(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_PressureSwitch(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_PressureSwitch(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_IPConverter(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_IPConverter(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_PressureSensor(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_PressureSensor(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureIndicator(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureIndicator(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureTransmitter(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureTransmitter(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureTransmitterWithSensor(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The sensor lookup sits between the common fields and the UUT step because its result
            // is handed to the UUT initializer. It gets the as-left result set when present and
            // falls back to as-found, so an as-found-only task still supplies data. With both sets
            // null it receives null. The record it gets has already been filled by the common
            // step.
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //-----③查询---
            var sensorDevice = GetSensorOfTemperatureWithSensorTask(asLeftResultInfo ?? asFoundResultInfo, calibrationRecord);
            //—— ④ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureTransmitterWithSensor(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo, sensorDevice);
            //—— ⑤ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureSwitch(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureSwitch(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureSwitchWithSensor(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // Same lookup order as the transmitter-with-sensor import: as-left first, as-found
            // only as a fallback.
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //-----③查询---
            var sensorDevice = GetSensorOfTemperatureWithSensorTask(asLeftResultInfo ?? asFoundResultInfo, calibrationRecord);
            //—— ④ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureSwitchWithSensor(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo, sensorDevice);
            //—— ⑤ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_TemperatureIndicatorWithSensor(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The sensor device found here is passed to the indicator initializer together with
            // both result sets.
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //-----③查询---
            var sensorDevice = GetSensorOfTemperatureWithSensorTask(asLeftResultInfo ?? asFoundResultInfo, calibrationRecord);
            //—— ④ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_TemperatureIndicatorWithSensor(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo, sensorDevice);
            //—— ⑤ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_LoopIndicator(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_LoopIndicator(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_LoopConvertors(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_LoopConvertors(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_LoopTransmitters(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_LoopTransmitters(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_LoopSwitches(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_LoopSwitches(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_FlowDelta(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_FlowDelta(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_FlowInstant(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_FlowInstant(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_FlowVT(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//  
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_FlowVT(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        internal void Import_FlowTV(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var calibrationRecord = new CalibrationRecord();
            //—— ① 通用基础字段、日期、时间 ——//
            Initialize_CommonRecord(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ③ 针对不同的仪器类型初始化不同的UUT ——//
            Initialize_FlowTV(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
            //—— ④ 最终计算 ——//
            Initialize_CommonCalculate(calibrationRecord, asLeftResultInfo, asFoundResultInfo);
        }
        #region 通用初始化子函数
        /// <summary>
        /// Builds the UUT info and test data for a dial pressure gauge. Preconditions:
        /// task.Instrument must be a DIPressureDialGauge whose TError.Errors holds at least one
        /// entry with a DISpanErrorTolerance. Any ProcessSetting present must be a
        /// DITDialGaugeProcessTestSettings. If any of these does not hold, an as cast yields null
        /// and the next member access throws a NullReferenceException.
        /// </summary>
        private void Initialize_DialGauge(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            #region—— ③ UUT设备通用信息 ——//
            //如果类型为机械式压力表，那么需要UUTInfo初始化为机械式
            var dialGaugeInfo = task.Instrument as DIPressureDialGauge;
            #region——【① UUT类型】——//
            // Only the first error entry supplies the accuracy, and that value alone decides
            // between the ordinary and precision branches below.
            var Accuracy = (dialGaugeInfo.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            #endregion
            #region——【③ 阻尼针】——//
            // Defaults to true, so a task with no process settings in either result set still has
            // TappedChanges joined to calibration under JJG.
            bool TapEnable = true;
            // The as-found settings win when both result sets carry them. The as-left ones are
            // read only if as-found is null or has no ProcessSetting. This is the reverse of the
            // as-left-first order used by the WithSensor imports.
            if(asFoundResultInfo != null && asFoundResultInfo.TestInfo.ProcessSetting != null)
            {
                var processSetting = asFoundResultInfo.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings;
                TapEnable = processSetting.TapEnable;
            }
            else if(asLeftResultInfo != null && asLeftResultInfo.TestInfo.ProcessSetting != null)
            {
                var processSetting = asLeftResultInfo.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings;
                TapEnable = processSetting.TapEnable;
            }
            #endregion
            // An accuracy of 1.0 or coarser, e.g. 1.6 or 2.5, takes the ordinary gauge branch.
            // Finer values such as 0.25 or 0.4 take the precision branch, unless the product
            // company value casts to 200, which forces the ordinary branch whatever the accuracy.
            if (Accuracy >= 1.0 || (int)ACalProductInfo.Company == 200)
            {
                #region 普通压力表
                #region ① 设备类型
                var dialPressureGaugeInfo = new DialPressureGaugeInfo();
                // Type and classification come from fixed codes handed to UUTTypeHelper. The
                // precision branch uses a different type code with the same classification code.
                dialPressureGaugeInfo.UUTType = UUTTypeHelper.GetUUTType(100100);
                dialPressureGaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                dialPressureGaugeInfo.UUTName = dialGaugeInfo.Name;
                dialPressureGaugeInfo.UUTID = dialGaugeInfo.ID.ToString("N");
                // Set to true whatever TapEnable value was read above; TapEnable only affects the
                // TappedChanges item status further down.
                dialPressureGaugeInfo.StopPin = true; //指针阻尼装置
                dialPressureGaugeInfo.Model = dialGaugeInfo.Model;
                dialPressureGaugeInfo.Manufacturer = dialGaugeInfo.Manufacturer;
                dialPressureGaugeInfo.InstallLocation = dialGaugeInfo.Location;
                // The Range and Resolution casts below read this object back through UUTInfo, so
                // this assignment has to come before them.
                calibrationRecord.UUTInfo = dialPressureGaugeInfo;

                var LRV = dialGaugeInfo.InputRange.LRV;
                var URV = dialGaugeInfo.InputRange.URV;
                var PressureUnit = dialGaugeInfo.InputRange.Unit;
                // Rounded to three decimals with Math.Round's default midpoint-to-even rule, so a
                // scale division of 0.2 stays 0.2 while 0.0004 becomes 0.
                var Resolution = Math.Round(dialGaugeInfo.ScaleDivision, 3); //分度值
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(LRV, URV, PressureUnit.Name);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = Resolution;
                // Called only after range and resolution are in place. This method sets neither
                // UUTConfiguration, CalibrationInfo nor the accuracy value, yet reads all three
                // right after this call. The call therefore has to stay ahead of those reads.
                Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
                // The TappedChanges item status is changed only under the JJG standard; for any
                // other standard it keeps whatever status it already had.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    if (TapEnable)
                    {
                        // All serves only to walk the filtered items. The lambda always returns
                        // true, so enumeration never stops early and every item coded
                        // TappedChanges is updated. With no such item, nothing changes. Where is
                        // lazy, so the updates happen only because All enumerates it.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                    }

                }
                //这里做一个判断；如果这个精度不在默认列表里，那么需要对他进行额外添加
                try
                {
                    // The lookup needs an entry within 0.00001 of the gauge accuracy. With a list
                    // of 1.0, 1.6 and 2.5, an accuracy of 1.6 matches and nothing is saved. An
                    // accuracy of 4.0 matches nothing, so First throws and the catch records 4.0.
                    var AccuracyGradesCustomDefinedList = GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList;
                    // FSPercent is read through the PressureGaugeInfo view of the UUT assigned
                    // above; this method never writes the accuracy itself.
                    var Accuracy_SpecifiedAccuracy = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent;
                    var target = AccuracyGradesCustomDefinedList.AsEnumerable().Where(t => Math.Abs(t - Accuracy_SpecifiedAccuracy) < 0.00001).First();
                }
                catch
                {
                    // The catch has no filter, so any exception in the block above leads here, not
                    // only a missing match; a null list or null accuracy would too. The last
                    // argument names the gauge family the value is saved under.
                    SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "DialPressureGauge");
                }
                #endregion
                #region ⑥ 数据记录
                #region ——ASfoundData——//
                // Each result set present gets its own test data. A missing set leaves the
                // matching record field as earlier steps left it, so a task with only as-left
                // results gets no AsFoundData here.
                if (asFoundResultInfo != null)
                {
                    calibrationRecord.AsFoundData = (Initialize_PressureDialGaugeTestData(calibrationRecord, asFoundResultInfo, dialGaugeInfo));
                }
                #endregion
                #region ——AsleftData——//
                if (asLeftResultInfo != null)
                {
                    // Same builder as for the as-found data, fed the as-left result set and the
                    // same gauge instrument.
                    calibrationRecord.AsLeftData = (Initialize_PressureDialGaugeTestData(calibrationRecord, asLeftResultInfo, dialGaugeInfo));
                }
                #endregion
                #endregion
                #endregion
            }
            else
            {
                #region 精密压力表
                #region ① 设备类型
                // Precision branch. It mirrors the ordinary branch but uses the precision gauge
                // info type, its own accuracy list and its own test data builder.
                var precisionPressureGaugeInfo = new PrecisionPressureGaugeInfo();
                precisionPressureGaugeInfo.UUTType = UUTTypeHelper.GetUUTType(100110);
                precisionPressureGaugeInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                precisionPressureGaugeInfo.UUTName = dialGaugeInfo.Name;
                precisionPressureGaugeInfo.UUTID = dialGaugeInfo.ID.ToString("N");
                precisionPressureGaugeInfo.StopPin = true; //指针阻尼装置
                precisionPressureGaugeInfo.Model = dialGaugeInfo.Model;
                precisionPressureGaugeInfo.Manufacturer = dialGaugeInfo.Manufacturer;
                precisionPressureGaugeInfo.InstallLocation = dialGaugeInfo.Location;
                calibrationRecord.UUTInfo = precisionPressureGaugeInfo;
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                // PrecisionGaugeType starts as CommonPrecisionGauge and is overwritten from the
                // process settings, as-found first, then as-left. StandardFormat keeps
                // CommonPrecisionGauge; any other readout format selects PrecisionGauge300Box.
                // Without settings in either set, the default stands.
                if (asFoundResultInfo != null && asFoundResultInfo.TestInfo.ProcessSetting != null)
                {
                    var proess = asFoundResultInfo.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings;
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = proess.ReadoutFormat == ReadoutFormatType.StandardFormat ? PrecisionPressureGaugeType.CommonPrecisionGauge : PrecisionPressureGaugeType.PrecisionGauge300Box;
                }
                else if (asLeftResultInfo != null && asLeftResultInfo.TestInfo.ProcessSetting != null)
                {
                    var proess = asLeftResultInfo.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings;
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = proess.ReadoutFormat == ReadoutFormatType.StandardFormat ? PrecisionPressureGaugeType.CommonPrecisionGauge : PrecisionPressureGaugeType.PrecisionGauge300Box;
                }
                var LRV = dialGaugeInfo.InputRange.LRV;
                var URV = dialGaugeInfo.InputRange.URV;
                var PressureUnit = dialGaugeInfo.InputRange.Unit;
                // Same three-decimal rounding as the ordinary branch. ServiceCondition, set just
                // after, exists only on this branch and takes the global default.
                var Resolution = Math.Round(dialGaugeInfo.ScaleDivision, 3); //分度值
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(LRV, URV, PressureUnit.Name);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = Resolution;
                (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // Same ordering constraint as in the ordinary branch: the JJG check and the
                // accuracy list check read record state this method does not set itself.
                Initialize_CommonPressureInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // Braceless if/else around the same All-based update used in the ordinary
                    // branch; only the status value written differs.
                    if (TapEnable)
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                    else
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                        .All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                }
                //这里做一个判断；如果这个精度不在默认列表里，那么需要对他进行额外添加
                try
                {
                    // Uses the precision gauge's own custom list. An accuracy already listed for
                    // ordinary gauges is still added here when it is missing from this list.
                    var AccuracyGradesCustomDefinedList = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList;
                    var Accuracy_SpecifiedAccuracy = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent;
                    // The same 0.00001 tolerance decides a match. The found value is not used
                    // afterwards; only whether First throws matters.
                    var target = AccuracyGradesCustomDefinedList.AsEnumerable().Where(t => Math.Abs(t - Accuracy_SpecifiedAccuracy) < 0.00001).First();
                }
                catch
                {
                    // Saved under the precision gauge key, so it lands in the same list that was
                    // checked above.
                    SaveCustomAccuracy(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PrecisionPressureGauge");
                }
                #endregion
                #region ② 数据记录
                #region ——ASfoundData——//
                // Precision gauges use their own test data builder, called once for each result
                // set present.
                if (asFoundResultInfo != null)
                {
                    calibrationRecord.AsFoundData = (Initialize_PrecisionPressureGaugeTestData(calibrationRecord, asFoundResultInfo, dialGaugeInfo));
                }
                #endregion
                #region ——AsleftData——//
                if (asLeftResultInfo != null)
                {
                    // The as-left data is built after the as-found data and from the same record
                    // and instrument, only with the other result set.
                    calibrationRecord.AsLeftData = (Initialize_PrecisionPressureGaugeTestData(calibrationRecord, asLeftResultInfo, dialGaugeInfo));
                }
                #endregion
                #endregion
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
