/*
 * Builds a digital indicator test-data record from one instrument result. It first makes a profile
 * with one calibration point per configured test point, in list order, then creates the test data
 * from the calibration record's UUT info and that profile. Next it walks each set point and each
 * repeat, picks the matching readings and fills per-cycle values and their rounded strings. For
 * ISO17025 one-way runs only upward readings are used; every other case pairs upward and downward
 * readings. JJG records get extra post-processing at the end.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Selbera.Comm.Devices.DPC2;
    using Cal2.DomainModel.Calibration.TestData;

    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// 根据温度校准记录初始化一个数字温度指示记录
        /// </summary>
        Pro_DigitalIndicator_TestData Initialize_TemperatureIndicator(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DITemperatureIndicator instrumentInfo)
        {
            Pro_Digital_IndicatorCalibrationProfile profile = new Pro_Digital_IndicatorCalibrationProfile();
            Pro_TemperatureIndicatorGaugeInfo uutInfo = calibrationRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;

            // Zero counts as a non-negative set point: set values -20, 0, 50, 100 give
            // SetPointNumber 3 and NegativeSetPointNumber 1, and together they equal the number of
            // test points.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();
            //生成点
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // The point's value is rounded to 7 decimals, but the reading match below uses the
                // unrounded SetValue. Point i matches test point i, and later code reaches it
                // through profile.Points[i], so both lists must keep the same order.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                point.Unit = instrumentInfo.InputRange.Unit.Name;
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            // Repeats is also read into CyclesCount below, which bounds the per-set-point repeat
            // loops.
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;


            // The 'as' cast above gives null when the record's UUT info is not the temperature
            // indicator type, and that null is passed on here. Accuracy comes from the global
            // parameter instance, not from the instrument result.
            Pro_DigitalIndicator_TestData temperatureIndicatorData = new Pro_DigitalIndicator_TestData(uutInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            //是否是单程
            bool isOneway = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Double ? false : true;
            int CyclesCount = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // Cleared first so the record holds only the set points built from this result.
            temperatureIndicatorData.SourceProcessData.Clear();
            temperatureIndicatorData.Profile.DivisionMethod = isOneway ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
            DITResultProcessPointList ResultProcessPointData = instrumentResultData.ResultData.ProcessPointList;
            //进行多循环单点数据的处理
            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025 && isOneway)//如果是ISO17025标准    
            {
                //点数据集合
                ObservableCollection<Pro_DigitalIndicator_SetPointData> setPointList = new ObservableCollection<Pro_DigitalIndicator_SetPointData>();
                // This branch runs only for ISO17025 with a one-way mode. Only upward readings are
                // used.
                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    Pro_DigitalIndicator_SetPointData setPointData = new Pro_DigitalIndicator_SetPointData(temperatureIndicatorData, profile.Points[i]);
                    // The raw instrument set value is stored here, not the rounded point value, so
                    // the exact-equality match below compares like with like.
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    setPointData.SequenceNumber = i + 1;
                    for (int cycleIndex = 0; cycleIndex < CyclesCount; cycleIndex++)
                    {
                        // cycleIndex runs from 0 to Repeats - 1. Readings whose RepeatIndex falls
                        // outside that range are never picked up.
                        List<DITResultProcessPoint> resultPointListTemp = ResultProcessPointData.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                        // Matching is by exact double equality of SetValue within one repeat. If
                        // no reading matches, FirstOrDefault gives null, and that repeat is
                        // skipped for this set point.
                        DITResultProcessPoint upwardPoint = resultPointListTemp.Where(t => t.ProcessDirection == ProcessDirection.Upward && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // A skipped repeat leaves SetPointDataList shorter than Cycles for this
                        // set point.
                        if (upwardPoint == null) continue;
                        // Called on each matched reading before its values are copied.
                        Initialize_ProgressPointData(upwardPoint);
                        // Each cycle entry shares the profile point of its set point.
                        Pro_DigitalIndicator_SingleCyclePointData singleCyclePointData = new Pro_DigitalIndicator_SingleCyclePointData(temperatureIndicatorData, profile.Points[i]);
                        singleCyclePointData.SequenceNumber = i + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;

                        singleCyclePointData.AscRefValue = upwardPoint.InputValue;
                        // The string fields round to the test data's reference and UUT decimal
                        // digits, so changing those digits changes the shown text but not the
                        // stored doubles.
                        singleCyclePointData.AscRefValueStr=DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, temperatureIndicatorData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = upwardPoint.OutputValue;
                        singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, temperatureIndicatorData.UUTDecimalDigits);

                        // Descending values copy the upward reading, and the descending string
                        // fields are left unset in this branch.
                        singleCyclePointData.DescRefValue = upwardPoint.InputValue;
                        singleCyclePointData.DescUUTValue = upwardPoint.OutputValue;
                        setPointData.SetPointDataList.Add(singleCyclePointData);

                    }
                    setPointList.Add(setPointData);
                }
                // Set points are added only after the whole list is built, in test-point order,
                // including set points that got no cycle data.
                for (int i = 0; i < setPointList.Count; i++)
                {
                    temperatureIndicatorData.SourceProcessData.Add(setPointList[i]);
                }
            }
            else
            {
                // Taken for every standard other than ISO17025, and for ISO17025 with a Double
                // process mode.
                ObservableCollection<Pro_DigitalIndicator_SetPointData> setPointList = new ObservableCollection<Pro_DigitalIndicator_SetPointData>();
                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    Pro_DigitalIndicator_SetPointData setPointData = new Pro_DigitalIndicator_SetPointData(temperatureIndicatorData, profile.Points[i]);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    setPointData.SequenceNumber = i + 1;
                    for (int cycleIndex = 0; cycleIndex < CyclesCount; cycleIndex++)
                    {
                        List<DITResultProcessPoint> resultPointListTemp = ResultProcessPointData.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                        DITResultProcessPoint upwardPoint = resultPointListTemp.Where(t => t.ProcessDirection == ProcessDirection.Upward && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        DITResultProcessPoint downwardPoint = resultPointListTemp.Where(t => t.ProcessDirection == ProcessDirection.Downward && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // An upward reading is required. Without one, the repeat is dropped even
                        // if a downward reading exists.
                        if (upwardPoint == null) continue;
                        // Falls back to the upward reading. For example, at set point 50, if
                        // repeat 0 has an upward reading with input 50.02 and output 49.98 and no
                        // downward reading, both ascending and descending values become 50.02 and
                        // 49.98.
                        if (downwardPoint == null) downwardPoint = upwardPoint;
                        Initialize_ProgressPointData(upwardPoint);
                        // When the fallback applied, this call gets the same object as the call
                        // above.
                        Initialize_ProgressPointData(downwardPoint);
                        Pro_DigitalIndicator_SingleCyclePointData singleCyclePointData = new Pro_DigitalIndicator_SingleCyclePointData(temperatureIndicatorData, profile.Points[i]);
                        singleCyclePointData.SequenceNumber = i + 1;
                        singleCyclePointData.SetPoint = setPointData.SetPoint;

                        singleCyclePointData.AscRefValue = upwardPoint.InputValue;
                        singleCyclePointData.AscRefValueStr=DecimalDigitsRound.Round(singleCyclePointData.AscRefValue,temperatureIndicatorData.ReferenceDecimalDigits);
                        singleCyclePointData.AscUUTValue = upwardPoint.OutputValue;
                        singleCyclePointData.AscUUTValueStr=DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, temperatureIndicatorData.UUTDecimalDigits);


                        // Unlike the ISO17025 branch, the descending string fields are filled
                        // here.
                        singleCyclePointData.DescRefValue = downwardPoint.InputValue;
                        singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, temperatureIndicatorData.ReferenceDecimalDigits);
                        singleCyclePointData.DescUUTValue = downwardPoint.OutputValue;
                        singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, temperatureIndicatorData.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(singleCyclePointData);

                    }
                    setPointList.Add(setPointData);
                }
                for (int i = 0; i < setPointList.Count; i++)
                {
                    temperatureIndicatorData.SourceProcessData.Add(setPointList[i]);
                }
            }
            // Runs only after all set points are in SourceProcessData, and only for JJG. Every
            // other standard returns the data as built.
            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                //波动处理
                temperatureIndicatorData.PaddingStabilityData();
                //偏移处理
                temperatureIndicatorData.SetShiftValue();
            }
            // The returned record holds the profile, the division method and the source data built
            // above.
            return temperatureIndicatorData;

        }

    }
}
