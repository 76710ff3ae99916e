/*
 * Turns a DPCEX task's result data into calibration test data for two kinds of process gauge: loop
 * limit switches/alarms and delta-pressure flowmeters. Each method first writes the ambient
 * conditions from the result's user message into the passed calibration record. It then builds a
 * calibration profile from the scanned task and the run info, stores it on the record's test
 * configuration, and constructs the test data from the record's UUT info and that profile. The
 * test data's SourceProcessData gets one set-point entry per calibration point, and each entry
 * holds one single-cycle entry per cycle. In the result data, Datas is indexed by cycle, and
 * Ups/Downs are indexed by point.
 */
using System;
using Cal2;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// DPCEX’‚∆˜∑µªÿœ‡πÿ◊Èº˛¥¶¿Ì¿‡
    /// </summary>
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// œ‡πÿ¡øπÿµ„◊¥Ã¨¿‡–Õ◊ÈºÏ≤È ˝æ›∑µªÿ ˝æ›µƒ—È«È¥¶¿Ì
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="resultData"></param>
        /// <param name="calibrationRecord"></param>
        internal Process_LOOP_LimitSwitchesAlarms_TestData Initialize_LoopSwitchesTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // DateTime.Parse follows the current culture and throws FormatException on text it
            // cannot read; the record is changed in place, so anything assigned before a later
            // exception stays assigned.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            // The received date is cleared instead of being taken from the result.
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            // The unit is fixed to Celsius, and the temperature value above is copied as text
            // without conversion.
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            Pro_SwitchCalibrationPointInfo point = new Pro_SwitchCalibrationPointInfo();
            point.SequenceNumber = 1;
            // The unit text of the instrument's input range is parsed and only its symbol is kept
            // on the point.
            point.Unit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // Math.Round to 7 digits uses the default to-even midpoint rule; the same call is
            // repeated for the set-point entry and every cycle, so all three carry the same set
            // point value.
            point.SetPoint = Math.Round(scanedTask.LoopInstrument.setPoint, 7);
            //“ª¥Œ–‘≤‚ ‘µ„–≈œ¢µƒ ‰»Î¡º”–œﬁΩÁ÷µ£¨“≤’˝œÚŒ™…œœ¬œﬁAndOr
            point.DeadBandMin = scanedTask.LoopInstrument.deadZone.lRV;
            point.DeadBandMax = scanedTask.LoopInstrument.deadZone.uRV;
            // An actionType of 0 maps to High and any other value maps to Low; the same mapping is
            // repeated for the set-point entry, so a change here must be made there too.
            point.Type = scanedTask.LoopInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;

            //…˙≥…≤‚≥Ã––º«¬º
            LOOPLimitSwitchesAlarmsCalibrationProfile profile = new LOOPLimitSwitchesAlarmsCalibrationProfile();

            // The as-cast yields null when UUTInfo is another gauge type, and the next line then
            // throws NullReferenceException, so the caller must have put loop switch gauge info on
            // the record.
            LOOPLimitSwitchesAlarmsGaugeInfo loopinfo = calibrationRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            profile.ProRangeDown = loopinfo.InputDownValue;
            profile.ProRangeUp = loopinfo.InputUpValue;
            profile.ProRangeUnit = loopinfo.InputUnitStr;

            // The profile describes exactly one positive set point and no negative ones, matching
            // the single point built above.
            profile.SetPointNumber = 1;
            profile.NegativeSetPointNumber = 0;
            profile.Points = new ObservableCollection<CalibrationPointInfo>
                {
                    point
                };
            // The cycle count is loopNum cast to int, and the loop below uses the same value, so
            // Cycles equals the number of single-cycle entries created.
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            // The profile must be on the record before the test data is built, because the
            // constructor receives it through TestConfiguration.Profile.
            calibrationRecord.TestConfiguration.Profile = profile;

            // A fresh AccuracyGradesSetting is passed in; ReferenceDecimalDigits and
            // UUTDecimalDigits, used for the text values below, are read from this test data
            // object.
            Process_LOOP_LimitSwitchesAlarms_TestData loopTestData = new Process_LOOP_LimitSwitchesAlarms_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            //∑µªÿºÏ≤È ˝æ›£∫º«¬º∂¡»°µƒºÏ≤È ˝æ›¡–±Ì
            loopTestData.SourceProcessData.Clear();
            // This local list is collected first and becomes SourceProcessData at the end.
            ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> SetPointDataList = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();

            // The set-point entry is created with the test data as its owner.
            LOOPLimitSwitchesAlarms_SetPointData setPointData = new LOOPLimitSwitchesAlarms_SetPointData(loopTestData);
            setPointData.SetPoint = Math.Round(scanedTask.LoopInstrument.setPoint, 7);
            setPointData.SequenceNumber = 1;
            // This CalibrationPointInfo is a new object separate from the profile's point and
            // carries only the set point and sequence number.
            setPointData.CalibrationPoint = new CalibrationPointInfo();
            setPointData.CalibrationPoint.SetPoint = setPointData.SetPoint;
            setPointData.CalibrationPoint.SequenceNumber = setPointData.SequenceNumber;
            setPointData.Type = scanedTask.LoopInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
            setPointData.MinSwitchingValue = scanedTask.LoopInstrument.deadZone.lRV;
            setPointData.MaxSwitchingValue = scanedTask.LoopInstrument.deadZone.uRV;

            // With a loopNum of 0 no cycle entries are made, but the set-point entry is still
            // added.
            int loopNumInNode = (int)resultData.ResultInfo.runInfo.loopNum;
            for (int i = 0; i < loopNumInNode; i++)  //—≠ª∑¥Œ ˝£¨
            {
                // Cycle i reads Datas[i], so Datas must hold at least loopNum entries, each with
                // at least one Ups and one Downs reading, or indexing throws.
                LOOPLimitSwitchesAlarms_SingleCyclePointData singleCyclePointData = new LOOPLimitSwitchesAlarms_SingleCyclePointData();
                singleCyclePointData.SequenceNumber = 1;
                singleCyclePointData.SetPoint = Math.Round(scanedTask.LoopInstrument.setPoint, 7);
                singleCyclePointData.CycleIndex = i + 1;
                // The set value is the input of the first upward reading and the reset value the
                // input of the first downward reading; for example, a switch that trips at 5.02
                // going up and resets at 4.87 going down gives SetValue 5.02 and ResetValue 4.87.
                singleCyclePointData.SetValue = (double)resultData.ResultInfo.Datas[i].Ups[0].Input;
                singleCyclePointData.SetValueStr = DecimalDigitsRound.Round45(singleCyclePointData.SetValue, loopTestData.ReferenceDecimalDigits);
                singleCyclePointData.ResetValue = (double)resultData.ResultInfo.Datas[i].Downs[0].Input;
                singleCyclePointData.ResetValueStr = DecimalDigitsRound.Round45(singleCyclePointData.ResetValue, loopTestData.UUTDecimalDigits);
                // SetPointError is read back from the cycle object after the values are set; when
                // it is NaN the text form is not assigned.
                if (!double.IsNaN(singleCyclePointData.SetPointError))
                {
                    singleCyclePointData.SetPointErrorStr = DecimalDigitsRound.Round45(singleCyclePointData.SetPointError, loopTestData.UUTDecimalDigits);
                }
                // When the profile has points, each cycle is linked to the profile's first point,
                // the same object stored in profile.Points.
                if (calibrationRecord.TestConfiguration != null && calibrationRecord.TestConfiguration.Profile != null && calibrationRecord.TestConfiguration.Profile.Points != null && calibrationRecord.TestConfiguration.Profile.Points.Count > 0)
                {
                    singleCyclePointData.CalibrationPoint = calibrationRecord.TestConfiguration.Profile.Points[0];
                }

                setPointData.SetPointDataList.Add(singleCyclePointData);
            }

            // The list holds one set-point entry, which carries all cycles.
            SetPointDataList.Add(setPointData);
            loopTestData.SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
            // After these two assignments, SourceProcessData is the local list built above.
            loopTestData.SourceProcessData = SetPointDataList;

            return loopTestData;
        }

        /// <summary>
        /// –›æÿª˝—È÷µú¨¡ø≤‚ ‘ ˝æ›∑µªÿ¥¶¿Ì
        /// </summary>
        internal Process_FLOW_DeltaPressureFlowmeters_TestData Initialize_FlowDeltaTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // The ambient fields are filled the same way as in the loop switch method.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            //…˙≥…≤‚≥Ã––º«¬º
            string unit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            FLOWDeltaPressureFlowmetersCalibrationProfile profile = new FLOWDeltaPressureFlowmetersCalibrationProfile();
            // Both as-casts yield null when UUTInfo is not flowmeter gauge info, and reading
            // InputUpValue then throws NullReferenceException.
            profile.UpValue = (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputUpValue;
            profile.DownValue = (calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).InputDownValue;
            profile.ValueUnit = unit;

            // The division method is recorded as Symmetric, but the point values below are copied
            // from the device's list, not computed from the range.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // calibrationNum sets the point count, so runInfo.Lists must hold at least that many
            // values.
            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < profile.SetPointNumber; i++)
            {
                // Each point's value is rounded to 7 digits with RoundDouble45, while the
                // set-point entries below round the same list values with Math.Round.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7));
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            // Cycles takes loopNum, the same count used for the inner loops below.
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            // The profile is stored before the test data is constructed from it.
            calibrationRecord.TestConfiguration.Profile = profile;

            //…˙≥…≤‚≥Ã……˙≥…≤‚ ‘ ˝æ›
            Process_FLOW_DeltaPressureFlowmeters_TestData flowTestData = new Process_FLOW_DeltaPressureFlowmeters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            //∑µªÿºÏ≤È ˝æ›£∫º«¬º∂¡»°µƒºÏ≤È ˝æ›¡–±Ì
            flowTestData.SourceProcessData.Clear();

            int loopnum = (int)resultData.ResultInfo.runInfo.loopNum; //—≠ª∑¥Œ ˝
            int calNum = (int)resultData.ResultInfo.runInfo.calibrationNum; //ºÏ≤‚µ„ ˝
            // Only ISO17025 records run in continuous mode take the first branch, which fills both
            // directions from upward readings; every other combination reads downward readings
            // separately.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == LoopMode.Continously)
            { //≤¢––—È÷§ œ2œ‡,≤≥º∂»€µ˜±Ì 
                // Entries are collected here and then appended to the cleared SourceProcessData,
                // which ends with calNum entries in point order.
                ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> varList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>(); ;
                for (int ii = 0; ii < calNum; ii++)  // ÷ªº∆À„≤‚¡ø∑∂Œß ˝æ›£¨
                {
                    FLOWDeltaPressureFlowmeters_SetPointData setPointData = new FLOWDeltaPressureFlowmeters_SetPointData(flowTestData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[ii], 7);
                    setPointData.SequenceNumber = ii + 1;
                    for (int j = 0; j < loopnum; j++) //—≠ª∑¥Œ ˝£¨
                    {
                        FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(flowTestData);
                        singleCyclePointData.SequenceNumber = ii + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;
                        // Datas[j].Ups[ii] is cycle j at point ii, so each cycle's Ups must have
                        // at least calNum readings.
                        singleCyclePointData.AscRefValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Input;
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(singleCyclePointData.AscRefValue, flowTestData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Output;
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(singleCyclePointData.AscUUTValue, flowTestData.UUTDecimalDigits);
                        // In this branch the descending fields take the same upward reading as the
                        // ascending fields, so the two directions hold identical values for each
                        // cycle.
                        singleCyclePointData.DescRefValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Input;
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(singleCyclePointData.DescRefValue, flowTestData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Output;
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(singleCyclePointData.DescUUTValue, flowTestData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                    }
                    varList.Add(setPointData);
                }
                // Entries are appended in point order.
                for (int j = 0; j < varList.Count; j++)  //◊ ‘¥¡≥±Ì
                {
                    flowTestData.SourceProcessData.Add(varList[j]);
                }
            }
            else
            {  //∑«—È÷§”¶”√ Ω”Õ- ”Õ-∑µ-µπ◊™∑µ
                //∑µªÿºÏ≤È ˝æ›£∫º«¬º∂¡»°µƒºÏ≤È ˝æ›¡–±Ì
                ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> varList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>(); ;
                // This branch pairs each point's upward reading with its downward reading from the
                // same cycle.
                for (int ii = 0; ii < calNum; ii++)  // ÷ªº∆À„≤‚¡ø∑∂Œß ˝æ›£¨
                {
                    FLOWDeltaPressureFlowmeters_SetPointData setPointData = new FLOWDeltaPressureFlowmeters_SetPointData(flowTestData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[ii], 7);
                    setPointData.SequenceNumber = ii + 1;
                    for (int j = 0; j < loopnum; j++) //—≠ª∑¥Œ ˝£¨
                    {
                        FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(flowTestData);
                        singleCyclePointData.SequenceNumber = ii + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;
                        // Downward readings are looked up per cycle, since each cycle may or may
                        // not have them.
                        var downpt = resultData.ResultInfo.Datas[j].Downs;
                        // With no downward readings, a reversed copy of Ups is used; ToList makes
                        // a new list, so Reverse leaves the cycle's Ups untouched.
                        if (downpt == null || downpt.Count == 0)
                        {
                            downpt = resultData.ResultInfo.Datas[j].Ups.Select(item => item).ToList();
                            downpt.Reverse();
                        }
                        singleCyclePointData.AscRefValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Input;
                        singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(singleCyclePointData.AscRefValue, flowTestData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = (double)resultData.ResultInfo.Datas[j].Ups[ii].Output;
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(singleCyclePointData.AscUUTValue, flowTestData.UUTDecimalDigits);
                        // Index calNum-ii-1 reads the downward list from its end: with points 0,
                        // 50 and 100 and Downs stored as 100, 50, 0, point ii=0 reads downpt[2],
                        // the reading at 0. With the reversed-Ups fallback and Ups holding exactly
                        // calNum readings, this picks Ups[ii], so both directions match.
                        singleCyclePointData.DescRefValue = (double)downpt[calNum - ii - 1].Input;
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(singleCyclePointData.DescRefValue, flowTestData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = (double)downpt[calNum - ii - 1].Output;
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(singleCyclePointData.DescUUTValue, flowTestData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(singleCyclePointData);
                    }
                    varList.Add(setPointData);
                }
                // The entries are appended in the same way as in the first branch.
                for (int j = 0; j < varList.Count; j++)  //◊ ‘¥¡≥±Ì
                {
                    flowTestData.SourceProcessData.Add(varList[j]);
                }

            }

            // The record now holds the flowmeter profile that this test data was built from.
            return flowTestData;
        }
    }
}
