/*
 * Converts JJG544-2011 pressure switch calibration data in both directions between the domain
 * CalibrationRecord and the report DTO. The first ConvertTestDatas walks the as-found and as-left
 * data and copies into each DTO entry: decimals, profile, test item states, per-cycle set point
 * readings grouped by set point, tolerances of tested items and result items; it then calls
 * report.Calculate. The second rebuilds a JJG544_2011_TestData from each DTO entry, puts it on the
 * record as as-left or as-found, regroups the readings, restores the result items and recalculates
 * valid data. Both directions convert profiles through converters created with the same arguments.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using ACalTestResultItemWithValue = Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithValue;
using DtoTestItem = Selbera.ACal.Dto.Data.TestItemState;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// 差动式压力开关试验记录转换器
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Pressure_Switch_JJG544_2011)]
    public class JJG544_2011_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Domain-to-DTO direction: fills report.TestDataList from the record's two data slots, and
        /// also sets the DUT test profile when the report has none.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any list already on the report, so calling this twice does not duplicate
            // entries.
            report.TestDataList = new System.Collections.Generic.List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // The order is as-found then as-left, and the report list keeps that order; a slot
            // that is null is skipped below.
            var testDatas = new System.Collections.Generic.List<Cal2.DomainModel.Calibration.TestData.TestDataBase>()
            {
                acalRecord.AsFoundData,
                acalRecord.AsLeftData
            };
            var uutconvert = UUTDtoConverter.CreateConverter(100400, true);
            // The foreach casts each element to JJG544_2011_TestData, so a non-null slot of
            // another TestDataBase subtype throws InvalidCastException; null elements pass the
            // cast and are skipped by the next line.
            foreach (JJG544_2011_TestData ATestData in testDatas)
            {
                if (ATestData == null) continue;

                SwitchPressureTestData_JJG544_2011 dtoData = new SwitchPressureTestData_JJG544_2011();
                dtoData.ID = ATestData.ID;
                dtoData.RefDecimals = ATestData.ReferenceDecimalDigits;
                dtoData.UUTDecimals = ATestData.UUTDecimalDigits;
                // Error percentages are always reported with two decimals, whatever the data's own
                // digit settings.
                dtoData.ErrorPercentDecimals = 2;
                // Any DataType other than AsFound is reported as as-left data.
                if (ATestData.DataType == TestDataType.AsFound)
                    dtoData.IsAsLeftData = false;
                else
                    dtoData.IsAsLeftData = true;
                dtoData.Profile = uutconvert.ConvertProfile(ATestData.Profile);
                // Only fills an empty profile, so the first entry converted here sets it (as-found
                // when present); as-left fills it only when as-found is null and no profile was
                // set before.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = dtoData.Profile;

                dtoData.TestItemOfAppearanceCheck = TestItemStateConvert(ATestData.TestItemOfAppearanceCheck);
                dtoData.TestItemOfPressureControlRange = TestItemStateConvert(ATestData.TestItemOfPressureControlRange);
                dtoData.TestItemOfSetPointDeviation = TestItemStateConvert(ATestData.TestItemOfSetPointDeviation);
                dtoData.TestItemOfRepeatabilityError = TestItemStateConvert(ATestData.TestItemOfRepeatabilityError);
                dtoData.TestItemOfDifferentialGap = TestItemStateConvert(ATestData.TestItemOfDifferentialGap);
                dtoData.TestItemOfInsulationResistance = TestItemStateConvert(ATestData.TestItemOfInsulationResistance);
                dtoData.TestItemOfInsulationStrength = TestItemStateConvert(ATestData.TestItemOfInsulationStrength);

                // PressureData is flat, holding cycleCount readings per set point in set point
                // order. With 3 cycles, set point i = 1 uses entries 3, 4 and 5. The outer loop
                // count comes from PressureDataFinalResult, so PressureData must hold at least
                // Count × cycleCount entries.
                int cycleCount = ATestData.Profile.Cycles;
                dtoData.PressureDataResult = new System.Collections.Generic.List<PressureSwitchSetPointFinalResult>();
                for (int i = 0; i < ATestData.PressureDataFinalResult.Count; i++)
                {
                    PressureSwitchSetPointFinalResult dtoResult = new PressureSwitchSetPointFinalResult();
                    dtoResult.ProcessData = new System.Collections.Generic.List<RoundTripPressureSwitchSetPointData>();
                    // The DTO index is one-based, while i is zero-based.
                    dtoResult.Index = i + 1;
                    // The group's set point comes from its first cycle's reading.
                    dtoResult.SetPoint = ATestData.PressureData[i * cycleCount].SetPoint;
                    for (int j = 0; j < cycleCount; j++)
                    {
                        Cal2.DomainModel.Calibration.SetPointData.RoundTripPressureSwitchSetPointData
                            asFoundSetPointData = ATestData.PressureData[i * cycleCount + j];
                        RoundTripPressureSwitchSetPointData dtoSetPointData = new RoundTripPressureSwitchSetPointData();
                        // Cycle indexes become one-based in the DTO; the reverse method does not
                        // read this back but renumbers from each reading's position.
                        dtoSetPointData.CycleIndex = asFoundSetPointData.CycleIndex + 1;
                        dtoSetPointData.SetPointTolerance = asFoundSetPointData.SetPointTolerance;
                        dtoSetPointData.IsHighLowSetPoint = asFoundSetPointData.IsHighLowSetPoint;
                        dtoSetPointData.HighSetPoint = asFoundSetPointData.HighSetPoint;
                        dtoSetPointData.LowSetPoint = asFoundSetPointData.LowSetPoint;
                        dtoSetPointData.HighSetPointTolerance = asFoundSetPointData.HighSetPointTolerance;
                        dtoSetPointData.LowSetPointTolerance = asFoundSetPointData.LowSetPointTolerance;
                        dtoSetPointData.HighSwitchingValueOfMinDifferentialGap = asFoundSetPointData.HighSwitchingValueOfMinDifferentialGap;
                        dtoSetPointData.HighSwitchingValueOfMaxDifferentialGap = asFoundSetPointData.HighSwitchingValueOfMaxDifferentialGap;
                        dtoSetPointData.LowSwitchingValueOfMinDifferentialGap = asFoundSetPointData.LowSwitchingValueOfMinDifferentialGap;
                        dtoSetPointData.LowSwitchingValueOfMaxDifferentialGap = asFoundSetPointData.LowSwitchingValueOfMaxDifferentialGap;
                        dtoSetPointData.AltitudeCorrection = asFoundSetPointData.AltitudeCorrection;
                        dtoResult.ProcessData.Add(dtoSetPointData);
                    }
                    dtoData.PressureDataResult.Add(dtoResult);
                }

                // Control range bounds are always copied, while each tolerance below is copied
                // only when its item is tested. The checks use the DTO states already converted
                // above, so a NotTesting item leaves its tolerance fields at the DTO defaults.
                dtoData.PressureControlRangeLower = ATestData.PressureControlRangeLower;
                dtoData.PressureControlRangeUpper = ATestData.PressureControlRangeUpper;
                PressureSwitchInfo uutInfonew = ATestData.UUTInfo as PressureSwitchInfo;
                if (dtoData.TestItemOfPressureControlRange != DtoTestItem.NotTesting)
                {
                    dtoData.ToleranceOfPressureControlRangeLower = ATestData.ToleranceOfPressureControlRangeLower;
                    dtoData.ToleranceOfPressureControlRangeUpper = ATestData.ToleranceOfPressureControlRangeUpper;
                }
                if (dtoData.TestItemOfSetPointDeviation != DtoTestItem.NotTesting)
                {
                    dtoData.ToleranceOfSetPoint = ATestData.ToleranceOfSetPoint;
                }
                if (dtoData.TestItemOfRepeatabilityError != DtoTestItem.NotTesting)
                {
                    dtoData.ToleranceOfRepeatability = ATestData.ToleranceOfRepeatability;
                }
                if (dtoData.TestItemOfDifferentialGap != DtoTestItem.NotTesting)
                {
                    dtoData.ToleranceOfMinDifferentialGap = ATestData.ToleranceOfMinDifferentialGap;
                    dtoData.ToleranceOfMaxDifferentialGap = ATestData.ToleranceOfMaxDifferentialGap;
                }
                if (dtoData.TestItemOfInsulationResistance != DtoTestItem.NotTesting)
                {
                    // The reported limit is fixed at 20, matching the v > 20 pass rule of the
                    // result item built below.
                    dtoData.InsulationResistanceLimitValue = 20;
                    dtoData.InsulationResistanceFirstValue = ATestData.InsulationResistanceFirstValue;
                    dtoData.InsulationResistanceSecondValue = ATestData.InsulationResistanceSecondValue;
                    dtoData.InsulationResistanceThirdValue = ATestData.InsulationResistanceThirdValue;
                }

                dtoData.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfAppearanceCheckWithCode, null);
                dtoData.TestItemOfSetPointDeviationInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfSetPointDeviationWithCode, null);
                dtoData.TestItemOfRepeatabilityErrorInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfRepeatabilityErrorWithCode, null);
                dtoData.TestItemOfDifferentialGapInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfDifferentialGapWithCode, null);
                // Insulation resistance gets a value-based result item instead of the boolean
                // conversion used for the other items. It uses the domain item's code, MΩ as unit
                // and a predicate that passes above 20.
                ACalTestResultItemWithValue acalResultItem = new ACalTestResultItemWithValue(ATestData.TestItemOfInsulationResistanceWithCode.CalibrationItemCode,
                      "MΩ", 21, v => v > 20);
                acalResultItem.IsCheck = ATestData.TestItemOfInsulationResistanceWithCode.IsCheck;
                // Only the first of the three readings feeds the result item. It is read from the
                // DTO, so when the item is not tested it is the DTO default rather than the domain
                // value.
                acalResultItem.Value = dtoData.InsulationResistanceFirstValue;
                acalResultItem.TestItemStatus = ATestData.TestItemOfInsulationResistanceWithCode.TestItemStatus;
                acalResultItem.Note = ATestData.TestItemOfInsulationResistanceWithCode.Note;
                // The same 21 and unit used to build the domain item are passed to the conversion.
                dtoData.TestItemOfInsulationResistanceInfo = ConvertToDtoTestResultItemWithValue(acalResultItem, 21, "MΩ", null);
                dtoData.TestItemOfInsulationStrengthInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfInsulationStrengthWithCode, null);
                dtoData.TestItemOfPressureControlRangeInfo = ConvertToDtoTestResultItemWithBool(ATestData.TestItemOfPressureControlRangeWithCode, null);

                report.TestDataList.Add(dtoData);
            }
            // Runs once, after both entries are in the list, so report-level results reflect the
            // as-found and as-left data together.
            report.Calculate();
        }

        /// <summary>
        /// DTO-to-domain direction: each DTO entry becomes a new JJG544_2011_TestData on the
        /// record. The DTO's readings, insulation values and result items are restored.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var uutconvert = UUTDtoConverter.CreateConverter(100400, true);
            // One UUT info object is built from the DUT info and shared by every data entry
            // created below.
            UUTBaseInfo info = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            // Each list element is cast to SwitchPressureTestData_JJG544_2011, so another DTO type
            // in the list throws InvalidCastException.
            foreach (SwitchPressureTestData_JJG544_2011 dtoData in report.TestDataList)
            {
                Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = uutconvert.ConvertProfile(dtoData.Profile);
                // The accuracy comes from global parameters, not from the DTO.
                JJG544_2011_TestData data = new JJG544_2011_TestData(info, profile,
                    GlobalParam.Instance.PressureSwitch.Accuracy);
                // The record has one slot per type, so a second entry of the same type replaces
                // the first.
                if (dtoData.IsAsLeftData)
                {
                    acalRecord.AsLeftData = data;
                    data.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = data;
                    data.DataType = TestDataType.AsFound;
                }
                data.ID = dtoData.ID;

                data.ReferenceDecimalDigits = dtoData.RefDecimals;
                data.UUTDecimalDigits = dtoData.UUTDecimals;

                // Fresh collections are assigned, so the readings are exactly the ones rebuilt
                // from the DTO below.
                data.PressureData = new System.Collections.ObjectModel.ObservableCollection<
                    Cal2.DomainModel.Calibration.SetPointData.RoundTripPressureSwitchSetPointData>();
                data.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<
                    Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointFinalResult>();
                for (int i = 0; i < dtoData.PressureDataResult.Count; i++)
                {
                    PressureSwitchSetPointFinalResult finalResult = dtoData.PressureDataResult[i];
                    var acalfianlresset = new Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointFinalResult();
                    // Each reading goes both into the flat PressureData, in set point then cycle
                    // order (the layout the other method indexes as i × cycleCount + j), and into
                    // its set point's own list.
                    for (int j = 0; j < finalResult.ProcessData.Count; j++)
                    {
                        RoundTripPressureSwitchSetPointData rtset = finalResult.ProcessData[j];
                        var acalset = new Cal2.DomainModel.Calibration.SetPointData.RoundTripPressureSwitchSetPointData();
                        acalset.TestData = data;
                        // The cycle index is the zero-based position in the DTO list, e.g. the
                        // third reading gets 2, whatever CycleIndex the DTO carries.
                        acalset.CycleIndex = j;//新版是变化后的结果
                        // Sequence numbers are one-based: every reading of the first set point
                        // gets 1.
                        acalset.SequenceNumber = i + 1;
                        // Every reading takes the set point of its group, not a value of its own.
                        acalset.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();
                        // The UUT info must be a PressureGaugeInfo: the as-cast yields null for
                        // any other type, and reading Range on it then throws
                        // NullReferenceException.
                        acalset.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(acalset.SetPoint,
                          (info as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Range.Unit.ToString());
                        acalset.IsHighLowSetPoint = rtset.IsHighLowSetPoint;

                        acalset.HighSetPoint = rtset.HighSetPoint.ToDoubleOrNaN();
                        acalset.LowSetPoint = rtset.LowSetPoint.ToDoubleOrNaN();
                        acalset.HighSetPointTolerance = rtset.HighSetPointTolerance.ToDoubleOrNaN();
                        acalset.LowSetPointTolerance = rtset.LowSetPointTolerance.ToDoubleOrNaN();
                        acalset.HighSwitchingValueOfMinDifferentialGap = rtset.HighSwitchingValueOfMinDifferentialGap.ToDoubleOrNaN();
                        acalset.HighSwitchingValueOfMaxDifferentialGap = rtset.HighSwitchingValueOfMaxDifferentialGap.ToDoubleOrNaN();
                        acalset.LowSwitchingValueOfMinDifferentialGap = rtset.LowSwitchingValueOfMinDifferentialGap.ToDoubleOrNaN();
                        acalset.LowSwitchingValueOfMaxDifferentialGap = rtset.LowSwitchingValueOfMaxDifferentialGap.ToDoubleOrNaN();

                        data.PressureData.Add(acalset);
                        acalfianlresset.SetPointDataList.Add(acalset);
                    }
                    acalfianlresset.SetPoint = finalResult.SetPoint.ToDoubleOrNaN();
                    acalfianlresset.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(acalfianlresset.SetPoint,
                         (info as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Range.Unit.ToString());
                    data.PressureDataFinalResult.Add(acalfianlresset);
                }
                // Only the three insulation readings are restored here, and only when that item is
                // tested; the control range and tolerance fields are not read back.
                if (dtoData.TestItemOfInsulationResistance != DtoTestItem.NotTesting)
                {
                    data.InsulationResistanceFirstValue = dtoData.InsulationResistanceFirstValue;
                    data.InsulationResistanceSecondValue = dtoData.InsulationResistanceSecondValue;
                    data.InsulationResistanceThirdValue = dtoData.InsulationResistanceThirdValue;
                }

                // Runs before the states and result items below are assigned, so the values from
                // the DTO are written after it.
                InitialACalCalibrationItems(data, acalRecord);
                data.TestItemOfAppearanceCheck = TestItemStateConvert(dtoData.TestItemOfAppearanceCheck);
                data.TestItemOfPressureControlRange = TestItemStateConvert(dtoData.TestItemOfPressureControlRange);
                data.TestItemOfSetPointDeviation = TestItemStateConvert(dtoData.TestItemOfSetPointDeviation);
                data.TestItemOfRepeatabilityError = TestItemStateConvert(dtoData.TestItemOfRepeatabilityError);
                data.TestItemOfDifferentialGap = TestItemStateConvert(dtoData.TestItemOfDifferentialGap);
                data.TestItemOfInsulationResistance = TestItemStateConvert(dtoData.TestItemOfInsulationResistance);
                data.TestItemOfInsulationStrength = TestItemStateConvert(dtoData.TestItemOfInsulationStrength);

                ConvertToACalTestResultItemWithBool(data.TestItemOfAppearanceCheckWithCode, dtoData.TestItemOfAppearanceCheckInfo);
                ConvertToACalTestResultItemWithBool(data.TestItemOfSetPointDeviationWithCode, dtoData.TestItemOfSetPointDeviationInfo);
                ConvertToACalTestResultItemWithBool(data.TestItemOfRepeatabilityErrorWithCode, dtoData.TestItemOfRepeatabilityErrorInfo);
                ConvertToACalTestResultItemWithBool(data.TestItemOfDifferentialGapWithCode, dtoData.TestItemOfDifferentialGapInfo);
                // A temporary value item with a fixed code receives the DTO insulation resistance
                // info; its fields are then copied onto the data's own item.
                ACalTestResultItemWithValue ateval = new ACalTestResultItemWithValue("InsulationResistance", "MΩ", 21, v => v > 20);
                ConvertToACalTestResultItemWithValue(ateval, dtoData.TestItemOfInsulationResistanceInfo);
                data.TestItemOfInsulationResistanceWithCode.CalibrationItemCode = ateval.CalibrationItemCode;//由于初始化会重新给CalibrationItemCode赋值，所有重新赋值一下
                // Initializes the item with a calibration item named after the temporary item and
                // marked JoinCalibration.
                data.TestItemOfInsulationResistanceWithCode.Initialize(new Cal2.DomainModel.TestConfiguration.CalibrationItem()
                {
                    ResxName = ateval.CalibrationItemName,
                    SelectedStatus = CalibrationItemConfig.JoinCalibration
                });
                // IsCheck, status and note are assigned after Initialize, so the DTO values are
                // the ones that remain on the item.
                data.TestItemOfInsulationResistanceWithCode.IsCheck = ateval.IsCheck;
                data.TestItemOfInsulationResistanceWithCode.TestItemStatus = ateval.TestItemStatus;
                data.TestItemOfInsulationResistanceWithCode.Note = ateval.Note;
                ConvertToACalTestResultItemWithBool(data.TestItemOfInsulationStrengthWithCode, dtoData.TestItemOfInsulationStrengthInfo);
                ConvertToACalTestResultItemWithBool(data.TestItemOfPressureControlRangeWithCode, dtoData.TestItemOfPressureControlRangeInfo);

                // When IsValidData returns false, the readings keep the values copied from the DTO
                // without recalculation.
                if (data.IsValidData())//适用于第三方通过导入的数据生成老版的报告
                {
                    data.Calculate();
                }
            }
        }
    }
}
