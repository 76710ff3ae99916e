/*
 * Converts electric contact pressure gauge test data between the domain calibration record and the
 * report DTO, in both directions. Each direction first runs the dial pressure gauge converter for
 * the shared dial readings, then adds the electric contact switching values on top. Going to the
 * report, the as-found and as-left data are matched to report entries by their as-left flag, and
 * each domain switching entry is copied into its own result before report.Calculate runs. Going
 * back, the record's switching collection is rebuilt from the report's result rows and the domain
 * data recalculates itself. Cycle indexes are zero-based in the record and one-based in the
 * report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_ElectricContactPressureGauge)]
    public class ElectricContractPressureGaugeTestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // The dial converter must run first, because the lookups below search
            // report.TestDataList for the entries it produced.
            var dialPressureGaugeConverter = new DialPressureGaugeTestRecordDtoConverter();
            dialPressureGaugeConverter.ConvertTestDatas(acalRecord, report);

            // As-found is handled before as-left, and either slot may be null; null slots are
            // skipped by the check below.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> iso17025DataBases = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>
                                                    {
                                                        acalRecord.AsFoundData, acalRecord.AsLeftData
                                                    };

            var uutConverter = UUTDtoConverter.CreateConverter(100105, true);

            foreach (var testDataBase in iso17025DataBases)
            {
                if (testDataBase == null)
                {
                    continue;
                }

                // Data of any other test data type contributes no electric contact values.
                var iso17025Data= testDataBase as ISO17025_DialPressureGauge_TestData;
                if (iso17025Data == null)
                {
                    continue;
                }

                DialPressureGaugeTestData data = null;
                // Only the first report entry whose as-left flag matches receives the switching
                // values.
                if (testDataBase.DataType == TestDataType.AsFound)
                {
                    data =
                    report.TestDataList.Where(t => t.IsAsLeftData == false).
                        FirstOrDefault() as DialPressureGaugeTestData;
                }
                else
                {
                    data =
                        report.TestDataList.Where(t => t.IsAsLeftData).
                            FirstOrDefault() as DialPressureGaugeTestData;
                }

                data.Profile = uutConverter.ConvertProfile(testDataBase.Profile);

                // The report's profile is kept only if it is already an electric contact profile.
                // Otherwise each pass overwrites it, so as-left data may replace a profile set
                // during the as-found pass.
                if (report.DUTInfo.TestProfile == null || !(report.DUTInfo.TestProfile is ElectricContactPressureGaugeTestProfile))
                    report.DUTInfo.TestProfile = data.Profile;

                data.IsCalElectricContactData = iso17025Data.IsCheckElectricContactReadingError;
                // A new list is created, so the result holds only the entries copied in the loop
                // below.
                data.ElectricContactDataResult=new List<ElectricContactPressureGaugeSetPointResult>();


                // Each domain entry becomes a separate result with exactly one process row. For
                // example, two entries for the same set point at cycles 0 and 1 produce two
                // results, not one result with two rows.
                for (int i = 0; i < iso17025Data.ElectricContactPressureData.Count; ++i)
                {
                    var pressureSetPointResult = new ElectricContactPressureGaugeSetPointResult();

                    pressureSetPointResult.ProcessData = new List<Selbera.ACal.Dto.Reports.Pressures.ElectricContactPressureGaugeSetPointData>();
                    pressureSetPointResult.Index = iso17025Data.ElectricContactPressureData[i].SequenceNumber;
                    pressureSetPointResult.SetPoint = iso17025Data.ElectricContactPressureData[i].CalibrationPoint.
                        SetPoint;

                    var setPointData = new Selbera.ACal.Dto.Reports.Pressures.ElectricContactPressureGaugeSetPointData();
                    // Shifts to one-based cycles for the report, so domain cycle 0 is shown as
                    // cycle 1.
                    setPointData.CycleIndex = iso17025Data.ElectricContactPressureData[i].CycleIndex+1;
                    setPointData.AscSwitchingValue = iso17025Data.ElectricContactPressureData[i].AscSwitchingValue;
                    setPointData.DescSwitchingValue = iso17025Data.ElectricContactPressureData[i].DescSwitchingValue;
                    pressureSetPointResult.ProcessData.Add(setPointData);

                    data.ElectricContactDataResult.Add(pressureSetPointResult);
                }

            }
            // Runs once, after both as-found and as-left data have been filled.
            report.Calculate();
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var dialPressureGaugeConverter = new DialPressureGaugeTestRecordDtoConverter();
            // Fills the shared dial readings into acalRecord before the electric contact data is
            // rebuilt below.
            dialPressureGaugeConverter.ConvertTestDatas(report, acalRecord);

            var uutConverter = UUTDtoConverter.CreateConverter(100105, true);
            // The gauge range unit from this info labels every calibration point created in the
            // loop.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (var testDataBase in report.TestDataList)
            {
                CalibrationProfileBase profile = uutConverter.ConvertProfile(testDataBase.Profile);
                var data = testDataBase as DialPressureGaugeTestData;

                ISO17025_DialPressureGauge_TestData iso17025Data = null;
                // The as-left flag decides which record slot receives the values.
                if (!data.IsAsLeftData)
                {
                    iso17025Data = (acalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData);
                }
                else if (data.IsAsLeftData)
                {
                    iso17025Data = (acalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData);
                }

                // Replaces any existing collection, so the record ends up holding only what the
                // report supplies.
                iso17025Data.ElectricContactPressureData = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData>();
                // Flattens the report's results into domain entries. Every process row becomes one
                // entry that carries its result's set point and index, so a result with two rows
                // yields two entries sharing one SequenceNumber.
                for (int i = 0; i < data.ElectricContactDataResult.Count; ++i)
                {
                    var seq = data.ElectricContactDataResult[i];
                    for (int j = 0; j < seq.ProcessData.Count; ++j)
                    {
                        var pressureGaugeSetPointData = new Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData();
                        pressureGaugeSetPointData.TestData = iso17025Data;
                        pressureGaugeSetPointData.SetPoint = seq.SetPoint.ToDoubleOrNaN();
                        pressureGaugeSetPointData.SequenceNumber = seq.Index;
                        // The calibration point pairs the converted set point with the range unit
                        // as text.
                        pressureGaugeSetPointData.CalibrationPoint = new CalibrationPointInfo(pressureGaugeSetPointData.SetPoint,
                                                                                              (uutInfo as PressureGaugeInfo)
                                                                                                  .Range.Unit.ToString());
                        pressureGaugeSetPointData.AscSwitchingValue = seq.ProcessData[j].AscSwitchingValue.ToDoubleOrNaN();
                        pressureGaugeSetPointData.DescSwitchingValue = seq.ProcessData[j].DescSwitchingValue.ToDoubleOrNaN();
                        // Report cycles count from one; subtracting one restores the zero-based
                        // numbering, so an incoming report cycle of 3 is stored as 2.
                        pressureGaugeSetPointData.CycleIndex = seq.ProcessData[j].CycleIndex - 1;
                        iso17025Data.ElectricContactPressureData.Add(pressureGaugeSetPointData);
                    }
                }

                // Recalculates after the collection has been fully rebuilt.
                iso17025Data.Calculate();
            }
        }
    }
}
