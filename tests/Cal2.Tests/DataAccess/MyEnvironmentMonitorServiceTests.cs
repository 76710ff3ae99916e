using System.Collections.Generic;
using System.Reflection;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.ServiceRef.EnvironmentDeviceServiceReference;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The environment monitor in server mode, reading the live data the environment service
    /// sends. Runs alone: it changes the shared monitor and the global parameters, and puts them
    /// back.
    /// </summary>
    [Collection("ModuleBase")]
    public class MyEnvironmentMonitorServiceTests
    {
        [Fact]
        public void ServerPressureIsTheAverageOfTheConfiguredDevicesThatSentData()
        {
            MyEnvironmentMonitorService service = MyEnvironmentMonitorService.Instance;
            FieldInfo isLocal = typeof(MyEnvironmentMonitorService).GetField("IsLocal", BindingFlags.Instance | BindingFlags.NonPublic);
            PropertyInfo liveData = typeof(MyEnvironmentMonitorService).GetProperty("LiveData");
            object oldIsLocal = isLocal.GetValue(service);
            object oldLiveData = liveData.GetValue(service);
            MyEnvironmentMonitorParameter oldParameter = GlobalParam.Instance.MyEnvironmentMonitorParameter;
            try
            {
                // Two pressure devices are configured; only the first is in the live data.
                GlobalParam.Instance.MyEnvironmentMonitorParameter = new MyEnvironmentMonitorParameter
                {
                    MyBarometricPressureDeviceIDList = new List<string> { "BP1", "BP2" },
                };
                isLocal.SetValue(service, false);
                liveData.SetValue(service, new List<EnvironmentDeviceLiveData>
                {
                    new EnvironmentDeviceLiveData { DeviceID = "BP1", BarometricPressureValue = 1013, BarometricPressureUnit = "hPa" },
                });

                Pressure pressure = service.GetBarometricPressureLiveData();

                Assert.Equal(1013, pressure.Value, 6);
            }
            finally
            {
                isLocal.SetValue(service, oldIsLocal);
                liveData.SetValue(service, oldLiveData);
                GlobalParam.Instance.MyEnvironmentMonitorParameter = oldParameter;
            }
        }
    }
}
