/*
 * Moves application-wide settings between the key/value rows handled by SystemSetDAO and the
 * shared GlobalParam.Instance object, and also reads and writes print settings as XML files. Most
 * Load methods first give each setting a default in GlobalParam and overwrite it only when a
 * matching row exists and its text parses, so an empty database still yields a complete
 * configuration. Each Save method turns the current GlobalParam values into strings (flags as
 * "1"/"0", enums by name, objects as Base64 of a binary serialization), then makes one Save call
 * and returns its result. Rows are addressed by four key parts: an always-empty first part, a
 * section such as "CalSettings", and two more parts, which every save/load pair here passes to
 * SetValue in the reverse order from GetValue and Delete. Password rules and per-user login
 * failure counts live in the "SecurityControl" section, each handled through its own short-lived
 * DAO instance.
 */
namespace Cal2.DataAccess
{
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.SecurityControl;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.LabelComponent.PrintSettings;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using MetrologyBase;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml;

    public partial class GlobalParamDAO
    {
        /// <summary>
        /// Restores which numbering setting names tasks, and the IsUpdateTaskNotMap flag, from the
        /// "CalibratorTaskManagementSetting" section. Neither value is reset first, so when a row
        /// is missing or its text does not parse, GlobalParam keeps whatever it held before.
        /// </summary>
        public static void LoadCalibratorTaskManagementSetting()
        {
            var systemSetDAO = new SystemSetDAO();
            SystemSet value = null;
            // The stored text is the ID of a NumberSetting, not its position in the list built
            // below.
            value = systemSetDAO.GetValue("", "CalibratorTaskManagementSetting", "TaskUpLoadDownLoadSetting", "SelectedTaskNameNoSettingID");
            if (value != null)
            {
                int selectedTaskNameNoSettingID;
                if (int.TryParse(value.Value, out selectedTaskNameNoSettingID))
                {
                    // Only the six numbering settings that are switched on (IsUsing) are
                    // candidates, kept in this fixed order, which also decides the fallback below.
                    var list =
                        new List<NumberSetting>()
                        {
                            GlobalParam.Instance.FactoryNoSetting,
                            GlobalParam.Instance.SampleNoSetting,
                            GlobalParam.Instance.ConsignationNoSetting,
                            GlobalParam.Instance.ReserveNoOneSetting,
                            GlobalParam.Instance.ReserveNoTwoSetting,
                            GlobalParam.Instance.DUTNoSetting
                        }
                        .Where(setting => setting.IsUsing).ToList();


                    // Example: the row holds "4", but the setting with ID 4 is not in use, so this
                    // lookup finds nothing and the first in-use setting in the order above is
                    // taken instead; if no setting is in use, the selection ends up null.
                    GlobalParam.Instance.SelectedTaskNameNoSetting = list.FirstOrDefault(setting => setting.ID == selectedTaskNameNoSettingID);
                    if (GlobalParam.Instance.SelectedTaskNameNoSetting == null)
                        GlobalParam.Instance.SelectedTaskNameNoSetting = list.FirstOrDefault();
                }
            }
            value = systemSetDAO.GetValue("", "CalibratorTaskManagementSetting", "TaskUpLoadDownLoadSetting", "IsUpdateTaskNotMap");
            if (value != null)
            {
                bool isUpdateTaskNotMap;
                // bool.TryParse accepts only "True"/"False" in any letter case, not "1"/"0", so a
                // flag stored as "1" leaves the current value unchanged.
                if (bool.TryParse(value.Value, out isUpdateTaskNotMap))
                {
                    GlobalParam.Instance.IsUpdateTaskNotMap = isUpdateTaskNotMap;
                }
            }
        }

        public static bool SaveCalPlaceSetting()
        {
            var systemSetDAO = new SystemSetDAO();
            // The whole place list travels as one string; SetValue gets "CalPlaceListString"
            // before "CalPlaceList", the reverse of the order LoadCalPlaceSetting passes to
            // GetValue, as SetValue expects.
            systemSetDAO.SetValue("", "CalPlaceSetting", "CalPlaceListString", "CalPlaceList", GlobalParam.Instance.CalPlaceListString);
            return systemSetDAO.Save();
        }

        public static void LoadCalPlaceSetting()
        {
            //默认值为空字符串
            GlobalParam.Instance.CalPlaceListString = string.Empty;

            var systemSetDAO = new SystemSetDAO();
            SystemSet value = null;

            // A row that exists replaces the empty default with its text as stored; the string is
            // not split or checked here.
            value = systemSetDAO.GetValue("", "CalPlaceSetting", "CalPlaceList", "CalPlaceListString");
            if (value != null)
            {
                GlobalParam.Instance.CalPlaceListString = value.Value;
            }
        }

