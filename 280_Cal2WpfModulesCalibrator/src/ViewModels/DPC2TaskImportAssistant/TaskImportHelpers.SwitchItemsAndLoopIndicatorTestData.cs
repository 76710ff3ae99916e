/*
 * Copies an instrument's result data (DITResultInfo) into calibration test data. The two
 * ImportDataToSwitchItem overloads walk an existing temperature switch item's set points. Each set
 * point is matched to a contact point list by its zero-based position, and each contact group to a
 * result point by one-based contact id. The overloads write the action values and choose the
 * calibration point's control type from the action type and switch status.
 * Initialize_LoopIndicator instead builds a new loop indicator item: it derives a profile from the
 * UUT info and the instrument's test settings, constructs the test item from that profile, then
 * fills every set point and cycle with readings.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// 导入数据辅助工具类，用于导入任务数据到各个测试数据项
    /// </summary>
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 设定点数据获取和设置
        /// <summary>
        /// Fills the switching values of an existing temperature switch item in place and sets each
        /// set point's control type. Nothing is returned, and set points or contact groups without
        /// a matching result keep their current values.
        /// </summary>
        private void ImportDataToSwitchItem(TemperatureSwitchTestDataItemBase testDataItem,
                                            DITResultInfo result,
                                            DITemperatureSwitchWithSensor instrumentInfo)
        {
            // Returns without changes when the item, its set point list or the result's contact
            // lists are null; an empty set point list also leaves nothing to do.
            if (testDataItem == null || testDataItem.SetPointDatas == null || result.ResultData.ContactPointLists == null)
                return;
            for (int spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                var spdat = testDataItem.SetPointDatas[spIndex];
                // A null set point is skipped, but the index still advances, so later set points
                // still match lists by their own position.
                if (spdat == null)
                {
                    continue;
                }
                // A list is matched when its Point equals the zero-based position in
                // SetPointDatas, so the first set point pairs with Point 0; if several lists share
                // a Point, only the first is used.
                var contactPointList =
                    result.ResultData.ContactPointLists.FirstOrDefault(a => a.Point == spIndex);
                if (contactPointList == null)
                {
                    // A set point without a contact list is skipped; later set points are still
                    // filled from their own lists.
                    continue;
                }

                // The same result points serve both the high and the low loop below, so one
                // contact can supply both a high and a low value.
                var resultPoints = contactPointList.ResultPoints;
                //导入高值数据
                if (spdat.HighSwitchingValue != null)
                {
                    // Each entry of HighSwitchingValue is a contact group; group 0 takes the
                    // result point with ContactId 1, group 1 ContactId 2, and so on.
                    for (int groupIndex = 0; groupIndex < spdat.HighSwitchingValue.Count; groupIndex++)
                    {
                        var tempResultPoint = resultPoints.FirstOrDefault(a => a.ContactId == groupIndex + 1);
                        if (tempResultPoint != null)
                        {
                            // Only Value is overwritten; a group with no matching contact keeps
                            // its earlier value and cannot change the control type.
                            spdat.HighSwitchingValue[groupIndex].Value = tempResultPoint.ActionValue;
                        }
                        if (tempResultPoint == null)
                            continue;

                        // In this overload a high-value contact marks the point Low when the
                        // action type is FallUnder and the switch reads Abnormal, or when it is
                        // RiseOver and the switch reads Normal; other combinations leave
                        // ControlType unchanged.
                        if (instrumentInfo.SetActionType == SwitchSetActionType.FallUnder &&
                            tempResultPoint.SwStatus == DISwitchStatus.Abnormal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.Low;
                        }

                        // Every matching contact may write ControlType again, so the last matching
                        // contact of the set point decides it.
                        if (instrumentInfo.SetActionType == SwitchSetActionType.RiseOver &&
                            tempResultPoint.SwStatus == DISwitchStatus.Normal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.Low;
                        }
                    }
                }

                //导入低值数据
                if (spdat.LowSwitchingValue != null)
                {
                    // Low values are matched the same way and run after the high loop, so any
                    // match here replaces a Low written above. Example: RiseOver, one high and one
                    // low group, and contact 1 Normal; the high loop sets Low, then this loop sets
                    // High.
                    for (int groupIndex = 0; groupIndex < spdat.LowSwitchingValue.Count; groupIndex++)
                    {
                        var tempResultPoint = resultPoints.FirstOrDefault(a => a.ContactId == groupIndex + 1);
                        if (tempResultPoint != null)
                        {
                            spdat.LowSwitchingValue[groupIndex].Value = tempResultPoint.ActionValue;
                        }
                        if (tempResultPoint == null)
                            continue;

                        // For low values the same two action and status pairs set High instead of
                        // Low.
                        if (instrumentInfo.SetActionType == SwitchSetActionType.RiseOver &&
                            tempResultPoint.SwStatus == DISwitchStatus.Normal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.High;
                        }

                        if (instrumentInfo.SetActionType == SwitchSetActionType.FallUnder &&
                            tempResultPoint.SwStatus == DISwitchStatus.Abnormal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.High;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same matching and value copying as the overload above, for
        /// JJF1632_2017_TemperatureSwitchTestDataItem, but with Normal and Abnormal swapped in the
        /// tests that choose the control type.
        /// </summary>
        private void ImportDataToSwitchItem(JJF1632_2017_TemperatureSwitchTestDataItem testDataItem,
                                            DITResultInfo result,
                                            DITemperatureSwitchWithSensor instrumentInfo)
        {
            // Same guards as the other overload: null item, null set points or null contact lists
            // leave the item untouched.
            if (testDataItem == null || testDataItem.SetPointDatas == null || result.ResultData.ContactPointLists == null)
                return;
            for (int spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                var spdat = testDataItem.SetPointDatas[spIndex];
                if (spdat == null)
                {
                    continue;
                }
                var contactPointList =
                    result.ResultData.ContactPointLists.FirstOrDefault(a => a.Point == spIndex);
                if (contactPointList == null)
                {
                    // A set point without a list is skipped, and the set points after it are
                    // still filled.
                    continue;
                }

                var resultPoints = contactPointList.ResultPoints;
                //导入高值数据
                if (spdat.HighSwitchingValue != null)
                {
                    for (int groupIndex = 0; groupIndex < spdat.HighSwitchingValue.Count; groupIndex++)
                    {
                        // Contact ids are one-based here too, so group index 2 reads ContactId 3.
                        var tempResultPoint = resultPoints.FirstOrDefault(a => a.ContactId == groupIndex + 1);
                        if (tempResultPoint != null)
                        {
                            // A group without a matching contact keeps its previous value.
                            spdat.HighSwitchingValue[groupIndex].Value = tempResultPoint.ActionValue;
                        }
                        if (tempResultPoint == null)
                            continue;

                        // Here FallUnder with Normal, or RiseOver with Abnormal, marks the point
                        // Low.
                        if (instrumentInfo.SetActionType == SwitchSetActionType.FallUnder &&
                            tempResultPoint.SwStatus == DISwitchStatus.Normal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.Low;
                        }

                        if (instrumentInfo.SetActionType == SwitchSetActionType.RiseOver &&
                            tempResultPoint.SwStatus == DISwitchStatus.Abnormal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.Low;
                        }
                    }
                }

                //导入低值数据
                if (spdat.LowSwitchingValue != null)
                {
                    // This loop runs after the high loop, so any match here leaves the control
                    // type High, since it writes last.
                    for (int groupIndex = 0; groupIndex < spdat.LowSwitchingValue.Count; groupIndex++)
                    {
                        var tempResultPoint = resultPoints.FirstOrDefault(a => a.ContactId == groupIndex + 1);
                        if (tempResultPoint != null)
                        {
                            spdat.LowSwitchingValue[groupIndex].Value = tempResultPoint.ActionValue;
                        }
                        if (tempResultPoint == null)
                            continue;

                        // RiseOver with Abnormal, or FallUnder with Normal, marks the point High.
                        if (instrumentInfo.SetActionType == SwitchSetActionType.RiseOver &&
                            tempResultPoint.SwStatus == DISwitchStatus.Abnormal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.High;
                        }

                        if (instrumentInfo.SetActionType == SwitchSetActionType.FallUnder &&
                            tempResultPoint.SwStatus == DISwitchStatus.Normal)
                        {
                            ((spdat.CalibrationPoint) as TemperatureSwitchCalPointInfo).ControlType =
                                TemperatureSwitchControlType.High;
                        }
                    }
                }
            }
        }
        #endregion

        #region IndicatorTestDataInitialize
        /// <summary>
        /// 初始化显示仪表数据项
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="instrumentResultData"></param>
        /// <param name="instrumentInfo"></param>
        /// <returns></returns>
        private Process_LOOP_Indicators_TestData Initialize_LoopIndicator(CalibrationRecord calibrationRecord,
                                                                          DITResultInfo instrumentResultData,
                                                                          DILoopDisplayer instrumentInfo)
        {
            //创建数据项
            LOOPIndicatorsCalibrationProfile profile = new LOOPIndicatorsCalibrationProfile();
            // The record's UUT info is read as LOOPIndicatorsGaugeInfo. Its output range and unit
            // become the profile's value range, and its input range and unit become the input
            // signal range.
            var uutinfo = calibrationRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
            profile.DownValue = uutinfo.OutputDownValue;
            profile.UpValue = uutinfo.OutputUpValue;
            profile.ValueUnit = uutinfo.OutputUnitStr;

            profile.InputSignalLRV = uutinfo.InputDownValue;
            profile.InputSignalURV = uutinfo.InputUpValue;
            profile.InputSignalUnit = uutinfo.InputUnitStr;
            // Test points are counted by stage in enum order. Those after DIPointStage.No count as
            // set points and those before it as negative set points; points whose stage is No
            // itself count in neither.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(a => a.Stage > DIPointStage.No).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(a=>a.Stage < DIPointStage.No).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // The point unit defaults to the instrument's input range unit and is replaced by the
            // output range unit when an output range with a non-empty unit name exists.
            string tmpUnit = instrumentInfo.InputRange.Unit.Name;
            if (instrumentInfo.OutputRange != null && !string.IsNullOrEmpty(instrumentInfo.OutputRange.Unit.Name))
            {
                tmpUnit = instrumentInfo.OutputRange.Unit.Name;
            }
            // Creates one calibration point per test point, in list order, with the set value
            // rounded by RoundDouble45 to 7 digits. The first test point gets SequenceNumber 1,
            // the number the result lookups below match against.
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue,7));
                point.Unit = tmpUnit;
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
           
            // Cycles comes from Repeats, the same count used as the inner loop bound below.
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // The item is built from the UUT info, the profile and the global digital pressure
            // gauge accuracy. Its SourceProcessData is indexed below by set point and cycle, so it
            // must hold one entry per profile point and one per cycle.
            Process_LOOP_Indicators_TestData testItem = new Process_LOOP_Indicators_TestData(uutinfo,
                                                     profile,
                                                     GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            // The flag is true for any process mode other than DIStroke.Forward; that gives OneWay
            // division, while Forward gives Symmetric.
            bool contrainOneDivisions = instrumentResultData.TestInfo.ProcessSetting.ProcessMode ==
                                        DIStroke.Forward
                                            ? false
                                            : true;
            int cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            testItem.Profile.DivisionMethod = contrainOneDivisions
                                                  ? CalibrationPointDivisionMethod.OneWay
                                                  : CalibrationPointDivisionMethod.Symmetric;
            //  替换为实际数据
            var processPointList = instrumentResultData.ResultData.ProcessPointList;

            // Only ISO17025 records in a non-forward mode use a single ascending reading for both
            // directions; every other case reads ascending and descending results separately. The
            // bool & evaluates both operands and gives the same result as && here.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & contrainOneDivisions)
            {
                for (int spIndex = 0; spIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; spIndex++)
                {
                    for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
                    {
                        // Cycles are zero-based in SetPointDataList but one-based in the results,
                        // so cycleIndex 0 selects results with CycleIndex 1.
                        var spdcycData = testItem.SourceProcessData[spIndex].SetPointDataList[cycleIndex];
                        var subResults = processPointList.ResultPoints.Where(a => a.CycleIndex == cycleIndex + 1).ToList();
                        // The reading is the first AscCollect result of this cycle whose
                        // SequenceNumber equals the set point's. That same reading fills both the
                        // Asc and the Desc fields.
                        var input = subResults.Where(a => a.Stage == TemperatureCollectorMode.AscCollect &&
                                                          a.SequenceNumber == spdcycData.SequenceNumber).FirstOrDefault();
                        // The found reading goes through Initialize_ProgressPointData before its
                        // InputValue and OutputValue are read.
                        Initialize_ProgressPointData(input);
                        spdcycData.AscRefValue = spdcycData.DescRefValue = input.InputValue;
                        // Reference strings are rounded to the item's ReferenceDecimalDigits, and
                        // the UUT strings below to UUTDecimalDigits.
                        spdcycData.AscRefValueStr = spdcycData.DescRefValueStr = DecimalDigitsRound.Round(spdcycData.AscRefValue, testItem.ReferenceDecimalDigits);
                        // The EMF reference is the reading's input value passed through the UUT
                        // info's OutputToInput.
                        spdcycData.AscRefEMFValue = spdcycData.DescRefEMFValue = uutinfo.OutputToInput(input.InputValue);
                        spdcycData.AscRefEMFValueStr = spdcycData.DescRefEMFValueStr = DecimalDigitsRound.Round(spdcycData.AscRefEMFValue, testItem.ReferenceDecimalDigits);

                        spdcycData.AscUUTValue = spdcycData.DescUUTValue = input.OutputValue;
                        spdcycData.AscUUTValueStr = spdcycData.DescUUTValueStr = DecimalDigitsRound.Round(spdcycData.AscUUTValue, testItem.UUTDecimalDigits);
                    }
                }
            }
            else
            {
                for (int spIndex = 0; spIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; spIndex++)
                {
                    for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
                    {
                        var spdcycData = testItem.SourceProcessData[spIndex].SetPointDataList[cycleIndex];
                        // The cycle's results are filtered again for each set point, since the
                        // filter sits inside the per-cycle loop.
                        var subResults = processPointList.ResultPoints.Where(a => a.CycleIndex == cycleIndex + 1).ToList();
                        // Ascending and descending readings are looked up separately, by stage
                        // AscCollect or DescCollect and by the set point's sequence number.
                        var ascEndinput = subResults.Where(a => a.Stage == TemperatureCollectorMode.AscCollect &&
                                                                a.SequenceNumber == spdcycData.SequenceNumber).FirstOrDefault();
                        var descEndinput = subResults.Where(a => a.Stage == TemperatureCollectorMode.DescCollect &&
                                                                 a.SequenceNumber == spdcycData.SequenceNumber).FirstOrDefault();
                        // Both readings go through Initialize_ProgressPointData before any of
                        // their values are used.
                        Initialize_ProgressPointData(ascEndinput);
                        Initialize_ProgressPointData(descEndinput);
                        // Each direction fills its own reference, EMF reference and UUT fields,
                        // rounded the same way as in the single-reading branch.
                        spdcycData.AscRefValue = ascEndinput.InputValue;
                        spdcycData.AscRefValueStr = DecimalDigitsRound.Round(spdcycData.AscRefValue, testItem.ReferenceDecimalDigits);
                        spdcycData.AscRefEMFValue= uutinfo.OutputToInput(ascEndinput.InputValue);
                        spdcycData.AscRefEMFValueStr = DecimalDigitsRound.Round(spdcycData.AscRefEMFValue, testItem.ReferenceDecimalDigits);

                        spdcycData.AscUUTValue = ascEndinput.OutputValue;
                        spdcycData.AscUUTValueStr = DecimalDigitsRound.Round(spdcycData.AscUUTValue, testItem.UUTDecimalDigits);

                        spdcycData.DescRefValue = descEndinput.InputValue;
                        spdcycData.DescRefValueStr = DecimalDigitsRound.Round(spdcycData.DescRefValue, testItem.ReferenceDecimalDigits);
                        spdcycData.DescRefEMFValue = uutinfo.OutputToInput(descEndinput.InputValue);
                        spdcycData.DescRefEMFValueStr = DecimalDigitsRound.Round(spdcycData.DescRefEMFValue, testItem.ReferenceDecimalDigits);

                        spdcycData.DescUUTValue = descEndinput.OutputValue;
                        spdcycData.DescUUTValueStr = DecimalDigitsRound.Round(spdcycData.DescUUTValue, testItem.UUTDecimalDigits);

                    }
                }
            }
            // Returns a newly built item; within this method the calibration record is only read.
            return testItem;
        }
        #endregion
    }
}
