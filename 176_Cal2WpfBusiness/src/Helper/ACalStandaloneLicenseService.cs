/*
 * Decides whether this desktop installation is licensed and records activations from a license
 * file, a USB dongle or an offline network license, all as AES-encrypted activation files in fixed
 * per-user and all-users folders. The static paths are set once by Initialize, and the instance's
 * four hardware fields are filled by DetectHardwareInfo. Any method that compares licenses against
 * the machine (CheckActivationFile, ActivateByLicenseFile, ActivateByDongle,
 * SaveOfflineActivationFile) needs a successful DetectHardwareInfo call first.
 * ValidSoftwareLicense is the startup path: it reads and checks the stored activation, falls back
 * to trial data or the activation window, and publishes the result through ACalProductInfo and
 * LicenseModuleHelper.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Net;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Cal2.Dongles.Client.Interfaces;
using Microsoft.Win32;
using Selbera.IO.USB;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Dongles.Client.RY1;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Views;

#endregion

namespace Cal2.Wpf.Business.Helper
{
#pragma warning disable 649
#pragma warning disable 169
    public class ACalStandaloneLicenseService
    {
        /// <summary>
        /// Command-line argument passed to the elevated helper process by CallActivationProcess
        /// when WMI has to be started with administrator rights.
        /// </summary>
        public const string UAC_WMI_ARGUMENT = "START-WINMGMT";

        /// <summary>
        /// A license file whose four machine fields all equal this text (case-insensitive) may be
        /// bound to whatever machine activates it, after the user confirms.
        /// </summary>
        public const string UNKNOWN_MACHINE_CODE = "UNKNOWN";

        /// <summary>
        /// Offline network activation copies, read in order by GetOfflineActivationFile; the first
        /// one that decodes wins.
        /// </summary>
        static string[] offlineActivationFilePaths = null;

        /// <summary>
        /// Legacy trial data files, each holding the same 128-byte TrialData block; they are
        /// written together and read until one is non-empty.
        /// </summary>
        public static string[] TrialDataFilePaths = null;

        /// <summary>
        /// Primary activation file; it is the only copy ReadActivationFile decrypts.
        /// </summary>
        static string activationFilePathOfCurrentUserProfile = null;

        /// <summary>
        /// Backup activation file in the all-users folder; ReadActivationFile copies it over the
        /// per-user file when only the backup exists.
        /// </summary>
        static string activationFilePathOfAllUsersProfile = null;

        /// <summary>
        /// Both activation file paths; SaveActivationFile writes every entry and
        /// DeleteAllActivationFile removes every entry.
        /// </summary>
        static string[] allActivationFilePaths = null;

        /// <summary>
        /// When any Preload value is non-empty, DetectHardwareInfo uses it instead of querying the
        /// system, unless the WMI retry path runs and re-queries everything.
        /// </summary>
        public static string PreloadMainHardDiskId = "";

        public static string PreloadCpuID = "";

        public static string PreloadMacID = "";

        public static string PreloadMainboardID = "";

        /// <summary>
        /// The four machine fields are set only by a successful DetectHardwareInfo call and keep
        /// earlier values when it fails; comparisons elsewhere call Equals on them, so they must be
        /// filled before those calls.
        /// </summary>
        public string MainHarddiskInfo;

        public string CPUInfo;

        public string MainboardInfo;

        public string MacAddressInfo;


        /// <summary>
        /// Sets all file paths from the roaming application data folder before any static member is
        /// used.
        /// </summary>
        static ACalStandaloneLicenseService()
        {
            Initialize(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
        }

        /// <summary>
        /// Computes every activation, offline and trial path from appDataPath and the all-users
        /// folder; a null or empty appDataPath returns early and leaves the paths as they were
        /// (null before any successful call). Calling it again re-points all paths.
        /// </summary>
        public static void Initialize(string appDataPath)
        {
            if (string.IsNullOrEmpty(appDataPath))
                return;

            string allUsersAppDataPath = "";

            // The all-users base is the parent of the common pictures folder, with the common
            // music folder as a fallback; if both throw, it stays empty and the Path.Combine
            // results below become relative paths.
            try
            {
                DirectoryInfo targetDir = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPictures));
                allUsersAppDataPath = targetDir.Parent.FullName;
            }
            catch
            {
                try
                {
                    DirectoryInfo targetDir = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonMusic));
                    allUsersAppDataPath = targetDir.Parent.FullName;
                }
                catch
                {
                }
            }

            // The per-user path is built by string concatenation, so appDataPath must not end with
            // a separator.
            activationFilePathOfCurrentUserProfile = appDataPath + @"\Microsoft\System Shared\advprotect.bin";

            activationFilePathOfAllUsersProfile = Path.Combine(allUsersAppDataPath, "AppData", "Roaming", "Microsoft Windows", "coreapi.bin");

            TrialDataFilePaths = new string[]{appDataPath + @"\Microsoft\CLR Core Config\cc3.dll",
                                              appDataPath + @"\Microsoft\MongoWIC\lacaapi.dat",
                                              appDataPath + @"\Microsoft\XPerformance\directX.bin",
                                              Path.Combine(allUsersAppDataPath,"AppData","Roaming","Microsoft Office Profile","clr.bin")};

            offlineActivationFilePaths = new string[] { appDataPath + @"\Microsoft\Offline System Profile\advnetworkprotect.bin",
                                                        Path.Combine(allUsersAppDataPath,"AppData","Roaming","Microsoft Offline Profile","corenetworkapi.bin")};

            allActivationFilePaths = new string[] { activationFilePathOfCurrentUserProfile, activationFilePathOfAllUsersProfile };
        }


        public ACalStandaloneLicenseService()
        {

        }

        private const string TRIAL_SETTINGS_SECTION = "TrialSettings";

        private bool? _EnablePressureCalibrationOfTrialSettings;
        private bool? _EnableTemperatureCalibrationOfTrialSettings;

        /// <summary>
        /// Whether the trial offers pressure calibration (a user setting kept in the settings
        /// file; on unless saved off).
        /// </summary>
        public bool EnablePressureCalibrationOfTrialSettings
        {
            // The first get reads the settings file once and caches the result; later changes to
            // the file are not seen, and the setter changes only the cache until SaveTrialSettings
            // runs.
            get { return (_EnablePressureCalibrationOfTrialSettings ?? (_EnablePressureCalibrationOfTrialSettings = ReadTrialSetting("EnablePressureCalibration"))).Value; }
            set { _EnablePressureCalibrationOfTrialSettings = value; }
        }

        /// <summary>
        /// Whether the trial offers temperature calibration (a user setting kept in the settings
        /// file; on unless saved off).
        /// </summary>
        public bool EnableTemperatureCalibrationOfTrialSettings
        {
            get { return (_EnableTemperatureCalibrationOfTrialSettings ?? (_EnableTemperatureCalibrationOfTrialSettings = ReadTrialSetting("EnableTemperatureCalibration"))).Value; }
            set { _EnableTemperatureCalibrationOfTrialSettings = value; }
        }

        /// <summary>
        /// Writes the two trial settings to the settings file.
        /// </summary>
        public void SaveTrialSettings()
        {
            // Both values go through the getters, so a setting that was never read is loaded first
            // and written back as it was read.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, TRIAL_SETTINGS_SECTION, "EnablePressureCalibration", EnablePressureCalibrationOfTrialSettings.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, TRIAL_SETTINGS_SECTION, "EnableTemperatureCalibration", EnableTemperatureCalibrationOfTrialSettings.ToString());
        }

        /// <summary>
        /// Returns false only when the stored text parses as false; a missing key or unparseable
        /// text gives true. For example "False" gives false, while an empty string or "yes" gives
        /// true.
        /// </summary>
        private static bool ReadTrialSetting(string key)
        {
            bool value;
            return !bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, TRIAL_SETTINGS_SECTION, key), out value) || value;
        }


        /// <summary>
        /// Sets the Windows management service to start automatically and then starts it, each
        /// through a hidden cmd.exe run by ExecuteCmd.
        /// </summary>
        public void OpenWMIService()
        {
            ExecuteCmd("sc config winmgmt start= auto");
            ExecuteCmd("sc start winmgmt");
        }


        /// <summary>
        /// Collects disk, CPU, MAC and mainboard identifiers and succeeds when at least two of the
        /// four are non-empty; only then are the instance fields overwritten.
        /// </summary>
        public bool DetectHardwareInfo()
        {
            string mainHardDiskId = "";
            string cpuId = "";
            string macId = "";
            string mainBoardID = "";
            int emptyCount;

            try
            {
                mainHardDiskId = string.IsNullOrEmpty(PreloadMainHardDiskId) ? SystemInfo.GetMainHardDiskId() : PreloadMainHardDiskId;
                cpuId = string.IsNullOrEmpty(PreloadCpuID) ? SystemInfo.GetCpuId() : PreloadCpuID;
                macId = string.IsNullOrEmpty(PreloadMacID) ? SystemInfo.GetMacAddressByNetworkInformation() : PreloadMacID;
                mainBoardID = string.IsNullOrEmpty(PreloadMainboardID) ? SystemInfo.GetMainBoardID() : PreloadMainboardID;

                // The MAC is left out of this test; only when disk, CPU and mainboard all come
                // back empty is the management service assumed to be off and restarted.
                if (string.IsNullOrEmpty(cpuId) && string.IsNullOrEmpty(mainHardDiskId) && string.IsNullOrEmpty(mainBoardID))
                {
                    Cal2Logger.Instance.Info("Starting WMI...");

                    try
                    {
                        OpenWMIService();

                        mainHardDiskId = SystemInfo.GetMainHardDiskId();
                        cpuId = SystemInfo.GetCpuId();
                        macId = SystemInfo.GetMacAddressByNetworkInformation();
                        mainBoardID = SystemInfo.GetMainBoardID();

                        if (string.IsNullOrEmpty(cpuId) && string.IsNullOrEmpty(mainHardDiskId) && string.IsNullOrEmpty(mainBoardID))
                        {
                            Cal2Logger.Instance.Info("Starting WMI by Administrator...");
                            // If the service still yields nothing, the elevated helper is asked to
                            // start it; this call blocks until the helper exits.
                            CallActivationProcess(UAC_WMI_ARGUMENT);
                        }
                    }
                    catch
                    {
                        Cal2Logger.Instance.Info("Starting WMI by Administrator...");
                        CallActivationProcess(UAC_WMI_ARGUMENT);
                    }


                    // The identifiers are read again regardless of which start attempt ran, so
                    // preloaded values are not used on this path.
                    mainHardDiskId = SystemInfo.GetMainHardDiskId();
                    cpuId = SystemInfo.GetCpuId();
                    macId = SystemInfo.GetMacAddressByNetworkInformation();
                    mainBoardID = SystemInfo.GetMainBoardID();

                    Cal2Logger.Instance.Info(string.Format("{0},{1},{2}", mainHardDiskId, cpuId, mainBoardID));
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }

            // Null results are normalised to empty strings so later Equals and format calls get
            // non-null fields.
            emptyCount = 0;

            if (string.IsNullOrEmpty(mainHardDiskId))
            {
                mainHardDiskId = "";

                emptyCount++;
            }

            if (string.IsNullOrEmpty(cpuId))
            {
                cpuId = "";

                emptyCount++;
            }

            if (string.IsNullOrEmpty(macId))
            {
                macId = "";

                emptyCount++;
            }

            if (string.IsNullOrEmpty(mainBoardID))
            {
                mainBoardID = "";

                emptyCount++;
            }

            // With three or four empty identifiers the machine is too poorly identified to bind
            // against. Example: only a MAC found gives emptyCount 3 and false; disk and MAC found
            // gives 2 and true.
            if (emptyCount > 2)
            {
                Cal2Logger.Instance.Info(string.Format("{0},{1},{2},{3}", mainHardDiskId, cpuId, mainBoardID, macId));
                return false;
            }

            MainHarddiskInfo = mainHardDiskId;
            CPUInfo = cpuId;
            MainboardInfo = mainBoardID;
            MacAddressInfo = macId;

            return true;
        }


        /// <summary>
        /// Startup license check: returns true when a usable license (full, trial or offline
        /// network) has been loaded into ACalProductInfo, false otherwise. Messages are shown to
        /// the user along the way, and any exception is logged and reported.
        /// </summary>
        public bool ValidSoftwareLicense(bool offlineModeOfNetworkVersion)
        {
            var license = default(LicenseInfo);

            bool isShowModule = false;

            bool retFlag;

            // isPreseting is true only when the product's company is one particular value and the
            // preset flag file exists; it changes how trial modules are loaded and how legacy
            // trial data is migrated.
            bool isPreseting = (ACalProductInfo.Company == CompanyName.Telveria) && (File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile));

            try
            {
                // 检测机器硬件信息.
                if (!DetectHardwareInfo())
                {
                    return false;
                }

                if (offlineModeOfNetworkVersion)
                {
                    var aiOffline = GetOfflineActivationFile();

                    var offlineStatus = CheckActivationFile(aiOffline);

                    if (offlineStatus == ActivationFileDetectionStatus.Valided)
                    {
                        // Math.Abs makes a clock set before the activation date count too.
                        // Example: with a limit of 30 days, an activation 31 days in the past or
                        // 31 days in the future expires and its files are deleted.
                        if (Math.Abs((DateTime.Now - aiOffline.ActivateDate).TotalDays) > ACalInstallerProfile.Current.InstallerParameter.OFFLINE_LICENSE_LIMIT_DAYS)
                        {
                            DeleteOfflineActivationFile();
                            offlineStatus = ActivationFileDetectionStatus.LicenseExpired;
                        }
                    }

                    if (offlineStatus == ActivationFileDetectionStatus.Valided)
                    {
                        LicenseModuleHelper.LoadActivationFile(aiOffline, isPreseting);
                        LicenseModuleHelper.LoadTrialModules(ACalInstallerProfile.Current.InstallerParameter?.DISABLE_TRIAL, isPreseting);

                        var licenseOffline = aiOffline.GetLicense();

                        // IntProperties3 marks the loaded license as the offline network version
                        // before it is published.
                        licenseOffline.IntProperties3 = (int)WelteNixwareVersion.ACalOfflineNetwork;

                        ACalProductInfo.SetLicenseInfo(licenseOffline);
                        ACalProductInfo.OfflineActivateDate=aiOffline.ActivateDate;

                        return true;
                    }
                    else if (offlineStatus == ActivationFileDetectionStatus.LicenseExpired)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_OFFLINELICENSE_EXPIRED"));
                        return false;
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_OFFLINELICENSE_LOGINFAIL"));
                        return false;
                    }
                }

                var status = ActivationFileDetectionStatus.NoFoundOrDamaged;

                // Reading comes before checking because CheckActivationFile maps a null result
                // (missing or undecodable file) to NoFoundOrDamaged.
                var ai = ReadActivationFile();

                status = CheckActivationFile(ai);

                // Modules are loaded from the first read even when it failed the check; the state
                // is reloaded below only on some paths.
                LicenseModuleHelper.LoadActivationFile(ai, isPreseting);

                // Deleting the per-user copy lets ReadActivationFile restore it from the all-users
                // backup, so a damaged primary file can recover from an intact backup.
                if ((status == ActivationFileDetectionStatus.NoFoundOrDamaged) || (status == ActivationFileDetectionStatus.Tampered))
                {
                    DeleteLocalUserActivationFile();
                    ai = ReadActivationFile();
                    status = CheckActivationFile(ai);
                }

                // Installers that are not of the trial-only type fall back to a trial license with
                // the alarm trigger module and consult legacy trial data and the module file.
                if (ACalInstallerProfile.Current.InstallerParameter.EvaluationVersionType != EvaluationVersionTypeOfACalInstaller.TrialVersion)
                {
                    #region 非试用模版激活方式包括:1.从序列号激活 2.从授权文件激活

                    if (status != ActivationFileDetectionStatus.Valided)
                    {
                        var trialModules = new Dictionary<LicenseModuleType, bool>();

                        trialModules.Add(LicenseModuleType.ALARM_TRIGGER, true);

                        license.CreateTrialLicense(ACalInstallerProfile.Current.InstallerParameter, trialModules);

                        var data = new ModuleTrialData();

                        var trialData = GetTrialData();


                        // These two nested tests give three cases: legacy trial data present runs
                        // the inner block; no data and no module file skips to opening the
                        // activation window; no data with a module file does nothing here.
                        if ((!trialData.IsEmpty()) || !LicenseModuleHelper.IsContainModuleFile())
                        {
                            if (!trialData.IsEmpty() || LicenseModuleHelper.IsContainModuleFile())
                            {
                                // Only without a module file is legacy data migrated (when
                                // isPreseting is true) or the activation window requested.
                                if (!LicenseModuleHelper.IsContainModuleFile())
                                {
                                    if (isPreseting)
                                    {
                                        data = new ModuleTrialData()
                                               {
                                                   IsShow = true, TrialEndDate = trialData.TrialEndDate, TrialStartDate = trialData.TrialStartDate,
                                                   TrialUpdateDate = trialData.TrialUpdateDate
                                               };

                                        
                                        // With isPreseting true the legacy trial dates move into
                                        // per-module trial data, so the old trial files are
                                        // removed and cannot be read again.
                                        for (int i = 0; i < TrialDataFilePaths.Length; i++)
                                        {
                                            if (File.Exists(TrialDataFilePaths[i]))
                                                File.Delete(TrialDataFilePaths[i]);
                                        }

                                        // Every software module that the fallback trial license
                                        // authorises gets the legacy start, end and update dates.
                                        LicenseModuleHelper.SoftModules.ForEach(t =>
                                                                                {
                                                                                    if (license.GetModuleAuthurizationValue((byte)t.ModuleType))
                                                                                    {
                                                                                        LicenseModuleHelper.UpdateModuleTrialData(t, data);
                                                                                    }
                                                                                });

                                        if (!license.BoolProperties1)
                                        {
                                            // When BoolProperties1 is false, modules whose UUT
                                            // type belongs to the last pressure-instrument
                                            // classification also receive the legacy trial dates.
                                            ModuleBase.Configuration.UUTTypeHelper.UUTClassificationList.Where(x => x.ClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS).LastOrDefault().UUTTypeList.ToList().ForEach(t => LicenseModuleHelper.UpdateModuleTrialData(
                                                    LicenseModuleHelper.SoftModules.Where(t1 => (t.UUTTypeID == t1.UUTTypeID)).LastOrDefault(), data));
                                        }
                                    }
                                    else
                                    {
                                        isShowModule = true;
                                    }
                                }

                                // The device-level system trial restarts now and runs for the
                                // license's NumberOfDaysAvailable. Example: 30 available days
                                // gives an end date 30 days from now.
                                var foreverStartTime = new ModuleTrialData
                                                       {
                                                           TrialStartDate = DateTime.Now, ModuleSN = SysTrialDataType.Device.ToString(), TrialUpdateDate = DateTime.Now,
                                                           TrialEndDate = DateTime.Now.AddDays(license.NumberOfDaysAvailable)
                                                       };

                                LicenseModuleHelper.UpdateSysTrialData(foreverStartTime, SysTrialDataType.Device);
                            }
                            else
                            {
                                isShowModule = true;
                            }
                        }
                    }

                    #endregion
                }
                else
                {
                    #region 试用版方式

                    // For trial-only installers a missing or invalid activation is replaced in
                    // memory by a freshly built trial license wrapped in an ActivationInfo, and
                    // from here on it is treated as valid; nothing is saved to disk.
                    if (status != ActivationFileDetectionStatus.Valided)
                    {
                        var emptyModules = new Dictionary<LicenseModuleType, bool>();

                        emptyModules.Add(LicenseModuleType.ALARM_TRIGGER, true);

                        license.CreateTrialLicense(ACalInstallerProfile.Current.InstallerParameter,
                                                   emptyModules);

                        // The license struct is serialised to 1024 bytes, the same size used
                        // wherever LicenseData is built in this class.
                        ai = new ActivationInfo { LicenseData = StructureHelper.StructToBytes(license, 1024) };

                        LicenseModuleHelper.LoadActivationFile(ai, isPreseting);

                        status = ActivationFileDetectionStatus.Valided;
                    }
                    #endregion
                }

                switch (status)
                {
                    // The fallback trial license built above stays in use and gets BoolProperties1
                    // set; ai is null on this path, so it is not consulted.
                    case ActivationFileDetectionStatus.NoFoundOrDamaged:
                        license.BoolProperties1 = true;

                        break;
                    case ActivationFileDetectionStatus.Tampered:
                    case ActivationFileDetectionStatus.LicenseExpired:
                        // A tampered or expired activation revokes every granted module, but its
                        // license data is still adopted when it can be read, so later steps see
                        // the stored license values.
                        LicenseModuleHelper.SoftModules.Where(t => t.Permission == LicenseModulePermission.Granted).ForEach(t =>
                                                                                                                          {
                                                                                                                              t.Permission = LicenseModulePermission.None;
                                                                                                                          });

                        license = ai.GetLicense();
                        if (license.IsEmpty())
                            return false;
                        break;
                    case ActivationFileDetectionStatus.Valided:

                        license = ai.GetLicense();
                        if (license.IsEmpty())
                            return false;

                        break;
                }

                // Only a non-valid result opens the activation window, and only when the trial
                // analysis asked for it.
                if (status != ActivationFileDetectionStatus.Valided)
                {
                    bool isTrialChange = false;

                    if (isShowModule)
                    {
                        bool trialChanged = false;

                        bool isRegistered = false;

                        OpenActivationWindow(ref trialChanged, ref isRegistered, true);

                        // A re-read follows only when the window reports no trial change; if the
                        // re-read is not valid the method returns false.
                        isTrialChange = !trialChanged;
                    }

                    if (isTrialChange)
                    {
                        ai = ReadActivationFile();

                        status = CheckActivationFile(ai);

                        if (status == ActivationFileDetectionStatus.Valided)
                        {
                            license = ai.GetLicense();

                            if (license.IsEmpty())
                                return false;

                            LicenseModuleHelper.LoadActivationFile(ai, isPreseting);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // Trial modules are loaded last so they reflect whichever activation was finally
                // loaded; DISABLE_TRIAL is read with ?. and may arrive as null.
                LicenseModuleHelper.LoadTrialModules(ACalInstallerProfile.Current.InstallerParameter?.DISABLE_TRIAL, isPreseting);

                ACalProductInfo.SetLicenseInfo(license);

                retFlag = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError("Unknow Error:" + ex.Message);
                retFlag = false;
            }

            return retFlag;
        }


        /// <summary>
        /// Classifies an activation as NoFoundOrDamaged, Tampered, LicenseExpired or Valided by
        /// matching the current hardware fields against the license and the stored user profile,
        /// and then checking deadline dates. It may show an expiry warning and always writes
        /// updated device trial data for deadline licenses.
        /// </summary>
        public ActivationFileDetectionStatus CheckActivationFile(ActivationInfo ai)
        {
            if (ai == null)
                return ActivationFileDetectionStatus.NoFoundOrDamaged;

            var signatureLicense = ai.GetLicense();

            if (signatureLicense.IsEmpty())
            {
                return ActivationFileDetectionStatus.Tampered;
            }

            var signatureUserProfile = ai.GetUserProfile();

            if (signatureUserProfile.IsEmpty())
            {
                return ActivationFileDetectionStatus.Tampered;
            }

            var dlm = 0;

            // Against the license's own machine data, empty license fields are skipped and at most
            // two of the four may differ. Example: a new network card and a new disk give 2 and
            // pass; a third changed part gives 3 and Tampered.
            if (signatureLicense.IsBindingComputer)
            {
                if (signatureLicense.MacAddressInfo != "" && !MacAddressInfo.Equals(signatureLicense.MacAddressInfo)) dlm++;
                if (signatureLicense.MainHarddiskInfo != "" && !MainHarddiskInfo.Equals(signatureLicense.MainHarddiskInfo)) dlm++;
                if (signatureLicense.CPUInfo != "" && !CPUInfo.Equals(signatureLicense.CPUInfo)) dlm++;
                if (signatureLicense.MainboardInfo != "" && !MainboardInfo.Equals(signatureLicense.MainboardInfo)) dlm++;

                if (dlm > 2)
                {
                    return ActivationFileDetectionStatus.Tampered;
                }
            }

            dlm = 0;

            // Against the user profile recorded at activation, the skip applies to empty
            // current-machine fields instead, with the same tolerance of two differences.
            if (MacAddressInfo != "" && !MacAddressInfo.Equals(signatureUserProfile.MacAddressInfo)) dlm++;
            if (MainHarddiskInfo != "" && !MainHarddiskInfo.Equals(signatureUserProfile.MainHarddiskInfo)) dlm++;
            if (CPUInfo != "" && !CPUInfo.Equals(signatureUserProfile.CPUInfo)) dlm++;
            if (MainboardInfo != "" && !MainboardInfo.Equals(signatureUserProfile.MainboardInfo)) dlm++;

            if (dlm > 2)
            {
                return ActivationFileDetectionStatus.Tampered;
            }

            if (signatureLicense.IsTrailVersion && signatureLicense.IntProperties2 == 10)
            {
                //for test version to return valided directly.
                return ActivationFileDetectionStatus.Valided;
            }

            // Deadline licenses are tracked through the device-level system trial, which is
            // created or migrated from legacy trial files when missing.
            if (signatureLicense.IsDeadLine())
            {
                var data = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Device);

                data = GetLicenseDaysAvailableTrialData(signatureLicense, data);

                if (!data.IsEmpty())
                {
                    var result = false;

                    // The tracked end date is only ever pushed later, to the license expiry
                    // counted from the stored start date; it is never shortened here.
                    if ((signatureLicense.GetExpirationDate(data.TrialStartDate) - data.TrialEndDate).TotalDays > 0)
                    {
                        data.TrialEndDate = signatureLicense.GetExpirationDate(data.TrialStartDate);
                    }

                    var shouldModifyTime = DateTime.Now - data.TrialUpdateDate;

                    var todayOverdueInDays = data.TrialEndDate.Date - data.TrialUpdateDate.Date;

                    // A last-update time in the future means the clock went back; after truncation
                    // to int, gaps between -1 and 0 hours count as 0 and fall through to the other
                    // tests.
                    if ((int)shouldModifyTime.TotalHours < 0)
                    {
                        result = true;
                    }
                    else if (todayOverdueInDays.TotalDays < 0)
                    {
                        result = true;
                    }
                    else
                    {
                        // The update date only moves forward, and the remaining days are then
                        // counted from it. Example: an end date 8 days after today gives 8, which
                        // is under 15, so the user is warned but the license stays valid.
                        if (shouldModifyTime.TotalHours > 0)
                        {
                            data.TrialUpdateDate = DateTime.Now;
                        }

                        var todayOverdueSpareInDays = data.TrialEndDate.Date - data.TrialUpdateDate.Date;

                        if (todayOverdueSpareInDays.TotalDays < 15)
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                       string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_EXPIREDDATEPROMPT"), data.TrialEndDate.ToLongDateString()));
                        }

                        if (todayOverdueSpareInDays.TotalDays < 0)//如果小于0天，则即时结束
                        {
                            result = true;
                        }
                    }

                    // The trial data is stored even when the result is expiry, so the advanced
                    // update date persists.
                    LicenseModuleHelper.UpdateSysTrialData(data, SysTrialDataType.Device);

                    if (result)
                    {
                        return ActivationFileDetectionStatus.LicenseExpired;
                    }
                }
            }

            return ActivationFileDetectionStatus.Valided;
        }


        /// <summary>
        /// Returns trialData unchanged when it has content. Otherwise it builds a device trial from
        /// now until the license expiry, or adopts the dates from legacy trial files and deletes
        /// those files. The result is not saved here; callers store it through UpdateSysTrialData.
        /// </summary>
        public ModuleTrialData GetLicenseDaysAvailableTrialData(LicenseInfo license, ModuleTrialData trialData)
        {
            if (trialData == null || trialData.IsEmpty())
            {
                var oldTrialData = GetTrialData();

                trialData = new ModuleTrialData
                            {
                                TrialStartDate = DateTime.Now,
                                ModuleSN = SysTrialDataType.Device.ToString(),
                                TrialUpdateDate = DateTime.Now,
                                TrialEndDate = license.GetExpirationDate(DateTime.Now)
                            };

                if (!oldTrialData.IsEmpty())
                {
                    trialData.TrialEndDate = oldTrialData.TrialEndDate;
                    trialData.TrialUpdateDate = oldTrialData.TrialUpdateDate;
                    trialData.TrialStartDate = oldTrialData.TrialStartDate;

                    for (int i = 0; i < TrialDataFilePaths.Length; i++)
                    {
                        if (File.Exists(TrialDataFilePaths[i]))
                            File.Delete(TrialDataFilePaths[i]);
                    }
                }
            }

            return trialData;
        }


        /// <summary>
        /// Returns the decrypted, deserialised activation from the per-user file, or null when
        /// there is no file or any step throws.
        /// </summary>
        public ActivationInfo ReadActivationFile()
        {
            try
            {
                // The backup is copied only when the primary is missing, so an existing primary is
                // never replaced by it.
                if(File.Exists(activationFilePathOfAllUsersProfile) && !File.Exists(activationFilePathOfCurrentUserProfile))
                {
                    var targetDir = Path.GetDirectoryName(activationFilePathOfCurrentUserProfile);

                    if (!Directory.Exists(targetDir))
                        Directory.CreateDirectory(targetDir);

                    File.Copy(activationFilePathOfAllUsersProfile, activationFilePathOfCurrentUserProfile, true);
                }

                if (!File.Exists(activationFilePathOfCurrentUserProfile))
                    return null;

                using (var fs = new FileStream(activationFilePathOfCurrentUserProfile, FileMode.Open))
                {
                    var bytes = new byte[fs.Length];

                    fs.Read(bytes, 0, (int)fs.Length);

                    var decryptBytes = AES.AESDecryptBytes(bytes);

                    return SerializerFactory.BinaryDeserialize(typeof(ActivationInfo), decryptBytes) as ActivationInfo;
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }


        /// <summary>
        /// Encrypts and writes the activation to both activation paths, then for deadline licenses
        /// seeds the device trial. It returns false only for an empty serialisation; exceptions are
        /// logged and true is still returned.
        /// </summary>
        public bool SaveActivationFile(ActivationInfo actInfo)
        {
            try
            {
                using (var ms = SerializerFactory.BinarySerialize(actInfo))
                {
                    if (ms == null || ms.Length == 0)
                        return false;

                    var encryptBytes = AES.AESEncryptBytes(ms.GetBuffer());

                    for (int i = 0; i < allActivationFilePaths.Length; i++)
                    {
                        var targetDir = Path.GetDirectoryName(allActivationFilePaths[i]);

                        if (!Directory.Exists(targetDir))
                            Directory.CreateDirectory(targetDir);

                        using (var fs = new FileStream(allActivationFilePaths[i], FileMode.Create))
                        {
                            fs.Write(encryptBytes, 0, encryptBytes.Length);
                            fs.Flush();
                        }
                    }

                    var licenseInfo = default(LicenseInfo);

                    licenseInfo = (LicenseInfo)StructureHelper.ByteToStruct(actInfo.LicenseData, typeof(LicenseInfo));

                    if (licenseInfo.IsDeadLine())
                    {
                        var oldTd = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Device);

                        // An existing device trial keeps its start and end dates, so re-activating
                        // does not restart the countdown; only a missing trial starts now and ends
                        // at the license expiry.
                        DateTime trialStartDate = oldTd != null && !oldTd.IsEmpty()
                                                      ? oldTd.TrialStartDate
                                                      : DateTime.Now;

                        // The stored update date is kept only when it lies in the future;
                        // otherwise it becomes now.
                        DateTime tempUpdateDate = oldTd != null && !oldTd.IsEmpty()
                                                      ? (oldTd.TrialUpdateDate - DateTime.Now).TotalSeconds > 0
                                                            ? oldTd.TrialUpdateDate
                                                            : DateTime.Now
                                                      : DateTime.Now;

                        DateTime manualEndTime = oldTd != null && !oldTd.IsEmpty()
                                                     ? oldTd.TrialEndDate
                                                     : licenseInfo.GetExpirationDate(trialStartDate);

                        var foreverStartTime = new ModuleTrialData
                                               {
                                                   TrialStartDate = trialStartDate,
                                                   ModuleSN = SysTrialDataType.Device.ToString(),
                                                   TrialUpdateDate = tempUpdateDate,
                                                   TrialEndDate = manualEndTime
                                               };

                        LicenseModuleHelper.UpdateSysTrialData(foreverStartTime, SysTrialDataType.Device);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return true;
        }


        /// <summary>
        /// Each file is made writable first so read-only copies can be deleted; a failure on one
        /// path is logged and the next is still tried.
        /// </summary>
        public void DeleteAllActivationFile()
        {
            for (int i = 0; i < allActivationFilePaths.Length; i++)
            {
                if (File.Exists(allActivationFilePaths[i]))
                {
                    try
                    {
                        FileSysHelper.RemoveFileReadOnly(allActivationFilePaths[i]);
                        File.Delete(allActivationFilePaths[i]);
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }
        }


        /// <summary>
        /// Only the per-user copy is removed, leaving the all-users backup for ReadActivationFile
        /// to restore from.
        /// </summary>
        public void DeleteLocalUserActivationFile()
        {
            if (File.Exists(activationFilePathOfCurrentUserProfile))
            {
                try
                {
                    FileSysHelper.RemoveFileReadOnly(activationFilePathOfCurrentUserProfile);
                    File.Delete(activationFilePathOfCurrentUserProfile);
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }


        /// <summary>
        /// Activates from an encrypted license file. It validates the type, expiry and machine
        /// binding, can bind an unbound UNKNOWN license to this PC after user confirmation, and
        /// saves the result through SaveActivationFile. Errors are shown as messages and give
        /// false.
        /// </summary>
        public bool ActivateByLicenseFile(string licenseFile)
        {
            try
            {
                var fi = new FileInfo(licenseFile);

                if (fi.IsReadOnly)
                    fi.IsReadOnly = false;
            }
            catch { }

            // The license file stays open for the rest of the method; saving writes to different
            // paths.
            using (var fs = new FileStream(licenseFile, FileMode.Open))
            {
                var signatureLicense = default(LicenseInfo);

                var isLicenseValid = true;

                var bytes = new byte[fs.Length];

                fs.Read(bytes, 0, bytes.Length);

                byte[] decryptBytes = null;

                try
                {
                    decryptBytes = AES.AESDecryptBytes(bytes);
                }
                catch
                {
                    isLicenseValid = false;
                }

                try
                {
                    // If decryption failed, decryptBytes is still null and this conversion is
                    // expected to throw, so both failures end up as isLicenseValid false.
                    signatureLicense = (LicenseInfo)StructureHelper.ByteToStruct(decryptBytes, typeof(LicenseInfo));

                    if (!(signatureLicense.LicenseType == LicenseType.License))
                        isLicenseValid = false;
                }
                catch
                {
                    isLicenseValid = false;
                }

                if (!isLicenseValid)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_INVALIDLICENSE"));
                    return false;
                }

                if (signatureLicense.GetSoftwareVersion() == WelteNixwareVersion.ACalProfessional)
                {
                    // For that software version, ProfileVersion and IntProperties3 are set and the
                    // bytes re-serialised so the stored data carries the changes.
                    signatureLicense.ProfileVersion = 2;
                    signatureLicense.IntProperties3 = (int)WelteNixwareVersion.ACalProfessional;

                    decryptBytes = StructureHelper.StructToBytes(signatureLicense, 1024);
                }

                if (IsTrialExpiredLicense(signatureLicense))
                {
                    return false;
                }

                // Hardware must be detected before the binding check because the comparisons below
                // read the instance fields.
                if (!DetectHardwareInfo())
                    return false;

                if (signatureLicense.IsBindingComputer)
                {
                    var dlm = 0;

                    // Unlike CheckActivationFile, empty license fields are not skipped here, so
                    // each empty field counts as a difference unless the machine value is also
                    // empty.
                    if (!MacAddressInfo.Equals(signatureLicense.MacAddressInfo)) dlm++;
                    if (!MainHarddiskInfo.Equals(signatureLicense.MainHarddiskInfo)) dlm++;
                    if (!CPUInfo.Equals(signatureLicense.CPUInfo)) dlm++;
                    if (!MainboardInfo.Equals(signatureLicense.MainboardInfo)) dlm++;

                    if (dlm > 2)
                    {
                        if (signatureLicense.MacAddressInfo.ToUpper() == UNKNOWN_MACHINE_CODE && signatureLicense.MainHarddiskInfo.ToUpper() == UNKNOWN_MACHINE_CODE &&
                            signatureLicense.CPUInfo.ToUpper() == UNKNOWN_MACHINE_CODE && signatureLicense.MainboardInfo.ToUpper() == UNKNOWN_MACHINE_CODE)
                        {
                            // The thread culture is switched so the confirmation dialog appears in
                            // the application's current language.
                            Thread.CurrentThread.CurrentCulture = new CultureInfo(LanguageHelper.Instance.CurrentCulture);
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LanguageHelper.Instance.CurrentCulture);

                            var frmLicenseFileAuthorization = new Dongles.Client.Interfaces.frmLicenseFileAuthorization(signatureLicense, MacAddressInfo,
                                                                                                                         MainHarddiskInfo, CPUInfo, MainboardInfo);

                            if (frmLicenseFileAuthorization.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            {
                                return false;
                            }

                            // After confirmation the license is rebound to this machine and
                            // re-serialised, so later checks compare against real identifiers.
                            signatureLicense.MacAddressInfo = MacAddressInfo;
                            signatureLicense.MainHarddiskInfo = MainHarddiskInfo;
                            signatureLicense.CPUInfo = CPUInfo;
                            signatureLicense.MainboardInfo = MainboardInfo;

                            decryptBytes = StructureHelper.StructToBytes(signatureLicense, 1024);
                        }
                        else
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERFAILDFORBINDINGPC"));
                            return false;
                        }
                    }
                }

                var twoActInfo = new ActivationInfo
                                 {
                                     ActivationType = ActivationType.Standard,
                                     ActivateDate = DateTime.Now,
                                     LicenseData = decryptBytes
                                 };

                // The user profile snapshots this machine so CheckActivationFile can later detect
                // a moved installation.
                var userProfile = default(UserProfile);

                userProfile.IsBindingComputer = true;
                userProfile.MainHarddiskInfo = MainHarddiskInfo;
                userProfile.CPUInfo = CPUInfo;
                userProfile.MacAddressInfo = MacAddressInfo;
                userProfile.MainboardInfo = MainboardInfo;

                try
                {
                    twoActInfo.UserProfile = StructureHelper.StructToBytes(userProfile, 1024);
                }
                catch
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_INVALIDLICENSE"));
                    return false;
                }

                return SaveActivationFile(twoActInfo);
            }
        }


        /// <summary>
        /// Activates from a USB dongle: it finds and opens the device, reads its license, enforces
        /// machine binding or the PC-change allowance, writes an updated user profile back to the
        /// dongle and saves a local activation. DonglePromptText receives model, hardware ID and
        /// version on success paths.
        /// </summary>
        public bool ActivateByDongle(out string DonglePromptText)
        {
            DonglePromptText = "";

            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_PUTSOFTDOGINUSB"));

            UserDongleInfo dongle = null;

            IUserDongle device = null;

            try
            {
                var devices = new List<DeviceProperties>();

                // A HID device with the two given IDs must be present before the dongle driver is
                // asked to find it.
                if (!HIDDevice.Find(2414, 517, ref devices))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_NOINSERTSOFTDOG"));
                    return false;
                }

                device = new RY1Dongle();

                device.ForceCallX86PlatformAPI = true;

                long result = device.Find();

                if (result == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_NOINSERTSOFTDOG"));
                    return false;
                }

                // Opens the first dongle found; the finally block closes it on every exit.
                dongle = device.Open(1);

                if (dongle == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_OPENSOFTDOGFAILD"));
                    return false;
                }

                if (!device.LoadProfile(dongle))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_READSOFTDOGFAILD"));
                    return false;
                }

                if (dongle.License.IsEmpty())
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_NODATAINSOFTDOG"));
                    return false;
                }

                if (!DetectHardwareInfo())
                    return false;

                DonglePromptText = dongle.Model + "/" + dongle.HardwareID + "/" + dongle.HardwareVersion;

                LicenseInfo license = dongle.License;


                if (license.GetSoftwareVersion() == WelteNixwareVersion.ACalProfessional)
                {
                    license.IntProperties3 = (int)WelteNixwareVersion.ACalProfessional;
                }

                if (IsTrialExpiredLicense(license))
                {
                    return false;
                }

                var pcChanged = false;

                var pcChanged2 = false;

                var oldUserProfile = dongle.UserProfile;

                // A machine-bound dongle license allows at most two of the four identifiers to
                // differ, as in CheckActivationFile but without skipping empty fields.
                if (license.IsBindingComputer)
                {
                    var dlm = 0;

                    if (!MacAddressInfo.Equals(license.MacAddressInfo)) dlm++;
                    if (!MainHarddiskInfo.Equals(license.MainHarddiskInfo)) dlm++;
                    if (!CPUInfo.Equals(license.CPUInfo)) dlm++;
                    if (!MainboardInfo.Equals(license.MainboardInfo)) dlm++;

                    if (dlm > 2)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERFAILDFORBINDINGPC"));
                        return false;
                    }
                }
                else
                {
                    // For unbound licenses a previous binding in the dongle's user profile is
                    // checked; a move to another PC needs IntProperties1 above the stored
                    // ChangePCCount. Example: 3 allowed and 2 used gives 1 and is accepted, while
                    // 3 and 3 gives 0 and is refused.
                    pcChanged = oldUserProfile.IsBindingComputer;

                    if (oldUserProfile.IsBindingComputer)
                    {
                        var dlm = 0;

                        if (!MacAddressInfo.Equals(oldUserProfile.MacAddressInfo)) dlm++;
                        if (!MainHarddiskInfo.Equals(oldUserProfile.MainHarddiskInfo)) dlm++;
                        if (!CPUInfo.Equals(oldUserProfile.CPUInfo)) dlm++;
                        if (!MainboardInfo.Equals(oldUserProfile.MainboardInfo)) dlm++;

                        if (dlm > 2)
                        {
                            pcChanged2 = true;

                            if (!(license.IntProperties1 > 0 && (license.IntProperties1 - oldUserProfile.ChangePCCount > 0)))
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SOFTDOGREACHLIMIT"));
                                return false;
                            }
                        }
                    }
                }

                var twoActInfo = new ActivationInfo
                                 {
                                     ActivationType = ActivationType.HardwareSoftDog,
                                     DongleHID = dongle.HardwareID,
                                     DongleModel = dongle.Model,
                                     DongleVersion = dongle.HardwareVersion.ToString(),
                                     ActivateDate = DateTime.Now
                                 };

                try
                {
                    twoActInfo.LicenseData = StructureHelper.StructToBytes(license, 1024);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }

                var umsi = default(UserProfile);

                umsi.IsBindingComputer = true;
                umsi.MainHarddiskInfo = MainHarddiskInfo;
                umsi.CPUInfo = CPUInfo;
                umsi.MacAddressInfo = MacAddressInfo;
                umsi.MainboardInfo = MainboardInfo;

                // The counter is incremented only when an earlier binding existed and more than
                // two identifiers differ; otherwise the new profile keeps the default value of a
                // fresh UserProfile.
                if (pcChanged && pcChanged2)
                    umsi.ChangePCCount = oldUserProfile.ChangePCCount + 1;

                try
                {
                    twoActInfo.UserProfile = StructureHelper.StructToBytes(umsi, 1024);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }

                dongle.UserProfile = umsi;

                // The dongle is written first; because of the short-circuit, the local activation
                // file is saved only when that write succeeds.
                return device.WriteUserProfile(dongle) && SaveActivationFile(twoActInfo);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
                return false;
            }
            finally
            {
                try
                {
                    // The empty catch also absorbs the call when device was never created, as on
                    // the early return after HIDDevice.Find.
                    device.Close(dongle, true);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns true when a deadline license's device trial shows a backward clock or an end
        /// date already passed, showing a matching error message. Unlike CheckActivationFile it
        /// resets the end date to the license expiry and stores nothing.
        /// </summary>
        public bool IsTrialExpiredLicense(LicenseInfo license)
        {
            if (license.IsDeadLine())
            {
                var result = false;

                var oldTrialData = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Device);

                oldTrialData = GetLicenseDaysAvailableTrialData(license, oldTrialData);

                // Empty trial data counts as not expired.
                if (oldTrialData.IsEmpty())
                    return false;

                oldTrialData.TrialEndDate = license.GetExpirationDate(oldTrialData.TrialStartDate);

                var shouldModifyTime = DateTime.Now - oldTrialData.TrialUpdateDate;

                var todayOverdueInDays = oldTrialData.TrialEndDate.Date - oldTrialData.TrialUpdateDate.Date;

                if ((int)shouldModifyTime.TotalHours < 0)
                {
                    ACalMessageBox.ShowResxError("LANG_SERVICE_CORESERVICERESPONSESTATUS_TRIAL_OVERDUE_DAYS_ABNORMAL");
                    result = true;
                }
                else if (todayOverdueInDays.TotalDays < 0)
                {
                    ACalMessageBox.ShowResxError("LANG_SERVICE_CORESERVICERESPONSESTATUS_TRIAL_OVERDUE_DAYS_NORMAL");
                    result = true;
                }
                else
                {
                    if (shouldModifyTime.TotalHours > 0)
                    {
                        oldTrialData.TrialUpdateDate = DateTime.Now;
                    }

                    var todayOverdueSpareInDays = oldTrialData.TrialEndDate.Date - oldTrialData.TrialUpdateDate.Date;

                    if (todayOverdueSpareInDays.TotalDays < 0)//如果小于0天，则即时结束
                    {
                        ACalMessageBox.ShowResxError("LANG_SERVICE_CORESERVICERESPONSESTATUS_TRIAL_OVERDUE_DAYS_NORMAL");
                        result = true;
                    }
                }

                if (result)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Writes this machine's identifiers to the given file as UTF-8 bytes of the AES-encrypted
        /// string "disk|+|mac|+|cpu|+|board"; the field order differs from the one used in other
        /// formats here.
        /// </summary>
        public bool GetMachineCode(string exportMachineFileName)
        {
            if (!DetectHardwareInfo())
                return false;

            var cmgr = string.Format("{0}|+|{1}|+|{2}|+|{3}", MainHarddiskInfo, MacAddressInfo, CPUInfo, MainboardInfo);

            try
            {
                using (var fs = new FileStream(exportMachineFileName, FileMode.Create))
                {
                    var enBytes = Encoding.UTF8.GetBytes(AES.AESEncrypt(cmgr));

                    fs.Write(enBytes, 0, enBytes.Length);

                    fs.Flush();

                    return true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }


        /// <summary>
        /// Shorthand that opens the activation window without the upgrade option.
        /// </summary>
        public void OpenActivationWindow(ref bool isTrialChange, ref bool isRegistered, bool isShowTrialSoft=false)
        {
            OpenActivationWindow(ref isTrialChange, ref isRegistered, false,isShowTrialSoft);
        }


        /// <summary>
        /// Shows the registration window modally and returns its IsTrialChange and IsRegistered
        /// results through the ref parameters once it closes; CloseRequest is wired so the view
        /// model can close its own window.
        /// </summary>
        public void OpenActivationWindow(ref bool isTrialChange, ref bool isRegistered, bool upgradetoACalProfessional, bool isShowTrialSoft=false)
        {
            var softwareActivationViewModel = new ACalStandaloneRegisterViewModel(upgradetoACalProfessional, isShowTrialSoft);

            var softwareActivationView = new ACalStandaloneRegisterView { DataContext = softwareActivationViewModel };

            softwareActivationViewModel.CloseRequest += softwareActivationView.HandleCloseRequest;

            var result = softwareActivationView.ShowDialog();
            isTrialChange = softwareActivationViewModel.IsTrialChange;
            isRegistered = softwareActivationViewModel.IsRegistered;

            return;
        }


        /// <summary>
        /// Runs the helper executable with the roaming application data path and an argument, waits
        /// for it and returns its exit code, or -1 when it cannot be started.
        /// </summary>
        public int CallActivationProcess(string argument)
        {
            var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            // Base64 text contains no spaces, so any path survives as a single command-line
            // argument ahead of the argument text.
            var Base64ConvertAppDataPath = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(appDataPath));

            var uacProcess = new Process();

            try
            {
                uacProcess.StartInfo = new ProcessStartInfo("Cal2.Wpf.Business.UAC.exe", Base64ConvertAppDataPath + " " + argument);

                uacProcess.Start();
                uacProcess.WaitForExit();

                return uacProcess.ExitCode;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);

                return -1;
            }
        }


        /// <summary>
        /// Runs the given text as one command line in a hidden cmd.exe, then sends exit so the
        /// shell ends, and returns everything written to standard output.
        /// </summary>
        public string ExecuteCmd(string optionalFilePath)
        {
            var p = new Process
                    {
                        StartInfo =
                        {
                            FileName = "cmd.exe",
                            WindowStyle = ProcessWindowStyle.Hidden,
                            UseShellExecute = false,
                            RedirectStandardInput = true,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            Verb = "runas",
                            CreateNoWindow = true
                        },
                        EnableRaisingEvents = true
                    };

            p.Start();
            p.StandardInput.WriteLine(optionalFilePath);
            p.StandardInput.WriteLine("exit");

            // Output is read to the end before WaitForExit so a full output pipe cannot leave the
            // child blocked.
            string result = p.StandardOutput.ReadToEnd();

            p.WaitForExit();
            p.Close();

            return result;
        }


        /// <summary>
        /// Writes the 128-byte TrialData block to every legacy trial path, creating folders as
        /// needed; the first failure stops the loop, is logged and gives false.
        /// </summary>
        public bool UpdateTrialData(TrialData td)
        {
            var trialDataBytes = StructureHelper.StructToBytes(td, 128);

            try
            {
                for (int i = 0; i < TrialDataFilePaths.Length; i++)
                {
                    var targetDir = Path.GetDirectoryName(TrialDataFilePaths[i]);

                    if (!Directory.Exists(targetDir))
                    {
                        Directory.CreateDirectory(targetDir);
                    }

                    using (var fs = new FileStream(TrialDataFilePaths[i], FileMode.Create))
                    {
                        fs.Write(trialDataBytes, 0, trialDataBytes.Length);
                        fs.Flush();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }


        /// <summary>
        /// Returns the first non-empty TrialData found in path order; unreadable files are logged
        /// and skipped, and when none has data the last parsed (possibly empty) value is returned.
        /// </summary>
        public TrialData GetTrialData()
        {
            var readByte = new byte[128];
            var td = default(TrialData);

            for (int i = 0; i < TrialDataFilePaths.Length; i++)
            {
                if (File.Exists(TrialDataFilePaths[i]))
                {
                    try
                    {
                        using (var fs = new FileStream(TrialDataFilePaths[i], FileMode.Open))
                        {
                            fs.Read(readByte, 0, readByte.Length);
                        }

                        td = (TrialData)StructureHelper.ByteToStruct(readByte, typeof(TrialData));

                        if (!td.IsEmpty())
                            return td;
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }

            return td;
        }


        /// <summary>
        /// Stores a server-issued license as an offline network activation dated
        /// offlineActivationDateTime. Trial, deadline, IntProperties2 &gt; 0 or already-offline
        /// licenses are refused.
        /// </summary>
        public bool SaveOfflineActivationFile(LicenseInfo serverLicenseInfo, DateTime offlineActivationDateTime)
        {
            if ((serverLicenseInfo.IsTrailVersion || serverLicenseInfo.IsDeadLine() || serverLicenseInfo.IntProperties2 > 0) || serverLicenseInfo.BoolProperties2)
            {
                return false;
            }

            try
            {
                if (!DetectHardwareInfo())
                    return false;

                var license = serverLicenseInfo;

                var twoActInfo = new ActivationInfo();

                // BoolProperties2 marks the license as offline, which the guard above rejects, so
                // an offline license cannot be stored again through this method; machine binding
                // moves from the license to the user profile.
                license.BoolProperties2 = true;
                license.IsBindingComputer = false;
                license.FactoryLicensePoints = 1;

                twoActInfo.ActivationType = ActivationType.Standard;
                twoActInfo.ActivateDate = offlineActivationDateTime;

                byte[] licenseInfoBits = StructureHelper.StructToBytes(license, 1024);

                twoActInfo.LicenseData = licenseInfoBits;

                UserProfile userProfile;

                userProfile = default(UserProfile);

                userProfile.IsBindingComputer = true;
                userProfile.MainHarddiskInfo = MainHarddiskInfo;
                userProfile.CPUInfo = CPUInfo;
                userProfile.MacAddressInfo = MacAddressInfo;
                userProfile.MainboardInfo = MainboardInfo;

                try
                {
                    twoActInfo.UserProfile = StructureHelper.StructToBytes(userProfile, 1024);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }

                // The same serialise-and-encrypt format as SaveActivationFile, written to both
                // offline paths; ValidSoftwareLicense later measures the age of ActivateDate.
                using (var ms = SerializerFactory.BinarySerialize(twoActInfo))
                {
                    if (ms == null || ms.Length == 0)
                        return false;

                    var aiBytes = AES.AESEncryptBytes(ms.GetBuffer());

                    for (int i = 0; i < offlineActivationFilePaths.Length; i++)
                    {
                        var targetDir = Path.GetDirectoryName(offlineActivationFilePaths[i]);

                        if (!Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                        }

                        using (var fs = new FileStream(offlineActivationFilePaths[i], FileMode.Create))
                        {
                            fs.Write(aiBytes, 0, aiBytes.Length);
                            fs.Flush();
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }


        /// <summary>
        /// Returns the first offline activation that decrypts and deserialises, or null; errors on
        /// one copy are logged and the next copy is tried.
        /// </summary>
        public ActivationInfo GetOfflineActivationFile()
        {
            for (int i = 0; i < offlineActivationFilePaths.Length; i++)
            {
                if (File.Exists(offlineActivationFilePaths[i]))
                {
                    try
                    {
                        byte[] aiBytes = null;

                        using (var fs = new FileStream(offlineActivationFilePaths[i], FileMode.Open))
                        {
                            var bytes = new byte[fs.Length];

                            fs.Read(bytes, 0, (int)fs.Length);

                            aiBytes = AES.AESDecryptBytes(bytes);

                            var activationInfo = SerializerFactory.BinaryDeserialize(typeof(ActivationInfo), aiBytes) as ActivationInfo;

                            if (activationInfo != null)
                            {
                                return activationInfo;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Removes both offline copies; delete errors are ignored so the remaining copy is still
        /// attempted.
        /// </summary>
        public void DeleteOfflineActivationFile()
        {
            for (int i = 0; i < offlineActivationFilePaths.Length; i++)
            {
                if (File.Exists(offlineActivationFilePaths[i]))
                {
                    try
                    {
                        FileSysHelper.DeleteFile(offlineActivationFilePaths[i]);
                    }
                    catch
                    { }
                }
            }
        }
    }
#pragma warning restore 649
#pragma warning restore 169
}
