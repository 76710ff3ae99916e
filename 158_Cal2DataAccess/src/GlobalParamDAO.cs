/*
 * Reads the system parameter settings into the GlobalParam singleton by calling a series of
 * loaders in turn. The certificate and label print settings are not read here but are wrapped in
 * Lazy objects. LoadCalibrationSettings builds one SystemSetDAO for the "CalSettings" section and
 * passes it to two loaders.
 */
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.LabelComponent.PrintSettings;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        /// <summary>
        /// 所有系統參數設定值讀取
        /// </summary>
        public static void LoadSettings()
        {
            LoadCalibrationSettings();
            LoadIndustryStandardSettings();
            LoadMySettings();
            LoadSimpleQRContentSetting();
            LoadRecordUpdateSettings();
            LoadCertUpdateSettings();
            LoadCalPlaceSetting();
            LoadSelectTemplateSetting();
            LoadCertResultSetting();
            LoadDBConfigProtectedSetting();
            // Unlike the other loaders, this one returns its result, which is assigned to the
            // singleton here.
            GlobalParam.Instance.PasswordSecurity = LoadPasswordSecurity();
            // The file path is resolved and read only when Value is first accessed, not during
            // LoadSettings.
            GlobalParam.Instance.LazyCertificatePrintSettings = new Lazy<PrintSettingsBase>(() =>
            {
                return LoadPrintSettings(Cal2FileSystem.Instance.CertificatePrintSettingsPath);
            });
            GlobalParam.Instance.LazyLabelPrintSettings = new Lazy<PrintSettingsBase>(() =>
            {
                return LoadPrintSettings(Cal2FileSystem.Instance.LabelPrintSettingsPath);
            });
        }
        /// <summary>
        /// 讀取校正參數設定
        /// </summary>
        public static void LoadCalibrationSettings()
        {
            // The same DAO instance is handed to both the calibration and system policy loaders.
            var dao = new SystemSetDAO("", "CalSettings");
            LoadCalibrationSettings(dao);
            LoadSystemPolicy(dao);
        }
    }
}
