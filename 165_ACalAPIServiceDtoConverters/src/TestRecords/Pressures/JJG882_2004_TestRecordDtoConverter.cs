/*
 * Registers a converter for JJG882_2004 transmitter test records. Both of its conversion
 * directions have empty bodies, so it changes neither the report nor the record.
 */
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Reports;
using ACalAPIService.DtoConverters.Attributes;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_Transmitter_JJG882_2004)]
    public class JJG882_2004_TestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {

        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
           
        }
    }
}
