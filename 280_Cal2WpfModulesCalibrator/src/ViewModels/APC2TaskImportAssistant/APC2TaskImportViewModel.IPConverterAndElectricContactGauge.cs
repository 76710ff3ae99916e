/*
 * Turns instrument test results from an APC2 task into calibration test data for two device kinds,
 * I/P converters and electric contact pressure gauges. For I/P converters, a profile is built from
 * the task's configured test points, and then each repeat's measured points are matched to those
 * test points by direction and set value. For electric contact gauges, the shared
 * calibrationRecord gets new UUT info, range, resolution and accuracy, then as-found and as-left
 * data, and is then saved. Both paths write into the calibrationRecord field, so each import
 * overwrites what the previous one set there.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Metro;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.Modules.CalibratorBase;


    using Selbera.Comm.Devices.DPC2;
    using Selbera.Domain;
    using DomainModel.Calibration;
    using DomainModel.Calibration.CalibrationPoint;
    using DomainModel.Calibration.Profiles;
    using DomainModel.Calibration.SetPointData;
    using DomainModel.Calibration.TestData;
    using DomainModel.Calibration.UUTInfo;
    using Unit = Selbera.Domain.Unit;
    #endregion
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region Private Methods

        #region IPConverterTestData
        private JJG23_1989_TestData InitIPConverterTestData(DITResultInfo instrumentResultData, DIIPConverter instrumentInfo, bool isOneWay)
        {
            ObservableCollection<RoundTripIPConvertersSetPointData> testPointAscData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            ObservableCollection<RoundTripIPConvertersSetPointData> testPointDescData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // Environment values are written to the shared record on every call, so a later call
            // for another result replaces these values.
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();
            // The "as" cast yields null if UUTInfo is not a PressureGaugeInfo, and reading Range
            // would then throw, so UUTInfo must already be set before this call.
            IPConvertersCalibrationProfile calProfile
             = new IPConvertersCalibrationProfile()
             {
                 Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                 SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count(),
                 NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count(),
                 Points = new ObservableCollection<CalibrationPointInfo>()
             };

            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points use the set value rounded to 7 decimals, while the matching loop
                // below compares against the unrounded value.
                CalibrationPointInfo tempCalPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                tempCalPoint.Unit = instrumentInfo.InputRange.Unit.Name;
                tempCalPoint.SequenceNumber = i + 1;
                calProfile.Points.Add(tempCalPoint);

            }
            calProfile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // If UUTInfo is not an IPConvertersInfo, the cast passes null to the constructor.
            JJG23_1989_TestData testData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, calProfile, GlobalParam.Instance.IPConverters.Accuracy);
            #region 测试数据初始化
            testData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // The incoming isOneWay argument is ignored and replaced by the process mode stored
            // with the result.
            isOneWay = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay ? true : false;

            int circleNumber = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            DITResultProcessPointList dataList;
            List<DITResultProcessPoint> ascDataList;
            for (int cycleIndex = 0; cycleIndex < circleNumber; cycleIndex++)
            {

                testPointAscData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                testPointDescData = new ObservableCollection<RoundTripIPConvertersSetPointData>();

                dataList = instrumentResultData.ResultData.ProcessPointList;
                // Results are grouped by zero-based RepeatIndex, while the stored CycleIndex is
                // one-based.
                ascDataList = dataList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    CalibrationPointInfo calPointInfo = new CalibrationPointInfo()
                    {
                        SequenceNumber = i + 1,
                        Unit = instrumentInfo.InputRange.Unit.Name,
                        SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue
                    };
                    // Matching uses exact double equality between the result's SetValue and the
                    // test point's SetValue, so a point whose values differ only slightly is
                    // treated as missing.
                    DITResultProcessPoint ascPoint = ascDataList.Where(t => (t.ProcessDirection == ProcessDirection.Ascending
                          && t.SetValue == calPointInfo.SetPoint)
                      ).FirstOrDefault();
                    // In one-way mode the ascending reading is reused as the descending reading,
                    // so both sides of the record hold the same values.
                    DITResultProcessPoint descPoint = ascPoint;
                    if (!isOneWay)
                        descPoint = ascDataList.Where(t => (t.ProcessDirection == ProcessDirection.Descending
                        && t.SetValue == calPointInfo.SetPoint)
                        ).FirstOrDefault();
                    // Each record holds both the up and the down reading for one point in one
                    // cycle, and missing readings become NaN. For example, 3 points with 2 repeats
                    // produce 6 records, with SequenceNumber 1 to 3 in each of CycleIndex 1 and 2.
                    RoundTripIPConvertersSetPointData setpointData = new RoundTripIPConvertersSetPointData()
                    {
                        TestData = testData,
                        SequenceNumber = i + 1,
                        CycleIndex = cycleIndex + 1,
                        CalibrationPoint = calPointInfo,
                        // 实际值可能为空
                        AscRefValue = ascPoint == null ? double.NaN : ascPoint.InputValue,
                        AscUUTValue = ascPoint == null ? double.NaN : ascPoint.OutputValue,
                        DescRefValue = descPoint == null ? double.NaN : descPoint.InputValue,
                        DescUUTValue = descPoint == null ? double.NaN : descPoint.OutputValue,
                    };
                    testPointAscData.Add(setpointData);

                }

                // One-way division is chosen only when the run was one-way and the standard is
                // ISO17025; every other case is treated as symmetric.
                if (isOneWay && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    //单程校准点
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    // Records are appended across cycles, so PressureData ends up ordered cycle by
                    // cycle.
                    for (int i = 0; i < testPointAscData.Count; i++)
                    {
                        testData.PressureData.Add(testPointAscData[i]);
                    }
                }
                else
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < testPointAscData.Count; i++)
                    {
                        testData.PressureData.Add(testPointAscData[i]);
                    }
                    for (int i = testPointDescData.Count - 1; i > -1; i--)
                    {
                        testData.PressureData.Add(testPointDescData[i]);
                    }
                }
            }
            #endregion
            return testData;
        }
        #endregion

        /// <summary>
        /// 试电接点压力表
        /// </summary>
        /// <param name="task"></param>
        /// <param name="importRecordNos"></param>
        private void ImportElectricContactPressureGaugeCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                InliCommonRecord(task);
                DIPressureContactGauge instrumentInfo = task.Instrument as DIPressureContactGauge;
                DITResultInfo asLeft = task.AsLeftResultInfo;
                DITResultInfo asFound = task.AsFoundResultInfo;
                bool retentionTimeEnabled = false;
                // Tap defaults to enabled when neither result has process settings, and the
                // as-found setting takes precedence over the as-left one.
                bool tapEnable = true;
                if (asFound != null && asFound.TestInfo.ProcessSetting != null)
                {
                    // If the settings are not DITDialGaugeProcessTestSettings, the cast yields
                    // null and the outer catch reports the failure.
                    tapEnable = (asFound.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
                }
                else if (asLeft != null && asLeft.TestInfo.ProcessSetting != null)
                {
                    tapEnable = (asLeft.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
                }
                // UUTType is the first list entry with the electric contact gauge ID, or null if
                // the list has none.
                calibrationRecord.UUTInfo = new ElectricContactPressureGaugeInfo()
                {
                    UUTType = UUTTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE).FirstOrDefault(),//电接点压力表
                    UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                    UUTName = instrumentInfo.Name,
                    UUTID = instrumentInfo.ID.ToString("N"),
                    StopPin = true
                };
                double LRV = instrumentInfo.InputRange.LRV;
                double URV = instrumentInfo.InputRange.URV;
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(LRV, URV, instrumentInfo.InputRange.Unit.Name);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = 1 / Math.Pow(10, GetToleranceDecimals(instrumentInfo.TError.Errors[0]));
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;


                // This runs after UUTInfo and its range are set and before the accuracy check
                // below, which reads UUTInfo.Accuracy.
                InitCalibrationRecordCommonPart(task);
                try
                {
                    // First throws when no listed accuracy lies within 0.00001 of the gauge's
                    // FSPercent, and the catch then stores that value as a custom accuracy. The
                    // bare catch also handles any other exception raised here the same way.
                    double UUTAccuracy = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "DialPressureGauge");
                }

                // Test data is built only when the result exists and the user selected that stage.
                // Otherwise the field is set to null, so the record holds no data for that stage.
                if (asFound != null && _IsSelectedAsFound == true)
                {
                    // retentionTimeEnabled is always false on this path.
                    calibrationRecord.AsFoundData = InitElectricContactPressureGaugeTestData(asFound, instrumentInfo, tapEnable, retentionTimeEnabled);
                }
                else
                {
                    calibrationRecord.AsFoundData = null;
                }
                if (asLeft != null && _IsSelectedAsLeft == true)
                {
                    calibrationRecord.AsLeftData = InitElectricContactPressureGaugeTestData(asLeft, instrumentInfo, tapEnable, retentionTimeEnabled);
                }
                else
                {
                    calibrationRecord.AsLeftData = null;
                }
                // Saving happens only if every step above succeeded. Any exception skips it and is
                // reported against the instrument's name instead.
                SaveForDataCenter(task.Instrument, ref importRecordNos);
            }
            catch (Exception ex)
            {
                ImportErrorMessage(ex, task.Instrument.Name);
            }
        }
        #endregion
    }
}
