using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The data sources an uncertainty component draws on (054's ComponentDataSources). The
    /// component editor finds a saved source again by its ID in the list for the instrument class.
    /// </summary>
    public class UncertaintyDataSourceTests
    {
        // Each source, looked up by its ID as the editor does, gives back itself.
        private static void EachIsFoundByItsID(List<ComponentDataSourceBase> list, params ComponentDataSourceBase[] sources)
        {
            foreach (ComponentDataSourceBase source in sources)
                Assert.Equal(source.ResxName, list.FirstOrDefault(t => t.ID == source.ID)?.ResxName);
        }

        [Fact]
        public void TheReferenceSignalAndItsReciprocalAreFoundByTheirIDs()
        {
            EachIsFoundByItsID(ComponentDataSourceBase.GetSensitivityAllComponentDataSourcesByUUTClassID(200),
                CalRecordDataSource.REFDifferentialElectricSignal, CalRecordDataSource.REFDifferentialElectricSignalReciprocal);
        }

        [Fact]
        public void ControlAccuracyAndAxialUniformityAreFoundByTheirIDs()
        {
            EachIsFoundByItsID(ComponentDataSourceBase.GetAllComponentDataSourcesByUUTClassID(200),
                LabDeviceDataSource.ControlStability, LabDeviceDataSource.AxialUniformity);
        }

        [Fact]
        public void TheDewpointAndTemperatureHumidityErrorsAreFoundByTheirIDs()
        {
            EachIsFoundByItsID(ComponentDataSourceBase.GetAllComponentDataSourcesByUUTClassID(600),
                CalRecordDataSource.DewpointErrorForHumidity, CalRecordDataSource.TemperatureErrorForHumidity);
        }
    }
}
