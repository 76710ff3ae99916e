using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The CPC6000 pressure controller driver (text lines ended by CR LF, each reply echoing its
    /// query) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class CPC6000OverTcpTests
    {
        [Fact]
        public void FailedUnitOrPressureReplyIsNotACorrectEmptyPressure()
        {
            // units is captured by the reply lambda, so reassigning it below changes the next
            // reply.
            string units = "Units? XYZ\r\n";
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => request == "Units?" ? units : request == "A?" ? "A? OVER\r\n" : null))
            {
                CPC6000 controller = new CPC6000(IPAddress.Loopback, instrument.Port);
                controller.Policy = new iPolicy(10000, 80, 1, '\n');
                try
                {
                    iResponse<Pressure> unknownUnit = controller.GetPressure();
                    Assert.False(unknownUnit.IsCorrect);
                    Assert.Equal(iErrorCode.Fault2003, unknownUnit.ErrorCode);

                    // With a known unit the unit step succeeds, so the next failure can only come
                    // from the "A? OVER" pressure reply.
                    units = "Units? KPA\r\n";
                    iResponse<Pressure> notANumber = controller.GetPressure();
                    Assert.False(notANumber.IsCorrect);
                    Assert.Equal(iErrorCode.Fault2001, notANumber.ErrorCode);
                }
                finally
                {
                    controller.Close();
                }
            }
        }
    }
}
