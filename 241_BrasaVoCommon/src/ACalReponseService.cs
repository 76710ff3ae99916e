/*
 * Builds the XML response messages handed to the GUI side, one per interface, and either saves
 * each to a fixed path from ACalPluginProfile or returns it as a string. Each builder makes a
 * document with an XML declaration and a named root, then adds child elements. A child holds
 * either plain text or the Base64 of a model object's UTF-8 JSON. File-writing methods delete any
 * earlier file at the target path and then save. Where a message has both a file form and a string
 * form, one private builder produces the document and the public pair only differ in Save versus
 * OuterXml. Paging data can be appended afterwards to an already written file or string by
 * locating its root element by name.
 */
using BrasaVo.Common.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BrasaVo.Common.Utils;

namespace BrasaVo.Common
{
    /// <summary>
    /// 构建要返回GUI端的响应报文服务
    /// </summary>
    public class ACalReponseService
    {
        #region 接口响应报文FuncCode常量

        /// <summary>
        /// 任务下载
        /// </summary>
        public const string FUNC_CODE_TASK_DOWNLOAD = "TASK_DOWNLOAD";

        #endregion

        #region "生成下载任务数据的响应报文"

        /// <summary>
        /// 生成下载任务数据的响应报文
        /// </summary>
        /// <param name="uniqueNumberType">UUT的唯一编号类型。T6计量检定平台己方定义的工装信息。(UUTUniqueNumberType.SN：UUT序列号(SN);UUTUniqueNumberType.MAC_INDEX：地址枚举索引。)</param>
        /// <param name="todoTasks">用于检定的任务列表</param>
        /// <returns></returns>
        public static bool BuildTaskDownloadResponse(UniqueNumberType uniqueNumberType, List<ACalTaskInfo> todoTasks)
        {
            // Everything below, including JSON serialization and directory creation, is inside the
            // try, so any failure ends in the error dialog and a false result.
            try
            {
                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginUUTResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_UUTResponse_Msg");
                // The FuncCode element comes first under the root, followed by UniqueNo and then
                // UUT_List.
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "FuncCode", FUNC_CODE_TASK_DOWNLOAD);
                // UniqueNo carries the enum's underlying integer rather than its name, so the
                // reader has to map the number back to UniqueNumberType.
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "UniqueNo", ((int)uniqueNumberType).ToString());
                // UUT_List is always written, so an empty task list still yields an empty UUT_List
                // element rather than no element.
                XmlElement nodeUUTList = xmlDoc.CreateElement("UUT_List");
                nodeUserPluginUUTResponseMsg.AppendChild(nodeUUTList);

                foreach (var todoTask in todoTasks)
                {
                    XmlElement nodeUUT = xmlDoc.CreateElement("UUT_Info");
                    // Each task becomes JSON, then UTF-8 bytes, then Base64, so the reader must
                    // reverse all three steps; for example the JSON {"a":1} is 7 bytes and becomes
                    // the 12-character text eyJhIjoxfQ==.
                    string json = JsonHelper.Serialize(todoTask);
                    nodeUUT.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                    nodeUUTList.AppendChild(nodeUUT);
                }

