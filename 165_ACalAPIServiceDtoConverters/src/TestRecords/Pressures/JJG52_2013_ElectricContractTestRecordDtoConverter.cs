/*
 * Converts calibration data for electric-contact pressure gauges under JJG52-2013 between the
 * domain calibration record and the report DTO, in both directions. Each direction first runs the
 * dial pressure gauge converter for the fields both gauge types share, then adds the
 * electric-contact set point readings, the insulation checks and the coded result items. The
 * record-to-report direction pairs the as-found and as-left domain data with report entries by
 * their IsAsLeftData flag and recalculates the report at the end. The report-to-record direction
 * rebuilds each domain data set from its report entry and recalculates it when it is valid.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_ElectricContactPressureGauge_JJG52_2013)]
    public class JJG52_2013_ElectricContractTestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            //注意：由于数据处理依赖于特定的方法中的转换（如配置表的转化），因此应该确保数据的转换放在转换过程的最后！
            var baseConverter = new JJG52_2013_DialPressureGaugeTestRecordDtoConverter();
            // The base converter must run first, because the lookups below search
            // report.TestDataList for the entries it creates.
            baseConverter.ConvertTestDatas(acalRecord, report);

            // Either entry may be null when that stage was not recorded; such entries are skipped
            // inside the loop.
            var testDatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            // One UUT converter for the electric-contact gauge type is created here and reused for
            // both data sets.
            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE, true);

            foreach (JJG52_2013_TestIemData testData in testDatas)
            {
                if (testData == null) continue;
                DialPressureGaugeTestData_JJG52_2013 currentData = null;
                // As-found data goes to the first report entry whose IsAsLeftData is false, and
                // as-left data to the first whose flag is true.
                if (testData.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    currentData = report.TestDataList.Where(t => t.IsAsLeftData == false).FirstOrDefault() as DialPressureGaugeTestData_JJG52_2013;
                }
                else
                {
                    currentData = report.TestDataList.Where(t => t.IsAsLeftData == true).FirstOrDefault() as DialPressureGaugeTestData_JJG52_2013;
                }

                currentData.Profile = uutConverter.ConvertProfile(testData.Profile);
                
                // Once the DUT profile is an ElectricContactPressureGaugeTestProfile, later passes
                // keep it, so the as-found profile, which is handled first, takes precedence over
                // the as-left one.
                if (report.DUTInfo.TestProfile == null || !(report.DUTInfo.TestProfile is ElectricContactPressureGaugeTestProfile))
                    report.DUTInfo.TestProfile = currentData.Profile;


                currentData.IsCalElectricContactData = testData.IsCheckElectricContactReadingError;
                // A new list is assigned on each pass, so any results already on this report entry
                // are replaced.
                currentData.ElectricContactDataResult = new List<Selbera.ACal.Dto.Reports.Pressures.ElectricContactPressureGaugeSetPointResult>();
                
                // Each domain reading becomes its own set point result holding exactly one
                // ProcessData entry; two cycles at the same set point therefore produce two
                // results with the same Index.
                for (int i = 0; i < testData.ElectricContactPressureData.Count; i++)
                {
                    var calSetPointResult = new ElectricContactPressureGaugeSetPointResult();
                    calSetPointResult.ProcessData = new List<Selbera.ACal.Dto.Reports.Pressures.ElectricContactPressureGaugeSetPointData>();
                    calSetPointResult.Index = testData.ElectricContactPressureData[i].SequenceNumber;
                    calSetPointResult.SetPoint = testData.ElectricContactPressureData[i].CalibrationPoint.SetPoint;
                    var calSetPointData = new Selbera.ACal.Dto.Reports.Pressures.ElectricContactPressureGaugeSetPointData();
                    // The report numbers cycles from one, so a stored cycle 0 is shown as cycle 1.
                    calSetPointData.CycleIndex = testData.ElectricContactPressureData[i].CycleIndex + 1;
                    calSetPointData.AscSwitchingValue = testData.ElectricContactPressureData[i].AscSwitchingValue;
                    calSetPointData.DescSwitchingValue = testData.ElectricContactPressureData[i].DescSwitchingValue;
                    calSetPointResult.ProcessData.Add(calSetPointData);
                    currentData.ElectricContactDataResult.Add(calSetPointResult);
                }

                currentData.TestItemOfInsulationResistance = TestItemStateConvert(testData.TestItemOfInsulationResistance);
                currentData.InsulationResistanceLimitValue = 21;
                currentData.InsulationResistanceValue = testData.InsulationResistanceValue;

                currentData.TestItemOfInsulationStrength = TestItemStateConvert(testData.TestItemOfInsulationStrength);
                // The value-style result item gets the same limit of 21 as
                // InsulationResistanceLimitValue above, with the unit MΩ.
                currentData.TestItemOfInsulationResistanceInfo = ConvertToDtoTestResultItemWithValue(testData.TestItemOfInsulationResistanceWithCode, 21, "MΩ");
                currentData.TestItemOfInsulationStrengthInfo = ConvertToDtoTestResultItemWithBool(testData.TestItemOfInsulationStrengthWithCode);
                currentData.TestItemOfElectricContactReadingErrorInfo = ConvertToDtoTestResultItemWithBool(testData.TestItemOfElectricContactReadingErrorWithCode);
                currentData.TestItemOfElectricContactDifferentialGapErrorInfo = ConvertToDtoTestResultItemWithBool(testData.TestItemOfElectricContactDifferentialGapErrorWithCode);
            }


            // The report is calculated once, after both data sets have been filled in.
            report.Calculate();
        }


        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var baseConverter = new JJG52_2013_DialPressureGaugeTestRecordDtoConverter();
            // The base converter fills in the shared domain fields before the electric-contact
            // data is rebuilt below.
            baseConverter.ConvertTestDatas(report, acalRecord);

            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE, true);
            // The unit in this UUT info is read below, through a cast to PressureGaugeInfo, for
            // every calibration point that is rebuilt.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (DialPressureGaugeTestData_JJG52_2013 currentData in report.TestDataList)
            {
                if (currentData == null) return;
                var profile = uutConverter.ConvertProfile(currentData.Profile);

                JJG52_2013_TestIemData testData = null;
                // A report entry with IsAsLeftData false fills the as-found domain data, and one
                // with the flag true fills the as-left data.
                if (currentData.IsAsLeftData == false)
                {
                    testData = acalRecord.AsFoundData as JJG52_2013_TestIemData;
                }
                else if (currentData.IsAsLeftData == true)
                {
                    testData = acalRecord.AsLeftData as JJG52_2013_TestIemData;
                }
                // The collection is replaced, so set point data already on the domain object is
                // discarded and rebuilt from the report.
                testData.ElectricContactPressureData = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData>();

                // Each ProcessData entry of each result becomes one domain record, which reverses
                // the one-entry-per-result layout used when writing; a result with three entries
                // yields three records that share its SetPoint and Index.
                for (int i = 0; i < currentData.ElectricContactDataResult.Count; i++)
                {
                    var setPointResult = currentData.ElectricContactDataResult[i];

                    for (int j = 0; j < setPointResult.ProcessData.Count; j++)
                    {
                        var data = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData();
                        // Each record keeps a reference to the test data that owns it.
                        data.TestData = testData;
                        data.SetPoint = setPointResult.SetPoint.ToDoubleOrNaN();
                        data.SequenceNumber = setPointResult.Index;
                        // The calibration point pairs the parsed set point with the unit of the
                        // gauge range from the DUT info.
                        data.CalibrationPoint = new CalibrationPointInfo(data.SetPoint, ((uutInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)).Range.Unit.ToString());
                        data.AscSwitchingValue = setPointResult.ProcessData[j].AscSwitchingValue.ToDoubleOrNaN();
                        data.DescSwitchingValue = setPointResult.ProcessData[j].DescSwitchingValue.ToDoubleOrNaN();
                        // The cycle number is taken from the stored cycle of each ProcessData item,
                        // less 1. This reverses the +1 applied when writing the report.
                        data.CycleIndex = setPointResult.ProcessData[j].CycleIndex - 1;
                        testData.ElectricContactPressureData.Add(data);
                    }
                }

                testData.InsulationResistanceValue = currentData.InsulationResistanceValue.ToDoubleOrNaN();
                testData.TestItemOfInsulationResistance = TestItemStateConvert(currentData.TestItemOfInsulationResistance);
                testData.TestItemOfInsulationStrength = TestItemStateConvert(currentData.TestItemOfInsulationStrength);

                // These calls write into the domain's existing result item objects instead of
                // assigning new ones.
                ConvertToACalTestResultItemWithValue(testData.TestItemOfInsulationResistanceWithCode, currentData.TestItemOfInsulationResistanceInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfInsulationStrengthWithCode, currentData.TestItemOfInsulationStrengthInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfElectricContactReadingErrorWithCode, currentData.TestItemOfElectricContactReadingErrorInfo);
                ConvertToACalTestResultItemWithBool(testData.TestItemOfElectricContactDifferentialGapErrorWithCode, currentData.TestItemOfElectricContactDifferentialGapErrorInfo);

                // The data set is recalculated only when IsValidData accepts it.
                if (testData.IsValidData())
                {
                    testData.Calculate();
                }
            }
        }


    }
}
