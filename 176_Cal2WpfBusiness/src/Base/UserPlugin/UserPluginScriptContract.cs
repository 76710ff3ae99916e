/*
 * Bridges the application to a user-supplied Python plugin script for barcode lookups, calibration
 * record uploads and certificate uploads. Each of these builds an anonymous request object and
 * calls the matching script function under the Python engine lock if the script defines it. It
 * then reads the outcome from a JSON response file through UserPluginHelper or SearchUUTHelper.
 * The logged-in user is stored once in a static field by SetLoginUser and sent with both upload
 * methods, so it must be set before uploading. The uploads report failures either by returning -1
 * or by rethrowing, depending on showMsgbox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugin;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Scripts;
using Cal2.Util;
using Cal2.UserPlugs.UserPlugsBase;
using FileSysHelper = Cal2.Util.FileSysHelper;

namespace Cal2.Wpf.Business.Base.UserPlugin
{
    //<DocumentScript>
    /// <summary>
    /// 用户插件脚本
    /// </summary>
    //</DocumentScript>
    public class UserPluginScriptContract : ScriptContract
    {
        //登录用户
        public static dynamic user;
        /// <summary>
        /// Binds the contract to the Python engine under the module name "UserPlugin"; "acal" is
        /// passed to ScriptContract as it stands.
        /// </summary>
        public UserPluginScriptContract() :
            base(ScriptEngineType.Python, "UserPlugin", "acal") { }

        //<DocumentScript>
        /// <summary>
        /// 设置已登录用户
        /// </summary>
        /// <param name="acalUser"></param>
        /// <returns></returns>
        //</DocumentScript>
        public static void SetLoginUser(User acalUser)
        {
            // Maps the domain user into the field names the script sees, for example JobNumber
            // becomes EmployeeID and NewUserID becomes UserID; being static, it is shared by all
            // instances.
            user = new
            {
                UserID = acalUser.NewUserID,
                UserName = acalUser.UserName,
                FullName = acalUser.FullName,
                Department = acalUser.Department,
                EmployeeID = acalUser.JobNumber,
                Telephone = acalUser.Telephone,
                Position = acalUser.Position
            };
        }

        //<DocumentScript>
        /// <summary>
        /// 通过条码及被校产品类型获取被校产品信息
        /// </summary>
        /// <param name="uutType">产品类型</param>
        /// <param name="data">条码数据</param>
        /// <returns></returns>
        //</DocumentScript>
        public UUTResponseMsg GetUUTByBarcode(UUTType uutType, BarCodeData data)
        {
            //未启动功能则直接返回
            if (!UserPluginProfile.Enabled)
                return null;

            //删除上次结果文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetUUTByBarcode_Interface_ResponseFileName);
            // The user sent here is UserPluginHelper.LoginUser, not the static user field used by
            // the uploads. A type ID of 0 or below becomes an empty string, while 12 becomes "12".
            dynamic request = new
            {
                user = UserPluginHelper.LoginUser,
                //类型ID
                type = uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : "",
                //条码
                code = data.Data
            };

            string xmlContent = "";
            // The lock is held only for the script call and is released by the using block even if
            // the script throws; the call is skipped when the script lacks the function.
            using (ScriptEngineProvider.AcquireLock(ScriptEngineType.Python))
            {
                if (IsContainMember("getUUTByBarcode"))
                    xmlContent = scriptModule.getUUTByBarcode(request);
            }
            //解析Json文件
            UUTResponseMsg u = SearchUUTHelper.ParsingJsonDUTResponseXml(UserPluginProfile.GetUUTByBarcode_Interface_ResponseFileName);
            // The result is parsed from the response file rather than taken from the script's
            // return value, so deleting the old file first keeps an earlier lookup's answer from
            // being parsed.
            return u;
        }

        /// <summary>
        /// Convenience overload that shows the success message and sends an empty type.
        /// </summary>
        public int UploadRecord(List<CalibrationRecord> recordList) { return UploadRecord(recordList, true, 0); }

        //<DocumentScript>
        /// <summary>
        /// 采用JsonString作为输出，因为要传递中文，读取若为xml文件编码问题很严重
        /// 上传校准记录
        /// </summary>
        /// <param name="recordList"></param>
        /// <returns></returns>
        //</DocumentScript>
        public int UploadRecord(List<CalibrationRecord> recordList, bool showMsgbox, int uutTypeID)
        {
            //未启动功能则直接返回
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledUploadRecord)
                return 0;
            // Returns 0 when the JSON built from the records is empty and otherwise the value from
            // HandleUploadCalRecordResponseJson. On error it returns -1 when showMsgbox is true
            // and rethrows when it is false, so silent callers handle failures themselves.
            try
            {
                //删除上次结果文件
                FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_JsonResponseFileName);
                string parameter = UserPluginHelper.BuildCalRecordJsonString(recordList, true);
                if (!string.IsNullOrEmpty(parameter))
                {
                    dynamic request = new
                    {
                        //用戶信息
                        user = user,
                        //类型ID
                        type = uutTypeID > 0 ? uutTypeID.ToString() : "",
                        //文件内容
                        content = parameter
                    };

                    // Same locking pattern as the barcode lookup; afterwards the outcome is taken
                    // from the JSON response file, not from the script's return value.
                    using (ScriptEngineProvider.AcquireLock(ScriptEngineType.Python))
                    {
                        if (IsContainMember("uploadRecord"))
                            parameter = scriptModule.uploadRecord(request);
                    }
                    //解析Json文件
                    int r = UserPluginHelper.HandleUploadCalRecordResponseJson(recordList);

                    // The success message appears only for a positive result and only when
                    // showMsgbox is true.
                    if (r > 0 & showMsgbox)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS"));
                    }
                    return r;
                }
                return 0;
            }
            catch (Exception err)
            {
                if (!showMsgbox)
                    throw err;
                return -1;
            }
        }

        //<DocumentScript>
        /// <summary>
        /// 上传电子证书
        /// </summary>
        /// <param name="certList"></param>
        /// <returns></returns>
        //</DocumentScript>
        public int UploadCertificate(List<CertificateDataView> certList, bool showMsgbox)
        {
            // Builds the certificate JSON and hands it to the script's uploadCertificate function
            // under the engine lock. UserPluginHelper then reads the response for the given
            // certificates.
            try
            {
                string result = UserPluginHelper.BuildCertificateJsonString(certList);
                dynamic request = new
                {
                    //用戶信息
                    user = user,
                    //文件内容
                    content = result
                };
                using (ScriptEngineProvider.AcquireLock(ScriptEngineType.Python))
                {
                    if (IsContainMember("uploadCertificate"))
                        result = scriptModule.uploadCertificate(request);
                }
                //解析Json文件
                int r = UserPluginHelper.HandleUploadCertificateResponseJson(certList);
                if (showMsgbox & r > 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS"));
                }
                return r;
            }
            catch (Exception err)
            {
                // Without a message box the exception goes back to the caller; with one, -1
                // signals failure.
                if (!showMsgbox)
                    throw err;
                return -1;
            }
        }
    }
}
