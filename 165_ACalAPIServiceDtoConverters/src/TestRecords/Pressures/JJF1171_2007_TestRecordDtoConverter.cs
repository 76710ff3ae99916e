/*
 * Ties the Process_TemperatureItinerantDetectingIns_JJF1171_2007 specification type to a converter
 * whose two overrides have empty bodies, so neither the report nor the calibration record changes
 * in either direction.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Reports;


namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Process_TemperatureItinerantDetectingIns_JJF1171_2007)]
    public class JJF1171_2007_TestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
        }
    }
}