        /// <summary>
        /// Saves the template mode and seal policy by enum name and three flags as "1"/"0", the
        /// forms LoadSelectTemplateSetting parses back with Enum.TryParse and an integer test.
        /// </summary>
        public static bool SaveSelectTemplateSetting()
        {
            var systemSetDAO = new SystemSetDAO();
            systemSetDAO.SetValue("", "UserTemplateSettings", "SelectCertificateTemplateMode", "Global", Enum.GetName(typeof(SelectTemplateMode), GlobalParam.Instance.SelectCertificateTemplateMode));
            systemSetDAO.SetValue("", "UserTemplateSettings", "SealPolicy", "Global", Enum.GetName(typeof(ESealPolicy), GlobalParam.Instance.SealPolicy));
            systemSetDAO.SetValue("", "CalSettings", "IsPrintQuailiedCertLabelOnly", "Global", GlobalParam.Instance.IsPrintQuailiedCertLabelOnly ? "1" : "0");
            systemSetDAO.SetValue("", "CalSettings", "IsEnableCertCenterESignature", "Global", GlobalParam.Instance.IsEnableCertCenterESignature ? "1" : "0");
            systemSetDAO.SetValue("", "CalSettings", "IsEnableDataCenterESignature", "Global", GlobalParam.Instance.IsEnableDataCenterESignature ? "1" : "0");
            return systemSetDAO.Save();
        }

        /// <summary>
        /// Every setting read here gets a default before its row is consulted, so each one is
        /// defined after this method no matter what the database holds.
        /// </summary>
        public static void LoadSelectTemplateSetting()
        {
            var systemSetDAO = new SystemSetDAO();
            // Unknown stays in place when the row is missing or holds a name that is not a
            // SelectTemplateMode member.
            GlobalParam.Instance.SelectCertificateTemplateMode = SelectTemplateMode.Unknown;
            SystemSet value = null;
            value = systemSetDAO.GetValue("", "UserTemplateSettings", "Global", "SelectCertificateTemplateMode");
            if (value != null)
            {
                SelectTemplateMode selectCertTempMode;
                if (Enum.TryParse<SelectTemplateMode>(value.Value, out selectCertTempMode))
                {
                    GlobalParam.Instance.SelectCertificateTemplateMode = selectCertTempMode;
                }
            }

            // Both e-signature switches default to on; once a row exists, only the integer value 1
            // keeps them on. Example: "0" turns the switch off, and so does "true", because
            // int.TryParse fails on it and yields 0.
            GlobalParam.Instance.IsEnableCertCenterESignature = true;
            value = systemSetDAO.GetValue("", "CalSettings", "Global", "IsEnableCertCenterESignature");
            if (value != null)
            {
                int iEnableCertCenterESignature = 0;
                int.TryParse(value.Value, out iEnableCertCenterESignature);
                GlobalParam.Instance.IsEnableCertCenterESignature = iEnableCertCenterESignature == 1;
            }

            GlobalParam.Instance.IsEnableDataCenterESignature = true;
            value = systemSetDAO.GetValue("", "CalSettings", "Global", "IsEnableDataCenterESignature");
            if (value != null)
            {
                int iEnableDataCenterESignature = 0;
                int.TryParse(value.Value, out iEnableDataCenterESignature);
                GlobalParam.Instance.IsEnableDataCenterESignature = iEnableDataCenterESignature == 1;
            }

            // The seal policy's default depends on the product's company, AfterApproval for one
            // company and Disable for all others, and is replaced only by a stored name that
            // parses as an ESealPolicy member.
            if (ACalProductInfo.Company == CompanyName.Company100)
                GlobalParam.Instance.SealPolicy = ESealPolicy.AfterApproval;
            else
                GlobalParam.Instance.SealPolicy = ESealPolicy.Disable;

            value = systemSetDAO.GetValue("", "UserTemplateSettings", "Global", "SealPolicy");
            if (value != null)
            {
                ESealPolicy sealPolicy;
                if (Enum.TryParse<ESealPolicy>(value.Value, out sealPolicy))
                {
                    GlobalParam.Instance.SealPolicy = sealPolicy;
                }
            }

            // Only the exact string "1" turns this on; a missing row and an empty or null stored
            // value both keep the false default.
            GlobalParam.Instance.IsPrintQuailiedCertLabelOnly = false;
            value = systemSetDAO.GetValue("", "CalSettings", "Global", "IsPrintQuailiedCertLabelOnly");
            if (value != null && !string.IsNullOrEmpty(value.Value))
            {
                GlobalParam.Instance.IsPrintQuailiedCertLabelOnly = value.Value.Equals("1");
            }
        }

