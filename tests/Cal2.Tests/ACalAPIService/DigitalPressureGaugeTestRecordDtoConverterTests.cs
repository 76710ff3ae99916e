using System.Linq;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.TestRecords.Pressures;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Selbera.ACal.Dto.Reports;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// ISO 17025 digital pressure gauge data (on a digital gauge record as its data program sets it
    /// up on a copy of the factory database) handed to the MAP service as a report by 165's
    /// converter, and the report turned back into a record.
    /// </summary>
    [Collection("ModuleBase")]
    public class DigitalPressureGaugeTestRecordDtoConverterTests
    {
        [Fact]
        public void TheRecordBuiltFromAReportTakesTheDigitalGaugeAccuracyGrades()
        {
            using (new FactoryDatabaseCopy("DigitalPressureGaugeTestRecordDtoConverterTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, "Cal2DigitalPressureGaugeTestProgramVM",
                    "Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel", "Digital gauges");
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = true;
                record.DataSource = CalRecordDataSource.DataProgram;
                object viewModel;
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(selected.DataProcessorDefinition.DataProgram, out viewModel));
                ((JJG875_2005_YLJDataProgramViewModel)viewModel).InitializeCalibrationRecord(record);
                // The ISO 17025 gauge data the converter carries, set up as its data program does.
                record.AsFoundData = new ISO17025_DigitalPressureGauge_TestData(record.UUTInfo, record.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy) { DataType = TestDataType.AsFound };

                TestReport report = new TestReport();
                report.DUTInfo = UUTDtoConverter.GetDtoObject(record.UUTInfo);
                report.DUTInfo.Name = "Gauge";
                report.DUTInfo.FactoryNo = "F-1";
                var converter = new DigitalPressureGaugeTestRecordDtoConverter();
                converter.ConvertTestDatas(record, report);
                CalibrationRecord rebuilt = new CalibrationRecord();
                converter.ConvertTestDatas(report, rebuilt);

                Assert.Same(GlobalParam.Instance.DigitalPressureGauge.Accuracy, rebuilt.AsFoundData.AccuracyGrades);
            }
        }
    }
}
