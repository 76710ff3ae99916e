/*
 * Builds a pressure switch calibration record on a temporary copy of the factory database, lets
 * the located data program view model initialize it, then widens its as-found data to two set
 * points of two cycles and tags every reading with its set point and cycle. The converter turns
 * the record into a report. The test checks that the single switch test data entry holds one
 * result per set point, and that each result's process data keep their own cycle values in order.
 * Every step that reads profiles stays inside the using block, because the block scopes the
 * database copy.
 */
using System.Linq;
using ACalAPIService.DtoConverters.TestRecords.Pressures;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// An ISO 17025 pressure switch record (as the data program sets it up on a copy of the factory
    /// database) handed to the MAP service as a report by 165's converter.
    /// </summary>
    [Collection("ModuleBase")]
    public class PressureSwitchTestRecordDtoConverterTests
    {
        [Fact]
        public void EachSetPointOfTheReportCarriesItsOwnCycles()
        {
            using (new FactoryDatabaseCopy("PressureSwitchTestRecordDtoConverterTests"))
            {
                // The profile is created in the copied database and then read back by its ID, so
                // the record carries the stored configuration, including the data program name
                // used below to locate the view model.
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_SWITCHES, "ISO17025_Cal2PressureSwitchTestProgramVM",
                    "Cal2DataProgram_ISO17025_YLKDataProgramViewModel", "Pressure switches (ISO 17025)");
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = true;
                record.DataSource = CalRecordDataSource.DataProgram;
                object viewModel;
                // TryLocate resolves the view model from the profile's data program name; the
                // assert fails if no view model is registered under that name.
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(selected.DataProcessorDefinition.DataProgram, out viewModel));
                ((ISO17025_YLKDataProgramViewModel)viewModel).InitializeCalibrationRecord(record);

                // Two set points, two cycles each.
                ISO17025_PressureSwitch_TestData data = (ISO17025_PressureSwitch_TestData)record.AsFoundData;
                // Adding the first point again gives a second set point. Initialize is called only
                // after both the point list and the cycle count have changed, so the readings
                // reflect two points of two cycles.
                data.Profile.TestProgramPoints.Add(data.Profile.TestProgramPoints[0]);
                data.Profile.Cycles = 2;
                data.Initialize();
                // Each reading tells its set point and cycle: 11 is set point 1, cycle 1.
                foreach (var point in data.SourcePressureData)
                    point.SetValue = point.SequenceNumber * 10 + point.CycleIndex;

                TestReport report = new TestReport();
                // The device info gets a 0 to 1 MPa range and a 1.6 full span accuracy before
                // conversion, so the report's instrument is complete.
                report.DUTInfo = new Selbera.ACal.Dto.Instruments.Pressures.PressureSwitch()
                {
                    Range = new Selbera.ACal.Dto.PhysicalQuantityRange(0, 1, Selbera.ACal.Dto.Unit.Parse("MPa")),
                    Accuracy = new Selbera.ACal.Dto.Data.FullSpanAccuracy(1.6),
                };
                new PressureSwitchTestRecordDtoConverter().ConvertTestDatas(record, report);

                SwitchPressureTestData dto = (SwitchPressureTestData)report.TestDataList.Single();
                Assert.Equal(2, dto.PressureDataResult.Count);
                // The expected value matches SequenceNumber * 10 + CycleIndex only if both start
                // at 1. For example, i = 1 and j = 0 expects 21: set point 2, cycle 1.
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 2; j++)
                        Assert.Equal((double?)((i + 1) * 10 + j + 1), dto.PressureDataResult[i].ProcessData[j].SetValue);
            }
        }
    }
}
