/*
 * 4.Task导入数据的相关辅助方法
 */

using System;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Comm.Devices.DPC2;
using Cal2.Util;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Profiles = Cal2.DomainModel.Calibration.Profiles;
using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// 任务导入辅助方法类
    /// </summary>
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 转换为相应的校准记录

        /// <summary>
        /// 初始化高精度压力计实验数据
        /// </summary>
        internal PrecisePressureGauge_TestData Initialize_PrecisionPressureGaugeTestData(CalibrationRecord calibrationRecord
            , DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo)
        {
            // Scratch lists for one cycle. The forward list holds up-stroke entries and the
            // reverse list holds the matching return entries. Both are replaced with new instances
            // at the start of each cycle, so these first instances are never filled.
            ObservableCollection<DialPressureGaugeSetPointData> sourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> reverseSourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
            // ProcessSetting must be a DITDialGaugeProcessTestSettings, because for any other type
            // the as-cast gives null and reading TapEnable throws. The flag decides later where
            // TappedUUTValue is read from.
            var IsTap = (instrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
            // The point counts split the test list by sign. Set values -10, 0, 50, 100 give
            // SetPointNumber 3, since zero counts as non-negative, and NegativeSetPointNumber 1.
            // Range comes from the UUT info read as PressureGaugeInfo.
            var midPressureCalProfile = new Profiles.PressureCalibrationProfile() //实验配置
            {
                Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range
                , IsTapping = IsTap
                , SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count()
                , NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count()
                , Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>()
            };

            // Profile points follow the test list order with 1-based sequence numbers. Only these
            // copies are rounded to 7 decimals; the per-cycle entries built below keep the raw set
            // value.
            for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                var point = new CalibrationPoint.CalibrationPointInfo(
                    DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                point.SequenceNumber = i + 1;
                midPressureCalProfile.Points.Add(point);
            }

            // Repeats is cast to int here and again for the loop count, so Cycles equals the
            // number of cycles imported below.
            midPressureCalProfile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // The test data object gets the UUT info as PrecisionPressureGaugeInfo, the profile
            // built above and the global precision-gauge accuracy. Every set-point entry created
            // below is bound to this object.
            var pressureTestData = new PrecisePressureGauge_TestData((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)//实验数据
                                                                                   , midPressureCalProfile
                                                                                   , DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy
                                                            );
            // One-way mode changes the lookup so that only up-stroke readings are used. Together
            // with the standard type, it also decides the division method at the end of each
            // cycle.
            var isOnce = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.once;//是否是单程导入模式
            //第五步：将实验数据加入Source列表
            //第六步： 数据初始化并加入Source列表

            var cycleCount = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;//获得循环次数
            // Result points carry a 0-based RepeatIndex that is compared with cycleIndex, while
            // entries store the 1-based cycleIndex + 1. With Repeats 3, readings with RepeatIndex
            // 0, 1, 2 become cycles 1, 2, 3. With Repeats 0 nothing is appended and no division
            // method is set here.
            for (var cycleIndex = 0; cycleIndex < cycleCount; cycleIndex++)
            {
                // New lists per cycle keep one cycle's entries out of the next; entries already
                // appended to the test data stay there.
                sourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
                reverseSourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
                var pListObj = instrumentResultData.ResultData.ProcessPointList;
                // Only this cycle's result points are searched, so equal set values in different
                // repeats do not collide.
                var pList = pListObj.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                if (!isOnce)
                {
                    for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)//循环写入 setPoint Upper/Lower
                    {
                        // A new point info is created per set point and shared by its forward and
                        // reverse entries. It is passed to both constructors and also assigned to
                        // their CalibrationPoint property.
                        var calPointInfo = new CalibrationPoint.CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        // The raw set value is stored, and the lookups compare it with ==. A
                        // result point therefore matches only when its SetValue is exactly the
                        // configured value, and the first match per direction is used.
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                        var signalPressureDGCalPC = new DialPressureGaugeSetPointData(pressureTestData, calPointInfo);//正程源数据
                        var signalPressureDGCalPC2 = new DialPressureGaugeSetPointData(pressureTestData
                                                                                        , calPointInfo);//反程源数据
                        //正程 用于提供数据
                        var processPointUpper = pList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        //反程 用于提供数据
                        var processPointLower = pList.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        // If either the up or the down reading is missing, the set point is
                        // dropped from both lists for this cycle. The two halves keep the same
                        // length, but their sequence numbers then have gaps.
                        if (processPointUpper == null || processPointLower == null)
                            continue;
                        //processPoint不为空 DataInit
                        Initialize_ProgressPointData(processPointUpper);
                        // Both readings go through Initialize_ProgressPointData only after both
                        // were found, and before any of their values are copied into the entries.
                        Initialize_ProgressPointData(processPointLower);
                        //需预留2倍的SetPoint下标空间 相当于多个List头部拼接尾部逆序拼接
                        signalPressureDGCalPC.SequenceNumber = i + 1;
                        // Reverse entries are numbered 2N - i so the return half continues the
                        // forward numbering. With N = 5, forward entries get 1..5 and reverse
                        // entries get 10 down to 6. Appended back to front later, a full cycle
                        // reads 1..10.
                        signalPressureDGCalPC2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;
                        signalPressureDGCalPC.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPC2.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPC.CalibrationPoint = calPointInfo;
                        signalPressureDGCalPC2.CalibrationPoint = calPointInfo;
                        //数据赋值
                        signalPressureDGCalPC.RefValue = processPointUpper.InputValue;//标准器的上行程读数作为标准器读数
                        // Each direction takes its own readings: InputValue is the reference
                        // reading and OutputValue the reading of the gauge under test.
                        signalPressureDGCalPC2.RefValue = processPointLower.InputValue;
                        signalPressureDGCalPC.NotTappedUUTValue = processPointUpper.OutputValue;//被仪表的上行程未振荡读数作为指针的读
                        signalPressureDGCalPC2.NotTappedUUTValue = processPointLower.OutputValue;
                        // Without tapping, the tapped value repeats OutputValue, so both tapped
                        // and untapped fields are filled with the same number.
                        if (IsTap)
                        {
                            signalPressureDGCalPC.TappedUUTValue = processPointUpper.OutputSecondValue;
                            signalPressureDGCalPC2.TappedUUTValue = processPointLower.OutputSecondValue;
                        }
                        else
                        {
                            signalPressureDGCalPC.TappedUUTValue = processPointUpper.OutputValue;
                            signalPressureDGCalPC2.TappedUUTValue = processPointLower.OutputValue;
                        }
                        // Forward and reverse lists grow in step, so index k of each refers to the
                        // same set point; the reverse pass at the end relies on this pairing.
                        sourcePressureData.Add(signalPressureDGCalPC);
                        reverseSourcePressureData.Add(signalPressureDGCalPC2);
                    }
                }
                else//单程导入
                {
                    // One-way import reads only up-stroke points and has no skip. Every set point
                    // needs an Up reading in this cycle, because processPoint is used below
                    // without a null check.
                    for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                    {
                        var calPointInfo = new CalibrationPoint.CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                        //正程 用于提供数据
                        var processPoint = pList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(processPoint);
                        var signalPressureDGCalPCOnce = new DialPressureGaugeSetPointData(pressureTestData
                                    , calPointInfo);//正程源数据
                        // The second entry mirrors the first with identical up-stroke readings and
                        // the 2N - i number. This gives a symmetric layout a return half even
                        // though no down-stroke was read.
                        var signalPressureDGCalPCOnce2 = new DialPressureGaugeSetPointData(pressureTestData
                                    , calPointInfo); //数copy据复
                        //需预留2倍的SetPoint下标空间 相当于多个List头部拼接尾部逆序拼接
                        signalPressureDGCalPCOnce.SequenceNumber = i + 1;
                        signalPressureDGCalPCOnce2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;
                        signalPressureDGCalPCOnce.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPCOnce2.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPCOnce.CalibrationPoint = calPointInfo;
                        signalPressureDGCalPCOnce2.CalibrationPoint = calPointInfo;
                        //数据赋值
                        signalPressureDGCalPCOnce.RefValue = processPoint.InputValue;//标准器的上行程读数作为标准器读数
                        signalPressureDGCalPCOnce2.RefValue = processPoint.InputValue;
                        signalPressureDGCalPCOnce.NotTappedUUTValue = processPoint.OutputValue;//被仪表的上行程未振荡读数作为指针的读
                        signalPressureDGCalPCOnce2.NotTappedUUTValue = processPoint.OutputValue;
                        if (IsTap)
                        {
                            signalPressureDGCalPCOnce.TappedUUTValue = processPoint.OutputSecondValue;
                            signalPressureDGCalPCOnce2.TappedUUTValue = processPoint.OutputSecondValue;

                        }
                        else
                        {
                            signalPressureDGCalPCOnce.TappedUUTValue = processPoint.OutputValue;
                            signalPressureDGCalPCOnce2.TappedUUTValue = processPoint.OutputValue;
                        }
                        sourcePressureData.Add(signalPressureDGCalPCOnce);
                        reverseSourcePressureData.Add(signalPressureDGCalPCOnce2);
                    }

                }
                // OneWay is chosen only for one-way import under ISO17025. Every other case,
                // including one-way import under other standards, gets Symmetric, where the return
                // half holds the mirrored up-stroke entries. The same value is reassigned on every
                // cycle.
                if (isOnce && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//若是单程导入 则只有一个表单（不需要后半段）
                {
                    pressureTestData.Profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                    for (var i = 0; i < sourcePressureData.Count; i++)//假如实验实际配置是循环中点 则Source容器为不循环中点的容器
                    {
                        pressureTestData.SourcePressureData.Add(sourcePressureData[i]);
                    }
                }
                else //往返导入
                {
                    pressureTestData.Profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    for (var i = 0; i < sourcePressureData.Count; i++)
                    { pressureTestData.SourcePressureData.Add(sourcePressureData[i]); }//假如实验实际配置是循环中点 则Source容器为不循环中点的容器
                    // Walking the reverse list from its last index appends the return readings
                    // from the highest set point down. For set points p1..pN, each cycle is stored
                    // as p1..pN followed by pN..p1.
                    for (var i = reverseSourcePressureData.Count - 1; i > -1; i--)
                    { pressureTestData.SourcePressureData.Add(reverseSourcePressureData[i]); }//加入逆序容器
                }
            }
            // SourcePressureData holds all cycles one after another in cycle order, each laid out
            // as decided above.
            return pressureTestData;
        }

        /// <summary>
        /// 初始化数字型压力计的导入数据
        /// </summary>
        /// <param name="calibrationRecord">标准校准记录</param>
        /// <param name="instrumentResultData">内部装置实验结果类</param>
        internal DigitalPressureGauge_TestData Initialize_PressureDigitalGaugeTestData(CalibrationRecord calibrationRecord
            , DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo)
        {
            // The same scratch pair as in the precision method, typed for digital gauges. Here the
            // lists are reused across cycles and emptied with Clear instead of being replaced.
            ObservableCollection<DigitalPressureGaugeSetPointData> sourcePressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            ObservableCollection<DigitalPressureGaugeSetPointData> reverseSourcePressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            // Unlike the precision profile, no tapping flag is set. Range, signed set-point counts
            // and rounded points are built the same way.
            var midPressureCalProfile = new Profiles.PressureCalibrationProfile() //实验配置
            {
                Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range
                , SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count()
                , NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count()
                , Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>()
            };

            for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                var point = new CalibrationPoint.CalibrationPointInfo(
                    DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                point.SequenceNumber = i + 1;
                midPressureCalProfile.Points.Add(point);
            }

            midPressureCalProfile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // Built from the UUT info read as DigitalPressureGaugeInfo, the profile above and the
            // global digital-gauge accuracy.
            var pressureTestData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo//实验数据
                                                                                   , midPressureCalProfile
                                                                                   , DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            var isOnce = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.once;//是否是单程导入模式
            //第三步：将实验数据加入Source列表
            //第四步： 数据初始化并加入Source列表

            var cycleCount = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;//获得循环次数
            for (var cycleIndex = 0; cycleIndex < cycleCount; cycleIndex++)
            {
                // Clear only removes the scratch lists' own references. Entries from earlier
                // cycles were already appended to pressureTestData.SourcePressureData and remain
                // there.
                sourcePressureData.Clear();
                reverseSourcePressureData.Clear();
                var pListObj = instrumentResultData.ResultData.ProcessPointList;
                var pList = pListObj.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                if (!isOnce)
                {
                    for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)//循环写入 setPoint Upper/Lower
                    {
                        var calPointInfo = new CalibrationPoint.CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        // As in the precision method, the raw set value must equal a result
                        // point's SetValue exactly for the lookups below to match.
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                        var signalPressureDGCalPC = new DigitalPressureGaugeSetPointData(pressureTestData, calPointInfo);//正程源数据
                        var signalPressureDGCalPC2 = new DigitalPressureGaugeSetPointData(pressureTestData, calPointInfo);//反程源数据
                        //正程 用于提供数据
                        var processPointUpper = pList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();

                        //反程 用于提供数据
                        var processPointLower = pList.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        // A set point missing either its up or its down reading in this cycle is
                        // skipped in both halves.
                        if (processPointUpper == null || processPointLower == null)
                            continue;
                        //processPoint不为空 DataInit
                        Initialize_ProgressPointData(processPointUpper);
                        Initialize_ProgressPointData(processPointLower);
                        //需预留2倍的SetPoint下标空间 相当于多个List头部拼接尾部逆序拼接
                        signalPressureDGCalPC.SequenceNumber = i + 1;
                        // With N = 4, reverse numbers run 8, 7, 6, 5 for i = 0..3. The
                        // back-to-front append then yields 1..8 for each cycle.
                        signalPressureDGCalPC2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;
                        signalPressureDGCalPC.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPC2.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPC.CalibrationPoint = calPointInfo;
                        signalPressureDGCalPC2.CalibrationPoint = calPointInfo;
                        //数据赋值
                        signalPressureDGCalPC.RefValue = processPointUpper.InputValue;//标准器的上行程读数作为标准器读数
                        signalPressureDGCalPC2.RefValue = processPointLower.InputValue;
                        // Digital gauges take a single UUTValue per direction from OutputValue; no
                        // tapped or untapped pair is recorded.
                        signalPressureDGCalPC.UUTValue = processPointUpper.OutputValue;//被仪表的上行程未振荡读数作为指针的读
                        signalPressureDGCalPC2.UUTValue = processPointLower.OutputValue;
                        sourcePressureData.Add(signalPressureDGCalPC);
                        reverseSourcePressureData.Add(signalPressureDGCalPC2);
                    }
                }
                else//单程导入
                {
                    // One-way import requires an Up reading for every set point in each cycle,
                    // since processPoint is used without a null check.
                    for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                    {
                        var calPointInfo = new CalibrationPoint.CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                        //正程 用于提供数据
                        var processPoint = pList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(processPoint);
                        var signalPressureDGCalPCOnce = new DigitalPressureGaugeSetPointData(pressureTestData, calPointInfo);//正程源数据
                        // The mirror entry carries the same up-stroke readings so that a Symmetric
                        // layout still has a return half.
                        var signalPressureDGCalPCOnce2 = new DigitalPressureGaugeSetPointData(pressureTestData, calPointInfo); //数copy据复
                        //需预留2倍的SetPoint下标空间 相当于多个List头部拼接尾部逆序拼接
                        signalPressureDGCalPCOnce.SequenceNumber = i + 1;
                        signalPressureDGCalPCOnce2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;
                        signalPressureDGCalPCOnce.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPCOnce2.CycleIndex = cycleIndex + 1;
                        signalPressureDGCalPCOnce.CalibrationPoint = calPointInfo;
                        signalPressureDGCalPCOnce2.CalibrationPoint = calPointInfo;
                        //数据赋值
                        signalPressureDGCalPCOnce.RefValue = processPoint.InputValue;//标准器的上行程读数作为标准器读数
                        signalPressureDGCalPCOnce2.RefValue = processPoint.InputValue;
                        signalPressureDGCalPCOnce.UUTValue = processPoint.OutputValue;//被仪表的上行程未振荡读数作为指针的读
                        signalPressureDGCalPCOnce2.UUTValue = processPoint.OutputValue;
                        sourcePressureData.Add(signalPressureDGCalPCOnce);
                        reverseSourcePressureData.Add(signalPressureDGCalPCOnce2);
                    }

                }
                // OneWay is chosen only for one-way import under ISO17025; otherwise Symmetric,
                // even when the return half is mirrored up-stroke data.
                if (isOnce && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)//若是单程导入 则只有一个表单（不需要后半段）
                {
                    pressureTestData.Profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                    for (var i = 0; i < sourcePressureData.Count; i++)//假如实验实际配置是循环中点 则Source容器为不循环中点的容器
                    {
                        pressureTestData.SourcePressureData.Add(sourcePressureData[i]);
                    }
                }
                else //往返导入
                {
                    pressureTestData.Profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    for (var i = 0; i < sourcePressureData.Count; i++)
                        pressureTestData.SourcePressureData.Add(sourcePressureData[i]); //假如实验实际配置是循环中点 则Source容器为不循环中点的容器
                    // The reverse list is appended back to front, so each cycle is stored up
                    // through the set points and then back down.
                    for (var i = reverseSourcePressureData.Count - 1; i > -1; i--)
                        pressureTestData.SourcePressureData.Add(reverseSourcePressureData[i]);//加入逆序容器
                }
            }
            // The result holds every imported cycle in order, using the division method set in the
            // last cycle.
            return pressureTestData;
        }

        #endregion

    }
}
