using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A pressure switch record in the ISO 17025 data program of the Data Center on a copy of the factory
    /// database: a new record with as-found and as-left data keeps each set's type when a range edit
    /// rebuilds both.
    /// </summary>
    [Collection("ModuleBase")]
    public class DataCenterISO17025RecordTests
    {
        [Fact]
        public void ARangeEditOnANewRecordKeepsItsAsLeftDataAsLeft()
        {
            using (new FactoryDatabaseCopy("DataCenterISO17025RecordTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_SWITCHES, "ISO17025_Cal2PressureSwitchTestProgramVM",
                    "Cal2DataProgram_ISO17025_YLKDataProgramViewModel", "Pressure switches (ISO 17025)");

                // AddTestData: the profile's data program sets up the record; the window's Loaded activates it.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = selected.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
                record.DataSource = CalRecordDataSource.DataProgram;
                ISO17025_YLKDataProgramViewModel program = DataProgramOf(selected);
                program.InitializeCalibrationRecord(record);
                CalibrationDataDAO.SmartAuditRecord(record);
                program.ActivateCommand.Execute(null);

                // The user adds as-left data, then widens the switch's range: both sets are rebuilt.
                program.ManageTestDataCommand.NewAsLeftTestDataCommand.Execute(null);
                Assert.Equal(TestDataType.AsLeft, record.AsLeftData.DataType);
                PressureSwitchInfo uut = (PressureSwitchInfo)record.UUTInfo;
                uut.Range.Up.P = uut.Range.Up.P * 2;
                program.RangeTextChangedCommand.Execute(null);

                Assert.Equal(TestDataType.AsFound, record.AsFoundData.DataType);
                Assert.Equal(TestDataType.AsLeft, record.AsLeftData.DataType);
            }
        }

        /// <summary>The data program the Data Center locates by the profile's key.</summary>
        private static ISO17025_YLKDataProgramViewModel DataProgramOf(UUTConfiguration profile)
        {
            object viewModel;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out viewModel));
            return Assert.IsType<ISO17025_YLKDataProgramViewModel>(viewModel);
        }
    }
}
