/*
 * Exercises the SharingDeviceManager singleton, through which two programs registering a meter on
 * the same serial port get one shared instance that only one of them can lock at a time. Each test
 * registers two programs per port, takes and releases locks on lists of devices, and calls
 * ReleaseSharingDeviceTask for both programs in finally. The manager is a process-wide instance,
 * so each test uses its own port names to keep its devices apart from the others'.
 */
using System.Collections.Generic;
using Cal2.Device.Communications;
using Cal2.Device.KeithleyMultimeter;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The temperature base's shared instruments (294's SharingDeviceManager): two test programs
    /// on one meter share one instance; while one holds the lock the other can neither take nor
    /// release it, and once the holder unlocks, the other can lock it.
    /// </summary>
    public class SharingDeviceLockTests
    {
        /// <summary>
        /// Runs before every test, as xUnit creates a new instance per test.
        /// </summary>
        public SharingDeviceLockTests()
        {
            // The meter adapter reads its serial defaults when it is created.
            Cal2.Tests.Devices.ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        /// <summary>
        /// A program that always reports running, not continuing and sharing mode on; the tests
        /// tell programs apart by using two separate instances.
        /// </summary>
        private sealed class Task : ILockSharingDeviceViewModel
        {
            public bool IsRunning() { return true; }
            public bool IsContinueRunning() { return false; }
            public bool IsEnabledDeviceSharingMode() { return true; }
        }

        /// <summary>
        /// Each call builds a new device object, so any sharing seen below comes from the manager
        /// matching the port.
        /// </summary>
        private static ConfigurableDevice MeterOn(string port)
        {
            return new ConfigurableDevice
            {
                CommInstance = new Kel2000(),
                CurrentCommunicationConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.SerialPort, SerialPort = port },
            };
        }

        [Fact]
        public void ASecondProgramWaitsUntilTheHolderUnlocks()
        {
            SharingDeviceManager manager = SharingDeviceManager.Instance;
            Task first = new Task();
            Task second = new Task();
            ConfigurableDevice meter = manager.AddSharingDevice(MeterOn("COM87"), first);
            // Same port as the first registration, so the manager returns the first instance.
            ConfigurableDevice same = manager.AddSharingDevice(MeterOn("COM87"), second);
            List<ConfigurableDevice> devices = new List<ConfigurableDevice> { meter };
            try
            {
                Assert.Same(meter, same);
                Assert.True(manager.LockSharingDevice(devices, first));
                // While the first holds the lock, the second can neither lock, sees OccupiedState,
                // nor unlock.
                Assert.False(manager.LockSharingDevice(devices, second));
                Assert.Same(SharingDeviceState.OccupiedState, manager.GetSharingDeviceState(meter, second));
                Assert.False(manager.UnLockSharingDevice(devices, second));

                // Once the holder unlocks, the second takes the lock and sees EmployState.
                Assert.True(manager.UnLockSharingDevice(devices, first));
                Assert.True(manager.LockSharingDevice(devices, second));
                Assert.Same(SharingDeviceState.EmployState, manager.GetSharingDeviceState(meter, second));
            }
            finally
            {
                // Both programs release in finally so the singleton is cleared even when an
                // assertion fails.
                manager.ReleaseSharingDeviceTask(devices, first);
                manager.ReleaseSharingDeviceTask(devices, second);
            }
            // After both releases the manager no longer finds the meter.
            Assert.Null(manager.FindSharingDevice(meter));
        }

        [Fact]
        public void AFailedLockLeavesTheFreeDevicesFree()
        {
            SharingDeviceManager manager = SharingDeviceManager.Instance;
            Task first = new Task();
            Task second = new Task();
            ConfigurableDevice meterA = manager.AddSharingDevice(MeterOn("COM88"), first);
            manager.AddSharingDevice(MeterOn("COM88"), second);
            ConfigurableDevice meterB = manager.AddSharingDevice(MeterOn("COM89"), first);
            manager.AddSharingDevice(MeterOn("COM89"), second);
            List<ConfigurableDevice> both = new List<ConfigurableDevice> { meterA, meterB };
            try
            {
                // The second program asks for both while the first holds the second meter; the
                // first meter is not kept by the failed lock, so the first program can take both.
                Assert.True(manager.LockSharingDevice(new List<ConfigurableDevice> { meterB }, first));
                // Fails because the second meter is held by the first program.
                Assert.False(manager.LockSharingDevice(both, second));
                // Succeeds only if the failed lock above did not keep the first meter for the
                // second program.
                Assert.True(manager.LockSharingDevice(both, first));
            }
            finally
            {
                manager.ReleaseSharingDeviceTask(both, first);
                manager.ReleaseSharingDeviceTask(both, second);
            }
        }

        [Fact]
        public void UnlockingAListReleasesTheHeldDeviceAfterOneNotHeld()
        {
            SharingDeviceManager manager = SharingDeviceManager.Instance;
            Task first = new Task();
            Task second = new Task();
            ConfigurableDevice meterA = manager.AddSharingDevice(MeterOn("COM90"), first);
            manager.AddSharingDevice(MeterOn("COM90"), second);
            ConfigurableDevice meterB = manager.AddSharingDevice(MeterOn("COM91"), first);
            manager.AddSharingDevice(MeterOn("COM91"), second);
            List<ConfigurableDevice> both = new List<ConfigurableDevice> { meterA, meterB };
            List<ConfigurableDevice> onlyB = new List<ConfigurableDevice> { meterB };
            try
            {
                // The first program holds only the second meter and unlocks both.
                Assert.True(manager.LockSharingDevice(onlyB, first));
                // Returns false because the first meter was never locked by this program, yet the
                // second meter is still released, as the next line shows.
                Assert.False(manager.UnLockSharingDevice(both, first));
                Assert.True(manager.LockSharingDevice(onlyB, second));
            }
            finally
            {
                manager.ReleaseSharingDeviceTask(both, first);
                manager.ReleaseSharingDeviceTask(both, second);
            }
        }
    }
}
