/*
 * Registers a converter for the JJG875-2005 digital pressure gauge specification. Both of its
 * conversion overrides, record-to-report and report-to-record, have empty bodies. Calling either
 * one leaves the report and the calibration record exactly as they were.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using CalibrationRecord = Cal2.DomainModel.Calibration.CalibrationRecord;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_DigitalPressureGauge_JJG875_2005)]
    public class JJG875_2005_TestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {

        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
        }
    }
}
