/*
 * Per-client view model that holds a socket and remote endpoint set from outside, along with
 * bindable received text, send text and a title. SendCommand runs Send, which encodes SendText as
 * ASCII. It sends the bytes with Send on a TCP socket, or with SendTo and Remote on a UDP socket,
 * and then appends the sent text to RecText.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using System.Windows;
using Selbera.CommTool.ADATool.Command;
using System.Windows.Input;
using Selbera.CommTool.ADATool.DeviceComm.View;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class SingleClientViewModel : ViewModelBase
    {
        public SingleClientViewModel()
        {
            SendCommand=new RelayCommand(new Action(Send));
        }
        public ICommand SendCommand { get; private set; }
        /// <summary>
        /// Both stay null until assigned from outside, and Send uses skt without checking.
        /// </summary>
        public Socket skt = null;
        public EndPoint Remote = null;
        private string _RecText;
        public string RecText
        {
            get
            {
                return _RecText;
            }
            set
            {
                if (_RecText != value)
                {
                    _RecText = value;
                    NotifyPropertyChanged("RecText");
                }
            }
        }
        private string _SendText;
        public string SendText
        {
            get
            {
                return _SendText;
            }
            set
            {
                if (_SendText != value)
                {
                    _SendText = value;
                    NotifyPropertyChanged("SendText");
                }
            }
        }
        private string _ClientTitle;
        public string ClientTitle
        {
            get { return _ClientTitle; }
            set
            {
                if (_ClientTitle != value)
                {
                    _ClientTitle = value;
                    NotifyPropertyChanged("ClientTitle");
                }
            }
        }
        private void Send()
        {
            // A null or empty SendText only shows a warning box, and nothing is sent.
            if (SendText == null || SendText == string.Empty || SendText.Equals(""))
                System.Windows.Forms.MessageBox.Show("发送文本为空！", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            else
            {
                // Encoding.ASCII replaces any character outside 7-bit ASCII with '?'.
                byte[] data = Encoding.ASCII.GetBytes(SendText);
                // A socket that is neither TCP nor UDP sends nothing, but the text is still
                // appended to RecText.
                if (skt.ProtocolType == ProtocolType.Tcp)
                {
                    skt.Send(data, data.Length, SocketFlags.None);
                }
                else if (skt.ProtocolType == ProtocolType.Udp)
                {
                    // UDP needs an explicit destination, so Remote must be set before a UDP send.
                    skt.SendTo(data, data.Length, SocketFlags.None, Remote);
                }
                // Sent text is added with no separator, so sending "ab" and then "cd" gives
                // "abcd".
                RecText += SendText;
            }
        }
    }
}
