/*
 * Moves certificate, record, industry-standard, barcode, calibration-item and task settings
 * between SystemSet configuration rows and the shared GlobalParam.Instance object. Each Load
 * method looks up rows by client ID, type, group and key through a SystemSetDAO, converts the text
 * and assigns GlobalParam properties. Each Save method reads those properties back, passes them to
 * SetValue and returns what a single Save call reports. Save methods write whatever GlobalParam
 * currently holds, so running one before its Load replaces stored rows with in-memory values.
 * Calibration-item choices are kept as one XML string per UUT configuration, and two permission
 * checks read GlobalParam flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml;
using Cal2.DomainModel;
using System.Data.SqlClient;
using System.Data;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    { 
        /// <summary>
        /// SystemSet type for the certificate settings; the record backup server type and SMB keys
        /// are also stored under this type, in the "Record" group.
        /// </summary>
        private const string SYS_TYPE_CERT_UPDATE_SETTINGS = "CertUpdateSettings";
        /// <summary>
        /// SystemSet type for the record settings, except the backup server type and SMB keys,
        /// which are stored under the certificate type.
        /// </summary>
        private const string SYS_TYPE_RECORD_UPDATE_SETTINGS = "RecordUpdateSettings";
        #region 证书服务器参数

        /// <summary>
        /// 从数据库加载证书服务器的设置
        /// </summary>
        public static void LoadCertUpdateSettings()
        {
            // Reads each certificate setting from the "Certificate" group one key at a time. A
            // missing row leaves the GlobalParam property as it was, except where a default is
            // assigned first, so a new key must follow one of the two patterns on purpose.
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            SystemSet systemSet = null;

            // Reset before the lookup so a missing or non-numeric value means not custom; only a
            // stored "1" turns it on, e.g. "1" gives true while "2" or "yes" gives false.
            GlobalParam.Instance.IsCustomCertificateServer = false;
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "IsCustomCertificateServer");
            if (systemSet != null)
            {
                int v = 0;
                if (int.TryParse(systemSet.Value, out v))
                {
                    GlobalParam.Instance.IsCustomCertificateServer = (v == 1);
                }
            }

            // Cleared first so a missing row yields an empty address rather than one left over
            // from an earlier load.
            GlobalParam.Instance.CustomCertificateServerAddress = string.Empty;
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "CustomCertificateServerAddress");
            if (systemSet != null)
            {
                GlobalParam.Instance.CustomCertificateServerAddress = systemSet.Value;
            }

            // Stored inverted: "0" means auto-update on and "1" means off, matching
            // SaveCertUpdateSettings. Non-numeric text leaves v at 0 after TryParse and so turns
            // it on; a missing row keeps the current value.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "IsAutoUpdate");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.CertificateIsAutoUpdate = (v == 0);
            }

            // Stored inverted like IsAutoUpdate, but a missing row defaults the property to true
            // instead of keeping the current value.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "IsAutoUploadCertificateAfterGenerate");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate = (v == 0);
            }
            else
            {
                GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate = true;
            }
            // The file-name parts below are copied as raw strings; a missing row keeps the
            // previous value.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FileNamePrefix");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNamePrefix = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SerialNumberOne");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameSerialNumberOne = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SerialNumberTwo");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameSerialNumberTwo = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SerialNumberThree");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameSerialNumberThree = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FileNameSuffix");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameSuffix = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FieldSeparator");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameFieldSeparator = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "DateTimeFormatString");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateFileNameDateTimeFormatString = systemSet.Value;
            }
            // Folder mode numbers; text that does not parse becomes 0, because TryParse writes 0
            // to v on failure.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FolderNameOne");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.CertificateFolderModeOne = v;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FolderNameTwo");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.CertificateFolderModeTwo = v;
            }
            // A non-numeric stored value gives 0 here, since TryParse writes 0 to v when it fails
            // and the -1 start value is replaced.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "FileFormatIndex");
            if (systemSet != null)
            {
                int v = -1;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.CertificateBackupFormatIndex = v;
            }
            //轻易不要调整字符串TypeID 查询数据库写到配置表中的记录
            GlobalParam.Instance.CertificateBackupServerType = DocumentBackupServerType.ACalServer.TypeID;
            // The default assigned above stays unless the stored text parses as an integer, e.g.
            // "abc" keeps ACalServer's TypeID while "2" stores 2.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "ServerType");
            if (systemSet != null)
            {
                int serverType;
                if (int.TryParse(systemSet.Value, out serverType))
                {
                    GlobalParam.Instance.CertificateBackupServerType = serverType;
                }
            }
            // SMB address, user ID and password are copied as stored; missing rows keep the
            // current values.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SMBAddress");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateBackupSMBAddress = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SMBUserID");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateBackupSMBUserID = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Certificate", "SMBPassword");
            if (systemSet != null)
            {
                GlobalParam.Instance.CertificateBackupSMBPassword = systemSet.Value;
            }
        }

        /// <summary>
        /// 保存证书服务器的设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveCertUpdateSettings()
        {
            // Writes every certificate setting back under the "Certificate" group. SetValue takes
            // the key before the group, the reverse of the GetValue calls in
            // LoadCertUpdateSettings, so a new key must follow each method's own argument order.
            SystemSetDAO systemSetDAO = new SystemSetDAO();

            // Stored as "1" or "0", read back with the v == 1 test.
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "IsCustomCertificateServer", "Certificate", (GlobalParam.Instance.IsCustomCertificateServer ? 1 : 0).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "CustomCertificateServerAddress", "Certificate", GlobalParam.Instance.CustomCertificateServerAddress);
            // Both auto flags are written inverted (true becomes "0") to match the v == 0 test in
            // the loader; flipping only one side would invert the setting on the next load.
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "IsAutoUpdate", "Certificate", (GlobalParam.Instance.CertificateIsAutoUpdate ? 0 : 1).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "IsAutoUploadCertificateAfterGenerate", "Certificate", (GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate ? 0 : 1).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FileNamePrefix", "Certificate", GlobalParam.Instance.CertificateFileNamePrefix);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SerialNumberOne", "Certificate", GlobalParam.Instance.CertificateFileNameSerialNumberOne);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SerialNumberTwo", "Certificate", GlobalParam.Instance.CertificateFileNameSerialNumberTwo);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SerialNumberThree", "Certificate", GlobalParam.Instance.CertificateFileNameSerialNumberThree);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FileNameSuffix", "Certificate", GlobalParam.Instance.CertificateFileNameSuffix);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FieldSeparator", "Certificate", GlobalParam.Instance.CertificateFileNameFieldSeparator);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "DateTimeFormatString", "Certificate", GlobalParam.Instance.CertificateFileNameDateTimeFormatString);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FolderNameOne", "Certificate", GlobalParam.Instance.CertificateFolderModeOne.ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FolderNameTwo", "Certificate", GlobalParam.Instance.CertificateFolderModeTwo.ToString());
            // Folder modes and format index are written with int.ToString, which the loader parses
            // back with int.TryParse.
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "FileFormatIndex", "Certificate", GlobalParam.Instance.CertificateBackupFormatIndex.ToString());
            //备份机制 新建方案
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "ServerType", "Certificate", GlobalParam.Instance.CertificateBackupServerType.ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBAddress", "Certificate", GlobalParam.Instance.CertificateBackupSMBAddress);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBUserID", "Certificate", GlobalParam.Instance.CertificateBackupSMBUserID);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBPassword", "Certificate", GlobalParam.Instance.CertificateBackupSMBPassword);

            // The method's result is whatever Save reports after all values have been set.
            return systemSetDAO.Save();
        }

        #endregion




        #region 记录配置参数

        /// <summary>
        /// 从数据库加载记录服务器的设置
        /// </summary>
        public static void LoadRecordUpdateSettings()
        {
            // Mirrors LoadCertUpdateSettings for the "Record" group, with the same resets and
            // inverted flags, except that the after-calibration upload flag keeps its current
            // value when its row is missing.
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            SystemSet systemSet = null;

            // Only a stored "1" makes the record server custom; missing or non-numeric text leaves
            // it false.
            GlobalParam.Instance.IsCustomRecordServer = false;
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "IsCustomRecordServer");
            if (systemSet != null)
            {
                int v = 0;
                if (int.TryParse(systemSet.Value, out v))
                {
                    GlobalParam.Instance.IsCustomRecordServer = (v == 1);
                }
            }

            // Cleared first so a missing row gives an empty address.
            GlobalParam.Instance.CustomRecordServerAddress = string.Empty;
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "CustomRecordServerAddress");
            if (systemSet != null)
            {
                GlobalParam.Instance.CustomRecordServerAddress = systemSet.Value;
            }

            // Stored inverted: "0" means auto-update on.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "IsAutoUpdate");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.RecordIsAutoUpdate = (v == 0);
            }

            // Also inverted; no default is applied when the row is missing, unlike the certificate
            // counterpart.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "IsAutoUploadRecordAfterCalibration");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.IsAutoUploadRecordAfterCalibration = (v == 0);
            }
            // File-name parts are copied as raw strings; missing rows keep the current values.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FileNamePrefix");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNamePrefix = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "SerialNumberOne");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameSerialNumberOne = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "SerialNumberTwo");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameSerialNumberTwo = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "SerialNumberThree");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameSerialNumberThree = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FileNameSuffix");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameSuffix = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FieldSeparator");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameFieldSeparator = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "DateTimeFormatString");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordFileNameDateTimeFormatString = systemSet.Value;
            }
            // Folder modes fall back to 0 for text that does not parse.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FolderNameOne");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.RecordFolderModeOne = v;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FolderNameTwo");
            if (systemSet != null)
            {
                int v = 0;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.RecordFolderModeTwo = v;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "Record", "FileFormatIndex");
            if (systemSet != null)
            {
                // A non-numeric stored value gives 0, since TryParse writes 0 to v on failure.
                int v = -1;
                int.TryParse(systemSet.Value, out v);
                GlobalParam.Instance.RecordBackupFormatIndex = v;
            }
            //轻易不要调整字符串TypeID 查询数据库写到配置表中的记录
            GlobalParam.Instance.RecordBackupServerType = DocumentBackupServerType.ACalServer.TypeID;
            // The server type and SMB keys are read under the certificate settings type with the
            // "Record" group, the same pair SaveRecordUpdateSettings writes, so both methods must
            // change together if the type is moved.
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Record", "ServerType");
            if (systemSet != null)
            {
                int serverType;
                if (int.TryParse(systemSet.Value, out serverType))
                {
                    GlobalParam.Instance.RecordBackupServerType = serverType;
                }
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Record", "SMBAddress");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordBackupSMBAddress = systemSet.Value;
            }

            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Record", "SMBUserID");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordBackupSMBUserID = systemSet.Value;
            }
            systemSet = systemSetDAO.GetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "Record", "SMBPassword");
            if (systemSet != null)
            {
                GlobalParam.Instance.RecordBackupSMBPassword = systemSet.Value;
            }
        }

        /// <summary>
        /// 保存记录服务器的设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveRecordUpdateSettings()
        {
            // Writes every record setting back; the key comes before the "Record" group in
            // SetValue, the reverse of the GetValue calls in the loader.
            SystemSetDAO systemSetDAO = new SystemSetDAO();

            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "IsCustomRecordServer", "Record", (GlobalParam.Instance.IsCustomRecordServer ? 1 : 0).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "CustomRecordServerAddress", "Record", GlobalParam.Instance.CustomRecordServerAddress);
            // Both auto flags are written inverted (true becomes "0") to match the v == 0 tests in
            // LoadRecordUpdateSettings.
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "IsAutoUpdate", "Record", (GlobalParam.Instance.RecordIsAutoUpdate ? 0 : 1).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "IsAutoUploadRecordAfterCalibration", "Record", (GlobalParam.Instance.IsAutoUploadRecordAfterCalibration ? 0 : 1).ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FileNamePrefix", "Record", GlobalParam.Instance.RecordFileNamePrefix);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "SerialNumberOne", "Record", GlobalParam.Instance.RecordFileNameSerialNumberOne);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "SerialNumberTwo", "Record", GlobalParam.Instance.RecordFileNameSerialNumberTwo);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "SerialNumberThree", "Record", GlobalParam.Instance.RecordFileNameSerialNumberThree);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FileNameSuffix", "Record", GlobalParam.Instance.RecordFileNameSuffix);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FieldSeparator", "Record", GlobalParam.Instance.RecordFileNameFieldSeparator);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "DateTimeFormatString", "Record", GlobalParam.Instance.RecordFileNameDateTimeFormatString);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FolderNameOne", "Record", GlobalParam.Instance.RecordFolderModeOne.ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FolderNameTwo", "Record", GlobalParam.Instance.RecordFolderModeTwo.ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_RECORD_UPDATE_SETTINGS, "FileFormatIndex", "Record", GlobalParam.Instance.RecordBackupFormatIndex.ToString());

            // These four rows use the certificate type, matching LoadRecordUpdateSettings; the
            // "Record" group keeps them apart from the certificate's own ServerType and SMB rows.
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "ServerType", "Record", GlobalParam.Instance.RecordBackupServerType.ToString());
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBAddress", "Record", GlobalParam.Instance.RecordBackupSMBAddress);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBUserID", "Record", GlobalParam.Instance.RecordBackupSMBUserID);
            systemSetDAO.SetValue(string.Empty, SYS_TYPE_CERT_UPDATE_SETTINGS, "SMBPassword", "Record", GlobalParam.Instance.RecordBackupSMBPassword);

            return systemSetDAO.Save();
        }
        #endregion
        #region 国际标准的一键校准设置
        public static bool SaveIndustryStandardSettings()
        {
            // One row per UUT type, with the type ID as the tag and "DefaultIndustryStandardID" as
            // the sub-type, the layout LoadIndustryStandardSettings filters on.
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            foreach (IndustryStandardSettings item in GlobalParam.Instance.IndustryStandardSettings)
            {
                systemSetDAO.SetValue(string.Empty, "IndustryStandardSettings", item.UUTTypeID.ToString(), "DefaultIndustryStandardID", item.DefaultIndustryStandardID);
            }
            return systemSetDAO.Save();
        }
        public static void LoadIndustryStandardSettings()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO(string.Empty,"IndustryStandardSettings");
            // A new collection replaces the old one, so entries from a previous load are dropped
            // and code holding the old collection keeps the old contents.
            GlobalParam.Instance.IndustryStandardSettings = new System.Collections.ObjectModel.ObservableCollection<IndustryStandardSettings>();
            // Only UUT types listed in UUTTypeHelper.UUTClassificationList are looked up; stored
            // rows for other type IDs are not read.
            foreach (var uutClass in UUTTypeHelper.UUTClassificationList)
            {
                var itemList = uutClass.UUTTypeList;
                foreach (var item in itemList)
                {
                    var systemSetList = systemSetDAO.GetValueByTag(string.Empty, "IndustryStandardSettings", item.UUTTypeID.ToString());
                    // Types with no stored rows get no entry, so the collection can be shorter
                    // than the type list.
                    if (systemSetList == null || systemSetList.Count == 0)
                    {
                        continue;
                    }
                    IndustryStandardSettings industryStandardSettings = new IndustryStandardSettings();
                    industryStandardSettings.UUTTypeID = item.UUTTypeID;
                    // If several rows carry the DefaultIndustryStandardID sub-type, the last one
                    // wins; an entry is still added when none matches, with the ID left at its
                    // default.
                    foreach (SystemSet ss in systemSetList)
                    {
                        if (ss.SubType.Equals("DefaultIndustryStandardID"))
                        {
                            industryStandardSettings.DefaultIndustryStandardID = ss.Value;
                        }
                    }
                    GlobalParam.Instance.IndustryStandardSettings.Add(industryStandardSettings);

                }
            }
                
        }

        #endregion


        #region 单台二维/一维码条码里面包含的信息设置
        /// <summary>
        /// 加载"单台二维/一维码条码里面包含的信息"设置
        /// </summary>
        public static void LoadSimpleQRContentSetting()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO(string.Empty,"BarCodeSetting");

            //将"单台二维/一维码条码里面包含的信息"设置设置到GlobalParam中
            SystemSet systemSet = null;
            // Only the text "1" sets the flag to true, any other stored text sets false, and a
            // missing row leaves the current value.
            systemSet = systemSetDAO.GetValue(string.Empty, "BarCodeSetting", "MakerSetting", "IsSimpleQRContent");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsSimpleQRContent = (systemSet.Value.Equals("1") ? true : false);
            }
        }
        /// <summary>
        /// 保存"单台二维/一维码条码里面包含的信息"设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveSimpleQRContentSetting()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            // Written as "1" or "0", with the key before the "MakerSetting" group, the reverse of
            // the order in LoadSimpleQRContentSetting's GetValue call.
            systemSetDAO.SetValue(string.Empty, "BarCodeSetting", "IsSimpleQRContent", "MakerSetting", GlobalParam.Instance.IsSimpleQRContent ? "1" : "0");

            return systemSetDAO.Save();
        }
        #endregion

        #region 关于Instrument支持的校准项的设置
        /// <summary>
        /// 加载"Instrument支持的校准项"设置
        /// </summary>
        public static void LoadCalibrationItemsSetting(ObservableCollection<UUTConfiguration> uutConfiguration, IEnumerable<SystemSet> systemSetValues = null)
        {
            // Callers may pass rows they already fetched; otherwise every "CalItemsSetting" row is
            // read through SystemSetDAO.GetValues.
            List<SystemSet> systemSetList = null;
            if(systemSetValues != null)
                systemSetList = new List<SystemSet>(systemSetValues);
            if (systemSetList == null)
            {
                systemSetList = new List<SystemSet>(SystemSetDAO.GetValues(null, "CalItemsSetting"));
                if (systemSetList == null) return;
            }

            SystemSet systemSet = null;
            // For each configuration this finds its row, parses the stored XML and applies the
            // saved statuses to the configuration's existing CalibrationItem objects.
            foreach (var configuration in uutConfiguration)
            {
                // The primary match is the layout SaveCalibrationItemsSetting writes: empty client
                // ID, configuration ID as sub-type and configuration name as tag.
                systemSet = systemSetList.FirstOrDefault(t => string.IsNullOrEmpty(t.ClientID) && t.Type == "CalItemsSetting"
                    && t.SubType == configuration.ID && t.Tag == configuration.Name);
                // Fallback match on the name as returned by StringHelper.KickOffChinese and
                // trimmed, with the UUT type's DefaultName as tag; tried only when the primary
                // match fails and the configuration has a current UUT type.
                if (systemSet == null && configuration != null && configuration.CurrentUUTType !=null)
                {
                    systemSet = systemSetList.FirstOrDefault(t => string.IsNullOrEmpty(t.ClientID) && t.Type == "CalItemsSetting"
                        && t.SubType == StringHelper.KickOffChinese(configuration.Name).Trim() && t.Tag == configuration.CurrentUUTType.DefaultName);
                }
                if (systemSet != null)
                {
                    if (configuration.CalibrationItemList != null)
                    {
                        if (!string.IsNullOrEmpty(systemSet.Value))
                        {
                            XmlDocument doc = new XmlDocument();
                            // LoadXml throws on malformed text, which ends the whole load.
                            doc.LoadXml(systemSet.Value);

                            if (doc.ChildNodes == null || doc.ChildNodes.Count == 0)
                            {
                                // break leaves the configuration loop, so the configurations after
                                // this one are not loaded either.
                                break;
                            }
                            // The new collection holds the same item objects, so the status
                            // changes below also show in any list that still references them.
                            ObservableCollection<CalibrationItem> calibrationItemList = new ObservableCollection<CalibrationItem>();
                            if (calibrationItemList != null)
                            {
                                foreach (CalibrationItem configItem in configuration.CalibrationItemList)
                                {
                                    calibrationItemList.Add(configItem);
                                }

                                // Expects the first child to be the root element, holding
                                // ServiceCondition elements that each hold Item elements, as
                                // SaveCalibrationItemsSetting builds it.
                                XmlNodeList serviceConditions = doc.FirstChild.ChildNodes;
                                foreach (XmlNode serviceCondition in serviceConditions)
                                {
                                    foreach (XmlNode node in serviceCondition.ChildNodes)
                                    {
                                        // An item matches on both Code and service condition ID,
                                        // e.g. Item Code="A1" Status="1" under ServiceCondition
                                        // ID="2" updates only the item coded A1 whose service
                                        // condition ID is 2. Items with no XML entry keep their
                                        // status, and XML entries with no item are skipped.
                                        CalibrationItem kv = calibrationItemList.Where(t => t.Code == node.Attributes["Code"].Value && t.ServiceCondition.ID.ToString() == serviceCondition.Attributes["ID"].Value).FirstOrDefault();
                                        // byte.Parse throws for a non-numeric Status or one
                                        // outside 0 to 255, and a missing Code, ID or Status
                                        // attribute also throws.
                                        if (kv != null) kv.SelectedStatus = CalibrationItemConfig.Parse(Byte.Parse(node.Attributes["Status"].Value));
                                    }
                                }
                            }
                            // Assigning a new instance means code holding the old collection
                            // object keeps it, though its items are the same objects updated
                            // above.
                            configuration.CalibrationItemList = calibrationItemList;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存"Instrument支持的校准项"设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveCalibrationItemsSetting(ObservableCollection<UUTConfiguration> uutConfiguration)
        {
            // Returns false without touching the store when there is nothing to save.
            if (uutConfiguration == null || uutConfiguration.Count == 0) return false;

            SystemSetDAO systemSetDAO = new SystemSetDAO(null, "CalItemsSetting");

            foreach (UUTConfiguration configuration in uutConfiguration)
            {
                XmlDocument document = new XmlDocument();
                XmlElement calibrationItems = document.CreateElement("CalibrationItems");

                // Locomotive pressure gauges use their own service-condition list; every other UUT
                // type uses the general one.
                List<ServiceConditionType> serviceConditionList = new List<ServiceConditionType>();
                if (configuration.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                {
                    serviceConditionList = ServiceConditionType.GetServiceConditionType_Locomotive();
                }
                else
                {
                    serviceConditionList = ServiceConditionType.GetServiceConditionType();
                }
                // A configuration without items still gets a row holding an empty CalibrationItems
                // element.
                if (configuration.CalibrationItemList != null)
                {
                    foreach (var serviceCondition in serviceConditionList)
                    {
                        XmlElement serviceConditionElement = document.CreateElement("ServiceCondition");
                        serviceConditionElement.SetAttribute("Name", serviceCondition.TypeName);
                        serviceConditionElement.SetAttribute("ID", serviceCondition.ID.ToString());

                        // Items whose ServiceCondition is not one of the listed types are left out
                        // of the XML.
                        IEnumerable<CalibrationItem> calItemList = configuration.CalibrationItemList.Where(t => t.ServiceCondition == serviceCondition);
                        foreach (var item in calItemList)
                        {
                            XmlElement itemElement = document.CreateElement("Item");
                            itemElement.SetAttribute("Code", item.Code);
                            // Status is the StatusID as text, read back through byte.Parse and
                            // CalibrationItemConfig.Parse.
                            itemElement.SetAttribute("Status", item.SelectedStatus.StatusID.ToString());

                            serviceConditionElement.AppendChild(itemElement);
                        }
                        calibrationItems.AppendChild(serviceConditionElement);
                    }
                }
                // The element is never attached to the document, but OuterXml still gives its
                // markup. Name goes in as the tag and ID as the sub-type, the first pair
                // LoadCalibrationItemsSetting matches on.
                systemSetDAO.SetValue(null, "CalItemsSetting", configuration.Name, configuration.ID, calibrationItems.OuterXml);
            }
            bool success = systemSetDAO.Save();
            if (success)
            {
                // Cached UUT configurations are cleared only after a successful save, so a failed
                // save leaves the cache as it was.
                UUTProfileDAO.ClearUUTConfigurationsCache();
            }
            return success;
        }
        #endregion

        #region 关于证书，记录数据访问权限的设置
        /// <summary>
        /// 是否可以访问全部的校准数据
        /// </summary>
        /// <returns></returns>
        public static bool CanAccessAllCalibrationData()
        {
            // With user data isolation off every user can see all data; with it on, only users
            // holding the Auth_Module_BizFlag_Approver authority can.
            if (!GlobalParam.Instance.UserDataIsolation) return true;

            IApp iApp = Application.Current as IApp;
            if (iApp.HasAuthority("Auth_Module_BizFlag_Approver"))
            {
                return true;
            }

            return false;
        }
        #endregion


        #region 数据中心相关设置

        /// <summary>
        /// 是否有权限看编辑区域
        /// </summary>
        /// <returns></returns>
        public static bool CanEditCalibrationData()
        {
            // Returns the data-center edit flag as is; no user authority is checked.
            if (GlobalParam.Instance.IsEnableEditCalDataInDataCenter) return true;
            return false;
        }
        
        #endregion

        #region 关于任务下发功能中的设置
        /// <summary>
        /// 保存"任务下发功能设置"设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveCalibratorTaskManagementSetting()
        {
            SystemSetDAO systemSetDAO = new SystemSetDAO();
            // The selected task-name setting is stored by its ID.
            systemSetDAO.SetValue(string.Empty, "CalibratorTaskManagementSetting", "SelectedTaskNameNoSettingID", "TaskUpLoadDownLoadSetting", GlobalParam.Instance.SelectedTaskNameNoSetting.ID.ToString());
            // bool.ToString writes "True" or "False", not the "1" or "0" used for the flags
            // elsewhere in this class, so whatever reads this key must parse that form.
            systemSetDAO.SetValue(string.Empty, "CalibratorTaskManagementSetting", "IsUpdateTaskNotMap", "TaskUpLoadDownLoadSetting", GlobalParam.Instance.IsUpdateTaskNotMap.ToString());

            return systemSetDAO.Save();
        }
        #endregion
    }
}
