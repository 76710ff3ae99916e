/*
 * Imports one scanned pressure-switch task into a calibration record and saves it. The method
 * first fills the switch's UUT info from the task: range, sensor type, accuracy, resolution and
 * trip type. It then loads the default profile for the switch type, and that profile's standard
 * type (JJG, ISO17025 or other) drives every later branch. A single set point and profile are
 * built, the as-found and as-left containers are filled from the scanned reading lists, and the
 * status prunes the containers that are not needed. The survivors are calculated and the record is
 * saved. Success appends the record number to the caller's running string; any failure is reported
 * per task and nothing is appended.
 */
using System;
using System.Linq;
using System.Text;
using System.Deployment.Application;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel.Common;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Common.Data.DataEnumeration;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds the record step by step: UUT info, configuration, accuracy, interval and due
        /// date, norms and business type, then test data, calculation and save. Each step reads
        /// fields set by the steps before it. recordNos is only appended to, so a caller can pass
        /// the same string for many tasks and get one summary. tempUUT may be filled by the detail
        /// lookup, and when it carries a full interval, its interval wins over the period table.
        /// calibrationRecord is expected to arrive with CalibrationInfo already present, because it
        /// is written to without being created here.
        /// </summary>
        public void ImportSwitchData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, ref Cal2.DomainModel.UUT tempUUT)
        {
            // This call sits before the try block, so an exception thrown here is not caught by
            // the per-task handler below and goes straight to the caller.
            RunTestMode2(ref scanedTask);

            // Everything from here on is one unit: any exception skips the save and the recordNos
            // append, and lands in the failure report at the end.
            try
            {
                // A fresh PressureSwitchInfo replaces whatever UUTInfo the record held. Every
                // later "as PressureSwitchInfo" cast relies on UUTInfo still being this type after
                // the detail lookup. Any other type would make those casts null, and the next
                // member access would throw into the outer catch.
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // FirstOrDefault yields null when type 100400 is missing from the list. The next
                // Name access then throws into the outer catch.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_SWITCHES).FirstOrDefault();
                // The classification is always pressure instruments for a switch import, whichever
                // UUT matches.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // Without a matching UUT, the task name becomes the factory number.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    // The detail lookup returns the record and may set tempUUT. The interval step
                    // below prefers tempUUT's interval when it has both a value and a date type.
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                }

                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(
                    scanedTask.TaskData.OutputingLow,
                    scanedTask.TaskData.OutputingHigh,
                    GetValidOutputUnit(scanedTask.TaskData)
                    );
                // Only Absolute, Differential and Gauge are mapped. Any other pressure type leaves
                // SensorType at whatever PressureSwitchInfo starts with.
                switch (scanedTask.TaskData.PressureType)
                {
                    case PressureType.Absolute:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                        break;

                    case PressureType.Differential:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                        break;

                    case PressureType.Gauge:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                        break;
                }
                // The default profile for the switch type becomes the record's configuration. Its
                // StandardType is read repeatedly below, so it decides the accuracy type, business
                // type, dead band handling, container classes and which readings get imported.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Items are initialised before their stored settings are loaded.
                // CalibrationItemList is read only after both steps.
                CalibrationItemHelper.Init(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The same configuration object is handed to both calls, each in its own new
                // one-element collection. The loaded settings therefore end up on
                // calibrationRecord.UUTConfiguration itself before its item list is copied.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                // JJG records use a verification-level accuracy type, and every other standard
                // uses full span.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;

                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent=DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.STTolerance / (scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow) * 100,7);

                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();

                // FSPercent, set above, is the set-point tolerance as a percentage of the output
                // span, rounded to 7 decimals. For example, a tolerance of 0.5 over a 0 to 100
                // range gives 0.5 / 100 * 100 = 0.5. That is the value matched against the
                // configured list here, using the 1e-05 window.
                try
                {
                    // First throws when no configured accuracy lies within 1e-05 of FSPercent. The
                    // catch treats that as "not yet known": it appends the value to the custom
                    // accuracy list and saves the whole list to the CalSettings store as one
                    // ':'-joined string, so later imports with the same accuracy find it.
                    double accuracy = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable()
                        .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 1e-05).First();
                }
                catch
                {
                    // This is reached only when the lookup above throws. The custom list therefore
                    // grows by one entry per import whose accuracy was not found.
                    GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    SystemSetDAO systemSet = new SystemSetDAO("", "CalSettings");
                    // The whole custom list is rewritten under the SwitchPressureGauge key each
                    // time, not just the new value. The stored string therefore always mirrors the
                    // in-memory list after this call.
                    systemSet.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge",
                        DataConverter.JoinWithIC(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    // Save follows SetValue, so the new list is persisted in the same step that
                    // added it.
                    systemSet.Save();
                }

                // Resolution is one unit in the last displayed digit, taken from the digit count
                // of the phase being imported. For example, 3 digits gives 1 / 10^3 = 0.001.
                if (scanedTask.TaskData.Status == TestDataType.AsFound)
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);

                (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.Decreasing
                    ? Cal2.DomainModel.PressureSwitchTripType.High : Cal2.DomainModel.PressureSwitchTripType.Low;

                // SetRecordNo runs after UUT details and trip type are filled in, and before the
                // interval and due date are computed.
                SetRecordNo(calibrationRecord);

                // If SetRecordNo left the number empty, the prefix plus task name is used instead.
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                    calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskData.TaskName;

                // All three parts must be present. A UUT with an interval value but no date type,
                // or the reverse, falls through to the period table instead.
                if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
                {
                    // Both interval fields are copied together from tempUUT, so value and date
                    // type always come from the same source.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval == null ? null : tempUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType == null ? null : tempUUT.CalIntervalDateType;
                }
                else
                {
                    // This is the fallback when the UUT lacks a complete interval. If no period is
                    // defined, the interval stays as it was.
                    CalibratingPeriodDefinition dt = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (dt != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = dt.Value;
                        // The period definition's DateType is stored by its ID, while tempUUT's
                        // date type is assigned directly above.
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = dt.DateType.ID;
                    }
                }

                // The list of interval date types is attached to the record before the due date is
                // computed from the record's interval fields.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // CalIntervalValue.Value throws if neither the UUT nor the period table supplied
                // an interval. The outer catch then reports the task as a failed import.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                    calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // The first industry norm becomes the record's code and name. All of the norms are
                // copied into the serializable list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    // A new list replaces any norm list the record already had. One serializable
                    // norm is added per configured norm, in configuration order, so index 0
                    // matches the code and name set above.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm n in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm sn = new SerializableIndustryNorm(n);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sn);
                    }
                }

                // JJG is stored as verification, and JJGCalibrationMode follows the global
                // calibration mode. Every other standard is a calibration with that flag always
                // true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // The verification business type is what the later data-filling branches treat
                    // as the JJG case when calibration mode is off.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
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
                    // For any standard other than JJG, the record is stored as a calibration
                    // whatever the global mode is.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }

                // One calibration point serves the whole import. It is added to the profile and
                // referenced by every set-point data object created below.
                SwitchCalibrationPointInfo calibrationPoint = new SwitchCalibrationPointInfo();
                // The point uses the same unit helper as the UUT range, so the point and the range
                // share one unit.
                calibrationPoint.Unit = GetValidOutputUnit(scanedTask.TaskData);
                calibrationPoint.SetPoint = scanedTask.TaskData.STSetpoint;
                // The set point is rounded to 7 decimals to match the accuracy and resolution
                // values.
                calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint,7);
                // The mapping matches the UUT TripType assignment above: a decreasing trip becomes
                // High and an increasing trip becomes Low.
                calibrationPoint.Type = scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.Decreasing ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;

                // Dead band limits are set only for non-JJG standards. JJG points keep their
                // defaults.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                }
                else
                {
                    // The dead band limits come straight from the task, with no rounding, unlike
                    // the set point.
                    calibrationPoint.DeadBandMin = scanedTask.TaskData.STDeadbandMin;
                    calibrationPoint.DeadBandMax = scanedTask.TaskData.STDeadbandMax;
                }

                // The profile takes the UUT range already set on the info object, so the profile
                // and the UUT describe the same span.
                PressureSwitchCalibrationProfile calibrationProfile = new PressureSwitchCalibrationProfile();
                calibrationProfile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;
                // The tapping flag is copied unchanged from the scanned task.
                calibrationProfile.IsTapping = scanedTask.TaskData.IsTapped;
                // An import always describes a single positive set point.
                calibrationProfile.SetPointNumber = 1;
                calibrationProfile.NegativeSetPointNumber = 0;
                // The cycle count follows the imported phase, and ALL uses the as-left count. Any
                // other status leaves the profile default.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound:
                        calibrationProfile.Cycles= scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeft:
                    case TestDataType.ALL:
                        calibrationProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                    default:
                        break;
                }
                // The point is added only after its unit, set point, type and dead band are final.
                calibrationProfile.Points.Add(calibrationPoint);


                // Both containers are built from the same profile and point. The status switch
                // below removes any that stay unused.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // The container class chosen here must match the set-point data class used in
                    // the loops below. Both follow the same JJG test, so the "as
                    // PressureSwitch_TestData" and "as ISO17025_PressureSwitch_TestData" casts
                    // there resolve to these objects.
                    calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                        calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                    calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                        calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                else
                {
                    // Every standard other than JJG gets the ISO17025 container classes. The
                    // reference accuracy always comes from the global digital pressure gauge
                    // setting.
                    calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                       calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                    calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                                           calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }



                // As-found data is filled here in calibration mode, for ISO17025, or for an
                // AsFound task. For a JJG verification task with AsLeft or ALL status, the else
                // branch is taken instead.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 
                    || scanedTask.TaskData.Status==TestDataType.AsFound)
                {
                    // The outer condition can hold for an AsLeft task, for example in calibration
                    // mode. In that case this inner check skips as-found filling, and the as-left
                    // block further down does the work instead.
                    if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound ||
                        scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ALL)
                    {
                        // One set-point entry is made per as-found cycle. Zero cycles leaves the
                        // container empty but still present.
                        for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // CycleIndex is 1-based, so cycle i = 0 becomes 1. SequenceNumber
                                // is always 1 because the profile holds a single set point.
                                PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                // DataDigits uses the same as-found digit count that drives the
                                // resolution when the status is AsFound.
                                setPointData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                // SetPoint is taken from the rounded calibration point, so the raw
                                // assignment above is replaced.
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                                setPointData.CalibrationPoint = calibrationPoint;

                                // Text that does not parse becomes NaN instead of failing the
                                // import, so one bad reading leaves a gap rather than losing the
                                // record.
                                double switchingValue = double.NaN;
                                // For a decreasing trip, the set reading is the high switching
                                // value and the reset reading is the low one. For an increasing
                                // trip the two are swapped, matching TripType High/Low above.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.Decreasing)
                                {
                                    // Reading index i assumes the list holds at least
                                    // AsFoundCycles entries. A shorter list throws, and the outer
                                    // catch aborts this task.
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out switchingValue))
                                        setPointData.HighSwitchingValue = switchingValue;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                    // The reset reading for a decreasing trip is the low switching
                                    // value. For example, a set string "2.5" and a reset string
                                    // "2.1" give High = 2.5 and Low = 2.1.
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out switchingValue))
                                        setPointData.LowSwitchingValue = switchingValue;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    // For an increasing trip the set reading is the low switching
                                    // value and the reset reading the high one. For example, set
                                    // "2.5" and reset "2.9" give Low = 2.5 and High = 2.9.
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out switchingValue))
                                        setPointData.LowSwitchingValue = switchingValue;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out switchingValue))
                                        setPointData.HighSwitchingValue = switchingValue;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                }

                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                            else
                            {
                                // The ISO17025 entry has the same cycle and digit fields as the
                                // JJG one, and also carries the set-point tolerance for its own
                                // evaluation.
                                ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                                // The tolerance is copied raw from the task. Only the FSPercent
                                // derived from it above is rounded.
                                setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                setPointData.CalibrationPoint = calibrationPoint;

                                double switchingValue = double.NaN;
                                // ISO17025 stores set and reset readings directly, with no
                                // high/low mapping by trip direction.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].SetValueString, out switchingValue))
                                    setPointData.SetValue = switchingValue;
                                else
                                    setPointData.SetValue = double.NaN;

                                // A reset string that does not parse becomes NaN independently of
                                // the set reading, so one cycle can keep a valid set value and
                                // lose only its reset value.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ResetValueString, out switchingValue))
                                    setPointData.ResetValue = switchingValue;
                                else
                                    setPointData.ResetValue = double.NaN;

                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                        }
                        // Digits are set after the loop, for both the UUT and the reference, from
                        // the same count.
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                        // The reference digits reuse the UUT digit count, because the task
                        // supplies a single count per phase.
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    }
                }
                else if(scanedTask.TaskData.Status == TestDataType.AsLeft ||
                        scanedTask.TaskData.Status == TestDataType.ALL)
                {
                    // This branch is reached for AsLeft or ALL when the first condition failed,
                    // meaning not calibration mode, not ISO17025 and not AsFound. Take a JJG
                    // verification task with status ALL: the as-found readings are never read, and
                    // AsFoundData receives the as-left cycles. The status switch below then drops
                    // AsLeftData, leaving this one container.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            // The parent is AsFoundData on purpose, since that is the container
                            // this branch fills with as-left readings.
                            PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                            setPointData.CycleIndex = i + 1;
                            setPointData.SequenceNumber = 1;
                            // The digits come from the as-left count, because the readings in this
                            // branch are as-left readings even though they go into AsFoundData.
                            setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                            setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                            setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            setPointData.CalibrationPoint = calibrationPoint;

                            double switchingValue = double.NaN;
                            if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.Decreasing)
                            {
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                    setPointData.HighSwitchingValue = switchingValue;
                                else
                                    setPointData.HighSwitchingValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                    setPointData.LowSwitchingValue = switchingValue;
                                else
                                    setPointData.LowSwitchingValue = double.NaN;
                            }
                            else
                            {
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                    setPointData.LowSwitchingValue = switchingValue;
                                else
                                    setPointData.LowSwitchingValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                    setPointData.HighSwitchingValue = switchingValue;
                                else
                                    setPointData.HighSwitchingValue = double.NaN;
                            }

                            (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                        }
                        else
                        {
                            // For this set-point class the set and reset readings are stored as
                            // they are, as in the other ISO17025 branches.
                            ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                            setPointData.CycleIndex = i + 1;
                            setPointData.SequenceNumber = 1;
                            setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                            setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                            setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                            setPointData.CalibrationPoint = calibrationPoint;

                            double switchingValue = double.NaN;
                            if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                setPointData.SetValue = switchingValue;
                            else
                                setPointData.SetValue = double.NaN;

                            if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                setPointData.ResetValue = switchingValue;
                            else
                                setPointData.ResetValue = double.NaN;

                            (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                        }
                    }
                    // The container's digit counts are set from the as-left count to match the
                    // readings it now holds.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // A separate as-left container is filled only in calibration mode or for ISO17025.
                // JJG verification keeps a single data set.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // Only AsLeft and ALL fill the separate as-left container. An AsFound task
                    // leaves it empty, and the switch below removes it.
                    if (scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft ||
                    scanedTask.TaskData.Status == Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ALL)
                    {
                        // The loop runs AsLeftCycles times and indexes AsLeftCalibrationDataList
                        // by i, so that list needs at least that many entries. A shorter list
                        // throws into the outer catch and the task is not saved.
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // Here the parent is AsLeftData, unlike the verification branch
                                // above, because this block fills the real as-left container.
                                PressureSwitchSetPointData setPointData = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                                setPointData.CalibrationPoint = calibrationPoint;

                                double switchingValue = double.NaN;
                                // The set/reset to high/low mapping by trip direction is the same
                                // as in the as-found loop.
                                if (scanedTask.TaskData.TripType == Selbera.Comm.Data.Common.PressureSwitchTripType.Decreasing)
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                        setPointData.HighSwitchingValue = switchingValue;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                        setPointData.LowSwitchingValue = switchingValue;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                }
                                else
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                        setPointData.LowSwitchingValue = switchingValue;
                                    else
                                        setPointData.LowSwitchingValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                        setPointData.HighSwitchingValue = switchingValue;
                                    else
                                        setPointData.HighSwitchingValue = double.NaN;
                                }

                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                            else
                            {
                                // The ISO17025 as-left entries mirror the as-found ones, apart
                                // from using the as-left digit count and the as-left reading list.
                                ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                setPointData.CycleIndex = i + 1;
                                setPointData.SequenceNumber = 1;
                                setPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData.SetPoint = scanedTask.TaskData.STSetpoint;
                                setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                                setPointData.SetPointTolerance = scanedTask.TaskData.STTolerance;
                                setPointData.CalibrationPoint = calibrationPoint;

                                double switchingValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].SetValueString, out switchingValue))
                                    setPointData.SetValue = switchingValue;
                                else
                                    setPointData.SetValue = double.NaN;

                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ResetValueString, out switchingValue))
                                    setPointData.ResetValue = switchingValue;
                                else
                                    setPointData.ResetValue = double.NaN;

                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                            }
                        }
                        // The digits are set after all cycles are added, from the same as-left
                        // count used for each entry's DataDigits.
                        calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    }
                }

                // This step decides which container survives. AsFound keeps only as-found data.
                // For a JJG record outside calibration mode, AsLeft and ALL keep AsFoundData,
                // which then holds the as-left readings filled above. Otherwise AsLeft keeps only
                // AsLeftData, and ALL keeps both.
                switch (scanedTask.TaskData.Status)
                {
                    // An AsFound task never has as-left readings, so the as-left container is
                    // always dropped, whatever the standard or mode.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    // In the JJG verification case the as-left readings were put into AsFoundData,
                    // so that container must survive and the empty AsLeftData goes. In every other
                    // case AsFoundData was never filled for an AsLeft task and is dropped instead.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.AsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // Outside the JJG verification case, ALL keeps both containers. Each one was
                    // filled from its own reading list above.
                    case Selbera.Comm.Common.Data.DataEnumeration.TestDataType.ALL:
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }

                        break;
                }

                // A calculation failure is only logged. The record is still saved below, with
                // whatever CalibrationResult was set before the failure.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // The container gets the finished UUT info immediately before its
                        // calculation, since the container was created before accuracy and
                        // resolution were final.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // This runs after the as-found block, so for an ALL task in calibration mode
                    // or ISO17025 the saved result is the as-left one.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // When both data sets exist, the as-left result overwrites the as-found
                        // result as the record's CalibrationResult.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex1) { Cal2Logger.Instance.Exception(ex1); }

                // The save comes after the calculation block whether or not that block succeeded.
                // A failure here goes to the outer catch, and the record number is then not
                // appended.
                Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(calibrationRecord);

                // Each saved record number is appended as "[no]  " for the caller's summary.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex1)
            {
                // Any failure shows the task name with a data-error message, is logged, and is
                // passed to RunTestMode. Nothing is added to recordNos.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), 
                    string.Format("{0} {1}",
                        scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is logged after the message box is shown, so the log entry follows
                // the user's acknowledgement.
                Cal2Logger.Instance.Exception(ex1);
                // RunTestMode is called only on failure, after the message and the log, and it
                // receives the task that failed.
                RunTestMode(scanedTask);
            }
        }
    }
}
