/*
 * Converts an instrument's task result into calibration test data for a pressure transmitter or a
 * pressure switch. Each method first builds a calibration profile from the record's device info
 * and the result's process setting, then creates the test data object from that profile. It then
 * walks the repeat cycles, keeps only the result points whose repeat index matches the cycle, and
 * appends set-point rows to the test data's SourcePressureData. Transmitter rows pair a forward
 * and a reverse reading for each test point. Switch rows hold the highest and lowest valid action
 * values of the first contact list.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 压力测试 Task导入

        /// <summary>
        /// 初始化表头-压力变送器
        /// </summary>
        /// <param name="calibrationRecord">核查表对象</param>
        /// <param name="instrumentResultData">即时结果数据</param>
        /// <param name="instrumentInfo">即时信息</param>
        internal PressureTransmitter_TestData Initialize_PressureTransmitterTestData(CalibrationRecord calibrationRecord,
            DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo)
        {
            // Scratch lists for forward and reverse rows. They are cleared at the start of every
            // cycle and then copied into testData, so a cycle never re-adds the rows of an earlier
            // cycle.
            ObservableCollection<PressureTransmitterSetPointData> sourcePressureData =
         new ObservableCollection<PressureTransmitterSetPointData>();
            ObservableCollection<PressureTransmitterSetPointData> negativeSourcePressureData =
            new ObservableCollection<PressureTransmitterSetPointData>();

            PressureTransmitterCalibrationProfile profile = new PressureTransmitterCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            // Zero counts as a positive point. For example, set values -50, 0, 50 and 100 give
            // SetPointNumber 3 and NegativeSetPointNumber 1.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList
                .Where(t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList
                .Where(t => t.SetValue < 0).Count();

            #region 生成校准点信息

            // Profile points keep the instrument's test-point order, numbered from 1, with set
            // values rounded to 7 decimals. The per-cycle point infos below use the unrounded
            // value, and result points are matched against that unrounded value.
            profile.Points = new ObservableCollection<CalibrationPointInfo>();

            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                CalibrationPointInfo calPointInfo =
                    new CalibrationPointInfo(Util.DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                calPointInfo.SequenceNumber = i + 1;
                profile.Points.Add(calPointInfo);
            }

            #endregion 生成校准点信息

            // Repeats also bounds the cycle loop below, so Cycles equals the number of cycles
            // turned into rows.
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // Created only after the profile is complete, because the rows built below take
            // testData as their owner.
            PressureTransmitter_TestData testData = new PressureTransmitter_TestData(
                        calibrationRecord.UUTInfo as PressureTransmitterInfo, profile,
                        GlobalParam.Instance.PressureTransmitter.Accuracy);

            #region 循环生成数据

            //数据点坐标是否有三个点，是否为在线监测模式
            bool on3PointMode = instrumentResultData.TestInfo.ProcessSetting.ProcessMode != default(DIStroke);

            // Every cycle appends to testData.SourcePressureData. With R repeats and n test points
            // the result holds R*2n rows in symmetric mode or R*n in one-way mode.
            for (int cycleIndex = 0; cycleIndex < instrumentResultData.TestInfo.ProcessSetting.Repeats; cycleIndex++)
            {
                sourcePressureData.Clear();
                negativeSourcePressureData.Clear();

                // RepeatIndex is zero-based and compared with cycleIndex directly, while the rows
                // store a one-based CycleIndex.
                DITResultProcessPointList processPointList = instrumentResultData.ResultData.ProcessPointList;

                #region 生成正压测试数据

                var resultPoints = processPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();//筛选出第几圈循环的数据

                // When the process mode is the default stroke, the forward row and the reverse row
                // each take their own measured point from the instrument.
                if (on3PointMode == false)
                {
                    for (int j = 0; j < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; j++)
                    {
                        // A fresh point info is made for each test point and shared by its forward
                        // and reverse rows. Its unit comes from the instrument's input range.
                        CalibrationPointInfo calPointInfo = new CalibrationPointInfo();

                        calPointInfo.SequenceNumber = j + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        calPointInfo.SetPoint =
                            instrumentResultData.TestInfo.ProcessSetting.TestPointList[j].SetValue; //缓存真实设定值

                        PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(testData, calPointInfo);
                        PressureTransmitterSetPointData setPointDataReverse = new PressureTransmitterSetPointData(testData, calPointInfo);

                        // A result point matches by direction and by exact equality of its
                        // SetValue with the unrounded set point. If several points match,
                        // FirstOrDefault takes the first.
                        DITResultProcessPoint resultProcessPoint = resultPoints.Where(t => t.ProcessDirection == ProcessDirection.Positive && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        DITResultProcessPoint resultProcessPointReverse = resultPoints.Where(t => t.ProcessDirection == ProcessDirection.Reverse && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();

                        Initialize_ProgressPointData(resultProcessPoint);
                        Initialize_ProgressPointData(resultProcessPointReverse);

                        setPointData.SequenceNumber = j + 1;
                        // Reverse rows are numbered from the top down. With n=5, j=0 gives 10 and
                        // j=4 gives 6, so reverse rows take numbers n+1 to 2n, and the first test
                        // point gets the highest number.
                        setPointDataReverse.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - j;//根据双向测试点数设置新的序号

                        setPointData.CycleIndex = cycleIndex + 1;
                        setPointDataReverse.CycleIndex = cycleIndex + 1;
                        setPointData.CalibrationPoint = calPointInfo;
                        setPointDataReverse.CalibrationPoint = calPointInfo;
                        setPointData.RefValue = resultProcessPoint.InputValue;//标准值
                        setPointDataReverse.RefValue = resultProcessPointReverse.InputValue;//标准值
                        setPointData.UUTValue = resultProcessPoint.OutputValue;//被测值
                        setPointDataReverse.UUTValue = resultProcessPointReverse.OutputValue;//被测值

                        #region 计算电标准，电测值

                        // Applies only to transmitters with an electric output. The reference
                        // pressure is converted to its expected electrical value, and a string
                        // copy is kept, rounded to the test data's reference decimal digits. Other
                        // output types leave RefEMF unset.
                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                        {
                            setPointData.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                            setPointData.RefEMFString = Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);

                            setPointDataReverse.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataReverse.RefValue);
                            setPointDataReverse.RefEMFString = Util.DecimalDigitsRound.Round(setPointDataReverse.RefEMF, setPointDataReverse.TestData.ReferenceDecimalDigits);
                        }

                        #endregion 计算电标准，电测值

                        // Both lists fill in ascending test-point order. The reverse list is
                        // flipped only when it is copied into testData.
                        sourcePressureData.Add(setPointData);
                        negativeSourcePressureData.Add(setPointDataReverse);
                    }
                }
                else
                {
                    #region 循环处理序列数据

                    // Three-point mode looks up only the positive-direction point. The reverse row
                    // receives the same reference and measured values, so the two rows differ only
                    // in sequence number.
                    for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                    {
                        CalibrationPointInfo calPointInfo = new CalibrationPointInfo();

                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        calPointInfo.SetPoint =
                            instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue; //缓存真实设定值

                        PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(testData, calPointInfo);
                        PressureTransmitterSetPointData setPointDataReverse = new PressureTransmitterSetPointData(testData, calPointInfo);

                        DITResultProcessPoint resultProcessPoint = resultPoints.Where(t => t.ProcessDirection == ProcessDirection.Positive && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();

                        Initialize_ProgressPointData(resultProcessPoint);

                        setPointData.SequenceNumber = i + 1;
                        // Uses the same top-down reverse numbering as the other branch, so both
                        // modes give the same sequence layout.
                        setPointDataReverse.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;//根据双向测试点数设置新的序号

                        setPointData.CycleIndex = cycleIndex + 1;
                        setPointDataReverse.CycleIndex = cycleIndex + 1;
                        setPointData.CalibrationPoint = calPointInfo;
                        setPointDataReverse.CalibrationPoint = calPointInfo;
                        setPointData.RefValue = resultProcessPoint.InputValue;//标准值
                        // The reverse row mirrors the forward reading, because no reverse point is
                        // read in this mode.
                        setPointDataReverse.RefValue = resultProcessPoint.InputValue;//标准值
                        setPointData.UUTValue = resultProcessPoint.OutputValue;//被测值
                        setPointDataReverse.UUTValue = resultProcessPoint.OutputValue;//被测值

                        #region 计算电标准，电测值

                        if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                        {
                            setPointData.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                            setPointData.RefEMFString = Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);

                            setPointDataReverse.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataReverse.RefValue);
                            setPointDataReverse.RefEMFString = Util.DecimalDigitsRound.Round(setPointDataReverse.RefEMF, setPointDataReverse.TestData.ReferenceDecimalDigits);
                        }

                        #endregion 计算电标准，电测值

                        sourcePressureData.Add(setPointData);
                        negativeSourcePressureData.Add(setPointDataReverse);
                    }
                    #endregion 循环处理序列数据
                }
                #endregion 生成正压测试数据

                // Reverse rows are dropped only when three-point mode and the ISO17025 standard
                // apply together. Every other combination keeps both directions.
                if (on3PointMode && calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                {
                    // The condition does not depend on the cycle, so every cycle writes the same
                    // DivisionMethod.
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//标准是ISO17025，则只能用单向
                    for (int i = 0; i < sourcePressureData.Count; i++)
                    {
                        testData.SourcePressureData.Add(sourcePressureData[i]);
                    }
                }
                else
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//保持对称
                    for (int i = 0; i < sourcePressureData.Count; i++)
                    {
                        testData.SourcePressureData.Add(sourcePressureData[i]);
                    }
                    // The reverse list is appended backwards so that sequence numbers run without
                    // gaps. With n=3, forward rows 1, 2, 3 are followed by reverse rows for j=2,
                    // 1, 0, numbered 4, 5, 6.
                    for (int i = negativeSourcePressureData.Count - 1; i > -1; i--)
                    {
                        testData.SourcePressureData.Add(negativeSourcePressureData[i]);
                    }
                }
            }

            #endregion

            // The returned test data holds the rows of all cycles, grouped cycle by cycle.
            return testData;
        }
        /// <summary>
        /// 初始化表头实时数据-压力开关
        /// </summary>
        /// <param name="calibrationRecord">校准表</param>
        /// <param name="instrumentResultData">结果数据</param>
        /// <param name="instrumentInfo">设备实例信息</param>
        internal PressureSwitch_TestData Initialize_PressureSwitchTestData(CalibrationRecord calibrationRecord,
            DITResultInfo instrumentResultData, DIPressureSwitch instrumentInfo)
        {
            // A single switch point is shared by the profile and by every cycle's row, so a Type
            // set later applies to all rows.
            var sh = new SwitchCalibrationPointInfo();
            sh.Unit = instrumentInfo.InputRange.Unit.Name;
            sh.SetPoint = instrumentInfo.SetPoint;
            // The tolerance is requested with NaN for both arguments.
            sh.SetPointTolerance = (calibrationRecord.UUTInfo as PressureGaugeInfo).GetTolerance(double.NaN, double.NaN);
            // Both deadband limits are rounded to the number of digits of the instrument's input
            // range.
            sh.DeadBandMin = Math.Round(instrumentInfo.DeadbandMin, instrumentInfo.InputRange.Digits);
            sh.DeadBandMax = Math.Round(instrumentInfo.DeadbandMax, instrumentInfo.InputRange.Digits);
            sh.SetPoint = instrumentInfo.SetPoint;
            double sp = double.NaN;
            // The set point is passed through its string form and parsed back. If parsing fails,
            // SetPoint becomes NaN.
            if (double.TryParse(instrumentInfo.SetPoint.ToString(), out sp))
            {
                sh.SetPoint = sp;
            }
            else
            {
                sh.SetPoint = double.NaN;
            }
            //默认高位报警，此处覆盖
            sh.Type = PressureSwitchSetPointControlType.High;

            #region 压力开关共用属性

            // The profile describes exactly one positive set point and no negative ones.
            var s = new PressureSwitchCalibrationProfile();
            s.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            s.SetPointNumber = 1;
            s.NegativeSetPointNumber = 0;
            s.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>() { sh };
            // Repeats also bounds the cycle loop below, so Cycles equals the number of rows
            // produced.
            s.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;

            #endregion 压力开关共用属性

            PressureSwitch_TestData d = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, s, GlobalParam.Instance.PressureSwitch.Accuracy);

            int repeats = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // forAdd is the switch status that the instrument's set-action type maps to. In the
            // first cycle it is compared with the measured points to choose between high and low
            // control.
            DISwitchStatus forAdd = SwitchSetActionType2DISwitchStatus(instrumentInfo.SetActionType);
            #region 循环生成数据

            for (int cycleIndex = 0; cycleIndex < repeats; cycleIndex++)
            {
                // Only the first contact list is read, and the same list is filtered again in
                // every cycle.
                var allResultPoints = instrumentResultData.ResultData.ContactPointLists[0].ResultPoints;
                var resultPoints = allResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();//筛选出第几圈循环的数据
                // Points with NaN or infinite action values are dropped and the rest are sorted in
                // ascending order. highPoint is then the largest value and lowPoint the smallest.
                // With one valid point both refer to it, and with none both are null.
                var pointResult = resultPoints
                    .Where(p => !double.IsNaN(p.ActionValue) && !double.IsInfinity(p.ActionValue))
                    .OrderBy(p => p.ActionValue).ToList();

                var highPoint = pointResult.LastOrDefault();
                var lowPoint = pointResult.FirstOrDefault();
                // Only cycle 0 decides the control type. If the largest point's status equals
                // forAdd, the type is High. Otherwise, if the smallest point's status matches, it
                // is Low. If neither matches, the earlier High default stays.
                if (cycleIndex == 0)
                {
                    if (highPoint != null && forAdd == highPoint.SwStatus)
                    {
                        sh.Type = PressureSwitchSetPointControlType.High;
                    }
                    else if (lowPoint != null && forAdd == lowPoint.SwStatus)
                    {
                        sh.Type = PressureSwitchSetPointControlType.Low;
                    }
                }
                Initialize_ContactPointData(highPoint);
                Initialize_ContactPointData(lowPoint);

                // Each cycle adds one row with sequence number 1 and a one-based cycle index. A
                // missing point gives NaN for that switching value.
                PressureSwitchSetPointData o = new PressureSwitchSetPointData(d, sh);
                o.SequenceNumber = 1;
                o.CycleIndex = cycleIndex + 1;
                o.CalibrationPoint = sh;
                o.HighSwitchingValue = highPoint == null ? double.NaN : highPoint.ActionValue;
                o.LowSwitchingValue = lowPoint == null ? double.NaN : lowPoint.ActionValue;
                d.SourcePressureData.Add(o);
            }


            #endregion
            // d holds one row per repeat, all pointing at the same switch point.
            return d;
        }

        #endregion 压力测试 Task导入

    }

}
