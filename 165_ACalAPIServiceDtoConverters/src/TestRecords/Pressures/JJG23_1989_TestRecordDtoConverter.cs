/*
 * Converts the data of a pressure-converter calibration test between the domain calibration record
 * and report DTOs, in both directions. One overload of ConvertTestDatas turns the record's
 * as-found and as-left data into report entries, grouping each set point's per-cycle readings, and
 * then calls report.Calculate. The other overload rebuilds domain test data from the report's
 * entries, puts each one into the as-found or as-left slot by its flag, and recalculates it when
 * it is valid. Both overloads build their UUT converter with the same arguments, so profiles go
 * through the same conversion each way.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.SetPointData;
using Selbera.ACal.Dto.Reports.Pressures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Reports;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Pressure_IPConverter_JJG23_1989)]
    public class JJG23_1989_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Domain-to-report direction. It replaces report.TestDataList with a new list, so any
        /// entries already in the report are dropped.
        /// </summary>
        public override void ConvertTestDatas(Cal2.DomainModel.Calibration.CalibrationRecord acalRecord, TestReport report)
        {
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes before as-left, so the report lists them in that order; a slot that
            // is null is skipped further down.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testdataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            UUTDtoConverter utConverter = UUTDtoConverter.CreateConverter(1001100, true);
            // The foreach casts each element to JJG23_1989_TestData, so a non-null element of
            // another type throws InvalidCastException; a null element passes the cast and reaches
            // the null check.
            foreach (JJG23_1989_TestData testdata in testdataList)
            {
                if (testdata == null)
                    continue;

                IPConverterTestData_JJG23_1989 testdataDto = new IPConverterTestData_JJG23_1989();

                testdataDto.ID = testdata.ID;
                testdataDto.RefDecimals = testdata.ReferenceDecimalDigits;
                testdataDto.UUTDecimals = testdata.UUTDecimalDigits;
                // The error-percent precision is fixed at 2 and is not read from the source data.
                testdataDto.ErrorPercentDecimals = 2;
                // True only for the WithReference method; every other calculation method gives
                // false.
                testdataDto.RefValueCalculating = testdata.CalculationMethod == Cal2.DomainModel.CalculationMethod.WithReference;

                // Any DataType other than AsFound is marked as as-left.
                if (testdata.DataType == TestDataType.AsFound)
                {
                    testdataDto.IsAsLeftData = false;

                }
                else
                {
                    testdataDto.IsAsLeftData = true;
                }

                testdataDto.Profile = utConverter.ConvertProfile(testdata.Profile);
                // The report's DUT profile is set only if it is still empty, so when as-found data
                // exists its profile is the one used.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = testdataDto.Profile;

                testdataDto.TestItemOfAppearanceCheck = TestRecordDtoConverter.TestItemStateConvert(testdata.TestItemOfAppearanceCheck);
                testdataDto.TestItemOfInsulationResistance = TestRecordDtoConverter.TestItemStateConvert(testdata.TestItemOfInsulationResistance);
                testdataDto.TestItemOfReadingError = TestRecordDtoConverter.TestItemStateConvert(testdata.TestItemOfReadingError);
                testdataDto.TestItemOfHysteresisError = TestRecordDtoConverter.TestItemStateConvert(testdata.TestItemOfHysteresisError);
                testdataDto.TestItemOfAirPressureChange = TestRecordDtoConverter.TestItemStateConvert(testdata.TestItemOfAirPressureChange);

                // PressureData is one flat list grouped by set point, with that point's cycles
                // next to each other. For example, with 3 cycles, set point i=2 and cycle j=1 read
                // index 2*3+1=7. The list must hold at least final-result count times cycles
                // items, or the indexer throws.
                int cycles = testdata.Profile.Cycles;
                testdataDto.PressureDataResult = new List<IPConvertersSetPointFinalResult>();
                for (int i = 0; i < testdata.PressureDataFinalResult.Count; i++)
                {
                    IPConvertersSetPointFinalResult finalResult = new IPConvertersSetPointFinalResult();
                    finalResult.ProcessData = new List<IPConverterSetPointData>();
                    // The DTO index counts from 1, while i counts from 0.
                    finalResult.Index = i + 1;
                    finalResult.SetPoint = testdata.PressureDataFinalResult[i].SetPoint;

                    for (int j = 0; j < cycles; j++)
                    {
                        RoundTripIPConvertersSetPointData setpointdata = testdata.PressureData[i * cycles + j];
                        IPConverterSetPointData pressureDataDto = new IPConverterSetPointData();
                        // The domain cycle index counts from 0 and the DTO index counts from 1;
                        // the reverse direction rebuilds it from list position rather than from
                        // this value.
                        pressureDataDto.CycleIndex = setpointdata.CycleIndex + 1;
                        pressureDataDto.AscRefValue = setpointdata.AscRefValue;
                        pressureDataDto.AscUUTValue = setpointdata.AscUUTValue;
                        pressureDataDto.DescRefValue = setpointdata.DescRefValue;
                        pressureDataDto.DescUUTValue = setpointdata.DescUUTValue;
                        pressureDataDto.NominalValue = setpointdata.NominalValue;
                        pressureDataDto.AltitudeCorrection = setpointdata.AltitudeCorrection;

                        finalResult.ProcessData.Add(pressureDataDto);
                    }

                    testdataDto.PressureDataResult.Add(finalResult);
                }

                // The limit and the measured value are filled only when the insulation test was
                // not NotTesting; otherwise they keep their DTO defaults.
                if (testdataDto.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    testdataDto.InsulationResistanceLimitValue = 20;
                    testdataDto.InsulationResistanceValue = testdata.InsulationResistanceValue;
                }

                testdataDto.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(testdata.TestItemOfAppearanceCheckWithCode);
                testdataDto.TestItemOfReadingErrorInfo = ConvertToDtoTestResultItemWithBool(testdata.TestItemOfReadingErrorWithCode);
                testdataDto.TestItemOfHysteresisErrorInfo = ConvertToDtoTestResultItemWithBool(testdata.TestItemOfHysteresisErrorWithCode);
                // Insulation resistance is the only coded item converted with a value and unit;
                // the others are converted with a boolean result.
                testdataDto.TestItemOfInsulationResistanceInfo = ConvertToDtoTestResultItemWithValue(testdata.TestItemOfInsulationResistanceWithCode, 21.0, "MΩ");
                testdataDto.TestItemOfAirPressureChangeInfo = ConvertToDtoTestResultItemWithBool(testdata.TestItemOfAirPressureChangeWithCode);

                report.TestDataList.Add(testdataDto);
            }

            // This runs once, after both entries are added, so the report calculation sees all
            // converted data.
            report.Calculate();
        }

        /// <summary>
        /// Report-to-domain direction. Each DTO entry creates new test data, so if two entries have
        /// the same IsAsLeftData flag, the later one overwrites the earlier one in the record.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, Cal2.DomainModel.Calibration.CalibrationRecord acalRecord)
        {
            UUTDtoConverter utConverter = UUTDtoConverter.CreateConverter(1001100, true);
            // UUT info comes from the report's DUT info. It is later cast with 'as' to
            // PressureGaugeInfo, so a UUT of another type gives null and a NullReferenceException
            // when calibration points are built.
            UUTBaseInfo UUT = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (IPConverterTestData_JJG23_1989 testdataDto in report.TestDataList)
            {
                var profile = utConverter.ConvertProfile(testdataDto.Profile);
                // Accuracy comes from the global IPConverters parameters, not from the report.
                JJG23_1989_TestData testdata = new JJG23_1989_TestData(UUT, profile,
                GlobalParam.Instance.IPConverters.Accuracy);

                if (testdataDto.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testdata;
                    testdata.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testdata;
                    testdata.DataType = TestDataType.AsFound;
                }

                testdata.ID = testdataDto.ID;
                testdata.ReferenceDecimalDigits = testdataDto.RefDecimals;
                testdata.UUTDecimalDigits = testdataDto.UUTDecimals;

                // Both collections are rebuilt only from the DTO groups below.
                testdata.PressureData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RoundTripIPConvertersSetPointData>();
                testdata.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.SetPointFinalResult>();

                for (int i = 0; i < testdataDto.PressureDataResult.Count; i++)
                {
                    IPConvertersSetPointFinalResult finalResult = testdataDto.PressureDataResult[i];
                    SetPointFinalResult detailFinalResult = new SetPointFinalResult();

                    for (int j = 0; j < finalResult.ProcessData.Count; j++)
                    {
                        IPConverterSetPointData setpointDataDto = finalResult.ProcessData[j];
                        RoundTripIPConvertersSetPointData setpointData = new RoundTripIPConvertersSetPointData();
                        setpointData.TestData = testdata;
                        // The cycle index is the position in the group, counting from 0, and the
                        // sequence number is the set point's position, counting from 1. The cycle
                        // count per set point is each group's ProcessData count, not the profile's
                        // Cycles, so groups of different sizes are kept as they are.
                        setpointData.CycleIndex = j;
                        setpointData.SequenceNumber = i + 1;
                        // The set point text is parsed separately for each reading and again for
                        // the final result; unreadable text gives NaN in both.
                        setpointData.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();

                        // The calibration point uses the set point and the text of the UUT range
                        // unit.
                        setpointData.CalibrationPoint = new CalibrationPointInfo(setpointData.SetPoint,
                        ((UUT as PressureGaugeInfo).Range.Unit).ToString());
                        // Reference, UUT, nominal and altitude correction values come back from
                        // the report, parsed to NaN when unreadable.
                        setpointData.AscRefValue = setpointDataDto.AscRefValue.ToDoubleOrNaN();
                        setpointData.AscUUTValue = setpointDataDto.AscUUTValue.ToDoubleOrNaN();
                        setpointData.DescRefValue = setpointDataDto.DescRefValue.ToDoubleOrNaN();
                        setpointData.DescUUTValue = setpointDataDto.DescUUTValue.ToDoubleOrNaN();
                        setpointData.NominalValue = setpointDataDto.NominalValue.ToDoubleOrNaN();
                        setpointData.AltitudeCorrection = setpointDataDto.AltitudeCorrection.ToDoubleOrNaN();

                        testdata.PressureData.Add(setpointData);
                    }

                    // The final result holds only the set point and calibration point; its
                    // computed values come from testdata.Calculate.
                    detailFinalResult.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();
                    detailFinalResult.CalibrationPoint = new CalibrationPointInfo(detailFinalResult.SetPoint,
                    ((UUT as PressureGaugeInfo).Range.Unit).ToString());

                    testdata.PressureDataFinalResult.Add(detailFinalResult);
                }

                // The insulation value is read back only when the test was performed. The limit
                // value sent in the other direction is not read back.
                if (testdataDto.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    testdata.InsulationResistanceValue = testdataDto.InsulationResistanceValue.ToDoubleOrNaN();
                }

                // This is called after the readings are loaded and before the item states and
                // coded results below are copied onto the test data.
                InitialACalCalibrationItems(testdata, acalRecord);

                testdata.TestItemOfAppearanceCheck = TestRecordDtoConverter.TestItemStateConvert(testdataDto.TestItemOfAppearanceCheck);
                testdata.TestItemOfInsulationResistance = TestRecordDtoConverter.TestItemStateConvert(testdataDto.TestItemOfInsulationResistance);
                testdata.TestItemOfReadingError = TestRecordDtoConverter.TestItemStateConvert(testdataDto.TestItemOfReadingError);
                testdata.TestItemOfHysteresisError = TestRecordDtoConverter.TestItemStateConvert(testdataDto.TestItemOfHysteresisError);
                testdata.TestItemOfAirPressureChange = TestRecordDtoConverter.TestItemStateConvert(testdataDto.TestItemOfAirPressureChange);

                // These calls fill the coded result objects the test data already holds, using the
                // matching DTO info as the source.
                ConvertToACalTestResultItemWithBool(testdata.TestItemOfAppearanceCheckWithCode, testdataDto.TestItemOfAppearanceCheckInfo);
                ConvertToACalTestResultItemWithBool(testdata.TestItemOfReadingErrorWithCode, testdataDto.TestItemOfReadingErrorInfo);
                ConvertToACalTestResultItemWithBool(testdata.TestItemOfHysteresisErrorWithCode, testdataDto.TestItemOfHysteresisErrorInfo);
                ConvertToACalTestResultItemWithValue(testdata.TestItemOfInsulationResistanceWithCode, testdataDto.TestItemOfInsulationResistanceInfo);
                ConvertToACalTestResultItemWithBool(testdata.TestItemOfAirPressureChangeWithCode, testdataDto.TestItemOfAirPressureChangeInfo);

                // Data that fails IsValidData is still stored on the record but is not calculated.
                if (testdata.IsValidData())
                {
                    testdata.Calculate();
                }
            }
        }
    }
}
