using Cal2.Windows.Mvvm;

namespace ACalMobileServer.Model
{
    /// <summary>
    /// One row of the server number list: a service number of the configuration and the state of
    /// its API service instance.
    /// </summary>
    public class ServerNumberViewModel : SimpleViewModel
    {
        /// <summary>
        /// The row number, from 1.
        /// </summary>
        public int SequenceNumber { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Windows service name of the instance, e.g. "ACalAPIService_…".
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The service (server) number.
        /// </summary>
        public string ServiceNumber { get; set; }

        public string ApiPort { get; set; }

        public string DbServer { get; set; }

        public string DbPort { get; set; }

        public string DbDatabase { get; set; }

        public string DbUserID { get; set; }

        public string DbPassword { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Whether the manager shows this number.
        /// </summary>
        public bool IsNowShow { get; set; }

        private bool _IsInstall;
        public bool IsInstall
        {
            get { return _IsInstall; }
            set { SetPropertyValue(ref _IsInstall, value, "IsInstall"); }
        }

        private bool _IsRuning;
        public bool IsRuning
        {
            get { return _IsRuning; }
            set { SetPropertyValue(ref _IsRuning, value, "IsRuning"); }
        }

        private string _IsRuningStr;
        /// <summary>
        /// Running or stopped (localized).
        /// </summary>
        public string IsRuningStr
        {
            get { return _IsRuningStr; }
            set { SetPropertyValue(ref _IsRuningStr, value, "IsRuningStr"); }
        }

        private string _IsInstallSrt;
        /// <summary>
        /// Installed or not installed (localized).
        /// </summary>
        public string IsInstallSrt
        {
            get { return _IsInstallSrt; }
            set { SetPropertyValue(ref _IsInstallSrt, value, "IsInstallSrt"); }
        }
    }
}
