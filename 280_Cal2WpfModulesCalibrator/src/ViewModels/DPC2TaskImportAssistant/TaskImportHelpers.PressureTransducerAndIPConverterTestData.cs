/*
 * Converts a DPC2 calibrator result (DITResultInfo) into the application's test-data objects for
 * two device kinds: pressure transducers and I/P converters. Both methods first build a
 * calibration profile from the instrument's test point list and repeat count. They then create the
 * test-data object from that profile and a global accuracy setting. Next they look up each
 * measured reading in the result list by repeat index, direction and exact set value. The pressure
 * method groups readings per set point into SetPointResult entries, recalculating each as cycles
 * are added; the I/P method appends flat per-cycle records to PressureData. The process mode
 * decides whether descending readings come from the device or are copied from ascending ones, and
 * which division method the profile gets.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// 任务导入帮助类
    /// </summary>
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 压力变送器任务导入方法

        /// <summary>
        /// 初始化压力变送器记录
        /// </summary>
        /// <param name="calibrationRecord">校准记录</param>
        /// <param name="instrumentResultData">校准器提供的记录</param>
        /// <param name="instrumentInfo">校准器提供的记录</param>
        internal PressureSensor_TestData Initialize_PressureTransducerTestData(CalibrationRecord calibrationRecord,
            DITResultInfo instrumentResultData, DIPressureSensor instrumentInfo)
        {
            // The profile mirrors the instrument's test setup; UUTInfo must be a PressureGaugeInfo
            // here, since Range is read through an as-cast.
            var pressureCalibrationProfile = new PressureCalibrationProfile();
            pressureCalibrationProfile.Range =
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            // Zero counts as a non-negative point, so set values -10, 0, 50, 100 give
            // SetPointNumber 3 and NegativeSetPointNumber 1.
            pressureCalibrationProfile.SetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0)
                    .Count();
            pressureCalibrationProfile.NegativeSetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0)
                    .Count();
            pressureCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (var tempIndex = 0;
                tempIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count;
                tempIndex++)
            {
                // Profile points are rounded with RoundDouble45 to 7 digits, while the result
                // matching below uses the unrounded SetValue from the test point list.
                var tempCalibrationPoint =
                    new CalibrationPointInfo(
                        DecimalDigitsRound.RoundDouble45(
                            instrumentResultData.TestInfo.ProcessSetting.TestPointList[tempIndex]
                                .SetValue,
                            7));
                // Sequence numbers are 1-based in test point list order, so the third test point
                // gets SequenceNumber 3.
                tempCalibrationPoint.SequenceNumber = tempIndex + 1;
                pressureCalibrationProfile.Points.Add(tempCalibrationPoint);
            }
            pressureCalibrationProfile.Cycles =
                instrumentResultData.TestInfo.ProcessSetting.Repeats;
            //创建测试数据
            var tempTestData = new PressureSensor_TestData(calibrationRecord.UUTInfo as PressureSensorInfo,
                pressureCalibrationProfile, GlobalParam.Instance.PressureSensor.Accuracy);
            // Emptied so that SetPointResult holds only the results built below, whatever the
            // constructor put there.
            tempTestData.SetPointResult.Clear();
            // tempDIStroke is false only when ProcessMode is DIStroke.Single; that case takes the
            // first branch, which reads both ascending and descending readings.
            var tempDIStroke = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Single ? false : true;
            var tempRepeatsNum = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // One SetPointFinalResult is built per test point, each holding one round-trip record
            // per repeat; 4 points with 3 repeats give 4 results of 3 records each.
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // The point's unit comes from the instrument's input range, not from the UUT info.
                var tempCalPointInfo = new CalibrationPointInfo();
                tempCalPointInfo.SequenceNumber = i + 1;
                tempCalPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                tempCalPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;

                var tempSetPointFinalResult = new PressureSensorSetPointFinalResult(tempTestData)
                {
                    CalibrationPoint = tempCalPointInfo
                };
                // All repeats and directions share one flat ResultPoints list, so every lookup
                // below filters it by RepeatIndex, direction and SetValue.
                DITResultProcessPointList tempResultData = instrumentResultData.ResultData.ProcessPointList;
                if (tempDIStroke == false)
                {
                    for (int j = 0; j < tempRepeatsNum; j++)
                    {
                        // RepeatIndex is compared with the 0-based loop counter j, while
                        // CycleIndex below stores j + 1.
                        var tempResult =
                            tempResultData.ResultPoints.Where(t => t.RepeatIndex == j)
                                .ToList();
                        // Matching uses exact double equality on SetValue and takes the first hit,
                        // so a duplicated set value in the test point list pairs with the same
                        // reading each time.
                        var tempAscData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Ascending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        var tempDescData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Descending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        // Both readings are passed to Initialize_ProgressPointData before their
                        // InputValue and OutputValue are copied.
                        Initialize_ProgressPointData(tempAscData);
                        Initialize_ProgressPointData(tempDescData);
                        // The two null constructor arguments are filled in through the property
                        // assignments that follow.
                        var tempPressureSensorRoundtripData = new RoundTripPressureSensorSetPointData(tempTestData,
                            null, null)
                        {
                            SequenceNumber = i + 1,
                            CycleIndex = j + 1,
                            CalibrationPoint = tempCalPointInfo
                        };

                        // The nominal value is the UUT's PressureToEMF conversion of the set
                        // point, so UUTInfo must also be a PressureSensorInfo.
                        tempPressureSensorRoundtripData.NominalValue =
                            (calibrationRecord.UUTInfo as PressureSensorInfo).PressureToEMF(
                                tempCalPointInfo.SetPoint);
                        // InputValue is stored as the reference value and OutputValue as the UUT
                        // value; each string copy is rounded to the test data's reference or UUT
                        // digit count.
                        tempPressureSensorRoundtripData.AscRefValue = tempAscData.InputValue;
                        tempPressureSensorRoundtripData.AscRefValueString =
                            tempAscData.InputValue.Round(tempTestData.ReferenceDecimalDigits);
                        tempPressureSensorRoundtripData.AscUUTValue = tempAscData.OutputValue;
                        tempPressureSensorRoundtripData.AscUUTValueString =
                            tempAscData.OutputValue.Round(tempTestData.UUTDecimalDigits);
                        tempPressureSensorRoundtripData.DescRefValue = tempDescData.InputValue;
                        tempPressureSensorRoundtripData.DescRefValueString =
                            tempDescData.InputValue.Round(tempTestData.ReferenceDecimalDigits);
                        tempPressureSensorRoundtripData.DescUUTValue = tempDescData.OutputValue;
                        tempPressureSensorRoundtripData.DescUUTValueString =
                            tempDescData.OutputValue.Round(tempTestData.UUTDecimalDigits);
                        tempSetPointFinalResult.SetPointDataList.Add(tempPressureSensorRoundtripData);
                        // Calculate runs after each cycle is added, so the result reflects all
                        // cycles added so far and is final once the last repeat is in.
                        tempSetPointFinalResult.Calculate();
                    }
                    // Set again on every test point with the same value; if the test point list is
                    // empty, the division method is never set.
                    tempTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    tempTestData.SetPointResult.Add(tempSetPointFinalResult);
                }
                else         //单向校准
                {
                    // Any mode other than Single takes this branch, which reads only ascending
                    // readings.
                    for (int j = 0; j < tempRepeatsNum; j++)
                    {
                        var tempResult =
                            tempResultData.ResultPoints.Where(t => t.RepeatIndex == j)
                                .ToList();
                        var tempAscData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Ascending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        // No descending reading is looked up; the ascending reading alone feeds
                        // both directions.
                        Initialize_ProgressPointData(tempAscData);
                        var tempPressureSensorRoundtripData = new RoundTripPressureSensorSetPointData(tempTestData,
                            null, null)
                        {
                            SequenceNumber = i + 1,
                            CycleIndex = j + 1,
                            CalibrationPoint = tempCalPointInfo
                        };

                        tempPressureSensorRoundtripData.NominalValue =
                            (calibrationRecord.UUTInfo as PressureSensorInfo).PressureToEMF(
                                tempCalPointInfo.SetPoint);
                        tempPressureSensorRoundtripData.AscRefValue = tempAscData.InputValue;
                        tempPressureSensorRoundtripData.AscRefValueString =
                            tempAscData.InputValue.Round(tempTestData.ReferenceDecimalDigits);
                        tempPressureSensorRoundtripData.AscUUTValue = tempAscData.OutputValue;
                        tempPressureSensorRoundtripData.AscUUTValueString =
                            tempAscData.OutputValue.Round(tempTestData.UUTDecimalDigits);
                        // The descending fields copy the ascending reading, so ascending and
                        // descending values are identical in this mode.
                        tempPressureSensorRoundtripData.DescRefValue = tempAscData.InputValue;
                        tempPressureSensorRoundtripData.DescRefValueString =
                            tempAscData.InputValue.Round(tempTestData.ReferenceDecimalDigits);
                        tempPressureSensorRoundtripData.DescUUTValue = tempAscData.OutputValue;
                        tempPressureSensorRoundtripData.DescUUTValueString =
                            tempAscData.OutputValue.Round(tempTestData.UUTDecimalDigits);
                        tempSetPointFinalResult.SetPointDataList.Add(tempPressureSensorRoundtripData);
                        tempSetPointFinalResult.Calculate();
                    }
                    // OneWay marks the profile as one-directional, matching the copied descending
                    // values.
                    tempTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    tempTestData.SetPointResult.Add(tempSetPointFinalResult);
                }
            }

            #region 数据处理
            
            //数据排序
            Cal2.Core.Services.SequencingService.SetCollectionSequence(tempTestData.SetPointResult);
            #endregion
            // The set-point results were passed to SequencingService.SetCollectionSequence just
            // before this return, after every point had been added.
            return tempTestData;
        }
        #endregion

        #region I/P转换器任务导入
        /// <summary>
        /// 初始化I/P转换器记录
        /// </summary>
        /// <param name="calibrationRecord">校准记录</param>
        /// <param name="instrumentResultData">校准器提供的记录</param>
        /// <param name="instrumentInfo">校准器提供的记录</param>
        internal JJG23_1989_TestData Initialize_IPConverterTestData(CalibrationRecord calibrationRecord,
            DITResultInfo instrumentResultData, DIIPConverter instrumentInfo)
        {
            var tempAscRefData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // The profile is built the same way as for the pressure transducer, with the same
            // PressureGaugeInfo cast for Range and the same set-point counts.
            var pressureCalibrationProfile = new IPConvertersCalibrationProfile();
            pressureCalibrationProfile.Range =
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            pressureCalibrationProfile.SetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0)
                    .Count();
            pressureCalibrationProfile.NegativeSetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0)
                    .Count();
            pressureCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (var tempIndex = 0;
                tempIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count;
                tempIndex++)
            {
                var tempCalibrationPoint =
                    new CalibrationPointInfo(
                        DecimalDigitsRound.RoundDouble45(
                            instrumentResultData.TestInfo.ProcessSetting.TestPointList[tempIndex]
                                .SetValue,
                            7));
                tempCalibrationPoint.SequenceNumber = tempIndex + 1;
                pressureCalibrationProfile.Points.Add(tempCalibrationPoint);
            }
            pressureCalibrationProfile.Cycles =
                instrumentResultData.TestInfo.ProcessSetting.Repeats;
            //创建测试数据
            var tempTestData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo,
                pressureCalibrationProfile, GlobalParam.Instance.IPConverters.Accuracy);
            // PressureData starts empty and receives the flat records in repeat-major order.
            tempTestData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();

            var tempDIStroke = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Single ? false : true;
            var tempRepeatsNum = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // Unlike the pressure method, repeats form the outer loop here, so 3 points and 2
            // repeats yield 6 records: all points of repeat 0, then all points of repeat 1.
            for (int i = 0; i < tempRepeatsNum; i++)
            {
                // A fresh buffer per repeat collects that repeat's records before they are
                // appended to PressureData.
                tempAscRefData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                DITResultProcessPointList tempResultData = instrumentResultData.ResultData.ProcessPointList;
                // Readings are filtered to the current repeat once, and then searched per set
                // point in the inner loop.
                var tempResult =
                    tempResultData.ResultPoints.Where(t => t.RepeatIndex == i)
                        .ToList();
                // As in the pressure method, the Single mode reads both directions and the other
                // modes read only ascending readings.
                if (tempDIStroke == false)
                {
                    for (int j = 0; j < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; j++)
                    {
                        var tempCalPointInfo = new CalibrationPointInfo();
                        tempCalPointInfo.SequenceNumber = j + 1;
                        tempCalPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        tempCalPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[j].SetValue;
                        // Exact double equality on SetValue selects the first matching ascending
                        // reading for this repeat.
                        var tempAscData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Ascending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        var tempDescData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Descending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        Initialize_ProgressPointData(tempAscData);
                        Initialize_ProgressPointData(tempDescData);

                        // CycleIndex takes the 0-based repeat counter directly, so the first
                        // repeat is stored as 0, not 1 as in the pressure method.
                        var tempRoundtripData = new RoundTripIPConvertersSetPointData()
                        {
                            TestData = tempTestData,
                            SequenceNumber = j + 1,
                            CycleIndex = i,
                            CalibrationPoint = tempCalPointInfo,
                            AscRefValue = tempAscData.InputValue,
                            AscUUTValue = tempAscData.OutputValue,
                            DescRefValue = tempDescData.InputValue,
                            DescUUTValue = tempDescData.OutputValue
                        };
                        tempAscRefData.Add(tempRoundtripData);
                    }
                    // Set on every repeat with the same value; with zero repeats the division
                    // method keeps whatever the profile held.
                    tempTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    // The buffered records are appended in test point order, keeping PressureData
                    // repeat-major.
                    for (int j = 0; j < tempAscRefData.Count; j++)
                    {
                        tempTestData.PressureData.Add(tempAscRefData[j]);
                    }
                }
                else
                {
                    for (int j = 0; j < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; j++)
                    {
                        var tempCalPointInfo = new CalibrationPointInfo();
                        tempCalPointInfo.SequenceNumber = j + 1;
                        tempCalPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        tempCalPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[j].SetValue;
                        var tempAscData =
                            tempResult.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.Ascending &&
                                    t.SetValue == tempCalPointInfo.SetPoint)
                                .FirstOrDefault();
                        // Only the ascending reading is looked up and passed to
                        // Initialize_ProgressPointData in this mode.
                        Initialize_ProgressPointData(tempAscData);

                        var tempRoundtripData = new RoundTripIPConvertersSetPointData()
                        {
                            TestData = tempTestData,
                            SequenceNumber = j + 1,
                            CycleIndex = i,
                            CalibrationPoint = tempCalPointInfo,
                            AscRefValue = tempAscData.InputValue,
                            AscUUTValue = tempAscData.OutputValue
                        };
                        // Outside ISO17025 the descending fields mirror the ascending reading;
                        // under ISO17025 they keep whatever the object initializer left them at.
                        if (calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                        {
                            tempRoundtripData.DescRefValue = tempAscData.InputValue;
                            tempRoundtripData.DescUUTValue = tempAscData.OutputValue;
                        }
                        tempAscRefData.Add(tempRoundtripData);
                    }
                    // OneWay is applied in this branch, matching the single-direction readings.
                    tempTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int j = 0; j < tempAscRefData.Count; j++)
                    {
                        tempTestData.PressureData.Add(tempAscRefData[j]);
                    }
                }
            }
            // No Calculate or sequencing call is made here; the records are returned in the order
            // they were appended.
            return tempTestData;
        }
        #endregion

    }
}
