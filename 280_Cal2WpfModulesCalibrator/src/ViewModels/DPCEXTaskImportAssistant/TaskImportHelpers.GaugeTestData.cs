/*
 * Converts a scanned DPCEX task and its returned results into test data for a precision pressure
 * gauge or a digital pressure gauge, with one method for each. Both methods take the same path.
 * They copy the date, temperature and humidity into the calibration record and build a pressure
 * profile of set points and cycles. They store that profile on the record's test configuration and
 * build the test data from it. Then, for each cycle, they create a pair of entries for each set
 * point from the up and down readings and append them to the test data's SourcePressureData. The
 * record passed in is changed in place.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Selbera.Comm.Devices.DPCEX;
using System;
using System.Collections.ObjectModel;
using Cal2.Util;
using Selbera.Comm.Devices.DPC2;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// 将扫描得到的任务写入精密压力表试验数据
        /// </summary>
        internal PrecisePressureGauge_TestData Initialize_PrecisePressureGaugeTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // DateTime.Parse reads the device's date text in the current culture and throws if it
            // cannot be parsed, so a bad date stops the import before any other field of the
            // record is touched.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            // The received date is set to null, so any value already on the record is dropped.
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // Temperature and humidity are stored as their ToString text, and the temperature unit
            // is fixed to Celsius whatever the device reports.
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString() ;
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            var profile = new PressureCalibrationProfile();
            // The as-cast gives null when the record's UUTInfo is not a
            // PrecisionPressureGaugeInfo, and reading Range then throws, so callers must pass a
            // record for the matching gauge type.
            profile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
            profile.IsTapping = false;

            // calibrationNum is cast to int, and runInfo.Lists must hold at least that many set
            // points or the indexing below fails.
            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < profile.SetPointNumber; i++)
            {
                // Each profile point is the device set point rounded to 7 decimals by
                // RoundDouble45, numbered from 1 in the order of Lists.
                CalibrationPointInfo point = new CalibrationPointInfo(resultData.ResultInfo.runInfo.Lists[i].RoundDouble45(7));
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;

            // The profile is stored on the record before the test data is created from it, so both
            // are built on the same set points and cycle count.
            calibrationRecord.TestConfiguration.Profile = profile;

            // The accuracy comes from the global precision gauge settings, not from the scanned
            // task.
            PrecisePressureGauge_TestData resultDTO = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            // These lists hold one cycle's up-stroke entries and their paired down-stroke entries;
            // new lists are made at the start of each cycle.
            ObservableCollection<DialPressureGaugeSetPointData> upAndDownPressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> upAndDownPressureData2 = new ObservableCollection<DialPressureGaugeSetPointData>();
            int loopNum = (int)resultData.ResultInfo.runInfo.loopNum;
            int calNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            // When loopNum is 0, nothing is appended to SourcePressureData and DivisionMethod is
            // left as the test data set it.
            for (int i = 0; i < loopNum; i++)
            {
                ///往复加载在此实现--由外而内个数：流程走向-单位-结果列
                upAndDownPressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
                upAndDownPressureData2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                for (int j = 0; j < calNumber; j++)
                {
                    // A new point is made for each set point in each cycle, and both entries of
                    // the pair refer to this same object.
                    CalibrationPointInfo calibrationPointDTO = new CalibrationPointInfo();
                    calibrationPointDTO.SequenceNumber = j + 1;
                    // The unit is taken from the scanned instrument's input range text, parsed,
                    // and passed through UnitConversion, then stored as its symbol.
                    calibrationPointDTO.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                    // Math.Round rounds half to even by default, and the value is then passed
                    // through RoundDouble45 to 7 places, the same rounding the profile points get.
                    calibrationPointDTO.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j],7);
                    calibrationPointDTO.SetPoint = calibrationPointDTO.SetPoint.RoundDouble45(7);

                    DialPressureGaugeSetPointData unPressureEntry = new DialPressureGaugeSetPointData(resultDTO, calibrationPointDTO);
                    DialPressureGaugeSetPointData unPressureEntry2 = new DialPressureGaugeSetPointData(resultDTO, calibrationPointDTO);
                    unPressureEntry.SequenceNumber = j + 1;
                    // With calNumber 5, up entries are numbered 1 to 5 and the down entry for
                    // point j gets 10 − j. So j = 4 gets 6 and j = 0 gets 10, numbering the down
                    // stroke from the top set point back to the bottom.
                    unPressureEntry2.SequenceNumber = 2 * calNumber - j;
                    unPressureEntry.CycleIndex =i + 1;
                    unPressureEntry2.CycleIndex =  i + 1;

                    // Both entries take their data digits from the instrument input range's
                    // decimals.
                    unPressureEntry.DataDigits = scanedTask.Instrument.inputRange.Decimals;
                    unPressureEntry2.DataDigits = scanedTask.Instrument.inputRange.Decimals;
                    // This sets CalibrationPoint again to the same object already given to the
                    // constructor.
                    unPressureEntry.CalibrationPoint = calibrationPointDTO;
                    unPressureEntry2.CalibrationPoint = calibrationPointDTO;
                    // In one-way mode only Ups is read, and the second entry copies the same
                    // reading, so both entries of the pair hold identical values.
                    if (resultData.ResultInfo.runInfo.Mode == LoopMode.OneWayLoop)
                    {
                        TPoint upDatass = resultData.ResultInfo.Datas[i].Ups[j];
                        unPressureEntry.RefValue = (double)upDatass.Input;
                        // The numeric value keeps full precision, while its text is rounded with
                        // Round45 to the test data's reference decimal digits.
                        unPressureEntry.RefValueString = DecimalDigitsRound.Round45(unPressureEntry.RefValue, resultDTO.ReferenceDecimalDigits);
                        unPressureEntry2.RefValue = (double)upDatass.Input;
                        unPressureEntry2.RefValueString = DecimalDigitsRound.Round45(unPressureEntry2.RefValue, resultDTO.ReferenceDecimalDigits);
                        //未施加振动下不考虑示值正向和反向
                        unPressureEntry.NotTappedUUTValue = (double)upDatass.Output;
                        // UUT readings are rounded to the UUT's decimal digits, not to the
                        // reference's.
                        unPressureEntry.NotTappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry.NotTappedUUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.NotTappedUUTValue = (double)upDatass.Output;
                        unPressureEntry2.NotTappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.NotTappedUUTValue, resultDTO.UUTDecimalDigits);
                        //始终以正向示值作为结果
                        unPressureEntry.TappedUUTValue = (double)upDatass.Output;
                        unPressureEntry.TappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry.TappedUUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.TappedUUTValue = (double)upDatass.Output;
                        unPressureEntry2.TappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.TappedUUTValue, resultDTO.UUTDecimalDigits);



                    }
                    else
                    {
                        //对于往复加载模式，由外而内包含：1.正反向标准器示值，2.正反向被校表回程无振动下示值，3.被校表受振动影响示值

                        TPoint upDatass = resultData.ResultInfo.Datas[i].Ups[j];
                        // Downs is indexed in reverse, so set point j pairs with Downs[calNumber −
                        // j − 1]. With 5 points, j = 0 reads Downs[4] and j = 4 reads Downs[0],
                        // which treats Downs as ordered from the highest set point down.
                        TPoint downDatass = resultData.ResultInfo.Datas[i].Downs[calNumber - j - 1];
                        unPressureEntry.RefValue = (double)upDatass.Input;
                        unPressureEntry.RefValueString = DecimalDigitsRound.Round45(unPressureEntry.RefValue, resultDTO.ReferenceDecimalDigits);
                        // The down entry takes both its reference and UUT values from the down
                        // reading, while the up entry keeps the up reading.
                        unPressureEntry2.RefValue = (double)downDatass.Input;
                        unPressureEntry2.RefValueString = DecimalDigitsRound.Round45(unPressureEntry2.RefValue, resultDTO.ReferenceDecimalDigits);
                        unPressureEntry.NotTappedUUTValue = (double)upDatass.Output;
                        unPressureEntry.NotTappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry.NotTappedUUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.NotTappedUUTValue = (double)downDatass.Output;
                        unPressureEntry2.NotTappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.NotTappedUUTValue, resultDTO.UUTDecimalDigits);


                        // With tapping off, the tapped values repeat the not-tapped outputs of
                        // each stroke.
                        unPressureEntry.TappedUUTValue = (double)upDatass.Output;
                        unPressureEntry.TappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry.TappedUUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.TappedUUTValue = (double)downDatass.Output;
                        unPressureEntry2.TappedUUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.TappedUUTValue, resultDTO.UUTDecimalDigits);

                    }
                    // Entries go in ascending set-point order in both lists; the down list is
                    // reversed only when it is appended below.
                    upAndDownPressureData.Add(unPressureEntry);
                    upAndDownPressureData2.Add(unPressureEntry2);
                }

                // 单向 ISO17025情况--正行程
                if (resultData.ResultInfo.runInfo.Mode == LoopMode.OneWayLoop && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // This is assigned on every cycle, but the condition does not change between
                    // cycles, so each assignment sets the same value.
                    resultDTO.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int j = 0; j < upAndDownPressureData.Count; j++)
                    {
                        resultDTO.SourcePressureData.Add(upAndDownPressureData[j]);
                    }
                }
                else//往复 正反行程拆分点
                {
                    resultDTO.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int j = 0; j < upAndDownPressureData.Count; j++)
                    {
                        resultDTO.SourcePressureData.Add(upAndDownPressureData[j]);
                    }
                    // The down list is appended from its last item back, so with 5 points this
                    // adds sequence numbers 6, 7, 8, 9, 10. Each cycle's block in
                    // SourcePressureData then runs 1 to 10 in order, and the blocks follow cycle
                    // order.
                    for (int j = upAndDownPressureData2.Count - 1; j > -1; j--)
                    {
                        resultDTO.SourcePressureData.Add(upAndDownPressureData2[j]);
                    }

                }
            }
            // The returned test data is built on the same profile object that was stored on the
            // record.
            return resultDTO ?? null;
        }

        /// <summary>
        /// 将扫描得到的任务写入数字压力计试验数据
        /// </summary>
        internal DigitalPressureGauge_TestData Initialize_PressureDigitalGaugeTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // This fills the same calibration fields as the precision gauge path and fails the
            // same way on an unparsable date.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            var profile = new PressureCalibrationProfile();
            // The record's UUTInfo must be a DigitalPressureGaugeInfo, otherwise the as-cast gives
            // null and reading Range throws.
            profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
            profile.IsTapping = false;

            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < profile.SetPointNumber; i++)
            {
                // Profile points are built the same way as for the precision gauge: rounded to 7
                // decimals and numbered from 1.
                CalibrationPointInfo point = new CalibrationPointInfo(resultData.ResultInfo.runInfo.Lists[i].RoundDouble45(7));
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;

            calibrationRecord.TestConfiguration.Profile = profile;

            // The accuracy is read from the global digital gauge settings, not from the scanned
            // task.
            DigitalPressureGauge_TestData resultDTO = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            // Unlike the precision gauge path, these two lists are kept for the whole method and
            // emptied at the start of each cycle.
            ObservableCollection<DigitalPressureGaugeSetPointData> upPressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            ObservableCollection<DigitalPressureGaugeSetPointData> downPressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            int loopNum = (int)resultData.ResultInfo.runInfo.loopNum;
            int calNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;

            for (int i = 0; i < loopNum; i++)
            {
                ///往复加载在此实现--由外而内个数：流程走向-单位-结果列
                upPressureData.Clear();
                downPressureData.Clear();
                for (int j = 0; j < calNumber; j++)
                {
                    CalibrationPointInfo calibrationPointDTO = new CalibrationPointInfo();
                    calibrationPointDTO.SequenceNumber = j + 1;
                    // Unit and set point are derived exactly as for the precision gauge entries.
                    calibrationPointDTO.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                    calibrationPointDTO.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j],7);
                    calibrationPointDTO.SetPoint = calibrationPointDTO.SetPoint.RoundDouble45(7);

                    DigitalPressureGaugeSetPointData unPressureEntry = new DigitalPressureGaugeSetPointData(resultDTO, calibrationPointDTO);
                    DigitalPressureGaugeSetPointData unPressureEntry2 = new DigitalPressureGaugeSetPointData(resultDTO, calibrationPointDTO);
                    unPressureEntry.SequenceNumber = j + 1;
                    // The down entry for point j gets 2·calNumber − j, so the down stroke is
                    // numbered from calNumber + 1 at the top set point to 2·calNumber at the first
                    // one.
                    unPressureEntry2.SequenceNumber = 2 * calNumber - j;
                    unPressureEntry.CycleIndex = i + 1;
                    unPressureEntry2.CycleIndex = i + 1;
                    unPressureEntry.CalibrationPoint = calibrationPointDTO;
                    unPressureEntry2.CalibrationPoint = calibrationPointDTO;

                    // A digital gauge entry has a single UUT value rather than tapped and
                    // not-tapped readings, so each stroke needs only one output field.
                    if (resultData.ResultInfo.runInfo.Mode == LoopMode.OneWayLoop)
                    {
                        TPoint upDatass = resultData.ResultInfo.Datas[i].Ups[j];
                        unPressureEntry.RefValue = (double)upDatass.Input;
                        unPressureEntry.RefValueString = DecimalDigitsRound.Round45(unPressureEntry.RefValue, resultDTO.ReferenceDecimalDigits);
                        unPressureEntry2.RefValue = (double)upDatass.Input;
                        unPressureEntry2.RefValueString = DecimalDigitsRound.Round45(unPressureEntry2.RefValue, resultDTO.ReferenceDecimalDigits);

                        unPressureEntry.UUTValue = (double)upDatass.Output;
                        unPressureEntry.UUTValueString = DecimalDigitsRound.Round45(unPressureEntry.UUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.UUTValue = (double)upDatass.Output;
                        unPressureEntry2.UUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.UUTValue, resultDTO.UUTDecimalDigits);



                    }
                    else
                    {
                        //对于往复加载模式，由外而内包含：1.正反向标准器示值，2.正反向被校表回程无振动下示值，3.被校表受振动影响示值

                        TPoint upDatass = resultData.ResultInfo.Datas[i].Ups[j];
                        // Downs is read in reverse, as in the precision gauge path, so set point j
                        // pairs with the down reading recorded at the same pressure.
                        TPoint downDatass = resultData.ResultInfo.Datas[i].Downs[calNumber - j - 1];
                        unPressureEntry.RefValue = (double)upDatass.Input;
                        unPressureEntry.RefValueString = DecimalDigitsRound.Round45(unPressureEntry.RefValue, resultDTO.ReferenceDecimalDigits);
                        unPressureEntry2.RefValue = (double)downDatass.Input;
                        unPressureEntry2.RefValueString = DecimalDigitsRound.Round45(unPressureEntry2.RefValue, resultDTO.ReferenceDecimalDigits);
                        // The up entry keeps the up reading and the down entry keeps the down
                        // reading for both reference and UUT values.
                        unPressureEntry.UUTValue = (double)upDatass.Output;
                        unPressureEntry.UUTValueString = DecimalDigitsRound.Round45(unPressureEntry.UUTValue, resultDTO.UUTDecimalDigits);
                        unPressureEntry2.UUTValue = (double)downDatass.Output;
                        unPressureEntry2.UUTValueString = DecimalDigitsRound.Round45(unPressureEntry2.UUTValue, resultDTO.UUTDecimalDigits);

                    }
                    upPressureData.Add(unPressureEntry);
                    downPressureData.Add(unPressureEntry2);
               
                }
                // Only one-way mode under ISO17025 keeps the up entries alone; every other case
                // appends both halves in symmetric order.
                if (resultData.ResultInfo.runInfo.Mode == LoopMode.OneWayLoop && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    resultDTO.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int j = 0; j < upPressureData.Count; j++)
                    {
                        resultDTO.SourcePressureData.Add(upPressureData[j]);
                    }
                }
                else//往复 正反行程拆分点
                {
                    resultDTO.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int j = 0; j < upPressureData.Count; j++)
                    {
                        resultDTO.SourcePressureData.Add(upPressureData[j]);
                    }
                    // Appending the down list backwards puts each cycle's entries in ascending
                    // sequence number, going up the set points and then back down.
                    for (int j = downPressureData.Count - 1; j > -1; j--)
                    {
                        resultDTO.SourcePressureData.Add(downPressureData[j]);
                    }
                }
                
                
                
            }
            // The test data returns with one block of entries per cycle appended, in cycle order.
            return resultDTO ?? null;
        }
    }
}
