/*
 * Holds one server port as a bindable string; ServerPort raises a change notification only when
 * the assigned value differs from the current one.
 */
namespace Selbera.CommTool.ADATool.DeviceComm
{
    public class ServerInstanceIndex : ViewModelBase
    {
        public ServerInstanceIndex() { }

        private string _ServerPort;
        public string ServerPort
        {
            get { return _ServerPort; }
            set
            {
                if (_ServerPort != value)
                {
                    _ServerPort = value;
                    NotifyPropertyChanged("ServerPort");
                }
            }
        }
    }
}
