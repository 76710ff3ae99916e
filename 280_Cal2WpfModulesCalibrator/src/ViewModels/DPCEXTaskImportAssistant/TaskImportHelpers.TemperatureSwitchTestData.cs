/*
 * Each method turns a scanned DPCEX task and its run results into calibration test data for one
 * calibration record. Each first copies the run's date, ambient temperature and humidity into the
 * record's CalibrationInfo. It then builds a profile from the scanned instrument settings and the
 * UUT info, and builds a test data object from the UUT and that profile. Finally it fills that
 * object with readings from resultData.ResultInfo.Datas, one Datas entry per cycle. The record is
 * changed in place; the filled test data is returned to the caller.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers: DPCEXTaskImportViewModel
    {
        /// <summary>
        /// Builds temperature switch test data on the Pro_ profile model, with exactly one set
        /// point. calibrationRecord.UUTInfo must be a Pro_TemperatureSwitchGaugeInfo, or the casts
        /// below yield null and reading its fields throws. Datas must hold at least loopNum
        /// entries, each with a non-empty Ups and Downs.
        /// </summary>
        internal Pro_TemperatureSwitch_TestData Initialize_TTemperatureSwitchTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            #region 校准信息
            // DateTime.Parse throws FormatException if the device date string cannot be parsed,
            // before anything else in the record is changed.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            // The ambient temperature is stored with a Celsius unit label.
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion

            // The instrument's input range unit string is parsed the same way again for the
            // profile input unit and for the CJC conversion.
            string unit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // The set point is rounded to 7 decimals, e.g. 100.123456789 becomes 100.1234568; the
            // same rounding is repeated for pointData.SetPoint so both stay equal.
            ProNew_SwitchCalibrationPointInfo point = new ProNew_SwitchCalibrationPointInfo(Math.Round(scanedTask.TempInstrument.setPoint,7), unit);
            // An actionType of 0 maps to High and any other value to Low; the same mapping is
            // repeated for pointData.Type below.
            point.Type = scanedTask.TempInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
            // The device dead zone's lower and upper range values become the dead band limits of
            // the switch point.
            point.DeadBandMin = scanedTask.TempInstrument.deadZone.lRV;
            point.DeadBandMax = scanedTask.TempInstrument.deadZone.uRV;

            Pro_TemperatureSwitchCalibrationProfile profile = new Pro_TemperatureSwitchCalibrationProfile();
            var uutInfo = calibrationRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            profile.InputSignalURV = (calibrationRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo).InputSignalURV;
            profile.InputSignalLRV = (calibrationRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo).InputSignalLRV;
            profile.InputSignalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // loopNum sets both SwitchCycle and Cycles, and also the number of per-cycle entries
            // created in the loop below.
            profile.SwitchCycle = (int)resultData.ResultInfo.runInfo.loopNum;
            profile.ProRangeDown = uutInfo.DownValue;
            profile.ProRangeUp = uutInfo.UpValue;
            profile.ProRangeUnit = uutInfo.InputSignalUnit.Symbol;
            // One positive set point and no negative ones, matching the single point placed in
            // SwitchPoints.
            profile.SetPointNumber = 1;
            profile.NegativeSetPointNumber = 0;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            profile.SwitchPoints = new ObservableCollection<CalibrationPointInfo>() { point };
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            //冷端
            profile.CJCModeSelected = scanedTask.TempInstrument.coldCompensateType == 0 ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;
            // coldCompensateVal is treated as Celsius and converted into the instrument's input
            // range unit.
            double cjc = UnitConverter.Transfer((double)scanedTask.TempInstrument.coldCompensateVal, TemperatureUnit.C, Unit.Parse(scanedTask.Instrument.inputRange.Unit));
            // If the conversion yields NaN, the CJC value falls back to 0 instead of storing NaN.
            profile.CJCValue = double.IsNaN(cjc) ? 0 : (float)cjc;


            // The profile is stored on the record first, and the test data is then built from the
            // record's profile.
            calibrationRecord.TestConfiguration.Profile = profile;
            Pro_TemperatureSwitch_TestData testData = new Pro_TemperatureSwitch_TestData(
              calibrationRecord.UUTInfo, //UUT
              calibrationRecord.TestConfiguration.Profile,//profile
              new AccuracyGradesSetting()); //精度


            // Any set point data made by the constructor is dropped; the collection built here
            // replaces it at the end.
            testData.SwitchProcessData.Clear();
            ObservableCollection<Pro_TemperatureSwitch_SetPointData> switchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
            int cycleNumber = (int)resultData.ResultInfo.runInfo.loopNum;
            // pointData is the single set point; its per-cycle readings are added in the loop
            // below.
            Pro_TemperatureSwitch_SetPointData pointData = new Pro_TemperatureSwitch_SetPointData(testData);
            pointData.SetPoint = Math.Round(scanedTask.TempInstrument.setPoint,7);
            pointData.SequenceNumber = 1;
            pointData.CalibrationPoint = new CalibrationPointInfo();
            pointData.CalibrationPoint.SetPoint = pointData.SetPoint;
            pointData.CalibrationPoint.SequenceNumber = pointData.SequenceNumber;
            pointData.Type = scanedTask.TempInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
            // Switching limits are rounded to the UUT's decimal digits.
            pointData.MinSwitchingValue = DecimalDigitsRound.RoundDouble(scanedTask.TempInstrument.deadZone.lRV, testData.UUTDecimalDigits);
            pointData.MaxSwitchingValue = DecimalDigitsRound.RoundDouble(scanedTask.TempInstrument.deadZone.uRV, testData.UUTDecimalDigits);

            // Cycle i takes the first Ups reading of Datas[i] as the set value and the first Downs
            // reading as the reset value; with loopNum 3, Datas[0] to Datas[2] are read.
            for (int i = 0; i < cycleNumber; i++)
            {
                Pro_TemperatureSwitch_SingleCyclePointData cyclePointData = new Pro_TemperatureSwitch_SingleCyclePointData(testData, point);
                cyclePointData.SequenceNumber = i + 1;
                cyclePointData.SetPoint = pointData.SetPoint;
                cyclePointData.SetValue = (double)resultData.ResultInfo.Datas[i].Ups[0].Input;
                // The set value text is rounded to ReferenceDecimalDigits, while the reset value
                // text below uses UUTDecimalDigits.
                cyclePointData.SetValueStr = DecimalDigitsRound.Round45(cyclePointData.SetValue, testData.ReferenceDecimalDigits);
                cyclePointData.ResetValue = (double)resultData.ResultInfo.Datas[i].Downs[0].Input;
                cyclePointData.ResetValueStr = DecimalDigitsRound.Round45(cyclePointData.ResetValue, testData.UUTDecimalDigits);

                pointData.SetPointDataList.Add(cyclePointData);
            }

            // The test data's switch process data ends up holding only this one set point.
            switchProcessData.Add(pointData);
            testData.SwitchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
            testData.SwitchProcessData = switchProcessData;
            return testData;
        }


        /// <summary>
        /// Builds temperature switch test data on the TemperatureCalibrationProfile model; this
        /// profile is passed to the test data but not stored on the record. Every checked test item
        /// must be a TemperatureSwitchTestDataItemBase, or the cast yields null and reading
        /// SetPointDatas throws.
        /// </summary>
        private TemperatureSwitchTestData Initialize_TemperatureSwitchTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            #region 校准信息
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion

            // The profile holds one enabled switch item with one point, built from the same
            // scanned settings as in the method above.
            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile();
            profile.TestItems = new List<TemperatureCalibrationItem>();
            var switchItem = new TemperatureSwitchCalibrationItem();
            switchItem.Type = Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Switch;
            switchItem.IsEnable = true;
            // loopNum sets both Cycles and Groups of the switch item.
            switchItem.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            switchItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            switchItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
            switchItem.Groups = (int)resultData.ResultInfo.runInfo.loopNum;

            string unit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // The set point is rounded to 7 decimals, and the dead zone limits become the action
            // recognition range.
            TemperatureSwitchCalPointInfo point = new TemperatureSwitchCalPointInfo(Math.Round(scanedTask.TempInstrument.setPoint,7), unit);
            point.ActionRecognizationLRV = scanedTask.TempInstrument.deadZone.lRV;
            point.ActionRecognizationURV = scanedTask.TempInstrument.deadZone.uRV;
            switchItem.Points.Add(point);
            if (switchItem.Points.Count > 0)
                profile.TestItems.Add(switchItem);

            // The test data gets an empty calibration item collection and creates its test items
            // from the profile.
            TemperatureSwitchTestData testdata = new TemperatureSwitchTestData(calibrationRecord.UUTInfo, profile,new ObservableCollection<CalibrationItem>());



            foreach (TestItemBase testItem in testdata.TestItems)
            {
                // Unchecked items keep whatever values the constructor gave them.
                if (!testItem.IsCheck)
                    continue;
                var item = testItem as TemperatureSwitchTestDataItemBase;
                for (int j = 0; j < item.SetPointDatas.Count; j++)
                {
                    TemperatureSwitchSetPointDataBase setPointData = item.SetPointDatas[j];
                    // Null set point entries are skipped.
                    if (setPointData == null) continue;
                    if (setPointData.HighSwitchingValue != null)
                    {
                        // The k-th high switching value takes the first Ups input of Datas[k], so
                        // Datas needs at least as many entries as HighSwitchingValue.
                        for (int k = 0; k < setPointData.HighSwitchingValue.Count; k++)
                        {
                            setPointData.HighSwitchingValue[k].Value = (double)resultData.ResultInfo.Datas[k].Ups[0].Input;
                        }
                    }
                    if (setPointData.LowSwitchingValue != null)
                    {
                        // Likewise, the k-th low switching value takes the first Downs input of
                        // Datas[k].
                        for (int k = 0; k < setPointData.LowSwitchingValue.Count; k++)
                        {
                            setPointData.LowSwitchingValue[k].Value = (double)resultData.ResultInfo.Datas[k].Downs[0].Input;
                        }
                    }

                }
            }
            return testdata;
        }

        /// <summary>
        /// Builds loop indicator test data with calibrationNum points and loopNum cycles.
        /// calibrationRecord.UUTInfo must be a LOOPIndicatorsGaugeInfo. The fill loops read
        /// SourceProcessData[point].SetPointDataList[cycle], so they depend on the test data
        /// constructor creating points × cycles entries from the profile.
        /// </summary>
        internal Process_LOOP_Indicators_TestData Initialize_LoopIndicatorTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            #region 校准信息
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion
            //创建结构
            LOOPIndicatorsGaugeInfo loopIndicatorsUUT = calibrationRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
            LOOPIndicatorsCalibrationProfile profile = new LOOPIndicatorsCalibrationProfile();
            // The calibration range comes from the UUT's input range, and the unit from the
            // scanned instrument.
            profile.UpValue = loopIndicatorsUUT.InputUpValue;
            profile.DownValue = loopIndicatorsUUT.InputDownValue;
            profile.ValueUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int j = 0; j < profile.SetPointNumber; j++)
            {
                // Point j takes runInfo.Lists[j], rounded half-up to 7 decimals, so Lists needs at
                // least calibrationNum values.
                var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((double)resultData.ResultInfo.runInfo.Lists[j], 7));
                point.SequenceNumber = j + 1;
                profile.Points.Add(point);
            }
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;

            calibrationRecord.TestConfiguration.Profile = profile;
            var testData = new Process_LOOP_Indicators_TestData(
            calibrationRecord.UUTInfo, //UUT
            calibrationRecord.TestConfiguration.Profile,//profile
            new AccuracyGradesSetting());
            #region  FillData
            int cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            int points = (int)resultData.ResultInfo.runInfo.calibrationNum;

            // For ISO17025 in Auto mode only ascending readings are used: Datas[cycle].Ups[point]
            // fills both directions. For example, with 3 points and 2 cycles, Datas[1].Ups[2]
            // fills point 3, cycle 2.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025&&resultData.ResultInfo.runInfo.Mode == LoopMode.Auto)
            {
                for (int i = 0; i < points; i++)
                {
                    for (int j = 0; j < cycles; j++)
                    {
                        var cyclePointData = testData.SourceProcessData[i].SetPointDataList[j];
                        TPoint tpoint = resultData.ResultInfo.Datas[j].Ups[i];
                        // Each chained assignment gives the ascending and descending fields the
                        // same value.
                        cyclePointData.AscRefValue = cyclePointData.DescRefValue = (double)tpoint.Input;
                        cyclePointData.AscRefValueStr = cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        // The reference EMF value is the reference input mapped through the UUT's
                        // OutputToInput; its text uses Round rather than Round45.
                        cyclePointData.AscRefEMFValue = cyclePointData.DescRefEMFValue = loopIndicatorsUUT.OutputToInput((double)tpoint.Input);
                        cyclePointData.AscRefEMFValueStr = cyclePointData.DescRefEMFValueStr = DecimalDigitsRound.Round(cyclePointData.AscRefEMFValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = cyclePointData.DescUUTValue = (double)tpoint.Output;
                        cyclePointData.AscUUTValueStr = cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);
                    }
                }
            }
            else
            {
                for (int i = 0; i < points; i++)
                {
                    for (int j = 0; j < cycles; j++)
                    {
                        var cyclePointData = testData.SourceProcessData[i].SetPointDataList[j];
                        // In all other cases descending readings come from Downs. If Downs is null
                        // or empty, a reversed copy of Ups is used instead, so that cycle's
                        // ascending and descending values match.
                        var downs = resultData.ResultInfo.Datas[j].Downs;
                        if (downs == null || downs.Count==0)
                        {
                            var tmp = resultData.ResultInfo.Datas[j].Ups.Select(item => item).ToList();
                            tmp.Reverse();
                            downs = tmp;
                        }
                        // Ascending readings are indexed by point in Ups order.
                        TPoint tasc = resultData.ResultInfo.Datas[j].Ups[i];
                        // Downs is read from its end, so point i uses downs[points - i - 1]; with
                        // 5 points, point 0 reads downs[4]. With the reversed Ups fallback and
                        // exactly 5 Ups, this maps back to Ups[i].
                        TPoint tdesc = downs[points - i - 1];
                        
                        cyclePointData.AscRefValue = (double)tasc.Input;
                        cyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue,testData.ReferenceDecimalDigits);
                        // Each direction's EMF value is worked out from its own reference input.
                        cyclePointData.AscRefEMFValue = loopIndicatorsUUT.OutputToInput((double)tasc.Input);
                        cyclePointData.AscRefEMFValueStr = DecimalDigitsRound.Round(cyclePointData.AscRefEMFValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = (double)tasc.Output;
                        cyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);

                        cyclePointData.DescRefValue = (double)tdesc.Input;
                        cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescRefEMFValue = loopIndicatorsUUT.OutputToInput((double)tdesc.Input);
                        cyclePointData.DescRefEMFValueStr = DecimalDigitsRound.Round(cyclePointData.DescRefEMFValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescUUTValue = (double)tdesc.Output;
                        cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.DescUUTValue, testData.UUTDecimalDigits);
                    }
                }
            }
            #endregion

            // Returns the filled test data; the record already holds its profile and calibration
            // info.
            return testData;
        }
    }
}
