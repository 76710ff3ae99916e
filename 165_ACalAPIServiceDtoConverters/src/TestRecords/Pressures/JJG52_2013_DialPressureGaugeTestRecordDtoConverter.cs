/*
 * Converts dial pressure gauge test data for the JJG52_2013 specification between a calibration
 * record and a report DTO, in both directions. The first ConvertTestDatas reads the record's
 * as-found and as-left data and copies their settings into DTOs. It regroups the flat per-cycle
 * pressure readings under each set point, maps the test item states, then has the report
 * recalculate. The second ConvertTestDatas rebuilds the record's test data from the report's DTO
 * list, placing each item as as-found or as-left by its flag. It then rebuilds the flat reading
 * list and the per-set-point results, and calculates only when the data is valid. Both directions
 * assume the flat readings are set-point-major: every cycle of the first set point, then every
 * cycle of the next, and so on.
 */
using Selbera.ACal.Dto.Reports;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Reports.Pressures;
using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.Attributes;
using DialPressureGaugeSetPointData = Selbera.ACal.Dto.Reports.Pressures.DialPressureGaugeSetPointData;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// Tags this converter with the dial pressure gauge JJG52_2013 specification type it handles.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Pressure_DialPressureGauge_JJG52_2013)]
    public class JJG52_2013_DialPressureGaugeTestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Record-to-report direction: builds one DTO per non-null test data and lets the report
        /// compute its results afterwards.
        /// </summary>
        public override void ConvertTestDatas(Cal2.DomainModel.Calibration.CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any existing list, so entries already on the report are dropped rather than
            // merged.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes before as-left, so when both exist the as-found profile is the one
            // that can seed DUTInfo.TestProfile below.
            var acalTestDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            // One profile converter serves both test data entries.
            var uutDtoConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, true);
            // The foreach casts each element to JJG52_2013_TestIemData, so a non-null entry of
            // another test data type throws InvalidCastException; null entries pass the cast and
            // are skipped on the next line.
            foreach (JJG52_2013_TestIemData acalTestData in acalTestDataList)
            {
                if (acalTestData == null) continue;

                DialPressureGaugeTestData_JJG52_2013 dto_testData = new DialPressureGaugeTestData_JJG52_2013();
                // UUTInfo is expected to be a PressureGaugeInfo; with any other type the as cast
                // yields null and the Resolution read below throws.
                PressureGaugeInfo uutInfo = acalTestData.UUTInfo as PressureGaugeInfo;

                dto_testData.ID = acalTestData.ID;
                dto_testData.RefDecimals = acalTestData.ReferenceDecimalDigits;
                dto_testData.UUTDecimals = acalTestData.UUTDecimalDigits;
                dto_testData.Resolution = uutInfo.Resolution;
                // Error percentages are always given two decimals, whatever the record's own digit
                // settings are.
                dto_testData.ErrorPercentDecimals = 2;
                dto_testData.EstimatedAccuracy = uutInfo.EstimatedAccuracy;

                // Each of these three enum settings becomes a bool that is true for exactly one
                // enum value; every other value maps to false.
                dto_testData.RefValueCalculating = acalTestData.CalculationMethod == CalculationMethod.WithReference;
                dto_testData.NotTappedValueCalculating = acalTestData.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.AsJudgmentBasis;
                dto_testData.CalculateWith90PercentRange = acalTestData.CalculationMethodOfDiffRange == CalculationMethodOfDifferentRanges.With90PercentOfRange;
                // Only AsFound counts as as-found; any other DataType is flagged as-left, and the
                // reverse conversion uses this flag to choose the record slot.
                if (acalTestData.DataType == TestDataType.AsFound)
                {
                    dto_testData.IsAsLeftData = false;
                }
                else
                {
                    dto_testData.IsAsLeftData = true;
                }
                dto_testData.Profile = uutDtoConverter.ConvertProfile(acalTestData.Profile);
                
                // Only the first converted profile is kept on the report; later ones leave an
                // already set TestProfile alone.
                if(report.DUTInfo.TestProfile == null) report.DUTInfo.TestProfile = dto_testData.Profile;
                // The global accuracy lists are copied into new lists, so changes to the DTO lists
                // do not reach the shared global settings.
                dto_testData.SystemAccuracyLevelList = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyList);
                dto_testData.SystemAccuracyLevelListTolerance0_90 = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance0_90List);
                dto_testData.SystemAccuracyLevelListTolerance90_100 = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance90_100List);

                // The flat reading list must hold at least PressureDataFinalResult.Count times
                // this many entries, or the indexing below runs past its end.
                int cycles = acalTestData.Profile.Cycles;

                dto_testData.PressureDataResult = new List<DialPressureGaugeSetPointResult>();
                // Only the number of final results is used; their stored values are not copied,
                // since the report recalculates them.
                for (int sn = 0; sn < acalTestData.PressureDataFinalResult.Count; sn++)
                {
                    var setPointResult = new DialPressureGaugeSetPointResult();
                    setPointResult.ProcessData = new List<DialPressureGaugeSetPointData>();
                    setPointResult.Index = sn + 1;

                    for (int cycle = 0; cycle < cycles; cycle++)
                    {
                        // Set-point-major index: with 3 cycles, set point 2 and cycle 1 read entry
                        // 2*3+1 = 7.
                        var indexInSetPointData = sn * cycles + cycle;
                        // Rewritten on every cycle, so the result keeps the last cycle's set
                        // point; with zero cycles it stays unset and ProcessData stays empty.
                        setPointResult.SetPoint = acalTestData.PressureData[indexInSetPointData].SetPoint;

                        var setPointData = new DialPressureGaugeSetPointData();
                        // Cycle numbers in the DTO start at 1.
                        setPointData.CycleIndex = cycle + 1;
                        setPointData.AscRefValue = acalTestData.PressureData[indexInSetPointData].AscRefValue;
                        setPointData.AscNotTappedValue = acalTestData.PressureData[indexInSetPointData].AscNotTappedValue;
                        // The tapped readings are the ones exposed as the DTO's UUT values, on
                        // both the ascending and the descending stroke.
                        setPointData.AscUUTValue = acalTestData.PressureData[indexInSetPointData].AscTappedValue;
                        setPointData.DescRefValue = acalTestData.PressureData[indexInSetPointData].DescRefValue;
                        setPointData.DescNotTappedValue = acalTestData.PressureData[indexInSetPointData].DescNotTappedValue;
                        setPointData.DescUUTValue = acalTestData.PressureData[indexInSetPointData].DescTappedValue;

                        setPointResult.ProcessData.Add(setPointData);
                    }
                    dto_testData.PressureDataResult.Add(setPointResult);
                }
               
                // Pass/fail states of the individual checks, converted by the base class helper.
                dto_testData.TestItemOfAppearanceCheck = TestItemStateConvert(acalTestData.TestItemOfAppearanceCheck);
                dto_testData.TestItemOfIndicatorSmothness = TestItemStateConvert(acalTestData.TestItemOfIndicatorSmothness);
                dto_testData.TestItemOfIsPassZeroError = TestItemStateConvert(acalTestData.TestItemOfIsPassZeroError);
                dto_testData.TestItemOfOtherCheck = TestItemStateConvert(acalTestData.TestItemOfOtherCheck);
                dto_testData.IsPassDoubleIndicatorItem = TestItemStateConvert(acalTestData.IsPassDoubleIndicatorItem);
                dto_testData.IsPassOxygenPressureGaugeItem = TestItemStateConvert(acalTestData.IsPassOxygenPressureGaugeItem);
                dto_testData.IsPassTestIndicatorGaugeItem = TestItemStateConvert(acalTestData.IsPassTestIndicatorGaugeItem);
                dto_testData.TestItemOfReadingError = TestItemStateConvert(acalTestData.TestItemOfReadingError);
                dto_testData.TestItemOfHysteresisError = TestItemStateConvert(acalTestData.TestItemOfHysteresisError);
                dto_testData.TestItemOfTappedChanges = TestItemStateConvert(acalTestData.TestItemOfTappedChanges);

                // The coded variants of the same checks are converted separately from the plain
                // states above.
                dto_testData.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfAppearanceCheckWithCode);
                dto_testData.TestItemOfIndicatorSmothnessInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfIndicatorSmothnessWithCode);
                dto_testData.TestItemOfIsPassZeroErrorInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfIsPassZeroErrorWithCode);
                dto_testData.TestItemOfOtherCheckInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfOtherCheckWithCode);
                dto_testData.IsPassDoubleIndicatorItemInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfDoubleIndicatorWithCode);
                dto_testData.IsPassOxygenPressureGaugeItemInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfOxygenPressureGaugeWithCode);
                dto_testData.IsPassTestIndicatorGaugeItemInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfTestIndicatorGaugeWithCode);
                dto_testData.TestItemOfReadingErrorInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfReadingErrorWithCode);
                dto_testData.TestItemOfHysteresisErrorInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfHysteresisErrorWithCode);
                dto_testData.TestItemOfTappedChangesInfo = ConvertToDtoTestResultItemWithBool(acalTestData.TestItemOfTappedChangesWithCode);

                report.TestDataList.Add(dto_testData);
            }
            // Runs once, after every test data entry has been added, so the report computes over
            // the complete list.
            report.Calculate();
        }

        /// <summary>
        /// Report-to-record direction: rebuilds domain test data from each DTO and writes it into
        /// the record's as-found or as-left slot.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, Cal2.DomainModel.Calibration.CalibrationRecord acalRecord)
        {
            var uutDtoConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, true);
            var uutInfo = acalRecord.UUTInfo;
            // Without UUT info on the record, it is rebuilt from the report's DUTInfo. The same
            // object is then shared by every test data built below.
            if (uutInfo == null)
            {
                uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            }
            // Every entry must be a DialPressureGaugeTestData_JJG52_2013, since the foreach cast
            // throws on any other DTO type.
            foreach (DialPressureGaugeTestData_JJG52_2013 dto_testData in report.TestDataList)
            {
                var profile = uutDtoConverter.ConvertProfile(dto_testData.Profile);
                // Built with the global dial gauge accuracy settings, not with the system accuracy
                // lists carried in the DTO.
                JJG52_2013_TestIemData testData = new JJG52_2013_TestIemData(
                    uutInfo,
                    profile,
                    GlobalParam.Instance.DialPressureGauge.Accuracy);

                // If two DTOs carry the same flag, the later one overwrites the earlier one in the
                // record.
                if (dto_testData.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testData;
                    testData.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testData;
                    testData.DataType = TestDataType.AsFound;
                }

                testData.ID = dto_testData.ID;
                testData.ReferenceDecimalDigits = dto_testData.RefDecimals;
                testData.UUTDecimalDigits = dto_testData.UUTDecimals;
                (uutInfo as PressureGaugeInfo).EstimatedAccuracy = dto_testData.EstimatedAccuracy;

                // Fresh collections replace whatever the constructor may have set up, so only
                // readings from the DTO remain.
                testData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();


                testData.PressureDataFinalResult = new ObservableCollection<DialPressureGaugeSetPointFinalResult>();

                for (int sn = 0; sn < dto_testData.PressureDataResult.Count; sn++)
                {
                    var dto_setPointResult = dto_testData.PressureDataResult[sn];
                    var setPointFinalResult = new DialPressureGaugeSetPointFinalResult();
                    for (int cycle = 0; cycle < dto_setPointResult.ProcessData.Count; cycle++)
                    {
                        var indexInSetPointData = sn * dto_setPointResult.ProcessData.Count + cycle;
                        var setPointData = new RoundTripDialPressureGaugeSetPointData();
                        // Each reading keeps a reference back to the test data that owns it.
                        setPointData.TestData = testData;

                        // Stored from the loop position, starting at 0, rather than from the DTO's
                        // one-based CycleIndex; the sequence number below starts at 1.
                        setPointData.CycleIndex = cycle;
                        setPointData.SequenceNumber = sn + 1;

                        setPointData.SetPoint = dto_setPointResult.SetPoint.ToDoubleOrNaN();
                        // Requires the UUT info to be a PressureGaugeInfo with a Range; its unit
                        // becomes the calibration point's unit.
                        setPointData.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(
                            setPointData.SetPoint,
                            (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                        setPointData.AscRefValue = dto_setPointResult.ProcessData[cycle].AscRefValue.ToDoubleOrNaN();
                        setPointData.AscNotTappedValue = dto_setPointResult.ProcessData[cycle].AscNotTappedValue.ToDoubleOrNaN();
                        setPointData.AscTappedValue = dto_setPointResult.ProcessData[cycle].AscUUTValue.ToDoubleOrNaN();

                        setPointData.DescRefValue = dto_setPointResult.ProcessData[cycle].DescRefValue.ToDoubleOrNaN();
                        setPointData.DescNotTappedValue = dto_setPointResult.ProcessData[cycle].DescNotTappedValue.ToDoubleOrNaN();
                        setPointData.DescTappedValue = dto_setPointResult.ProcessData[cycle].DescUUTValue.ToDoubleOrNaN();

                        // Each reading goes both into its set point's result and into the flat
                        // list, in the set-point-major order the forward direction indexes by.
                        setPointFinalResult.SetPointDataList.Add(setPointData);
                        testData.PressureData.Add(setPointData);
                    }

                    // The final result takes the same set point and unit as its readings, built
                    // from the same DTO value.
                    setPointFinalResult.SetPoint = dto_setPointResult.SetPoint.ToDoubleOrNaN();
                    setPointFinalResult.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(
                        setPointFinalResult.SetPoint,
                        (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    testData.PressureDataFinalResult.Add(setPointFinalResult);
                }

                // Called once the readings are rebuilt and before the DTO test item states are
                // written onto the test data.
                InitialACalCalibrationItems(testData, acalRecord);

                testData.TestItemOfAppearanceCheck = TestItemStateConvert(dto_testData.TestItemOfAppearanceCheck);
                testData.TestItemOfIndicatorSmothness = TestItemStateConvert(dto_testData.TestItemOfIndicatorSmothness);
                testData.TestItemOfIsPassZeroError = TestItemStateConvert(dto_testData.TestItemOfIsPassZeroError);
                testData.TestItemOfOtherCheck = TestItemStateConvert(dto_testData.TestItemOfOtherCheck);
                testData.IsPassDoubleIndicatorItem = TestItemStateConvert(dto_testData.IsPassDoubleIndicatorItem);
                testData.IsPassOxygenPressureGaugeItem = TestItemStateConvert(dto_testData.IsPassOxygenPressureGaugeItem);
                testData.IsPassTestIndicatorGaugeItem = TestItemStateConvert(dto_testData.IsPassTestIndicatorGaugeItem);
                testData.TestItemOfReadingError = TestItemStateConvert(dto_testData.TestItemOfReadingError);
                testData.TestItemOfHysteresisError = TestItemStateConvert(dto_testData.TestItemOfHysteresisError);
                testData.TestItemOfTappedChanges = TestItemStateConvert(dto_testData.TestItemOfTappedChanges);

                // These fill the existing coded item objects on the test data instead of replacing
                // them, so those objects must already exist.
                ConvertToACalTestResultItemWithBool(testData.TestItemOfAppearanceCheckWithCode, dto_testData.TestItemOfAppearanceCheckInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfIndicatorSmothnessWithCode, dto_testData.TestItemOfIndicatorSmothnessInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfIsPassZeroErrorWithCode, dto_testData.TestItemOfIsPassZeroErrorInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfOtherCheckWithCode, dto_testData.TestItemOfOtherCheckInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfDoubleIndicatorWithCode, dto_testData.IsPassDoubleIndicatorItemInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfOxygenPressureGaugeWithCode, dto_testData.IsPassOxygenPressureGaugeItemInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfTestIndicatorGaugeWithCode, dto_testData.IsPassTestIndicatorGaugeItemInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfReadingErrorWithCode, dto_testData.TestItemOfReadingErrorInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfHysteresisErrorWithCode, dto_testData.TestItemOfHysteresisErrorInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfTappedChangesWithCode, dto_testData.TestItemOfTappedChangesInfo);

                // Invalid data keeps the converted readings and states, but Calculate is not
                // called on it.
                if (testData.IsValidData())
                {
                    testData.Calculate();
                }

            }
        }
    }
}
