/*
 * Converts APC2 pressure task results into calibration-record test data for precision and digital
 * pressure gauges. ImportPressureDigitalGaugeCalData fills the digital gauge's UUT info (range,
 * resolution, accuracy) on the shared calibrationRecord. It then calls
 * InitPressureDigitalGaugeTestData for whichever as-found and as-left results are present and
 * selected, and saves the record. Both Init methods write environment data into calibrationRecord,
 * build a set-point profile from the test point list, and walk each repeat cycle, pairing every
 * set point with result points by direction and exact set value. Each cycle's readings are
 * appended to SourcePressureData as one ascending run, or an ascending run followed by a mirrored
 * run.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// APC2任务导入界面
    /// </summary>
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region 初始化压力计校准信息

        /// <summary>
        /// 初始化精密压力计校准信息
        /// </summary>
        /// <param name="instrumentResultData">仪器任务结果</param>
        /// <param name="instrumentInfo">仪器任务数据</param>
        /// <param name="isTapped">是否轻敲</param>
        /// <param name="isOneWay">是否单向</param>
        /// <returns></returns>
        private PrecisePressureGauge_TestData InitPrecisionPressureGaugeTestData(DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo, bool isTapped, bool isOneWay)
        {
            ObservableCollection<DialPressureGaugeSetPointData> setPointData1 = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> setPointData2 = new ObservableCollection<DialPressureGaugeSetPointData>();
            // These writes go to the shared calibrationRecord, so when both as-found and as-left
            // data are built, the later call's date, temperature and humidity are the ones kept.
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();
            // Set points are split by sign: for set values -10, 0, 50 and 100, SetPointNumber is 3
            // (zero counts as positive) and NegativeSetPointNumber is 1.
            var profile = new PressureCalibrationProfile()
            {
                Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                IsTapping = isTapped,
                SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count(),
                NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count(),
                Points = new ObservableCollection<CalibrationPointInfo>()
            };
            for (int pointIndex = 0; pointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; pointIndex++)
            {
                // Profile points carry set values rounded to 7 decimals, while the per-cycle
                // points below keep the raw SetValue.
                CalibrationPointInfo calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[pointIndex].SetValue, 7))
                {
                    Unit = instrumentInfo.InputRange.Unit.Name,
                    SequenceNumber = pointIndex + 1
                };
                profile.Points.Add(calPoint);
            }

            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // The one-way flag is taken from the task's ProcessMode here, replacing whatever value
            // was passed in.
            PrecisePressureGauge_TestData preciseTestData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo,profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            isOneWay = (instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay) ? true : false;
            int cycleCount = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            DITResultProcessPoint refPoint = null;
            // Readings from every cycle accumulate in the same SourcePressureData; the profile's
            // Cycles equals this loop count.
            for (int cycleIndex = 0; cycleIndex < cycleCount; cycleIndex++)
            {
                // Fresh collections per cycle keep one cycle's readings from leaking into the
                // next.
                setPointData1 = new ObservableCollection<DialPressureGaugeSetPointData>();
                setPointData2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                var resultProcessPointList = instrumentResultData.ResultData.ProcessPointList;
                // Despite the name, this holds every result point of the current repeat in both
                // directions; the direction filter is applied per set point below.
                var downGoingProcessPointList = resultProcessPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                for (int pointIndex = 0; pointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; pointIndex++)
                {
                    CalibrationPointInfo calPointInfo = new CalibrationPointInfo
                    {
                        SequenceNumber = pointIndex + 1,
                        Unit = instrumentInfo.InputRange.Unit.Name,
                        SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[pointIndex].SetValue
                    };
                    DialPressureGaugeSetPointData pointData1 = new DialPressureGaugeSetPointData(preciseTestData, calPointInfo);
                    DialPressureGaugeSetPointData pointData2 = new DialPressureGaugeSetPointData(preciseTestData, calPointInfo);
                    // Matching uses exact double equality with the raw set value, so a result
                    // point is found only if its SetValue is identical; otherwise FirstOrDefault
                    // yields null and the readings become NaN.
                    var downPoint = downGoingProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Downgoing && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    // In one-way mode the second reading reuses the first direction's point, so
                    // both halves of the pair carry the same values.
                    if (isOneWay == true)
                    {
                        refPoint = downPoint;
                    }
                    else
                    {
                        refPoint = downGoingProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Upgoing && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    }
                    pointData1.SequenceNumber = pointIndex + 1;
                    // The second half is numbered so that the pairs mirror around the midpoint:
                    // with 5 test points, pointIndex 0 gets 10 and pointIndex 4 gets 6, while the
                    // first half gets 1 to 5.
                    pointData2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - pointIndex;
                    pointData1.CycleIndex = cycleIndex + 1;
                    pointData2.CycleIndex = cycleIndex + 1;
                    pointData1.CalibrationPoint = calPointInfo;
                    pointData2.CalibrationPoint = calPointInfo;
                    // Missing result points are stored as NaN rather than zero, so absent readings
                    // remain distinguishable from real ones.
                    pointData1.RefValue = (downPoint != null) ? downPoint.InputValue : double.NaN;
                    pointData2.RefValue = (refPoint != null) ? refPoint.InputValue : double.NaN;
                    pointData1.NotTappedUUTValue = (downPoint != null) ? downPoint.OutputValue : double.NaN;
                    pointData2.NotTappedUUTValue = (refPoint != null) ? refPoint.OutputValue : double.NaN;
                    // With tapping, the tapped reading comes from OutputSecondValue; without it,
                    // the tapped and not-tapped values are both the plain OutputValue.
                    if (isTapped)
                    {
                        pointData1.TappedUUTValue = (downPoint != null) ? downPoint.OutputSecondValue : double.NaN;
                        pointData2.TappedUUTValue = (refPoint != null) ? refPoint.OutputSecondValue : double.NaN;
                    }
                    else
                    {
                        pointData1.TappedUUTValue = (downPoint != null) ? downPoint.OutputValue : double.NaN;
                        pointData2.TappedUUTValue = (refPoint != null) ? refPoint.OutputValue : double.NaN;
                    }
                    setPointData1.Add(pointData1);
                    setPointData2.Add(pointData2);
                }
                // Only the ISO17025 one-way case stores a single run per cycle; every other case
                // stores both runs, including non-ISO one-way tasks whose second run repeats the
                // first run's values.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isOneWay)
                {
                    preciseTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int i = 0; i < setPointData1.Count; i++)
                    {
                        preciseTestData.SourcePressureData.Add(setPointData1[i]);
                    }
                }
                else
                {
                    preciseTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < setPointData1.Count; i++)
                    {
                        preciseTestData.SourcePressureData.Add(setPointData1[i]);
                    }
                    // Adding the second run in reverse gives sequence numbers 6 to 10 after 1 to 5
                    // in the 5-point example, so each cycle reads as up then back down.
                    for (int i = setPointData2.Count - 1; i > -1; i--)
                    {
                        preciseTestData.SourcePressureData.Add(setPointData2[i]);
                    }
                }
            }
            return preciseTestData;
        }
        #endregion

        #region 压力数字计校准数据
        /// <summary>
        /// 导入压力数字计校准数据
        /// </summary>
        /// <param name="task">任务</param>
        private void ImportPressureDigitalGaugeCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                // Sets up the shared calibrationRecord, which the code below then fills in.
                InliCommonRecord(task);
                var dipInstrumentInfo = task.Instrument as DIPressureDigitalGauge;
                var asleftResult = task.AsLeftResultInfo;
                var asFoundData = task.AsFoundResultInfo;

                // Digital gauges are never tapped; this false is passed into the Init method's
                // isOneWay parameter, which that method replaces from ProcessMode.
                bool isTapped = false;
                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo
                {
                    UUTType =UUTTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE).FirstOrDefault(),
                    UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                    UUTName = dipInstrumentInfo.Name,
                    UUTID = dipInstrumentInfo.ID.ToString("N")
                };

                // The gauge range comes from the instrument's input range and unit name.
                var LRV = dipInstrumentInfo.InputRange.LRV;
                var URV = dipInstrumentInfo.InputRange.URV;

                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(LRV, URV, dipInstrumentInfo.InputRange.Unit.Name);

                //设置分辨率
                if (dipInstrumentInfo.Decimals != 0)
                {
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = 1 / Math.Pow(10, dipInstrumentInfo.Decimals);
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = 1 / Math.Pow(10, GetToleranceDecimals(dipInstrumentInfo.TError.Errors[0]));
                }

                // Runs before the accuracy check below, which reads Accuracy.FSPercent from the
                // UUTInfo.
                InitCalibrationRecordCommonPart(task);
                try
                {
                    // First throws when no listed accuracy lies within 0.00001 of the gauge's FS
                    // percent; the catch then records that value as a custom accuracy.
                    var accuracy = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "DigitalPressureGauge");
                }
                // Each test data set is built only when its result exists and the user selected
                // it; otherwise the record's slot is set to null.
                if (asFoundData != null && _IsSelectedAsFound)
                {
                    calibrationRecord.AsFoundData = InitPressureDigitalGaugeTestData(asFoundData, dipInstrumentInfo, isTapped);
                }
                else
                {
                    calibrationRecord.AsFoundData = null;
                }
                if (asleftResult != null && _IsSelectedAsLeft)
                {
                    // Building as-left after as-found means the as-left run's date, temperature
                    // and humidity overwrite the as-found values in CalibrationInfo.
                    calibrationRecord.AsLeftData = InitPressureDigitalGaugeTestData(asleftResult, dipInstrumentInfo, isTapped);
                }
                else
                {
                    calibrationRecord.AsLeftData = null;
                }
                // importRecordNos is passed by reference so the save step can update the caller's
                // record-number string.
                SaveForDataCenter(task.Instrument,  ref importRecordNos);
            }
            catch (Exception ex)
            {
                // Any exception during the import is passed to ImportErrorMessage with the
                // instrument name instead of propagating to the caller.
                ImportErrorMessage(ex, task.Instrument.Name);
            }
        }

        /// <summary>
        /// 初始化压力数字计校准信息
        /// </summary>
        /// <param name="instrumentResultData">仪器任务结果</param>
        /// <param name="instrumentInfo">仪器任务数据</param>
        /// <param name="isOneWay">是否单向</param>
        /// <returns></returns>
        private DigitalPressureGauge_TestData InitPressureDigitalGaugeTestData(DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo,  bool isOneWay)
        {
            // Unlike the precision version, these two collections are reused across cycles and
            // emptied with Clear.
            ObservableCollection<DigitalPressureGaugeSetPointData> setPointData1 = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            ObservableCollection<DigitalPressureGaugeSetPointData> setPointData2 = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();
            var profile = new PressureCalibrationProfile()
            {
                Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count(),
                NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count(),
                Points = new ObservableCollection<CalibrationPointInfo>()
            };
            for (int pointIndex = 0; pointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; pointIndex++)
            {
                // Rounds each set value to 7 decimals for the profile point only.
                CalibrationPointInfo calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[pointIndex].SetValue, 7));

                calPoint.Unit = instrumentInfo.InputRange.Unit.Name;
                calPoint.SequenceNumber = pointIndex + 1;
                profile.Points.Add(calPoint);
            }

            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            DigitalPressureGauge_TestData digitalTestData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            // The passed flag is replaced by the task's stroke mode, so callers' values have no
            // effect.
            isOneWay = (instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay) ? true : false;
            int cycleCount = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            DITResultProcessPoint refPoint = null;
            for (int cycleIndex = 0; cycleIndex < cycleCount; cycleIndex++)
            {
                // Clearing is enough here because the readings were already added to
                // SourcePressureData one by one, so earlier cycles' entries stay there.
                setPointData1.Clear();
                setPointData2.Clear();
                var resultProcessPointList = instrumentResultData.ResultData.ProcessPointList;
                // Filters by repeat index only; direction is matched per set point below.
                var downGoingProcessPointList = resultProcessPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                for (int pointIndex = 0; pointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; pointIndex++)
                {
                    CalibrationPointInfo calPointInfo = new CalibrationPointInfo
                    {
                        SequenceNumber = pointIndex + 1,
                        Unit = instrumentInfo.InputRange.Unit.Name,
                        SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[pointIndex].SetValue
                    };
                    DigitalPressureGaugeSetPointData pointData1 = new DigitalPressureGaugeSetPointData(digitalTestData, calPointInfo);
                    DigitalPressureGaugeSetPointData pointData2 = new DigitalPressureGaugeSetPointData(digitalTestData, calPointInfo);
                    // A reading is found only when direction and raw set value match exactly;
                    // otherwise the value stays NaN.
                    var downPoint = downGoingProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Downgoing && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    if (isOneWay == true)
                    {
                        refPoint = downPoint;
                    }
                    else
                    {
                        refPoint = downGoingProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Upgoing && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    }
                    pointData1.SequenceNumber = pointIndex + 1;
                    // Mirrored numbering: with N test points, the second run counts down from 2N
                    // to N+1.
                    pointData2.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - pointIndex;
                    pointData1.CycleIndex = cycleIndex + 1;
                    pointData2.CycleIndex = cycleIndex + 1;
                    pointData1.CalibrationPoint = calPointInfo;
                    pointData2.CalibrationPoint = calPointInfo;
                    pointData1.RefValue = (downPoint != null) ? downPoint.InputValue : double.NaN;
                    pointData2.RefValue = (refPoint != null) ? refPoint.InputValue : double.NaN;
                    // Digital gauges keep a single UUTValue per reading, with no tapped or
                    // not-tapped split.
                    pointData1.UUTValue = (downPoint != null) ? downPoint.OutputValue : double.NaN;
                    pointData2.UUTValue = (refPoint != null) ? refPoint.OutputValue : double.NaN;

                    setPointData1.Add(pointData1);
                    setPointData2.Add(pointData2);
                }
                // ISO17025 with a one-way stroke stores only the first run; other cases append the
                // second run reversed so each cycle ends back at the first set point.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isOneWay)
                {
                    digitalTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int i = 0; i < setPointData1.Count; i++)
                    {
                        digitalTestData.SourcePressureData.Add(setPointData1[i]);
                    }
                }
                else
                {
                    digitalTestData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < setPointData1.Count; i++)
                    {
                        digitalTestData.SourcePressureData.Add(setPointData1[i]);
                    }
                    for (int i = setPointData2.Count - 1; i > -1; i--)
                    {
                        digitalTestData.SourcePressureData.Add(setPointData2[i]);
                    }
                }
            }
            return digitalTestData;
        }
        #endregion
    }
}
