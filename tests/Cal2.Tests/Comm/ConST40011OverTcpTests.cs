using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The ConST40011 multiplex switch board driver against a stand-in that answers each
    /// carriage-return-terminated command with a short line.
    /// </summary>
    [Collection("Instruments")]
    public class ConST40011OverTcpTests
    {
        [Fact]
        public void ShortChannelReplyIsAFailedReadNotAnException()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.ASCII, command => "ERR\r"))
            {
                ConST40011 board = new ConST40011(IPAddress.Loopback, instrument.Port);
                try
                {
                    iResponse<int> channel = board.ReadChannel();

                    Assert.False(channel.IsCorrect);
                    Assert.Equal(iErrorCode.Fault3002, channel.ErrorCode);
                }
                finally
                {
                    board.Close();
                }
            }
        }
    }
}
