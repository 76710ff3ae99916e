/*
 * Turns a scanned task and its returned result into calibration test data for three kinds of
 * instrument under test: pressure transmitters, pressure switches and I/P converters. Each method
 * follows the same three steps. It copies the date, temperature and humidity from the result into
 * calibrationRecord.CalibrationInfo. It then builds a calibration profile from the run settings
 * and stores it in calibrationRecord.TestConfiguration.Profile. Finally it creates a test data
 * object for that profile and fills it with set-point records read from ResultInfo.Datas, cycle by
 * cycle. The caller's calibrationRecord is changed in place, and its UUTInfo must already be of
 * the type each method casts to; the transmitter and I/P converter paths also read
 * UUTConfiguration.StandardType to decide which readings are kept.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// Builds transmitter test data with loopNum cycles of calibrationNum points each, where
        /// every point yields an ascending and a descending record. The run mode and the standard
        /// type decide which of these reach SourcePressureData and in what order. Requires UUTInfo
        /// to be a PressureTransmitterInfo and runInfo.Lists to hold at least calibrationNum
        /// values. Datas must hold at least loopNum entries, each with enough Ups entries and,
        /// outside LoopMode.单变点, enough Downs entries; shorter collections make the indexers throw.
        /// </summary>
        internal PressureTransmitter_TestData Initialize_PressureTransmitterTestData(
             ScanedTask scanedTask, TaskResultInfo resultData,
             CalibrationRecord calibrationRecord)
        {

            #region 1.基本信息

            // DateTime.Parse reads the string with the current culture and throws FormatException
            // when it cannot parse it, so a malformed date aborts the import before anything in
            // the record has been changed.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            // ReceivedDate is set to null explicitly, so any value the record held before is
            // dropped.
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // Temperature and humidity are stored as their ToString text, and the unit is always
            // written as the Celsius display text.
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion
            #region 2.PressureTransmitterCalibrationProfile
            // The profile's Points list is built from Lists alone and is kept apart from the
            // CalibrationPointInfo objects created per cycle below. If UUTInfo is not a
            // PressureTransmitterInfo, the as-cast yields null and reading Range throws
            // NullReferenceException.
            var pressureTransmitterCalibrationProfile = new PressureCalibrationProfile();

            // 根据被检仪表实例设置 Range
            pressureTransmitterCalibrationProfile.Range =
                ((PressureGaugeInfo)(calibrationRecord.UUTInfo as PressureTransmitterInfo)).Range;

            // SetPointNumber bounds the loop below, so Lists must contain at least that many
            // entries.
            pressureTransmitterCalibrationProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            pressureTransmitterCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < pressureTransmitterCalibrationProfile.SetPointNumber; i++)
            {
                // Each set point is rounded to 7 decimals with RoundDouble45, and sequence numbers
                // are 1-based: Lists[0] becomes point 1, Lists[1] point 2.
                var calibrationPointInfo = new CalibrationPointInfo(
                    DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7));
                calibrationPointInfo.SequenceNumber = i + 1;
                // 忽略单位
                pressureTransmitterCalibrationProfile.Points.Add(calibrationPointInfo);
            }
            // Cycles mirrors loopNum, the same count that bounds the cycle loop below.
            pressureTransmitterCalibrationProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            // Assigning the profile here replaces any profile the record already held, before the
            // test data is created from it.
            calibrationRecord.TestConfiguration.Profile = pressureTransmitterCalibrationProfile;

            #endregion

            #region 3.PressureTransmitter_TestData

            // The test data is tied to the UUT info, the new profile and the global transmitter
            // accuracy. Its ReferenceDecimalDigits and UUTDecimalDigits set the rounding of every
            // value string built below.
            var pressureTransmitterTestData = new PressureTransmitter_TestData(
                calibrationRecord.UUTInfo as PressureTransmitterInfo,
                pressureTransmitterCalibrationProfile,
                GlobalParam.Instance.PressureTransmitter.Accuracy);

            // These two variables are reused, but a fresh pair of objects is assigned on every
            // inner iteration, so no record is shared between points or cycles.
            PressureTransmitterSetPointData pressureTransmitterSetPointDataAsc;
            PressureTransmitterSetPointData pressureTransmitterSetPointDataDesc;
            //数据
            ObservableCollection<PressureTransmitterSetPointData>
                pressureTransmitterSetPointDataAscSequence = new ObservableCollection<PressureTransmitterSetPointData>();
            ObservableCollection<PressureTransmitterSetPointData>
                pressureTransmitterSetPointDataDescSequence = new ObservableCollection<PressureTransmitterSetPointData>();
            // loopNumber and calibrationNumber repeat the profile's Cycles and SetPointNumber and
            // bound the cycle and point loops.
            int loopNumber = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            //获取当前设置点
            for (int i = 0; i < loopNumber; i++)
            {
                // Both sequences are recreated for each cycle, so each cycle's records are
                // appended to SourcePressureData at the end of this iteration and cycles stay in
                // order.
                pressureTransmitterSetPointDataAscSequence = new ObservableCollection<PressureTransmitterSetPointData>();
                pressureTransmitterSetPointDataDescSequence = new ObservableCollection<PressureTransmitterSetPointData>();
                // In LoopMode.单变点 only the Ups list of each cycle is read; the other mode pairs
                // Ups with Downs read in reverse.
                if (resultData.ResultInfo.runInfo.Mode == LoopMode.单变点)
                {
                    for (int j = 0; j < calibrationNumber; j++)//处理点个数
                    {
                        // A new point object for each cycle and point carries the unit parsed from
                        // the instrument's input range and passed through UnitConversion. The
                        // profile points set no unit.
                        var calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = j + 1;//处理点
                        calibrationPointInfo.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                        // The set point is rounded to 7 decimals twice: first by Math.Round, which
                        // by default rounds a midpoint to even, and then by RoundDouble45.
                        calibrationPointInfo.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                        calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);
                        // Both records receive the same calibrationPointInfo instance, which is
                        // assigned again through CalibrationPoint below.
                        pressureTransmitterSetPointDataAsc
                            = new PressureTransmitterSetPointData(pressureTransmitterTestData, calibrationPointInfo);

                        pressureTransmitterSetPointDataDesc
                            = new PressureTransmitterSetPointData(pressureTransmitterTestData, calibrationPointInfo);

                        pressureTransmitterSetPointDataAsc.SequenceNumber
                            = j + 1;

                        // Descending sequence numbers count down from 2×calibrationNumber. With 5
                        // points, j = 0 gives 10 and j = 4 gives 6, so ascending records hold 1 to
                        // 5 and descending records hold 6 to 10, with the last point numbered 6.
                        pressureTransmitterSetPointDataDesc.SequenceNumber
                            = 2 * calibrationNumber - j;

                        // CycleIndex is 1-based, so the first cycle is 1.
                        pressureTransmitterSetPointDataAsc.CycleIndex = i + 1;
                        pressureTransmitterSetPointDataDesc.CycleIndex = i + 1;
                        pressureTransmitterSetPointDataAsc.CalibrationPoint = calibrationPointInfo;
                        pressureTransmitterSetPointDataDesc.CalibrationPoint = calibrationPointInfo;
                        // In this mode one Ups entry feeds both records, so the ascending and
                        // descending record carry identical reference and UUT values and differ
                        // only in SequenceNumber.
                        var taskResult = resultData.ResultInfo.Datas[i].Ups[j];
                        //升降压
                        pressureTransmitterSetPointDataAsc.RefValue = (double)taskResult.Input;
                        // The numeric RefValue keeps its full double value; only the string is
                        // rounded to the test data's reference digits.
                        pressureTransmitterSetPointDataAsc.RefValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.RefValue
                            , pressureTransmitterTestData.ReferenceDecimalDigits);

                        pressureTransmitterSetPointDataDesc.RefValue = (double)taskResult.Input;
                        pressureTransmitterSetPointDataDesc.RefValueString
                           = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.RefValue
                           , pressureTransmitterTestData.ReferenceDecimalDigits);

                        // UUT readings come from Output and are rounded for display with
                        // UUTDecimalDigits, not with the reference digits.
                        pressureTransmitterSetPointDataAsc.UUTValue = (double)taskResult.Output;
                        pressureTransmitterSetPointDataAsc.UUTValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.UUTValue
                            , pressureTransmitterTestData.UUTDecimalDigits);

                        pressureTransmitterSetPointDataDesc.UUTValue = (double)taskResult.Output;
                        pressureTransmitterSetPointDataDesc.UUTValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.UUTValue
                            , pressureTransmitterTestData.UUTDecimalDigits);

                        /*当被检表为电气仪表时*/
                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo)
                            .OutputSignal.Type == SignalType.ElectricSignal)
                        {
                            // For electric-output transmitters the reference pressure is also
                            // converted through the UUT's PressureToEMF, and the expected signal
                            // is rounded with the reference digits read through the record's
                            // TestData.
                            pressureTransmitterSetPointDataAsc.RefEMF
                                = (calibrationRecord.UUTInfo as PressureTransmitterInfo)
                                .PressureToEMF(pressureTransmitterSetPointDataAsc.RefValue);
                            pressureTransmitterSetPointDataAsc.RefEMFString
                                = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.RefEMF
                                , pressureTransmitterSetPointDataAsc.TestData.ReferenceDecimalDigits);

                            pressureTransmitterSetPointDataDesc.RefEMF
                                = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataDesc.RefValue);
                            pressureTransmitterSetPointDataDesc.RefEMFString
                                = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.RefEMF
                                , pressureTransmitterSetPointDataDesc.TestData.ReferenceDecimalDigits);

                        }
                        // Both sequences are appended in point order j, so the descending sequence
                        // holds its sequence numbers in falling order: 10, 9, …, 6 for 5 points.
                        pressureTransmitterSetPointDataAscSequence.Add(pressureTransmitterSetPointDataAsc);
                        pressureTransmitterSetPointDataDescSequence.Add(pressureTransmitterSetPointDataDesc);

                    }//end
                }
                else
                {
                    //所有点的值
                    for (int p = 0; p < calibrationNumber; p++)
                    {
                        // Records are built the same way as in the other mode; only the source of
                        // the descending values differs.
                        var calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = p + 1;
                        calibrationPointInfo.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                        calibrationPointInfo.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[p], 7);
                        calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);
                        pressureTransmitterSetPointDataAsc
                            = new PressureTransmitterSetPointData(pressureTransmitterTestData, calibrationPointInfo);

                        pressureTransmitterSetPointDataDesc
                            = new PressureTransmitterSetPointData(pressureTransmitterTestData, calibrationPointInfo);

                        pressureTransmitterSetPointDataAsc.SequenceNumber
                            = p + 1;

                        pressureTransmitterSetPointDataDesc.SequenceNumber
                            = 2 * calibrationNumber - p;

                        pressureTransmitterSetPointDataAsc.CycleIndex = i + 1;
                        pressureTransmitterSetPointDataDesc.CycleIndex = i + 1;
                        pressureTransmitterSetPointDataAsc.CalibrationPoint = calibrationPointInfo;
                        pressureTransmitterSetPointDataDesc.CalibrationPoint = calibrationPointInfo;
                        // Ascending values come from Ups in point order.
                        var taskResultAsc = resultData.ResultInfo.Datas[i].Ups[p];

                        // Downs is indexed from the end: with 5 points, p = 0 reads Downs[4] and p
                        // = 4 reads Downs[0]. Each Downs list must therefore hold at least
                        // calibrationNumber entries.
                        var taskResultDesc = resultData.ResultInfo.Datas[i]
                            .Downs[calibrationNumber - p - 1];

                        //升降压
                        pressureTransmitterSetPointDataAsc.RefValue = (double)taskResultAsc.Input;
                        pressureTransmitterSetPointDataAsc.RefValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.RefValue
                            , pressureTransmitterTestData.ReferenceDecimalDigits);

                        // The descending reference and UUT values take the reversed Downs entry,
                        // while the ascending values stay on Ups[p].
                        pressureTransmitterSetPointDataDesc.RefValue = (double)taskResultDesc.Input;
                        pressureTransmitterSetPointDataDesc.RefValueString
                           = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.RefValue
                           , pressureTransmitterTestData.ReferenceDecimalDigits);

                        pressureTransmitterSetPointDataAsc.UUTValue = (double)taskResultAsc.Output;
                        pressureTransmitterSetPointDataAsc.UUTValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.UUTValue
                            , pressureTransmitterTestData.UUTDecimalDigits);

                        pressureTransmitterSetPointDataDesc.UUTValue = (double)taskResultDesc.Output;
                        pressureTransmitterSetPointDataDesc.UUTValueString
                            = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.UUTValue
                            , pressureTransmitterTestData.UUTDecimalDigits);

                        /*当被检表为电气仪表时*/
                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo)
                            .OutputSignal.Type == SignalType.ElectricSignal)
                        {
                            // The electric-signal conversion matches the other branch but is
                            // applied separately to the Ups-based and the reversed Downs-based
                            // reference values, so the two EMF values can differ here.
                            pressureTransmitterSetPointDataAsc.RefEMF
                                = (calibrationRecord.UUTInfo as PressureTransmitterInfo)
                                .PressureToEMF(pressureTransmitterSetPointDataAsc.RefValue);
                            pressureTransmitterSetPointDataAsc.RefEMFString
                                = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataAsc.RefEMF
                                , pressureTransmitterSetPointDataAsc.TestData.ReferenceDecimalDigits);

                            pressureTransmitterSetPointDataDesc.RefEMF
                                = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataDesc.RefValue);
                            pressureTransmitterSetPointDataDesc.RefEMFString
                                = DecimalDigitsRound.Round45(pressureTransmitterSetPointDataDesc.RefEMF
                                , pressureTransmitterSetPointDataDesc.TestData.ReferenceDecimalDigits);

                        }
                        pressureTransmitterSetPointDataAscSequence.Add(pressureTransmitterSetPointDataAsc);
                        pressureTransmitterSetPointDataDescSequence.Add(pressureTransmitterSetPointDataDesc);
                    }//end
                }
                //如果是单变点,并且是ISO17025

                if (resultData.ResultInfo.runInfo.Mode == LoopMode.单变点
                    && calibrationRecord.UUTConfiguration.StandardType
                    == IndustryStandardType.ISO17025)
                {
                    // Only LoopMode.単変点 under ISO17025 keeps one-way data: the descending sequence
                    // is built but not used, and only the ascending records go into
                    // SourcePressureData. DivisionMethod is assigned again on every cycle with the
                    // same value, because neither condition changes between cycles.
                    pressureTransmitterTestData.
                        Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                    // Records are appended cycle after cycle, so in this case SourcePressureData
                    // grows by calibrationNumber entries per cycle.
                    for (int e = 0; e < pressureTransmitterSetPointDataAscSequence.Count; e++)
                    {
                        pressureTransmitterTestData.SourcePressureData.Add(pressureTransmitterSetPointDataAscSequence[e]);
                    }
                }
                else
                {
                    //统一是双变点
                    pressureTransmitterTestData
                        .Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    // Symmetric order is all ascending records first, then the descending ones in
                    // reverse, so each cycle adds 2×calibrationNumber entries: with 5 points,
                    // sequence numbers 1–5 and then 6–10.
                    for (int e = 0; e < pressureTransmitterSetPointDataAscSequence.Count; e++)
                    {
                        pressureTransmitterTestData.SourcePressureData.
                             Add(pressureTransmitterSetPointDataAscSequence[e]);
                    }

                    // Walking the descending list backwards turns its build order of 10, 9, …, 6
                    // into 6, 7, …, 10, so sequence numbers rise continuously within each cycle.
                    for (int e = pressureTransmitterSetPointDataDescSequence.Count - 1; e > -1; e--)
                    {
                        pressureTransmitterTestData.SourcePressureData.
                          Add(pressureTransmitterSetPointDataDescSequence[e]);
                    }
                }

            }//end


            // The returned object holds loopNum cycles in SourcePressureData, and the calibration
            // record now carries the matching profile.
            return pressureTransmitterTestData;

            #endregion

        }

        /// <summary>
        /// Builds switch test data for a single set point taken from the scanned task rather than
        /// from runInfo.Lists, with one record per cycle holding the high and low switching
        /// pressures. Requires UUTInfo to be a PressureSwitchInfo and Instrument.Error.Errors to
        /// have at least one entry. Every Datas entry up to loopNum must hold at least one Ups
        /// value and one Downs value.
        /// </summary>
        internal PressureSwitch_TestData Initialize_PressureSwitchTestData(
             ScanedTask scanedTask, TaskResultInfo resultData,
             CalibrationRecord calibrationRecord)
        {
            #region 1.基本信息

            // The environment fields are filled the same way in all three methods, so a date that
            // DateTime.Parse rejects throws here before the profile is built.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion
            #region 2.PressureSwitchCalibrationProfile

            // This single switch point carries the set point, tolerance, dead band and control
            // type, and the profile and every cycle's record share it.
            SwitchCalibrationPointInfo pressureSwitchCalibrationPointInfo
                = new SwitchCalibrationPointInfo();
            pressureSwitchCalibrationPointInfo.SequenceNumber = 1;
            pressureSwitchCalibrationPointInfo.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            // The set point from the task is rounded to 7 decimals first by Math.Round and then by
            // RoundDouble45.
            pressureSwitchCalibrationPointInfo.SetPoint = Math.Round(scanedTask.PressureInstrument.setPoint, 7);
            pressureSwitchCalibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(pressureSwitchCalibrationPointInfo.SetPoint, 7);
            // The tolerance is first rounded to the number of decimals stored with it in the task,
            // then to 7 decimals by RoundDouble45. Math.Round throws ArgumentOutOfRangeException
            // if Decimals lies outside 0 to 15.
            double SetPointTolerance = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            pressureSwitchCalibrationPointInfo.SetPointTolerance = DecimalDigitsRound.RoundDouble45(SetPointTolerance, 7);
            // The dead-band limits are copied from the task without rounding.
            pressureSwitchCalibrationPointInfo.DeadBandMin = scanedTask.PressureInstrument.deadZone.lRV;
            pressureSwitchCalibrationPointInfo.DeadBandMax = scanedTask.PressureInstrument.deadZone.uRV;
            // actionType 0 gives High; every other value, not only 1, gives Low.
            pressureSwitchCalibrationPointInfo.Type = ((scanedTask.PressureInstrument.actionType) == 0) ?
                PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;

            // If UUTInfo is not a PressureSwitchInfo, the as-cast yields null and reading Range
            // throws NullReferenceException.
            var pressureSwitchCalibrationProfile = new PressureSwitchCalibrationProfile();

            // 根据被检仪表实例设置 Range
            pressureSwitchCalibrationProfile.Range =
                ((PressureGaugeInfo)(calibrationRecord.UUTInfo as PressureSwitchInfo)).Range;

            // The profile has exactly one positive set point and no negative ones, which matches
            // the single point added to Points.
            pressureSwitchCalibrationProfile.SetPointNumber = 1;
            pressureSwitchCalibrationProfile.NegativeSetPointNumber = 0;
            pressureSwitchCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>()
            {
                pressureSwitchCalibrationPointInfo
            };
            // Cycles equals loopNum, the same bound used by the record loop; calibrationNum is not
            // read for switches.
            pressureSwitchCalibrationProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            calibrationRecord.TestConfiguration.Profile = pressureSwitchCalibrationProfile;

            #endregion

            #region 3.PressureSwitch_TestData

            // The test data is tied to the UUT info, this profile and the global switch accuracy.
            var pressureSwitchTestData = new PressureSwitch_TestData(
                calibrationRecord.UUTInfo as PressureSwitchInfo,
                pressureSwitchCalibrationProfile,
                GlobalParam.Instance.PressureSwitch.Accuracy);
            // Each cycle produces exactly one record, so SourcePressureData ends with loopNumber
            // entries.
            int loopNumber = (int)resultData.ResultInfo.runInfo.loopNum;

            //设定值不用变化
            for (int i = 0; i < loopNumber; i++)
            {
                //actionType,0-高位,1-低位
                if (i == 0)
                {
                    // On the first cycle the control type is set again from actionType. Values 0
                    // and 1 give the same result as the assignment above, and any other value
                    // leaves the Low chosen there.
                    if (scanedTask.PressureInstrument.actionType == 0)
                    {
                        pressureSwitchCalibrationPointInfo.Type = PressureSwitchSetPointControlType.High;
                    }
                    else if (scanedTask.PressureInstrument.actionType == 1)
                    {
                        pressureSwitchCalibrationPointInfo.Type = PressureSwitchSetPointControlType.Low;
                    }
                }

                // Each cycle gets a new record for the one shared point, with SequenceNumber fixed
                // at 1 and a 1-based CycleIndex.
                var pressureTransmitterSetPointDataAsc
                   = new PressureSwitchSetPointData(pressureSwitchTestData, pressureSwitchCalibrationPointInfo);
                pressureTransmitterSetPointDataAsc.SequenceNumber = 1;
                pressureTransmitterSetPointDataAsc.CycleIndex = i + 1;
                pressureTransmitterSetPointDataAsc.CalibrationPoint = pressureSwitchCalibrationPointInfo;
                // The high switching value comes from the first Ups input of the cycle and the low
                // value from the first Downs input; any further entries in those lists are not
                // read.
                pressureTransmitterSetPointDataAsc.HighSwitchingValue = (double)resultData.ResultInfo.Datas[i].Ups[0].Input;
                pressureTransmitterSetPointDataAsc.LowSwitchingValue = (double)resultData.ResultInfo.Datas[i].Downs[0].Input;
                var pressureSwitchSetPointData = pressureTransmitterSetPointDataAsc;

                // Records are appended in cycle order, so record k of SourcePressureData has
                // CycleIndex k + 1.
                pressureSwitchTestData.SourcePressureData.Add(pressureSwitchSetPointData);



            }
            // The caller receives the filled test data, and calibrationRecord now holds the
            // single-point switch profile.
            return pressureSwitchTestData;
            #endregion
        }


        /// <summary>
        /// Builds I/P converter test data. Unlike the transmitter path, each point of a cycle
        /// becomes one round-trip record holding both the ascending and the descending values, so
        /// PressureData gains calibrationNumber entries per cycle. Requires UUTInfo to be an
        /// IPConvertersInfo, and Lists, Datas, Ups and, outside LoopMode.单変点, Downs to be long
        /// enough for calibrationNum points and loopNum cycles.
        /// </summary>
        internal JJG23_1989_TestData Initialize_IPConverterTestData(
            ScanedTask scanedTask, TaskResultInfo resultData,
            CalibrationRecord calibrationRecord)
        {
            #region 1.基本信息

            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();
            #endregion
            #region 2.IPConvertersCalibrationProfile

            // The profile's range is the converter's electric InputSignal rather than a pressure
            // range. If UUTInfo is not an IPConvertersInfo, the as-cast yields null and reading
            // InputSignal throws NullReferenceException.
            var iPConvertersCalibrationProfile = new IPConvertersCalibrationProfile();

            // 根据被检仪表实例设置 Range
            iPConvertersCalibrationProfile.ElectricRange =
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal;

            // IsTapping is set to false on every import.
            iPConvertersCalibrationProfile.IsTapping = false;
            // SetPointNumber bounds the point loop below, so Lists must contain at least
            // calibrationNum values.
            iPConvertersCalibrationProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            iPConvertersCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < iPConvertersCalibrationProfile.SetPointNumber; i++)
            {
                var calibrationPointInfo = new CalibrationPointInfo(
                    DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7));
                calibrationPointInfo.SequenceNumber = i + 1;
                // 忽略单位
                iPConvertersCalibrationProfile.Points.Add(calibrationPointInfo);
            }
            iPConvertersCalibrationProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            calibrationRecord.TestConfiguration.Profile = iPConvertersCalibrationProfile;

            #endregion

            #region 3、JJG23_1989_TestData

            var iPJJG23_1989_TestData = new JJG23_1989_TestData(
                calibrationRecord.UUTInfo as IPConvertersInfo,
                iPConvertersCalibrationProfile,
                  GlobalParam.Instance.IPConverters.Accuracy);

            // PressureData is replaced with a new empty collection, so whatever it held after
            // construction is discarded before records are added.
            iPJJG23_1989_TestData.PressureData
                = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData>();
            ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData>
            roundTripIPConvertersSetPointDataAscSequence
                  = new ObservableCollection<RoundTripIPConvertersSetPointData>();

            int loopNumber = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            for (int i = 0; i < loopNumber; i++)
            {
                // The collection is rebuilt for each cycle and then appended to PressureData at
                // the end of the same cycle, keeping cycles in order.
                roundTripIPConvertersSetPointDataAscSequence
                  = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                if (resultData.ResultInfo.runInfo.Mode == LoopMode.单变点)
                {
                    //获取设置点
                    for (int j = 0; j < calibrationNumber; j++)
                    {
                        var calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = j + 1;
                        calibrationPointInfo.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                        calibrationPointInfo.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                        calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);


                        Cal2.DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData
                            roundTripIPConvertersSetPointData
                            = new RoundTripIPConvertersSetPointData();
                        roundTripIPConvertersSetPointData.TestData = iPJJG23_1989_TestData;
                        roundTripIPConvertersSetPointData.SequenceNumber = j + 1;
                        // CycleIndex is the zero-based loop counter here, so the first cycle is 0.
                        roundTripIPConvertersSetPointData.CycleIndex = i;
                        roundTripIPConvertersSetPointData.CalibrationPoint = calibrationPointInfo;

                        #region MyRegion


                        //升压
                        roundTripIPConvertersSetPointData.AscRefValue
                            = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Input, 7);
                        // Values are first rounded to 7 decimals with Math.Round, and the strings
                        // are then rounded to the test data's reference or UUT digit counts.
                        roundTripIPConvertersSetPointData.AscRefValueString
                            = DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.AscRefValue,
                            iPJJG23_1989_TestData.ReferenceDecimalDigits);
                        roundTripIPConvertersSetPointData.AscUUTValue
                              = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Output, 7);
                        roundTripIPConvertersSetPointData.AscUUTValueString
                            = DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.AscUUTValue,
                            iPJJG23_1989_TestData.UUTDecimalDigits);
                        // Under ISO17025 the descending fields are left unset. Otherwise they are
                        // filled from the same Ups[j] entry as the ascending ones, so in this mode
                        // the ascending and descending values are equal.
                        if (calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                        {
                            //降压
                            roundTripIPConvertersSetPointData.DescRefValue
                                = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Input, 7);
                            roundTripIPConvertersSetPointData.DescRefValueString
                                = DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.DescRefValue,
                                iPJJG23_1989_TestData.ReferenceDecimalDigits);
                            roundTripIPConvertersSetPointData.DescUUTValue
                                   = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Output, 7);
                            roundTripIPConvertersSetPointData.DescUUTValueString
                                = DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.DescUUTValue,
                                iPJJG23_1989_TestData.UUTDecimalDigits);
                        }
                        #endregion
                        roundTripIPConvertersSetPointDataAscSequence.Add(roundTripIPConvertersSetPointData);

                    }
                    // One-way division is assigned on every cycle of this mode; the value never
                    // changes between cycles.
                    iPJJG23_1989_TestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    // The records go into PressureData in point order, so the list grows by
                    // calibrationNumber entries per cycle.
                    for (int j = 0; j < roundTripIPConvertersSetPointDataAscSequence.Count; j++)
                    {
                        iPJJG23_1989_TestData.PressureData.Add(roundTripIPConvertersSetPointDataAscSequence[j]);
                    }
                }
                else
                {
                    //先升压再降压
                    for (int j = 0; j < calibrationNumber; j++)
                    {
                        var calibrationPointInfo = new CalibrationPointInfo();
                        calibrationPointInfo.SequenceNumber = j + 1;
                        calibrationPointInfo.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                        calibrationPointInfo.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                        calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                        Cal2.DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData
                            roundTripIPConvertersSetPointData
                            = new RoundTripIPConvertersSetPointData();
                        roundTripIPConvertersSetPointData.TestData = iPJJG23_1989_TestData;
                        roundTripIPConvertersSetPointData.SequenceNumber = j + 1;
                        roundTripIPConvertersSetPointData.CycleIndex = i;
                        roundTripIPConvertersSetPointData.CalibrationPoint = calibrationPointInfo;
                        // Ascending values come from Ups[j] in point order.
                        roundTripIPConvertersSetPointData.AscRefValue
                             = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Input, 7);
                        roundTripIPConvertersSetPointData.AscRefValueString
                            = Cal2.Util.DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.AscRefValue,
                            iPJJG23_1989_TestData.ReferenceDecimalDigits);

                        roundTripIPConvertersSetPointData.AscUUTValue
                            = Math.Round((double)resultData.ResultInfo.Datas[i].Ups[j].Output, 7);
                        roundTripIPConvertersSetPointData.AscUUTValueString
                            = Cal2.Util.DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.AscUUTValue,
                            iPJJG23_1989_TestData.UUTDecimalDigits);

                        //从后往前
                        roundTripIPConvertersSetPointData.DescRefValue
                            = Math.Round((double)resultData.ResultInfo.Datas[i].Downs[calibrationNumber - j - 1].Input, 7);
                        roundTripIPConvertersSetPointData.DescRefValueString
                            = Cal2.Util.DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.DescRefValue,
                            iPJJG23_1989_TestData.ReferenceDecimalDigits);

                        // Like the descending reference value above, the descending UUT value
                        // reads Downs[calibrationNumber - j - 1]: with 4 points, j = 0 reads
                        // Downs[3] and j = 3 reads Downs[0].
                        roundTripIPConvertersSetPointData.DescUUTValue
                            = Math.Round((double)resultData.ResultInfo.Datas[i].Downs[calibrationNumber - j - 1].Output, 7);
                        roundTripIPConvertersSetPointData.DescUUTValueString
                            = Cal2.Util.DecimalDigitsRound.Round45(roundTripIPConvertersSetPointData.DescUUTValue,
                            iPJJG23_1989_TestData.UUTDecimalDigits);


                        // One record per point holds both directions, so the sequence has
                        // calibrationNumber entries for this cycle.
                        roundTripIPConvertersSetPointDataAscSequence.Add(roundTripIPConvertersSetPointData);

                    }
                    // With symmetric division the records still stay in ascending point order,
                    // because each one already carries its descending pair.
                    iPJJG23_1989_TestData.Profile.DivisionMethod
                        = CalibrationPointDivisionMethod.Symmetric;
                    for (int j = 0; j < roundTripIPConvertersSetPointDataAscSequence.Count; j++)
                    {
                        iPJJG23_1989_TestData.PressureData
                            .Add(roundTripIPConvertersSetPointDataAscSequence[j]);
                    }
                }


            }

            // The returned object holds loopNum cycles of round-trip records, and
            // calibrationRecord now holds the I/P converter profile.
            return iPJJG23_1989_TestData;

            #endregion
        }
    }
}