        public static void LoadCertResultSetting()
        {
            // No default is set here; the value comes straight from
            // SystemSetDAO.GetCalItemResultSettingValue for this key.
            GlobalParam.Instance.CertResultSettting = SystemSetDAO.GetCalItemResultSettingValue("CertResultSettting");
        }

        /// <summary>
        /// Builds the XML through the settings object and writes it to the given path; any
        /// exception, whether from building the document or from file access, is swallowed and
        /// reported only as a false return.
        /// </summary>
        public static bool SavePrintSettings(PrintSettingsBase printSettings, string printSettingsPath)
        {
            try
            {
                var xmlDoc = printSettings.SavePrintSettingsXml();
                xmlDoc.Save(printSettingsPath);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns default settings when the file does not exist, the loaded settings when it does,
        /// and null when anything throws, so callers can tell a missing file (an object) from one
        /// that failed to load (null).
        /// </summary>
        public static PrintSettingsBase LoadPrintSettings(string printSettingsPath)
        {
            try
            {
                var printSettings = new PrintSettingsBase();

                if (System.IO.File.Exists(printSettingsPath))
                {
                    var xmlDoc = new XmlDocument();
                    // With no resolver, XmlDocument does not fetch external resources such as a
                    // DTD referenced by the file while loading it.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(printSettingsPath);
                    printSettings.LoadPrintSettingsXml(xmlDoc);


                }
                // The path is recorded even when no file was read, so the returned settings carry
                // the file they belong to even before that file exists.
                printSettings.PrintSettingsPath = printSettingsPath;
                return printSettings;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Stores the rules as Base64 text of a binary serialization in a single "SecurityControl"
        /// row; nothing is written and false is returned when serialization yields no stream or an
        /// empty one.
        /// </summary>
        public static bool SavePasswordSecurity(PasswordSecuritySettings passwordSecurity)
        {
            using (var dao = new SystemSetDAO("", "SecurityControl", "PasswordSecurity"))
            {
                using (var stream = SerializerFactory.BinarySerialize(passwordSecurity))
                {
                    if (stream == null || stream.Length == 0)
                    {
                        return false;
                    }
                    // The key parts "" then "PasswordSecurity" are the reverse of what
                    // LoadPasswordSecurity passes to GetValue, matching the order SetValue takes
                    // them in.
                    dao.SetValue("", "SecurityControl", "", "PasswordSecurity", Convert.ToBase64String(stream.GetBuffer()));
                    return dao.Save();
                }
            }
        }

        /// <summary>
        /// Always returns an object: a missing row, invalid Base64, a deserialization exception or
        /// an object of another type all end in new default PasswordSecuritySettings.
        /// </summary>
        public static PasswordSecuritySettings LoadPasswordSecurity()
        {
            PasswordSecuritySettings passwordSecurity = null;
            using (var dao = new SystemSetDAO("", "SecurityControl", "PasswordSecurity"))
            {
                var systemSet = dao.GetValue("", "SecurityControl", "PasswordSecurity", "");
                if (systemSet != null)
                {
                    try
                    {
                        byte[] buffer = Convert.FromBase64String(systemSet.Value);
                        passwordSecurity = SerializerFactory.BinaryDeserialize(buffer) as PasswordSecuritySettings;
                    }
                    catch { }
                }
            }
            if (passwordSecurity == null)
            {
                passwordSecurity = new PasswordSecuritySettings();
            }
            return passwordSecurity;
        }

        /// <summary>
        /// Keeps one row per user name beside the password-rule row, holding the count as decimal
        /// text; the rule row uses an empty string in the user-name position, so an empty user name
        /// addresses that same row.
        /// </summary>
        public static bool UpdateLoginfailureCount(string userName, int count)
        {
            using (var dao = new SystemSetDAO("", "SecurityControl", "PasswordSecurity"))
            {
                dao.SetValue("", "SecurityControl", userName, "PasswordSecurity", count.ToString());
                return dao.Save();
            }
        }

        /// <summary>
        /// Returns 0 when the user has no row or the stored text is not an integer.
        /// </summary>
        public static int GetLoginfailureCount(string userName)
        {
            int value = 0;
            using (var dao = new SystemSetDAO("", "SecurityControl", "PasswordSecurity"))
            {
                var systemSet = dao.GetValue("", "SecurityControl", "PasswordSecurity", userName);
                if (systemSet != null)
                {
                    int.TryParse(systemSet.Value, out value);
                }
            }
            return value;
        }

        /// <summary>
        /// Removing the user's row makes GetLoginfailureCount read 0 again; the return value is the
        /// result of Save.
        /// </summary>
        public static bool DeleteLoginfailureCount(string userName)
        {
            using (var dao = new SystemSetDAO("", "SecurityControl", "PasswordSecurity"))
            {
                dao.Delete("", "SecurityControl", "PasswordSecurity", userName);
                return dao.Save();
            }
        }

        /// <summary>
        /// Stores the system policy held in <see cref="GlobalParam"/> under the keys and in the forms
        /// <see cref="LoadSystemPolicy"/> reads (flags as "1"/"0", units by name, the service condition
        /// by its ID, the profile parameter display serialized), and the password rules through
        /// <see cref="SavePasswordSecurity"/>.
        /// </summary>
        public static bool SaveSystemPolicy()
        {
            // All CalSettings values go through this one DAO and a single Save; the password rules
            // are stored afterwards with their own DAO, and only when this Save succeeded.
            using (var setDAO = new SystemSetDAO("", "CalSettings"))
            {
                // A null unit is stored as an empty string rather than skipped, so this row always
                // exists after a save.
                setDAO.SetValue("", "CalSettings", "AmbientTemperatureUnit", "Global", GlobalParam.Instance.AmbientTemperatureUnit == null ? string.Empty : GlobalParam.Instance.AmbientTemperatureUnit.Name);
                setDAO.SetValue("", "CalSettings", "DefaultServiceCondition", "Global", GlobalParam.Instance.DefaultServiceCondition.ID.ToString());
                setDAO.SetValue("", "CalSettings", "IsUseSpecificFieldAsRecordNo", "Global", GlobalParam.Instance.IsUseSpecificFieldAsRecordNo ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "SelectedRecordNoFieldID", "Global", GlobalParam.Instance.SelectedRecordNoFieldID.ToString());
                setDAO.SetValue("", "CalSettings", "IsOnlyNewTempUUTInTestCenter", "Global", GlobalParam.Instance.IsOnlyNewTempUUTInTestCenter ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsUseRecordNoAsCertNo", "Global", GlobalParam.Instance.IsUseRecordNoAsCertNo ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableReferenceUnnecessary", "Global", GlobalParam.Instance.IsEnableReferenceUnnecessary ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsNoSupportMultiIndustryStandard", "Global", GlobalParam.Instance.IsNoSupportMultiIndustryStandard ? "1" : "0");
                // When serialization yields nothing, no row is written, and any display setting
                // saved earlier stays in the database unchanged.
                using (var stream = SerializerFactory.BinarySerialize(GlobalParam.Instance.ProfileParameterDisplay))
                {
                    if (stream != null && stream.Length > 0)
                    {
                        setDAO.SetValue("", "CalSettings", "", "ProfileParameterDisplay", Convert.ToBase64String(stream.GetBuffer()));
                    }
                }
                setDAO.SetValue("", "CalSettings", "IsShowCalDataCalibratorButton", "Global", GlobalParam.Instance.IsShowCalDataCalibratorButton ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "CalDateOnlyToadyOrLater", "Global", GlobalParam.Instance.CalDateOnlyToadyOrLater ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsCurrentDateAsReciveDate", "Global", GlobalParam.Instance.IsCurrentDateAsReciveDate ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsSameAsAddedDutList", "Global", GlobalParam.Instance.IsSameAsAddedDutList ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "AutoSaveTextCalData", "Global", GlobalParam.Instance.AutoSaveTextCalData ? "1" : "0");
                // The format collapses to one bit: "1" for Hybrid and "0" for anything else, which
                // LoadSystemPolicy reads back as Json. Example: a format other than Json or Hybrid
                // is saved as "0" and comes back as Json.
                setDAO.SetValue("", "CalSettings", "SelectedCertificateMsgFormat", "Global", GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Hybrid ? "1" : "0");
                // IsCalibrationMode is saved under the key IsSupportJJGCalibrationMode, the name
                // LoadSystemPolicy looks it up by.
                setDAO.SetValue("", "CalSettings", "IsSupportJJGCalibrationMode", "Global", GlobalParam.Instance.IsCalibrationMode ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableEditCalDataInDataCenter", "Global", GlobalParam.Instance.IsEnableEditCalDataInDataCenter ? "1" : "0");
                // ToString gives the enum member's name, which Enum.TryParse in LoadSystemPolicy
                // turns back into the same value.
                setDAO.SetValue("", "CalSettings", "ApprovalModel", "Global", GlobalParam.Instance.ApprovalModel.ToString());
                setDAO.SetValue("", "CalSettings", "IsEnableBlankTemplate", "Global", GlobalParam.Instance.IsEnableBlankTemplate ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableRePrintingRecord", "Global", GlobalParam.Instance.IsEnableRePrintingRecord ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableRePrintingCert", "Global", GlobalParam.Instance.IsEnableRePrintingCert ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsProtectExcelWorksheet", "Global", GlobalParam.Instance.IsProtectExcelWorksheet ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "PasswordOfProtectingExcelWorksheet", "Global", GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
                setDAO.SetValue("", "CalSettings", "IsEnableSelfLogs", "Global", GlobalParam.Instance.IsEnableSelfLogs ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableLockWindows", "Global", GlobalParam.Instance.IsEnableLockWindows ? "1" : "0");
                // Saved as plain integer text, which LoadSystemPolicy reads back with
                // int.TryParse.
                setDAO.SetValue("", "CalSettings", "AutoLockTimer", "Global", GlobalParam.Instance.AutoLockTimer.ToString());
                setDAO.SetValue("", "CalSettings", "UserDataIsolation", "Global", GlobalParam.Instance.UserDataIsolation ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsPermitRevokeAudit", "Global", GlobalParam.Instance.IsPermitRevokeAudit ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsPermitRevokeApprove", "Global", GlobalParam.Instance.IsPermitRevokeApprove ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsAllowSelectAuditUser", "Global", GlobalParam.Instance.IsAllowSelectAuditUser ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsOnlyExporPDF", "Global", GlobalParam.Instance.IsOnlyExporPDF ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsOnlyAdminManageDatabase", "Global", GlobalParam.Instance.IsOnlyAdminManageDatabase ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "NotAllowOprExportPrintReport", "Global", GlobalParam.Instance.NotAllowOprExportPrintReport ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "OnlyAuditedReportCanExportPrint", "Global", GlobalParam.Instance.OnlyAuditedReportCanExportPrint ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "AllowNotCalculateCalibrationCycle", "Global", GlobalParam.Instance.AllowNotCalculateCalibrationCycle ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "AllowEmptyRecordNumber", "Global", GlobalParam.Instance.AllowEmptyRecordNumber ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsEnableRecordID", "Global", GlobalParam.Instance.IsEnableRecordID ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "CalibrationFinishStatusEditable", "Global", GlobalParam.Instance.CalibrationFinishStatusEditable ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsShowSupplyBlowdownConfig", "Global", GlobalParam.Instance.IsShowSupplyBlowdownConfig ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsBackupTimeOnlyDisplayDate", "Global", GlobalParam.Instance.IsBackupTimeOnlyDisplayDate ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsCertIndependentAudit", "Global", GlobalParam.Instance.IsCertIndependentAudit ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "AllowAuditorSame", "Global", GlobalParam.Instance.AllowAuditorSame ? "1" : "0");
                setDAO.SetValue("", "CalSettings", "IsFaceRecognitionEnabled", "Global", GlobalParam.Instance.IsFaceRecognitionEnabled ? "1" : "0");
                // On a failed Save the method returns at once, and the password rules are not
                // written.
                if (!setDAO.Save())
                {
                    return false;
                }
            }
            // The overall result is that of saving the password rules; a failure there returns
            // false even though the CalSettings rows were already saved.
            return SavePasswordSecurity(GlobalParam.Instance.PasswordSecurity);
        }

        /// <summary>
        /// Fills GlobalParam with every setting SaveSystemPolicy writes, reading from the given DAO
        /// or a new one for "CalSettings", and always returns true. Most settings are first set to
        /// a default and overwritten only when their row exists; the record-number, test-center,
        /// reference, receive-date, DUT-list and data-center-edit settings get no such default, so
        /// a missing row leaves their earlier value in place.
        /// </summary>
        public static bool LoadSystemPolicy(SystemSetDAO dao = null)
        {
            if (dao == null)
            {
                dao = new SystemSetDAO("", "CalSettings");
            }

            SystemSet systemSet = null;

            systemSet = dao.GetValue("", "CalSettings", "Global", "AmbientTemperatureUnit");
            if (systemSet != null)
            {
                // The stored text is the unit's name as SaveSystemPolicy writes it; without a row,
                // the unit is looked up by the display text of CalibrationInfo's default ambient
                // temperature unit.
                GlobalParam.Instance.AmbientTemperatureUnit = MetrologyBase.Unit.GetUnit(systemSet.Value);
            }
            else
            {
                GlobalParam.Instance.AmbientTemperatureUnit = MetrologyBase.Unit.GetUnit(CalibrationInfo.AmbientTemperatureDefault.Unit.Display);
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "DefaultServiceCondition");
            ServiceConditionType serviceType;
            if (systemSet != null)
            {
                // The row holds the numeric ID of the service condition, as SaveSystemPolicy
                // writes it; without a row, FirstCalibration is used.
                serviceType = ServiceConditionType.GetServiceConditionType(int.Parse(systemSet.Value));
                GlobalParam.Instance.DefaultServiceCondition = serviceType;
            }
            else
            {
                GlobalParam.Instance.DefaultServiceCondition = ServiceConditionType.FirstCalibration;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsUseSpecificFieldAsRecordNo");
            if (systemSet != null)
            {
                int iUseSpecificFieldAsRecordNo = 0;
                int.TryParse(systemSet.Value, out iUseSpecificFieldAsRecordNo);
                // Flags read this way treat only the integer 1 as true; text that does not parse
                // becomes 0 and therefore false.
                GlobalParam.Instance.IsUseSpecificFieldAsRecordNo = iUseSpecificFieldAsRecordNo == 1;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "SelectedRecordNoFieldID");
            if (systemSet != null)
            {
                int value = 0;
                int.TryParse(systemSet.Value, out value);
                // Text that does not parse as an integer gives 0.
                GlobalParam.Instance.SelectedRecordNoFieldID = value;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsOnlyNewTempUUTInTestCenter");
            if (systemSet != null)
            {
                int isOnlyNewTempUUTInTestCenter = 0;
                int.TryParse(systemSet.Value, out isOnlyNewTempUUTInTestCenter);
                GlobalParam.Instance.IsOnlyNewTempUUTInTestCenter = isOnlyNewTempUUTInTestCenter == 1;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsUseRecordNoAsCertNo");
            if (systemSet != null)
            {
                int isUseRecordNoAsCertNo = 0;
                int.TryParse(systemSet.Value, out isUseRecordNoAsCertNo);
                GlobalParam.Instance.IsUseRecordNoAsCertNo = isUseRecordNoAsCertNo == 1;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableReferenceUnnecessary");
            if (systemSet != null)
            {
                int isEnableReferenceUnnecessary = 0;
                int.TryParse(systemSet.Value, out isEnableReferenceUnnecessary);
                GlobalParam.Instance.IsEnableReferenceUnnecessary = isEnableReferenceUnnecessary == 1;
            }
            // Unlike most flags here, this one defaults to true, so a missing row means multiple
            // industry standards are not supported.
            GlobalParam.Instance.IsNoSupportMultiIndustryStandard = true;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsNoSupportMultiIndustryStandard");
            if (systemSet != null)
            {

                GlobalParam.Instance.IsNoSupportMultiIndustryStandard = systemSet.Value.Equals("1");

            }

            // A fresh default object is assigned first, so a missing row, bad Base64 text or a
            // deserialization exception still leaves a usable setting.
            GlobalParam.Instance.ProfileParameterDisplay = new ProfileParameterDisplaySetting();
            systemSet = dao.GetValue("", "CalSettings", "ProfileParameterDisplay", "");
            if (systemSet != null)
            {
                try
                {
                    byte[] buffer = Convert.FromBase64String(systemSet.Value);
                    GlobalParam.Instance.ProfileParameterDisplay = SerializerFactory.BinaryDeserialize(buffer) as ProfileParameterDisplaySetting;
                }
                catch { }
            }

            GlobalParam.Instance.IsShowCalDataCalibratorButton = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsShowCalDataCalibratorButton");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsShowCalDataCalibratorButton = systemSet.Value.Equals("1");
            }


            GlobalParam.Instance.CalDateOnlyToadyOrLater = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "CalDateOnlyToadyOrLater");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.CalDateOnlyToadyOrLater = true;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsCurrentDateAsReciveDate");
            if (systemSet != null)
            {
                int iCurrentDateAsRciveDate = 0;
                int.TryParse(systemSet.Value, out iCurrentDateAsRciveDate);
                GlobalParam.Instance.IsCurrentDateAsReciveDate = iCurrentDateAsRciveDate == 1;
            }

            systemSet = dao.GetValue("", "CalSettings", "Global", "IsSameAsAddedDutList");
            if (systemSet != null)
            {
                int isSameAsAddedDutList = 0;
                int.TryParse(systemSet.Value, out isSameAsAddedDutList);
                GlobalParam.Instance.IsSameAsAddedDutList = isSameAsAddedDutList == 1;
            }

            GlobalParam.Instance.AutoSaveTextCalData = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "AutoSaveTextCalData");
            if (systemSet != null)
            {
                GlobalParam.Instance.AutoSaveTextCalData = systemSet.Value.Equals("1");
            }

            // Json is the default; only "1" selects Hybrid, matching the one-bit form
            // SaveSystemPolicy writes.
            GlobalParam.Instance.SelectedCertificateMsgFormat = CertficateMessageFormat.Json;
            systemSet = dao.GetValue("", "CalSettings", "Global", "SelectedCertificateMsgFormat");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.SelectedCertificateMsgFormat = CertficateMessageFormat.Hybrid;
            }

            GlobalParam.Instance.IsCalibrationMode = false;
            // The CalSettings row wins; only when it is missing is the setting read from an
            // "IndustryStandardSettings" row straight from the database context, and with neither
            // row present the mode stays off.
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsSupportJJGCalibrationMode");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsCalibrationMode = systemSet.Value.Equals("1");
            }
            else
            {
                using (var ctx = Cal2Context.CreateInstance(false))
                {
                    // This query goes past the DAO and matches on ClientID, Type and SubType only;
                    // FirstOrDefault gives null when no such row exists.
                    systemSet = ctx.SystemSets.FirstOrDefault(t => t.ClientID == ""
                        && t.Type == "IndustryStandardSettings"
                        && t.SubType == "IsSupportJJGCalibrationMode");
                    if (systemSet != null)
                    {
                        GlobalParam.Instance.IsCalibrationMode = systemSet.Value.Equals("1");
                    }
                }

            }


            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableEditCalDataInDataCenter");
            if (systemSet != null)
            {
                int isEnableEditCalDataInDataCenter = 0;
                int.TryParse(systemSet.Value, out isEnableEditCalDataInDataCenter);
                GlobalParam.Instance.IsEnableEditCalDataInDataCenter = isEnableEditCalDataInDataCenter == 1;
            }

            // Default applies when the row is missing or its text names no ApprovalModel member.
            GlobalParam.Instance.ApprovalModel = ApprovalModel.Default;
            systemSet = dao.GetValue("", "CalSettings", "Global", "ApprovalModel");
            if (systemSet != null)
            {
                ApprovalModel approvalModel;
                if (Enum.TryParse<ApprovalModel>(systemSet.Value, out approvalModel))
                {
                    GlobalParam.Instance.ApprovalModel = approvalModel;
                }
            }

            GlobalParam.Instance.IsEnableBlankTemplate = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableBlankTemplate");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableBlankTemplate = true;
            }

            GlobalParam.Instance.IsEnableRePrintingRecord = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableRePrintingRecord");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableRePrintingRecord = true;
            }

            GlobalParam.Instance.IsEnableRePrintingCert = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableRePrintingCert");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableRePrintingCert = true;
            }

            GlobalParam.Instance.IsProtectExcelWorksheet = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsProtectExcelWorksheet");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsProtectExcelWorksheet = systemSet.Value.Equals("1");
            }

            // A built-in default password applies when no row exists; a stored row replaces it as
            // it stands, even when its value is empty.
            GlobalParam.Instance.PasswordOfProtectingExcelWorksheet = "weltenix";
            systemSet = dao.GetValue("", "CalSettings", "Global", "PasswordOfProtectingExcelWorksheet");
            if (systemSet != null)
            {
                GlobalParam.Instance.PasswordOfProtectingExcelWorksheet = systemSet.Value;
            }

            GlobalParam.Instance.IsEnableSelfLogs = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableSelfLogs");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableSelfLogs = true;
            }

            GlobalParam.Instance.IsEnableLockWindows = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableLockWindows");
            if (systemSet != null)
            {
                if (systemSet.Value.Equals("1"))
                    GlobalParam.Instance.IsEnableLockWindows = true;
            }

            // 3600 is used when no row exists.
            GlobalParam.Instance.AutoLockTimer = 3600;
            systemSet = dao.GetValue("", "CalSettings", "Global", "AutoLockTimer");
            if (systemSet != null)
            {
                int timer = 1000;
                int.TryParse(systemSet.Value, out timer);
                GlobalParam.Instance.AutoLockTimer = timer;
            }

            GlobalParam.Instance.UserDataIsolation = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "UserDataIsolation");
            if (systemSet != null)
            {
                GlobalParam.Instance.UserDataIsolation = systemSet.Value.Equals("1");
            }

            // Revoking audits, revoking approvals and choosing the audit user all default to
            // allowed; a stored row turns each one off unless it holds exactly "1".
            GlobalParam.Instance.IsPermitRevokeAudit = true; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsPermitRevokeAudit");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsPermitRevokeAudit = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsPermitRevokeApprove = true; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsPermitRevokeApprove");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsPermitRevokeApprove = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsAllowSelectAuditUser = true; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsAllowSelectAuditUser");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsAllowSelectAuditUser = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsOnlyExporPDF = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsOnlyExporPDF");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsOnlyExporPDF = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsOnlyAdminManageDatabase = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsOnlyAdminManageDatabase");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsOnlyAdminManageDatabase = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.NotAllowOprExportPrintReport = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "NotAllowOprExportPrintReport");
            if (systemSet != null)
            {
                GlobalParam.Instance.NotAllowOprExportPrintReport = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.OnlyAuditedReportCanExportPrint = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "OnlyAuditedReportCanExportPrint");
            if (systemSet != null)
            {
                GlobalParam.Instance.OnlyAuditedReportCanExportPrint = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.AllowNotCalculateCalibrationCycle = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "AllowNotCalculateCalibrationCycle");
            if (systemSet != null)
            {
                GlobalParam.Instance.AllowNotCalculateCalibrationCycle = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.AllowEmptyRecordNumber = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "AllowEmptyRecordNumber");
            if (systemSet != null)
            {
                GlobalParam.Instance.AllowEmptyRecordNumber = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsEnableRecordID = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsEnableRecordID");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsEnableRecordID = systemSet.Value.Equals("1");
            }

            // Defaults to editable; a stored row holding anything but "1" turns it off.
            GlobalParam.Instance.CalibrationFinishStatusEditable = true; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "CalibrationFinishStatusEditable");
            if (systemSet != null)
            {
                GlobalParam.Instance.CalibrationFinishStatusEditable = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsShowSupplyBlowdownConfig = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsShowSupplyBlowdownConfig");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsShowSupplyBlowdownConfig = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsBackupTimeOnlyDisplayDate = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsBackupTimeOnlyDisplayDate");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsBackupTimeOnlyDisplayDate = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.IsCertIndependentAudit = false; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsCertIndependentAudit");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsCertIndependentAudit = systemSet.Value.Equals("1");
            }

