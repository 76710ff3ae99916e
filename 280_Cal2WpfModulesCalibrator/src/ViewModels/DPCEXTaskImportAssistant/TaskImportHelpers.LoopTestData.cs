/*
 * Turns a finished DPCEX loop task result into calibration data on an existing record, with one
 * method for signal isolators and converters and one for sensors and transmitters. Each method
 * first writes the run's date, temperature and humidity into the record. It then builds a
 * symmetric profile from the run's set-point list and stores it on the record's TestConfiguration.
 * Last, it builds test data holding one set-point entry per calibration point, each with one cycle
 * entry per loop. The two methods differ only in their types and in using the gauge's input or
 * output range.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {

        /// <summary>
        /// Builds signal isolator or converter test data from resultData and also changes
        /// calibrationRecord: its CalibrationInfo and TestConfiguration.Profile are overwritten.
        /// The record's UUTInfo is cast with "as", so if it is not a
        /// LOOPSignalIsolatorConvertersGaugeInfo, reading OutputUpValue throws a
        /// NullReferenceException.
        /// </summary>
        internal Process_LOOP_SignalIsolatorConverters_TestData Initialize_LoopConvertorsTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // DateTime.Parse uses the current culture and throws a FormatException if the date
            // text cannot be read that way.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            // The unit is always recorded as Celsius; the temperature number itself is not
            // converted.
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            //初始化配置文件
            LOOPSignalIsolatorConvertersCalibrationProfile calibrationProfile = new LOOPSignalIsolatorConvertersCalibrationProfile();
            // For this instrument type the profile's range is the gauge's output range, so its set
            // points are in output units.
            calibrationProfile.UpValue = (calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputUpValue;
            calibrationProfile.DownValue = (calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo).OutputDownValue;
            // The unit text from the scanned task is normalized through Unit.Parse, and only its
            // symbol is kept for the profile.
            string outPutUnit = Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            calibrationProfile.ValueUnit = outPutUnit;
            // calibrationNum fixes the point count, and runInfo.Lists must hold at least that many
            // values or the loop below throws an index error.
            calibrationProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            calibrationProfile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            calibrationProfile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
            for (int i = 0; i < calibrationProfile.SetPointNumber; i++)
            {
                // Profile points are rounded to 7 decimal places with RoundDouble45, while the set
                // points further down use Math.Round with its default midpoint-to-even rule.
                var setOutputValue = DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7);
                var point = new CalibrationPoint.CalibrationPointInfo(setOutputValue);
                // Sequence numbers are 1-based, so the point at index 0 is number 1.
                point.SequenceNumber = i + 1;
                calibrationProfile.Points.Add(point);
            }
            calibrationProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            // The profile must be on the record before the test data is created, because the
            // constructor is passed TestConfiguration.Profile.
            calibrationRecord.TestConfiguration.Profile = calibrationProfile;
            //初始化测试数据
            var testData = new Process_LOOP_SignalIsolatorConverters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            // Emptied so SourceProcessData holds only the points imported below.
            testData.SourceProcessData.Clear();
            // With loopNum 3 and calibrationNum 5, the loops below create 5 set-point entries,
            // each with 3 cycle entries.
            int cycleNumber = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            // An ISO 17025 record in UD mode takes both directions from the up readings; every
            // other case reads a separate down reading.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == LoopMode.UD)
            {
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> sourceDatas = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                for (int i = 0; i < calibrationPointNumber; i++)
                {
                    var setPointData = new LOOPSignalIsolatorConverters_SetPointData(testData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int j = 0; j < cycleNumber; j++)
                    {
                        // Each cycle entry is linked to the profile point at the same index, so
                        // Points must line up one-to-one with Lists.
                        var cyclePointData = new LOOPSignalIsolatorConverters_SingleCyclePointData(testData, calibrationProfile.Points[i]);
                        cyclePointData.SequenceNumber = i + 1;
                        cyclePointData.SetPoint = setPointData.SetPoint;
                        // Datas is indexed by cycle and Ups by point, so Datas must have loopNum
                        // entries and each Ups must have calibrationNum entries.
                        cyclePointData.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);
                        // In this branch the descending values are copies of the ascending
                        // reading, so the two directions match exactly.
                        cyclePointData.DescRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.DescUUTValue, testData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(cyclePointData);
                    }
                    sourceDatas.Add(setPointData);
                }
                // Entries are gathered in a local collection first and then appended one at a time
                // to the test data's own collection.
                for (int i = 0; i < sourceDatas.Count; i++)
                {
                    testData.SourceProcessData.Add(sourceDatas[i]);
                }
            }
            else
            {
                // Here the descending values come from the cycle's Downs list whenever it has
                // entries.
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> sourceDatas = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                for (int i = 0; i < calibrationPointNumber; i++)
                {
                    var setPointData = new LOOPSignalIsolatorConverters_SetPointData(testData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int j = 0; j < cycleNumber; j++)
                    {
                        var cyclePointData = new LOOPSignalIsolatorConverters_SingleCyclePointData(testData, calibrationProfile.Points[i]);
                        cyclePointData.SequenceNumber = i + 1;
                        cyclePointData.SetPoint = setPointData.SetPoint;
                        cyclePointData.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);

                        // Downs is read separately for each cycle, so one cycle can have down
                        // readings while another falls back to its up readings.
                        var downs = resultData.ResultInfo.Datas[j].Downs;
                        if (downs == null || downs.Count == 0)
                        {
                            // The fallback is a new list built from Ups, so the cycle's Ups
                            // collection is not reversed in place.
                            downs = resultData.ResultInfo.Datas[j].Ups.Select(item => item).ToList();
                            downs.Reverse();
                        }
                        // Downs is read from its end: with 5 points, set point i=0 reads downs[4]
                        // and i=4 reads downs[0]. Downs therefore needs at least calibrationNum
                        // entries.
                        cyclePointData.DescRefValue = downs[calibrationPointNumber - i - 1].Input;
                        cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescUUTValue = downs[calibrationPointNumber - i - 1].Output;
                        cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.DescUUTValue, testData.UUTDecimalDigits);
                        // The set-point entry now holds both directions for this cycle; it gains
                        // one entry per cycle in cycle order.
                        setPointData.SetPointDataList.Add(cyclePointData);
                    }
                    sourceDatas.Add(setPointData);
                }
                for (int i = 0; i < sourceDatas.Count; i++)
                {
                    testData.SourceProcessData.Add(sourceDatas[i]);
                }
            }

            // The returned test data is not attached to calibrationRecord here; only the profile
            // and calibration info were written to the record.
            return testData;
        }

        /// <summary>
        /// Builds sensor or transmitter test data the same way as the isolator method, but the
        /// profile range and unit come from the gauge's input side. UUTInfo must be a
        /// LOOPSensorsTransmittersGaugeInfo, or the as-cast yields null and the next line throws.
        /// </summary>
        internal Process_LOOP_SensorsTransmitters_TestData Initialize_LoopTransmittersTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // Same culture-dependent parse as above, so the device's date text must match the
            // current culture's format.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            //初始化配置文件
            LOOPSensorsTransmittersCalibrationProfile calibrationProfile = new LOOPSensorsTransmittersCalibrationProfile();
            // Unlike the isolator import, the range here is InputUpValue and InputDownValue, since
            // set points of a transmitter are input values.
            calibrationProfile.UpValue = (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).InputUpValue;
            calibrationProfile.DownValue = (calibrationRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo).InputDownValue;
            // The unit comes from the instrument's inputRange even though the variable is named
            // outPutUnit.
            string outPutUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            calibrationProfile.ValueUnit = outPutUnit;
            calibrationProfile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            // Point count and set-point values again come from calibrationNum and runInfo.Lists,
            // so these need at least calibrationNum entries.
            calibrationProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            calibrationProfile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
            for (int i = 0; i < calibrationProfile.SetPointNumber; i++)
            {
                var setOutputValue = DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7);
                var point = new CalibrationPoint.CalibrationPointInfo(setOutputValue);
                point.SequenceNumber = i + 1;
                calibrationProfile.Points.Add(point);
            }
            // Cycles mirrors loopNum, which also bounds the inner cycle loops below.
            calibrationProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            calibrationRecord.TestConfiguration.Profile = calibrationProfile;
            //初始化测试数据
            var testData = new Process_LOOP_SensorsTransmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            testData.SourceProcessData.Clear();
            int cycleNumber = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            // Same branch rule as the isolator import: ISO 17025 with UD mode copies each up
            // reading into the descending fields.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == LoopMode.UD)
            {
                ObservableCollection<LOOPSensorsTransmitters_SetPointData> sourceDatas = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                for (int i = 0; i < calibrationPointNumber; i++)
                {
                    var setPointData = new LOOPSensorsTransmitters_SetPointData(testData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int j = 0; j < cycleNumber; j++)
                    {
                        // Cycle entries share the profile point at index i, so all cycles of one
                        // set point refer to the same point object.
                        var cyclePointData = new LOOPSensorsTransmitters_SingleCyclePointData(testData, calibrationProfile.Points[i]);
                        cyclePointData.SequenceNumber = i + 1;
                        cyclePointData.SetPoint = setPointData.SetPoint;
                        cyclePointData.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);
                        // The descending reference and UUT values repeat Ups[i], so hysteresis
                        // between directions is zero for these records.
                        cyclePointData.DescRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.DescUUTValue, testData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(cyclePointData);
                    }
                    sourceDatas.Add(setPointData);
                }
                for (int i = 0; i < sourceDatas.Count; i++)
                {
                    testData.SourceProcessData.Add(sourceDatas[i]);
                }
            }
            else
            {
                // The non-ISO or non-UD path pairs each up reading with a down reading from the
                // same cycle.
                ObservableCollection<LOOPSensorsTransmitters_SetPointData> sourceDatas = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                for (int i = 0; i < calibrationPointNumber; i++)
                {
                    var setPointData = new LOOPSensorsTransmitters_SetPointData(testData);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int j = 0; j < cycleNumber; j++)
                    {
                        var cyclePointData = new LOOPSensorsTransmitters_SingleCyclePointData(testData, calibrationProfile.Points[i]);
                        cyclePointData.SequenceNumber = i + 1;
                        cyclePointData.SetPoint = setPointData.SetPoint;
                        cyclePointData.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        cyclePointData.AscRefValueStr = DecimalDigitsRound.Round45(cyclePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        cyclePointData.AscUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.AscUUTValue, testData.UUTDecimalDigits);

                        // A null or empty Downs list makes the cycle fall back to its up readings
                        // for the descending values.
                        var downs = resultData.ResultInfo.Datas[j].Downs;
                        if (downs == null || downs.Count == 0)
                        {
                            downs = resultData.ResultInfo.Datas[j].Ups.Select(item => item).ToList();
                            downs.Reverse();
                        }
                        // The index calibrationPointNumber - i - 1 counts from the end of the down
                        // list, matching set point i to its down reading.
                        cyclePointData.DescRefValue = downs[calibrationPointNumber - i - 1].Input;
                        cyclePointData.DescRefValueStr = DecimalDigitsRound.Round45(cyclePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        cyclePointData.DescUUTValue = downs[calibrationPointNumber - i - 1].Output;
                        cyclePointData.DescUUTValueStr = DecimalDigitsRound.Round45(cyclePointData.DescUUTValue, testData.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(cyclePointData);
                    }
                    sourceDatas.Add(setPointData);
                }
                // Appended in point order, so SourceProcessData runs from sequence number 1
                // upward.
                for (int i = 0; i < sourceDatas.Count; i++)
                {
                    testData.SourceProcessData.Add(sourceDatas[i]);
                }
            }

            // The caller gets the filled test data, and calibrationRecord already carries the new
            // profile and environment info.
            return testData;
        }
    }
}
