/*
 * Turns an instrument result and its calibration record into process test data for two kinds of
 * loop devices: transmitters with many set points and limit switches with a single set point. Each
 * method first builds a calibration profile from the result's test settings and the record's gauge
 * info, and then builds the test data object from them. It then empties the test data's
 * SourceProcessData and refills it with set-point entries. Each set-point entry holds one
 * single-cycle entry per repeat. Every result point goes through Initialize_ProgressPointData or
 * Initialize_ContactPointData before its values are read.
 */
using System;
using System.Linq;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Builds transmitter test data with one set-point entry per instrument test point, in
        /// instrument order, each holding one cycle entry per repeat; the reference reading comes
        /// from InputValue and the device-under-test reading from OutputValue.
        /// </summary>
        private Process_LOOP_SensorsTransmitters_TestData Initialize_LoopTransmitters(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DISignalIsolator instrumentInfo)
        {

            LOOPSensorsTransmittersCalibrationProfile calibProfile = new LOOPSensorsTransmittersCalibrationProfile();

            // UUTInfo must be a LOOPSensorsTransmittersGaugeInfo; with any other type the as-cast
            // yields null and the range construction below throws.
            LOOPSensorsTransmittersGaugeInfo gaugeInfo = calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;



            calibProfile.Range = new PressureRange(gaugeInfo.DownValue,
                                                   gaugeInfo.UpValue,
                                                   gaugeInfo.InputUnitStr).ToString();
            // Zero counts as a non-negative point; for set values -10, 0, 50 and 100 this gives
            // SetPointNumber 3 and NegativeSetPointNumber 1.
            calibProfile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            calibProfile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();
            calibProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            // Profile points keep the index of TestPointList, and the loops below rely on that
            // when they pass calibProfile.Points[i] with test point i; the unit comes from the
            // instrument's input range, not from the gauge info.
            for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Only the profile point is rounded to 7 digits; the set-point entries below take
                // the unrounded SetValue, which is also the value used to match result points.
                var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                point.Unit = instrumentInfo.InputRange.Unit.Name;
                point.SequenceNumber = i + 1;
                calibProfile.Points.Add(point);
            }
            calibProfile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // Accuracy comes from the global digital pressure gauge settings, not from the
            // instrument result.
            Process_LOOP_SensorsTransmitters_TestData process_LOOP_SensorsTransmitters_TestData = new Process_LOOP_SensorsTransmitters_TestData(gaugeInfo, calibProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            bool RoundTrip = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.RoundTrip ? true : false;
            int repeats = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // Emptied before filling, so the collection ends up with exactly the set-point entries
            // built below, one per test point.
            process_LOOP_SensorsTransmitters_TestData.SourceProcessData.Clear();

            // A round-trip run is stored as OneWay; any other process mode is stored as Symmetric.
            process_LOOP_SensorsTransmitters_TestData.Profile.DivisionMethod = RoundTrip ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

            var resultProcessPointList = instrumentResultData.ResultData.ProcessPointList;
            // For ISO 17025 with a round-trip run, only Up readings are looked up, and the
            // descending fields copy the same Up reading; every other case reads both directions.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && RoundTrip)
            {
                System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SetPointData> valueSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SetPointData>();

                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {

                    LOOPSensorsTransmitters_SetPointData setPointData = new LOOPSensorsTransmitters_SetPointData(process_LOOP_SensorsTransmitters_TestData);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    setPointData.SequenceNumber = i + 1;
                    for (int cycleIndex = 0; cycleIndex < repeats; cycleIndex++)
                    {
                        // cycleIndex starts at 0, so the result's RepeatIndex values must also
                        // start at 0 for each repeat to be found.
                        var resultProcessPoints = resultProcessPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                        // The match uses exact double equality between the result's SetValue and
                        // the test point's SetValue; if no Up point matches, resultProcessPoint is
                        // null and reading InputValue below throws.
                        var resultProcessPoint = resultProcessPoints.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(resultProcessPoint);
                        // The cycle entry is tied to profile point i, and its SequenceNumber is
                        // the set-point position, so all cycles of one set point share the same
                        // number.
                        LOOPSensorsTransmitters_SingleCyclePointData singleCyclePointData = new LOOPSensorsTransmitters_SingleCyclePointData(process_LOOP_SensorsTransmitters_TestData, calibProfile.Points[i]);
                        singleCyclePointData.SequenceNumber = i + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;
                        singleCyclePointData.AscRefValue = resultProcessPoint.InputValue;
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, process_LOOP_SensorsTransmitters_TestData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = resultProcessPoint.OutputValue;
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, process_LOOP_SensorsTransmitters_TestData.UUTDecimalDigits);
                        // The descending fields repeat the Up reading, so ascending and descending
                        // values are identical in this branch.
                        singleCyclePointData.DescRefValue = resultProcessPoint.InputValue;
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, process_LOOP_SensorsTransmitters_TestData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = resultProcessPoint.OutputValue;
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, process_LOOP_SensorsTransmitters_TestData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                    }


                    valueSetPointDataList.Add(setPointData);
                }
                // Entries are built in a local list first and then appended in order, so
                // SourceProcessData ends up in TestPointList order.
                for (int i = 0; i < valueSetPointDataList.Count; i++)
                {
                    process_LOOP_SensorsTransmitters_TestData.SourceProcessData.Add(valueSetPointDataList[i]);
                }
            }
            else
            {
                System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SetPointData> valueSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SetPointData>();

                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    LOOPSensorsTransmitters_SetPointData setPointData = new LOOPSensorsTransmitters_SetPointData(process_LOOP_SensorsTransmitters_TestData);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    setPointData.SequenceNumber = i + 1;
                    for (int cycleIndex = 0; cycleIndex < repeats; cycleIndex++)
                    {
                        var resultProcessPoints = resultProcessPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                        var resultProcessPoint = resultProcessPoints.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // The Down reading for the same repeat and set value fills the descending
                        // fields.
                        var resultProcessPoint2 = resultProcessPoints.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // When a repeat has no Down reading, the Up reading is used for both
                        // directions; a missing Up reading still throws at the InputValue access
                        // below.
                        if (resultProcessPoint2 == null) resultProcessPoint2 = resultProcessPoint;
                        Initialize_ProgressPointData(resultProcessPoint);
                        Initialize_ProgressPointData(resultProcessPoint2);
                        LOOPSensorsTransmitters_SingleCyclePointData singleCyclePointData = new LOOPSensorsTransmitters_SingleCyclePointData(process_LOOP_SensorsTransmitters_TestData, calibProfile.Points[i]);
                        singleCyclePointData.SequenceNumber = i + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;
                        singleCyclePointData.AscRefValue = resultProcessPoint.InputValue;
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, process_LOOP_SensorsTransmitters_TestData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = resultProcessPoint.OutputValue;
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, process_LOOP_SensorsTransmitters_TestData.UUTDecimalDigits);
                        singleCyclePointData.DescRefValue = resultProcessPoint2.InputValue;
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, process_LOOP_SensorsTransmitters_TestData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = resultProcessPoint2.OutputValue;
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, process_LOOP_SensorsTransmitters_TestData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                    }
                    valueSetPointDataList.Add(setPointData);
                }
                for (int i = 0; i < valueSetPointDataList.Count; i++)
                {
                    process_LOOP_SensorsTransmitters_TestData.SourceProcessData.Add(valueSetPointDataList[i]);
                }


            }
            return process_LOOP_SensorsTransmitters_TestData;

        }


        /// <summary>
        /// Builds limit-switch test data with one set point whose cycles record the switching value
        /// (Up contact) and the reset value (Down contact) of each repeat.
        /// </summary>
        private Process_LOOP_LimitSwitchesAlarms_TestData Initialize_LoopSwitches(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DILimitSwitch instrumentInfo)
        {

            Pro_SwitchCalibrationPointInfo calibPoint = new Pro_SwitchCalibrationPointInfo();
            calibPoint.Unit = instrumentInfo.InputRange.Unit.Name;
            calibPoint.SetPoint = instrumentInfo.SetPoint;
            // Deadband limits are rounded to the input range's Digits, so 1.23456 with Digits 2
            // becomes 1.23.
            calibPoint.DeadBandMin = Math.Round(instrumentInfo.DeadbandMin, instrumentInfo.InputRange.Digits);
            calibPoint.DeadBandMax = Math.Round(instrumentInfo.DeadbandMax, instrumentInfo.InputRange.Digits);
            calibPoint.SetPoint = instrumentInfo.SetPoint;
            // The final SetPoint comes from parsing the text of instrumentInfo.SetPoint; if that
            // text is not a double, NaN is stored in place of the earlier assignments.
            double v = double.NaN;
            if (double.TryParse(instrumentInfo.SetPoint.ToString(), out v))
            {
                calibPoint.SetPoint = v;
            }
            else
            {
                calibPoint.SetPoint = double.NaN;
            }
            // The control type is always High, whatever the instrument reports.
            calibPoint.Type = PressureSwitchSetPointControlType.High;
            LOOPLimitSwitchesAlarmsCalibrationProfile calibProfile = new LOOPLimitSwitchesAlarmsCalibrationProfile();

            // UUTInfo must be a LOOPLimitSwitchesAlarmsGaugeInfo; otherwise gaugeInfo is null and
            // reading InputDownValue throws.
            LOOPLimitSwitchesAlarmsGaugeInfo gaugeInfo = calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;

            calibProfile.ProRangeDown = gaugeInfo.InputDownValue;
            calibProfile.ProRangeUp = gaugeInfo.InputUpValue;
            calibProfile.ProRangeUnit = gaugeInfo.InputUnitStr;

            // A switch profile always has exactly one non-negative set point, the calibPoint built
            // above.
            calibProfile.SetPointNumber = 1;
            calibProfile.NegativeSetPointNumber = 0;
            calibProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>() { calibPoint };
            calibProfile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // A default AccuracyGradesSetting is passed here, unlike the transmitter path, which
            // uses the global gauge accuracy.
            Process_LOOP_LimitSwitchesAlarms_TestData LimitSwitchesAlarms_TestData = new Process_LOOP_LimitSwitchesAlarms_TestData(gaugeInfo, calibProfile, new AccuracyGradesSetting());
            System.Collections.ObjectModel.ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> valueSetPointDataList = new System.Collections.ObjectModel.ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
            int repeats = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            var resultProcessPointList = instrumentResultData.ResultData.ProcessPointList;
            LimitSwitchesAlarms_TestData.SourceProcessData.Clear();


            // Only the first contact point list is used; if there is none, or it has no result
            // points, the SetValue read below throws.
            var resultContactPointLists = instrumentResultData.ResultData.ContactPointLists.FirstOrDefault();
            LOOPLimitSwitchesAlarms_SetPointData setPointData = new LOOPLimitSwitchesAlarms_SetPointData(LimitSwitchesAlarms_TestData);
            // The set-point entry takes its set point from the first contact result point, not
            // from calibPoint.SetPoint, so the two can differ.
            setPointData.SetPoint = resultContactPointLists.ResultPoints.FirstOrDefault().SetValue;
            setPointData.SequenceNumber = 1;
            setPointData.CalibrationPoint = new CalibrationPointInfo();
            setPointData.CalibrationPoint.SetPoint = setPointData.SetPoint;
            setPointData.CalibrationPoint.SequenceNumber = setPointData.SequenceNumber;
            setPointData.Type = PressureSwitchSetPointControlType.High;
            // These limits use the test data's UUTDecimalDigits, whereas the profile's deadband
            // above used the input range's Digits.
            setPointData.MinSwitchingValue = instrumentInfo.DeadbandMin.RoundDouble(LimitSwitchesAlarms_TestData.UUTDecimalDigits);
            setPointData.MaxSwitchingValue = instrumentInfo.DeadbandMax.RoundDouble(LimitSwitchesAlarms_TestData.UUTDecimalDigits);
            // Each cycle reads the same list and takes the Up and Down points of its own repeat,
            // so every cycle holds its own set and reset values.
            for (int cycleIndex = 0; cycleIndex < repeats; cycleIndex++)
            {
                var resultContactPoints = resultContactPointLists.ResultPoints;
                // A repeat with no Up or Down contact point gives null here, and the checks below
                // then leave the matching set or reset field unassigned.
                var resultContactPoint = resultContactPoints.Where(t => t.ContactDirection == ContactDirection.Up && t.RepeatIndex == cycleIndex).FirstOrDefault();
                var resultContactPoint2 = resultContactPoints.Where(t => t.ContactDirection == ContactDirection.Down && t.RepeatIndex == cycleIndex).FirstOrDefault();
                Initialize_ContactPointData(resultContactPoint);
                Initialize_ContactPointData(resultContactPoint2);

                // Every cycle shares the same calibPoint, and SequenceNumber here counts cycles
                // from 1, unlike the transmitter path, where it is the set-point position.
                LOOPLimitSwitchesAlarms_SingleCyclePointData singleCyclePointData = new LOOPLimitSwitchesAlarms_SingleCyclePointData(LimitSwitchesAlarms_TestData, calibPoint);
                singleCyclePointData.SequenceNumber = cycleIndex + 1;
                singleCyclePointData.SetPoint = setPointData.SetPoint;
                // A NaN action value is skipped the same way as a missing point, so the set value
                // stays at whatever the constructor gave it.
                if (resultContactPoint != null && !double.IsNaN(resultContactPoint.ActionValue))
                {
                    singleCyclePointData.SetValue = resultContactPoint.ActionValue;
                    // The text is rounded to the decimals carried by each contact point, not to
                    // the test data's digit settings.
                    singleCyclePointData.SetValueStr = DecimalDigitsRound.Round(singleCyclePointData.SetValue, resultContactPoint.ActionValueDecimal);
                }
                if (resultContactPoint2 != null && !double.IsNaN(resultContactPoint2.ActionValue))
                {
                    singleCyclePointData.ResetValue = resultContactPoint2.ActionValue;
                    singleCyclePointData.ResetValueStr = DecimalDigitsRound.Round(singleCyclePointData.ResetValue, resultContactPoint2.ActionValueDecimal);
                }
                setPointData.SetPointDataList.Add(singleCyclePointData);
            }


            // The list holds exactly one set-point entry, so SourceProcessData ends with a single
            // item.
            valueSetPointDataList.Add(setPointData);

            for (int i = 0; i < valueSetPointDataList.Count; i++)
            {
                LimitSwitchesAlarms_TestData.SourceProcessData.Add(valueSetPointDataList[i]);
            }


            return LimitSwitchesAlarms_TestData;

        }
    }
}
