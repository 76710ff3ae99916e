using Cal2.Windows.Mvvm;
using System;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using CompanyName = Cal2.Wpf.ModuleBase.CompanyName;

namespace Cal2.Wpf.App.ViewModel
{
    public class AboutViewModel : Windows.Mvvm.ViewModel
    {
        private string _title;
        private string _SoftwareName;
        private string _Version;
        private string _Copyright;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        public string SoftwareName
        {
            get { return _SoftwareName; }
            set
            {
                _SoftwareName = value;
                RaisePropertyChanged("SoftwareName");
            }
        }
        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
                RaisePropertyChanged("Version");
            }
        }
        public string Copyright
        {
            get { return _Copyright; }
            set
            {
                _Copyright = value;
                RaisePropertyChanged("Copyright");
            }
        }

        /// <summary>
        /// All values are computed here, so the view shows what was true when the view model was
        /// built, and nothing updates them later.
        /// </summary>
        public AboutViewModel()
        {
            SoftwareName = ACalInstallerProfile.Current.SoftwareTitle;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_ABOUT") + ACalInstallerProfile.Current.SoftwareTitle;
            
            // The value comes from the ClientVersion key in the Version section. new Version
            // throws if that value is missing or is not dotted numbers, and the throw aborts
            // construction.
            string _clientVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
            var clientVersion = new Version(_clientVersion);
            string clientVersion_str = string.Format("{0}.{1}.{2}", clientVersion.Major, clientVersion.Minor, clientVersion.Build);
            Version = LanguageHelper.Instance.GetString("LANG_MODULE_VERSION") + clientVersion_str;
            string format = LanguageHelper.Instance.GetString("LANG_ACAL_COPYRIGHT");
            string str;
            if (GlobalParam.IsCustomizedVersion)
                str = string.Empty;
            else
                str = ACalProductInfo.Company.ToString();
            Copyright = string.Format(format, str);
        }
    }
}
