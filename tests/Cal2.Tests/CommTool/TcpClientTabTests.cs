using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool;
using Selbera.CommTool.ADATool.DeviceComm.View;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Xunit;

namespace Cal2.Tests.CommTool
{
    /// <summary>
    /// The tool's TCP client tab (a web profile on a WebDeviceCommViewModel, as DeviceCommView
    /// makes it) against a listener on 127.0.0.1: the first send connects over TCP, a text command
    /// and a hex one go out with the default terminator \0, and the listener's reply shows in the
    /// tab, as text and, once "hex show" is ticked, as hex. No language dictionary is loaded here,
    /// so each received line carries a time prefix and separators: the checks look for the reply.
    /// </summary>
    [Collection("Instruments")]
    public class TcpClientTabTests
    {
        [Fact]
        public void CommandsGoOutWithTheirTerminatorAndTheReplyShowsAsTextAndAsHex()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            WebProfileViewModel profile = new WebProfileViewModel { IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString() };
            Assert.Equal(DeviceCommTypes.Web, profile.Identify);
            DeviceCommView view = CommToolViews.View<DeviceCommView>(("txtSendArea", new TextBox()), ("txtReceiveArea", new TextBox()));
            WebDeviceCommViewModel tab = new WebDeviceCommViewModel { Profile = profile, view = view };
            view.dcbvm = tab;
            try
            {
                tab.SendingText = "hello";
                tab.SendCommand.Execute(null);
                // Connected by the send, over TCP: without a dictionary both protocol entries read
                // "", and Open's last match, entry 0 (TCP client), decides.
                Assert.True(((SocketCommSettings)tab.settings).IsConnectionOriented);
                Assert.Equal(ProtocolType.Tcp, ((iSocketClient)tab.ClientInstance).Client.ProtocolType);
                Assert.False(profile.WebEnabled);
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                Assert.True(accepted.Wait(10000));
                using (TcpClient peer = accepted.Result)
                {
                    NetworkStream stream = peer.GetStream();
                    Assert.Equal(Encoding.ASCII.GetBytes("hello\0"), CommToolViews.Read(stream, 6));

                    tab.IsHexSend = true;
                    tab.IsHexSendCommand.Execute(null);
                    Assert.Equal("68 65 6C 6C 6F", tab.SendingText);
                    tab.SendingText = "41 42";
                    tab.SendCommand.Execute(null);
                    Assert.Equal(new byte[] { 0x41, 0x42, 0x00 }, CommToolViews.Read(stream, 3));
                    Assert.Equal("9", tab.SendCount);

                    stream.Write(Encoding.ASCII.GetBytes("pong\r\n"), 0, 6);
                    Assert.True(CommToolViews.Until(() => tab.ReceiveText != null && tab.ReceiveText.Contains("pong")), "Received: " + tab.ReceiveText);

                    tab.IsHexShow = true;
                    tab.IsHexShowCommand.Execute(null);
                    stream.Write(Encoding.ASCII.GetBytes("pong\r\n"), 0, 6);
                    Assert.True(CommToolViews.Until(() => tab.ReceiveText.Contains("70 6F 6E 67")), "Received: " + tab.ReceiveText);
                    Assert.Equal(0, peer.Available);
                }
            }
            finally
            {
                tab.Close();
                listener.Stop();
            }
        }
    }
}
