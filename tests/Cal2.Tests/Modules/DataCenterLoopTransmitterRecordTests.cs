using System;
using System.Linq;
using ACalAPIService;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Process31XDataProgram.ViewModels;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A loop transmitter record of the Data Center (221's process data program) on a copy of the
    /// factory database: unlike the dial gauge's program, this one sets up the record without the
    /// base's set-up, derives its points from the transmitter's input range, stores another test
    /// data type (set points with cycles) and judges the 4-20 mA output typed at each point against
    /// the transfer function. Stored by Save, opened again as EditTestData does, it holds the same
    /// readings and errors.
    /// </summary>
    [Collection("ModuleBase")]
    public class DataCenterLoopTransmitterRecordTests
    {
        [Fact]
        public void ALoopTransmitterRecordTypedIntoItsDataProgramIsComputedStoredAndOpensWithTheSameValues()
        {
            using (new FactoryDatabaseCopy("DataCenterLoopTransmitterRecordTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.SelectedUUTClassification = editor.UUTClassifications.First(t => t.ClassID == 430);
                editor.SelectedUUTType = editor.SelectedUUTClassification.UUTTypeList.First(t => t.UUTTypeID == 330030);
                editor.SelectedDataProcessorDefinition = editor.DataProcessorDefinitionList.First(t => t.DataProgram == "Cal2DataProgram_LOOPSensorsTransmittersVM");
                editor.ProfileName = "Loop transmitters";
                editor.OKCommand.Execute(null);

                // AddTestData: the program sets up the record; the window's Loaded activates it.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = selected.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
                record.DataSource = CalRecordDataSource.DataProgram;
                LOOPSensorsTransmittersDataProgramViewModel program = DataProgramOf(selected);
                program.InitializeCalibrationRecord(record);
                CalibrationDataDAO.SmartAuditRecord(record);
                program.ActivateCommand.Execute(null);

                // The transmitter as set up (input 0-100 mA, output 4-20 mA, ±0.05 % of span, so
                // ±0.008 mA); the user names it and types the output rising and falling at each point.
                record.UUTInfo.UUTName = "Loop transmitter";
                record.UUTInfo.FactoryNo = "T-0815";
                record.CalibrationInfo.RecordNo = "R-0002";
                record.CalibrationInfo.CalibrationDeviceList.Add(new LabDevice { DeviceID = "REF1", DeviceName = "Loop calibrator" });
                var data = (Process_LOOP_SensorsTransmitters_TestData)record.AsFoundData;
                Assert.Equal(new double[] { 0, 25, 50, 75, 100 }, data.SourceProcessData.Select(p => p.SetPoint));
                string[] rising = { "4.004", "8.002", "12.010", "15.996", "20.000" };
                string[] falling = { "4.006", "8.004", "12.012", "15.998", "20.002" };
                for (int i = 0; i < rising.Length; i++)
                {
                    data.SourceProcessData[i].DataCycle1.AscUUTValueStr = rising[i];
                    data.SourceProcessData[i].DataCycle1.DescUUTValueStr = falling[i];
                }

                // Save computes and stores, then confirms in a message box (MissingMethodException
                // under Mono, as in the dial gauge's record): the record is stored.
                Assert.Throws<MissingMethodException>(() => program.SaveCommand.Execute(null));
                Assert.False(program.IsNew);
                string[] errors = { "0.006", "0.004", "0.012", "-0.004", "0.002" };
                Assert.Equal(errors, data.SourceProcessData.Select(p => p.DataCycle1.ReadingErrorStr));
                Assert.Equal(new bool?[] { true, true, false, true, true }, data.SourceProcessData.Select(p => p.Passed));
                Assert.Equal("0.012", data.MaxReadingErrorStr);
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.CalibrationInfo.CalibrationResult);

                // EditTestData: the Data Center's row opens in the profile's data program with the same values.
                CalibrationDataView row = CalibrationDataViewDAO.GetViewDataByDataID(record.RecordID);
                Assert.Equal("R-0002", row.DataNumber);
                CalibrationRecord stored = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(row));
                LOOPSensorsTransmittersDataProgramViewModel reopened = DataProgramOf(UUTProfileDAO.GetUUTProfile(row.UUTConfigurationID));
                reopened.CreateByCalibrationRecord(stored);
                reopened.ActivateCommand.Execute(null);
                var storedData = (Process_LOOP_SensorsTransmitters_TestData)stored.AsFoundData;
                Assert.Equal("T-0815", stored.UUTInfo.FactoryNo);
                Assert.Equal(20, ((LOOPSensorsTransmittersGaugeInfo)stored.UUTInfo).TransMitterUpValue);
                Assert.Equal(falling, storedData.SourceProcessData.Select(p => p.DataCycle1.DescUUTValueStr));
                Assert.Equal(errors, storedData.SourceProcessData.Select(p => p.DataCycle1.ReadingErrorStr));
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, stored.CalibrationInfo.CalibrationResult);
            }
        }

        /// <summary>The data program the Data Center locates by the profile's key.</summary>
        private static LOOPSensorsTransmittersDataProgramViewModel DataProgramOf(UUTConfiguration profile)
        {
            object viewModel;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out viewModel));
            return Assert.IsType<LOOPSensorsTransmittersDataProgramViewModel>(viewModel);
        }
    }
}
