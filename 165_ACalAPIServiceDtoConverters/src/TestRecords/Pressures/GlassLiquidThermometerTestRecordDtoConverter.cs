/*
 * Converts JJG130_2011 glass liquid thermometer calibration data between the domain
 * CalibrationRecord and the TestReport DTO, in both directions. The forward method turns the
 * record's as-found and as-left test data into DTO entries, copying only checked test items and
 * rebuilding the set point tree of ascending and descending readings, then lets the report
 * calculate. The reverse method builds fresh domain test data from each DTO entry and fills its
 * indicator set points by position. It then stores each entry as as-found or as-left by its flag
 * and calculates it. Reference decimal digits travel once per entry in the DTO and are written
 * back onto every set point.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;


namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// Binds this converter to the JJG130_2011 glass liquid thermometer specification; both methods
    /// cast their data to that specification's types.
    /// </summary>
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.GlassLiquidThermometer_JJG130_2011)]
    public class GlassLiquidThermometerTestRecordDtoConverter : TemperatureTestRecordDtoConverter
    {
        /// <summary>
        /// Domain to DTO: fills report.TestDataList with one entry per non-null test data, then
        /// runs report.Calculate once over the finished list.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any list already on the report, so earlier entries are discarded rather
            // than merged.
            report.TestDataList = new List<TestDataBase>();
            // The order AsFound then AsLeft fixes the order of the DTO entries and decides which
            // entry sets the report's profile last.
            var asfounds = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>(){acalRecord.AsFoundData,acalRecord.AsLeftData};

            var converter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER, true);

            // The typed foreach casts each entry, so a non-null entry must be JJG130_2011_TestData
            // or the cast throws; null entries pass the cast and are skipped below.
            foreach (JJG130_2011_TestData tdb in asfounds)
            {
                if (tdb == null)
                {
                    // A null entry skips only this pass; the other entry is still converted and
                    // report.Calculate() below is still reached.
                    continue;
                }

                var data = new GlassLiquidThermometerTestData_JJG130_2011();
                var uut = tdb.UUTInfo as GlassLiquidThermometerInfo;

                data.ID = tdb.ID;
                data.UUTDecimals = tdb.UUTDecimalDigits;
                data.UUTDecimals_T = tdb.UUTDecimalDigits_T;

                // Reference decimals are taken from the first round trip's ascending reading of
                // the first set point only.
                try
                {
                    // The ?. guards only null elements: an empty list, a missing indicator item or
                    // a null ascending reading throws instead, and the catch handles every such
                    // case.
                    var setPoint = tdb.TestItemOfIndicator.SetPointDatas[0]?.RoundTripSetPointData[0]?.AscSetPointData;
                    data.RefDecimals = setPoint.ReferenceDecimalDigits;
                    data.RefDecimals_T = setPoint.ReferenceDecimalDigits_T;
                }
                catch
                {
                    // Fallback when the first set point can't be read, e.g. no ascending data
                    // gives RefDecimals 4 and RefDecimals_T 3.
                    data.RefDecimals = 4;
                    data.RefDecimals_T = 3;
                }

                // Only AsFound maps to false; any other DataType is exported as as-left.
                if (tdb.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    data.IsAsLeftData = false;
                }
                else
                {
                    data.IsAsLeftData = true;
                }


                // Written on every pass, so when both entries exist the as-left entry's profile is
                // the one kept; report.DUTInfo must already exist.
                report.DUTInfo.TestProfile = converter.ConvertProfile(tdb.UUTInfo.DUTProfile);

                data.Profile = ConvertToTemperatureCalibrationProfile(tdb.Profile);

                // Unchecked items are not copied and keep the DTO's default value.
                if (tdb.TestItemOfAppearanceCheck.IsCheck)
                {
                    data.TestItemOfAppearanceCheck = ConvertToDtoTestResultItemWithBool(tdb.TestItemOfAppearanceCheck);
                }

                if (tdb.TestItemOfStability.IsCheck)
                {
                    data.TestItemOfStability = ConvertToDtoTestResultItemWithBool(tdb.TestItemOfStability);
                }

                if (tdb.TestItemOfLinearity.IsCheck)
                {
                    data.TestItemOfLinearity = ConvertToDtoTestResultItemWithBool(tdb.TestItemOfLinearity);
                }

                // Unlike the three items above, the indicator item is null-checked, and its
                // reading error is copied even when not checked.
                if (tdb.TestItemOfIndicator != null)
                {
                    data.TestItemOfIndicator = new JJG130_2011_IndicatorTestDataItem()
                    {
                        SetPointDatas = new List<GlassLiquidThermometerSetPointDataFinalResult>()
                    };

                    data.TestItemOfIndicator.TestItemOfReadingError = ConvertToDtoTestResultItemWithError(tdb.TestItemOfIndicator.TestItemOfReadingError);

                    if (tdb.TestItemOfIndicator.TestItemOfHysteresisError.IsCheck)
                    {
                        data.TestItemOfIndicator.TestItemOfHysteresisError = ConvertToDtoTestResultItemWithError(tdb.TestItemOfIndicator.TestItemOfHysteresisError);
                    }

                    if (tdb.TestItemOfIndicator.TestItemOfDataDifference.IsCheck)
                    {
                        data.TestItemOfIndicator.TestItemOfDataDifference = ConvertToDtoTestResultItemWithError(tdb.TestItemOfIndicator.TestItemOfDataDifference);
                    }

                    // Null set points or set points without round trips are dropped with no
                    // placeholder, so DTO positions count only kept set points while the reverse
                    // method pairs set points by position.
                    foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointDataFinalResult ackDatas in tdb.TestItemOfIndicator.SetPointDatas)
                    {
                        if (ackDatas == null || ackDatas.RoundTripSetPointData == null)
                        {
                            continue;
                        }

                        var dtoSpData = new GlassLiquidThermometerSetPointDataFinalResult()
                        {
                            SetPoint = ackDatas.SetPoint,
                            RoundTripSetPointData = new List<GlassLiquidThermometerRoundTripSetPointData>()
                        };

                        // Every non-null round trip yields a DTO round trip, even one whose
                        // ascending and descending readings both end up null.
                        foreach (var ackRouteData in ackDatas.RoundTripSetPointData)
                        {
                            if (ackRouteData == null)
                            {
                                continue;
                            }
                            var dtoRouteData = new GlassLiquidThermometerRoundTripSetPointData();
                            if (ackRouteData.AscSetPointData != null)
                            {
                                // The as cast yields null for any other set point type, which
                                // leaves this direction null in the DTO just like a missing
                                // reading.
                                var ackData = ackRouteData.AscSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointData;
                                if (ackData != null)
                                {
                                    var dtoSetPointData = new GlassLiquidThermometerSetPointData();
                                    ConvertToDtoTemperatureIndicatorSetPointDataBase(dtoSetPointData, ackData);
                                    dtoRouteData.AscSetPointData = dtoSetPointData;
                                }
                            }
                            if (ackRouteData.DescSetPointData != null)
                            {
                                var ackData = ackRouteData.DescSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointData;
                                if (ackData != null)
                                {
                                    var dtoSetPointData = new GlassLiquidThermometerSetPointData();
                                    ConvertToDtoTemperatureIndicatorSetPointDataBase(dtoSetPointData, ackData);
                                    dtoRouteData.DescSetPointData = dtoSetPointData;
                                }
                            }
                            dtoSpData.RoundTripSetPointData.Add(dtoRouteData);
                        }

                        data.TestItemOfIndicator.SetPointDatas.Add(dtoSpData);
                    }
                }

                report.TestDataList.Add(data);
            }

            report.Calculate();
        }

        /// <summary>
        /// DTO to domain: rebuilds the as-found and as-left test data of acalRecord from the
        /// report's entries, replacing whatever the record held.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {

            var converter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER, true);
            // One UUT info, read from the report's DUT info, is shared by every rebuilt entry.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Entries must be GlassLiquidThermometerTestData_JJG130_2011 for the typed foreach
            // cast; null entries are skipped.
            foreach (GlassLiquidThermometerTestData_JJG130_2011 data in report.TestDataList)
            {
                if (data == null)
                {
                    continue;
                }

                var profile = ConvertToTemperatureCalibrationProfile(data.Profile);

                // The domain test data is built fresh from the DTO profile and the record's
                // calibration item list, so acalRecord.UUTConfiguration must be set; its set point
                // tree comes from that construction, not from the DTO.
                var asfount = new JJG130_2011_TestData(uutInfo, profile, acalRecord.UUTConfiguration.CalibrationItemList);
                asfount.UpdateAllSetPointDataReferenceToTestData();
                // Restoring the ID keeps the rebuilt data tied to the entry it was exported from.
                asfount.ID = data.ID;
                // 获取外观检验项数据
                ConvertToACalTestResultItemWithBool(asfount.TestItemOfAppearanceCheck, data.TestItemOfAppearanceCheck);
                // 获取线性误差检验项数据
                ConvertToACalTestResultItemWithBool(asfount.TestItemOfLinearity, data.TestItemOfLinearity);
                // 获取稳定性误差检验项数据
                ConvertToACalTestResultItemWithBool(asfount.TestItemOfStability, data.TestItemOfStability);
                // 指示误差检验项
                if (data.TestItemOfIndicator != null)
                {
                    // DTO set points and round trips are matched to the freshly built ones by
                    // index, so the built item needs a set point and round trip at every DTO index
                    // and ackData must not be null here.
                    for (int i = 0; i < data.TestItemOfIndicator.SetPointDatas.Count; i++)
                    {
                        var ackData = asfount.TestItemOfIndicator?.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointDataFinalResult;
                        var dtoDatas = data.TestItemOfIndicator.SetPointDatas[i];

                        for (int j = 0; j < dtoDatas.RoundTripSetPointData.Count; j++)
                        {
                            var ackRouteDatas = ackData.RoundTripSetPointData[j] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerRoundTripSetPointData;
                            var dtoRouteDatas = dtoDatas.RoundTripSetPointData[j];

                            // A DTO reading fills the matching domain reading only when the built
                            // set point already has one; if the domain slot is null nothing is
                            // added.
                            if (dtoRouteDatas.AscSetPointData != null)
                            {
                                if (ackRouteDatas.AscSetPointData != null)
                                {
                                    // Every reading gets the entry-level decimals, e.g. an entry
                                    // exported with the 4 and 3 fallback writes 4 and 3 onto all
                                    // its set points.
                                    ackRouteDatas.AscSetPointData.ReferenceDecimalDigits = data.RefDecimals;
                                    ackRouteDatas.AscSetPointData.ReferenceDecimalDigits_T = data.RefDecimals_T;
                                    ConvertToACalTemperatureIndicatorSetPointDataBase(dtoRouteDatas.AscSetPointData, ackRouteDatas.AscSetPointData);
                                    UpdateSetPointRefDevices(ackRouteDatas.AscSetPointData,asfount);
                                }
                            }
                            else
                            {
                                // A direction absent in the DTO is removed from the rebuilt data,
                                // e.g. a round trip with only ascending data ends with
                                // DescSetPointData null.
                                ackRouteDatas.AscSetPointData = null;
                            }

                            if (dtoRouteDatas.DescSetPointData != null)
                            {
                                if (ackRouteDatas.DescSetPointData != null)
                                {
                                    ackRouteDatas.DescSetPointData.ReferenceDecimalDigits = data.RefDecimals;
                                    ackRouteDatas.DescSetPointData.ReferenceDecimalDigits_T = data.RefDecimals_T;
                                    ConvertToACalTemperatureIndicatorSetPointDataBase(dtoRouteDatas.DescSetPointData, ackRouteDatas.DescSetPointData);
                                    UpdateSetPointRefDevices(ackRouteDatas.DescSetPointData, asfount);
                                }
                            }
                            else
                            {
                                ackRouteDatas.DescSetPointData = null;
                            }
                        }
                    }
                }

                // The flag picks the record slot; each entry overwrites its slot, so with two
                // entries flagged alike the later one wins, and Calculate runs only after the data
                // is stored.
                if (data.IsAsLeftData)
                {
                    asfount.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                    acalRecord.AsLeftData = asfount;
                    acalRecord.AsLeftData.Calculate();
                }
                else
                {
                    asfount.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                    acalRecord.AsFoundData = asfount;
                    acalRecord.AsFoundData.Calculate();
                }
            }
        }
    }
}
