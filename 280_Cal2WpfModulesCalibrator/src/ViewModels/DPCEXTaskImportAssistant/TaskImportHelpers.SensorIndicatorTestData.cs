/*
 * Turns a finished DPCEX task result into calibration data for two instrument kinds: pressure
 * sensors and temperature digital indicators. Each method first writes the date, temperature and
 * humidity from userMsg onto the calibration record. It then builds a profile whose points come
 * from runInfo.Lists and whose cycle count comes from loopNum, and stores that profile in the
 * record's test configuration. Next it creates the test data and fills one result per calibration
 * point, with one entry per cycle, from Datas[cycle].Ups and Downs. The loop mode decides whether
 * descending readings are read backwards from Downs or simply repeat Ups; the record is changed in
 * place and the new test data is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// 任务导入视图模型
    /// </summary>
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        #region 压力传感器
        /// <summary>
        /// 压力传感器 任务导入初始化数据函数
        /// </summary>
        /// <param name="scanedTask">任务对象</param>
        /// <param name="resultData">返回数据对象</param>
        /// <param name="calibrationRecord">校准记录</param>
        /// <returns></returns>
        internal DomainModel.Calibration.TestData.PressureSensor_TestData Initialize_PressureSensorTestData(ScanedTask scanedTask, TaskResultInfo resultData, DomainModel.Calibration.CalibrationRecord calibrationRecord)
        {
            #region 初始化校准信息
            // DateTime.Parse throws if userMsg.Date is not a parseable date string, so nothing
            // below runs for such a task.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);     //校准日期
            calibrationRecord.CalibrationInfo.ReceivedDate = null;    //接收日期
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();    //校准温度
            // The temperature is stored as the Celsius display text, so the imported temperature
            // value is taken to be in Celsius.
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();    //校准湿度
            #endregion 初始化校准信息

            #region 初始化压力传感器校准规程

            DomainModel.Calibration.Profiles.PressureCalibrationProfile pressureprofile = new DomainModel.Calibration.Profiles.PressureCalibrationProfile();
            // UUTInfo must already be a PressureSensorInfo; otherwise the as-cast yields null and
            // reading Range throws a NullReferenceException.
            pressureprofile.Range = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureSensorInfo).Range;

            #endregion 初始化压力传感器校准规程

            #region 初始化测试配置参数
            pressureprofile.IsTapping = false;//是否是敲击
            // calibrationNum is cast to int and drives the loop below, so runInfo.Lists must hold
            // at least that many values; for example, calibrationNum 5 gives points with sequence
            // numbers 1 to 5.
            pressureprofile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;//校准点数
            pressureprofile.Points = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

            for (int i = 0; i < pressureprofile.SetPointNumber; i++)
            {
                //校准点
                DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7));
                point.SequenceNumber = i + 1;
                pressureprofile.Points.Add(point);
            }
            // loopNum sets the number of cycles, and the same value limits the cycle loop when the
            // results are filled below.
            pressureprofile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;//循环数
            #endregion 初始化测试配置参数
            // The profile is stored on the record before the test data is built from it, so the
            // record and the test data share one profile object.
            calibrationRecord.TestConfiguration.Profile = pressureprofile;

            // This is the same PressureSensorInfo cast as above, and the accuracy comes from the
            // global PressureTransmitter parameters rather than from the task.
            DomainModel.Calibration.TestData.PressureSensor_TestData testData = new DomainModel.Calibration.TestData.PressureSensor_TestData(calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureSensorInfo,
                                                                                pressureprofile,
                                                                           DomainModel.TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);

            #region 初始化校准结果
            //先清空所有的测试结果
            testData.SetPointResult.Clear();

            //循环数
            int circle = (int)resultData.ResultInfo.runInfo.loopNum;
            //校准点个数
            int pointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            //每个校准点数据
            for (int i = 0; i < pointNumber; i++)
            {
                #region 校准点
                //校准点对象
                DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                // These result-side points are new objects, separate from the profile points, and
                // get the same 1-based sequence numbers.
                point.SequenceNumber = i + 1;
                // The unit is parsed from the scanned task's input range and passed through
                // UnitConversion, and only its symbol is kept.
                point.Unit = UnitConversion(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                // Math.Round defaults to midpoint-to-even; RoundDouble45 on the next line then
                // rounds the value again to 7 digits.
                point.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);//升降循环的值
                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                #endregion 校准点

                #region 标准值 仪器值

                // One final result is built per calibration point and collects one set-point entry
                // per cycle.
                DomainModel.Calibration.SetPointData.PressureSensorSetPointFinalResult tempSetpointResult = new DomainModel.Calibration.SetPointData.PressureSensorSetPointFinalResult(testData);
                tempSetpointResult.CalibrationPoint = point;

                //单向模式
                if (resultData.ResultInfo.runInfo.Mode==Selbera.Comm.Devices.DPCEX.LoopMode.OneWay)
                {
                    #region 1.设定值指数据:AscRefOriValue,AscOriUUTValue,DescRefOriValue,DescOriUUTValue
                        
                    for (int j = 0; j < circle; j++)
                  {
                      // The two null arguments leave the constructor's extra inputs unset, and
                      // every field used later is assigned explicitly below.
                      DomainModel.Calibration.SetPointData.RoundTripPressureSensorSetPointData singleSetPoint = new DomainModel.Calibration.SetPointData.RoundTripPressureSensorSetPointData(testData, null, null);               
                      singleSetPoint.SequenceNumber = i + 1;
                        singleSetPoint.CycleIndex = j + 1;
                        singleSetPoint.CalibrationPoint = point;

                        // The nominal value is the set point converted by the sensor's own
                        // PressureToEMF mapping, not a value read from the task.
                        singleSetPoint.NominalValue = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureSensorInfo).PressureToEMF(point.SetPoint);
                        // Datas is indexed by cycle j and Ups by point i, so Datas needs at least
                        // circle entries and each Ups list needs at least pointNumber readings.
                        singleSetPoint.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        singleSetPoint.AscRefValueString = DecimalDigitsRound.Round45(singleSetPoint.AscRefValue, testData.ReferenceDecimalDigits);
                        singleSetPoint.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        singleSetPoint.AscUUTValueString = DecimalDigitsRound.Round45(singleSetPoint.AscUUTValue, testData.UUTDecimalDigits);
                        // In one-way mode there is no down sweep, so the descending fields receive
                        // the same Ups reading as the ascending ones.
                        singleSetPoint.DescRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        singleSetPoint.DescRefValueString = DecimalDigitsRound.Round45(singleSetPoint.DescRefValue, testData.ReferenceDecimalDigits);
                        singleSetPoint.DescUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        singleSetPoint.DescUUTValueString = DecimalDigitsRound.Round45(singleSetPoint.DescUUTValue, testData.UUTDecimalDigits);

                        
                        tempSetpointResult.SetPointDataList.Add(singleSetPoint);

                        // Calculate runs after each cycle is added, so once the last cycle is in
                        // place the result reflects all cycles.
                        tempSetpointResult.Calculate();
                    }

                    #endregion 1.设定值指数据

                  


                    // The mode does not change between points, so every iteration writes the same
                    // OneWay value onto the shared profile.
                    testData.Profile.DivisionMethod=CalibrationPointDivisionMethod.OneWay;

                }
                else//升降模式
                {
                    #region 初始化设定值指数据:AscRefOriValue,AscOriUUTValue,DescRefOriValue,DescOriUUTValue

                    for (int j = 0; j < circle; j++)
                    {
                        // This is the same per-cycle entry as in the one-way branch; only the
                        // descending fields differ.
                        DomainModel.Calibration.SetPointData.RoundTripPressureSensorSetPointData singleSetPoint = new DomainModel.Calibration.SetPointData.RoundTripPressureSensorSetPointData(testData, null, null);
                        singleSetPoint.SequenceNumber = i + 1;
                        singleSetPoint.CycleIndex = j + 1;
                        singleSetPoint.CalibrationPoint = point;
                        singleSetPoint.NominalValue = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureSensorInfo).PressureToEMF(point.SetPoint);
                        singleSetPoint.AscRefValue = resultData.ResultInfo.Datas[j].Ups[i].Input;
                        singleSetPoint.AscRefValueString = DecimalDigitsRound.Round45(singleSetPoint.AscRefValue, testData.ReferenceDecimalDigits);
                        singleSetPoint.AscUUTValue = resultData.ResultInfo.Datas[j].Ups[i].Output;
                        singleSetPoint.AscUUTValueString = DecimalDigitsRound.Round45(singleSetPoint.AscUUTValue, testData.UUTDecimalDigits);
                        // For up-and-down runs, Downs is read from its far end, since the down
                        // sweep runs from the highest point to the lowest.
                        // Unlike the indicator path, nothing here checks for a missing or empty
                        // Downs list.
                        singleSetPoint.DescRefValue = resultData.ResultInfo.Datas[j].Downs[pointNumber - i - 1].Input;
                        singleSetPoint.DescRefValueString = DecimalDigitsRound.Round45(singleSetPoint.DescRefValue, testData.ReferenceDecimalDigits);
                        singleSetPoint.DescUUTValue = resultData.ResultInfo.Datas[j].Downs[pointNumber - i - 1].Output;
                        singleSetPoint.DescUUTValueString = DecimalDigitsRound.Round45(singleSetPoint.DescUUTValue, testData.UUTDecimalDigits);

                        //添加到数据
                        tempSetpointResult.SetPointDataList.Add(singleSetPoint);

                        tempSetpointResult.Calculate();
                    }
                    #endregion 初始化设定值指数据
                    // Up-and-down runs mark the shared profile as Symmetric, which overrides
                    // whatever the profile held before.
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                }
                #endregion 标准值 仪器值
                // Each point's result is added only after all of its cycles have been added and
                // calculated.
                testData.SetPointResult.Add(tempSetpointResult);
            }
            // Sequencing is applied once, after every point result is present in SetPointResult.
            SequencingService.SetCollectionSequence(testData.SetPointResult);
            #endregion 初始化校准结果

            // The caller receives the test data, and the record has already been updated with the
            // environment fields and the profile.
            return testData;
        }
        #endregion 压力传感器

        #region  温度数字指示

        /// <summary>
        /// 数字指示仪 任务导入初始化数据函数
        /// </summary>
        /// <param name="scanedTask">任务对象</param>
        /// <param name="resultData">返回数据对象</param>
        /// <param name="calibrationRecord">校准记录</param>
        /// <returns></returns>
        internal DomainModel.Calibration.TestData.ProcessNew.Pro_DigitalIndicator_TestData Initialize_TemperatureIndicatorTestData(ScanedTask scanedTask, TaskResultInfo resultData, DomainModel.Calibration.CalibrationRecord calibrationRecord)
        {
            #region 初始化校准信息
            // The environment fields are filled exactly as in the pressure sensor method,
            // including the Celsius temperature unit.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);     //校准日期
            calibrationRecord.CalibrationInfo.ReceivedDate = null;    //接收日期
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();    //校准温度
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();    //校准湿度
            #endregion 初始化校准信息

            #region 初始化校准规程

            DomainModel.Calibration.Profiles.Process.Pro_Digital_IndicatorCalibrationProfile profile = new Pro_Digital_IndicatorCalibrationProfile();
            // UUTInfo must be a Pro_TemperatureIndicatorGaugeInfo; any other type makes the
            // as-cast null and this line throws.
            profile.InputSignalURV = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureIndicatorGaugeInfo).InputSignalURV;
            profile.InputSignalLRV = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureIndicatorGaugeInfo).InputSignalLRV;
            //校准点的单位设置为输入信号单位
            profile.InputSignalUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // This Symmetric value is a starting default; it is overwritten later from the run
            // mode once the test data exists.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            
            // A coldCompensateType of 0 selects inner cold-junction compensation, and any other
            // value selects a fixed compensation value.
            profile.CJCModeSelected = (scanedTask.TempInstrument.coldCompensateType == 0u) ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;
            // The compensation value is taken as Celsius and converted into the unit of the
            // instrument's input range.
            double cjcVal = Selbera.Domain.UnitConverter.Transfer(scanedTask.TempInstrument.coldCompensateVal, Selbera.Domain.Thermology.TemperatureUnit.C, Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit));
            // A NaN result from the conversion is stored as 0; any other result is narrowed to
            // float.
            profile.CJCValue = double.IsNaN(cjcVal) ? 0f : ((float)cjcVal);

            #endregion 初始化校准规程

            #region 初始化测试配置参数
            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;//校准点数
            profile.Points = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            for (int i = 0; i < profile.SetPointNumber; i++)
            {
                // Unlike the pressure points, these points carry the input signal unit parsed
                // above.
                DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i], 7), profile.InputSignalUnit);
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;//循环数
            #endregion 初始化测试配置参数

            // This must come before the test data is built, because the constructor reads the
            // profile back from the record.
            calibrationRecord.TestConfiguration.Profile = profile;

            #region 初始化校准结果
            // The accuracy grade settings are a new default object, not values taken from the
            // task.
            DomainModel.Calibration.TestData.ProcessNew.Pro_DigitalIndicator_TestData testData = new DomainModel.Calibration.TestData.ProcessNew.Pro_DigitalIndicator_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new DomainModel.Calibration.AccuracyGradesSetting());

            //先清空所有的测试结果
            testData.SourceProcessData.Clear();
            // One-way runs become OneWay and every other mode becomes Symmetric, replacing the
            // earlier default on the shared profile.
            testData.Profile.DivisionMethod = resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

            //循环数
            int circle = (int)resultData.ResultInfo.runInfo.loopNum;
            //校准点个数
            int pointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;

            //原始数据
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay)
            {
                // This branch handles only ISO 17025 one-way runs, where no down sweep exists and
                // the descending fields reuse the Ups readings.
                ObservableCollection<Pro_DigitalIndicator_SetPointData> allCalibrationData = new ObservableCollection<Pro_DigitalIndicator_SetPointData>();

                for (int j = 0; j < pointNumber; j++)
                {
                    // The profile point object is shared by the point's data and by every cycle
                    // entry built for it.
                    Pro_DigitalIndicator_SetPointData compareData = new Pro_DigitalIndicator_SetPointData(testData, profile.Points[j]);
                    // The set point here uses Math.Round, while the profile point was rounded with
                    // RoundDouble45, so midpoint values may differ in the last digit.
                    compareData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                    compareData.SequenceNumber = j + 1;
                    
                    // Loop roles are the reverse of the pressure method: j is the point and i is
                    // the cycle, so Datas[i].Ups[j] means cycle i, point j.
                    for (int i = 0; i < circle; i++)
                    {
                        DomainModel.Calibration.SetPointData.Pro_DigitalIndicator_SingleCyclePointData singleCyclePoint = new DomainModel.Calibration.SetPointData.Pro_DigitalIndicator_SingleCyclePointData(testData, profile.Points[j]);
                        singleCyclePoint.SequenceNumber = j + 1;
                        singleCyclePoint.SetPoint = compareData.SetPoint;
                        singleCyclePoint.AscRefValue = resultData.ResultInfo.Datas[i].Ups[j].Input;
                        singleCyclePoint.AscRefValueStr = DecimalDigitsRound.Round45(singleCyclePoint.AscRefValue, testData.ReferenceDecimalDigits);
                        singleCyclePoint.AscUUTValue = resultData.ResultInfo.Datas[i].Ups[j].Output;
                        singleCyclePoint.AscUUTValueStr = DecimalDigitsRound.Round45(singleCyclePoint.AscUUTValue, testData.UUTDecimalDigits);
                        // As in the pressure one-way path, the descending reference and instrument
                        // values repeat the ascending readings.
                        singleCyclePoint.DescRefValue = resultData.ResultInfo.Datas[i].Ups[j].Input;
                        singleCyclePoint.DescRefValueStr = DecimalDigitsRound.Round45(singleCyclePoint.DescRefValue, testData.ReferenceDecimalDigits);
                        singleCyclePoint.DescUUTValue = resultData.ResultInfo.Datas[i].Ups[j].Output;
                        singleCyclePoint.DescUUTValueStr = DecimalDigitsRound.Round45(singleCyclePoint.DescUUTValue, testData.UUTDecimalDigits);

                       compareData.SetPointDataList.Add(singleCyclePoint);
                    }
                    allCalibrationData.Add(compareData);
                }
                // The points are built in a separate collection and then copied into
                // SourceProcessData in point order.
                for (int k = 0; k < allCalibrationData.Count; k++)
                {
                    testData.SourceProcessData.Add(allCalibrationData[k]);
                }
               
            }
            else
            {
                // This branch covers every other case: up-and-down runs under any standard, and
                // one-way runs under any standard except ISO 17025.
                ObservableCollection<Pro_DigitalIndicator_SetPointData> allCalibrationData = new ObservableCollection<Pro_DigitalIndicator_SetPointData>();

                for (int j = 0; j < pointNumber; j++)
                {
                    Pro_DigitalIndicator_SetPointData compareData = new Pro_DigitalIndicator_SetPointData(testData, profile.Points[j]);
                    compareData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                    compareData.SequenceNumber = j + 1;

                    for (int i = 0; i < circle; i++)
                    {
                        DomainModel.Calibration.SetPointData.Pro_DigitalIndicator_SingleCyclePointData singleCyclePoint = new DomainModel.Calibration.SetPointData.Pro_DigitalIndicator_SingleCyclePointData(testData, profile.Points[j]);
                        singleCyclePoint.SequenceNumber = j + 1;
                        singleCyclePoint.SetPoint = compareData.SetPoint;

                        // Each cycle normally reads its descending values from that cycle's Downs
                        // list.
                        List<Selbera.Comm.Devices.DPCEX.TPoint> pointList = resultData.ResultInfo.Datas[i].Downs;
                        if (pointList == null || pointList.Count == 0)
                        {
                            // If Downs is missing or empty, a new list copied from Ups is
                            // reversed, so the original Ups order stays unchanged.
                            pointList = resultData.ResultInfo.Datas[i].Ups.Select(item => item).ToList();
                            pointList.Reverse();
                        }

                        singleCyclePoint.AscRefValue = resultData.ResultInfo.Datas[i].Ups[j].Input;
                        singleCyclePoint.AscRefValueStr = DecimalDigitsRound.Round45(singleCyclePoint.AscRefValue, testData.ReferenceDecimalDigits);
                        singleCyclePoint.AscUUTValue = resultData.ResultInfo.Datas[i].Ups[j].Output;
                        singleCyclePoint.AscUUTValueStr = DecimalDigitsRound.Round45(singleCyclePoint.AscUUTValue, testData.UUTDecimalDigits);
                        // Reading from the far end undoes the reversal; for example, with Ups [a,
                        // b, c] the fallback list is [c, b, a], and j = 0 reads index 2, which is
                        // a = Ups[0].
                        singleCyclePoint.DescRefValue = pointList[pointNumber - j - 1].Input;
                        singleCyclePoint.DescRefValueStr = DecimalDigitsRound.Round45(singleCyclePoint.DescRefValue, testData.ReferenceDecimalDigits);
                        singleCyclePoint.DescUUTValue = pointList[pointNumber - j - 1].Output;
                        singleCyclePoint.DescUUTValueStr = DecimalDigitsRound.Round45(singleCyclePoint.DescUUTValue, testData.UUTDecimalDigits);

                        // Each cycle entry is added to the point's list in cycle order.
                        compareData.SetPointDataList.Add(singleCyclePoint);
                    }
                    allCalibrationData.Add(compareData);
                }
                for (int k = 0; k < allCalibrationData.Count; k++)
                {
                    testData.SourceProcessData.Add(allCalibrationData[k]);
                }
            }
            //JJG需要填充稳定性数据，并添加校准后示值
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // For JJG only, these two calls run after SourceProcessData holds every point, and
                // they run in this order.
                testData.PaddingStabilityData();
                testData.SetShiftValue();
            }
            #endregion 初始化校准结果

            // The test data is returned holding the source process data; the record keeps the
            // profile set at the start.
            return testData;
        }

        #endregion 温度数字指示
    
    }
}
