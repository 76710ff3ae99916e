using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.EurothermSeries;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Eurotherm controller driver (Modbus RTU frames over TCP) against a stand-in that keeps
    /// its registers in Fahrenheit with one decimal.
    /// </summary>
    [Collection("Instruments")]
    public class EurothermControllerOverTcpTests
    {
        /// <summary>
        /// Reads answer the set point (register 2) with 1000, the set point low limit (112) with
        /// 500, the unit (516) with 1 (F) and every other register with 1; writes are echoed, or refused when
        /// <paramref name="refuseSetPoint"/> and the write is to register 2.
        /// </summary>
        private static StandInInstrument Controller(bool refuseSetPoint)
        {
            return StandInInstrument.Binary(request =>
            {
                int register = (request[2] << 8) | request[3];
                if (request[1] == 0x10)
                    return refuseSetPoint && register == 2
                        ? ModbusDeviceOverTcpTests.WithCrc(request[0], 0x90, 0x02)
                        : ModbusDeviceOverTcpTests.WithCrc(request[0], 0x10, request[2], request[3], request[4], request[5]);
                int value = register == 2 ? 1000 : register == 112 ? 500 : 1;
                return ModbusDeviceOverTcpTests.WithCrc(request[0], 0x03, 2, (byte)(value >> 8), (byte)value);
            });
        }

        private static EurothermBase Connect(StandInInstrument instrument)
        {
            EurothermBase controller = new EurothermBase(IPAddress.Loopback, instrument.Port);
            controller.Policy = new iPolicy(10000, 100, 1);
            controller.RetryCount = 0;
            return controller;
        }

        [Fact]
        public void SetTemperatureIsReadInTheDeviceUnit()
        {
            using (StandInInstrument instrument = Controller(false))
            {
                EurothermBase controller = Connect(instrument);
                try
                {
                    iResponse<Temperature> setPoint = controller.GetCurrentSetTemperature();

                    Assert.True(setPoint.IsCorrect);
                    Assert.Equal(100.0, setPoint.Result.Value, 9);
                    Assert.Equal(TemperatureUnit.F, setPoint.Result.Unit);
                }
                finally
                {
                    controller.Close();
                }
            }
        }

        [Fact]
        public void StandbySetsTheLowSetPointLimitWhenItIsAboveThirty()
        {
            using (StandInInstrument instrument = Controller(false))
            {
                EurothermBase controller = Connect(instrument);
                try
                {
                    Assert.True(controller.Standby().IsCorrect);
                    // 50.0 with one decimal, 500 (0x01F4), is written to the set point (2).
                    Assert.Contains(instrument.Requests, request => request[1] == 0x10 && request[3] == 2 && request[7] == 0x01 && request[8] == 0xF4);
                }
                finally
                {
                    controller.Close();
                }
            }
        }

        [Fact]
        public void StandbyFailsWithoutStartingControlWhenTheSetPointIsRefused()
        {
            using (StandInInstrument instrument = Controller(true))
            {
                EurothermBase controller = Connect(instrument);
                try
                {
                    iResponse response = controller.Standby();

                    Assert.False(response.IsCorrect);
                    // No write reaches the start/stop register (23).
                    Assert.DoesNotContain(instrument.Requests, request => request[1] == 0x10 && request[3] == 23);
                }
                finally
                {
                    controller.Close();
                }
            }
        }
    }
}
