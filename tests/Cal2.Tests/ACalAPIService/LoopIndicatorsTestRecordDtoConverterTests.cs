/*
 * Builds a loop indicator profile through the new-profile editor on a private copy of the factory
 * database, and lets the located data program set up a calibration record on it. It then writes a
 * distinct first-cycle reading at each set point and converts the record into a test report.
 * Finally it checks that the report holds one loop indicator entry whose source results match the
 * record's set points in number, order and reading.
 */
using System.Linq;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.TestRecords.Pressures;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Process.Loop;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// A loop indicator record (as 221's data program sets it up on a copy of the factory database,
    /// several set points each holding its own cycles) handed to the MAP service as a report by
    /// 165's converter.
    /// </summary>
    [Collection("ModuleBase")]
    public class LoopIndicatorsTestRecordDtoConverterTests
    {
        [Fact]
        public void EverySetPointOfTheRecordReachesTheReportWithItsOwnReading()
        {
            // The copy is disposed at the end of the using block, so the profile saved below does
            // not stay in the factory database.
            using (new FactoryDatabaseCopy("LoopIndicatorsTestRecordDtoConverterTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                // The classification, type and data program picked here must exist in the copied
                // database. If one is missing, First throws before the conversion is reached.
                editor.SelectedUUTClassification = editor.UUTClassifications.First(t => t.ClassID == 430);
                editor.SelectedUUTType = editor.SelectedUUTClassification.UUTTypeList.First(t => t.UUTTypeID == 330010);
                editor.SelectedDataProcessorDefinition = editor.DataProcessorDefinitionList.First(t => t.DataProgram == "Cal2DataProgram_LOOPIndicatorsVM");
                editor.ProfileName = "Loop indicators";
                editor.OKCommand.Execute(null);

                // The profile is read back through UUTProfileDAO by the ID the editor's profile
                // holds after OK, so the record gets the stored profile, not the edited object.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = true;
                record.DataSource = CalRecordDataSource.DataProgram;
                object program;
                // TryLocate looks the data program up by its DataProgram name. The assert fails
                // the test if no view model is registered under that name.
                Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(selected.DataProcessorDefinition.DataProgram, out program));
                ((Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase)program).InitializeCalibrationRecord(record);

                // The cast throws if InitializeCalibrationRecord left AsFoundData of another type.
                var data = (Process_LOOP_Indicators_TestData)record.AsFoundData;
                // At least two set points are needed, otherwise readings swapped or merged between
                // points would go unnoticed.
                Assert.True(data.SourceProcessData.Count > 1);
                // The indicator's reading at each point, first cycle: 1.5 at the first, 2.5 at the next.
                for (int i = 0; i < data.SourceProcessData.Count; i++)
                    data.SourceProcessData[i].SetPointDataList[0].AscUUTValue = i + 1.5;

                TestReport report = new TestReport();
                report.DUTInfo = UUTDtoConverter.GetDtoObject(record.UUTInfo);
                new LoopIndicatorsTestRecordDtoConverter().ConvertTestDatas(record, report);

                // Single fails unless the converter produced exactly one test data entry.
                LoopIndicatorTestData dto = (LoopIndicatorTestData)report.TestDataList.Single();
                Assert.Equal(data.SourceProcessData.Count, dto.SourceDataResult.Count);
                // The check goes position by position, so the report must keep the set points in
                // the record's order. The int-plus-double sum is cast to double? so that it
                // compares with the nullable AscUUTValue.
                for (int i = 0; i < dto.SourceDataResult.Count; i++)
                    Assert.Equal((double?)(i + 1.5), dto.SourceDataResult[i].ProcessData[0].AscUUTValue);
            }
        }
    }
}
