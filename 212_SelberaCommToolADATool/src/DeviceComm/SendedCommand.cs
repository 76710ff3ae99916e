/*
 * A sent-text history entry that can be re-sent or removed from its owning device view model. The
 * constructor wires the Re-Send and Delete GUI commands and stores the parent, which every later
 * action goes through. ReSendCmd sends the stored text through the parent and appends it to the
 * parent's SendedText log, with a timestamp and the selected terminator. It then scrolls the send
 * area and raises a per-entry counter shown as CommandCount.
 */
using System;
using System.Collections.Generic;
using Selbera.CommTool.ADATool.Command;
using System.Windows.Input;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;

namespace Selbera.CommTool.ADATool.DeviceComm
{
    /// <summary>
    /// 发送的文本数据
    /// </summary>
    public class SendedCommand : ViewModelBase
    {
        /// <summary>
        /// GUI command for Re-Send button
        /// </summary>
        public ICommand ReSendCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        private string _ReSendedText;
        public string ReSendedText { get { return _ReSendedText; } set { _ReSendedText = value; } }
        private bool _IsHex;
        public bool IsHex { get { return _IsHex; } set { _IsHex = value; } }
        private String _CommandCount = "0";
        public SendedCommand(DeviceCommViewModelBase dcvmb)
        {
            ReSendCommand = new RelayCommand(new Action(ReSendCmd));
            DeleteCommand = new RelayCommand(new Action(DeleteCmd));
            Parent = dcvmb;
        }
        private DeviceCommViewModelBase _Parent;
        public DeviceCommViewModelBase Parent { get { return _Parent; } set { _Parent = value; } }
        public String CommandCount { get { return _CommandCount; } set { if (_CommandCount != value) { _CommandCount = value; NotifyPropertyChanged("CommandCount"); } } }
        private int _Command;

        public int Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        public void DeleteCmd()
        {
            // Removes this entry from the parent's list, so Parent must already be set, as the
            // constructor does.
            Parent.SendCommandList.Remove(this);
        }
        public void ReSendCmd()
        {
            Parent.Send(Parent.SelectSendedEOF(ReSendedText));
            if(Parent.SelectedTerminator != "Null")
                Parent.SendedText += Parent.SelectTime(ReSendedText + Parent.SelectedTerminator) + "\r\n";
            else
                Parent.SendedText += Parent.SelectTime(ReSendedText) + "\r\n";
            // BeginInvoke queues the scroll on the view's UI thread, so it runs after the current
            // work instead of inside it.
            Parent.view.Dispatcher.BeginInvoke(new Action(() => { Parent.view.txtSendArea.ScrollToEnd(); }));
            if (Command >= 99)
                CommandCount = "99+";
            else
                CommandCount = (Command = (Command == 0 ? Int32.Parse(CommandCount) : Command) + 1) + "";
        }
    }
}
