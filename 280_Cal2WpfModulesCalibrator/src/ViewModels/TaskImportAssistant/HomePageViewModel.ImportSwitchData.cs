/*
 * Turns one scanned pressure-switch task into a fully populated calibration record and saves it.
 * The method fills the record's UUT information from the task, loads the default profile and
 * calibration item settings for the pressure-switch type, and derives accuracy, resolution,
 * interval, norms and business type. It then builds a single set point inside a one-point profile
 * and parses each cycle's set and reset readings into as-found or as-left test data. The data set
 * the chosen mode does not keep is dropped, and results are calculated before the record is saved.
 * Branches depend on the profile's standard type, the global calibration-mode flag in
 * GlobalParam.Instance and the task status; on success the record number is appended to recordNos,
 * and any failure shows a message naming the task and is logged.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;
using Cal2.Util;

using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Business.Helper;
using Selbera.Comm.Data.Common;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Expects calibrationRecord to already carry a CalibrationInfo, since its fields are
        /// written without creating one. recordNos is passed by ref and grows by one bracketed
        /// record number per successful call, so repeated calls build up a list. It is extended
        /// only when the import reaches the save step without throwing.
        /// </summary>
        public void ImportSwitchData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // A single outer try wraps the whole import, so an exception thrown anywhere outside
            // the inner calculation try ends in the failure message at the bottom instead of
            // reaching the caller.
            try
            {
                // A new PressureSwitchInfo replaces any UUT info the record had. Every later cast
                // to PressureSwitchInfo relies on this assignment.
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // FirstOrDefault returns null when uutTypeList has no pressure-switch entry.
                // Reading Name from it four lines down then throws, and the import ends in the
                // outer catch.
                calibrationRecord.UUTInfo.UUTType = (from t in uutTypeList.AsEnumerable()
                                                     where t.UUTTypeID == UUTTypeConstant.P_SWITCHES
                                                     select t).FirstOrDefault<UUTType>();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name is used as the factory number. The range is built from the task's
                // output low, high and unit.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                // Maps the task's pressure type to a sensor type. A value outside these three
                // cases leaves SensorType at whatever a new PressureSwitchInfo starts with.
                switch (scanedTask.TaskData.PressureType)
                {
                    case PressureType.Absolute://1
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.Sealed://2
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.Gauge://0              
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                        break;
                }

                // The default profile supplies StandardType, which every later JJG or ISO17025
                // branch reads, so it must be loaded first. Init and LoadCalibrationItemsSetting
                // both take a collection, so the single profile is wrapped in a one-element
                // ObservableCollection. The item list they prepare is then copied into
                // CalibrationInfo.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                //更新校准项相关设置
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                // JJG profiles express accuracy as a verification level and all others as a
                // percentage of full span. Both use the FSPercent computed after this branch: the
                // set-point tolerance as a percentage of span, rounded to 7 decimals. Tolerance
                // 0.5 over a 0 to 100 range gives 0.5 / 100 * 100 = 0.5. A zero span makes the
                // double division yield infinity or NaN rather than throw.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;

                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = (scanedTask.TaskData.STTolerance / (scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow)) * 100;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent, 7);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();

                // First throws when no predefined accuracy lies within 0.00001 of FSPercent, and
                // the catch treats that as a new value. For example, 0.5 matching a listed 0.5
                // changes nothing, while an unlisted 0.37 is added to the custom list.
                try
                {
                    var singleAccuracy = (from t in GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable()
                                          where Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001
                                          select t).First();
                }
                catch
                {
                    // The custom list is updated in GlobalParam's memory and also written back. It
                    // is stored as one ":"-joined string under CalSettings, key
                    // CustomAccuracyList, section SwitchPressureGauge, and the settings are then
                    // saved.
                    GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    var sysSet = new SystemSetDAO("", "CalSettings");
                    sysSet.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    sysSet.Save();
                }
                // Resolution is one step in the last reported digit, 1 / 10^digits, rounded to 7
                // decimals. A digit count of 3 gives 0.001. Only AsFoundOnly uses the as-found
                // digit count; every other status uses the as-left one. After this switch, the
                // service condition comes from the global default and both regulate flags start
                // unregulated. RaiseDrop maps to a High trip type, and any other trip type gives
                // Low.
                switch (scanedTask.TaskData.Status)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundOnly://0
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);
                        break;
                    default://AsLeft（1）、AsFoundThenAsLeft(2)、AsFoundToleranceCheck(3)
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);
                        break;
                }

                (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.RaiseDrop) ? Cal2.DomainModel.PressureSwitchTripType.High : Cal2.DomainModel.PressureSwitchTripType.Low;
                // Record numbering uses the global prefix from GlobalParam.
                SnHelper.SetRecordNo(calibrationRecord, GlobalParam.Instance.Prefix);
                // The interval lookup is keyed on the UUT info filled above. When no definition is
                // found, CalIntervalValue and its date type keep whatever CalibrationInfo already
                // held.
                CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (calibratingPeriodDefinition != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
                }
                // The available interval types are loaded before the due date is computed. The due
                // date advances the calibration date by the interval, and the interval value is
                // cast to int, so any fractional part is dropped.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // When the profile has at least one norm, the first one supplies the norm code and
                // name on the record, and every norm is copied into a new serializable list. A
                // null or empty norm collection leaves all three fields untouched.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm normData in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm tempData = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(normData);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(tempData);
                    }
                }

                // A JJG profile makes the record a verification, and JJGCalibrationMode then
                // mirrors the global calibration-mode flag. Every other standard makes it a
                // calibration with JJGCalibrationMode forced to true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode)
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
                    calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }
                // 添加 测试 设定点。

                SwitchCalibrationPointInfo info = new SwitchCalibrationPointInfo();
                // The single set point uses the task's output unit and is rounded to 7 decimals.
                // RaiseDrop gives a High control type and anything else Low, the same rule used
                // for the trip type.
                info.Unit = scanedTask.TaskData.OutputingUnit;
                info.SetPoint = scanedTask.TaskData.STSetpoint;
                info.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                info.Type = (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.RaiseDrop) ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                // Dead-band limits are taken from the task only for non-JJG profiles. For JJG they
                // keep the defaults of a new SwitchCalibrationPointInfo.
                if (calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.JJG)
                {
                    info.DeadBandMin = scanedTask.TaskData.STDeadbandMin;
                    info.DeadBandMax = scanedTask.TaskData.STDeadbandMax;
                }

                // 添加 Calibration Profile。
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                // The profile uses the UUT range and describes exactly one positive set point and
                // no negative ones. That point is the info added below.
                profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                profile.SetPointNumber = 1;//开关点为1
                profile.NegativeSetPointNumber = 0;
                // The cycle count depends on the status. AsFoundOnly uses as-found cycles, the two
                // listed as-left statuses use as-left cycles, and any other status leaves Cycles
                // unset here.
                switch (scanedTask.TaskData.Status)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundOnly://0
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;//检测循环次数
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftBase://1
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundThenAsLeftNotCheckTolerance://2
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;//检测循环次数                  
                        break;
                }

                profile.Points.Add(info);

                // Both test data sets are created up front from the same UUT info, profile and
                // global digital pressure gauge accuracy. JJG uses PressureSwitch_TestData and
                // every other standard uses ISO17025_PressureSwitch_TestData. The casts in the
                // loops below depend on that pairing matching their own JJG checks.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                else
                {
                    calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                // The condition reduces to calibration mode, or an ISO17025 profile, or an
                // AsFoundOnly task. When it holds, as-found readings go into AsFoundData.
                // Otherwise, in verification mode with a non-ISO17025 profile and a status other
                // than AsFoundOnly, the else branch loads the as-left readings into AsFoundData.
                if (!(!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025) || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundOnly)
                {
                    // Only AsFoundOnly and AsFoundThenAsLeftNotCheckTolerance supply as-found
                    // readings. For other statuses AsFoundData gets no points here.
                    if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundOnly || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundThenAsLeftNotCheckTolerance)
                    {
                        // Creates one set-point datum per cycle, with CycleIndex starting at 1.
                        // AsFoundCalibrationDataList is read at the same index, so it needs at
                        // least AsFoundCycles entries.
                        for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // JJG data records readings as high and low switching values.
                                // SetPoint ends up as the rounded set point already held in info,
                                // and every datum shares that same info as its calibration point.
                                PressureSwitchSetPointData p = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, info);
                                p.CycleIndex = i + 1;
                                p.SequenceNumber = 1;
                                p.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                p.SetPoint = scanedTask.TaskData.STSetpoint;
                                p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                // For a RaiseDrop trip, the set reading is the high switching
                                // value and the reset reading the low one; other trip types swap
                                // the roles. Text that double.TryParse rejects, including null, is
                                // stored as NaN instead of stopping the import. On RaiseDrop, set
                                // "12.5" and reset "abc" give HighSwitchingValue 12.5 and
                                // LowSwitchingValue NaN.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.RaiseDrop)
                                {
                                    if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                }
                                else
                                {
                                    if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                }
                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(p);
                            }
                            else
                            {
                                // ISO17025 data keeps the set and reset readings as they are,
                                // whatever the trip type, along with the task's set-point
                                // tolerance. Text that does not parse is stored as NaN, as in the
                                // JJG branch.
                                ISO17025_PressureSwitchSetPointData ISO_p = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, info);
                                ISO_p.CycleIndex = i + 1;
                                ISO_p.SequenceNumber = 1;
                                ISO_p.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                ISO_p.SetPoint = scanedTask.TaskData.STSetpoint;
                                ISO_p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                ISO_p.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                ISO_p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out swValue))
                                    ISO_p.SetValue = double.NaN;
                                else
                                    ISO_p.SetValue = swValue;
                                if (!double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out swValue))
                                    ISO_p.ResetValue = double.NaN;
                                else
                                    ISO_p.ResetValue = swValue;
                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(ISO_p);
                            }
                        }
                        // Both the UUT and the reference decimal digits come from the as-found
                        // digit count.
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    }
                }
                else 
                {
                    // Here the as-left statuses load the as-left readings and digit count into
                    // AsFoundData. For JJG profiles, the status switch further down keeps this set
                    // and discards AsLeftData.
                    if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftBase || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundThenAsLeftNotCheckTolerance)
                    {
                        // AsLeftCalibrationDataList is indexed by cycle, so it needs at least
                        // AsLeftCycles entries.
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // The datum is attached to AsFoundData, matching the
                                // SourcePressureData list it is added to, but it is filled with
                                // as-left readings and the as-left digit count.
                                PressureSwitchSetPointData p = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, info);
                                p.CycleIndex = i + 1;
                                p.SequenceNumber = 1;
                                p.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                p.SetPoint = scanedTask.TaskData.STSetpoint;
                                p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                // Same RaiseDrop mapping as the as-found loop: set becomes high
                                // and reset becomes low, swapped for other trip types, with NaN
                                // for text that does not parse.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.RaiseDrop)
                                {
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                }
                                else
                                {
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                }
                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(p);
                            }
                            else
                            {
                                // This branch runs only for a profile that is neither JJG nor
                                // ISO17025, since the enclosing branch already excludes ISO17025.
                                ISO17025_PressureSwitchSetPointData ISO_p = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, info);
                                ISO_p.CycleIndex = i + 1;
                                ISO_p.SequenceNumber = 1;
                                ISO_p.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                ISO_p.SetPoint = scanedTask.TaskData.STSetpoint;
                                ISO_p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                ISO_p.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                ISO_p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                    ISO_p.SetValue = double.NaN;
                                else
                                    ISO_p.SetValue = swValue;
                                if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                    ISO_p.ResetValue = double.NaN;
                                else
                                    ISO_p.ResetValue = swValue;
                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(ISO_p);
                            }
                        }
                        // The as-found set takes its decimal digits from the as-left digit count,
                        // consistent with the readings it now holds.
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    }
                }
                // A separate as-left set is filled only in calibration mode or for ISO17025
                // profiles.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // Only the two as-left statuses supply readings for the as-left set.
                    if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftBase || scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundThenAsLeftNotCheckTolerance)
                    {
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // The datum is attached to AsLeftData and built from the as-left
                                // list at the cycle index, using the as-left digit count.
                                PressureSwitchSetPointData p = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, info);
                                p.CycleIndex = i + 1;
                                p.SequenceNumber = 1;
                                p.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                p.SetPoint = scanedTask.TaskData.STSetpoint;
                                p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                // Same RaiseDrop mapping and NaN rule as in the other JJG loops.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.RaiseDrop)
                                {
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                }
                                else
                                {
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                        p.LowSwitchingValue = double.NaN;
                                    else
                                        p.LowSwitchingValue = swValue;
                                    if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                        p.HighSwitchingValue = double.NaN;
                                    else
                                        p.HighSwitchingValue = swValue;
                                }
                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(p);
                            }
                            else
                            {
                                // ISO17025 as-left datum: stores the set and reset readings as
                                // they are, plus the set-point tolerance.
                                ISO17025_PressureSwitchSetPointData ISO_p = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, info);
                                ISO_p.CycleIndex = i + 1;
                                ISO_p.SequenceNumber = 1;
                                ISO_p.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                ISO_p.SetPoint = scanedTask.TaskData.STSetpoint;
                                ISO_p.SetPoint = DecimalDigitsRound.RoundDouble45(info.SetPoint, 7);
                                ISO_p.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                ISO_p.CalibrationPoint = info;
                                double swValue = double.NaN;
                                if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out swValue))
                                    ISO_p.SetValue = double.NaN;
                                else
                                    ISO_p.SetValue = swValue;
                                if (!double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out swValue))
                                    ISO_p.ResetValue = double.NaN;
                                else
                                    ISO_p.ResetValue = swValue;
                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(ISO_p);
                            }
                        }
                        // Both the UUT and the reference decimal digits for the as-left set come
                        // from the as-left digit count.
                        calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    }

                }
                // Drops the data set the status does not use. AsFoundOnly drops AsLeftData.
                // AsLeftBase keeps only AsFoundData, which holds as-left readings, for
                // verification with JJG, and otherwise keeps only AsLeftData.
                // AsFoundThenAsLeftNotCheckTolerance keeps both sets unless it is verification
                // with JJG, where only AsFoundData remains. Any other status keeps both objects as
                // built.
                switch (scanedTask.TaskData.Status)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundOnly://0
                        calibrationRecord.AsLeftData = null;
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeftBase://1
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFoundThenAsLeftNotCheckTolerance://2
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                // Calculation failures are logged but not rethrown, so the record is still saved
                // with whatever results were set.
                try
                {
                    // Each remaining set gets the record's UUT info before Calculate runs. When
                    // both sets exist, the as-left result is assigned last and becomes the
                    // record's CalibrationResult.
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
                    Cal2Logger.Instance.Exception(ex);
                }
                // Saving happens only after calculation. An exception thrown during the save skips
                // the recordNos update below.
                Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Appends the record number in square brackets followed by two spaces.
                recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message joins the task name with a localized failure text. recordNos is left
                // unchanged, and the exception is logged once the message box call returns.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), (scanedTask.TaskData.TaskName + " " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
