/*
 * Converts local volume-totalizer flow calibration test data between the domain CalibrationRecord
 * and the report DTO, in both directions. Going to the report, the as-found and as-left data are
 * each copied as a list of set points. Each cycle of a set point carries an ascending reference
 * reading, an ascending UUT reading and a pulse value. The report then computes its results. Going
 * back, each DTO entry becomes a new domain test data object, is placed in the record's as-found
 * or as-left slot and is recalculated. Cycle indexes are 1-based in the DTO and 0-based in the
 * domain objects.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Flow;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using TestDataBase = Selbera.ACal.Dto.Reports.TestDataBase;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// 就地累积流量示值误差校准项的的试验数据转换器
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Flow_FlowVolumeTotalizers)]
    public class FlowVolumeTotalizersTestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// 转换各测试点数据
        /// </summary>
        /// <param name="acalRecord">校准记录</param>
        /// <param name="report">试验报告</param>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
          
            // The list is replaced rather than appended to, so entries left from an earlier call
            // on the same report are dropped.
            report.TestDataList = new List<TestDataBase>();

            // As-found is always visited before as-left, which decides which profile becomes the
            // report's TestProfile below; either slot may be null.
            var testDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };

            // Created with the same arguments as in the reverse ConvertTestDatas, so profiles go
            // through the same converter setup both ways.
            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(320030, true);
           
            // The foreach casts each element to the totalizer test data type. A null slot passes
            // the cast and is skipped below, while a domain object of another type throws
            // InvalidCastException.
            foreach (Process_FLOW_VolumeTotalizers_TestData testData in testDataList)
            {
                if (testData == null)
                    continue;

                var dto = new VolumeTotalizersSingleTestData();
                dto.ID = testData.ID;
                dto.RefDecimals = testData.ReferenceDecimalDigits;
                dto.UUTDecimals = testData.UUTDecimalDigits;
                dto.ErrorPercentDecimals = 2;  //测试项要求保留2位小数
          
                // Any DataType other than AsFound is reported as as-left data.
                if (testData.DataType == TestDataType.AsFound)
                {
                    dto.IsAsLeftData = false;
                }
                else
                {
                    dto.IsAsLeftData = true;
                }

                dto.Profile = uutConverter.ConvertProfile(testData.Profile);

                // Only the first converted profile is kept: the as-found one when that data
                // exists, otherwise the as-left one. A TestProfile already set on the report is
                // never overwritten.
                if (report.DUTInfo.TestProfile == null)
                  report.DUTInfo.TestProfile = dto.Profile;

               //数据           
                FLOWVolumeTotalizersCalibrationProfile profile =  testData.Profile as FLOWVolumeTotalizersCalibrationProfile;
                // The as cast above yields null for any other profile type, so the profile must be
                // a FLOWVolumeTotalizersCalibrationProfile for Cycles to be read. Its cycle count,
                // not each list's length, sets how many cycles are copied.
                int cycles = profile.Cycles;

                dto.SourceDataResult = new List<VolumeTotalizersSetPointResult>();
                FLOWVolumeTotalizers_SetPointData spData;
                FLOWVolumeTotalizers_SingleCyclePointData cycleData;

                VolumeTotalizersSetPointResult spResult;
                VolumeTotalizersSingleCycleSetPointData spCycleResult;

                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    spData = testData.SourceProcessData[i];

                    spResult = new VolumeTotalizersSetPointResult();
                    spResult.ProcessData = new List<VolumeTotalizersSingleCycleSetPointData>();
                    // DTO set point indexes are 1-based: the first source set point gets Index 1.
                    spResult.Index = i + 1;

                    spResult.SetPoint = spData.SetPoint;
                    for (int j = 0; j < cycles; j++)
                    {
                        // Cycle readings are read at j from the own list of set point i, so each
                        // list must hold at least cycles items; with 3 cycles, every set point
                        // reads indexes 0, 1 and 2.
                        var index = j;
                        cycleData = spData.SetPointDataList[index];

                        spCycleResult = new VolumeTotalizersSingleCycleSetPointData();
                        // DTO cycle indexes are 1-based, while the reverse method stores j, so DTO
                        // cycle 1 comes back as domain CycleIndex 0.
                        spCycleResult.CycleIndex = j + 1;
                        spCycleResult.AscRefValue = cycleData.AscRefValue;
                        spCycleResult.AscUUTValue = cycleData.AscUUTValue;
                        spCycleResult.PulseValue = cycleData.PulseValue;

                        spResult.ProcessData.Add(spCycleResult);
                    }

                    dto.SourceDataResult.Add(spResult);
                }

                // report.Calculate runs only after both slots have been added, so it works on the
                // full set of converted data.
                report.TestDataList.Add(dto);
            }

            //开始结果计算
            report.Calculate();
        }

        /// <summary>
        /// 把DTO转换成试验数据
        /// </summary>
        /// <param name="report">目标试验报告</param>
        /// <param name="acalRecord">源校准记录</param>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {

            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(320030, true);
            // The UUT info read from the report's DUT info must be a PressureGaugeInfo, because
            // each calibration point below reads its range unit through that cast.
            UUTBaseInfo uut = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Each DTO entry builds a fresh domain object. If two entries carry the same
            // IsAsLeftData flag, the later one replaces the earlier in the record.
            foreach (VolumeTotalizersSingleTestData testData in report.TestDataList)
            {

               CalibrationProfileBase profile = uutConverter.ConvertProfile(testData.Profile);

               Process_FLOW_VolumeTotalizers_TestData data = new Process_FLOW_VolumeTotalizers_TestData(uut, profile, new AccuracyGradesSetting());

               if (testData.IsAsLeftData)
               {
                   acalRecord.AsLeftData = data;
                   data.DataType = TestDataType.AsLeft;
               }
               else
               {
                   acalRecord.AsFoundData = data;
                   data.DataType = TestDataType.AsFound;
               }
               data.ID = testData.ID;       

               data.ReferenceDecimalDigits = testData.RefDecimals;
               data.UUTDecimalDigits = testData.UUTDecimals;      

               //源数据
               data.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<FLOWVolumeTotalizers_SetPointData>();

               FLOWVolumeTotalizers_SetPointData spData;
               FLOWVolumeTotalizers_SingleCyclePointData cycleData;

               VolumeTotalizersSetPointResult spResult;
               VolumeTotalizersSingleCycleSetPointData spCycleResult;

               for (int i = 0; i < testData.SourceDataResult.Count; i++)
               {
                
                   spResult = testData.SourceDataResult[i];

                   spData = new FLOWVolumeTotalizers_SetPointData(data);

                   spData.SetPointDataList =
                       new System.Collections.ObjectModel.ObservableCollection<
                           FLOWVolumeTotalizers_SingleCyclePointData>();

                   // The cycle count here comes from each set point's ProcessData count, not from
                   // the profile, so set points may end up with lists of different lengths.
                   for (int j = 0; j < spResult.ProcessData.Count; j++)
                   {
                       spCycleResult = spResult.ProcessData[j];

                       cycleData = new FLOWVolumeTotalizers_SingleCyclePointData(data);
                       // Stored 0-based: the DTO item at position j, numbered j+1 when exported,
                       // gets CycleIndex j.
                       cycleData.CycleIndex = j;

                       cycleData.AscRefValue = spCycleResult.AscRefValue.ToDoubleOrNaN();
                       cycleData.AscUUTValue = spCycleResult.AscUUTValue.ToDoubleOrNaN();
                       cycleData.PulseValue = spCycleResult.PulseValue.ToDoubleOrNaN();

                       spData.SetPointDataList.Add(cycleData);
                   }

                   // SetPoint must be assigned before CalibrationPoint is built, since the
                   // calibration point takes spData.SetPoint; in the other order it would use the
                   // value the new object starts with.
                   spData.SetPoint = spResult.SetPoint.ToDoubleOrNaN();
                   spData.CalibrationPoint = new CalibrationPointInfo(spData.SetPoint, (uut as PressureGaugeInfo).Range.Unit.ToString());

                   data.SourceProcessData.Add(spData);
               }

               // Calculate runs once per test data, after all set points have been added, so it
               // sees the complete source data.
               data.Calculate();
            }
        }
    }
}
