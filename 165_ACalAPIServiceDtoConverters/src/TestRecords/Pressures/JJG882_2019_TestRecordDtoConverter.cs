/*
 * Converts pressure transmitter test data under the JJG882_2019 specification in both directions:
 * from a calibration record's as-found and as-left data into report DTOs, and from report DTOs
 * back into a calibration record. Both directions share one layout for the flat PressureData list,
 * where each set point owns a run of entries, one per cycle, stored at index setPointIndex *
 * cycles + cycleIndex. The forward method reads that layout by index, and the reverse method
 * rebuilds it by appending set point by set point. The forward direction ends with
 * report.Calculate(), and the reverse direction calls Calculate() on each rebuilt data object that
 * passes IsValidData().
 */
using System;
using System.Collections.Generic;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Reports;
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Reports.Pressures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using PhysicalQuantity = Selbera.ACal.Dto.PhysicalQuantity;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute marks this converter for the Pressure_Transmitter_JJG882_2019 test
    /// specification type.
    /// </summary>
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Pressure_Transmitter_JJG882_2019)]
    public class JJG882_2019_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Builds a fresh report.TestDataList with one DTO for each non-null test data on the
        /// record, copying settings, test item states, per-cycle readings and optional
        /// static-pressure and insulation values.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes before as-left, so the report list keeps that order, and either entry
            // may be null.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> tdatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            // The reverse method builds its converter with the same arguments, so profiles convert
            // the same way in both directions.
            var conv = UUTDtoConverter.CreateConverter(100300, true);
            // The foreach casts each element to JJG882_2019_TestData, so a non-null entry of
            // another TestDataBase subtype throws InvalidCastException, while null entries pass
            // the cast and are skipped below.
            foreach (JJG882_2019_TestData tdata in tdatas)
            {
                if (tdata == null)
                    continue;
                TransmitterPressureTestData_JJG882_2019 pdto = new TransmitterPressureTestData_JJG882_2019();
                pdto.ID = tdata.ID;
                pdto.RefDecimals = tdata.ReferenceDecimalDigits;
                pdto.UUTDecimals = tdata.UUTDecimalDigits;
                // The error-percent precision is fixed at 2 and is not read from the source data.
                pdto.ErrorPercentDecimals = 2;
                // This is true only for the WithReference calculation method, and every other
                // method gives false.
                pdto.RefValueCalculating = tdata.CalculationMethod == Cal2.DomainModel.CalculationMethod.WithReference;

                // Only AsFound maps to as-found, so any other data type is reported as as-left
                // data.
                if (tdata.DataType == TestDataType.AsFound)
                {
                    pdto.IsAsLeftData = false;
                }
                else
                {
                    pdto.IsAsLeftData = true;
                }

                pdto.Profile = conv.ConvertProfile(tdata.Profile);
                // The first converted data whose profile reaches here fills the report's test
                // profile, and later ones leave it unchanged once it is set.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = pdto.Profile;

                pdto.TestItemOfAppearanceCheck = TestItemStateConvert(tdata.TestItemOfAppearanceCheck);
                pdto.TestItemOfTightness = TestItemStateConvert(tdata.TestItemOfTightness);
                pdto.TestItemOfInsulationResistance = TestItemStateConvert(tdata.TestItemOfInsulationResistance);
                pdto.TestItemOfInsulationStrength = TestItemStateConvert(tdata.TestItemOfInsulationStrength);

                pdto.TestItemOfReadingError = TestItemStateConvert(tdata.TestItemOfReadingError);
                pdto.TestItemOfHysteresisError = TestItemStateConvert(tdata.TestItemOfHysteresisError);

                pdto.TestItemOfStaticPressure = TestItemStateConvert(tdata.TestItemOfStaticPressure);

                // The cycle count from the profile sets how many flat PressureData entries belong
                // to each set point.
                int cyclenums = tdata.Profile.Cycles;

                pdto.PressureDataResult = new List<TransmitterPressureGaugeSetPointResult>();

                // One result is built per entry in PressureDataFinalResult, so PressureData must
                // hold at least Count * cycles entries, or the indexer below goes out of range.
                for (int i = 0; i < tdata.PressureDataFinalResult.Count; i++)
                {
                    TransmitterPressureGaugeSetPointResult fpdto = new TransmitterPressureGaugeSetPointResult();
                    fpdto.ProcessData = new List<TransmitterPressureGaugeSetPointData>();
                    // Result indexes are 1-based.
                    fpdto.Index = i + 1;

                    TransmitterPressureGaugeSetPointData fpdatadto;
                    for (int p = 0; p < cyclenums; p++)
                    {
                        // With 3 cycles, the third set point (i = 2) at its second cycle (p = 1)
                        // reads entry 2 * 3 + 1 = 7.
                        int index = i * cyclenums + p;
                        RoundTripPressureTransmitterSetPointData pdata = tdata.PressureData[index];
                        fpdatadto = new TransmitterPressureGaugeSetPointData();
                        // The set point is overwritten on every cycle, so the last cycle's value
                        // is the one kept, and all cycles of a set point are expected to share it.
                        fpdto.SetPoint = pdata.SetPoint;
                        // The domain cycle index is 0-based and the DTO's is 1-based; the reverse
                        // method writes back the 0-based position j.
                        fpdatadto.CycleIndex = pdata.CycleIndex + 1;
                        fpdatadto.NominalValue = pdata.NominalValue;
                        fpdatadto.AscRefValue = pdata.AscRefValue;
                        // The reference EMF readings are carried in the DTO's output-value fields.
                        fpdatadto.AscRefOutputValue = pdata.AscRefEMF;
                        fpdatadto.AscUUTValue = pdata.AscUUTValue;
                        fpdatadto.DescRefValue = pdata.DescRefValue;
                        fpdatadto.DescRefOutputValue = pdata.DescRefEMF;
                        fpdatadto.DescUUTValue = pdata.DescUUTValue;

                        fpdto.ProcessData.Add(fpdatadto);
                    }
                    pdto.PressureDataResult.Add(fpdto);
                }

                // Static pressure details are copied only when that test item is being tested, and
                // the unit goes across by parsing its name.
                if (pdto.TestItemOfStaticPressure != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    pdto.StaticPressure = new PhysicalQuantity(tdata.StaticPressure.P, Unit.Parse(tdata.StaticPressure.Unit.Name));
                    pdto.LowerUnderAtmosphereValue = tdata.StaticPressureValue.LowerUnderAtmosphereValue;
                    pdto.LowerUnderStaticPressure = tdata.StaticPressureValue.LowerUnderStaticPressure;
                    pdto.ToleranceOfStaticPressure = tdata.ToleranceOfStaticPressure;
                }

                if (pdto.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    // The insulation resistance limit is set to a fixed 20 here, not read from the
                    // test data.
                    pdto.InsulationResistanceLimitValue = 20;
                    pdto.InsulationResistanceValue = tdata.InsulationResistanceValue;
                }

                pdto.TestItemOfAppearanceCheckInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfAppearanceCheckWithCode);
                pdto.TestItemOfReadingErrorInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfReadingErrorWithCode);
                pdto.TestItemOfHysteresisErrorInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfHysteresisErrorWithCode);
                // Insulation resistance goes through the value-based helper with extra arguments,
                // while the other coded results use the boolean helper.
                pdto.TestItemOfInsulationResistanceInfo = ConvertToDtoTestResultItemWithValue(tdata.TestItemOfInsulationResistanceWithCode, 21, "MΩ");
                pdto.TestItemOfTightnessInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfTightnessWithCode);
                pdto.TestItemOfInsulationStrengthInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfInsulationStrengthWithCode);
                pdto.TestItemOfStaticPressureInfo = ConvertToDtoTestResultItemWithBool(tdata.TestItemOfStaticPressureWithCode);

                report.TestDataList.Add(pdto);
            }
            // This runs once, after every DTO has been added to the list.
            report.Calculate();
        }


        /// <summary>
        /// Rebuilds as-found and as-left data on the record from each DTO in report.TestDataList,
        /// which is the reverse of the method above.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var conv = UUTDtoConverter.CreateConverter(100300, true);
            // When the record carries no UUT info, it is rebuilt from the report's DUT info so the
            // new data and calibration points have a range unit.
            UUTBaseInfo uutinfo = acalRecord.UUTInfo;
            if (uutinfo == null)
            {
                uutinfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            }

            foreach (TransmitterPressureTestData_JJG882_2019 pdto in report.TestDataList)
            {
                var profile = conv.ConvertProfile(pdto.Profile);
                // A new data object is built for every DTO using the global pressure transmitter
                // accuracy, so any existing as-found or as-left data on the record is replaced
                // rather than merged.
                JJG882_2019_TestData pdata = new JJG882_2019_TestData(uutinfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);

                // If two DTOs carry the same flag, the later one overwrites the earlier one on the
                // record.
                if (pdto.IsAsLeftData)
                {
                    acalRecord.AsLeftData = pdata;
                    pdata.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = pdata;
                    pdata.DataType = TestDataType.AsFound;
                }


                pdata.ID = pdto.ID;
                pdata.ReferenceDecimalDigits = pdto.RefDecimals;
                pdata.UUTDecimalDigits = pdto.UUTDecimals;
                // Fresh collections are created so the appends below produce exactly the
                // setPointIndex * cycles + cycleIndex layout that the forward method indexes.
                pdata.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                pdata.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<SetPointFinalResult>();
                for (int i = 0; i < pdto.PressureDataResult.Count; i++)
                {
                    var rcyclesresult = pdto.PressureDataResult[i];
                    SetPointFinalResult fpdata = new SetPointFinalResult();
                    for (int j = 0; j < rcyclesresult.ProcessData.Count; j++)
                    {
                        var pressuredtoresult = rcyclesresult.ProcessData[j];
                        var roundtriptransmitterCycles = new RoundTripPressureTransmitterSetPointData();
                        roundtriptransmitterCycles.TestData = pdata;
                        // The cycle index is stored 0-based from the DTO's list position, not from
                        // the DTO's own CycleIndex value.
                        roundtriptransmitterCycles.CycleIndex = j;
                        // Sequence numbers are 1-based per set point and shared by all of that set
                        // point's cycles.
                        roundtriptransmitterCycles.SequenceNumber = i + 1;
                        roundtriptransmitterCycles.SetPoint = rcyclesresult.SetPoint.ToDoubleOrNaN();
                        // The calibration point pairs the set point with the unit of the UUT's
                        // range.
                        roundtriptransmitterCycles.CalibrationPoint = new CalibrationPointInfo(roundtriptransmitterCycles.SetPoint, (uutinfo as PressureGaugeInfo).Range.Unit.ToString());                    

                        roundtriptransmitterCycles.NominalValue = pressuredtoresult.NominalValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.AscRefValue = pressuredtoresult.AscRefValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.AscRefEMF = pressuredtoresult.AscRefOutputValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.AscUUTValue = pressuredtoresult.AscUUTValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.DescRefValue = pressuredtoresult.DescRefValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.DescRefEMF = pressuredtoresult.DescRefOutputValue.ToDoubleOrNaN();
                        roundtriptransmitterCycles.DescUUTValue = pressuredtoresult.DescUUTValue.ToDoubleOrNaN();
                        pdata.PressureData.Add(roundtriptransmitterCycles);
                    }

                    // Only the set point and its calibration point are filled on the final result
                    // here.
                    fpdata.SetPoint = rcyclesresult.SetPoint.ToDoubleOrNaN();
                    fpdata.CalibrationPoint = new CalibrationPointInfo(fpdata.SetPoint, (uutinfo as PressureGaugeInfo).Range.Unit.ToString());      

                    pdata.PressureDataFinalResult.Add(fpdata);
                }

                if (pdto.TestItemOfStaticPressure != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    // The static pressure value and unit description come from the DTO, and the
                    // change type is always set to LowerValueChange.
                    pdata.StaticPressure = new Pressure(pdto.StaticPressure.Value.Value, pdto.StaticPressure.Value.Unit.Discription);
                    pdata.StaticPressureValue = new StaticPressureSetPointData()
                    {
                        StaticPressureValueChangeType = Cal2.DomainModel.StaticPressureType.LowerValueChange,
                        LowerUnderAtmosphereValue = pdto.LowerUnderAtmosphereValue,
                        LowerUnderStaticPressure = pdto.LowerUnderStaticPressure
                    };
                }

                if (pdto.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    // The insulation resistance value is copied back only when that test item is
                    // being tested.
                    pdata.InsulationResistanceValue = pdto.InsulationResistanceValue.ToDoubleOrNaN();
                }

                InitialACalCalibrationItems(pdata, acalRecord);

                pdata.TestItemOfAppearanceCheck = TestItemStateConvert(pdto.TestItemOfAppearanceCheck);
                pdata.TestItemOfTightness = TestItemStateConvert(pdto.TestItemOfTightness);
                pdata.TestItemOfInsulationResistance = TestItemStateConvert(pdto.TestItemOfInsulationResistance);
                pdata.TestItemOfInsulationStrength = TestItemStateConvert(pdto.TestItemOfInsulationStrength);

                pdata.TestItemOfReadingError = TestItemStateConvert(pdto.TestItemOfReadingError);
                pdata.TestItemOfHysteresisError = TestItemStateConvert(pdto.TestItemOfHysteresisError);


                pdata.TestItemOfStaticPressure = TestItemStateConvert(pdto.TestItemOfStaticPressure);

                // These helpers write into the coded result objects that already exist on pdata
                // instead of assigning new ones.
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfAppearanceCheckWithCode, pdto.TestItemOfAppearanceCheckInfo);
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfReadingErrorWithCode, pdto.TestItemOfReadingErrorInfo);
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfHysteresisErrorWithCode, pdto.TestItemOfHysteresisErrorInfo);
                ConvertToACalTestResultItemWithValue(pdata.TestItemOfInsulationResistanceWithCode, pdto.TestItemOfInsulationResistanceInfo);
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfTightnessWithCode, pdto.TestItemOfTightnessInfo);
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfInsulationStrengthWithCode, pdto.TestItemOfInsulationStrengthInfo);
                ConvertToACalTestResultItemWithBool(pdata.TestItemOfStaticPressureWithCode, pdto.TestItemOfStaticPressureInfo);

                // Calculation runs only for data that passes IsValidData(); otherwise the rebuilt
                // data stays on the record without being calculated.
                if (pdata.IsValidData())
                {
                    pdata.Calculate();
                }
            }
        }

        
    }
}
