using System;
using System.Net;
using System.Text;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The MPC pressure controller driver (SCPI commands and replies ended by NUL) against a
    /// stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class MPCOverTcpTests
    {
        [Fact]
        public void MultimeterCalibrationReadSkipsTheItemField()
        {
            // The reply starts with the item, as the write check reads it back.
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.UTF8, command =>
                command.StartsWith("CALibration:MULTimeter:DATA? 3721,") ? "1,4,4.001,20,19.998,1.0001,2024,5,6\0" : null))
            {
                MPC mpc = new MPC(IPAddress.Loopback, instrument.Port);
                try
                {
                    iResponse<MultimeterCalData> data = mpc.ECal_GetCalData(MeasureItem.mA);

                    Assert.True(data.IsCorrect);
                    Assert.Equal(new[] { 4, 4.001 }, data.Result.CalPoints.ToArray());
                    Assert.Equal(new[] { 20, 19.998 }, data.Result.Actuals.ToArray());
                    Assert.Equal(new DateTime(2024, 5, 6), data.Result.CalDate);
                }
                finally
                {
                    mpc.Close();
                }
            }
        }

        [Fact]
        public void BusSupplyCheckFailsWhenTheSupplyIsOverheated()
        {
            // State 4: the supply switched itself off from overheating.
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.UTF8, command =>
                command.StartsWith("OUTPut:24V:STATe?") ? "4\0" : null))
            {
                MPC mpc = new MPC(IPAddress.Loopback, instrument.Port);
                try
                {
                    Assert.False(mpc.Is24VBus().IsCorrect);
                }
                finally
                {
                    mpc.Close();
                }
            }
        }

    }
}