            GlobalParam.Instance.AllowAuditorSame = false;
            systemSet = dao.GetValue("", "CalSettings", "Global", "AllowAuditorSame");
            if (systemSet != null)
            {
                GlobalParam.Instance.AllowAuditorSame = systemSet.Value.Equals("1");
            }

            // The password rules come from the "SecurityControl" section through
            // LoadPasswordSecurity, which never returns null, rather than from this DAO.
            GlobalParam.Instance.PasswordSecurity = LoadPasswordSecurity();

            GlobalParam.Instance.IsFaceRecognitionEnabled = false; 
            systemSet = dao.GetValue("", "CalSettings", "Global", "IsFaceRecognitionEnabled");
            if (systemSet != null)
            {
                GlobalParam.Instance.IsFaceRecognitionEnabled = systemSet.Value.Equals("1");
            }

            // No path returns false; problems while reading surface as exceptions rather than as a
            // false result.
            return true;
        }

        /// <summary>
        /// Reads whether the database settings are protected by a password, and that password,
        /// kept beside the system log protection in the "CalSettings" section. A missing flag
        /// reads as off, a missing password as empty.
        /// </summary>
        public static void LoadDBConfigProtectedSetting()
        {
            var dao = new SystemSetDAO();
            SystemSet systemSet = dao.GetValue("", "CalSettings", "Global", "IsDBConfigProtectEnabled");
            // Only the exact string "1" enables protection; a missing row or any other text leaves
            // it off.
            GlobalParam.Instance.IsDBConfigProtectEnabled = systemSet != null && systemSet.Value.Equals("1");

            GlobalParam.Instance.DBConfigProtectPassWord = string.Empty;
            systemSet = dao.GetValue("", "CalSettings", "Global", "DBConfigProtectPassWord");
            // An empty stored password is treated like a missing one and keeps the empty default.
            if (systemSet != null && !string.IsNullOrEmpty(systemSet.Value))
            {
                GlobalParam.Instance.DBConfigProtectPassWord = systemSet.Value;
            }
        }

        /// <summary>
        /// Stores the database settings protection flag ("1"/"0") and its password, as
        /// LoadDBConfigProtectedSetting reads them.
        /// </summary>
        public static bool SaveDBConfigProtectedSetting()
        {
            var dao = new SystemSetDAO("", "CalSettings");
            dao.SetValue("", "CalSettings", "IsDBConfigProtectEnabled", "Global", GlobalParam.Instance.IsDBConfigProtectEnabled ? "1" : "0");
            // The password is written as GlobalParam holds it, and LoadDBConfigProtectedSetting
            // reads it back unchanged.
            dao.SetValue("", "CalSettings", "DBConfigProtectPassWord", "Global", GlobalParam.Instance.DBConfigProtectPassWord);
            return dao.Save();
        }
    }
}
