/*
 * Registers a converter for the Process_TemperatureIndicator_JJF1664_2017 specification type whose
 * two ConvertTestDatas overrides have empty bodies, so converting either way leaves both the
 * CalibrationRecord and the TestReport as they were.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process;
using Cal2.Util;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Process_TemperatureIndicator_JJF1664_2017)]
    public class JJF1664_2017_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Unlike the loop converters, this neither resets report.TestDataList nor calls
        /// report.Calculate.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
        }
    }
}
