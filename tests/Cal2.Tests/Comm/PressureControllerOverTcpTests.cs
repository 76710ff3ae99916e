using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FRS4;
using Selbera.Comm.Devices.LorranoLabPG6000;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The FRS4 pressure controller driver (SCPI lines ended by CR) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class PressureControllerOverTcpTests
    {
        private static FRS4 Connect(StandInInstrument instrument)
        {
            FRS4 controller = new FRS4(IPAddress.Loopback, instrument.Port);
            controller.Policy = new iPolicy(10000, 50, 1, '\r');
            return controller;
        }

        [Fact]
        public void PressureIsReadInTheUnitTheControllerReports()
        {
            // Only UNIT? and SENSe? are answered, so any other query the driver sent would go
            // unanswered and fail the test.
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.UTF8, request =>
            {
                switch (request)
                {
                    case "UNIT?":
                        return "kpa\r";
                    case "SENSe?":
                        return "101.32541234\r";
                    default:
                        return null;
                }
            }))
            {
                FRS4 controller = Connect(instrument);
                try
                {
                    iResponse<Pressure> pressure = controller.GetPressure();

                    Assert.True(pressure.IsCorrect);
                    // At nine-digit precision 101.32541234 would not equal 101.3254123, so the
                    // reading must come back held to seven decimals.
                    Assert.Equal(101.3254123, pressure.Result.Value, 9);
                    // The controller reports kpa in lower case, which must still map to kPa.
                    Assert.Equal(PressureUnit.kPa, pressure.Result.Unit);
                    // The driver must send exactly these two requests in this order, asking for
                    // the unit before the value.
                    Assert.Equal(new[] { "UNIT?", "SENSe?" }, instrument.TextRequests(Encoding.UTF8).ToArray());
                }
                finally
                {
                    controller.Close();
                }
            }
        }

        [Fact]
        public void ControlModeTakesOnlyTheFullWords()
        {
            string reply = "control\r";
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.UTF8,
                request => request == "OUTPut:MODE?" ? reply : null))
            {
                FRS4 controller = Connect(instrument);
                try
                {
                    iResponse<PressureControlMode> mode = controller.GetPressureControlMode();
                    Assert.True(mode.IsCorrect);
                    Assert.Equal(PressureControlMode.Control, mode.Result);

                    // The four-letter short form must be refused with Fault3001, even though the
                    // lower-case full word was accepted.
                    reply = "CONT\r";
                    iResponse<PressureControlMode> abbreviated = controller.GetPressureControlMode();
                    Assert.False(abbreviated.IsCorrect);
                    Assert.Equal(iErrorCode.Fault3001, abbreviated.ErrorCode);
                }
                finally
                {
                    controller.Close();
                }
            }
        }

        [Fact]
        public void Fluke7050SetsKilogramsPerSquareCentimetreByTheDevicesName()
        {
            // The stand-in knows the unit names of the 7050 and keeps kPa for a name it does not.
            string unit = "KPA";
            using (StandInInstrument instrument = StandInInstrument.Lines(command =>
            {
                // Only the exact name switches the answer, so any other spelling leaves UNIT?
                // reporting KPA.
                if (command == "UNIT KG/CM2")
                    unit = "KG/CM2";
                return command == "UNIT?" ? unit : null;
            }))
            {
                Fluke7050 controller = new Fluke7050(IPAddress.Loopback, instrument.Port);
                controller.Policy = new iPolicy(2000, 50, 1);
                try
                {
                    iResponse response = controller.SetPressureUnit(PressureUnit.kg_cm2);

                    // The setting is the first thing sent, ahead of any UNIT? query.
                    Assert.Equal("UNIT KG/CM2", instrument.TextRequests(Encoding.ASCII)[0]);
                    Assert.True(response.IsCorrect);
                }
                finally
                {
                    controller.Close();
                }
            }
        }

        [Fact]
        public void APC2LiquidValveOpeningsAreSentWithThePointDecimalUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Only SYST:ERR? is answered, with a no-error reply.
            using (StandInInstrument instrument = StandInInstrument.Lines(c => c == "SYST:ERR?" ? "0,\"No error\"" : null))
            {
                APC2LiquidDevice controller = new APC2LiquidDevice(IPAddress.Loopback, instrument.Port);
                controller.Policy = new iPolicy(2000, 50, 1);
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    // The values are joined with commas, so default de-DE formatting would produce
                    // 0,25,0,5,0,1 and blur where one value ends and the next begins.
                    iResponse response = controller.SetLiquidControlValveState(0.25, 0.5, 0, 1);

                    Assert.True(response.IsCorrect);
                    Assert.Equal("DIAGnostic:CONTroller:Liquid:CTRLingValve 0.25,0.5,0,1", instrument.TextRequests(Encoding.ASCII)[0]);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    controller.Close();
                }
            }
        }

        [Fact]
        public void PG6000ReportsARefusedSetPointAsAFailure()
        {
            // The stand-in answers the set point without the "OK!" success marker.
            using (StandInInstrument instrument = StandInInstrument.Lines(command => command.StartsWith("AT+SetPoint") ? "ERR" : null))
            {
                PG6000 controller = new PG6000(IPAddress.Loopback, instrument.Port);
                controller.Policy = new iPolicy(2000, 50, 1);
                controller.RetryCount = 0;
                try
                {
                    // With retries off, the single ERR reply decides the result.
                    iResponse response = controller.SetTargetPressure(new Pressure(100, PressureUnit.kPa));

                    Assert.False(response.IsCorrect);
                    // The reply arrives but lacks OK!, and the expected code for that is
                    // Fault3002.
                    Assert.Equal(iErrorCode.Fault3002, response.ErrorCode);
                }
                finally
                {
                    controller.Close();
                }
            }
        }
    }
}
