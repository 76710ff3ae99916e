using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Temperature;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// Ties this converter to its TestSpecificationType through TestRecordConvertAttribute.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Process_TemperatureTransmitter_JJF1183_2007)]
    public class JJF1183_2007_TestRecordDtoConverter:TestRecordDtoConverter
    {
        /// <summary>
        /// Passed to UUTDtoConverter.CreateConverter in both methods, so profiles are converted the
        /// same way in each direction.
        /// </summary>
        private const int PressureTransmitterSpecificationId = 400020;

        /// <summary>将自动校准记录转换为校准报告。
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, Selbera.ACal.Dto.Reports.TestReport report)
        {
            // Replaces any existing list, so the report holds only the data taken from this
            // record.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes before as-left, so when both exist the as-found profile becomes the
            // report profile.
            var dataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>
                               {
                                   acalRecord.AsFoundData,
                                   acalRecord.AsLeftData
                               };

            var converter = UUTDtoConverter.CreateConverter(PressureTransmitterSpecificationId, true);
          
            // The foreach casts each element to Pro_Transmitter_TestData; a null element passes
            // the cast and is skipped below.
            foreach (Pro_Transmitter_TestData data in dataList)
            {
                if (data == null)
                    continue;
                
                var convertedData = new TemperatureTransmitterTestData();
                convertedData.ID = data.ID;
                convertedData.RefDecimals = data.ReferenceDecimalDigits;
                convertedData.UUTDecimals = data.UUTDecimalDigits;
                // Fixed at two digits; it is not read from the record.
                convertedData.ErrorPercentDecimals = 2;

                // Any DataType other than AsFound is treated as as-left.
                if (data.DataType == TestDataType.AsFound)
                    convertedData.IsAsLeftData = false;
                else
                    convertedData.IsAsLeftData = true;

                convertedData.Profile = converter.ConvertProfile(data.Profile);
                // Only the first converted profile is kept; a later data set never overwrites it.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = convertedData.Profile;

                convertedData.TestItemOfAppearanceCheck = TestItemStateConvert(data.TestItemOfAppearanceCheck);
                convertedData.TestItemOfReadingError = TestRecordDtoConverter.TestItemStateConvert(data.TestItemOfReadingError);
                convertedData.TestItemOfInsulationResistance = TestItemStateConvert(data.TestItemOfInsulationResistance);
                convertedData.TestItemOfInsulationStrength = TestItemStateConvert(data.TestItemOfInsulationStrength);

                // 转换源表数据。
                var prof = data.Profile as Pro_TransmittersCalibrationProfile;
                // The profile must be a Pro_TransmittersCalibrationProfile; its Cycles value sets
                // how many cycle entries are read from each set point.
                int cycles = prof.Cycles;
                convertedData.SourceDataResult = new List<TempTransmitterSetPointResult>();
                for (int i = 0; i < data.SourceProcessData.Count; i++ )
                {
                    var setPointData = data.SourceProcessData[i] as Pro_Transmitters_SetPointData;
                    var setPointResult = new TempTransmitterSetPointResult();
                    setPointResult.ProcessData = new List<TempTransmitterSingleCycleSetPointData>();
                    // The index is one-based, so the first set point gets Index 1.
                    setPointResult.Index = i + 1;
                    setPointResult.SetPoint = setPointData.SetPoint;
                    setPointResult.UUTRefValue = setPointData.UUTRefValue;
                    setPointResult.UUTRefElectricValue = setPointData.UUTRefElectricValue;
                    setPointResult.UUTRefMEFValue = setPointData.UUTRefMEFValue;

                    // Reads exactly Cycles entries, so each SetPointDataList needs at least that
                    // many. For example, Cycles = 2 reads list entries 0 and 1 and gives them
                    // CycleIndex 1 and 2.
                    for (int j = 0; j < cycles; j++)
                    {
                        int index = j;
                        var point = setPointData.SetPointDataList[index] as Pro_Transmitters_SingleCyclePointData;
                        var item = new TempTransmitterSingleCycleSetPointData();
                        item.CycleIndex = j + 1;
                        item.AscRefValue = point.AscRefValue;
                        item.DescRefValue = point.DescRefValue;
                        item.AscRefEMFValue = point.AscRefEMFValue;
                        item.DescRefEMFValue = point.DescRefEMFValue;
                        item.AscUUTValue = point.AscUUTValue;
                        item.DescUUTValue = point.DescUUTValue;
                        item.AscUUTDisplayValue = point.AscUUTDisplayValue;
                        item.DescUUTDisplayValue = point.DescUUTDisplayValue;

                        setPointResult.ProcessData.Add(item);
                    }

                    convertedData.SourceDataResult.Add(setPointResult);
                }

                // 如果不是不予检测的--则装载绝缘
                if (convertedData.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    // Reached only when insulation resistance is tested; otherwise the four DTO
                    // values keep their defaults.
                    convertedData.FirstInsulationResistanceValue = data.FirstInsulationResistanceValue;
                    convertedData.SecondInsulationResistanceValue = data.SecondInsulationResistanceValue;
                    convertedData.ThirdInsulationResistanceValue = data.ThirdInsulationResistanceValue;
                    convertedData.FourthInsulationResistanceValue = data.FourthInsulationResistanceValue;
                }

                report.TestDataList.Add(convertedData);
            }
            // Runs once, after both data sets have been added.
            report.Calculate();
        }

        /// <summary>
        /// Reverse direction: turns the report's test data back into the record's AsFound and
        /// AsLeft data.
        /// </summary>
        public override void ConvertTestDatas(Selbera.ACal.Dto.Reports.TestReport report, CalibrationRecord acalRecord)
        {
            var converter = UUTDtoConverter.CreateConverter(PressureTransmitterSpecificationId, true);
            // The UUT info is shared by every item. Below it is cast to PressureGaugeInfo, so its
            // Range unit must be available there.
            var uut = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Each item in TestDataList is cast to TemperatureTransmitterTestData.
            foreach (TemperatureTransmitterTestData item in report.TestDataList)
            {
                var profile = converter.ConvertProfile(item.Profile);

                // Each item starts with a new AccuracyGradesSetting rather than settings read from
                // the report.
                var data = new Pro_Transmitter_TestData(uut, profile, new AccuracyGradesSetting());
                // The slot is chosen by IsAsLeftData alone. If two items share the same flag, the
                // later one replaces the earlier in the record.
                if (item.IsAsLeftData)
                {
                    acalRecord.AsLeftData = data;
                    data.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = data;
                    data.DataType = TestDataType.AsFound;
                }

                data.ID = item.ID;
                data.ReferenceDecimalDigits = item.RefDecimals;
                data.UUTDecimalDigits = item.UUTDecimals;
                data.TestItemOfAppearanceCheck = TestItemStateConvert(item.TestItemOfAppearanceCheck);
                data.TestItemOfReadingError = TestItemStateConvert(item.TestItemOfReadingError);
                data.TestItemOfInsulationResistance = TestItemStateConvert(item.TestItemOfInsulationResistance);
                data.TestItemOfInsulationStrength = TestItemStateConvert(item.TestItemOfInsulationStrength);
                // Starts from an empty collection, so only set points from the DTO are present.
                data.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<Pro_SetPointData_Base>();


                for (int i = 0; i < item.SourceDataResult.Count; i++)
                {
                    var setpoint = item.SourceDataResult[i];
                    // The i-th DTO set point is paired with profile.Points[i]. The profile
                    // therefore needs at least as many points as SourceDataResult has entries.
                    var setpointData = new Pro_Transmitters_SetPointData(data, profile.Points[i]);
                    setpointData.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SingleCyclePointData_Base>();
                    
                    for (int j = 0; j < setpoint.ProcessData.Count; j++ )
                    {
                        var singlePoint = setpoint.ProcessData[j];
                        var singlePointData = new Pro_Transmitters_SingleCyclePointData(data);
                        // The cycle index comes from the list position and starts at 0 here. The
                        // DTO's own CycleIndex, written as j + 1 in the other direction, is not
                        // read.
                        singlePointData.CycleIndex = j;
                        singlePointData.AscRefValue = singlePoint.AscRefValue.ToDoubleOrNaN();
                        singlePointData.DescRefValue = singlePoint.DescRefValue.ToDoubleOrNaN();
                        singlePointData.AscRefEMFValue = singlePoint.AscRefEMFValue.ToDoubleOrNaN();
                        singlePointData.DescRefEMFValue = singlePoint.DescRefEMFValue.ToDoubleOrNaN();
                        singlePointData.AscUUTValue = singlePoint.AscUUTValue.ToDoubleOrNaN();
                        singlePointData.DescUUTValue = singlePoint.DescUUTValue.ToDoubleOrNaN();
                        singlePointData.AscUUTDisplayValue = singlePoint.AscUUTDisplayValue.ToDoubleOrNaN();
                        singlePointData.DescUUTDisplayValue = singlePoint.DescUUTDisplayValue.ToDoubleOrNaN();
                        setpointData.SetPointDataList.Add(singlePointData);
                    }

                    // SetPoint must be set before CalibrationPoint is built below, because that
                    // call reads it.
                    setpointData.SetPoint = setpoint.SetPoint.ToDoubleOrNaN();
                    setpointData.UUTRefValue = setpoint.UUTRefValue.ToDoubleOrNaN();
                    setpointData.UUTRefElectricValue = setpoint.UUTRefElectricValue.ToDoubleOrNaN();
                    setpointData.UUTRefMEFValue = setpoint.UUTRefMEFValue.ToDoubleOrNaN();
                    // The calibration point pairs the set point value with the unit of the UUT's
                    // range.
                    setpointData.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(setpointData.SetPoint, (uut as PressureGaugeInfo).Range.Unit.ToString());
                    
                    data.SourceProcessData.Add(setpointData);
                }

                // The tested or untested state is read from the DTO item, as in the other
                // direction.
                if (item.TestItemOfInsulationResistance != Selbera.ACal.Dto.Data.TestItemState.NotTesting)
                {
                    data.FirstInsulationResistanceValue = item.FirstInsulationResistanceValue.ToDoubleOrNaN();
                    data.SecondInsulationResistanceValue = item.SecondInsulationResistanceValue.ToDoubleOrNaN();
                    data.ThirdInsulationResistanceValue = item.ThirdInsulationResistanceValue.ToDoubleOrNaN();
                    data.FourthInsulationResistanceValue = item.FourthInsulationResistanceValue.ToDoubleOrNaN();
                }

                // Runs per data set, after all of its set points have been added.
                data.Calculate();
            }
        }
    }
}
