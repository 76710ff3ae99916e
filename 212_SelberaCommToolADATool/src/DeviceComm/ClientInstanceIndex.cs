/*
 * Holds one client identifier as a bindable property; setting ClientID raises a change
 * notification only when the new value differs from the stored one.
 */
namespace Selbera.CommTool.ADATool.DeviceComm
{
    public class ClientInstanceIndex : ViewModelBase
    {
        public ClientInstanceIndex() { }

        private string _ClientID;
        public string ClientID
        {
            get { return _ClientID; }
            set
            {
                if (_ClientID != value)
                {
                    _ClientID = value;
                    NotifyPropertyChanged("ClientID");
                }
            }
        }
    }
}
