/*
 * Converts pressure-filled thermometer calibration data under the JJF1909_2021 specification
 * between the domain calibration record and the report DTO, in both directions. The
 * record-to-report overload walks the as-found and as-left test data. It copies decimals,
 * profiles, checked result items and the indicator and switch set points into new DTO objects,
 * then calls report.Calculate once at the end. The report-to-record overload rebuilds each domain
 * test data from the DUT info and its profile. It writes DTO values into the set points that
 * object already holds, matching them by position, and stores the result as as-found or as-left
 * according to its flag.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using TestDataBase = Selbera.ACal.Dto.Reports.TestDataBase;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// Registered for the pressure-filled thermometer JJF1909_2021 specification; the result-item
    /// and set-point helpers called below are not defined here and come from the temperature base
    /// converter.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.PressureFilledThermometer_JJF1909_2021)]
    public class PressureFilledThermometerTestRecordDtoConverter : TemperatureTestRecordDtoConverter
    {
        /// <summary>
        /// Record to report: the report's test-data list is replaced outright, and the DUT test
        /// profile on the report is overwritten on every pass of the loop, so when both as-found
        /// and as-left data exist, the as-left profile is the one left on the report.
        /// </summary>
        public override void ConvertTestDatas(Cal2.DomainModel.Calibration.CalibrationRecord acalRecord, TestReport report)
        {
            report.TestDataList = new List<TestDataBase>();
            // As-found is listed first, so it precedes as-left in the report list; either slot may
            // be null and is skipped in the loop.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testDatas_temp = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase> { acalRecord.AsFoundData, acalRecord.AsLeftData };

            //创建换所用的设备转换类：
            UUTDtoConverter uutDtoConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER, true);

            // The typed foreach casts each element to the JJF1909_2021 test data; a null slot
            // passes the cast and is then skipped by the check below.
            foreach (Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData acalTestData in testDatas_temp)
            {
                if (acalTestData == null)
                    continue;
                PressureFilledThermometerTestData_JJF1909_2021 reportTestData = new PressureFilledThermometerTestData_JJF1909_2021();
                PressureFilledThermometerInfo acalUUT = acalTestData.UUTInfo as PressureFilledThermometerInfo;
                reportTestData.ID = acalTestData.ID;
                reportTestData.UUTDecimals = acalTestData.UUTDecimalDigits;
                reportTestData.UUTDecimals_T = acalTestData.UUTDecimalDigits_T;
                try
                {
                    // Reference decimals are read from the ascending point of the first round trip
                    // of the first indicator set point. If the indicator item is missing, a list
                    // is empty or a step is null, the catch supplies 4 and 3 instead. Example: a
                    // test data with no indicator set points gets RefDecimals 4 and RefDecimals_T
                    // 3.
                    var setPointData = acalTestData.TestItemOfIndicator.SetPointDatas[0]?.RoundTripSetPointData[0]?.AscSetPointData;
                    reportTestData.RefDecimals = setPointData.ReferenceDecimalDigits;
                    reportTestData.RefDecimals_T = setPointData.ReferenceDecimalDigits_T;
                }
                catch
                {
                    reportTestData.RefDecimals = 4;
                    reportTestData.RefDecimals_T = 3;
                }
                // Only AsFound data is flagged as not as-left; any other data type is reported as
                // as-left, and the reverse overload uses this flag to decide which record slot the
                // data returns to.
                if (acalTestData.DataType == TestDataType.AsFound)
                {
                    reportTestData.IsAsLeftData = false;
                }
                else
                {
                    reportTestData.IsAsLeftData = true;
                }

                //转换温度设备信息
                report.DUTInfo.TestProfile = uutDtoConverter.ConvertProfile(acalTestData.UUTInfo.DUTProfile);

                //转换过程参数
                reportTestData.Profile = ConvertToTemperatureCalibrationProfile(acalTestData.Profile);

                //TestItemOfAppearanceCheck:    
                if (acalTestData.TestItemOfAppearanceCheck.IsCheck)
                    reportTestData.TestItemOfAppearanceCheck = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfAppearanceCheck, null);

                //TestItemOfInsulationResistance: 
                if (acalTestData.TestItemOfInsulationResistance.IsCheck)
                    reportTestData.TestItemOfInsulationResistance = ConvertToDtoTestResultItemWithValue(acalTestData.TestItemOfInsulationResistance, 21, "MΩ", null);

                //TestItemOfIndicator
                if (acalTestData.TestItemOfIndicator != null)
                {
                    // Within the indicator item, the reading error is always converted, while
                    // hysteresis and data difference are converted only when checked; unchecked
                    // items stay unset on the DTO.
                    reportTestData.TestItemOfIndicator = new JJF1909_2021_IndicatorTestDataItem();
                    reportTestData.TestItemOfIndicator.SetPointDatas = new List<PressureFilledThermometerSetPointDataFinalResult>();
                    //TemperatureIndicatorTestItem-->TestItemOfReadingError:
                    {
                        reportTestData.TestItemOfIndicator.TestItemOfReadingError = ConvertToDtoTestResultItemWithError(acalTestData.TestItemOfIndicator.TestItemOfReadingError, null);
                        //TemperatureIndicatorTestItem-->TestItemOfHysteresisError:
                        if (acalTestData.TestItemOfIndicator.TestItemOfHysteresisError.IsCheck)
                            reportTestData.TestItemOfIndicator.TestItemOfHysteresisError = ConvertToDtoTestResultItemWithError(acalTestData.TestItemOfIndicator.TestItemOfHysteresisError, null);
                        //TemperatureIndicatorTestItem-->TestItemOfDataDifference
                        if (acalTestData.TestItemOfIndicator.TestItemOfDataDifference.IsCheck)
                            reportTestData.TestItemOfIndicator.TestItemOfDataDifference = ConvertToDtoTestResultItemWithError(acalTestData.TestItemOfIndicator.TestItemOfDataDifference, null);

                        // Each domain final result is cast to the pressure-filled thermometer type
                        // by the typed foreach before its round trips are copied one by one.
                        foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerSetPointDataFinalResult acalSetPointDataFinalResult in acalTestData.TestItemOfIndicator.SetPointDatas)
                        {
                            // Final results that are null or have no round-trip data are dropped,
                            // so the DTO set-point list can be shorter than the domain list.
                            if (acalSetPointDataFinalResult == null || acalSetPointDataFinalResult.RoundTripSetPointData == null)
                                continue;
                            PressureFilledThermometerSetPointDataFinalResult reportSetPointDataFinalResult = new PressureFilledThermometerSetPointDataFinalResult();
                            reportSetPointDataFinalResult.SetPoint = acalSetPointDataFinalResult.SetPoint;
                            reportSetPointDataFinalResult.RoundTripSetPointData = new List<PressureFilledThermometerRoundTripSetPointData>();
                            foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerRoundTripSetPointData acalRoundTripSetPointData in acalSetPointDataFinalResult.RoundTripSetPointData)
                            {
                                if (acalRoundTripSetPointData == null)
                                    continue;
                                PressureFilledThermometerRoundTripSetPointData reportRoundTripSetPointData = new PressureFilledThermometerRoundTripSetPointData();
                                if (acalRoundTripSetPointData.AscSetPointData != null)
                                {
                                    // Only the pressure-filled thermometer set-point type is
                                    // converted; a point of another type fails the as cast and
                                    // leaves that direction null on the DTO round trip.
                                    var rundSetPoint = acalRoundTripSetPointData.AscSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerSetPointData;
                                    if (rundSetPoint != null)
                                    {
                                        var reportAscSetPointData = new PressureFilledThermometerSetPointData();
                                        ConvertToDtoTemperatureIndicatorSetPointDataBase(reportAscSetPointData, rundSetPoint);
                                        reportRoundTripSetPointData.AscSetPointData = reportAscSetPointData;
                                    }
                                }
                                if (acalRoundTripSetPointData.DescSetPointData != null)
                                {
                                    var rundSetPoint = acalRoundTripSetPointData.DescSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerSetPointData;
                                    if (rundSetPoint != null)
                                    {
                                        var reportDescSetPointData = new PressureFilledThermometerSetPointData();
                                        ConvertToDtoTemperatureIndicatorSetPointDataBase(reportDescSetPointData, rundSetPoint);
                                        reportRoundTripSetPointData.DescSetPointData = reportDescSetPointData;
                                    }
                                }
                                // The round trip is added even when neither direction converted,
                                // so the DTO keeps one entry for each non-null domain round trip.
                                reportSetPointDataFinalResult.RoundTripSetPointData.Add(reportRoundTripSetPointData);
                            }
                            reportTestData.TestItemOfIndicator.SetPointDatas.Add(reportSetPointDataFinalResult);
                        }
                    }
                }

                //TestItemOfSwitch  
                if (acalTestData.TestItemOfSwitch != null)
                {
                    reportTestData.TestItemOfSwitch = new JJF1909_2021_SwitchTestDataItem();
                    reportTestData.TestItemOfSwitch.SetPointDatas = new List<PressureFilledThermometerSwitchSetPointData>();
                    //TemperatureSwitchTestItem-->TestItemOfSetPointError:
                    {
                        // The switch set-point error is always converted, while the differential
                        // gap is converted only when it is checked.
                        reportTestData.TestItemOfSwitch.TestItemOfSetPointError = ConvertToDtoTestResultItemWithError(acalTestData.TestItemOfSwitch.TestItemOfSetPointError, null);
                        //TemperatureSwitchTestItem-->TestItemOfDifferentialGap:
                        if (acalTestData.TestItemOfSwitch.TestItemOfDifferentialGap.IsCheck)
                            reportTestData.TestItemOfSwitch.TestItemOfDifferentialGap = ConvertToDtoTestResultItemWithError(acalTestData.TestItemOfSwitch.TestItemOfDifferentialGap, null);

                        // Every switch set point is converted; unlike the indicator loop there is
                        // no null check on the element.
                        foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureSwitchSetPointDataBase acalSetPointDataBase in acalTestData.TestItemOfSwitch?.SetPointDatas)
                        {
                            var reportSetPointData = new PressureFilledThermometerSwitchSetPointData();
                            reportSetPointData.SetPoint = acalSetPointDataBase.SetPoint;
                            // The switching-value lists and the tolerance are created before the
                            // base helper runs, so it receives a DTO whose collections are not
                            // null.
                            reportSetPointData.HighSwitchingValues = new List<double?>();
                            reportSetPointData.LowSwitchingValues = new List<double?>();
                            reportSetPointData.ToleranceOfDifferentialGap = new ToleranceValue();
                            PressureFilledThermometerSwitchSetPointData reportTemperatureSwitchSetPointData = reportSetPointData;
                            ConvertToACalTemperatureSwitchSetPointDataBase(reportTemperatureSwitchSetPointData, acalSetPointDataBase);
                            reportTestData.TestItemOfSwitch.SetPointDatas.Add(reportTemperatureSwitchSetPointData);
                        }
                    }
                }

                // The test data is added to the report only after all its items and set points are
                // filled.
                report.TestDataList.Add(reportTestData);
            }

            // Calculated once, after every test data has been added, so the report's results cover
            // both as-found and as-left data.
            report.Calculate();
        }

        /// <summary>
        /// Report to record: the DUT info is converted once, before the loop, and the same UUT info
        /// object is passed to every rebuilt test data.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, Cal2.DomainModel.Calibration.CalibrationRecord acalRecord)
        {
            //创建换所用的设备转换类：
            UUTDtoConverter uutDtoConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER, true);
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (PressureFilledThermometerTestData_JJF1909_2021 reportTestData in report.TestDataList)
            {
                if (reportTestData == null)
                    continue;
                var calibrationProfile = ConvertToTemperatureCalibrationProfile(reportTestData.Profile);
                // The indexed loops below never create set points; they only write into existing
                // ones. This object must therefore already hold indicator and switch set points
                // laid out from the profile in the same order as the report.
                Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData acalTestData = new Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData(uutInfo, calibrationProfile, null);
                acalTestData.UpdateAllSetPointDataReferenceToTestData();

                // The report's ID is copied onto the rebuilt test data before its result items are
                // filled.
                acalTestData.ID = reportTestData.ID;
                //TestItemOfAppearanceCheck:                                        
                ConvertToACalTestResultItemWithBool(acalTestData.TestItemOfAppearanceCheck, reportTestData.TestItemOfAppearanceCheck);

                //TestItemOfInsulationResistance:
                ConvertToACalTestResultItemWithValue(acalTestData.TestItemOfInsulationResistance, reportTestData.TestItemOfInsulationResistance);

                //TestItemOfIndicator
                if (reportTestData.TestItemOfIndicator != null)
                {
                    // Entries are paired by position: the i-th DTO final result fills the i-th
                    // domain one, and the j-th round trip below fills the j-th domain round trip.
                    // Example: a DTO with three set points writes into domain set points 0, 1 and
                    // 2.
                    for (int i = 0; i < reportTestData.TestItemOfIndicator.SetPointDatas.Count; i++)
                    {
                        var acalSetPointDataFinalResult = acalTestData?.TestItemOfIndicator?.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerSetPointDataFinalResult;
                        var reportSetPointDataFinalResult = reportTestData.TestItemOfIndicator.SetPointDatas[i];
                        for (int j = 0; j < reportSetPointDataFinalResult.RoundTripSetPointData.Count; j++)
                        {
                            var acalRoundTripSetPointData = acalSetPointDataFinalResult?.RoundTripSetPointData[j] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerRoundTripSetPointData;
                            var reportRoundTripSetPointData = reportSetPointDataFinalResult.RoundTripSetPointData[j];
                            if (reportRoundTripSetPointData.AscSetPointData != null)
                            {
                                if (acalRoundTripSetPointData.AscSetPointData != null)
                                {
                                    // Reference decimals come from the test-data level, matching
                                    // how the forward overload read them from the first point.
                                    // They are set on every ascending and descending point before
                                    // that point's values are copied.
                                    acalRoundTripSetPointData.AscSetPointData.ReferenceDecimalDigits = reportTestData.RefDecimals;
                                    acalRoundTripSetPointData.AscSetPointData.ReferenceDecimalDigits_T = reportTestData.RefDecimals_T;
                                    ConvertToACalTemperatureIndicatorSetPointDataBase(reportRoundTripSetPointData.AscSetPointData, acalRoundTripSetPointData.AscSetPointData);
                                    // Reference devices are updated only after the point's values
                                    // are in place, and the call is given the whole test data.
                                    UpdateSetPointRefDevices(acalRoundTripSetPointData.AscSetPointData, acalTestData);
                                }
                            }
                            else
                            {
                                // A direction missing from the report is cleared on the record.
                                // Example: a round trip that carries only ascending data ends with
                                // DescSetPointData set to null.
                                acalRoundTripSetPointData.AscSetPointData = null;
                            }
                            if (reportRoundTripSetPointData.DescSetPointData != null)
                            {
                                if (acalRoundTripSetPointData.DescSetPointData != null)
                                {
                                    acalRoundTripSetPointData.DescSetPointData.ReferenceDecimalDigits = reportTestData.RefDecimals;
                                    acalRoundTripSetPointData.DescSetPointData.ReferenceDecimalDigits_T = reportTestData.RefDecimals_T;
                                    ConvertToACalTemperatureIndicatorSetPointDataBase(reportRoundTripSetPointData.DescSetPointData, acalRoundTripSetPointData.DescSetPointData);
                                    UpdateSetPointRefDevices(acalRoundTripSetPointData.DescSetPointData, acalTestData);
                                }
                            }
                            else
                            {
                                acalRoundTripSetPointData.DescSetPointData = null;
                            }
                        }
                    }
                }

                //TestItemOfSwitch  
                if (reportTestData.TestItemOfSwitch != null)
                {
                    // Switch set points are paired by position in the same way as indicator set
                    // points, and each one gets its reference devices updated after its values are
                    // copied.
                    for (int i = 0; i < reportTestData.TestItemOfSwitch.SetPointDatas.Count; i++)
                    {
                        var acalSetPointData = acalTestData?.TestItemOfSwitch?.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.PressureFilledThermometerSwitchSetPointData;
                        var reportSetPointData = reportTestData.TestItemOfSwitch.SetPointDatas[i];
                        ConvertToDtoTemperatureSwitchSetPointDataBase(reportSetPointData, acalSetPointData);
                        UpdateSetPointRefDevices(acalSetPointData, acalTestData);
                    }
                }

                // The flag picks the record slot, so if two report test datas share a flag, the
                // later one replaces the earlier. DataType is set to match the slot before
                // Calculate runs on the stored data.
                if (reportTestData.IsAsLeftData)
                {
                    acalRecord.AsLeftData = acalTestData;
                    acalTestData.DataType = TestDataType.AsLeft;
                    acalRecord.AsLeftData.Calculate();
                }
                else
                {
                    acalRecord.AsFoundData = acalTestData;
                    acalTestData.DataType = TestDataType.AsFound;
                    acalRecord.AsFoundData.Calculate();
                }
            }
        }

    }
}
