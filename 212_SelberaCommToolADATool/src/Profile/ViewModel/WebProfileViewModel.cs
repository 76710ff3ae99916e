/*
 * Holds the editable state of a network connection profile: IP address and port as plain text, a
 * protocol chosen from a list of two localized names, and an enabled flag, raising change
 * notifications for the bound values.
 */
using System.Collections.Generic;
using System.Text;

namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class WebProfileViewModel : ProfileViewModelBase
    {
        public WebProfileViewModel()
        {
            // Field initializers run before the constructor body, so the list already holds its
            // two names and the first, the TCP client text, is selected by default.
            SelectedProtocol = ProtocolList[0];
            Identify = DeviceCommTypes.Web;

            WebEnabled = true;
        }

        #region Private Variables
        private string _IP;
        private string _Port;
        private string _SelectedProtocol;
        /// <summary>
        /// The entries are localized display text fetched once per instance, so SelectedProtocol
        /// holds the text in the language current at construction, not a code.
        /// </summary>
        private List<string> _ProtocolList = new List<string>()
        {
            LanguageHelper.Manager.GetString("TCP_CLIENT"),
            LanguageHelper.Manager.GetString("UDP_CLIENT")
        };

        private bool _WebEnabled;
        #endregion
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                if (_IP != value)
                {
                    _IP = value;
                    NotifyPropertyChanged("IP");
                }
            }
        }
        /// <summary>
        /// Port is kept as text; nothing here checks its range.
        /// </summary>
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                if (_Port != value)
                {
                    _Port = value;
                    NotifyPropertyChanged("Port");
                }
            }
        }
        public List<string> ProtocolList
        {
            get
            {
                return _ProtocolList;
            }
            // Replacing the list raises no change notification.
            set
            {
                if (_ProtocolList != value)
                {
                    _ProtocolList = value;
                }
            }
        }
        public string SelectedProtocol
        {
            get
            {
                return _SelectedProtocol;
            }
            set
            {
                if (_SelectedProtocol != value)
                {
                    _SelectedProtocol = value;
                    NotifyPropertyChanged("SelectedProtocol");
                }
            }

        }

        public bool WebEnabled
        {
            get
            {
                return _WebEnabled;
            }
            set
            {
                if (_WebEnabled != value)
                {
                    _WebEnabled = value;
                    NotifyPropertyChanged("WebEnabled");
                }
            }

        }
    }
}
