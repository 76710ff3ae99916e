/*
 * Converts JJG875-2019 digital pressure gauge test data in both directions between the domain
 * calibration record and the report DTO. Going from record to report, the as-found and as-left
 * data are turned into DTO entries: the profile, the test item states, the per-cycle readings for
 * each set point, and the stability, zero-shift, static-pressure-zero and insulation values;
 * report.Calculate then runs over the whole list. Going from report to record, a
 * JJG875_2019_TestData is rebuilt for each DTO entry and stored as the record's AsLeftData or
 * AsFoundData, the calibration items are initialised, and the data is calculated when valid.
 * Pressure readings sit in one flat list, with each set point's cycles stored next to each other.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using Double = System.Double;
using System;
using Cal2.DomainModel.Calibration.Profiles;
using CalibrationRecord = Cal2.DomainModel.Calibration.CalibrationRecord;
using DigitalPressureGaugeSetPointFinalResult = Selbera.ACal.Dto.Reports.Pressures.DigitalPressureGaugeSetPointFinalResult;
using DigitalPressureGaugeSetPointData = Selbera.ACal.Dto.Reports.Pressures.DigitalPressureGaugeSetPointData;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to the JJG875-2019 digital pressure gauge specification
    /// type.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Pressure_DigitalPressureGauge_JJG875_2019)]
    public class JJG875_2019_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Record-to-report direction: the report's TestDataList is replaced, so earlier entries
        /// are dropped, and is filled as-found first, then as-left.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {

            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // A record that has only one of the two data sets gives a single DTO entry, because
            // null entries are skipped below; the foreach casts each non-null entry to
            // JJG875_2019_TestData, so any other subtype throws InvalidCastException.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> localTestDatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };

            // One converter is created here and reused to convert every entry's profile; the
            // reverse method creates its converter with the same arguments.
            var converter = UUTDtoConverter.CreateConverter(100200, true);

            foreach (JJG875_2019_TestData localTestData in localTestDatas)
            {
                if (localTestData == null) continue;

                var testDatum = new DigitalPressureGaugeTestData_JJG875_2019();
                testDatum.ID = localTestData.ID;
                testDatum.RefDecimals = localTestData.ReferenceDecimalDigits;
                testDatum.UUTDecimals = localTestData.UUTDecimalDigits;
                // The error percentage is always shown with two decimals, whatever the source data
                // holds.
                testDatum.ErrorPercentDecimals = 2;

                // This is true only for the WithReference calculation method; every other method
                // gives false.
                testDatum.RefValueCalculating =
                    localTestData.CalculationMethod == Cal2.DomainModel.CalculationMethod.WithReference;

                // Any DataType other than AsFound marks the entry as as-left data.
                if (localTestData.DataType == TestDataType.AsFound)
                    testDatum.IsAsLeftData = false;
                else
                    testDatum.IsAsLeftData = true;


                testDatum.Profile = converter.ConvertProfile(localTestData.Profile);
                // Only the first converted profile, the as-found one when it exists, becomes the
                // DUT test profile, and later entries do not overwrite it; report.DUTInfo must not
                // be null.
                if (report.DUTInfo.TestProfile == null) report.DUTInfo.TestProfile = testDatum.Profile;


                testDatum.TestItemOfAppearanceCheck = TestItemStateConvert(localTestData.TestItemOfAppearanceCheck);
                testDatum.TestItemOfStability = TestItemStateConvert(localTestData.TestItemOfStability);
                testDatum.TestItemOfZeroShift = TestItemStateConvert(localTestData.TestItemOfZeroShift);
                testDatum.TestItemOfStaticPressureZero = TestItemStateConvert(localTestData.TestItemOfStaticPressureZero);
                testDatum.TestItemOfReadingError = TestItemStateConvert(localTestData.TestItemOfReadingError);
                testDatum.TestItemOfHysteresisError = TestItemStateConvert(localTestData.TestItemOfHysteresisError);
                testDatum.TestItemOfInsulationResistance = TestItemStateConvert(localTestData.TestItemOfInsulationResistance);


                // PressureData is laid out set point by set point, each set point holding cycles
                // consecutive entries, so entry j of set point i is at i*cycles+j. For example,
                // with cycles=3 the third set point (i=2) reads indices 6, 7 and 8, and
                // PressureData must hold at least Count*cycles items or the indexer throws.
                int cycles = localTestData.Profile.Cycles;

                testDatum.PressureDataResult = new List<DigitalPressureGaugeSetPointFinalResult>();
                for (int i = 0; i < localTestData.PressureDataFinalResult.Count; i++)
                {
                    var finalResult = new DigitalPressureGaugeSetPointFinalResult();
                    finalResult.ProcessData = new List<DigitalPressureGaugeSetPointData>();
                    // The DTO index is 1-based: the first final result gets Index 1.
                    finalResult.Index = i + 1;
                    finalResult.SetPoint = localTestData.PressureDataFinalResult[i].SetPoint;

                    for (int j = 0; j < cycles; j++)
                    {
                        int index = i * cycles + j;
                        var setPointData = localTestData.PressureData[index];

                        var processData = new DigitalPressureGaugeSetPointData();
                        // Cycle indices are zero-based in the domain data and 1-based in the DTO;
                        // the reverse method stores the zero-based position j again.
                        processData.CycleIndex = setPointData.CycleIndex + 1;
                        processData.AscRefValue = setPointData.AscRefValue;
                        processData.AscUUTValue = setPointData.AscUUTValue;
                        processData.DescRefValue = setPointData.DescRefValue;
                        processData.DescUUTValue = setPointData.DescUUTValue;
                        processData.AltitudeCorrection = setPointData.AltitudeCorrection;

                        finalResult.ProcessData.Add(processData);
                    }

                    testDatum.PressureDataResult.Add(finalResult);
                }

                // This check uses the domain status NotCalibration, while the zero-shift,
                // static-pressure-zero and insulation checks below test the already converted DTO
                // state for NotTesting.
                if (localTestData.TestItemOfStability != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
                {
                    for (int i = 0; i < localTestData.StabilitySetPointDataList.Count; i++)
                    {
                        // Stability entry i is paired with set point i, so stability entries
                        // beyond the number of set points are ignored; with fewer stability
                        // entries, the remaining set points keep no stability values.
                        if (i > testDatum.PressureDataResult.Count - 1)
                        {
                            break;
                        }

                        var finalResult = testDatum.PressureDataResult[i];
                        var setPointData = localTestData.StabilitySetPointDataList[i];

                        finalResult.AscUUTValueLastTime = setPointData.AscUUTValueLastTime;
                        finalResult.DescUUTValueLastTime = setPointData.DescUUTValueLastTime;
                        finalResult.AscStabilityError = setPointData.AscStabilityError;
                        finalResult.DescStabilityError = setPointData.DescStabilityError;
                    }
                }

                // These values are copied only when the item was tested; otherwise the DTO fields
                // keep their defaults.
                if (testDatum.TestItemOfZeroShift != TestItemState.NotTesting)
                {
                    testDatum.FirstZeroShiftValue = localTestData.FirstZeroShiftValue;
                    testDatum.SecondZeroShiftValue = localTestData.SecondZeroShiftValue;
                    testDatum.ThirdZeroShiftValue = localTestData.ThirdZeroShiftValue;
                    testDatum.FourthZeroShiftValue = localTestData.FourthZeroShiftValue;
                    testDatum.FifthZeroShiftValue = localTestData.FifthZeroShiftValue;
                }

                if (testDatum.TestItemOfStaticPressureZero != TestItemState.NotTesting)
                {
                    testDatum.FirstStaticPressureZeroValue = localTestData.FirstStaticPressureZeroValue;
                    testDatum.SecondStaticPressureZeroValue = localTestData.SecondStaticPressureZeroValue;
                    testDatum.ThirdStaticPressureZeroValue = localTestData.ThirdStaticPressureZeroValue;
                }

                if (testDatum.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    // The limit is a fixed 20 whenever the insulation item is tested; the reverse
                    // method does not read it back.
                    testDatum.InsulationResistanceLimitValue = 20;
                    testDatum.InsulationResistanceValue = localTestData.InsulationResistanceValue;
                }

                testDatum.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfAppearanceCheckWithCode);

                testDatum.TestItemOfReadingErrorInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfReadingErrorWithCode);

                testDatum.TestItemOfHysteresisErrorInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfHysteresisErrorWithCode);

                // Unlike the other result items, this one goes through the value variant, with the
                // extra argument 21 and the unit "MΩ".
                testDatum.TestItemOfInsulationResistanceInfo = ConvertToDtoTestResultItemWithValue(
                    localTestData.TestItemOfInsulationResistanceWithCode, 21, unit: "MΩ");


                testDatum.TestItemOfZeroShiftInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfZeroShiftWithCode);

                testDatum.TestItemOfStabilityInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfStabilityWithCode);


                testDatum.TestItemOfStaticPressureZeroInfo = ConvertToDtoTestResultItemWithBool(
                    localTestData.TestItemOfStaticPressureZeroWithCode);

                report.TestDataList.Add(testDatum);
            }

            // Calculate runs once, after every entry has been added, so it sees both the as-found
            // and the as-left data.
            report.Calculate();
        }

        /// <summary>
        /// Report-to-record direction: the record's data sets are not cleared first, so each DTO
        /// entry overwrites AsLeftData or AsFoundData, and with two entries of the same kind the
        /// last one wins.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var converter = UUTDtoConverter.CreateConverter(100200, true);
            // uutInfo is later cast with `as PressureGaugeInfo` to read the range unit, so it must
            // be a PressureGaugeInfo whenever any set point exists, or a NullReferenceException
            // follows.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Each entry must be a DigitalPressureGaugeTestData_JJG875_2019, or the foreach cast
            // throws InvalidCastException.
            foreach (DigitalPressureGaugeTestData_JJG875_2019 testData in report.TestDataList)
            {

                CalibrationProfileBase profile = converter.ConvertProfile(testData.Profile);
                // The accuracy passed in comes from the global DigitalPressureGauge parameters,
                // not from the report.
                var localTestData =
                    new JJG875_2019_TestData(uutInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                // 将数据添加到集合中
                if (testData.IsAsLeftData)
                {
                    // The record receives this object before its fields are filled, so it ends up
                    // holding the fully populated data once the loop body finishes.
                    acalRecord.AsLeftData = localTestData;
                    localTestData.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = localTestData;
                    localTestData.DataType = TestDataType.AsFound;
                }

                localTestData.ID = testData.ID;
                localTestData.ReferenceDecimalDigits = testData.RefDecimals;
                localTestData.UUTDecimalDigits = testData.UUTDecimals;

                // Both collections are replaced with empty ones, so anything the constructor may
                // have put there is discarded before the report values are added.
                localTestData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                localTestData.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<SetPointFinalResult>();

                for (int i = 0; i < testData.PressureDataResult.Count; i++)
                {
                    var finalResult = testData.PressureDataResult[i];
                    // Only the set point and the calibration point are restored into the domain
                    // final result; the stability values go into StabilitySetPointDataList below.
                    var localFinalResult = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointFinalResult();

                    for (int j = 0; j < finalResult.ProcessData.Count; j++)
                    {
                        var processData = finalResult.ProcessData[j];

                        var localSetPointData = new RoundTripDigitalPressureGaugeSetPointData();

                        localSetPointData.TestData = localTestData;
                        // The cycle index comes from the position j rather than the DTO's
                        // CycleIndex, and the sequence number is the 1-based set point position.
                        // For example, the second cycle of the first set point gets CycleIndex 1
                        // and SequenceNumber 1.
                        localSetPointData.CycleIndex = j;
                        localSetPointData.SequenceNumber = i + 1;

                        localSetPointData.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();

                        // Each per-cycle entry gets its own CalibrationPointInfo built from the
                        // set point and the UUT range unit.
                        localSetPointData.CalibrationPoint = new CalibrationPointInfo(
                            localSetPointData.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                        // Reference values, UUT readings and altitude correction are restored
                        // from the report.
                        localSetPointData.AscRefValue = processData.AscRefValue.ToDoubleOrNaN();
                        localSetPointData.DescRefValue = processData.DescRefValue.ToDoubleOrNaN();
                        localSetPointData.AscUUTValue = processData.AscUUTValue.ToDoubleOrNaN();
                        localSetPointData.DescUUTValue = processData.DescUUTValue.ToDoubleOrNaN();
                        localSetPointData.AltitudeCorrection = processData.AltitudeCorrection.ToDoubleOrNaN();

                        localTestData.PressureData.Add(localSetPointData);
                    }

                    localFinalResult.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();
                    localFinalResult.CalibrationPoint = new CalibrationPointInfo(
                        localFinalResult.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                    localTestData.PressureDataFinalResult.Add(localFinalResult);
                }

                // When the item was tested, one stability entry is rebuilt per set point, in the
                // same order the forward direction pairs them; otherwise StabilitySetPointDataList
                // is not assigned here.
                if (testData.TestItemOfStability != TestItemState.NotTesting)
                {
                    localTestData.StabilitySetPointDataList = new System.Collections.ObjectModel.ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                    for (int i = 0; i < testData.PressureDataResult.Count; i++)
                    {
                        var finalResult = testData.PressureDataResult[i];
                        var localSetPointData = new RoundTripDigitalPressureGaugeSetPointData();

                        // Only the set point and the four stability fields are restored; these
                        // entries get no TestData, cycle index or calibration point.
                        localSetPointData.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();
                        localSetPointData.AscUUTValueLastTime = finalResult.AscUUTValueLastTime.ToDoubleOrNaN();
                        localSetPointData.DescUUTValueLastTime = finalResult.DescUUTValueLastTime.ToDoubleOrNaN();
                        localSetPointData.AscStabilityError = finalResult.AscStabilityError.ToDoubleOrNaN();
                        localSetPointData.DescStabilityError = finalResult.DescStabilityError.ToDoubleOrNaN();

                        localTestData.StabilitySetPointDataList.Add(localSetPointData);
                    }
                }

                if (testData.TestItemOfZeroShift != TestItemState.NotTesting)
                {
                    localTestData.FirstZeroShiftValue = testData.FirstZeroShiftValue;
                    localTestData.SecondZeroShiftValue = testData.SecondZeroShiftValue;
                    localTestData.ThirdZeroShiftValue = testData.ThirdZeroShiftValue;
                    localTestData.FourthZeroShiftValue = testData.FourthZeroShiftValue;
                    localTestData.FifthZeroShiftValue = testData.FifthZeroShiftValue;
                }

                if (testData.TestItemOfStaticPressureZero != TestItemState.NotTesting)
                {
                    localTestData.FirstStaticPressureZeroValue = testData.FirstStaticPressureZeroValue;
                    localTestData.SecondStaticPressureZeroValue = testData.SecondStaticPressureZeroValue;
                    localTestData.ThirdStaticPressureZeroValue = testData.ThirdStaticPressureZeroValue;
                }

                if (testData.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    // Only the measured value is restored; the limit value from the DTO is not
                    // read.
                    localTestData.InsulationResistanceValue = testData.InsulationResistanceValue.ToDoubleOrNaN();
                }


                // This runs after all readings have been restored but before the test item states
                // and coded result items below are assigned.
                InitialACalCalibrationItems(localTestData, acalRecord);


                // The same TestItemStateConvert name is used here for the DTO-to-domain conversion
                // of each test item state.
                localTestData.TestItemOfAppearanceCheck = TestItemStateConvert(testData.TestItemOfAppearanceCheck);
                localTestData.TestItemOfReadingError = TestItemStateConvert(testData.TestItemOfReadingError);
                localTestData.TestItemOfHysteresisError = TestItemStateConvert(testData.TestItemOfHysteresisError);
                localTestData.TestItemOfInsulationResistance =
                    TestItemStateConvert(testData.TestItemOfInsulationResistance);

                localTestData.TestItemOfStaticPressureZero =
                    TestItemStateConvert(testData.TestItemOfStaticPressureZero);
                localTestData.TestItemOfStability = TestItemStateConvert(testData.TestItemOfStability);
                localTestData.TestItemOfZeroShift = TestItemStateConvert(testData.TestItemOfZeroShift);


                // Each call receives the existing domain result item as its first argument and the
                // DTO info as its second; no return value is used.
                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfAppearanceCheckWithCode,
                    testData.TestItemOfAppearanceCheckInfo);

                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfReadingErrorWithCode,
                    testData.TestItemOfReadingErrorInfo);

                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfHysteresisErrorWithCode,
                    testData.TestItemOfHysteresisErrorInfo);

                ConvertToACalTestResultItemWithValue(localTestData.TestItemOfInsulationResistanceWithCode,
                    testData.TestItemOfInsulationResistanceInfo);


                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfZeroShiftWithCode,
                    testData.TestItemOfZeroShiftInfo);

                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfStabilityWithCode,
                    testData.TestItemOfStabilityInfo);


                ConvertToACalTestResultItemWithBool(localTestData.TestItemOfStaticPressureZeroWithCode,
                    testData.TestItemOfStaticPressureZeroInfo);


                // Calculate runs only when IsValidData returns true; otherwise the restored values
                // are left without calculation.
                if (localTestData.IsValidData())
                {
                    localTestData.Calculate();
                }
            }
        }
    }
}