                // Only this builder creates the exchange directory; the other builders in this
                // class save without creating any directory first.
                if (!Directory.Exists(ACalPluginProfile.DataExchangePath))
                {
                    Directory.CreateDirectory(ACalPluginProfile.DataExchangePath);
                }

                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.TaskDownload_NewResponseFileName))
                {
                    // The old file is removed only after the document has been fully built, so a
                    // failure while building leaves any previous response file in place.
                    File.Delete(ACalPluginProfile.TaskDownload_NewResponseFileName);
                }

                // Save writes the file with the utf-8 encoding named in the declaration added by
                // CreateXmlDocument.
                xmlDoc.Save(ACalPluginProfile.TaskDownload_NewResponseFileName);

                // True is returned only once the file has been saved.
                return true;
            }
            catch (Exception ex)
            {
                // The dialog blocks the calling thread until the user closes it; the text is the
                // exception message followed directly by its stack trace, with no separator
                // between them.
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region 上报结果数据的响应报文

        /// <summary>
        /// 上报结果数据的响应报文
        /// </summary>
        /// <param name="errcode"></param>
        /// <param name="errmsg"></param>
        public static void BuildUploadRecordResponse(string errcode, string errmsg)
        {
            // This method returns nothing, so a caller cannot detect failure; the only sign is the
            // error dialog. Unlike the task download builder, it deletes the old file before
            // building the new one.
            try
            {
                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.Record_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.Record_Interface_ResponseFileName);

                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginUploadCalibrationRecordResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_UploadCalibrationRecord_Response_Msg");

                // A null, empty or "OK" code yields ExceptionMessage "OK" and errmsg is ignored;
                // any other code is joined to errmsg with CRLF, e.g. errcode "E01" and errmsg
                // "timeout" give "E01\r\ntimeout".
                if (string.IsNullOrEmpty(errcode) || errcode == "OK")
                {
                    AppendNode(xmlDoc, nodeUserPluginUploadCalibrationRecordResponseMsg, "ExceptionMessage", "OK");
                }
                else
                {
                    AppendNode(xmlDoc, nodeUserPluginUploadCalibrationRecordResponseMsg, "ExceptionMessage", errcode + "\r\n" + errmsg);
                }

                // The saved document has only the root and its single ExceptionMessage child.
                xmlDoc.Save(ACalPluginProfile.Record_Interface_ResponseFileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region 上报检定证书的响应报文

        /// <summary>
        /// 上报检定证书的响应报文
        /// </summary>
        public static void BuildUploadCertResponse(string errcode, string errmsg)
        {
            // Same steps and OK rule as BuildUploadRecordResponse; only the root name and the
            // target file differ.
            try
            {
                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.Cert_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.Cert_Interface_ResponseFileName);

                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginUploadCalibrationRecordResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_UploadCertificate_Response_Msg");

                // Null, empty or "OK" maps to "OK"; otherwise the code and message are joined with
                // CRLF, as for the record upload response.
                if (string.IsNullOrEmpty(errcode) || errcode == "OK")
                {
                    AppendNode(xmlDoc, nodeUserPluginUploadCalibrationRecordResponseMsg, "ExceptionMessage", "OK");
                }
                else
                {
                    AppendNode(xmlDoc, nodeUserPluginUploadCalibrationRecordResponseMsg, "ExceptionMessage", errcode + "\r\n" + errmsg);
                }
                xmlDoc.Save(ACalPluginProfile.Cert_Interface_ResponseFileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region 取回检定记录编号(按检定任务对象建立时间条件)响应报文

        /// <summary>
        /// 取回检定记录编号(按检定任务对象建立时间条件)的响应报文
        /// </summary>
        public static string BuildRecordNoResponse(string exceptionMessage, List<string> response)
        {
            // This builder reports errors by returning text instead of showing a dialog: an empty
            // string means the file was saved.
            try
            {
                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.RecordNo_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.RecordNo_Interface_ResponseFileName);

                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginRecordNoResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_RecordNoResponse_Msg");

                // ExceptionMessage is written unconditionally, even when empty, unlike the order
                // info builder, which omits it.
                AppendNode(xmlDoc, nodeUserPluginRecordNoResponseMsg, "ExceptionMessage", exceptionMessage);

                var nodeRecordNoList = xmlDoc.CreateElement("RecordNoList");

                // A null list or a null entry throws inside the try and is turned into the
                // returned error text.
                foreach (string s in response)
                {
                    //规则：每个RecordNoList节点之间至少隔了两个换行符。所以长度小于3，应跳过
                    if (s.Length < 3)
                        continue;

                    var nodeRecordNo = xmlDoc.CreateElement("RecordNo");
                    var textNode = xmlDoc.CreateTextNode(s);
                    nodeRecordNo.AppendChild(textNode);
                    nodeRecordNoList.AppendChild(nodeRecordNo);
                }

                // RecordNoList is attached after the loop, so it always follows ExceptionMessage
                // and may be empty.
                nodeUserPluginRecordNoResponseMsg.AppendChild(nodeRecordNoList);

                xmlDoc.Save(ACalPluginProfile.RecordNo_Interface_ResponseFileName);

                return "";
            }
            catch (Exception exl)
            {
                // The error text is a fixed prefix, a CRLF and the exception message; no stack
                // trace is included.
                return "返回报文时发生了异常：\r\n" + exl.Message;
            }
        }

        #endregion

        #region 取回订单信息响应报文

        /// <summary>
        /// 取回订单信息响应报文
        /// </summary>
        public static bool SearchOrderInfoResponse(string exceptionMessage, ACalOrderInfo orderInfo)
        {
            // The old file is deleted before building, then the shared builder produces the same
            // document that SearchOrderInfoResponseContent returns as a string.
            try
            {
                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.SearchOrderInfo_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.SearchOrderInfo_Interface_ResponseFileName);

                var xmlDoc = BuildSearchOrderInfoResponseXml(exceptionMessage, orderInfo);
                xmlDoc.Save(ACalPluginProfile.SearchOrderInfo_Interface_ResponseFileName);
                
                // True only after the save succeeded; every exception goes to the dialog and
                // yields false.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 取回订单信息响应报文（字符串）
        /// </summary>
        public static string SearchOrderInfoResponseContent(string exceptionMessage, ACalOrderInfo orderInfo)
        {
            // There is no try here, so serialization errors reach the caller; OuterXml includes
            // the XML declaration node.
            var xmlDoc = BuildSearchOrderInfoResponseXml(exceptionMessage, orderInfo);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// 构建订单信息响应XML文档
        /// </summary>
        private static XmlDocument BuildSearchOrderInfoResponseXml(string exceptionMessage, ACalOrderInfo orderInfo)
        {
            var xmlDoc = CreateXmlDocument();
            var nodeUserPluginOrderInfoResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_OrderInfoResponse_Msg");

            // ExceptionMessage is left out when null or empty, and OrderInfo is left out when
            // orderInfo is null; with both absent, only the empty root is produced.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                AppendNode(xmlDoc, nodeUserPluginOrderInfoResponseMsg, "ExceptionMessage", exceptionMessage);
            }

            if (orderInfo != null)
            {
                string json = JsonHelper.Serialize(orderInfo);
                // The order is encoded the same way as task entries: JSON, then UTF-8, then
                // Base64.
                AppendNode(xmlDoc, nodeUserPluginOrderInfoResponseMsg, "OrderInfo", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
            }

            return xmlDoc;
        }

        #endregion

        #region 生成使用指定条码信息获取监测点任务数据的响应报文

        /// <summary>
        /// 生成使用指定条码信息获取监测点任务数据的响应报文
        /// </summary>
        public static bool BuildGetTaskByBarcodeResponse(UniqueNumberType uniqueNumberType, List<ACalTaskInfo> todoTasks)
        {
            // Builds the same root, FuncCode and UUT_List layout as the task download response;
            // only the target file differs and no directory is created.
            try
            {
                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginUUTResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_UUTResponse_Msg");
                // This response also uses the TASK_DOWNLOAD function code, so FuncCode alone does
                // not tell it apart from a task download response.
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "FuncCode", FUNC_CODE_TASK_DOWNLOAD);
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "UniqueNo", ((int)uniqueNumberType).ToString());
                XmlElement nodeUUTList = xmlDoc.CreateElement("UUT_List");
                nodeUserPluginUUTResponseMsg.AppendChild(nodeUUTList);

                // Each task is encoded exactly as in BuildTaskDownloadResponse; a null list ends
                // in the dialog and false.
                foreach (var todoTask in todoTasks)
                {
                    XmlElement nodeUUT = xmlDoc.CreateElement("UUT_Info");
                    string json = JsonHelper.Serialize(todoTask);
                    nodeUUT.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                    nodeUUTList.AppendChild(nodeUUT);
                }

                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.GetUUTByBarcode_Interface_NewResponseFileName))
                    File.Delete(ACalPluginProfile.GetUUTByBarcode_Interface_NewResponseFileName);

                xmlDoc.Save(ACalPluginProfile.GetUUTByBarcode_Interface_NewResponseFileName);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region 生成按查询条件获取对象的响应报文

        /// <summary>
        /// 生成按查询条件获取对象的响应报文
        /// </summary>
        public static bool BuildSearchUUTByConditionResponse(UniqueNumberType uniqueNumberType, List<ACalTaskInfo> todoTasks)
        {
            // Same layout and FuncCode as the task download response, written to the
            // search-by-condition file.
            try
            {
                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginUUTResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_UUTResponse_Msg");
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "FuncCode", FUNC_CODE_TASK_DOWNLOAD);
                AppendNode(xmlDoc, nodeUserPluginUUTResponseMsg, "UniqueNo", ((int)uniqueNumberType).ToString());
                XmlElement nodeUUTList = xmlDoc.CreateElement("UUT_List");
                nodeUserPluginUUTResponseMsg.AppendChild(nodeUUTList);

                // Tasks are Base64-encoded JSON, one UUT_Info per task, in list order.
                foreach (var todoTask in todoTasks)
                {
                    XmlElement nodeUUT = xmlDoc.CreateElement("UUT_Info");
                    string json = JsonHelper.Serialize(todoTask);
                    nodeUUT.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                    nodeUUTList.AppendChild(nodeUUT);
                }

                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.SearchUUTByCondition_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.SearchUUTByCondition_Interface_ResponseFileName);

                xmlDoc.Save(ACalPluginProfile.SearchUUTByCondition_Interface_ResponseFileName);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region "取回证书二维码链接响应报文"

        /// <summary>
        /// 取回证书二维码链接响应报文
        /// </summary>
        public static string BuildCertQRCodeResponse(string exceptionMessage, List<string> response)
        {
            // Follows BuildRecordNoResponse step for step, with CertQRCodeLink element names and
            // its own target file.
            try
            {
                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.GetCertQRCodeLink_Interface_ResponseFileName))
                    File.Delete(ACalPluginProfile.GetCertQRCodeLink_Interface_ResponseFileName);

                var xmlDoc = CreateXmlDocument();
                var nodeUserPluginRecordNoResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_CertQRCodeLinkResponse_Msg");

                // ExceptionMessage is always written first, even when empty.
                AppendNode(xmlDoc, nodeUserPluginRecordNoResponseMsg, "ExceptionMessage", exceptionMessage);

                var nodeRecordNoList = xmlDoc.CreateElement("CertQRCodeLinkList");

                // Entries shorter than three characters are skipped, as in BuildRecordNoResponse.
                foreach (string s in response)
                {
                    //规则：每个RecordNoList节点之间至少隔了两个换行符。所以长度小于3，应跳过
                    if (s.Length < 3)
                        continue;

                    var nodeRecordNo = xmlDoc.CreateElement("CertQRCodeLink");
                    var textNode = xmlDoc.CreateTextNode(s);
                    nodeRecordNo.AppendChild(textNode);
                    nodeRecordNoList.AppendChild(nodeRecordNo);
                }

                nodeUserPluginRecordNoResponseMsg.AppendChild(nodeRecordNoList);

                xmlDoc.Save(ACalPluginProfile.GetCertQRCodeLink_Interface_ResponseFileName);

                return "";
            }
            catch (Exception ex)
            {
                // Failures are returned as prefixed text rather than shown in a dialog.
                return "返回报文时发生了异常：\r\n" + ex.Message;
            }
        }

        #endregion


        #region 构建检定装置获取响应报文

        /// <summary>
        /// 构建检定装置获取响应报文
        /// </summary>
        /// <param name="uniqueNumberType">唯一编号类型</param>
        /// <param name="labDevices">检定装置信息列表</param>
        /// <returns>构建是否成功</returns>
        public static bool BuildGetLabDeviceResponse(LabDeviceUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalLabDeviceInfo> labDevices, bool isNewNotExistDevice = false)
        {
            // The document is built before the old file is deleted, so a build failure leaves any
            // earlier file untouched.
            try
            {
                var xmlDoc = BuildGetLabDeviceResponseXml(uniqueNumberType, labDevices, isNewNotExistDevice);

                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.GetLabDevice_Interface_ResponseFileName))
                {
                    File.Delete(ACalPluginProfile.GetLabDevice_Interface_ResponseFileName);
                }

                xmlDoc.Save(ACalPluginProfile.GetLabDevice_Interface_ResponseFileName);

                // True only after saving; any failure, including a null device list, is shown in
                // the dialog and yields false.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 构建检定装置获取响应报文（返回字符串）
        /// </summary>
        /// <param name="uniqueNumberType">唯一编号类型</param>
        /// <param name="labDevices">检定装置信息列表</param>
        /// <returns>XML字符串</returns>
        public static string BuildGetLabDeviceResponseContent(LabDeviceUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalLabDeviceInfo> labDevices, bool isNewNotExistDevice = false)
        {
            // No exception handling: errors from building propagate to the caller.
            var xmlDoc = BuildGetLabDeviceResponseXml(uniqueNumberType, labDevices, isNewNotExistDevice);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// 构建检定装置获取响应XML文档
        /// </summary>
        private static XmlDocument BuildGetLabDeviceResponseXml(LabDeviceUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalLabDeviceInfo> labDevices, bool isNewNotExistDevice)
        {
            var xmlDoc = CreateXmlDocument();
            var nodeUserPluginLabDevicesResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_LabDevicesResponse_Msg");

            // 是新增了不存在的设备
            string isNew;
            // The flag is written as "1" or "0" in IsNewNotExistDevice, the first child of the
            // root.
            if (isNewNotExistDevice)
            {
                isNew = "1";
            }
            else
            {
                isNew = "0";
            }
            AppendNode(xmlDoc, nodeUserPluginLabDevicesResponseMsg, "IsNewNotExistDevice", isNew);

            // UniqueNo is the integer value of LabDeviceUniqueNumberType, written after the flag.
            AppendNode(xmlDoc, nodeUserPluginLabDevicesResponseMsg, "UniqueNo", ((int)uniqueNumberType).ToString());
            var nodeLabDeviceList = xmlDoc.CreateElement("LabDevice_List");
            nodeUserPluginLabDevicesResponseMsg.AppendChild(nodeLabDeviceList);

            // Each device becomes one LabDevice_Info whose text is the Base64 of its UTF-8 JSON; a
            // null list throws here.
            foreach (var labDevice in labDevices)
            {
                var nodeLabDevice = xmlDoc.CreateElement("LabDevice_Info");
                string json = JsonHelper.Serialize(labDevice);
                nodeLabDevice.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                nodeLabDeviceList.AppendChild(nodeLabDevice);
            }

            return xmlDoc;
        }

        #endregion

        #region 构建标准器件获取响应报文

        /// <summary>
        /// 构建标准器件获取响应报文
        /// </summary>
        /// <param name="uniqueNumberType">唯一编号类型</param>
        /// <param name="standards">标准信息列表</param>
        /// <returns>构建是否成功</returns>
        public static bool BuildGetMeasurementStandard(MeasurementStandardUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalMeasurementStandardInfo> standards, bool isNewNotExist = false)
        {
            try
            {
                // As with lab devices, the build happens before the old file is removed.
                var xmlDoc = BuildGetMeasurementStandardResponseXml(uniqueNumberType, standards, isNewNotExist);

                //若指定文件名已存在，则删除它
                if (File.Exists(ACalPluginProfile.GetMeasurementStandard_Interface_ResponseFileName))
                {
                    File.Delete(ACalPluginProfile.GetMeasurementStandard_Interface_ResponseFileName);
                }

                xmlDoc.Save(ACalPluginProfile.GetMeasurementStandard_Interface_ResponseFileName);

                // True only after saving; failures show the dialog and return false.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 构建标准器件获取响应报文（返回字符串）
        /// </summary>
        /// <param name="uniqueNumberType">唯一编号类型</param>
        /// <param name="standards">标准信息列表</param>
        /// <returns>XML字符串</returns>
        public static string BuildGetMeasurementStandardContent(MeasurementStandardUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalMeasurementStandardInfo> standards, bool isNewNotExist = false)
        {
            // Exceptions are not caught here and reach the caller.
            var xmlDoc = BuildGetMeasurementStandardResponseXml(uniqueNumberType, standards, isNewNotExist);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// 构建标准器件获取响应XML文档
        /// </summary>
        private static XmlDocument BuildGetMeasurementStandardResponseXml(MeasurementStandardUniqueNumberType uniqueNumberType, List<BrasaVo.Common.Models.ACalMeasurementStandardInfo> standards, bool isNewNotExist)
        {
            var xmlDoc = CreateXmlDocument();
            var nodeUserPluginMeasurementStandardsResponseMsg = CreateRootNode(xmlDoc, "UserPlugin_MeasurementStandardsResponse_Msg");

            // 是新增了不存在的设备
            string isNew;
            // The flag element is named IsNewNotExist here, not IsNewNotExistDevice as in the lab
            // device response.
            if (isNewNotExist)
            {
                isNew = "1";
            }
            else
            {
                isNew = "0";
            }
            AppendNode(xmlDoc, nodeUserPluginMeasurementStandardsResponseMsg, "IsNewNotExist", isNew);

            // The integer value of MeasurementStandardUniqueNumberType.
            AppendNode(xmlDoc, nodeUserPluginMeasurementStandardsResponseMsg, "UniqueNo", ((int)uniqueNumberType).ToString());
            var nodeMeasurementStandardList = xmlDoc.CreateElement("MeasurementStandard_List");
            nodeUserPluginMeasurementStandardsResponseMsg.AppendChild(nodeMeasurementStandardList);

            // One MeasurementStandard_Info per standard, holding Base64 of its UTF-8 JSON.
            foreach (var standard in standards)
            {
                var nodeMeasurementStandard = xmlDoc.CreateElement("MeasurementStandard_Info");
                string json = JsonHelper.Serialize(standard);
                nodeMeasurementStandard.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                nodeMeasurementStandardList.AppendChild(nodeMeasurementStandard);
            }

            return xmlDoc;
        }

        #endregion

        #region 响应报文中额外附帯分页信息

        /// <summary>
        /// Reads the saved response, appends PagingInfo under its root and writes it back. There is
        /// no try, so read, parse and save errors reach the caller. A missing file is treated as
        /// empty content, which creates and saves a new document holding only the root and the
        /// paging data.
        /// </summary>
        public static bool AppendPagingInfoResponseXmlNode(QueryPagingInfo pagingInfo, string xmlFilePath, string rootNodeName)
        {
            //若传入对象为null，则不附帯元素节点
            if (pagingInfo == null)
                return false;

            // A missing file yields null content, which selects the new-document branch in
            // AppendPagingInfoToXml.
            string xmlContent = File.Exists(xmlFilePath) ? File.ReadAllText(xmlFilePath) : null;
            var xmlDoc = AppendPagingInfoToXml(xmlContent, pagingInfo, rootNodeName);
            // Save overwrites the file in place; false is returned only for null pagingInfo.
            xmlDoc.Save(xmlFilePath);
            return true;
        }

        /// <summary>
        /// 响应报文中额外附帯分页信息（返回XML字符串）
        /// </summary>
        public static string AppendPagingInfoResponseXmlNodeContent(string xmlContent, QueryPagingInfo pagingInfo, string rootNodeName)
        {
            //若传入对象为null，则不附帯元素节点
            if (pagingInfo == null || string.IsNullOrEmpty(xmlContent))
                return xmlContent;

            // The result includes the XML declaration when the input had one, because the whole
            // document is serialized.
            var xmlDoc = AppendPagingInfoToXml(xmlContent, pagingInfo, rootNodeName);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// 将分页信息追加到XML文档
        /// </summary>
        private static XmlDocument AppendPagingInfoToXml(string xmlContent, QueryPagingInfo pagingInfo, string rootNodeName)
        {
            // When content is given, it is parsed as it stands; otherwise a fresh document with a
            // declaration and the root is built here.
            var doc = new XmlDocument();
            XmlNode xmlNode = null;

            string rootName = rootNodeName;
            // A null or empty root name falls back to UserPlugin_Response_Msg, which none of the
            // builders in this class use as a root.
            if (string.IsNullOrEmpty(rootName))
                rootName = "UserPlugin_Response_Msg";

            if (string.IsNullOrEmpty(xmlContent))
            {
                XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(node);
                xmlNode = doc.CreateElement(rootName);
                doc.AppendChild(xmlNode);
            }
            else
            {
                // LoadXml throws on malformed content. SelectSingleNode evaluates the name as
                // XPath from the document node, so it matches only when the name is exactly the
                // document element's name. Otherwise it returns null, and the document comes back
                // without paging data.
                doc.LoadXml(xmlContent);
                xmlNode = doc.SelectSingleNode(rootName);
            }

            XmlElement xmlNodePagingInfo = null;
            XmlElement xmlNodeItemsCount = null;
            XmlElement xmlNodeQueryPageNumber = null;
            XmlElement xmlNodeItemsCountPerPage = null;
            XmlText xmlText = null;

            // A null node skips the whole block, so the returned document is the parsed input
            // unchanged.
            if (xmlNode != null)
            {
                xmlNodePagingInfo = doc.CreateElement("PagingInfo");
                xmlNodeItemsCount = doc.CreateElement("ItemsCount");
                // Null counts become empty text, e.g. ItemsCount 25 gives "25" while a null
                // ItemsCount gives an empty ItemsCount element.
                xmlText = doc.CreateTextNode(
                    pagingInfo.ItemsCount == null ? String.Empty : pagingInfo.ItemsCount.Value.ToString());
                xmlNodeItemsCount.AppendChild(xmlText);
                xmlNodePagingInfo.AppendChild(xmlNodeItemsCount);

                xmlNodeQueryPageNumber = doc.CreateElement("QueryPageNumber");
                xmlText = doc.CreateTextNode(
                    pagingInfo.QueryPageNumber == null ? String.Empty : pagingInfo.QueryPageNumber.Value.ToString());
                xmlNodeQueryPageNumber.AppendChild(xmlText);
                xmlNodePagingInfo.AppendChild(xmlNodeQueryPageNumber);

                xmlNodeItemsCountPerPage = doc.CreateElement("ItemsCountPerPage");
                xmlText = doc.CreateTextNode(
                    pagingInfo.ItemsCountPerPage == null
                        ? String.Empty
                        : pagingInfo.ItemsCountPerPage.Value.ToString());
                xmlNodeItemsCountPerPage.AppendChild(xmlText);
                xmlNodePagingInfo.AppendChild(xmlNodeItemsCountPerPage);

                // PagingInfo is appended as the last child of the root, after all existing
                // children.
                xmlNode.AppendChild(xmlNodePagingInfo);
            }

            return doc;
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 创建XML文档并添加XML声明
        /// </summary>
        private static XmlDocument CreateXmlDocument()
        {
            // The utf-8 declaration is what XmlDocument.Save uses to pick the file encoding.
            var xmlDoc = new XmlDocument();
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(node);
            return xmlDoc;
        }

        /// <summary>
        /// 创建根节点
        /// </summary>
        private static XmlElement CreateRootNode(XmlDocument xmlDoc, string rootNodeName)
        {
            // The root is attached to the document itself; a document accepts only one element, so
            // this must be called once per document.
            var rootNode = xmlDoc.CreateElement(rootNodeName);
            xmlDoc.AppendChild(rootNode);
            return rootNode;
        }

        /// <summary>
        /// 创建并追加子节点
        /// </summary>
        private static XmlElement AppendNode(XmlDocument xmlDoc, XmlElement parentNode, string newNodeName, string value)
        {
            // The value goes in as a text node and is escaped when serialized; a null value does
            // not throw here.
            var node = xmlDoc.CreateElement(newNodeName);
            var textNode = xmlDoc.CreateTextNode(value);
            node.AppendChild(textNode);
            parentNode.AppendChild(node);
            return node;
        }

        #endregion
    }
}
