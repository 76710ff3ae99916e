/*
 * Loads the user's calibration, printing, scanner, camera and shortcut-key preferences into the
 * shared GlobalParam.Instance, and writes part of them back. Settings come from two stores:
 * SystemSetDAO records keyed by client ID, the "CalSettings" category, a section and a key name,
 * and the INI file at Cal2FileSystem.Instance.MySettingsFile. LoadMySettings reads both stores,
 * and SaveMySettings writes INI keys first and SystemSet records last. Each flag is stored as the
 * text "1" or "0", so the load checks must keep matching the strings the save writes.
 */
using System;
using System.Linq;
using System.IO;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.LabelComponent;
using Cal2.Wpf.ModuleBase;
using Cal2.Dongles.Client.Interfaces;
using Cal2.MetrologyBase.Scanner;
namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        /// <summary>
        /// Loading always finishes by returning true; any exception from the stores or from Base64
        /// decoding propagates out, leaving later settings unloaded.
        /// </summary>
        public static bool LoadMySettings()
        {
            // All SystemSet reads below use the order (client, "CalSettings", section, key), and a
            // null result skips the assignment, so the GlobalParam value stays as it was.
            SystemSetDAO sys = new SystemSetDAO(TestConfigurationGlobal.ClientID);
            SystemSet param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "DelayAfterStablity");
            if (param != null)
            {
                int i = 0;
                // int.TryParse writes 0 into i when parsing fails, so a stored value such as "abc"
                // sets DelayAfterStablity to 0.
                int.TryParse(param.Value, out i);
                GlobalParam.Instance.DelayAfterStablity = i;
            }
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "ExerciseDelayAfterStablity");
            if (param != null)
            {
                int i = 0;
                int.TryParse(param.Value, out i);
                GlobalParam.Instance.ExerciseDelayAfterStablity = i;
            }
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "WorkMode");
            if (param != null)
            {
                // The initial 1 does not survive a failed parse: TryParse overwrites i with 0, so
                // an unparsable record gives WorkMode 0.
                int i = 1;
                int.TryParse(param.Value, out i);
                GlobalParam.Instance.WorkMode = i;
            }
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "IsAddManualControlPressureDiff");
            if (param != null)
            {
                // Only the exact text "1" turns this on; "true", " 1" or "0" all give false.
                GlobalParam.Instance.IsAddManualControlPressureDiff = param.Value.Equals("1") ? true : false;
            }
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "IsAutoBackToPressureControlValuePanel");
            if (param != null)
            {
                GlobalParam.Instance.IsAutoBackToPressureControlValuePanel = param.Value.Equals("1") ? true : false;
            }
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "Global", "StepControllerStepValue");
            if (param != null)
            {
                // Here the assignment happens only when parsing succeeds. For example, "250" sets
                // 250, but "x" leaves StepControllerStepValue unchanged; the 300 is never applied
                // because TryParse overwrites it.
                int i = 300;
                if (int.TryParse(param.Value, out i)) GlobalParam.Instance.StepControllerStepValue = i;
            }
            // The object is reset to a fresh default before the stored copy is read, so a missing
            // record, an empty value or a failed cast all leave the default in place.
            GlobalParam.Instance.MyEnvironmentMonitorParameter = new MyEnvironmentMonitorParameter();
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "EnvironmentDevice", "MyEnvironmentMonitorParameter");

            if (param != null && !string.IsNullOrEmpty(param.Value))
            {
                // The stored value is Base64 text of a binary-serialized
                // MyEnvironmentMonitorParameter, the same form SaveMySettings produces. Text that
                // is not valid Base64 makes Convert.FromBase64String throw FormatException out of
                // this method.
                MyEnvironmentMonitorParameter myEnvironmentMonitorParameter = SerializerFactory.BinaryDeserialize(typeof(MyEnvironmentMonitorParameter), Convert.FromBase64String(param.Value)) as MyEnvironmentMonitorParameter;
                if (myEnvironmentMonitorParameter != null) GlobalParam.Instance.MyEnvironmentMonitorParameter = myEnvironmentMonitorParameter;
            }
            // This key lives in the "PressureMultiplexSwitch" section rather than "Global", and
            // SaveMySettings writes it back to that same section.
            param = sys.GetValue(TestConfigurationGlobal.ClientID, "CalSettings", "PressureMultiplexSwitch", "BELLEMEXDelayBeforeCollecting");
            if (param != null)
            {
                int i = 0;
                int.TryParse(param.Value, out i);
                GlobalParam.Instance.BELLEMEXDelayBeforeCollecting = i;
            }

            // INI flags use one of two patterns. Default-off flags such as this one become true
            // only when the value is exactly "1". Default-on flags, like the next one, become
            // false only when the value is exactly "0".
            GlobalParam.Instance.EnabledExcelPreview = false;
            string excelCertPreviewMode = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "CertPreviewMode");
            if (excelCertPreviewMode.Equals("1")) GlobalParam.Instance.EnabledExcelPreview = true;

            GlobalParam.Instance.EnabledAsposePreview = true;
            string aspose = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledAsposePreview");
            if (aspose.Equals("0")) GlobalParam.Instance.EnabledAsposePreview = false;



            GlobalParam.Instance.EnabledAsposePrinting = false;
            string enabledAsposePrinting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Printing", "EnabledAsposePrinting");
            if (enabledAsposePrinting.Equals("1")) GlobalParam.Instance.EnabledAsposePrinting = true;

            // Enum.TryParse accepts an enum member name or a numeric string and is case-sensitive
            // by default. An unrecognised name keeps Default. SaveMySettings writes the member
            // name with Enum.GetName, so a round trip reproduces the same value.
            GlobalParam.Instance.ExcelFileReadComponentType = ExcelComponentType.Default;
            string excelFileReadComponentType = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "ExcelFileReadComponentType");
            ExcelComponentType type;
            if(Enum.TryParse<ExcelComponentType>(excelFileReadComponentType, out type))
            {
                GlobalParam.Instance.ExcelFileReadComponentType = type;
            }

            GlobalParam.Instance.IsChainPrintLabel = false;
            string isChainPrint = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint");
            if (isChainPrint.Equals("1")) GlobalParam.Instance.IsChainPrintLabel = true;

            GlobalParam.Instance.IsHideManualCutTip = false;
            string manualCutTip = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHideManualCutTip");
            if (manualCutTip.Equals("1")) GlobalParam.Instance.IsHideManualCutTip = true;


            GlobalParam.Instance.IsOpenCertificateAfterExport = false;
            string isopenCertificateAfterExport = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "IsOpenCertificateAfterExport");
            if (isopenCertificateAfterExport.Equals("1")) GlobalParam.Instance.IsOpenCertificateAfterExport = true;

            GlobalParam.Instance.IsPromptDiskSpaceNotEnough = true;
            string isPromptDiskSpaceNotEnough = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "IsPromptDiskSpaceNotEnough");
            if (isPromptDiskSpaceNotEnough.Equals("0")) GlobalParam.Instance.IsPromptDiskSpaceNotEnough = false;

            // The default of 14 stays unless the INI text parses as an integer; "30" gives 30,
            // while an empty or non-numeric value keeps 14.
            GlobalParam.Instance.TemperatureLogAutoCleanInterval = 14;
            string temperatureLogAutoCleanInterval = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "TemperatureLogAutoCleanInterval");
            int temperatureLogAutoCleanIntervalResult;
            if(int.TryParse(temperatureLogAutoCleanInterval, out temperatureLogAutoCleanIntervalResult)) GlobalParam.Instance.TemperatureLogAutoCleanInterval = temperatureLogAutoCleanIntervalResult;

            // Without a non-empty INI override, screenshots go to an "ACal" subfolder of the
            // current user's Pictures folder.
            GlobalParam.Instance.ScreenshotFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "ACal");
            string screenshotFolder = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageSavingFolder");
            if (!string.IsNullOrEmpty(screenshotFolder))
            {
                GlobalParam.Instance.ScreenshotFolder = screenshotFolder;
            }

            // An empty or missing value keeps false; any non-empty value other than "1" also gives
            // false.
            GlobalParam.Instance.EnableEnvironmentDevice=false;
            string environmentDevice = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "EnvironmentDevice", "EnableEnvironmentDevice");
            if (!string.IsNullOrEmpty(environmentDevice))
            {
                GlobalParam.Instance.EnableEnvironmentDevice = environmentDevice.Equals("1") ? true : false;
            }

            // Both upload flags are read independently, and each one is true only when its INI
            // value is "1".
            GlobalParam.Instance.AutoUploadCalData = false;
            string autoUploadCalData = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData");
            if(autoUploadCalData.Equals("1")) GlobalParam.Instance.AutoUploadCalData = true;
            GlobalParam.Instance.OnlyAutoUploadCalPassData = false;
            string onlyAutoUploadCalPassData = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData");
            if (onlyAutoUploadCalPassData.Equals("1")) GlobalParam.Instance.OnlyAutoUploadCalPassData = true;

            GlobalParam.Instance.IsSaveStationUUT = false;
            string isSaveStationUUT = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "IsSaveStationUUT");
            if (isSaveStationUUT.Equals("1")) GlobalParam.Instance.IsSaveStationUUT = true;

            // OrderNumber is kept when the value is empty or not an integer. If it is an integer,
            // it is matched against TypeID in GetStationScannerDataTypeList.
            GlobalParam.Instance.StationScannerDataType = StationScannerDataType.OrderNumber;
            string stationScannerDataType = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerDataType");
            if(!string.IsNullOrEmpty(stationScannerDataType))
            {
                int scannerDataType;
                if (int.TryParse(stationScannerDataType, out scannerDataType))
                {
                    // When no entry has that TypeID, FirstOrDefault yields the type's default, and
                    // that result still replaces OrderNumber.
                    StationScannerDataType dataType = StationScannerDataType.GetStationScannerDataTypeList().FirstOrDefault(m => m.TypeID == scannerDataType);
                    GlobalParam.Instance.StationScannerDataType = dataType;
                }
            }


            // This uses the same lookup as the scanner data type. An integer ID is matched to
            // GetAllScannerSoftModuleType by TypeID, and an unmatched ID replaces UUTManagement
            // with FirstOrDefault's default.
            GlobalParam.Instance.StationScannerResultSource = ScannerSoftModuleType.UUTManagement;            
            string stationScannerResultSource = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerResultSource");
            if (!string.IsNullOrEmpty(stationScannerResultSource))
            {
                int scannerResultSource;
                if (int.TryParse(stationScannerResultSource, out scannerResultSource))
                {
                    ScannerSoftModuleType resultSourceType = ScannerSoftModuleType.GetAllScannerSoftModuleType().FirstOrDefault(m => m.TypeID == scannerResultSource);
                    GlobalParam.Instance.StationScannerResultSource = resultSourceType;
                }
            }
            // The scanned-prompt sound is on by default. The two calibration-finish sounds, for
            // pass and unpass results, are off unless set to "1".
            GlobalParam.Instance.EnabledScannedPromptSound = true;
            string enabledScannedPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledScannedPromptSound");
            if (enabledScannedPromptSound.Equals("0")) GlobalParam.Instance.EnabledScannedPromptSound = false;

            GlobalParam.Instance.EnableStationCalFinishPassPromptSound = false;
            string enableStationCalFinishPassPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishPassPromptSound");
            if (enableStationCalFinishPassPromptSound.Equals("1")) GlobalParam.Instance.EnableStationCalFinishPassPromptSound = true;

            GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = false;
            string enableStationCalFinishUnPassPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishUnPassPromptSound");
            if (enableStationCalFinishUnPassPromptSound.Equals("1")) GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = true;


            // The camera options below follow the same default-then-override pattern. Only the
            // image folder among the camera keys is written back by SaveMySettings.
            GlobalParam.Instance.AutomaticSynchronizationEnabled = true;
            string automaticSynchronizationEnabled = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutomaticSynchronizationEnabled");
            if (automaticSynchronizationEnabled.Equals("0")) GlobalParam.Instance.AutomaticSynchronizationEnabled = false;


            GlobalParam.Instance.IsShowManualSynchronization = false;
            string isShowManualSynchronization = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsShowManualSynchronization");
            if (isShowManualSynchronization.Equals("1")) GlobalParam.Instance.IsShowManualSynchronization = true;

            GlobalParam.Instance.IsAutoGenerateModel = true;
            string isAutoGenerateModel = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsAutoGenerateModel");
            if (isAutoGenerateModel.Equals("0")) GlobalParam.Instance.IsAutoGenerateModel = false;


            GlobalParam.Instance.AutoStandbyEnabled = true;
            string autoStandbyEnabled = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyEnabled");
            if (autoStandbyEnabled.Equals("0")) GlobalParam.Instance.AutoStandbyEnabled = false;

            // The standby waiting time defaults to 15 and changes only when the INI text parses as
            // an integer.
            GlobalParam.Instance.AutoStandbyWaitingTime = 15;
            string autoStandbyWaitingTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyWaitingTime");
            int value;
            if (int.TryParse(autoStandbyWaitingTime, out value)) GlobalParam.Instance.AutoStandbyWaitingTime = value;


            // All calibration and station-move shortcut keys are enabled by default, and each one
            // is disabled only by an exact "0".
            GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = true;
            string isEnableStartCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStartCalibrationShortcutKey");
            if (isEnableStartCalibrationShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = false;

            GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = true;
            string isEnableStopCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStopCalibrationShortcutKey");
            if (isEnableStopCalibrationShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = false;

            GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = true;
            string isEnablePauseCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnablePauseCalibrationShortcutKey");
            if (isEnablePauseCalibrationShortcutKey.Equals("0")) GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = false;

            GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = true;
            string isEnableStationMoveRightShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveRightShortcutKey");
            if (isEnableStationMoveRightShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = false;

            GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = true;
            string isEnableStationMoveLeftShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveLeftShortcutKey");
            if (isEnableStationMoveLeftShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = false;

            GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = true;
            string isEnableStationMoveDownShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveDownShortcutKey");
            if (isEnableStationMoveDownShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = false;

            GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = true;
            string isEnableStationMoveUpShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveUpShortcutKey");
            if (isEnableStationMoveUpShortcutKey.Equals("0")) GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = false;

			// Paging settings are loaded by PagingConfigManager itself, after every GlobalParam
			// field has been assigned.
			PagingConfigManager.Instance.LoadFromIni();

            return true;
        }

        /// <summary>
        /// Returns false only when serializing or saving the environment monitor parameter throws.
        /// Failures in the earlier INI writes or SetValue calls are not caught and propagate.
        /// Several keys read by LoadMySettings are not written here, including the station scanner
        /// settings, sounds, shortcut keys and most camera settings.
        /// </summary>
        public static bool SaveMySettings()
        {
            // Booleans are written as "1" or "0". These match the exact-string checks in
            // LoadMySettings, so each flag keeps its value across a save and load.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "CertPreviewMode", GlobalParam.Instance.EnabledExcelPreview ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledAsposePreview", GlobalParam.Instance.EnabledAsposePreview ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Printing", "EnabledAsposePrinting", GlobalParam.Instance.EnabledAsposePrinting ? "1" : "0");
            // The enum is written by name, which Enum.TryParse in LoadMySettings accepts.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "ExcelFileReadComponentType", Enum.GetName(typeof(ExcelComponentType), GlobalParam.Instance.ExcelFileReadComponentType));
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint", GlobalParam.Instance.IsChainPrintLabel ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHideManualCutTip", GlobalParam.Instance.IsHideManualCutTip ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "IsOpenCertificateAfterExport", GlobalParam.Instance.IsOpenCertificateAfterExport ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData", GlobalParam.Instance.AutoUploadCalData ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData", GlobalParam.Instance.OnlyAutoUploadCalPassData ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "IsPromptDiskSpaceNotEnough", GlobalParam.Instance.IsPromptDiskSpaceNotEnough ? "1" : "0");
            // The interval is written with ToString, so LoadMySettings reads it back with
            // int.TryParse.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "TemperatureLogAutoCleanInterval", GlobalParam.Instance.TemperatureLogAutoCleanInterval.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageSavingFolder", GlobalParam.Instance.ScreenshotFolder);

            // The environment-device flag is written through the separate helper, so this INI key
            // is saved before any SystemSet record.
            SaveEnableEnvironmentDevice();
            SystemSetDAO sys = new SystemSetDAO(TestConfigurationGlobal.ClientID);
            // SetValue takes its arguments as (client, "CalSettings", key, section), the key
            // before the section. This is the reverse of GetValue's order in LoadMySettings, and
            // the two must still name the same section and key for the values to round-trip.
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "DelayAfterStablity", "Global", GlobalParam.Instance.DelayAfterStablity.ToString());
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "ExerciseDelayAfterStablity", "Global", GlobalParam.Instance.ExerciseDelayAfterStablity.ToString());
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "IsAddManualControlPressureDiff", "Global", GlobalParam.Instance.IsAddManualControlPressureDiff ? "1" : "0");
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "IsAutoBackToPressureControlValuePanel", "Global", GlobalParam.Instance.IsAutoBackToPressureControlValuePanel ? "1" : "0");
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "WorkMode", "Global", GlobalParam.Instance.WorkMode.ToString());
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "StepControllerStepValue", "Global", GlobalParam.Instance.StepControllerStepValue.ToString());
            sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "BELLEMEXDelayBeforeCollecting", "PressureMultiplexSwitch", GlobalParam.Instance.BELLEMEXDelayBeforeCollecting.ToString());

            try
            {
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the serialized data. The Base64 text encodes that array as it is, and
                // LoadMySettings decodes and deserializes it from the start.
                MemoryStream ms = SerializerFactory.BinarySerialize(GlobalParam.Instance.MyEnvironmentMonitorParameter);
                String parameter = Convert.ToBase64String(ms.GetBuffer());
                sys.SetValue(TestConfigurationGlobal.ClientID, "CalSettings", "MyEnvironmentMonitorParameter", "EnvironmentDevice", parameter);
                // Save runs only after every SetValue above. If serialization throws, Save is
                // skipped and the method returns false.
                sys.Save();
                return true;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// 单独保存 EnableEnvironmentDevice
        /// </summary>
        public static bool SaveEnableEnvironmentDevice()
        {
            // Writes just this one INI flag, as "1" or "0", without touching the SystemSet store.
            // SaveMySettings also calls it, and it always returns true when the write does not
            // throw.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "EnvironmentDevice", "EnableEnvironmentDevice", GlobalParam.Instance.EnableEnvironmentDevice ? "1" : "0");
            return true;
        }
    }
}
