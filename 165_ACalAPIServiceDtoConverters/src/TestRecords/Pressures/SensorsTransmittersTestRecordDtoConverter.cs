/*
 * Converts sensor and transmitter loop calibration test data between the domain CalibrationRecord
 * and the TestReport DTO, in both directions. Domain to DTO copies each non-null as-found or
 * as-left item with its profile and, per set point, the ascending and descending reference, UUT
 * and reference EMF values of each profile cycle, then report.Calculate derives results from the
 * filled list. DTO to domain rebuilds each item into the AsLeft or AsFound slot, recreates
 * set-point and cycle collections, attaches a calibration point in the gauge range unit, and runs
 * that item's Calculate. Both directions use the same instrument type ID for the UUT converter.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;

using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Loop;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to Loop_SensorsTransmitters; both overrides cast every
    /// data item to the sensor-transmitter types, so any other test data type throws
    /// InvalidCastException.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Loop_SensorsTransmitters)]
    public class SensorsTransmittersTestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// 从ACal数据转换为一批DTO测试数据
        /// </summary>
        /// <param name="acalRecord">原始测试数据</param>
        /// <param name="report">目标DTO</param>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // The report's list is replaced, not appended to, so repeated calls do not duplicate
            // entries.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            //将两种测试数据都整理成一个集合
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>()
            {
                acalRecord.AsFoundData,
                acalRecord.AsLeftData
            };


            //从UUTDtoConverter工厂中，创建UUT相关的转换器
            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(insTypeID: 330030);
            
            // A null slot passes the foreach cast and is skipped below; as-found is visited first,
            // so when both exist its profile fills an empty DUTInfo.TestProfile.
            foreach (Process_LOOP_SensorsTransmitters_TestData data in testDataList)
            {
                if (data == null) continue;

                #region 创建出DTO的一条数据

                //初始化一份DTO数据
                SensorsTransmitterTestData dataDTO = new SensorsTransmitterTestData();
                dataDTO.ID = data.ID;

                //保留几位，需要设置（便于界面显示）
                dataDTO.RefDecimals = data.ReferenceDecimalDigits;
                dataDTO.UUTDecimals = data.UUTDecimalDigits;
                // Fixed at two decimals, independent of the reference and UUT digits above.
                dataDTO.ErrorPercentDecimals = 2;//设置为两位来展示Error(%FS)


                // Any DataType other than AsFound is reported as as-left data.
                if (data.DataType == TestDataType.AsFound)
                {
                    dataDTO.IsAsLeftData = false;
                }
                else
                {
                    dataDTO.IsAsLeftData = true;
                }

                //Profile信息
                dataDTO.Profile = uutConverter.ConvertProfile(data.Profile);
                //暂时由Data里带，似乎应该和整个报表数据合并
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = dataDTO.Profile;


                // A profile of another type makes the as-cast null and Cycles throws; each set
                // point must hold at least cycleCount entries, and entries beyond it are not
                // copied.
                LOOPSensorsTransmittersCalibrationProfile profile = data.Profile as LOOPSensorsTransmittersCalibrationProfile;
                int cycleCount = profile.Cycles;

                //SetPoint点的数据列表
                dataDTO.SourceDataResult = new List<SensorsTransmitterSetPointResult>();

                //每个SetPoint点数据的转化
                for (int i = 0; i < data.SourceProcessData.Count; i++)
                {
                    var spdata = data.SourceProcessData[i];

                    //设定点的DTO
                    SensorsTransmitterSetPointResult spdto = new SensorsTransmitterSetPointResult();

                    //给设定点赋值
                    spdto.ProcessData = new List<SensorsTransmitterSingleCycleSetPointData>();
                    // 1-based for display: i = 0 becomes Index 1.
                    spdto.Index = i + 1;//从1开始
                    spdto.SetPoint = spdata.SetPoint;

                    //创建每次设定点动作数据DTO
                    for (int j = 0; j < cycleCount; j++)
                    {
                        //获取测试数据
                        var sdata = spdata.SetPointDataList[j];
                        //转换DTO
                        SensorsTransmitterSingleCycleSetPointData sdto = new SensorsTransmitterSingleCycleSetPointData();

                        // Also 1-based: j = 0 becomes CycleIndex 1; the reverse direction ignores
                        // this value and stores the list position, so CycleIndex 3 comes back as
                        // 2.
                        sdto.CycleIndex = j + 1;

                        // Ascending and descending readings are copied in pairs for reference, UUT
                        // and reference EMF; this specification carries no control type.
                        sdto.AscRefValue = sdata.AscRefValue;
                        sdto.DescRefValue = sdata.DescRefValue;
                        sdto.AscUUTValue = sdata.AscUUTValue;
                        sdto.DescUUTValue = sdata.DescUUTValue;
                        sdto.AscRefEMFValue = sdata.AscRefEMFValue;
                        sdto.DescRefEMFValue = sdata.DescRefEMFValue;

                        //放到ProcessData中去
                        spdto.ProcessData.Add(sdto);
                    }

                    //放到设定点列表的集合中
                    dataDTO.SourceDataResult.Add(spdto);
                }

                //插入TestDataList
                report.TestDataList.Add(dataDTO);

                #endregion


            }

            //计算所有单个DTO的数据结果，如误差结果等
            report.Calculate();
        }

        /// <summary>
        /// 将配置的Dto数据转换为ICal数据
        /// </summary>
        /// <param name="report">DTO数据</param>
        /// <param name="acalRecord">目标ICal数据</param>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            // Same instrument type ID as the domain-to-DTO direction.
            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(insTypeID: 330030);
            // Built once and shared by every rebuilt item and by each calibration point's unit
            // lookup.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Each item is cast to SensorsTransmitterTestData and finished by its own Calculate
            // after all its set points are added.
            foreach (SensorsTransmitterTestData testData in report.TestDataList)
            {
                CalibrationProfileBase profile = uutConverter.ConvertProfile(testData.Profile);
                Process_LOOP_SensorsTransmitters_TestData testDataACal = new Process_LOOP_SensorsTransmitters_TestData(uutInfo,profile, new AccuracyGradesSetting());

                // The flag picks the slot; a later item with the same flag overwrites the earlier
                // one.
                if (testData.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testDataACal;
                    testDataACal.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testDataACal;
                    testDataACal.DataType = TestDataType.AsFound;
                }

                testDataACal.ID = testData.ID;

                testDataACal.ReferenceDecimalDigits = testData.RefDecimals;
                testDataACal.UUTDecimalDigits = testData.UUTDecimals;

                //SourceProcessData不会被反序列化出来
                testDataACal.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SetPointData>();

                for (int i = 0; i < testData.SourceDataResult.Count; i++)
                {
                    var spdto = testData.SourceDataResult[i];
                    LOOPSensorsTransmitters_SetPointData spdto_acal = new LOOPSensorsTransmitters_SetPointData(testDataACal);

                    //记住：SetPointDataList也不会被反序列化出来
                    spdto_acal.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData>();
                    //设定点循环记录
                    for (int j = 0; j < spdto.ProcessData.Count; j++ )
                    {
                        var dto_Singdata=spdto.ProcessData[j];
                        var dataACal = new LOOPSensorsTransmitters_SingleCyclePointData();

                        // Stored 0-based from the position in ProcessData; every entry is copied,
                        // whatever the profile's Cycles says.
                        dataACal.CycleIndex = j;

                        dataACal.AscRefValue = dto_Singdata.AscRefValue.ToDoubleOrNaN();
                        dataACal.DescRefValue = dto_Singdata.DescRefValue.ToDoubleOrNaN();
                        dataACal.AscUUTValue = dto_Singdata.AscUUTValue.ToDoubleOrNaN();
                        dataACal.DescUUTValue = dto_Singdata.DescUUTValue.ToDoubleOrNaN();
                        dataACal.AscRefEMFValue = dto_Singdata.AscRefEMFValue.ToDoubleOrNaN();
                        dataACal.DescRefEMFValue = dto_Singdata.DescRefEMFValue.ToDoubleOrNaN();


                        spdto_acal.SetPointDataList.Add(dataACal);

                    }

                    // Must be set before the CalibrationPoint below, which reads SetPoint back
                    // from spdto_acal.
                    spdto_acal.SetPoint = spdto.SetPoint.ToDoubleOrNaN();

                    // uutInfo must be a PressureGaugeInfo, since the as-cast otherwise yields null
                    // and reading Range throws; the point takes the gauge range unit as text.
                    spdto_acal.CalibrationPoint = new CalibrationPointInfo(spdto_acal.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                    //放入数据集合中
                    testDataACal.SourceProcessData.Add(spdto_acal);
                }



                //计算所有单个ACal的数据结果，如误差结果等
                testDataACal.Calculate();
            }
        }
        
    }
}
