using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.MPC2;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The MPC2 pressure controller driver (SCPI lines ended by CR LF) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class MPC2OverTcpTests
    {
        [Fact]
        public void RangeListWithABadEntryIsAskedForOnlyUntilTheRetriesRunOut()
        {
            // The second entry has one number only.
            using (StandInInstrument instrument = StandInInstrument.Lines(command =>
                command.StartsWith("PRESsure:MODule:RANGe?") ? "(0~700)kPa,(700)kPa" : null))
            {
                MPC2Base mpc = new MPC2Base(IPAddress.Loopback, instrument.Port);
                try
                {
                    Task<iResponse<List<PressureRange>>> read = Task.Run(() => mpc.GetPressureModuleRange(PressureModule.InternalHigh));

                    Assert.True(read.Wait(10000));
                    Assert.False(read.Result.IsCorrect);
                    Assert.Equal(mpc.RetryCount + 1, read.Result.Content.Count);
                }
                finally
                {
                    mpc.Close();
                }
            }
        }
    }
}
