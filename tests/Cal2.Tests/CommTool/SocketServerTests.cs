using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Controls;
using Selbera.CommTool.ADATool.DeviceComm.View;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using Xunit;

namespace Cal2.Tests.CommTool
{
    /// <summary>
    /// The tool's socket server (WebServerViewModel, as WebServerView holds it) on the host's first
    /// IPv4 address: a new TCP server listens on the port typed, a client that connects is listed
    /// on its page with its own view model, the client's message shows in that client's received
    /// text and a reply typed there reaches the client; stopping the page closes the port. An empty
    /// port is refused with a message box (under Mono without a display, MessageBox.Show throws)
    /// and adds no server.
    /// </summary>
    [Collection("Instruments")]
    public class SocketServerTests
    {
        [Fact]
        public void ServerListsAClientShowsItsMessageAndSendsItAReply()
        {
            WebServerPageView pageView = CommToolViews.View<WebServerPageView>(("tbxServerTitle", new TextBox()), ("ucClientView", CommToolViews.View<SingleClientView>()));
            WebServerView view = CommToolViews.View<WebServerView>(("tbxPort", new TextBox()), ("ucServerView", pageView));
            view.wsvm = new WebServerViewModel();
            WebServerViewModel server = view.wsvm;
            server.view = view;

            // An empty port: refused before a page is made.
            server.Port = "";
            Exception refusal = CommToolViews.Refusal(server.CreateNewTCPServerCommand);
            Assert.Contains("Could not open display", Assert.IsType<TypeInitializationException>(refusal).GetBaseException().Message);
            Assert.Null(pageView.DataContext);
            Assert.Empty(server.TCPServerIndexList);
            Assert.Empty(server.TCPServerInstanceList);

            // A free port on the host's address, which the view model took.
            IPAddress ip = IPAddress.Parse(server.IP);
            TcpListener free = new TcpListener(ip, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server.Port = port.ToString();
            server.CreateNewTCPServerCommand.Execute(null);
            Assert.Equal(server.Port, Assert.Single(server.TCPServerIndexList).ServerPort);
            WebServerPageViewModel page = Assert.Single(server.TCPServerInstanceList);
            Assert.Same(pageView, page.view);
            Assert.Same(page, pageView.DataContext);
            Assert.Equal("TCPServer:" + server.IP + ":" + port, page.Title);
            Assert.True(page.IsListen);
            try
            {
                using (TcpClient client = new TcpClient(AddressFamily.InterNetwork))
                {
                    client.Connect(ip, port);
                    Assert.True(CommToolViews.Until(() => page.ClientIndexList.Count == 1 && page.ClientInstanceList.Count == 1));
                    IPEndPoint local = (IPEndPoint)client.Client.LocalEndPoint;
                    Assert.Equal(local.Address + "_" + local.Port, page.ClientIndexList[0].ClientID);
                    SingleClientViewModel shown = page.ClientInstanceList[0];

                    NetworkStream stream = client.GetStream();
                    stream.Write(Encoding.ASCII.GetBytes("hi server"), 0, 9);
                    Assert.True(CommToolViews.Until(() => shown.RecText == "hi server"), "Received: " + shown.RecText);

                    shown.SendText = "hello client";
                    shown.SendCommand.Execute(null);
                    Assert.Equal("hello client", Encoding.ASCII.GetString(CommToolViews.Read(stream, 12)));
                }
            }
            finally
            {
                page.IsListen = false;
                page.MonitorCommand.Execute(null);
            }
            // Stopped: the port no longer takes connections.
            Assert.Throws<SocketException>(() =>
            {
                using (TcpClient late = new TcpClient(AddressFamily.InterNetwork))
                    late.Connect(ip, port);
            });
        }
    }
}
