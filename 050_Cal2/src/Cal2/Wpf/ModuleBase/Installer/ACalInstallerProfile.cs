/*
 * Decides which installer profile subclass the application runs with and which software version it
 * reports. Current creates the subclass named in the installer profile INI once, falling back to
 * StandardInstallerProfile. It then loads the ACalInstallerParameter whose SoftVersion other code
 * reads, for example the IsXCal checks in EmbedToolManager and LanguageHelper. Upgrade flags in
 * the user settings file can move that version. APIServiceIPAddress derives the service address
 * from it. PressureControllerInstallerProfile is one concrete profile with fixed answers for the
 * abstract members.
 */
using System;
using System.Text;
using System.IO;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using System.Text.RegularExpressions;
using Cal2.Util;

namespace Cal2.Wpf.ModuleBase.Installer
{
    public abstract class ACalInstallerProfile
    {
        private static ACalInstallerProfile _Instance;
        public static ACalInstallerProfile Current
        {
            get
            {
                if (_Instance == null)
                {
                    // ClassName is resolved as a type in this namespace within the Cal2 assembly.
                    // A blank name, an unknown name, or a type that is not an ACalInstallerProfile
                    // all end in the standard profile below.
                    string className = INIFile.ReadINIValue(Cal2FileSystem.Instance.InstallerProfileFile, "Installer", "ClassName");
                    Type t = Type.GetType(string.Format("Cal2.Wpf.ModuleBase.Installer.{0},Cal2", className));
                    if (t != null)
                        _Instance = Activator.CreateInstance(t) as ACalInstallerProfile;
                    if (_Instance == null)
                    {
                        _Instance = new StandardInstallerProfile();
                    }

                    // Runs only when the instance is first created. Later changes to the profile
                    // files need ReLoadInstallerProfile.
                    _Instance.LoadInstallerProfile();
                }
                return _Instance;
            }
        }

        public abstract string SplashScreenResxName { get; }
        public abstract string LoginUITitle { get; }
        public abstract string SoftwareTitle { get; }
        public abstract int HomePageCalCenterTileColumns { get; }
        public abstract string SelectTestSolutionPrompt { get; }
        public abstract string SysUUTTypeConfigFile { get; }
        public abstract bool IsHideCalibrationInstrumentTypes { get; }
        public abstract bool IsHideDataCenterInstrumentTypes { get; }
        public abstract bool IsHideCalibratorTaskInstrumentTypes { get; }
        public abstract bool IsHideDUTInstrumentTypes { get; }

        /// <summary>
        /// Only ever set to true, by LoadInstallerProfile. Neither a reload nor an upgrade to
        /// QCal_X clears it.
        /// </summary>
        public virtual bool IsHideXCal { get; set; }

        private string _APIServiceIPAddress;

        public string APIServiceIPAddress
        {
            get
            {
                // The address is computed once and cached. If reading or replacing throws, the
                // field stays empty and the next get tries again. A reload of the profile does not
                // reset a cached value.
                if (string.IsNullOrEmpty(_APIServiceIPAddress))
                {
                    try
                    {
                        //只有单机模式下才为127.0.0.1
                        if (Current.InstallerParameter.SoftVersion == WelteNixwareVersion.QCal_Network || Current.InstallerParameter.SoftVersion == WelteNixwareVersion.BCal)
                        {
                            var port = "8600";
                            var serverAddress = INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "ServerUri");
                            // Replaces every ":digits" run in ServerUri with the fixed port. For
                            // example, a server URI ending in ":5000" ends in ":8600" instead. A
                            // ServerUri with no port is kept unchanged.
                            _APIServiceIPAddress = Regex.Replace(serverAddress, @":\d+", ":" + port);
                        }
                        else
                        {
                            _APIServiceIPAddress = "http://127.0.0.1:8600";
                        }
                    }
                    catch
                    {
                        //do nothing
                    }
                }
                return _APIServiceIPAddress;
            }
        }

        private ACalInstallerParameter _InstallerParameter;
        public ACalInstallerParameter InstallerParameter
        {
            get { return _InstallerParameter; }
            private set { _InstallerParameter = value; }
        }

