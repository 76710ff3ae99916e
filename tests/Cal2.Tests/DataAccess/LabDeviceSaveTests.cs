using System.Collections.Generic;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Tests.Modules;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The bulk save of lab devices (158's LabDeviceDAO, as the API's reference service calls it)
    /// on a copy of the factory database: a device matched by its number updates the stored row.
    /// </summary>
    [Collection("ModuleBase")]
    public class LabDeviceSaveTests
    {
        [Fact]
        public void ADeviceMatchedByItsNumberUpdatesTheStoredOne()
        {
            using (new FactoryDatabaseCopy("LabDeviceSaveTests"))
            {
                var stored = new LabDevice { DeviceName = "Gauge", DeviceNo = "S-1", IsDelete = false };
                Assert.True(LabDeviceDAO.Save(stored));

                // The incoming device names the number only, as an instrument sent by number does.
                Assert.True(LabDeviceDAO.Save(new List<LabDevice> { new LabDevice { DeviceName = "Gauge 2", DeviceNo = "S-1", IsDelete = false } }, 1));

                LabDevice found = Assert.Single(LabDeviceDAO.QueryByID(1, new List<string> { "S-1" }));
                Assert.Equal(stored.DeviceID, found.DeviceID);
                Assert.Equal("Gauge 2", found.DeviceName);
            }
        }
    }
}
