/*
 * Implements the plugin operations the application uses for devices, calibration records,
 * certificates and users. Most of them follow one pattern: return early when the plugin is
 * disabled or its entry program is missing, delete the stale response file, write an XML or JSON
 * request file, then call CallUserPluginApp with the session ID, user and user ID after the
 * function code. The reply is then read through GetResponseContent and parsed. GetResponseContent
 * returns the pipe reply in resident mode and reads the response file otherwise, so the parsing
 * code is shared by both modes. Uploads mark accepted items as uploaded in the local store, and
 * some operations hand off to ScriptContract when the Python engine is selected.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;

using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase.Entities;
using Cal2.UserPlugs.UserPlugsBase.Utils;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Core.Services;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;


using System.Linq;
using Cal2.Wpf.Helpers;
using Microsoft.Win32;

using BrasaVo.Common;
using BrasaVo.Common.IPC.ProcessCommunication;
using BrasaVo.Common.Utils;
using BrasaVo.Common.Models;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Dynamic;

using Cal2.UserPlugin;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cal2.DataAccess;

using INIFile = Cal2.Util.INIFile;
using BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType;
using FileSysHelper = Cal2.Util.FileSysHelper;

namespace Cal2.Wpf.Business.Base.UserPlugin
{
    public partial class UserPluginHelper : SimpleViewModel
    {
        /// <summary>
        /// Cache for SearchUUTViewModelType. It stays null, and is looked up again on each read,
        /// while the type cannot be resolved.
        /// </summary>
        private static Type searchUUTViewModelType;

        /// <summary>
        /// Anonymous snapshot of the logged-in user, set by SetLoginUser and exposed through
        /// LoginUser.
        /// </summary>
        public static object user;

        #region SearchUUT

        public static UUTResponseMsg SearchUUT() {
            // Type ID 0 means no type filter: it is sent to the plugin as an empty argument.
            return SearchUUT(0);
        }

        public static UUTResponseMsg SearchUUT(int uutTypeID) {
            return SearchUUT(uutTypeID, true);
        }

        /// <summary>
        /// 查询设备
        /// </summary>
        public static UUTResponseMsg SearchUUT(int uutTypeID, bool isSupplementInfo) {
            // Returns null when searching is disabled or the entry program is missing; no request
            // is sent in either case.
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledSerachUserUUT) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 删除回复文件
            FileSysHelper.DeleteFile(UserPluginProfile.SearchUUT_Interface_ResponseFileName);
            // Both the old and the new response files are deleted, so a reply left over from an
            // earlier search cannot be parsed as this one's.
            FileSysHelper.DeleteFile(UserPluginProfile.SearchUUT_Interface_NewResponseFileName);

            UUTResponseMsg response = null;
            // When the preset window is disabled, the external program does the search. When it is
            // enabled, an in-process view does the search and this method reads the files it
            // leaves behind.
            if (!UserPluginProfile.Enabled_Preset_SearchUUT_Window) {
                var functionInfo = new ACalPluginFunctionInfo() {
                    FuncCode = UserPluginProfile.SearchUUT_Interface_Name,
                    CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                    ResponseFilePath = UserPluginProfile.SearchUUT_Interface_NewResponseFileName
                };
                // Type and supplement flags go after the user arguments. For example, uutTypeID 0
                // with isSupplementInfo false sends an empty type argument followed by
                // SearchOnlyWithoutSupplement. With isSupplementInfo true, the last argument is
                // empty.
                CallUserPluginApp(functionInfo
                    , UserPluginProfile.ACalSessionID
                    , UserPluginProfile.CurrentUser
                    , UserPluginProfile.NewUserID
                    , uutTypeID > 0 ? uutTypeID.ToString() : ""
                    , isSupplementInfo ? string.Empty : "SearchOnlyWithoutSupplement"
                    );
                // Once the plugin call returns, the main window is raised on the UI thread.
                // Topmost is set and then cleared, so the window comes to the front without
                // staying pinned above others.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    var mainWin = Application.Current.MainWindow;
                    if (mainWin != null) {
                        mainWin.Topmost = true;
                        mainWin.Activate();
                        mainWin.Topmost = false;
                    }
                }));

                // The old response file is tried first and then the new one. In resident mode,
                // GetResponseContent ignores the path and returns the pipe text both times.
                functionInfo.ResponseFilePath = UserPluginProfile.SearchUUT_Interface_ResponseFileName;
                var responseContent = GetResponseContent(functionInfo);
                if (string.IsNullOrEmpty(responseContent)) {
                    functionInfo.ResponseFilePath = UserPluginProfile.SearchUUT_Interface_NewResponseFileName;
                    responseContent = GetResponseContent(functionInfo);
                }

                // 解析回复文件
                if (!string.IsNullOrEmpty(responseContent)) {
                    // The reply is parsed as XML first. If that yields no message or an empty UUT
                    // list, it is parsed again as JSON.
                    response = SearchUUTHelper.ParsingUUTResponseXmlFromContent(responseContent);
                    if (response == null || response.UUTList == null || response.UUTList.Count == 0) {
                        response = SearchUUTHelper.ParsingJsonDUTResponseXmlFromContent(responseContent);
                    }
                }
            } else {
                if (SearchUUTViewModelType != null) {
                    // The view model is created by reflection with uutTypeID as its constructor
                    // argument. Both response files are then parsed from disk: the old file as
                    // XML, then the new file as JSON when the XML parse gives null.
                    var viewModel = Activator.CreateInstance(SearchUUTViewModelType, uutTypeID);
                    ModuleManager.Instance.ShowView(ServiceLocator.Instance.Resolve<IUIVisualizer>(),
                                                    "Cal2UI_UserPlugin_SearchUUTView",
                                                    viewModel,
                                                    ModuleManager.Instance.CurrentModuleActivatedViewKey);
                }
                response = SearchUUTHelper.ParsingUUTResponseXml(UserPluginProfile.SearchUUT_Interface_ResponseFileName);
                if (response == null) {
                    response = SearchUUTHelper.ParsingJsonDUTResponseXml(UserPluginProfile.SearchUUT_Interface_NewResponseFileName);
                }
            }
            return response;
        }

        /// <summary>
        /// Resolved by assembly-qualified name. Type.GetType returns null when the assembly cannot
        /// be loaded, and the preset-window branch then skips showing the view.
        /// </summary>
        public static Type SearchUUTViewModelType {
            get {
                if (searchUUTViewModelType == null)
                    searchUUTViewModelType = Type.GetType("Cal2.Wpf.Business.UserPluginApp.ViewModels.SearchUUTViewModel,Cal2.Wpf.Business.UserPluginApp");
                return searchUUTViewModelType;
            }
        }

        /// <summary>
        /// 根据条码获取设备
        /// </summary>
        public static UUTResponseMsg GetUUTByBarcode(UUTType uutType, BarCodeData data) {
            if (!UserPluginProfile.Enabled) return null;

            // With the Python engine, the script contract answers directly, before the entry
            // program check.
            if (UserPluginProfile.PythonEngine)
                return ScriptContract.GetUUTByBarcode(uutType, data);

            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 删除回复文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetUUTByBarcode_Interface_ResponseFileName);

            var functionInfo = new ACalPluginFunctionInfo() {
                FuncCode = UserPluginProfile.GetUUTByBarcode_Interface_Name,
                CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                ResponseFilePath = UserPluginProfile.GetUUTByBarcode_Interface_NewResponseFileName
            };
            // The barcode text is the last argument, after the type ID, which is empty when the ID
            // is 0 or less.
            CallUserPluginApp(functionInfo
                , UserPluginProfile.ACalSessionID
                , UserPluginProfile.CurrentUser
                , UserPluginProfile.NewUserID
                , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                , data.Data
                );

            var responseContent = GetResponseContent(functionInfo);

            // 解析回复文件
            UUTResponseMsg response = SearchUUTHelper.ParsingUUTResponseXmlFromContent(responseContent);
            if (response == null) {
                response = SearchUUTHelper.ParsingJsonDUTResponseXmlFromContent(responseContent);
            }
            return response;
        }

        #endregion

        #region UploadRecord

        public static int UploadRecord(List<CalibrationRecord> recordList) {
            // Defaults: the message box is shown after a successful upload, and no type argument
            // is sent.
            return UploadRecord(recordList, true, 0);
        }

        /// <summary>
        /// 上传记录，ACal2系统调用方法
        /// </summary>
        /// <param name="recordList">需要上传的记录列表</param>
        /// <returns>成功上传的数量</returns>
        public static int UploadRecord(List<CalibrationRecord> recordList, bool showMsgbox, int uutTypeID) {
            // Returns the number of records uploaded, or 0 when uploading is disabled or the entry
            // program is missing.
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledUploadRecord)
                return 0;

            if (UserPluginProfile.PythonEngine)
                return ScriptContract.UploadRecord(recordList, showMsgbox, uutTypeID);

            if (!File.Exists(UserPluginProfile.EntryProgram))
                return 0;

            if (
                UserPluginProfile.MessageFormat == UserPluginMessageFormat.Hybrid ||
                UserPluginProfile.MessageFormat == UserPluginMessageFormat.Hybrid
                ) {
                // The split returns an anonymous-typed object, so dynamic is used to reach its two
                // lists. For example, with three records where two belong to class 100 with type
                // 100100, two go as XML and one as JSON, and the two counts are added.
                dynamic j = SplitSupportXmlCalRecord(recordList);
                int countPrior = (j.SupportXmlRecordList.Count > 0) ?
                                    UploadCalRecordXml(j.SupportXmlRecordList, showMsgbox, uutTypeID) : 0;

                int countDelay = (j.OtherRecordList.Count > 0) ?
                                    UploadCalRecordJson(j.OtherRecordList, showMsgbox, uutTypeID) : 0;

                return countPrior + countDelay;
            } else {
                return UploadCalRecordJson(recordList, showMsgbox, uutTypeID);
            }
        }

        /// <summary>
        /// 上传记录
        /// </summary>
        /// <param name="recordList"></param>
        /// <returns></returns>
        public static int UploadCalRecordXml(List<CalibrationRecord> recordList, bool showMsgbox, int uutTypeID) {
            try {
                FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_ResponseFileName);
                if (BuildCalibrationDataXml(recordList)) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = UserPluginProfile.UploadRecord_Interface_Name,
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = UserPluginProfile.UploadRecord_Interface_RequestFileName,
                        RequestFileContentText = File.ReadAllText(UserPluginProfile.UploadRecord_Interface_RequestFileName),
                        ResponseFilePath = UserPluginProfile.UploadRecord_Interface_ResponseFileName
                    };
                    // In resident mode, the pipe call stores the reply text on functionInfo. In
                    // process mode, the plugin is expected to write the response file that the
                    // handler reads next.
                    var res = CallUserPluginApp(functionInfo, UserPluginProfile.ACalSessionID, UserPluginProfile.CurrentUser, UserPluginProfile.NewUserID, uutTypeID > 0 ? uutTypeID.ToString() : "");

                    // 处理第三方回复报文格式 
                    int success = HandleUploadRecordResponseXml(recordList, functionInfo);
                    // The success box appears only when at least one record was accepted and the
                    // caller asked for messages.
                    if (success > 0 & showMsgbox) {
                        ACalMessageBox.ShowInfo(
                                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS")
                                            );
                    }
                    return success;
                }
                return 0;
            } catch (Exception ex) {
                if (!showMsgbox) throw ex;
                else return -1;
            }
        }

        /// <summary>
        /// 生成发送第三方系统的Xml文件
        /// </summary>
        private static bool BuildCalibrationDataXml(List<CalibrationRecord> recordList) {
            // Builds one Certificate per record under a CalibrationRecordList element, saves the
            // document over the request file and returns true. Any exception propagates to the
            // caller.
            var doc = new XmlDocument();
            XmlNode node;
            XmlElement element, root;
            XmlText text;

            //添加声明，声明必须为第一行
            node = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(node);

            //添加根节点
            root = doc.CreateElement("UserPlugin_UploadCalibrationData_Request_Msg");
            doc.AppendChild(root);

            //添加子节点
            element = doc.CreateElement("CalibrationRecordList");
            root.AppendChild(element);

            //保存记录列表到Xml
            foreach (CalibrationRecord record in recordList) {
                var cert = new Certificate();
                cert.CertID = record.RecordID;
                // An unknown business type is set on the record itself: ISO17025 records become
                // Calibration and all others become Verification. The input records are changed as
                // a side effect.
                if (record.CalibrationInfo.BusinessType.IsUnknown()) {
                    if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                        record.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    else
                        record.CalibrationInfo.BusinessType = BusinessType.Verification;
                }
                cert.BusinessType = record.CalibrationInfo.BusinessType;

                cert.CalRecord = record;
                cert.BuildDate = cert.UpdateDate = DateTime.Now;
                cert.BuildOperator = record.Operator;
                cert.CertRemark = "";

                //记录文件路径
                cert.RecordFilePath = record.RecordFilePath;
                //记录XML数据
                cert.CertDataXml = record.TextData;

                // When both data sets are present, the result is taken from the as-left data. With
                // only one present, that one's result is used. With neither, the format and result
                // stay unset.
                if (cert.CalRecord.AsFoundData != null && cert.CalRecord.AsLeftData != null) {
                    cert.DataFormat = TestDataType.AsFoundAndAsLeft;
                    cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                } else if (cert.CalRecord.AsFoundData != null) {
                    cert.DataFormat = TestDataType.AsFound;
                    cert.CertResult = cert.CalRecord.AsFoundData.TestResult;
                } else if (cert.CalRecord.AsLeftData != null) {
                    cert.DataFormat = TestDataType.AsLeft;
                    cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                }

                //生成报告不用补差
                cert.CertNo = "";

                bool IsCertDataError = false;
                var child = CertificateDAO.BuildCertificateXmlElement(doc, "", "", cert, ref IsCertDataError);
                element.AppendChild(child);

            }

            // 处理 request文件
            FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_RequestFileName);
            doc.Save(UserPluginProfile.UploadRecord_Interface_RequestFileName);

            return true;
        }

        /// <summary>
        /// Returns the pipe reply in resident mode. Otherwise it reads the response file and
        /// returns null when the path is empty or the file does not exist.
        /// </summary>
        private static string GetResponseContent(ACalPluginFunctionInfo functionInfo) {
            if (UserPluginProfile.EnabledResidentProcess) {
                return functionInfo.ResponseFileContentText;
            } else {
                string requestFilePath = functionInfo.ResponseFilePath;
                if (string.IsNullOrEmpty(requestFilePath) || !File.Exists(requestFilePath)) return null;
                string contentText = File.ReadAllText(requestFilePath);
                return contentText;
            }
        }

        /// <summary>
        /// An empty reply counts as full success, so every record is marked as uploaded. An XML
        /// reply is handled by its ExceptionMessage: UPDATE, OK, any other text, or none. Parse
        /// errors and thrown messages are logged and rethrown as a new exception that carries only
        /// the message.
        /// </summary>
        private static int HandleUploadRecordResponseXml(List<CalibrationRecord> recordList, ACalPluginFunctionInfo functionInfo) {
            int ret = 0;
            var responseContent = GetResponseContent(functionInfo);
            var responseIsNotEmpty = !String.IsNullOrEmpty(responseContent);
            if (!responseIsNotEmpty) {
                ret = UpdateRecordUploadStatus(recordList);
            } else {

                try {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(responseContent);
                    var exceptionMessageNode = xmlDocument.SelectSingleNode(@"//UserPlugin_UploadCalibrationRecord_Response_Msg/ExceptionMessage");
                    if (exceptionMessageNode != null && !string.IsNullOrEmpty(exceptionMessageNode.InnerText)) {
                        // UPDATE marks only the records whose RecordID appears in the reply list.
                        // It updates their sample numbers, then saves them. If the list node is
                        // missing or empty, nothing is marked and the result stays 0.
                        if (exceptionMessageNode.InnerText == "UPDATE") {
                            // 更改记录号
                            var recordListNode = xmlDocument.SelectSingleNode(@"//UserPlugin_UploadCalibrationRecord_Response_Msg/CalibrationRecordList");
                            if (recordListNode != null && recordListNode.ChildNodes != null && recordListNode.ChildNodes.Count > 0) {
                                var certErrorMessage = new List<string[]>();
                                foreach (XmlNode node in recordListNode.ChildNodes) {
                                    certErrorMessage.Add(new string[] { node.SelectSingleNode(@"RecordID").InnerText, node.SelectSingleNode(@"RecordNo").InnerText, node.SelectSingleNode(@"ErrorMessage").InnerText });
                                }
                                //成功数量
                                ret = recordList.Count;

                                var list = certErrorMessage.Select(t => t[0]);
                                recordList = recordList.Where(t => list.ToList().Contains(t.RecordID)).ToList();

                                foreach (CalibrationRecord record in recordList) {
                                    record.UploadStatus = true;
                                    record.UploadDate = DateTime.Now;
                                    record.CalibrationInfo.UploadDate = DateTime.Now;
                                    record.CalibrationInfo.UploadStatus = true;
                                }

                                // 处理UUT和CalibrationRecord的records字段 
                                recordList = UpdateACalInfo(recordList, certErrorMessage);
                                // 保存至缓存数据库                                    
                                CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
                            }
                        } else if (exceptionMessageNode.InnerText == "OK") {
                            // OK marks every record as uploaded, just as an empty reply does.
                            ret = UpdateRecordUploadStatus(recordList);
                        } else {
                            // Any other ExceptionMessage text is raised as the error.
                            ret = -1;
                            throw new Exception(exceptionMessageNode.InnerText);
                        }
                    } else {
                        // Without an ExceptionMessage, each listed entry names a failed record. If
                        // any entry carries error text, all the texts are joined by newlines and
                        // thrown.
                        var recordListNode = xmlDocument.SelectSingleNode(@"//UserPlugin_UploadCalibrationRecord_Response_Msg/CalibrationRecordList");
                        if (recordListNode != null && recordListNode.ChildNodes != null && recordListNode.ChildNodes.Count > 0) {
                            var recordErrorMessage = new List<string[]>();
                            var errorMessageList = new List<string>();
                            foreach (XmlNode node in recordListNode.ChildNodes) {
                                var errorMsg = node.SelectSingleNode(@"ErrorMessage").InnerText;

                                recordErrorMessage.Add(new string[] {
                                    node.SelectSingleNode(@"RecordID").InnerText,
                                    node.SelectSingleNode(@"RecordNo").InnerText,
                                    node.SelectSingleNode(@"ErrorMessage").InnerText
                                });

                                if (!string.IsNullOrEmpty(errorMsg)) {
                                    errorMessageList.Add(errorMsg);
                                }
                            }
                            if (errorMessageList.Count > 0) {
                                throw new Exception(String.Join(Environment.NewLine, errorMessageList));
                            }
                            //成功数量
                            ret = recordList.Count - recordListNode.ChildNodes.Count;

                            var list = recordErrorMessage.Select(t => t[0]);
                            recordList = recordList.Where(t => !list.ToList().Contains(t.RecordID)).ToList();

                            foreach (CalibrationRecord record in recordList) {
                                record.UploadStatus = true;
                                record.UploadDate = DateTime.Now;
                                record.CalibrationInfo.UploadDate = DateTime.Now;
                                record.CalibrationInfo.UploadStatus = true;
                            }

                            //保存
                            CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
                        }
                    }
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    ret = -1;
                    throw new Exception(ex.Message);
                }
            }
            return ret;
        }

        /// <summary>
        /// Marks every record and its calibration info as uploaded at the current time and saves
        /// them all, returning the count. An empty list returns 0. A failed save is logged and
        /// rethrown.
        /// </summary>
        public static int UpdateRecordUploadStatus(List<CalibrationRecord> recordList) {
            //成功数量
            int success = recordList.Count;

            foreach (CalibrationRecord record in recordList) {
                record.UploadStatus = true;
                record.UploadDate = DateTime.Now;
                record.CalibrationInfo.UploadDate = DateTime.Now;
                record.CalibrationInfo.UploadStatus = true;
            }
            try {
                CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
            } catch (Exception ex) {
                Cal2Logger.Instance.Exception(ex);
                success = -1;
                throw ex;
            }
            return success;
        }

        /// <summary>
        /// 更新记录上传状态
        /// </summary>
        private static int UpdateCertUploadStatus(List<CertificateDataView> certList) {
            //成功数量
            int success = certList.Count;

            DateTime datetime = DateTime.Now;
            foreach (CertificateDataView cert in certList) {
                cert.CertUploadDate = datetime;
                cert.CertDataSyncStatus = true;
            }
            try {
                CertificateDAO.UpdateUploadCertFileInfo(new ObservableCollection<CertificateDataView>(certList), false);
            } catch (Exception ex) {
                Cal2Logger.Instance.Exception(ex);
                success = -1;
                throw ex;
            }
            return success;
        }

        /// <summary>
        /// 更新设备样品编号
        /// </summary>
        /// <param name="recordList"></param>
        /// <returns></returns>
        private static List<CalibrationRecord> UpdateACalInfo(List<CalibrationRecord> recordList, List<string[]> certErrorMessage) {
            foreach (var record in recordList) {
                var certErrors = certErrorMessage.Where(u => u.Contains(record.RecordID)).ToList();
                string sampleNo = string.Empty;
                if (certErrors.Count > 0) {
                    sampleNo = certErrors[0][2];
                    record.UUTInfo.SampleNo = sampleNo;
                    //特殊处理UUT的编码
                    var dut = record.UUTInfo.ConvertToUUT();
                    if (dut != null && !string.IsNullOrEmpty(dut.UUTID)) {
                        var existUUT = UUTDAO.GetDataByUUTID(dut.UUTID);
                        if (existUUT != null) {
                            dut.SampleNo = sampleNo;
                            dut.UpdateDate = DateTime.Now;
                            bool isExist = UUTDAO.Save(dut);
                        }
                    }
                }
            }
            return recordList;
        }

        #endregion

        #region UploadRecordJson
        /// <summary>
        /// Records of types accepted by IsSupportBuildXmlMessage go to SupportXmlRecordList and all
        /// others to OtherRecordList, keeping their input order. The result is returned as object,
        /// so callers read the lists through dynamic.
        /// </summary>
        public static object SplitSupportXmlCalRecord(List<CalibrationRecord> cdvList) {
            var obj = new { SupportXmlRecordList = new List<CalibrationRecord>(), OtherRecordList = new List<CalibrationRecord>() };

            foreach (var item in cdvList) {

                if (IsSupportBuildXmlMessage(item.UUTConfiguration.UUTClassID, item.UUTConfiguration.UUTTypeID))
                    obj.SupportXmlRecordList.Add(item);
                else
                    obj.OtherRecordList.Add(item);
            }
            return obj;
        }

        /// <summary>
        /// 上传记录
        /// </summary>
        /// <param name="recordList"></param>
        /// <returns></returns>
        public static int UploadCalRecordJson(List<CalibrationRecord> recordList, bool showMsgbox, int uutTypeID) {
            try {
                FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_ResponseFileName);
                if (BuildCalRecordJson(recordList)) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = UserPluginProfile.UploadRecord_Interface_Name,
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = UserPluginProfile.UploadRecord_Interface_JsonRequestFileName,
                        RequestFileContentText = File.ReadAllText(UserPluginProfile.UploadRecord_Interface_JsonRequestFileName),
                        ResponseFilePath = UserPluginProfile.UploadRecord_Interface_ResponseFileName
                    };
                    var res = CallUserPluginApp(functionInfo, UserPluginProfile.ACalSessionID, UserPluginProfile.CurrentUser, UserPluginProfile.NewUserID, uutTypeID > 0 ? uutTypeID.ToString() : "");

                    // 处理第三方回复报文格式 
                    int success = HandleUploadRecordResponseXml(recordList, functionInfo);
                    // Unlike the XML path, this one also needs PopupAfterFinishUploadRecord before
                    // it shows the success box.
                    if (success > 0 & showMsgbox & UserPluginProfile.PopupAfterFinishUploadRecord) {
                        ACalMessageBox.ShowInfo(
                                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS")
                                            );
                    }
                    return success;
                }
                return 0;
            } catch (Exception ex) {
                if (!showMsgbox) throw ex;
                else return -1;
            }
        }

        /// <summary>
        /// Returns false without writing anything when the JSON is blank. Encoding.UTF8 writes a
        /// byte order mark at the start of the file.
        /// </summary>
        public static bool BuildCalRecordJson(List<CalibrationRecord> recordList) {
            string jsonString = BuildCalRecordJsonString(recordList, isDeleteFile: true);
            if (string.IsNullOrWhiteSpace(jsonString)) return false;
            File.WriteAllText(UserPluginProfile.UploadRecord_Interface_JsonRequestFileName, jsonString, System.Text.Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Records are converted to certificates and serialized. The old request file is deleted
        /// first when isDeleteFile is true.
        /// </summary>
        public static string BuildCalRecordJsonString(List<CalibrationRecord> recordList, bool isDeleteFile = true) {
            if (isDeleteFile) FileSysHelper.DeleteFile(UserPluginProfile.UploadRecord_Interface_JsonRequestFileName);
            var helper = new CertificateFileHelper();
            var certs = CalibrationRecordHelper.ConvertRecord2Certificate(recordList);
            string jsonString = helper.BuildCertificateJson(certs, true);
            return jsonString;
        }

        /// <summary>
        /// With no JSON response file, every record counts as uploaded and is saved. Otherwise the
        /// file is read as an array of objects whose RecordID values mark failures, and the
        /// remaining records are updated through the DAO. For example, four records with one
        /// RecordID listed give 3. A JSON null gives 0.
        /// </summary>
        public static int HandleUploadCalRecordResponseJson(List<CalibrationRecord> recordList) {
            int retOk = 0;
            if (!File.Exists(UserPluginProfile.UploadRecord_Interface_JsonResponseFileName)) {
                //成功数量
                retOk = recordList.Count;

                foreach (CalibrationRecord record in recordList) {
                    record.UploadStatus = true;
                    record.UploadDate = DateTime.Now;
                    record.CalibrationInfo.UploadDate = DateTime.Now;
                    record.CalibrationInfo.UploadStatus = true;
                }
                try {
                    CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>(recordList));
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    retOk = -1;
                    throw ex;
                }
            } else {
                try {
                    string jsonString = File.ReadAllText(UserPluginProfile.UploadRecord_Interface_JsonResponseFileName, Encoding.UTF8);
                    // 解析
                    dynamic obj = JsonConvert.DeserializeObject(jsonString);
                    if (obj != null) {
                        var errIDList = new List<string>();

                        foreach (dynamic item in obj) {
                            errIDList.Add(item.RecordID);
                        }
                        var okRecords = recordList.Where(r => !errIDList.Contains(r.RecordID));

                        retOk = okRecords.Count();
                        CalibrationDataDAO.UpdateUploadRecordFileInfo(new ObservableCollection<CalibrationRecord>(okRecords), false);
                    }
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    retOk = -1;
                    throw ex;
                }
            }
            return retOk;
        }

        #endregion

        #region UploadCertificate

        /// <summary>
        /// 上传记录，ACal2系统调用方法
        /// </summary>
        /// <param name="certList">需要上传的记录列表</param>
        /// <returns>成功上传的数量</returns>
        public static int UploadCertificate(List<CertificateDataView> certList, bool showMsgbox) {
            // Returns the number of certificates uploaded, or 0 when certificate upload is
            // disabled or the entry program is missing.
            if (!UserPluginProfile.Enabled || !UserPluginProfile.EnabledUploadCertificate)
                return 0;

            if (UserPluginProfile.PythonEngine)
                return ScriptContract.UploadCertificate(certList, showMsgbox);

            if (!File.Exists(UserPluginProfile.EntryProgram))
                return 0;

            if (
                UserPluginProfile.MessageFormat == UserPluginMessageFormat.Hybrid ||
                UserPluginProfile.MessageFormat == UserPluginMessageFormat.Hybrid
                ) {
                // Same split as for records, using each view's class and type IDs. The XML count
                // and the JSON count are added together.
                dynamic j = SplitSupportXmlCertificate(certList);
                int countPrior = (j.SupportXmlCertList.Count > 0) ?
                                    UploadCertificateXml(j.SupportXmlCertList, showMsgbox) : 0;

                int countDelay = (j.OtherCertList.Count > 0) ?
                                    UploadCertificateJson(j.OtherCertList, showMsgbox) : 0;

                return countPrior + countDelay;
            } else {
                return UploadCertificateJson(certList, showMsgbox);
            }
        }

        /// <summary>
        /// Works like UploadCalRecordXml, but no type ID is sent after the user arguments.
        /// </summary>
        public static int UploadCertificateXml(List<CertificateDataView> certList, bool showMsgbox) {
            try {
                FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_ResponseFileName);
                if (BuildCertificateXml(certList)) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = UserPluginProfile.BuildCertificate_Interface_Name,
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = UserPluginProfile.BuildCertificate_Interface_RequestFileName,
                        RequestFileContentText = File.ReadAllText(UserPluginProfile.BuildCertificate_Interface_RequestFileName),
                        ResponseFilePath = UserPluginProfile.BuildCertificate_Interface_ResponseFileName
                    };
                    var res = CallUserPluginApp(functionInfo, UserPluginProfile.ACalSessionID, UserPluginProfile.CurrentUser, UserPluginProfile.NewUserID);

                    // 处理第三方回复报文格式 
                    int success = HandleUploadCertificateResponseXml(certList, functionInfo);
                    if (showMsgbox && success > 0) {
                        ACalMessageBox.ShowInfo(
                                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS")
                                            );
                    }
                    return success;
                }
                return 0;
            } catch (Exception ex) {
                if (!showMsgbox) throw ex;
                else return -1;
            }
        }

        /// <summary>
        /// 生成发送第三方系统的Xml文件
        /// </summary>
        private static bool BuildCertificateXml(List<CertificateDataView> certList) {
            // Writes a CertificateList under the request root element and saves it over the
            // request file. The method returns true whenever it finishes.
            var doc = new XmlDocument();
            XmlNode node;
            XmlElement element, root;
            XmlText text;

            //添加声明，声明必须为第一行
            node = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(node);

            //添加根节点
            root = doc.CreateElement("UserPlugin_BuildCertificate_Request_Msg");
            doc.AppendChild(root);

            //添加子节点
            element = doc.CreateElement("CertificateList");
            root.AppendChild(element);

            // Full certificates are loaded for all view IDs in one query, and null entries are
            // skipped.
            List<Certificate> certificateList = CertificateDAO.GetCertificateByIDList(certList.Select(t => t.CertID).ToArray());
            foreach (Certificate cert in certificateList) {
                if (null == cert) continue;

                //保存记录数据到Xml
                bool isCertDataError = false;

                var mainNode = doc.CreateElement("Certificate");
                var child = CertificateDAO.BuildCertificateXmlElement("CertificateID", cert.CertID, cert, ref isCertDataError, false);
                if (isCertDataError)
                    mainNode.InnerXml = child.OuterXml;

                mainNode.SelectSingleNode("Certificate/Certificate_Base_Information/CertificateFilePath").InnerText =
                    certList.FirstOrDefault(t => t.CertID == cert.CertID).CertificateFilePath;

                element.AppendChild(mainNode.SelectSingleNode("Certificate"));
            }

            FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_RequestFileName);
            doc.Save(UserPluginProfile.BuildCertificate_Interface_RequestFileName);
            return true;
        }

        /// <summary>
        /// An empty reply or ExceptionMessage OK marks every certificate as uploaded. Any other
        /// ExceptionMessage text is thrown. Without one, listed entries are failures, and any
        /// non-empty error text is joined and thrown.
        /// </summary>
        private static int HandleUploadCertificateResponseXml(List<CertificateDataView> certList, ACalPluginFunctionInfo functionInfo) {
            int ret = 0;
            var responseContent = GetResponseContent(functionInfo);
            var responseIsNotEmpty = !String.IsNullOrEmpty(responseContent);
            if (!responseIsNotEmpty) {
                ret = UpdateCertUploadStatus(certList);
            } else {
                try {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(responseContent);
                    XmlNode exceptionMessageNode = xmlDocument.SelectSingleNode(@"//UserPlugin_UploadCertificate_Response_Msg/ExceptionMessage");
                    if (exceptionMessageNode != null && !String.IsNullOrEmpty(exceptionMessageNode.InnerText)) {
                        if (exceptionMessageNode.InnerText == "OK") {
                            ret = UpdateCertUploadStatus(certList);
                        } else {
                            ret = -1;
                            throw new Exception(exceptionMessageNode.InnerText);
                        }
                    } else {
                        var certificateListNode = xmlDocument.SelectSingleNode(@"//UserPlugin_UploadCertificate_Response_Msg/CertificateList");
                        if (certificateListNode != null && certificateListNode.ChildNodes != null && certificateListNode.ChildNodes.Count > 0) {
                            var certErrorMessage = new List<string[]>();
                            var errorMessageList = new List<string>();
                            foreach (XmlNode node in certificateListNode.ChildNodes) {
                                var errorMsg = node.SelectSingleNode(@"ErrorMessage").InnerText;
                                certErrorMessage.Add(new string[] { node.SelectSingleNode(@"CertID").InnerText, node.SelectSingleNode(@"CertNo").InnerText, errorMsg });

                                if (!string.IsNullOrEmpty(errorMsg)) {
                                    errorMessageList.Add(errorMsg);
                                }
                            }
                            if (errorMessageList.Count > 0) {
                                throw new Exception(String.Join(Environment.NewLine, errorMessageList));
                            }
                            //成功数量
                            ret = certList.Count - certificateListNode.ChildNodes.Count;

                            var list = certErrorMessage.Select(t => t[0]);
                            certList = certList.Where(t => !list.ToList().Contains(t.CertID)).ToList();

                            //保存
                            UpdateCertUploadStatus(certList);
                        }
                    }
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    ret = -1;
                    throw ex;
                }
            }
            return ret;
        }

        #endregion


        #region UploadCertificateJson
        /// <summary>
        /// Splits certificate views by the same class and type check used for records, keeping
        /// their input order.
        /// </summary>
        private static object SplitSupportXmlCertificate(List<CertificateDataView> cdvList) {
            var obj = new { SupportXmlCertList = new List<CertificateDataView>(), OtherCertList = new List<CertificateDataView>() };

            foreach (var item in cdvList) {

                if (IsSupportBuildXmlMessage(item.UUTClassID, item.UUTTypeID))
                    obj.SupportXmlCertList.Add(item);
                else
                    obj.OtherCertList.Add(item);
            }
            return obj;
        }



        /// <summary>
        /// 上传证书
        /// </summary>
        /// <param name="certList"></param>
        /// <returns></returns>
        public static int UploadCertificateJson(List<CertificateDataView> certList, bool showMsgbox) {
            try {
                FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_ResponseFileName);
                if (BuildCertificateJson(certList)) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = UserPluginProfile.BuildCertificate_Interface_Name,
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = UserPluginProfile.BuildCertificate_Interface_JsonRequestFileName,
                        RequestFileContentText = File.ReadAllText(UserPluginProfile.BuildCertificate_Interface_JsonRequestFileName),
                        ResponseFilePath = UserPluginProfile.BuildCertificate_Interface_ResponseFileName
                    };
                    var res = CallUserPluginApp(functionInfo, UserPluginProfile.ACalSessionID, UserPluginProfile.CurrentUser, UserPluginProfile.NewUserID);

                    // 处理第三方回复报文格式 
                    int success = HandleUploadCertificateResponseXml(certList, functionInfo);
                    if (showMsgbox && success > 0) {
                        ACalMessageBox.ShowInfo(
                                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADSUCCESS")
                                            );
                    }
                    return success;
                }
                return 0;
            } catch (Exception ex) {
                if (!showMsgbox) throw ex;
                else return -1;
            }
        }

        /// <summary>
        /// Returns false without writing anything when the JSON is blank, so UploadCertificateJson
        /// then returns 0.
        /// </summary>
        private static bool BuildCertificateJson(List<CertificateDataView> certList) {
            string jsonString = BuildCertificateJsonString(certList);
            if (string.IsNullOrWhiteSpace(jsonString)) return false;
            File.WriteAllText(UserPluginProfile.BuildCertificate_Interface_JsonRequestFileName, jsonString, System.Text.Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Views that already carry a certificate reference use it directly. The rest are fetched
        /// in one DAO query, and each fetched certificate gets its view's file path as
        /// CertBackupPath. Referenced certificates come first in the JSON, followed by the fetched
        /// ones.
        /// </summary>
        public static string BuildCertificateJsonString(List<CertificateDataView> certList) {
            FileSysHelper.DeleteFile(UserPluginProfile.BuildCertificate_Interface_JsonRequestFileName);
            var certs = new List<Certificate>();
            var lackReferenceCertList = new ObservableCollection<CertificateDataView>();

            // 对于参考对象没有的记录，补充创建
            foreach (var cdv in certList) {
                if (cdv.CertificateReference != null) {
                    certs.Add(cdv.CertificateReference);
                } else {
                    lackReferenceCertList.Add(cdv);
                }
            }

            if (lackReferenceCertList.Count > 0) {
                var searchedCertificateList = CertificateDAO.GetCertificateByCertificateDataViewList(lackReferenceCertList);
                // 对应CertificateDataView的CertificateFilePath赋值
                lackReferenceCertList.All(t => {
                    if (t == null) return true;
                    var cert = searchedCertificateList.FirstOrDefault(x => x.CertID == t.CertID);
                    cert.CertBackupPath = t.CertificateFilePath;
                    return true;
                });

                certs.AddRange(searchedCertificateList);
            }

            var helper = new CertificateFileHelper();
            string jsonString = helper.BuildCertificateJson(certs, true);
            return jsonString;
        }

        /// <summary>
        /// With no JSON response file, every certificate counts as uploaded. Otherwise the file
        /// lists failed CertID values, and the remaining certificates are counted and marked. For
        /// example, three certificates with one failed ID give 2.
        /// </summary>
        public static int HandleUploadCertificateResponseJson(List<CertificateDataView> certList) {
            int retOk = 0;
            if (!File.Exists(UserPluginProfile.BuildCertificate_Interface_JsonResponseFileName)) {
                //成功数量
                retOk = certList.Count;

                DateTime datetime = DateTime.Now;
                foreach (CertificateDataView cert in certList) {
                    cert.CertUploadDate = datetime;
                    cert.CertDataSyncStatus = true;
                }
                try {
                    CertificateDAO.UpdateUploadCertFileInfo(new ObservableCollection<CertificateDataView>(certList), false);
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    retOk = -1;
                    throw ex;
                }
            } else {
                try {
                    string jsonString = File.ReadAllText(UserPluginProfile.BuildCertificate_Interface_JsonResponseFileName, Encoding.UTF8);
                    // 解析
                    dynamic obj = JsonConvert.DeserializeObject(jsonString);
                    if (obj != null) {
                        var errCertIDList = new List<string>();
                        foreach (dynamic item in obj) {
                            errCertIDList.Add(item.CertID);
                        }
                        var okCerts = certList.Where(r => !errCertIDList.Contains(r.CertID));
                        retOk = okCerts.Count();
                        UpdateCertUploadStatus(okCerts.ToList());
                    }
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                    retOk = -1;
                    throw ex;
                }
            }
            return retOk;
        }

        #endregion

        /// <summary>
        /// 检测对象实体是否支持Xml结构数据
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportBuildXmlMessage(long classID, long uutTypeID) {
            if (classID == 100) {
                if (uutTypeID == 100100 ||
                    uutTypeID == 100110 ||
                    uutTypeID == 100105 ||
                    uutTypeID == 100200 ||
                    uutTypeID == 100600 ||
                    uutTypeID == 100300 ||
                    uutTypeID == 100400 ||
                    uutTypeID == 100800 ||
                    uutTypeID == 100900) return true;

                return false;
            } else {
                return false;
            }
        }

        #region 记录编号
        /// <summary>
        /// 获取记录号
        /// </summary>
        /// <param name="count"></param>
        /// <returns>null表示调用异常</returns>
        public static RecordNoResponseMsg GetRecordNo(UUTType uutType, int count) {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 删除回复文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);

            var functionInfo = new ACalPluginFunctionInfo() {
                FuncCode = UserPluginProfile.GetRecordNo_Interface_Name,
                CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                ResponseFilePath = UserPluginProfile.GetRecordNo_Interface_ResponseFileName
            };

            var res = CallUserPluginApp(functionInfo
                , UserPluginProfile.ACalSessionID
                , UserPluginProfile.CurrentUser
                , UserPluginProfile.NewUserID
                , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                , count.ToString()
                );

            var responseContent = GetResponseContent(functionInfo);

            // 解析回复文件
            return RecordNoResponseMsg.ParsingResponseXmlFromContent(responseContent);
        }

        /// <summary>
        /// 获取记录号
        /// </summary>
        /// <returns>获取第1个记录号</returns>
        public static string GetRecordNo(UUTType uutType) {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 删除回复文件
            FileSysHelper.DeleteFile(UserPluginProfile.GetRecordNo_Interface_ResponseFileName);

            var functionInfo = new ACalPluginFunctionInfo() {
                FuncCode = UserPluginProfile.GetRecordNo_Interface_Name,
                CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                ResponseFilePath = UserPluginProfile.GetRecordNo_Interface_ResponseFileName
            };

            var res = CallUserPluginApp(functionInfo
                , UserPluginProfile.ACalSessionID
                , UserPluginProfile.CurrentUser
                , UserPluginProfile.NewUserID
                , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                , "1"
                );

            var responseContent = GetResponseContent(functionInfo);

            // 解析回复文件
            var response = RecordNoResponseMsg.ParsingResponseXmlFromContent(responseContent);

            if (response == null || !response.IsSuccess || response.RecordNoList == null || response.RecordNoList.Count == 0)
                return "";
            else
                return response.RecordNoList[0];
        }

        #endregion



        /// <summary>
        /// 获取电子签名
        /// </summary>
        /// <param name="user">ACal2系统User</param>
        /// <returns>null则使用系统自带单元</returns>
        public static string GetElectricSignatureFile(User user) {
            // Uses the Unknow business type, so no business-type argument is sent to the plugin.
            return GetElectricSignatureFile(user.FullName, user.UserName, BusinessType.Unknow);
        }

        /// <summary>
        /// Looks in the signature pool folder under ElectricSignaturePicturePath, then the user's
        /// full name with invalid characters replaced by underscores, then the business type ID.
        /// The loop runs at most twice: a first miss asks the plugin for a signature and looks
        /// again, and a second miss returns an empty string.
        /// </summary>
        public static string GetElectricSignatureFile(string userFullName, string userName, BusinessType bizType) {
            if (!UserPluginProfile.Enabled) return "";
            if (!File.Exists(UserPluginProfile.EntryProgram)) return "";

            string bizTypeStr = bizType.IsUnknown() ? "" : bizType.TypeID.ToString();

            // 先尝试使用签章池的签章
            string userFullNameFolderName = FileSysHelper.ReplaceInvalidChar(userFullName, "_");
            string signaturePoolFolderName = Path.Combine(UserPluginProfile.ElectricSignaturePicturePath
                                                            , userFullNameFolderName
                                                            , bizType.TypeID.ToString());

            bool isRetryTimes = false;
            string pictureFilePath;
            while (true) {
                if (Directory.Exists(signaturePoolFolderName)) {
                    // Extensions are compared in lower case, so .JPG and .jpg both match. Files
                    // are tried in the order the file system returns them.
                    var files = Directory.GetFiles(signaturePoolFolderName).Where(
                                file => file.ToLower().EndsWith(".jpg")
                                        || file.ToLower().EndsWith(".png")
                                        || file.ToLower().EndsWith(".gif")
                                        || file.ToLower().EndsWith(".bmp")
                        ).ToArray();
                    for (var i = 0; i < files.Count(); i++) {
                        // The file is read into memory and decoded as a bitmap. The first file
                        // that decodes is returned, and a decode failure moves on to the next
                        // file.
                        var ad = File.ReadAllBytes(files[i]);
                        try {
                            var _image = new System.Windows.Media.Imaging.BitmapImage();
                            _image.BeginInit();
                            _image.StreamSource = new MemoryStream(ad);
                            _image.EndInit();
                            // if it's a valid picture
                            if (_image != null) {
                                pictureFilePath = files[i];
                                return pictureFilePath;
                            }
                        } catch { }

                    }
                }
                if (isRetryTimes) {
                    return "";
                }
                isRetryTimes = true;
                // A missing user name is looked up by full name in the cached user list, which is
                // loaded first if it is empty. If no user matches, an empty name is sent.
                if (string.IsNullOrEmpty(userName)) {
                    if (UserDAO.AllUserBaseInfos == null || UserDAO.AllUserBaseInfos.Count == 0) UserDAO.GetAllUserBaseInfo();
                    var user = UserDAO.AllUserBaseInfos?.FirstOrDefault(t => t.FullName.Equals(userFullName));
                    userName = user?.UserName ?? "";
                }
                // In process mode this waits for the plugin to exit before the folder is checked
                // again.
                CallUserPluginApp(
                    UserPluginProfile.GetElectricSignature_Interface_Name,
                    UserPluginProfile.ACalSessionID,
                    userFullName,
                    userName,
                    bizTypeStr);
            }
        }

        /// <summary>
        /// 当前登录的工程师信息
        /// </summary>
        /// <param name="user"></param>
        public static void SetCurrentLoginUser(User user) {
            if (!UserPluginProfile.Enabled) return;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return;

            // 保存全局单例登录者信息
            SetLoginUser(user);

            // The file is deleted before writing so no key from a previous user remains. Eight
            // keys are then written under the LoginUser section.
            FileSysHelper.DeleteFile(UserPluginProfile.CurrentLoginUserInfoFileName);
            var NewUserID = user.NewUserID;
            var UserName = user.UserName;
            var FullName = user.FullName;
            var Department = user.Department;
            var JobNumber = user.JobNumber;
            var Telephone = user.Telephone;
            var Position = user.Position;

            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "NewUserID", NewUserID);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "UserName", UserName);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "FullName", FullName);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Department", Department);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "JobNumber", JobNumber);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Telephone", Telephone);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Position", Position);
            INIFile.WriteINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "ThirdPartyPlatformAccountInfo", user.Policy?.ThirdPartyPlatformAccountInfoJson);
        }

        /// <summary>
        /// 登录用户
        /// </summary>
        public static object LoginUser {
            get { return user; }
        }

        /// <summary>
        /// Copies seven fields into a new anonymous object. Later changes to the User object are
        /// not reflected in the snapshot.
        /// </summary>
        public static void SetLoginUser(User acalUser) {
            user = new {
                NewUserID = acalUser.NewUserID,
                UserName = acalUser.UserName,
                FullName = acalUser.FullName,
                Department = acalUser.Department,
                JobNumber = acalUser.JobNumber,
                Telephone = acalUser.Telephone,
                Position = acalUser.Position
            };
        }

        /// <summary>
        /// Starts the configured browser entry and returns without waiting for it.
        /// </summary>
        public static void OpenBrowser() {
            var process = new Process { StartInfo = new ProcessStartInfo(UserPluginProfile.BrowserAppEntry) };
            process.Start();
        }




        /// <summary>
        /// 按条件查询设备
        /// </summary>
        /// <returns></returns>
        public static UUTResponseMsg SearchUUTByCondition(UUTType uutType, UUTQueryCondition queryCondition, string stationName = "") {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 不同工站使用不同的下载文件名称，以免冲突
            if (!string.IsNullOrEmpty(stationName)) {
                var requestFilePath = Path.Combine(Path.GetDirectoryName(UserPluginProfile.SearchUUTByCondition_Interface_JsonRequestFileName),
                                                   stationName,
                                                   Path.GetFileName(UserPluginProfile.SearchUUTByCondition_Interface_JsonRequestFileName));

                var responseFilePath = Path.Combine(Path.GetDirectoryName(UserPluginProfile.SearchUUTByCondition_Interface_ResponseFileName),
                                                   stationName,
                                                   Path.GetFileName(UserPluginProfile.SearchUUTByCondition_Interface_ResponseFileName));

                Directory.CreateDirectory(Path.GetDirectoryName(requestFilePath));
                Directory.CreateDirectory(Path.GetDirectoryName(responseFilePath));

                var header = new { Station = stationName };

                var jsonStringHeader = JsonConvert.SerializeObject(header);

                // 删除回复文件
                FileSysHelper.DeleteFile(responseFilePath);

                // A null condition serializes to non-blank text, so the explicit null check is
                // what skips the request. The method then returns null at the end.
                var jsonString = JsonConvert.SerializeObject(queryCondition);
                if (queryCondition != null && !string.IsNullOrWhiteSpace(jsonString)) {
                    File.WriteAllText(requestFilePath, jsonString, System.Text.Encoding.UTF8);

                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = "SearchUUTByCondition",
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = requestFilePath,
                        RequestFileContentText = jsonString,
                        ResponseFilePath = responseFilePath
                    };
                    // The null sixth argument is sent as an empty quoted argument, which keeps the
                    // header in seventh position.
                    var res = CallUserPluginApp(functionInfo
                       , UserPluginProfile.ACalSessionID
                       , UserPluginProfile.CurrentUser
                       , UserPluginProfile.NewUserID
                       , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                       , null
                       , jsonStringHeader
                       );

                    var responseContent = GetResponseContent(functionInfo);

                    // 解析回复文件
                    UUTResponseMsg response = SearchUUTHelper.ParsingUUTResponseXmlFromContent(responseContent);
                    if (response == null) {
                        response = SearchUUTHelper.ParsingJsonDUTResponseXmlFromContent(responseContent);
                    }
                    return response;
                }
            } else {
                // 删除回复文件
                FileSysHelper.DeleteFile(UserPluginProfile.SearchUUTByCondition_Interface_ResponseFileName);
                // Without a station name, the condition is written to the configured request file.
                // A null condition leaves nothing written and the method returns null.
                if (BuildSearchConditionJson(uutType, queryCondition)) {
                    var functionInfo = new ACalPluginFunctionInfo() {
                        FuncCode = "SearchUUTByCondition",
                        CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                        RequestFilePath = UserPluginProfile.SearchUUTByCondition_Interface_JsonRequestFileName,
                        RequestFileContentText = File.ReadAllText(UserPluginProfile.SearchUUTByCondition_Interface_JsonRequestFileName),
                        ResponseFilePath = UserPluginProfile.SearchUUTByCondition_Interface_ResponseFileName
                    };
                    var res = CallUserPluginApp(functionInfo
                       , UserPluginProfile.ACalSessionID
                       , UserPluginProfile.CurrentUser
                       , UserPluginProfile.NewUserID
                       , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                       );

                    var responseContent = GetResponseContent(functionInfo);

                    // 解析回复文件
                    UUTResponseMsg response = SearchUUTHelper.ParsingUUTResponseXmlFromContent(responseContent);
                    if (response == null) {
                        response = SearchUUTHelper.ParsingJsonDUTResponseXmlFromContent(responseContent);
                    }
                    return response;
                }
            }

            return null;
        }

        public static bool BuildSearchConditionJson(UUTType uutType, UUTQueryCondition queryCondition) {
            if (queryCondition == null) return false;
            string jsonString = JsonConvert.SerializeObject(queryCondition);
            if (string.IsNullOrWhiteSpace(jsonString)) return false;
            File.WriteAllText(UserPluginProfile.SearchUUTByCondition_Interface_JsonRequestFileName, jsonString, System.Text.Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// The response file is deleted even when orderNumber is empty, which returns null without
        /// calling the plugin.
        /// </summary>
        public static OrderInfoResponseMsg SearchOrderInfo(UUTType uutType, string orderNumber) {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 删除回复文件
            FileSysHelper.DeleteFile(UserPluginProfile.SearchOrderInfo_Interface_ResponseFileName);

            if (!string.IsNullOrEmpty(orderNumber)) {

                var functionInfo = new ACalPluginFunctionInfo() {
                    FuncCode = "SearchOrderInfo",
                    CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                    ResponseFilePath = UserPluginProfile.SearchOrderInfo_Interface_ResponseFileName
                };
                var res = CallUserPluginApp(functionInfo
                   , UserPluginProfile.ACalSessionID
                   , UserPluginProfile.CurrentUser
                   , UserPluginProfile.NewUserID
                   , uutType.UUTTypeID > 0 ? uutType.UUTTypeID.ToString() : ""
                   , orderNumber
                   );

                var responseContent = GetResponseContent(functionInfo);

                // 解析回复文件
                OrderInfoResponseMsg response = OrderInfoResponseMsg.ParsingResponseXmlFromContent(responseContent);
                return response;
            }

            return null;
        }

        public static CertQRCodeLinkResponseMsg GetCertQRCodeLink(List<Certificate> certList) {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // The response file is deleted only after the request JSON has been written. Blank
            // JSON returns null without calling the plugin.
            if (BuildCertQRCodeLinkRequestJson(certList)) {
                // 删除回复文件
                FileSysHelper.DeleteFile(UserPluginProfile.GetCertQRCodeLink_Interface_ResponseFileName);

                var functionInfo = new ACalPluginFunctionInfo() {
                    FuncCode = UserPluginProfile.GetCertQRCodeLink_Interface_Name,
                    CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                    RequestFilePath = UserPluginProfile.GetCertQRCodeLink_Interface_JsonRequestFileName,
                    RequestFileContentText = File.ReadAllText(UserPluginProfile.GetCertQRCodeLink_Interface_JsonRequestFileName),
                    ResponseFilePath = UserPluginProfile.GetCertQRCodeLink_Interface_ResponseFileName
                };
                var res = CallUserPluginApp(functionInfo
                   , UserPluginProfile.ACalSessionID
                   , UserPluginProfile.CurrentUser
                   , UserPluginProfile.NewUserID
                   );

                var responseContent = GetResponseContent(functionInfo);

                // 解析回复文件
                CertQRCodeLinkResponseMsg response = CertQRCodeLinkResponseMsg.ParsingResponseXmlFromContent(responseContent);
                return response;
            } else {
                return null;
            }
        }

        private static bool BuildCertQRCodeLinkRequestJson(List<Certificate> certList) {
            var helper = new CertificateFileHelper();
            string jsonString = helper.BuildCertificateJson(certList, true);
            if (string.IsNullOrWhiteSpace(jsonString)) return false;
            File.WriteAllText(UserPluginProfile.GetCertQRCodeLink_Interface_JsonRequestFileName, jsonString, System.Text.Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// 获取设备扩展字段的值
        /// </summary>
        /// <returns>null表示未启用</returns>
        public static DutExtendFieldResponseMsg GetDutExtendFieldValues(IEnumerable<UUT> duts, IEnumerable<DutExtendFieldInfo> keys) {
            // Returns null when the plugin or extend fields are disabled. Otherwise it always
            // returns a message, with IsSuccess false and the error text when any step throws.
            if (!UserPluginProfile.Enabled) return null;
            if (!UserPluginProfile.EnabledDutExtendFields) return null;

            var res = new DutExtendFieldResponseMsg();
            try {
                res.DutExtendFieldValues = new Dictionary<UUT, Dictionary<DutExtendFieldInfo, object>>();
                // One host instance serves every device: Initialize reloads it from each device's
                // field string before its values are read. A duplicate device or key makes Add
                // throw, which ends in IsSuccess false.
                var DutExtendFieldHost = CreateDutExtendFieldHost();
                foreach (var dut in duts) {
                    var dict = new Dictionary<DutExtendFieldInfo, object>();
                    DutExtendFieldHost.Initialize(dut.ExtendFieldsString);
                    foreach (var key in keys) {
                        var value = DutExtendFieldHost.GetExtendFieldValue(key);
                        dict.Add(key, value);
                    }
                    res.DutExtendFieldValues.Add(dut, dict);
                }
                res.IsSuccess = true;
                return res;
            } catch (Exception ex) {
                res.IsSuccess = false;
                res.ErrorMsg = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// Loads the entry program as an assembly and instantiates the first exported type carrying
        /// the interpreter attribute. The result is null when there is no such type or when it is
        /// not a DutExtendFieldHost.
        /// </summary>
        private static DutExtendFieldHost CreateDutExtendFieldHost() {
            DutExtendFieldHost interpreter = null;
            var assembly = Assembly.LoadFrom(UserPluginProfile.EntryProgram);
            var types = assembly.GetExportedTypes().Where(t => t.GetCustomAttributes(typeof(DutExtendFieldInterpreterAttribute), true).Any());
            foreach (Type type in types) {
                interpreter = assembly.CreateInstance(type.FullName) as DutExtendFieldHost;
                break;
            }
            return interpreter;
        }

        /// <summary>
        /// Returns null and changes nothing when binding is disabled, the entry program is missing,
        /// or the user has no policy. Otherwise the account JSON goes out in the request file, and
        /// the reply replaces both the profile value and the user's policy value.
        /// </summary>
        public static User BindingAccount(ref User acalUser) {

            if (!UserPluginProfile.Enabled) {
                return null;
            }


            if (!UserPluginProfile.EnabledBindingAccount) {
                return null;
            }

            if (!File.Exists(UserPluginProfile.EntryProgram)) {
                return null;
            }

            if (acalUser?.Policy == null) {
                return null;
            }

            var userInfo = acalUser.Policy?.ThirdPartyPlatformAccountInfoJson;

            // 保存请求json数据
            UserPluginProfile.SaveJsonStringToFile(UserPluginProfile.BindingAccountRequestFileName, userInfo);

            var functionInfo = new ACalPluginFunctionInfo() {
                FuncCode = "BindingAccount",
                CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse
            };
            // 打开第三方处理界面，让用户选择账号
            var res = CallUserPluginApp(functionInfo
              , UserPluginProfile.ACalSessionID
              , UserPluginProfile.CurrentUser
              , UserPluginProfile.NewUserID
              );
            // Raises the main window after the plugin's account window closes, using the same
            // Topmost toggle as SearchUUT.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                var mainWin = Application.Current.MainWindow;
                if (mainWin != null) {
                    mainWin.Topmost = true;
                    mainWin.Activate();
                    mainWin.Topmost = false;
                }
            }));

            // 读回复json数据，并且赋值给CurrentLoginUser
            userInfo = UserPluginProfile.LoadJsonStringFromFile(UserPluginProfile.BindingAccountResponseFileName);
            // 修改静态变量
            UserPluginProfile.ThirdPartyPlatformAccountInfo = userInfo;
            acalUser.Policy.ThirdPartyPlatformAccountInfoJson = userInfo;

            return acalUser;
        }

        /// <summary>
        /// Returns null for a null or blank condition. Otherwise it returns the parsed lab device
        /// reply.
        /// </summary>
        public static SearchLabDeviceResponseMsg GetLabDevice(ACalLabDeviceQueryCondition queryCondition) {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 获取资产请求
            if (BuildGetLabDeviceRequestJson(queryCondition)) {

                // 删除回复文件
                FileSysHelper.DeleteFile(UserPluginProfile.GetLabDevice_Interface_ResponseFileName);


                var functionInfo = new ACalPluginFunctionInfo() {
                    FuncCode = UserPluginProfile.GetLabDevice_Interface_Name,
                    CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                    RequestFilePath = UserPluginProfile.GetLabDevice_Interface_JsonRequestFileName,
                    RequestFileContentText = File.ReadAllText(UserPluginProfile.GetLabDevice_Interface_JsonRequestFileName),
                    ResponseFilePath = UserPluginProfile.GetLabDevice_Interface_ResponseFileName
                };
                var res = CallUserPluginApp(functionInfo
                   , UserPluginProfile.ACalSessionID
                   , UserPluginProfile.CurrentUser
                   , UserPluginProfile.NewUserID
                   );

                var responseContent = GetResponseContent(functionInfo);

                // 解析回复文件
                SearchLabDeviceResponseMsg response = SearchLabDeviceResponseMsg.ParsingResponseXmlFromContent(responseContent);
                return response;
            }

            return null;
        }

        public static bool BuildGetLabDeviceRequestJson(ACalLabDeviceQueryCondition queryCondition) {
            if (queryCondition == null) {
                return false;
            }
            string jsonString = JsonConvert.SerializeObject(queryCondition);
            if (string.IsNullOrWhiteSpace(jsonString)) {
                return false;
            }

            File.WriteAllText(UserPluginProfile.GetLabDevice_Interface_JsonRequestFileName, jsonString, System.Text.Encoding.UTF8);
            return true;
        }

        public static SearchMeasurementStandardResponseMsg GetMeasurementStandard() {
            if (!UserPluginProfile.Enabled) return null;
            if (!File.Exists(UserPluginProfile.EntryProgram)) return null;

            // 获取资产请求
            if (BuildGetMeasurementStandardRequestJson()) {

                // 删除回复文件
                FileSysHelper.DeleteFile(UserPluginProfile.GetMeasurementStandard_Interface_ResponseFileName);


                var functionInfo = new ACalPluginFunctionInfo() {
                    FuncCode = UserPluginProfile.GetMeasurementStandard_Interface_Name,
                    CallingMethod = ACalPluginFunctionCallingMethod.RequestResponse,
                    RequestFilePath = UserPluginProfile.GetMeasurementStandard_Interface_JsonRequestFileName,
                    RequestFileContentText = File.ReadAllText(UserPluginProfile.GetMeasurementStandard_Interface_JsonRequestFileName),
                    ResponseFilePath = UserPluginProfile.GetMeasurementStandard_Interface_ResponseFileName
                };
                var res = CallUserPluginApp(functionInfo
                    , UserPluginProfile.ACalSessionID
                    , UserPluginProfile.CurrentUser
                    , UserPluginProfile.NewUserID
                    );

                var responseContent = GetResponseContent(functionInfo);

                // 解析回复文件
                SearchMeasurementStandardResponseMsg response = SearchMeasurementStandardResponseMsg.ParsingResponseXmlFromContent(responseContent);
                return response;
            }

            return null;
        }

        /// <summary>
        /// Returns true without writing anything, so GetMeasurementStandard always goes on to call
        /// the plugin.
        /// </summary>
        private static bool BuildGetMeasurementStandardRequestJson() {
            return true;
        }


    }
}