        private void LoadInstallerProfile()
        {
            // Without the profile file the version is QCal_Network. None of the upgrade flags
            // below are read, and IsHideXCal keeps its current value.
            if (!File.Exists(Cal2FileSystem.Instance.InstallerProfileFile))
            {
                InstallerParameter = new ACalInstallerParameter();
                InstallerParameter.SoftVersion = WelteNixwareVersion.QCal_Network;
            }
            else
            {
                ACalInstallerParameter defaultOne = ACalInstallerParameter.ReadInstallerProfile(Cal2FileSystem.Instance.InstallerProfileFile);
                if (defaultOne != null)
                {
                    InstallerParameter = defaultOne;
                }
                else
                {
                    // Used only when ReadInstallerProfile returns null. InitSoftVersion is parsed
                    // as a WelteNixwareVersion, and any value that fails to parse becomes ACal.
                    InstallerParameter = new ACalInstallerParameter();
                    WelteNixwareVersion initSoftVersion = WelteNixwareVersion.NoLogin;

                    string tempValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.InstallerProfileFile, "Installer", "InitSoftVersion");
                    if (!Enum.TryParse<WelteNixwareVersion>(tempValue, out initSoftVersion))
                    {
                        initSoftVersion = WelteNixwareVersion.ACal;
                    }
                    else
                    {
                    }

                    InstallerParameter.SoftVersion = initSoftVersion;
                }

                // IsHideXCal is decided from the version before the upgrade flags are applied. A
                // later upgrade to QCal_X therefore still leaves XCal hidden.
                if (InstallerParameter.SoftVersion != WelteNixwareVersion.QCal_X)
                {
                    IsHideXCal = true;
                }

                // The three upgrade flags are applied in sequence, each one seeing the result of
                // the one before. Starting from ACal with all three flags set to "1", the version
                // goes from ACal to QCal_Network, then to QCal, then to QCal_X. So the last flag
                // that applies wins.
                if (InstallerParameter.SoftVersion != WelteNixwareVersion.QCal_Network)
                {
                    string updated = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion");
                    if (updated.Equals("1"))
                    {
                        InstallerParameter.SoftVersion = WelteNixwareVersion.QCal_Network;
                    }
                }

                if (InstallerParameter.SoftVersion == WelteNixwareVersion.QCal_Network || InstallerParameter.SoftVersion == WelteNixwareVersion.QCal_X)
                {
                    string updated = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion");
                    if (updated.Equals("1"))
                    {
                        InstallerParameter.SoftVersion = WelteNixwareVersion.QCal;
                    }
                }

                if (InstallerParameter.SoftVersion != WelteNixwareVersion.QCal_X)
                {
                    string updated = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeXCalVersion");
                    if (updated.Equals("1"))
                    {
                        InstallerParameter.SoftVersion = WelteNixwareVersion.QCal_X;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the profile again into the same instance and replaces InstallerParameter. The
        /// subclass chosen by Current and any cached APIServiceIPAddress stay as they were.
        /// </summary>
        public void ReLoadInstallerProfile()
        {
            LoadInstallerProfile();
        }
    }

    /// <summary>
    /// Profile selected when ClassName is PressureControllerInstallerProfile. It hides all four
    /// instrument type lists and shows a single tile column. It takes its titles from
    /// LanguageHelper on each read, so they follow the culture loaded at that moment.
    /// </summary>
    public class PressureControllerInstallerProfile : ACalInstallerProfile
    {
        public override string SplashScreenResxName { get { return "skin/Loading/PressureController.jpg"; } }

        public override string LoginUITitle { get { return LanguageHelper.Instance.GetString("LANG_ACAL_PRESSURECONTROLLER_SOFTWARE_CHINESENAME"); } }

        public override string SoftwareTitle { get { return LanguageHelper.Instance.GetString("LANG_ACAL_PRESSURECONTROLLER_SOFTWARE_FULLNAME"); } }

        public override int HomePageCalCenterTileColumns
        {
            get { return 1; }
        }

        public override string SelectTestSolutionPrompt { get { return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECT_TESTSOLUTION"); } }

        public override string SysUUTTypeConfigFile { get { return Cal2FileSystem.Instance.UUTTypeConfigFileOfPController; } }

        public override bool IsHideCalibrationInstrumentTypes { get { return true; } }

        public override bool IsHideDataCenterInstrumentTypes { get { return true; } }

        public override bool IsHideCalibratorTaskInstrumentTypes { get { return true; } }

        public override bool IsHideDUTInstrumentTypes { get { return true; } }
    }
}
