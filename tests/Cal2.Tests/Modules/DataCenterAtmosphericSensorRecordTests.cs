using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureDataProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// An atmospheric pressure sensor record in its data program (JJG 001-2015) of the Data Center on
    /// a copy of the factory database: a new record is set up with as-found data on the sensor's own
    /// profile over the default range.
    /// </summary>
    [Collection("ModuleBase")]
    public class DataCenterAtmosphericSensorRecordTests
    {
        [Fact]
        public void ANewRecordIsSetUpWithAsFoundDataOnTheSensorsProfile()
        {
            using (new FactoryDatabaseCopy("DataCenterAtmosphericSensorRecordTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR, "Cal2AtmosphericPressureSensorTestProgram",
                    "Cal2DataProgram_JJG001_2015_AtmosphericPressureSensorDataProgramViewModel", "Atmospheric sensors");

                // AddTestData: the profile's data program sets up the record.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = selected.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
                record.DataSource = CalRecordDataSource.DataProgram;
                DataProgramOf(selected).InitializeCalibrationRecord(record);

                AtmosphericPressureSensorCalibrationProfile sensorProfile = Assert.IsType<AtmosphericPressureSensorCalibrationProfile>(record.AsFoundData.Profile);
                Assert.Equal(1100, sensorProfile.Range.Up.P);
            }
        }

        /// <summary>The data program the Data Center locates by the profile's key.</summary>
        private static JJG001_2015_AtmosphericPressureSensorDataProgramViewModel DataProgramOf(UUTConfiguration profile)
        {
            object viewModel;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out viewModel));
            return Assert.IsType<JJG001_2015_AtmosphericPressureSensorDataProgramViewModel>(viewModel);
        }
    }
}
