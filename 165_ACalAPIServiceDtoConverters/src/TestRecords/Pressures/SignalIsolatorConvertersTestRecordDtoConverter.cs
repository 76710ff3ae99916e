/*
 * Converts signal isolator and converter test data between the domain CalibrationRecord and the
 * report DTO. From record to report, the as-found then the as-left data each become a
 * SignalIsolatorConverterTestData carrying decimals, the converted profile and the per-cycle
 * ascending and descending reference and UUT readings for every set point, after which
 * report.Calculate runs. From report to record, each DTO item becomes new domain test data, stored
 * by its as-left flag and recalculated.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Loop;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Loop_SignalIsolatorConverters)]  // 转为dto
    public class SignalIsolatorConvertersTestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Any earlier TestDataList is discarded; if both record slots are null the list stays
        /// empty and Calculate still runs.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // 默认化
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            // Null slots are skipped below; listing as-found first makes its profile the report
            // default when both are present.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testJsonDatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>()
            {
                 acalRecord.AsFoundData,
                 acalRecord.AsLeftData,
            };
            var uutDtoConvert = UUTDtoConverter.CreateConverter(330010);
            // Non-null entries must be Process_LOOP_SignalIsolatorConverters_TestData, since the
            // foreach's cast throws InvalidCastException for any other type.
            foreach (Process_LOOP_SignalIsolatorConverters_TestData testData in testJsonDatas)
            {
                if (testData == null) continue;
                SignalIsolatorConverterTestData testDtoItem = new SignalIsolatorConverterTestData();
                testDtoItem.ID = testData.ID;

                testDtoItem.RefDecimals = testData.ReferenceDecimalDigits;
                testDtoItem.UUTDecimals = testData.UUTDecimalDigits;
                testDtoItem.ErrorPercentDecimals = 2;

                if (testData.DataType == TestDataType.AsFound)
                {
                    testDtoItem.IsAsLeftData = false;
                }
                else
                {
                    testDtoItem.IsAsLeftData = true;
                }

                testDtoItem.Profile = uutDtoConvert.ConvertProfile(testData.Profile);

                // Set only while the report has no profile, so the first converted item wins.
                if (report.DUTInfo.TestProfile == null) // 默认化
                    report.DUTInfo.TestProfile = testDtoItem.Profile;

                // Cycles is read through LOOPIndicatorsCalibrationProfile, so this test data's
                // profile must be of that type; otherwise the cast is null and the read throws.
                LOOPIndicatorsCalibrationProfile loopProfile = testData.Profile as LOOPIndicatorsCalibrationProfile;
                var cycles = loopProfile.Cycles;

                testDtoItem.SourceDataResult = new List<SignalIsolatorConverterSetPointResult>();

                // 添加每个点的升降数据
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    var setPointData = testData.SourceProcessData[i];
                    var pointResult = new SignalIsolatorConverterSetPointResult();
                    pointResult.ProcessData = new List<SignalIsolatorConverterSingleCycleSetPointData>();

                    // Indices are 1-based: SourceProcessData[0] gets Index 1.
                    pointResult.Index = i + 1;
                    pointResult.SetPoint = setPointData.SetPoint;

                    // Only the first cycles entries of SetPointDataList are copied, and it must
                    // hold at least that many. For cycles = 2, entries 0 and 1 become CycleIndex 1
                    // and 2.
                    for (int j = 0; j < cycles; j++)
                    {
                        // Each set point holds its own readings, one per cycle, so cycle j reads
                        // entry j.
                        int p = j;
                        var subPointData = setPointData.SetPointDataList[p];

                        var subPoint = new SignalIsolatorConverterSingleCycleSetPointData();
                        subPoint.CycleIndex = j + 1;
                        subPoint.AscRefValue = subPointData.AscRefValue;
                        subPoint.DescRefValue = subPointData.DescRefValue;
                        subPoint.AscUUTValue = subPointData.AscUUTValue;
                        subPoint.DescUUTValue = subPointData.DescUUTValue;

                        pointResult.ProcessData.Add(subPoint);
                    }
                    testDtoItem.SourceDataResult.Add(pointResult);
                }

                report.TestDataList.Add(testDtoItem);
            }

            report.Calculate();
        }


        /// <summary>
        /// For each DTO item, new domain test data replaces the matching record slot. A slot with
        /// no DTO item keeps its old data, and a repeated flag lets the later item overwrite the
        /// earlier one.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var uutDtoConvert = UUTDtoConverter.CreateConverter(330010);
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            foreach (SignalIsolatorConverterTestData testDtoItem in report.TestDataList)
            {
                var profile = uutDtoConvert.ConvertProfile(testDtoItem.Profile);

                var testData = new Process_LOOP_SignalIsolatorConverters_TestData(uutInfo, profile, new AccuracyGradesSetting());
                // Attaching before filling works because the record and this variable refer to the
                // same object.
                if (testDtoItem.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testData;
                    testData.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testData;
                    testData.DataType = TestDataType.AsFound;
                }

                testData.ID = testDtoItem.ID;
                testData.ReferenceDecimalDigits = testDtoItem.RefDecimals;
                testData.UUTDecimalDigits = testDtoItem.UUTDecimals;

                testData.SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();

                for (int i = 0; i < testDtoItem.SourceDataResult.Count; i++)
                {
                    var pointResult = testDtoItem.SourceDataResult[i];
                    var setPointData = new LOOPSignalIsolatorConverters_SetPointData(testData);
                    setPointData.SetPointDataList = new ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData>();
                    // Loops over the DTO's ProcessData count, so every cycle it carries is copied
                    // regardless of the profile.
                    for (int j = 0; j < pointResult.ProcessData.Count; j++)
                    {
                        var subPointResult = pointResult.ProcessData[j];
                        var subPoint = new LOOPSignalIsolatorConverters_SingleCyclePointData();

                        // Stored 0-based by position: the DTO's CycleIndex 1 and 2 at positions 0
                        // and 1 come back as 0 and 1, and the DTO value itself is ignored.
                        subPoint.CycleIndex = j;
                        subPoint.AscRefValue = subPointResult.AscRefValue.ToDoubleOrNaN();
                        subPoint.DescRefValue = subPointResult.DescRefValue.ToDoubleOrNaN();
                        subPoint.AscUUTValue = subPointResult.AscUUTValue.ToDoubleOrNaN();
                        subPoint.DescUUTValue = subPointResult.DescUUTValue.ToDoubleOrNaN();
                        setPointData.SetPointDataList.Add(subPoint);

                    }
                    // The set point is converted first because the calibration point below is
                    // built from it.
                    setPointData.SetPoint = pointResult.SetPoint.ToDoubleOrNaN();
                    // The unit is taken from PressureGaugeInfo.Range, so report.DUTInfo must map
                    // to that type or the null cast throws here.
                    setPointData.CalibrationPoint = new CalibrationPointInfo(setPointData.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                    testData.SourceProcessData.Add(setPointData);
                }
                // Runs per test data only after all of its set points are added.
                testData.Calculate();
            }
        }
    }
}
