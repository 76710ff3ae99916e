/*
 * Converts dial pressure gauge test data in both directions, between a CalibrationRecord's
 * as-found and as-left JJG49_2013_TestData and a TestReport's DialPressureGaugeTestData_JJG49_2013
 * entries. Going to the report, the flat PressureData list is cut into one result per entry of
 * PressureDataFinalResult, each holding Profile.Cycles readings, and report.Calculate runs once at
 * the end. Going back, each DTO becomes new domain data placed in AsFoundData or AsLeftData by
 * IsAsLeftData, with PressureData and PressureDataFinalResult rebuilt together. Both directions
 * convert profiles through a UUTDtoConverter created with the same arguments.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Reports;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.ACal.Dto.Reports.Pressures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Pressure_DialPressureGauge_JJG49_2013)]
    public class JJG49_2013_TestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // A new list replaces any existing one, so the report holds only the entries added
            // below.
            report.TestDataList = new System.Collections.Generic.List<Selbera.ACal.Dto.Reports.TestDataBase>();

            // As-found comes first, so the DTO list keeps that order. A null entry passes the cast
            // and is skipped below, but a non-null object of another type makes the cast throw
            // InvalidCastException.
            var testdatas = new List<JJG49_2013_TestData>
                            {
                                (JJG49_2013_TestData)acalRecord.AsFoundData,
                                (JJG49_2013_TestData)acalRecord.AsLeftData,
                            };

            // The reverse conversion creates its converter with the same arguments, so profiles go
            // back through matching settings.
            UUTDtoConverter converterOfUUTProfile = UUTDtoConverter.CreateConverter(100110,true);

            foreach (JJG49_2013_TestData acalData in testdatas)
            {
                if (acalData == null) continue;

                var dto = new DialPressureGaugeTestData_JJG49_2013();
                dto.Type = Selbera.ACal.Dto.Data.TestDataModel.DialPressureGauge_JJG49_2013;
                // If UUTInfo is not a PressureGaugeInfo, the "as" gives null and reading
                // Resolution below throws NullReferenceException.
                PressureGaugeInfo uutInfo = acalData.UUTInfo as PressureGaugeInfo;

                dto.ID = acalData.ID;
                dto.RefDecimals= acalData.ReferenceDecimalDigits;
                dto.UUTDecimals = acalData.UUTDecimalDigits;
                dto.Resolution = uutInfo.Resolution;
                // Always 2, whatever the source data holds.
                dto.ErrorPercentDecimals = 2;
                dto.EstimatedAccuracy = uutInfo.EstimatedAccuracy;

                // True only for CalculationMethod.WithReference; any other method gives false.
                dto.RefValueCalculating = acalData.CalculationMethod == Cal2.DomainModel.CalculationMethod.WithReference;
                dto.NotTappedValueCalculating = acalData.CalculationMethodAboutNotTappedValue
                    == Cal2.DomainModel.CalculationMethodAboutNotTappedReadingError.AsJudgmentBasis;

                // Any DataType other than AsFound is written as as-left data.
                if (acalData.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    dto.IsAsLeftData = false;
                }
                else
                {
                    dto.IsAsLeftData = true;
                }
                
                dto.Profile = converterOfUUTProfile.ConvertProfile(acalData.Profile);

                // Only the first DTO with a profile sets the report's profile, so the as-found
                // profile wins when as-found data exists.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = dto.Profile;

                dto.SystemAccuracyLevelList_300Box=Cal2.DomainModel.SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance0;
                dto.SystemAccuracyToleranceOfTappingList_300Box=Cal2.DomainModel.SystemSetHelper.PrecisePressureGaugeSystemAccuracyListGrid_300_ToleranceofTapping;

                // Each set point holds this many readings in the flat PressureData list, stored
                // one set point after another.
                int itemCountEachProcess = acalData.Profile.Cycles;
                dto.PressureDataResult = new List<Selbera.ACal.Dto.Reports.Pressures.PrecisionDialPressureGaugeSetPointResult>();

                // The count comes from PressureDataFinalResult, but readings are taken from
                // PressureData, which must have at least Count × Cycles entries or indexing throws
                // ArgumentOutOfRangeException.
                for (int j = 0; j < acalData.PressureDataFinalResult.Count; j++)
                {
                    var resultDto = new Selbera.ACal.Dto.Reports.Pressures.PrecisionDialPressureGaugeSetPointResult();
                    resultDto.ProcessData = new List<PrecisionDialPressureGaugeSetPointData>();

                    resultDto.Index = j + 1;

                    for (int i = 0; i < itemCountEachProcess; i++)
                    {
                        // Example: with 2 cycles, set point j = 1 and cycle i = 0 read
                        // PressureData[2], and i = 1 reads PressureData[3].
                        int itemIndex = j * itemCountEachProcess + i;

                        // This is written again on every cycle, so the last cycle's set point is
                        // kept. That assumes every cycle of one set point shares the same value.
                        resultDto.SetPoint = acalData.PressureData[itemIndex].SetPoint;

                        var processItem = new PrecisionDialPressureGaugeSetPointData();
                        processItem.CycleIndex = i + 1;
                        processItem.AscRefValue = acalData.PressureData[itemIndex].AscRefValue;
                        processItem.AscNotTappedValue = acalData.PressureData[itemIndex].AscNotTappedValue;
                        // The DTO's UUT values are the tapped readings. The not-tapped readings
                        // travel in their own fields.
                        processItem.AscUUTValue = acalData.PressureData[itemIndex].AscTappedValue;
                        processItem.DescRefValue = acalData.PressureData[itemIndex].DescRefValue;
                        processItem.DescNotTappedValue = acalData.PressureData[itemIndex].DescNotTappedValue;
                        processItem.DescUUTValue = acalData.PressureData[itemIndex].DescTappedValue;

                        resultDto.ProcessData.Add(processItem);
                    }

                    dto.PressureDataResult.Add(resultDto);
                }

                // Each test item state is converted by the shared base helper. The ...WithCode
                // details follow through ConvertToDtoTestResultItemWithBool.
                dto.TestItemOfAppearanceCheck = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfAppearanceCheck);
                dto.TestItemOfIndicatorSmothness = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfIndicatorSmothness);
                dto.TestItemOfIsPassZeroError = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfIsPassZeroError);
                dto.TestItemOfReadingError = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfReadingError);
                dto.TestItemOfHysteresisError = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfHysteresisError);
                dto.TestItemOfTappedChanges = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfTappedChanges);
                dto.TestItemOfNonLinear = TestRecordDtoConverter.TestItemStateConvert(acalData.TestItemOfNonLinear);

                dto.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfAppearanceCheckWithCode);
                dto.TestItemOfIsPassZeroErrorInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfIsPassZeroErrorWithCode);
                dto.TestItemOfReadingErrorInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfReadingErrorWithCode);
                dto.TestItemOfHysteresisErrorInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfHysteresisErrorWithCode);
                dto.TestItemOfTappedChangesInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfTappedChangesWithCode);
                dto.TestItemOfNonLinearInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfNonLinearWithCode);
                dto.TestItemOfIndicatorSmothnessInfo = ConvertToDtoTestResultItemWithBool(acalData.TestItemOfIndicatorSmothnessWithCode);

                report.TestDataList.Add(dto);
            }

            // Runs once, after every data set has been added.
            report.Calculate();
        }

        /// <summary>
        /// Builds new domain test data from the report DTOs and stores it in acalRecord, replacing
        /// whatever AsFoundData or AsLeftData held.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            UUTDtoConverter converterOfUUTProfile = UUTDtoConverter.CreateConverter(100110,true);

            // All data sets share this one UUT info object, so the EstimatedAccuracy written below
            // ends up holding the value from the last DTO.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // The foreach cast throws if the list holds any other DTO type. If two DTOs have the
            // same IsAsLeftData, the later one replaces the earlier one on the record.
            foreach (DialPressureGaugeTestData_JJG49_2013 dto in report.TestDataList)
            {
                CalibrationProfileBase profile = converterOfUUTProfile.ConvertProfile(dto.Profile);

                // Accuracy comes from the global PrecisionPressureGauge configuration, not from
                // the DTO.
                var acalData = new JJG49_2013_TestData(uutInfo, profile, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

                if (dto.IsAsLeftData)
                {
                    acalRecord.AsLeftData = acalData;
                    acalData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = acalData;
                    acalData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                }


                acalData.ID = dto.ID;
                acalData.ReferenceDecimalDigits = dto.RefDecimals;
                acalData.UUTDecimalDigits = dto.UUTDecimals;
                (uutInfo as PressureGaugeInfo).EstimatedAccuracy=dto.EstimatedAccuracy;
                // Both collections start empty and are filled side by side below.
                acalData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                acalData.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>();

                for (int j = 0; j < dto.PressureDataResult.Count; j++)
                {
                    PrecisionDialPressureGaugeSetPointResult resultDto = dto.PressureDataResult[j];
                    var ft = new PrecisionPressureGaugeSetPointFinalResult();

                    for (int i = 0; i < resultDto.ProcessData.Count; i++)
                    {
                        var p = new RoundTripDialPressureGaugeSetPointData();
                        p.TestData = acalData;
                        p.CycleIndex = i;
                        // SequenceNumber is the 1-based set point position, the same numbering the
                        // forward conversion writes to Index.
                        p.SequenceNumber = j + 1;
                        p.SetPoint = resultDto.SetPoint.ToDoubleOrNaN();
                        // The calibration point uses the gauge range's unit. This cast throws if
                        // uutInfo is not a PressureGaugeInfo.
                        p.CalibrationPoint = new CalibrationPointInfo(p.SetPoint, ((PressureGaugeInfo)uutInfo).Range.Unit.ToString());
                        p.AscRefValue = resultDto.ProcessData[i].AscRefValue.ToDoubleOrNaN();
                        p.AscNotTappedValue = resultDto.ProcessData[i].AscNotTappedValue.ToDoubleOrNaN();
                        p.AscTappedValue = resultDto.ProcessData[i].AscUUTValue.ToDoubleOrNaN();
                        p.DescRefValue = resultDto.ProcessData[i].DescRefValue.ToDoubleOrNaN();
                        p.DescNotTappedValue = resultDto.ProcessData[i].DescNotTappedValue.ToDoubleOrNaN();
                        p.DescTappedValue = resultDto.ProcessData[i].DescUUTValue.ToDoubleOrNaN();
                        // Each reading goes both into its set point's final result and into the
                        // flat PressureData list. This rebuilds the set-point-after-set-point
                        // order that the forward conversion indexes with j × Cycles + i, as long
                        // as each set point holds Cycles readings.
                        ft.SetPointDataList.Add(p);

                        acalData.PressureData.Add(p);

                    }
                    // The final result takes the DTO's one set point value, parsed the same way as
                    // for each reading.
                    ft.SetPoint = resultDto.SetPoint.ToDoubleOrNaN();
                    ft.CalibrationPoint = new CalibrationPointInfo(ft.SetPoint, ((PressureGaugeInfo)uutInfo).Range.Unit.ToString());

                    acalData.PressureDataFinalResult.Add(ft);

                }

                // Receives the fully populated data and the record, before the test item states
                // below are assigned.
                TestRecordDtoConverter.InitialACalCalibrationItems(acalData, acalRecord);

                acalData.TestItemOfAppearanceCheck = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfAppearanceCheck);
                acalData.TestItemOfIndicatorSmothness = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfIndicatorSmothness);
                acalData.TestItemOfIsPassZeroError = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfIsPassZeroError);
                acalData.TestItemOfReadingError = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfReadingError);
                acalData.TestItemOfHysteresisError = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfHysteresisError);
                acalData.TestItemOfTappedChanges = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfTappedChanges);
                acalData.TestItemOfNonLinear = TestRecordDtoConverter.TestItemStateConvert(dto.TestItemOfNonLinear);

                // These calls receive the existing ...WithCode objects along with the DTO info,
                // instead of assigning new objects.
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfAppearanceCheckWithCode, dto.TestItemOfAppearanceCheckInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfIsPassZeroErrorWithCode, dto.TestItemOfIsPassZeroErrorInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfReadingErrorWithCode, dto.TestItemOfReadingErrorInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfHysteresisErrorWithCode, dto.TestItemOfHysteresisErrorInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfTappedChangesWithCode, dto.TestItemOfTappedChangesInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfNonLinearWithCode, dto.TestItemOfNonLinearInfo);
                ConvertToACalTestResultItemWithBool(acalData.TestItemOfIndicatorSmothnessWithCode, dto.TestItemOfIndicatorSmothnessInfo);

                // Calculate runs only when IsValidData passes. Otherwise the rebuilt data keeps
                // its raw readings and its results are not computed.
                if (acalData.IsValidData())
                {
                    acalData.Calculate();
                }
            }
        }
    }
}
