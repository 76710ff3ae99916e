/*
 * Converts limit-switch and alarm loop calibration test data between the domain CalibrationRecord
 * and the TestReport DTO, in both directions. Domain to DTO walks the as-found and then the
 * as-left data, copies decimals, profile and, per set point, the SetValue and ResetValue of each
 * profile cycle, and then lets report.Calculate derive results once every item is in the list. DTO
 * to domain rebuilds one Process_LOOP_LimitSwitchesAlarms_TestData per DTO item, puts it in the
 * AsLeft or AsFound slot, rebuilds set-point and cycle collections and calls that item's
 * Calculate. The two ControlTypeConverter overloads translate the set-point control type between
 * the domain and DTO enums.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Loop;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using System.Collections.Generic;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to Loop_LimitSwitchesAlarms; both overrides cast every
    /// data item to the limit-switch types, so a record holding another test data type throws
    /// InvalidCastException.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Loop_LimitSwitchesAlarms)]
    public class LimitSwitchesAlarmsTestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// 从ACal数据转换为一批DTO测试数据
        /// </summary>
        /// <param name="acalRecord">原始测试数据</param>
        /// <param name="report">目标DTO</param>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Any existing list on the report is replaced, so calling this twice does not
            // accumulate entries.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            //将两种测试数据都整理成一个集合
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>()
            {
                acalRecord.AsFoundData,
                acalRecord.AsLeftData
            };

            //从UUTDtoConverter工厂中，创建UUT相关的转换器
            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(insTypeID:  330040);
            
            // The foreach casts each element, so a null slot passes the cast and is skipped below,
            // while a non-null item of another type throws; as-found comes first, so when both
            // exist its profile is the one that fills an empty DUTInfo.TestProfile.
            foreach (Process_LOOP_LimitSwitchesAlarms_TestData data in testDataList)
            {
                if (data == null) continue;

                #region 创建出DTO的一条数据

                //初始化一份DTO数据
                LimitSwitchesAlarmTestData dataDTO = new LimitSwitchesAlarmTestData();
                dataDTO.ID = data.ID;

                //保留几位，需要设置（便于界面显示）
                dataDTO.RefDecimals = data.ReferenceDecimalDigits;
                dataDTO.UUTDecimals = data.UUTDecimalDigits;
                // Error percentages always use two decimals, independent of the reference and UUT
                // digits copied above.
                dataDTO.ErrorPercentDecimals = 2;//设置为两位来展示Error(%FS)


                // Only AsFound maps to false; every other DataType value, not just AsLeft, is
                // reported as as-left data.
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

                // The as-cast yields null for any other profile type, and reading Cycles then
                // throws; cycleCount fixes how many entries are read per set point, so with Cycles
                // 3 indices 0 to 2 are copied, a fourth entry is ignored and a list of two throws.
                LOOPLimitSwitchesAlarmsCalibrationProfile profile = data.Profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
                int cycleCount = profile.Cycles;

                //SetPoint点的数据列表
                dataDTO.SourceDataResult = new List<LimitSwitchesAlarmSetPointResult>();

                //每个SetPoint点数据的转化
                for (int i = 0; i < data.SourceProcessData.Count; i++)
                {
                    var spdata = data.SourceProcessData[i];

                    //设定点的DTO
                    LimitSwitchesAlarmSetPointResult spdto = new LimitSwitchesAlarmSetPointResult();

                    //给设定点赋值
                    spdto.ProcessData = new List<LimitSwitchesAlarmSingleCycleSetPointData>();
                    // The DTO index is 1-based: the first set point (i = 0) is shown as 1.
                    spdto.Index = i + 1;//从1开始
                    spdto.SetPoint = spdata.SetPoint;
                    // Resolves to the domain-to-DTO overload, which matches on the type's ID.
                    spdto.Type = ControlTypeConverter(spdata.Type);
                    //创建每次设定点动作数据DTO
                    for (int j = 0; j < cycleCount; j++)
                    {
                        //获取测试数据
                        var sdata = spdata.SetPointDataList[j];
                        //转换DTO
                        LimitSwitchesAlarmSingleCycleSetPointData sdto = new LimitSwitchesAlarmSingleCycleSetPointData();

                        sdto.SetValue = sdata.SetValue;

                        sdto.ResetValue = sdata.ResetValue;
                        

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
            // Same instrument type ID as the other direction, so profiles come back through the
            // same kind of UUT converter.
            UUTDtoConverter uutConverter = UUTDtoConverter.CreateConverter(insTypeID: 330040);
            // Built once from the report header and shared by every rebuilt item and by the unit
            // lookup of each calibration point.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            // Each item is finished by its own Calculate once all its set points are added; the
            // record as a whole is not recalculated here.
            foreach (LimitSwitchesAlarmTestData testData in report.TestDataList)
            {
                CalibrationProfileBase profile = uutConverter.ConvertProfile(testData.Profile);
                Process_LOOP_LimitSwitchesAlarms_TestData testDataACal = new Process_LOOP_LimitSwitchesAlarms_TestData(uutInfo, profile, new AccuracyGradesSetting());

                // The flag picks the record slot; if two items carry the same flag, the later one
                // overwrites the earlier in that slot.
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
                testDataACal.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();

                for (int i = 0; i < testData.SourceDataResult.Count; i++)
                {
                    var spdto = testData.SourceDataResult[i];
                    LOOPLimitSwitchesAlarms_SetPointData spdto_acal = new LOOPLimitSwitchesAlarms_SetPointData(testDataACal);

                    //记住：SetPointDataList也不会被反序列化出来
                    spdto_acal.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData>();
                    //设定点循环记录
                    for (int j = 0; j < spdto.ProcessData.Count; j++ )
                    {
                        var dto_Singdata=spdto.ProcessData[j];
                        var dataACal = new LOOPLimitSwitchesAlarms_SingleCyclePointData();

                        // Stored 0-based from the position in ProcessData, so the second DTO entry
                        // gets CycleIndex 1; every entry is copied, regardless of the profile's
                        // Cycles.
                        dataACal.CycleIndex = j;

                        dataACal.SetValue = dto_Singdata.SetValue.ToDoubleOrNaN();
                        dataACal.ResetValue = dto_Singdata.ResetValue.ToDoubleOrNaN();

                        spdto_acal.SetPointDataList.Add(dataACal);

                    }

                    // SetPoint has to be assigned before the CalibrationPoint below, which reads
                    // it back from spdto_acal.
                    spdto_acal.SetPoint = spdto.SetPoint.ToDoubleOrNaN();
                    // Resolves to the DTO-to-domain overload by the argument's enum type.
                    spdto_acal.Type = ControlTypeConverter(spdto.Type);

                    // uutInfo must be a PressureGaugeInfo; otherwise the as-cast gives null and
                    // reading Range throws, and the point's unit text is the gauge range unit.
                    spdto_acal.CalibrationPoint = new CalibrationPointInfo(spdto_acal.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                    //放入数据集合中
                    testDataACal.SourceProcessData.Add(spdto_acal);
                }

                //计算所有单个ACal的数据结果，如误差结果等
                testDataACal.Calculate();
            }
        }

        //一种DTO和Domain层的枚举转换
        public PressureSwitchSetPointControlType ControlTypeConverter(Cal2.DomainModel.PressureSwitchSetPointControlType type)
        {
            // Matches on the numeric ID, not the instance: 100 gives High, 200 Low, 300
            // HighAndLow, and any other ID None.
            switch (type.ID)
            {
                case 100:
                    return PressureSwitchSetPointControlType.High;
                case 200:
                    return PressureSwitchSetPointControlType.Low;
                case 300:
                    return PressureSwitchSetPointControlType.HighAndLow;
                default:
                    return PressureSwitchSetPointControlType.None;
            }
        }

        //一种DTO和Domain层的枚举转换
        public Cal2.DomainModel.PressureSwitchSetPointControlType ControlTypeConverter(PressureSwitchSetPointControlType type)
        {
            // None and any unlisted value fall to Unknow, so a domain ID of 400 goes out as None
            // and returns as Unknow; only the three named types survive a round trip.
            switch (type)
            {
                case PressureSwitchSetPointControlType.High:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.High;
                case PressureSwitchSetPointControlType.Low:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.Low;
                case PressureSwitchSetPointControlType.HighAndLow:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.HighAndLow;
                default:
                    return Cal2.DomainModel.PressureSwitchSetPointControlType.Unknow;
            }
        }
        
    }
}
