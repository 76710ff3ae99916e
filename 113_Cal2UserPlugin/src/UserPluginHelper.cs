/*
 * Lets the application work with an external entry program named in UserPluginProfile by passing
 * files back and forth. Each public operation first checks that the plugin is enabled and that the
 * entry program file exists. It then deletes the old response file, writes a request XML when the
 * operation needs one, and starts the program through CallUserPluginApp with a quoted function
 * name and arguments. It waits for the program to exit and then reads the response file. For
 * uploads, a missing response file means everything succeeded, while listed entries count as
 * failures; upload status is then stored. Signature lookup reads an image from a folder and asks
 * the program to download one at most once.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;
using System.Diagnostics;     
using System.Text.RegularExpressions;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel.Calibration;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Collections.ObjectModel;
using FileSysHelper = Cal2.Util.FileSysHelper;

namespace Cal2.UserPlugin
{
    /// <summary>
    /// Declares no instance state. Every member is static and depends only on the UserPluginProfile
    /// settings and the files named there, so calls share those files and must not overlap.
    /// </summary>
    public class UserPluginHelper : SimpleViewModel
    {
        static UserPluginHelper()
        {
           
        }

        #region 搜索用户UUT公共方法
        /// <summary>
        /// Passes 0, which the overload sends as an empty UUT type argument.
        /// </summary>
        public static UUTResponseMsg SearchUUT()
        {
            return SearchUUT(0);
        }

        /// <summary>
        /// Returns null when the plugin or UUT search is switched off or the entry program is
        /// missing. Otherwise it blocks until the program exits and returns what the parser makes
        /// of the response file. A type ID of 0 or less is sent as an empty argument: 12 becomes
        /// "12" and -1 becomes "".
        /// </summary>
        public static UUTResponseMsg SearchUUT(int uutTypeID)
        {
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledSerachUserUUT) return null;
            // The response file deleted next is the one parsed afterwards, so deleting it first
            // keeps a file from an earlier call from being read as this call's answer.
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

 
            //删除掉可能的搜索UUT的回传文件
            FileSysHelper.DeleteFile(UserPluginProfile.SearchUUT_Interface_ResponseFileName);

            //调用客户端搜索UUT接口函数
            CallUserPluginApp(UserPluginProfile.SearchUUT_Interface_Name
            , UserPluginProfile.ACalSessionID
            , UserPluginProfile.CurrentUser
            , UserPluginProfile.NewUserID
            , (uutTypeID > 0 ? uutTypeID.ToString() : ""));

            //分析Response报文
            UUTResponseMsg response = SearchUUTHelper.ParsingUUTResponseXml(UserPluginProfile.SearchUUT_Interface_ResponseFileName); 
            return response;
        }
        #endregion


        #region 根据条码查询用户UUT公共方法
        /// <summary>
        /// Only the general Enabled switch gates this lookup. The arguments are session, user, new
        /// user ID, UUT type ID (empty when 0 or less) and the raw barcode text. uutType and data
        /// are dereferenced without checks, so neither may be null.
        /// </summary>
        public static UUTResponseMsg GetUUTByBarcode(UUTType uutType, BarCodeData data)
        {
            //判断是否有启用该插件
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            //删除掉可能的之前的返回文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetUUTByBarcode_Interface_ResponseFileName);

            //调用客户端查询UUT的接口函数
            CallUserPluginApp(UserPluginProfile.GetUUTByBarcode_Interface_Name
            , UserPluginProfile.ACalSessionID
            , UserPluginProfile.CurrentUser
            , UserPluginProfile.NewUserID
            , (uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : "")
            , data.Data);

            //分析Response报文
            UUTResponseMsg response = SearchUUTHelper.ParsingUUTResponseXml(UserPluginProfile.GetUUTByBarcode_Interface_ResponseFileName);
            return response;
        }
        #endregion


        #region 上传记录本公共方法
        /// <summary>
        /// Shows the success message and sends an empty UUT type argument.
        /// </summary>
        public static int UploadRecord(List<CalibrationRecord> recordList)
        {
            return UploadRecord(recordList, true, 0);
        }

        /// <summary>
        /// Returns 0 when uploading is off or the entry program is missing. Otherwise it returns
        /// the number of records treated as uploaded. Exceptions from building the request or
        /// handling the response are not caught here and reach the caller.
        /// </summary>
        public static int UploadRecord(List<CalibrationRecord> recordList, bool showMsgbox, int uutTypeID)
        {
            //判断是否有启用该插件
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledUploadRecord) return 0;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return 0;

            //删除掉可能的之前的返回文件
            FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_ResponseFileName);

            // The request file must be written before the entry program starts. The else branch
            // returns 0 without launching the program.
            if (BuildCalibrationDataXml(recordList))
            {
                //调用客户端上传记录本的接口函数
                CallUserPluginApp(UserPluginProfile.UploadRecord_Interface_Name
                , UserPluginProfile.ACalSessionID
                , UserPluginProfile.CurrentUser
                , UserPluginProfile.NewUserID
                , (uutTypeID > 0 ? uutTypeID.ToString() : ""));

                // The handler either returns a count of 0 or more or throws, so a failed upload
                // reaches the caller as an exception rather than as -1.
                int result = HandleUploadRecordResponseXml(recordList);
                // With three records and one listed as failed, the result is 2 and the message
                // shows. With all three listed, the result is 0 and no message appears.
                if (result > 0 & showMsgbox)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS"));
                }
                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 根据选中的要上传的记录列表生成上传记录文件
        /// </summary>
        private static bool BuildCalibrationDataXml(List<CalibrationRecord> recordList)
        {
            // Builds a request whose root holds a CalibrationRecordList, with one
            // CertificateDAO-built element per record, in list order.
            XmlDocument doc = new XmlDocument();
            //创建XML声明
            XmlNode xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(xmldecl);

            //创建根节点
            XmlElement root = doc.CreateElement("UserPlugin_UploadCalibrationData_Request_Msg");
            doc.AppendChild(root);

            XmlElement calibrationDataInfo = doc.CreateElement("CalibrationRecordList");
            root.AppendChild(calibrationDataInfo);

            // Each record is wrapped in a fresh Certificate whose CertID is the record ID. The
            // response handler later matches reported failures against RecordID.
            foreach (var item in recordList)
            {
                Certificate cert = new Certificate();
                cert.CertID = item.RecordID;
                // An unknown business type is written back onto the caller's record, not only onto
                // the certificate. An ISO17025 standard gives Calibration and any other standard
                // gives Verification.
                if (item.CalibrationInfo.BusinessType.IsUnknown())
                {
                    if (item.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                    {
                        item.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    }
                    else
                    {
                        item.CalibrationInfo.BusinessType = BusinessType.Verification;
                    }
                }
                cert.BusinessType = item.CalibrationInfo.BusinessType;
                cert.CalRecord = item;
                cert.BuildDate = cert.UpdateDate = DateTime.Now;
                cert.BuildOperator = item.Operator;
                cert.CertRemark = "";
                cert.RecordFilePath = item.RecordFilePath;
                // DataFormat and CertResult follow whichever test data exist, and the as-left
                // result wins when both exist. With neither, both fields keep whatever defaults
                // Certificate gives them.
                if (cert.CalRecord.AsFoundData != null && cert.CalRecord.AsLeftData != null)
                {
                    cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft;
                    cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                }
                else if (cert.CalRecord.AsFoundData != null)
                {
                    cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsFound;
                    cert.CertResult = cert.CalRecord.AsFoundData.TestResult;
                }
                else if (cert.CalRecord.AsLeftData != null)
                {
                    cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsLeft;
                    cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                }
                cert.CertNo = "";
                bool needSaveCertCal = false;
                XmlElement xeCalibrationInfo = CertificateDAO.BuildCertificateXmlElement(doc, "", "", cert, ref needSaveCertCal, false);
                calibrationDataInfo.AppendChild(xeCalibrationInfo);
            }

            //删除掉可能的之前的请求文件
            FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_RequestFileName);
            // An empty record list still produces a file with an empty CalibrationRecordList. The
            // earlier delete makes sure only this call's request is on disk.
            doc.Save(UserPluginProfile.UploadRecord_Interface_RequestFileName);
            return true;
        }

        /// <summary>
        /// Reads the response. No file means every record succeeded. A non-empty ExceptionMessage
        /// means the whole upload failed. Otherwise each child of CalibrationRecordList names one
        /// failed record. Records counted as uploaded get status and date set on both the record
        /// and its CalibrationInfo, then are saved through CalibrationDataBAO. Every failure path
        /// logs and throws, so the returned value is never negative.
        /// </summary>
        private static int HandleUploadRecordResponseXml(List<CalibrationRecord> recordList)
        {
            //处理返回结果
            int result = 0;
            if (!File.Exists(UserPluginProfile.UploadRecord_Interface_ResponseFileName))
            {
                //没有返回文件，则认为全部上传成功
                result = recordList.Count;
                foreach (var item in recordList)
                {
                    item.UploadStatus = true;
                    item.UploadDate = DateTime.Now;
                    item.CalibrationInfo.UploadDate = DateTime.Now;
                    item.CalibrationInfo.UploadStatus = true;
                }

                try
                {
                    // The in-memory flags are already set before this save. If the save throws,
                    // the records still show UploadStatus true, and the exception is logged and
                    // rethrown.
                    Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    result = -1; throw ex;
                }
            }
            else
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(UserPluginProfile.UploadRecord_Interface_ResponseFileName);

                    // The leading // lets the root element sit at any depth. Any text in
                    // ExceptionMessage aborts the whole batch before any record is marked.
                    XmlNode nExceptionMessage = doc.SelectSingleNode("//UserPlugin_UploadCalibrationRecord_Response_Msg/ExceptionMessage");
                    if (nExceptionMessage != null && !string.IsNullOrEmpty(nExceptionMessage.InnerText))
                    {
                        result = -1;
                        // This exception is caught by the catch below, logged, and rethrown as a
                        // new Exception that carries only the message text.
                        throw new Exception(nExceptionMessage.InnerText);
                    }
                    XmlNode recordListNode = doc.SelectSingleNode("//UserPlugin_UploadCalibrationRecord_Response_Msg/CalibrationRecordList");
                    // An absent or empty list leaves result at 0, and no record is marked or
                    // saved, even though a response file exists.
                    if (recordListNode != null && recordListNode.ChildNodes != null && recordListNode.ChildNodes.Count > 0)
                    {
                        List<string[]> errorRecordInfo = new List<string[]>();
                        foreach (XmlNode item in recordListNode.ChildNodes)
                        {
                            // Each failure entry needs RecordID, RecordNo and ErrorMessage
                            // children. A missing one makes SelectSingleNode return null and
                            // InnerText throw, which ends in the catch. Only the RecordID column
                            // is used below.
                            errorRecordInfo.Add(new string[]
                            {
                                item.SelectSingleNode("RecordID").InnerText,
                                item.SelectSingleNode("RecordNo").InnerText,
                                item.SelectSingleNode("ErrorMessage").InnerText
                            });
                        }
                        // Counts entries, not matches. With 5 records and 2 entries the result is
                        // 3, even if an entry's RecordID matches no record, in which case 4
                        // records get marked.
                        result = recordList.Count - recordListNode.ChildNodes.Count;
                        var errorIDList = errorRecordInfo.Select(t => t[0]);
                        // Reassigning recordList narrows only the local variable. The caller's
                        // list keeps every record, but the remaining ones are the same objects and
                        // are changed in place.
                        recordList = recordList.Where(t => !errorIDList.ToList().Contains(t.RecordID)).ToList();
                        foreach (var item in recordList)
                        {
                            item.UploadStatus = true;
                            item.UploadDate = DateTime.Now;
                            item.CalibrationInfo.UploadDate = DateTime.Now;
                            item.CalibrationInfo.UploadStatus = true;
                        }
                        Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    result = -1;
                    // Callers see only the message text: either the entry program's
                    // ExceptionMessage or the load or save error.
                    throw new Exception(ex.Message);
                }
            }
            return result;
        }
        
        #endregion

        #region 上传证书数据公共方法
        /// <summary>
        /// Uses the same file exchange as UploadRecord, but for certificate views and without a UUT
        /// type argument. Every exception is caught here. With showMsgbox false it is rethrown.
        /// With showMsgbox true the method returns -1 and shows nothing.
        /// </summary>
        public static int UploadCertificate(List<CertificateDataView> certList, bool showMsgbox)
        {
            try
            {
                //判断是否有启用该插件
                if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledUploadCertificate) return 0;
                if (!File.Exists(UserPluginProfile.EntryProgram)) return 0;

                //删除掉可能的之前的返回文件
                FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_ResponseFileName);

                if (BuildCertificateXml(certList))
                {
                    //调用客户端上传证书的接口函数
                    CallUserPluginApp(UserPluginProfile.BuildCertificate_Interface_Name
                    , UserPluginProfile.ACalSessionID
                    , UserPluginProfile.CurrentUser
                    , UserPluginProfile.NewUserID);
             
                    // The result is the number of certificates treated as uploaded. For example, 4
                    // certificates with one listed in the response give 3 and, with showMsgbox,
                    // the success message.
                    int result = HandleUploadCertificateResponseXml(certList);
                    if (showMsgbox && result > 0)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS"));
                    }
                    return result;
                }
                return 0;
            }
            catch (Exception ex)
            {
                if (!showMsgbox) throw ex;
                return -1;
            }
        }

        /// <summary>
        /// Null entries are skipped. Each remaining view contributes its stored certificate XML,
        /// with the file path replaced by the view's current CertificateFilePath.
        /// </summary>
        private static bool BuildCertificateXml(List<CertificateDataView> certList)
        {
            XmlDocument doc = new XmlDocument();
            //创建XML声明
            XmlNode xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(xmldecl);

            //创建根节点
            XmlElement root = doc.CreateElement("UserPlugin_BuildCertificate_Request_Msg");
            doc.AppendChild(root);

            XmlElement doct = doc.CreateElement("CertificateList");
            root.AppendChild(doct);

            foreach (var item in certList)
            {
                if (item == null) continue;
                XmlElement certInfo = doc.CreateElement("Certificate");
                // Setting InnerXml parses the stored XML inside a throwaway wrapper element.
                // Malformed XML throws, and UploadCertificate catches the exception.
                certInfo.InnerXml = item.CertificateReference.CertDataXml;
                // The stored XML must have a top-level Certificate with
                // Certificate_Base_Information/CertificateFilePath. Without that path,
                // SelectSingleNode returns null and the assignment throws.
                certInfo.SelectSingleNode("Certificate/Certificate_Base_Information/CertificateFilePath").InnerText = item.CertificateFilePath;
                // AppendChild moves the inner Certificate node out of the wrapper into the list,
                // so the wrapper element itself never appears in the saved file.
                doct.AppendChild(certInfo.SelectSingleNode("Certificate"));
            }

            //删除掉可能的之前的请求文件
            FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_RequestFileName);

            doc.Save(UserPluginProfile.BuildCertificate_Interface_RequestFileName);

            return true;
        }

        /// <summary>
        /// Mirrors the record handler. A non-empty ExceptionMessage aborts the batch, and
        /// CertificateList children are matched by CertID. Certificates accepted get CertUploadDate
        /// and CertDataSyncStatus set, then are stored through
        /// CertificateDAO.UpdateUploadCertFileInfo.
        /// </summary>
        private static int HandleUploadCertificateResponseXml(List<CertificateDataView> certList)
        {
            //处理返回结果
            int result = 0;
            if (!File.Exists(UserPluginProfile.BuildCertificate_Interface_ResponseFileName))
            {
                //没有返回文件，则认为全部上传成功
                result = certList.Count;
                foreach (var item in certList)
                {
                    item.CertUploadDate = DateTime.Now;
                    item.CertDataSyncStatus = true;
                }
                try
                {
                    // Without a response file, every certificate is flagged and written in one
                    // call. If that call fails, it is logged and rethrown after the flags are
                    // already set.
                    CertificateDAO.UpdateUploadCertFileInfo(new ObservableCollection<CertificateDataView>(certList), false);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    result = -1; throw ex;
                }

            }
            else
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(UserPluginProfile.BuildCertificate_Interface_ResponseFileName);

                    XmlNode nExceptionMessage = doc.SelectSingleNode("//UserPlugin_UploadCertificate_Response_Msg/ExceptionMessage");
                    if (nExceptionMessage != null && !string.IsNullOrEmpty(nExceptionMessage.InnerText))
                    {
                        result = -1;
                        throw new Exception(nExceptionMessage.InnerText);
                    }
                    XmlNode certListNode = doc.SelectSingleNode("//UserPlugin_UploadCertificate_Response_Msg/CertificateList");
                    // An absent or empty CertificateList leaves result at 0 with nothing updated.
                    if (certListNode != null && certListNode.ChildNodes != null && certListNode.ChildNodes.Count > 0)
                    {
                        List<string[]> errorCertInfo = new List<string[]>();
                        foreach (XmlNode item in certListNode.ChildNodes)
                        {
                            // CertID, CertNo and ErrorMessage are each required per entry, and a
                            // missing one throws into the catch. Only CertID is used for matching.
                            errorCertInfo.Add(new string[]
                            {
                                item.SelectSingleNode("CertID").InnerText,
                                item.SelectSingleNode("CertNo").InnerText,
                                item.SelectSingleNode("ErrorMessage").InnerText
                            });
                        }
                        // As with records, each returned entry counts as one failed certificate.
                        // Only the certificates that are not listed are marked uploaded and
                        // updated.
                        result = certList.Count - certListNode.ChildNodes.Count;
                        var errorIDList = errorCertInfo.Select(t => t[0]);
                        // Only the local certList is narrowed. The caller's list keeps the failed
                        // certificates, whose flags stay unchanged.
                        certList = certList.Where(t => !errorIDList.ToList().Contains(t.CertID)).ToList();
                        foreach (var item in certList)
                        {
                            item.CertUploadDate = DateTime.Now;
                            item.CertDataSyncStatus = true;
                        }
                        CertificateDAO.UpdateUploadCertFileInfo(new ObservableCollection<CertificateDataView>(certList), false);
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    result = -1;
                    // The caught exception object itself is rethrown, and UploadCertificate then
                    // decides whether it reaches the caller.
                    throw ex;
                }
            }
            return result;

        }
        #endregion


        #region 获取记录编号公共方法
        /// <summary>
        /// Asks for count record numbers for the UUT type and returns the parsed response as it is.
        /// Returns null when the plugin is off or the entry program is missing. count is sent as
        /// plain decimal text, for example 5 as "5".
        /// </summary>
        public static RecordNoResponseMsg GetRecordNo(UUTType uutType, int count)
        {
            //判断是否有启用该插件
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            //删除掉可能的之前的返回文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);

            //调用客户端获取记录编号的接口函数
            CallUserPluginApp(UserPluginProfile.GetRecordNo_Interface_Name
            , UserPluginProfile.ACalSessionID
            , UserPluginProfile.CurrentUser
            , UserPluginProfile.NewUserID
            , (uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : "")
            , count.ToString());

            //分析Response报文
            RecordNoResponseMsg response = RecordNoResponseMsg.ParsingResponseXml(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);
            return response;
        }

        /// <summary>
        /// Single-number variant that sends "1" as the count and reduces the response to a string.
        /// It returns null when the plugin is off or the entry program is missing. It returns ""
        /// when the response is absent, unsuccessful or has no numbers. Otherwise it returns the
        /// first number.
        /// </summary>
        public static string GetRecordNo(UUTType uutType)
        {
            //判断是否有启用该插件
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            //删除掉可能的之前的返回文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);

            //调用客户端获取记录编号的接口函数
            CallUserPluginApp(UserPluginProfile.GetRecordNo_Interface_Name
            , UserPluginProfile.ACalSessionID
            , UserPluginProfile.CurrentUser
            , UserPluginProfile.NewUserID
            , (uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : "")
            , "1");

            //分析Response报文
            RecordNoResponseMsg response = RecordNoResponseMsg.ParsingResponseXml(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);
            if (response == null || !response.IsSuccess || response.RecordNoList == null || response.RecordNoList.Count == 0) return "";
            return response.RecordNoList[0];
        }
        #endregion

        #region 获取电子签名图片公共方法
        /// <summary>
        /// Passes an unknown business type, so an empty business type argument is sent. user must
        /// not be null.
        /// </summary>
        public static string GetElectricSignatureFile(User user)
        {
            return GetElectricSignatureFile(user.FullName, user.UserName, BusinessType.Unknow);
        }

        /// <summary>
        /// Looks for a decodable image under ElectricSignaturePicturePath, in a folder named after
        /// the cleaned full name and then the business type ID. If none is found, it asks the entry
        /// program once to fetch the signature and looks again. Returns "" at once when the plugin
        /// is off or the entry program is missing.
        /// </summary>
        public static string GetElectricSignatureFile(string userFullName, string userName, BusinessType bizType)
        {
            if (!UserPluginProfile.Enabled) return "";
            if (!File.Exists(UserPluginProfile.EntryProgram)) return "";

            //先从电子签名图片目录中直接读取。
            string bizTypeID = bizType.IsUnknown() ? "" : bizType.TypeID.ToString();
            string fullName = FileSysHelper.ReplaceInvalidChar(userFullName, "_");
            var path = Path.Combine(UserPluginProfile.ElectricSignaturePicturePath, fullName, bizType.TypeID.ToString());
            bool IsRetryDownload = false;
           
            // Runs at most twice: a first lookup, one download call, then a second lookup.
            // IsRetryDownload is set before the call, so the second miss breaks out.
            while (true)
            {
                if (Directory.Exists(path))
                {
                    //定位匹配的图片文件(图片任意，只要确认是图片就行)
                    var files = Directory.GetFiles(path, "*.*")
                                          .Where(file => file.ToLower().EndsWith(".jpg")
                                                      || file.ToLower().EndsWith(".png")
                                                      || file.ToLower().EndsWith(".gif")
                                                      || file.ToLower().EndsWith(".bmp")).ToArray();
                    // Only the extension is checked, without regard to case, so SIGN.PNG passes.
                    // The first candidate that decodes is returned, in the order
                    // Directory.GetFiles lists the files.
                    for (int i = 0; i < files.Count(); i++)
                    {
                        // The read sits outside the try, so an I/O error here reaches the caller
                        // instead of skipping the file.
                        byte[] buffer = File.ReadAllBytes(files[i]);
                        // A file that fails to decode is swallowed by the empty catch, and the
                        // loop tries the next file.
                        try
                        {
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bitmap.StreamSource = new MemoryStream(buffer);
                            bitmap.EndInit();
                            if (bitmap != null) return files[i];
                        }
                        catch { }
                    }
                }

                //读取不到文件，则重新从用户数据库中下载一次
                if (IsRetryDownload) break;//文件不存在且是重复下载，则返回空地址
                else IsRetryDownload = true;

                // The lookup matches the full name exactly, with case, against the cached user
                // list, loading the list first if it is empty. The first match in list order wins.
                // With no match, an empty login name is sent.
                if (string.IsNullOrEmpty(userName))
                {
                    //如果登陆的用户名为空，则根据用户的姓名获取用户的登陆名。如果用户姓名重复，则无法判定。
                    if (UserDAO.AllUserBaseInfos == null || UserDAO.AllUserBaseInfos.Count == 0)
                        UserDAO.GetAllUserBaseInfo();

                    User user = UserDAO.AllUserBaseInfos.FirstOrDefault(t => t.FullName.Equals(userFullName));
                    userName = user != null ? user.UserName : "";
                }

                //调用客户端查询用户的电子签名接口函数
                CallUserPluginApp(UserPluginProfile.GetElectricSignature_Interface_Name
                , UserPluginProfile.ACalSessionID
                , userFullName
                , userName
                , bizTypeID);
            }
            // Reached only when the second lookup also finds no usable image.
            return "";
        }
        #endregion
        #region 公共函数
        /// <summary>
        /// 调用外部应用程序
        /// </summary>
        /// <param name="funcCode">接口函数名</param>
        /// <param name="otherArgs">接口函数的参数</param>
        /// <returns>
        /// 外部应用程序的返回值。
        /// </returns>
        private static int CallUserPluginApp(string funcCode, params string[] otherArgs)
        {
            //创建工作目录
            if (!Directory.Exists(UserPluginProfile.DataExchangePath))
                Directory.CreateDirectory(UserPluginProfile.DataExchangePath);

            // The exchange folder is created before launch. The command line is the function code
            // followed by the extra arguments, each quoted and joined with single spaces. For
            // example, F, s1, an empty string and 7 give "F" "s1" "" "7", so empty arguments keep
            // their position.
            string appArguments = "";
            List<string> args = new List<string>();
            args.Add(funcCode);
            if (otherArgs != null && otherArgs.Length > 0)
            {
                args.AddRange(otherArgs);
            }

            //为参数(非空参数)加上双引号， 用Join()函数把多个用空格区隔的参数连接起来。
            for (int i = 0; i < args.Count; i++) args[i] = QuoteArgument(args[i]);
            // With only the function code, both branches give the same single quoted token.
            if (args.Count > 1)
            {
                appArguments = string.Join(" ", args.ToArray());
            }
            else
            {
                appArguments = args[0];
            }

            // Starts the configured entry program directly. WaitForExit has no timeout, so the
            // calling thread blocks until the program ends.
            Process p = new Process() { StartInfo = new ProcessStartInfo(UserPluginProfile.EntryProgram, appArguments) };
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }

        /// <summary>
        /// 为单个命令行参数加上双引号，并转义其中的双引号和结尾的反斜杠
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            // Follows the usual Windows command-line quoting. A null argument becomes "". Each
            // double quote gets its preceding backslashes doubled plus one more backslash. A
            // trailing run of backslashes is doubled so it cannot escape the closing quote. For
            // example, a"b becomes "a\"b" and C:\dir\ becomes "C:\dir\\".
            if (arg == null) arg = "";
            string escaped = Regex.Replace(arg, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
        #endregion
        #region 清理本地缓存数据
        /// <summary>
        /// Does nothing when the plugin is off. It reads the exchange folder from the General
        /// section of the profile INI file and falls back to a folder under the user's Personal
        /// folder when the value is empty. It then makes sure the path ends with a backslash before
        /// using it.
        /// </summary>
        public static void ClearCacheData()
        {
            if (UserPluginProfile.Enabled)
            {
                string s_dataExchangePath = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "DataExchangePath");
                if (s_dataExchangePath.Equals(""))
                {
                    s_dataExchangePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BrasaVo\\";
                }
                if (!s_dataExchangePath.EndsWith(@"\")) s_dataExchangePath += @"\";
                DirectoryInfo pathInfo = new DirectoryInfo(s_dataExchangePath);
                // Only the subfolders are deleted. Files directly in the exchange folder, such as
                // request and response XML, stay. If the folder does not exist, there is nothing
                // to delete.
                if (!pathInfo.Exists) return;
                // TopDirectoryOnly lists only the immediate subfolders, and each one is handed
                // whole to FileSysHelper.DirectoryDelete.
                DirectoryInfo[] dirList = pathInfo.GetDirectories("*.*", SearchOption.TopDirectoryOnly);
                if (dirList != null)
                {
                    foreach (var item in dirList) FileSysHelper.DirectoryDelete(item.FullName);
                }
            }
        }
        #endregion
    }
}
