/*
 * Turns one scanned pressure-switch task into a saved calibration record. ImportSwitchData fills
 * in the record's device information, default device configuration, accuracy, record number,
 * interval and norms. It then builds a single calibration point and a one-point profile, and both
 * the as-found and as-left test data objects share them. The configured standard (JJG or
 * otherwise) picks the test data classes and how each cycle's set and reset readings are stored.
 * The task status and the global calibration-mode flag decide which reading list feeds which test
 * data object and which object is dropped. What remains is calculated, the record is saved and its
 * number is appended to the caller's recordNos string, while setup or save failures end in a
 * message naming the task.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Windows.Behaviors;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Data.Common;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
       

        // 导入压力开关数据
        public void ImportSwitchData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Everything below runs inside this try, so an exception before the save, such as a
            // reading list shorter than the cycle count or a missing device type, skips both the
            // save and the recordNos append and ends in the failure message at the bottom.
            try
            {
                //UUT 信息
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // FirstOrDefault yields null when uutTypeList holds no type with ID 100400;
                // reading Name in the step after then throws, and the import is reported as
                // failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);//压力开关总分类
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name serves as the factory number and, further down, as the fallback
                // for the record number.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                // Maps the scanned pressure type onto the sensor type; any other value leaves
                // SensorType as this code never sets it.
                switch (scanedTask.TaskData.PressureType)
                {
                    case PressureType.Absolute:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.Differential:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.Gage:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                        break;
                    default:
                        break;
                }
                //UUT 配置
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // The default profile is wrapped in one-element collections because both helpers
                // take a collection; CalibrationItemConfig is read only after both calls, so it
                // reflects whatever they apply to the item list.
                CalibrationItemHelper.Init(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                // JJG configurations grade accuracy by verification level and every other standard
                // type by full span; the percentage computed next is the same for both: tolerance
                // over span times 100, so 0.05 on a 0–10 range gives 0.5.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = scanedTask.TaskData.STTolerance / ((double)scanedTask.TaskData.OutputingHigh - (double)scanedTask.TaskData.OutputingLow) * 100;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent, 7);// "完整跨度"否则验证级别Percentage值为100
                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
                // First throws when no standard accuracy lies within 0.00001 of the computed
                // percentage, so the catch is the path for a non-standard value and the query's
                // result is never used; the catch also runs on any other exception thrown by this
                // query.
                try
                {
                    (from t in Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList where Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001 select t).First();
                }
                catch
                {
                    // The value is appended and the whole custom list is written under
                    // CustomAccuracyList / SwitchPressureGauge as one ':'-joined string;
                    // CustomAccuracyList itself is not searched first, so importing the same
                    // non-standard accuracy again appends it again.
                    Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                    dao.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", DataConverter.JoinWithIC(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    dao.Save();
                }
                // 记录信息
                if (scanedTask.TaskData.Status == TestDataType.OnlyAsFound)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High ? DomainModel.PressureSwitchTripType.High : DomainModel.PressureSwitchTripType.Low;
                // With the record-number plugin off, the number is GlobalParam's prefix plus the
                // current serial number for this classification and type, or the prefix plus the
                // task name when the lookup returns null; with the plugin on, its number is used
                // without the prefix.
                if (UserPluginProfile.EnabledGetRecordNo == false)
                {
                    // 记录编号
                    SerialNumber uutRecordNo = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    if (uutRecordNo != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + uutRecordNo.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }
                //Calibration Info
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureSwitch.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureSwitch.CalIntervalDateTypeID;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The interval value is cast to int, dropping any fractional part, and the due
                // date is counted from whatever CalibrationDate the record already carries.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // Only when the configuration lists at least one norm does the record take the
                // first norm's code and name and a serializable copy of every norm; with a null or
                // empty list these fields keep their prior values.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm iNorm = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(iNorm);
                    }
                }
                // JJG records become verifications whose JJGCalibrationMode follows the global
                // calibration-mode flag; every other standard becomes a calibration with
                // JJGCalibrationMode forced to true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }
                else
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }

                //校准点信息：
                SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                // One calibration point describes the switch: its unit, the scanned set point
                // passed through RoundDouble45 with 7 digits, and a control type that is High for
                // a high trip and Low for anything else.
                point.Unit = scanedTask.TaskData.OutputingUnit;
                point.SetPoint = scanedTask.TaskData.STSetpoint;
                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                point.Type = scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;//ST的TripType: 0 High 1 Low
                // Dead-band limits are copied only for non-JJG standards; a JJG point keeps
                // whatever SwitchCalibrationPointInfo starts with.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                }
                else
                {
                    point.DeadBandMin = scanedTask.TaskData.STDeadbandMin;
                    point.DeadBandMax = scanedTask.TaskData.STDeadbandMax;
                }

                // 校准Profile
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                profile.SetPointNumber = 1;
                // The cycle count follows the run the status says was measured: as-found cycles
                // for OnlyAsFound, as-left cycles for both statuses that include an as-left run,
                // and the profile's own value for any other status.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.OnlyAsFound: profile.Cycles = scanedTask.TaskData.AsFoundCycles; break;
                    case TestDataType.AsLeftFollowedByAsFound:
                    case TestDataType.OnlyAsLeft: profile.Cycles = scanedTask.TaskData.AsLeftCycles; break;
                    default:
                        break;
                }
                // A set point above 0.001 counts as one positive set point; anything at or below
                // it, including 0 and small positives such as 0.0005, counts as one negative set
                // point, replacing the SetPointNumber of 1 given earlier.
                if (scanedTask.TaskData.STSetpoint - 0 > 0.001)
                {
                    profile.SetPointNumber = 1; profile.NegativeSetPointNumber = 0;
                }
                else
                {
                    profile.SetPointNumber = 0; profile.NegativeSetPointNumber = 1;
                }
                // This same point and profile are passed to both test data objects created next,
                // so they share one calibration point.
                profile.Points.Add(point);

                //分配测试数据对象
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // The StandardType test here also selects the set-point class and the as-cast
                    // used in the loops below; because they follow the same test they stay in
                    // step, and a mismatch would make the cast null and the Add throw.
                    calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                else
                {
                    calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                // As-found readings are loaded here in calibration mode, for ISO17025, or whenever
                // only an as-found run exists; in the remaining case (not calibration mode, not
                // ISO17025, status not OnlyAsFound) the else-if branch loads the as-left readings
                // into AsFoundData instead.
                if (((Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode) || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    || scanedTask.TaskData.Status == TestDataType.OnlyAsFound)
                {
                    // Within this branch readings are copied only for statuses that include an
                    // as-found run, so OnlyAsLeft leaves AsFoundData without entries here.
                    if (scanedTask.TaskData.Status == TestDataType.OnlyAsFound
                   || scanedTask.TaskData.Status == TestDataType.AsLeftFollowedByAsFound)
                    {
                        // One set-point entry is built per as-found cycle, indexing
                        // AsFoundCalibrationDataList by cycle, so the list needs at least
                        // AsFoundCycles entries; CycleIndex is 1-based while the list index is
                        // 0-based.
                        for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                PressureSwitchSetPointData spData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                spData.CycleIndex = i + 1;
                                spData.SequenceNumber = 1;//默认只有1个序号
                                spData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                spData.SetPoint = scanedTask.TaskData.STSetpoint;
                                // This overwrites the raw set point just assigned with the point's
                                // already rounded value.
                                spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                spData.CalibrationPoint = point;
                                double dValue = double.NaN;
                                // For a high-trip switch the set reading is the high switching
                                // value and the reset reading the low one; a low-trip switch swaps
                                // them. A reading that fails to parse is stored as NaN rather than
                                // the 0 TryParse leaves in dValue.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out dValue))
                                        spData.HighSwitchingValue = dValue;
                                    else
                                        spData.HighSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out dValue))
                                        spData.LowSwitchingValue = dValue;
                                    else
                                        spData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out dValue))
                                        spData.LowSwitchingValue = dValue;
                                    else
                                        spData.LowSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out dValue))
                                        spData.HighSwitchingValue = dValue;
                                    else
                                        spData.HighSwitchingValue = double.NaN;
                                }
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsFound数据赋值
                            }
                            else
                            { //本次ISO17025不需要强制采集数据 仍然采用老方式生成记录
                                // The non-JJG entry keeps the set and reset readings as they are,
                                // whatever the trip type, and also carries the scanned set-point
                                // tolerance.
                                ISO17025_PressureSwitchSetPointData spData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                spData.CycleIndex = i + 1;
                                spData.SequenceNumber = 1;//默认只有1个序号
                                spData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                spData.SetPoint = scanedTask.TaskData.STSetpoint;
                                spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                spData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                spData.CalibrationPoint = point;
                                double dValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out dValue))
                                    spData.SetValue = dValue;
                                else
                                    spData.SetValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out dValue))
                                    spData.ResetValue = dValue;
                                else
                                    spData.ResetValue = double.NaN;
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsFound数据赋值
                            }
                        }
                        // Both the device and the reference digit counts take the as-found
                        // standard bit count.
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    }
                }
                else if (scanedTask.TaskData.Status == TestDataType.OnlyAsLeft
                    || scanedTask.TaskData.Status == TestDataType.AsLeftFollowedByAsFound)
                { //计量模式
                    // Metrology mode: as-left readings fill AsFoundData over AsLeftCycles entries
                    // of AsLeftCalibrationDataList, so the record's single data set holds the
                    // as-left run, and the status switch further down then drops AsLeftData when
                    // the standard is JJG.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            PressureSwitchSetPointData spData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);//对计量模式的AsFound填充数据
                            spData.CycleIndex = i + 1;
                            spData.SequenceNumber = 1;//默认只有1个序号
                            spData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                            spData.SetPoint = scanedTask.TaskData.STSetpoint;
                            spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            spData.CalibrationPoint = point;
                            double dValue = double.NaN;
                            if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                            {
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                    spData.HighSwitchingValue = dValue;
                                else
                                    spData.HighSwitchingValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                    spData.LowSwitchingValue = dValue;
                                else
                                    spData.LowSwitchingValue = double.NaN;
                            }
                            else
                            {
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                    spData.LowSwitchingValue = dValue;
                                else
                                    spData.LowSwitchingValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                    spData.HighSwitchingValue = dValue;
                                else
                                    spData.HighSwitchingValue = double.NaN;
                            }
                            (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsFound数据赋值
                        }
                        else
                        {
                            ISO17025_PressureSwitchSetPointData spData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                            spData.CycleIndex = i + 1;
                            spData.SequenceNumber = 1;//默认只有1个序号
                            spData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                            spData.SetPoint = scanedTask.TaskData.STSetpoint;
                            spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            spData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                            spData.CalibrationPoint = point;
                            double dValue = double.NaN;
                            if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                spData.SetValue = dValue;
                            else
                                spData.SetValue = double.NaN;
                            if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                spData.ResetValue = dValue;
                            else
                                spData.ResetValue = double.NaN;
                            (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsFound数据赋值
                        }
                    }
                    // Digit counts here take the as-left standard bit count, matching the readings
                    // just loaded.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                // As-left readings reach AsLeftData only in calibration mode or for ISO17025;
                // under AsLeftFollowedByAsFound both data sets are then filled, each from its own
                // list and cycle count.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // 在非校准方式，只使用修前采集的数据
                    //在校准方式下，对测试数据采集AsLeft源存入数据
                    if (scanedTask.TaskData.Status == TestDataType.OnlyAsLeft
                    || scanedTask.TaskData.Status == TestDataType.AsLeftFollowedByAsFound)
                    {
                        // AsLeftCalibrationDataList is indexed by cycle here too, so it needs at
                        // least AsLeftCycles entries.
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                PressureSwitchSetPointData spData = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                spData.CycleIndex = i + 1;
                                spData.SequenceNumber = 1;//默认只有1个序号
                                spData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                spData.SetPoint = scanedTask.TaskData.STSetpoint;
                                spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                spData.CalibrationPoint = point;
                                double dValue = double.NaN;
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.High)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                        spData.HighSwitchingValue = dValue;
                                    else
                                        spData.HighSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                        spData.LowSwitchingValue = dValue;
                                    else
                                        spData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                        spData.LowSwitchingValue = dValue;
                                    else
                                        spData.LowSwitchingValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                        spData.HighSwitchingValue = dValue;
                                    else
                                        spData.HighSwitchingValue = double.NaN;
                                }
                                (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsLeft数据赋值
                            }
                            else
                            {
                                ISO17025_PressureSwitchSetPointData spData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                spData.CycleIndex = i + 1;
                                spData.SequenceNumber = 1;//默认只有1个序号
                                spData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                spData.SetPoint = scanedTask.TaskData.STSetpoint;
                                spData.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                spData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                spData.CalibrationPoint = point;
                                double dValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out dValue))
                                    spData.SetValue = dValue;
                                else
                                    spData.SetValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out dValue))
                                    spData.ResetValue = dValue;
                                else
                                    spData.ResetValue = double.NaN;
                                (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData.Add(spData);//对压力开关AsLeft数据赋值
                            }
                        }
                        // As-left digit counts apply to AsLeftData, independent of the as-found
                        // counts set above.
                        calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    }
                }
                // Decides which data set survives. OnlyAsFound drops AsLeftData. OnlyAsLeft drops
                // AsLeftData for JJG outside calibration mode, where the as-left readings sit in
                // AsFoundData, and drops AsFoundData otherwise. AsLeftFollowedByAsFound drops
                // AsLeftData only for JJG outside calibration mode and keeps both sets in every
                // other case.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.OnlyAsFound:
                        calibrationRecord.AsLeftData = null; break;
                    case TestDataType.OnlyAsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case TestDataType.AsLeftFollowedByAsFound:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default: break;
                }

                //执行校准计算
                try
                {
                    // UUTInfo is attached before each Calculate; when both data sets survive, the
                    // as-left result is assigned last and becomes the record's CalibrationResult.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation failure is only logged, so the record is still saved below,
                    // possibly without a CalibrationResult from this run.
                    Cal2Logger.Instance.Exception(ex);
                }

                //更新数据项，检查结果，保存校准记录
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Each saved record appends its number in brackets followed by two spaces, e.g.
                // "[A-17]  ", to the caller's accumulated string; if anything earlier throws,
                // nothing is appended.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // Any exception from setup or saving ends here: the user sees the task name with a
                // localized failure text, the exception is logged, and nothing propagates to the
                // caller.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
