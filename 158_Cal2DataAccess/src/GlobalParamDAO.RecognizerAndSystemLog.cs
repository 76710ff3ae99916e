/*
 * Moves settings between the shared GlobalParam.Instance object and key/value storage reached
 * through SystemSetDAO, keyed by product version, a settings file name ("CalSettings" or
 * "CertTempsSettings"), a section and a key. The save methods turn each setting into text and
 * write it under a gauge-type or "Global" section: booleans become "1"/"0", doubles go through
 * DoubleToICString, enums are stored by member name and lists are joined with ':'. The load
 * methods read values back and put defaults in place when an entry is missing or unreadable.
 * SetValue takes the key before the section while GetValue takes the section before the key, so an
 * entry written here is read with those two arguments swapped. GlobalParam.Instance is the state
 * every method shares, and the loaders change it in place.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        /// <summary>
        /// 保存数字压力表稳定性设置
        /// </summary>
        /// <returns>是否保存成功</returns>
        public static bool SaveDigitalPressureGaugeStabilityProfile(SystemSetDAO dao = null)
        {
            // needSave records whether this method created the DAO itself. When the caller passes
            // its own DAO, the values are only staged in it and nothing is written here, so the
            // caller has to call Save and one Save can cover values staged elsewhere too.
            bool needSave = false;

            //如果没有默认对象，新建一个
            if (dao == null)
            {
                //设置标志
                needSave = true;
                // The new DAO targets the "CalSettings" file for the running product version, the
                // same file SaveINTELRConfig writes and LoadSystemLog reads.
                dao = new SystemSetDAO(SystemConfigReader.ProductVersion, "CalSettings");
            }

            // The key names are written exactly as they stand, spelling included, so any code
            // reading them back must use the identical strings.
            dao.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "DigitalStabliltyIsStandardTestMethod", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod ? "1" : "0");//计算稳定性选中项设置
            // The stored key says "Under" while the property says "Below"; the key text, not the
            // property name, is what a reader has to look up.
            dao.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsCheckStabilityUnderZeroPointZeroFive", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive ? "1" : "0");
            // The two note strings are written as they are, with no blank check, unlike the vacuum
            // remarks in SaveINTELRConfig, which fall back to language text.
            dao.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "StabilityNoteFirst", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst);//校准定度稳定性测试读数值备注
            dao.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "StabilityNoteAdjusted", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted);//修正定度稳定性测量值备注

            //如果是新对象，写文件
            if (needSave)
            {
                // Only a DAO created here is saved, and its Save result becomes the return value;
                // with a caller's DAO the method returns true because it attempted no write.
                return dao.Save();
            }
            else return true;
        }

        /// <summary>
        /// 保存仪表识别器出厂设置
        /// </summary>
        /// <returns>是否保存成功</returns>
        public static bool SaveINTELRConfig()
        {
            // A new DAO is built on every call, so this method saves on its own and cannot share a
            // batch with values staged in another DAO.
            SystemSetDAO settings = new SystemSetDAO(SystemConfigReader.ProductVersion, "CalSettings");

            #region 保存配置
            //指针式压力表
            if (GlobalParam.Instance.DialPressureGauge != null)
            {
                // Each gauge type reuses the same key names (SetPointNumber, WordsOfCertificate,
                // CustomAccuracyList and so on), and only the section name, here
                // "DialPressureGauge", keeps them apart. SetPointNumber uses plain ToString,
                // whereas the doubles further down go through DoubleToICString.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "SetPointNumber", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.SetPointNumber.ToString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "WordsOfCertificate", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.WordsOfCertificate);//证书上列行文字
                // The custom accuracy list is flattened into a single entry, with the items
                // separated by ':'.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CustomAccuracyList", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));//精度等级设置
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "DefaultAccuracy", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy.ToString());//精度等级默认值
                //仪表识别默认预估示值误差设置项
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "EstimatedAccuracy", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                // The recognizer's enabled flag and its estimated accuracy are separate keys, so
                // the accuracy value is still stored while the flag is "0".
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracyEnabled", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracy", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
                // Enum.GetName stores the member name rather than the numeric value, so renaming a
                // CalculationMethod member changes what gets written. For a value that matches no
                // defined member, GetName returns null.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethod", "DialPressureGauge", Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.DialPressureGauge.CalculationMethod));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethodAboutNotTappedValue", "DialPressureGauge", Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue));
                // The rounding mode is saved by its ID, not by name or position.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "ToleranceDecimalDigitsRoundingOffMode", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode.ID);
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "EnableScaleMultiplier", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier ? "1" : "0");
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "ZeroPointDisplayAsText", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText ? "1" : "0");
                // The four zero-point remarks cover the HasShotpin/NoShotpin and Pass/Fail
                // combinations, and each is written without a blank check.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "HasShotpinZeroPointPassRemark", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark);
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "HasShotpinZeroPointFailRemark", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark);
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "NoShotpinZeroPointPassRemark", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark);
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "NoShotpinZeroPointFailRemark", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark);
                // 指针式真空压力表
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsEnableVacuumDirectionCheck", "DialPressureGauge", GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck ? "1" : "0");
                // Both vacuum numbers pass through the Normalize helpers before formatting, so the
                // file holds the normalized value. This method does not write that value back to
                // GlobalParam.Instance.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "VacuumDirectionCheckPositiveUpperLimitThreshold", "DialPressureGauge", NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold).DoubleToICString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "VacuumDirectionCheckControlPressure", "DialPressureGauge", NormalizeVacuumDirectionCheckControlPressure(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure).DoubleToICString());
                // A null or whitespace-only remark is replaced by the text for the given language
                // key, so this entry is written with that text rather than left empty.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "VacuumDirectionCheckPassRemark", "DialPressureGauge", GetDefaultTextIfNullOrWhiteSpace(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark, "LANG_MODULE_DATACENTER_POINTTOWARDSVACUUM"));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "VacuumDirectionCheckFailRemark", "DialPressureGauge", GetDefaultTextIfNullOrWhiteSpace(GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark, "LANG_MODULE_DATACENTER_NOTPOINTTOWARDSVACUUM"));
            }
            else
            {
                // A missing dial gauge object only triggers an information box. The method
                // continues with the other gauge types and the global flags and still saves them.
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_DIAL_PRESSURE_GAUGE_INFORMATION_NOT_SAVE");
            }

            //精密指针式压力表
            if (GlobalParam.Instance.PrecisionPressureGauge != null)
            {
                // The precision gauge follows the dial gauge pattern, but it has no vacuum or
                // zero-point remark keys.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "SetPointNumber", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber.ToString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "WordsOfCertificate", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate);//证书上列行文字
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));//精度等级设置
                // The precision gauge has a second accuracy set, Accuracy_300, stored under the
                // same key names with a "_300" suffix next to the main set.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CustomAccuracyList_300", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.CustomAccuracyList.ToArray().JoinWithIC(":"));//精度等级300设置
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "DefaultAccuracy", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy.ToString());//精度等级默认值
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "DefaultAccuracy_300", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy.ToString());//精度等级300默认值
                //仪表识别默认预估示值误差设置项
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "EstimatedAccuracy", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethod", "PrecisionPressureGauge", Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethodAboutNotTappedValue", "PrecisionPressureGauge", Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracyEnabled", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracy", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_PRECISE_DIAL_PRESSURE_GAUGE_INFORMATION_NOT_SAVE");
            }

            //机车压力表
            if (GlobalParam.Instance.LocomotivePressureGauge != null)
            {
                // The locomotive section writes the same keys as the precision gauge, without the
                // "_300" set.
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "SetPointNumber", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber.ToString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "WordsOfCertificate", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate);//证书上列行文字
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CustomAccuracyList", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));//精度等级设置
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "DefaultAccuracy", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy.ToString());//精度等级默认值
                //仪表识别默认预估示值误差设置项
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "EstimatedAccuracy", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy.DoubleToICString());
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethod", "LocomotivePressureGauge", Enum.GetName(typeof(CalculationMethod), GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "CalculationMethodAboutNotTappedValue", "LocomotivePressureGauge", Enum.GetName(typeof(CalculationMethodAboutNotTappedReadingError), GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue));
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracyEnabled", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled ? "1" : "0");
                settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerEstimatedAccuracy", "LocomotivePressureGauge", GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy.DoubleToICString());
            }
            else
            {
                ACalMessageBox.ShowInfo("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_LOCOMOTIVEPRESSUREGAUGE_INFORMATION_NOT_SAVE");
            }

            // These recognizer flags go to the "Global" section and are written whether or not any
            // gauge object above was null.
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsSaveRecognizeImage", "Global", GlobalParam.Instance.IsSaveRecognizeImage ? "1" : "0");
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsShowRecognizeImage", "Global", GlobalParam.Instance.IsShowRecognizeImage ? "1" : "0");
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsAutoRecognizeDutInfoEnabled", "Global", GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled ? "1" : "0");
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsPromptAfterAutoRecognize", "Global", GlobalParam.Instance.IsPromptAfterAutoRecognize ? "1" : "0");
            // RecognizerDutInfoFieldConfigHelper collapses the field configurations into one
            // string, and that text is all the storage sees.
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "RecognizerDutInfoFieldConfigs", "Global", RecognizerDutInfoFieldConfigHelper.SerializeRecognizerDutInfoFieldConfigs(GlobalParam.Instance.RecognizerDutInfoFieldConfigs));
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "AutoIdentifyDialInfoOnDeviceChange", "Global", GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange ? "1" : "0");
            settings.SetValue(SystemConfigReader.ProductVersion, "CalSettings", "IsUseDefaultWhenAccuracyMissing", "Global", GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing ? "1" : "0");

            #endregion 保存配置

            // The result of Save is not used here; the method returns true after the call.
            settings.Save();

            return true;
        }

        /// <summary>
        /// 加载系统日志设置
        /// </summary>
        /// <param name="dao">系统设置Dao</param>
        /// <returns>true:加载成功 false:失败</returns>
        public static bool LoadSystemLog(SystemSetDAO dao = null)
        {
            // If no DAO is supplied, a new one for the "CalSettings" file is created; a supplied
            // DAO is used as it is.
            if (dao == null)
            {
                dao = new SystemSetDAO(SystemConfigReader.ProductVersion, "CalSettings");
            }

            SystemSet systemSet;
            // When closing the event log is not allowed, recording is forced on and the stored
            // IsRecord entry is never read. Otherwise recording starts off, and only a stored
            // value of exactly "1" turns it on; "0", any other text or a missing entry leaves it
            // off.
            if (GlobalParam.Instance.AllowCloseEventLog == false)
            {
                GlobalParam.Instance.IsRecordSystemLog = true;
            }
            else
            {
                GlobalParam.Instance.IsRecordSystemLog = false;
                systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "IsRecord");
                if (systemSet != null && systemSet.Value.Equals("1"))
                {
                    GlobalParam.Instance.IsRecordSystemLog = true;
                }
            }


            // Unlike IsRecord, IsAutoCleanSystemLog is only ever set to true here. A missing entry
            // or a value other than "1" leaves whatever the property held before this call.
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "IsAutoClean");
            if (systemSet != null && systemSet.Value.Equals("1"))
            {
                GlobalParam.Instance.IsAutoCleanSystemLog = true;
            }

            // The interval starts at 1 and is replaced only by a value int.TryParse accepts. For
            // example, "6" gives 6, while "six" or a missing entry keeps 1. There is no range
            // check, so "0" or "-3" is taken as it is.
            GlobalParam.Instance.AutoCleanInternal = 1;
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "AutoCleanInternal");
            if (systemSet != null)
            {
                int value;
                if (int.TryParse(systemSet.Value, out value)) GlobalParam.Instance.AutoCleanInternal = value;
            }

            // The date type defaults to Year. A parseable integer is passed to
            // CalibrationIntervalDateType.Parse, while text that does not parse keeps Year.
            GlobalParam.Instance.AutoCleanDateType = CalibrationIntervalDateType.Year;
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "AutoCleanDateType");
            if (systemSet != null)
            {
                int value;
                if (int.TryParse(systemSet.Value, out value)) GlobalParam.Instance.AutoCleanDateType = CalibrationIntervalDateType.Parse(value);
            }

            // Protection is set in both branches, so any value other than "1", or a missing entry,
            // turns it off rather than keeping an earlier value.
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "IsSystemLogProtectEnabled");
            if (systemSet != null && systemSet.Value.Equals("1"))
            {
                GlobalParam.Instance.IsSystemLogProtectEnabled = true;
            }
            else
            {
                GlobalParam.Instance.IsSystemLogProtectEnabled = false;
            }

            // The password starts empty and is replaced only by a non-empty stored value, taken as
            // it is.
            GlobalParam.Instance.SystemLogProtectPassWord = string.Empty;
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CalSettings", "Global", "SystemLogProtectPassWord");
            if (systemSet != null && !string.IsNullOrEmpty(systemSet.Value))
            {
                GlobalParam.Instance.SystemLogProtectPassWord = systemSet.Value;
            }

            // Every path returns true; missing or unreadable entries are absorbed by the defaults
            // set above.
            return true;
        }

        public static void LoadCertTempsSettings()
        {
            // Template settings live in their own "CertTempsSettings" file, under a "Templates"
            // section, separate from the CalSettings values.
            SystemSetDAO dao = new SystemSetDAO(SystemConfigReader.ProductVersion, "CertTempsSettings");
            SystemSet systemSet = null;

            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "Templates", "StorageMode");
            // If the entry exists but is not an integer, int.TryParse sets mode to 0, so the
            // storage mode becomes 0. If the entry is missing, TemplateStorageMode keeps its
            // previous value.
            var mode = 0;
            if (systemSet != null)
            {
                int.TryParse(systemSet.Value, out mode);
                GlobalParam.Instance.TemplateStorageMode = mode;
            }

            // Each network entry is copied only when present: a missing entry keeps the old value,
            // while an entry stored as empty text overwrites it with empty text.
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "Templates", "NetWarePath");
            if (systemSet != null)
            {
                GlobalParam.Instance.PressureTemplatesCustomPath = systemSet.Value;
            }
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "Templates", "NetWareUserName");
            if (systemSet != null)
            {
                GlobalParam.Instance.TemplateNetWareUserName = systemSet.Value;
            }
            systemSet = dao.GetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "Templates", "NetWarePassword");
            if (systemSet != null)
            {
                GlobalParam.Instance.TemplateNetWarePassword = systemSet.Value;
            }
        }

        public static bool SaveCertTempsSettings()
        {
            SystemSetDAO dao = new SystemSetDAO(SystemConfigReader.ProductVersion, "CertTempsSettings");
            // The storage mode is always written, using the key-then-section order that
            // LoadCertTempsSettings reads back as section "Templates", key "StorageMode".
            dao.SetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "StorageMode", "Templates", GlobalParam.Instance.TemplateStorageMode.ToString());
            // The path and credentials are written only when the mode is non-zero; with mode 0,
            // this call does not write those three entries.
            if (GlobalParam.Instance.TemplateStorageMode != 0)
            {
                dao.SetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "NetWarePath", "Templates", GlobalParam.Instance.PressureTemplatesCustomPath);
                dao.SetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "NetWareUserName", "Templates", GlobalParam.Instance.TemplateNetWareUserName);
                dao.SetValue(SystemConfigReader.ProductVersion, "CertTempsSettings", "NetWarePassword", "Templates", GlobalParam.Instance.TemplateNetWarePassword);
            }
            // Unlike SaveINTELRConfig, this method returns the Save result to the caller.
            return dao.Save();
        }
    }
}
