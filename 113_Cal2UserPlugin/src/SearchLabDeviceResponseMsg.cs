/*
 * Parses a standard-instrument search response and can write its devices to the local store. The
 * file and string loaders guard their input, load an XmlDocument with external resolution off, and
 * pass it to ParseResponseXmlCore. That method reads an optional ExceptionMessage first, then the
 * IsNewNotExistDevice flag, a comma-separated UniqueNo list, the Base64-encoded JSON device
 * entries converted to LabDevice, and the paging counts. SaveLabDevice hands the parsed device
 * list, uniqueness keys and flag to LabDeviceDAO and can show the outcome in a message box.
 * Passing it a null response returns false with no save and no message.
 */
using System;
using System.IO;
using System.Xml;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Cal2.UserPlugs.UserPlugsBase;
using UserPlugsBase;
using Newtonsoft.Json;
using BrasaVo.Common.Models;
using BrasaVo.Converters;

namespace Cal2.UserPlugin
{
    // 响应 报文
    public class SearchLabDeviceResponseMsg
    {
        /// <summary>
        /// 指示响应是否成功(主要是指服务端对请求处理成功）
        /// </summary>
        public Boolean IsSuccess { get; set; }

        /// <summary>
        /// 错误消息(主要是指服务端对请求进行处理时发生的服务端本地异常）
        /// </summary>
        public String ErrorMsg { get; set; }

        /// <summary>
        /// 报文响应的仪表数据的分页信息
        /// </summary>
        public QueryPagingInfo PagingInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 是否新增云端不存在的本地仪表
        /// </summary>
        public Boolean IsNewNotExistDevice
        {
            get;
            set;
        }

        /// <summary>
        /// 本地仪表的唯一性依据
        /// </summary>
        public List<LabDeviceUniqueNumberType> UniqueNoList
        {
            get;
            set;
        }
        
        /// <summary>
        /// 标准仪表集合
        /// </summary>
        public ObservableCollection<LabDevice> LabDeviceList
        {
            get;set;
        }

        /// <summary>
        /// 从响应XML文件对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static SearchLabDeviceResponseMsg ParsingResponseXml(string reponseFile)
        {
            if (!File.Exists(reponseFile)) return null;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(reponseFile);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

            return ParseResponseXmlCore(doc);
        }

        /// <summary>
        /// 从XML文档内容对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static SearchLabDeviceResponseMsg ParsingResponseXmlFromContent(string content)
        {
            if (string.IsNullOrEmpty(content)) return null;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(content);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

            return ParseResponseXmlCore(doc);
        }

        /// <summary>
        /// 解析XML文档
        /// </summary>
        private static SearchLabDeviceResponseMsg ParseResponseXmlCore(XmlDocument xmlDocRequest)
        {
            SearchLabDeviceResponseMsg response = new SearchLabDeviceResponseMsg();
            response.LabDeviceList = new ObservableCollection<LabDevice>();
            // Success is assumed from the start and is cleared only when the message carries an
            // ExceptionMessage.
            response.IsSuccess = true;
            try
            {
                // This path has no leading //, so it is resolved relative to the document node and
                // matches only when UserPlugin_LabDevicesResponse_Msg is the root element;
                // otherwise the method returns null.
                XmlNode responseNode = xmlDocRequest.SelectSingleNode("UserPlugin_LabDevicesResponse_Msg");
               
                if (responseNode == null)
                {
                     return null;
                }

                  
                // <ExceptionMessage>发生异常异常信息内容</ExceptionMessage>
                XmlNode exceptionNode = responseNode.SelectSingleNode("ExceptionMessage");
                // An error message ends the parse early: the returned object has IsSuccess false,
                // ErrorMsg set and an empty LabDeviceList, and the flag, keys and paging are never
                // read.
                if (exceptionNode != null && !string.IsNullOrEmpty(exceptionNode.InnerText))
                {
                    response.ErrorMsg = exceptionNode.InnerText;
                    response.IsSuccess = false;
                    return response;
                }

                // <IsNewNotExistDevice>1</IsNewNotExistDevice>
                XmlNode isNewNotExistNode = responseNode.SelectSingleNode("IsNewNotExistDevice");
                if (isNewNotExistNode != null)
                {
                    // Only the exact text "1" sets the flag; "true", " 1" or an empty element all
                    // leave it false.
                    response.IsNewNotExistDevice = isNewNotExistNode.InnerText == "1";
                }

                // 仪表唯一标识
                XmlNode uniqueNoNode = responseNode.SelectSingleNode("UniqueNo");
                // When UniqueNo is absent, UniqueNoList stays null rather than empty, and
                // SaveLabDevice passes that null on to the DAO.
                if (uniqueNoNode != null)
                {
                    response.UniqueNoList = new List<LabDeviceUniqueNumberType>();
                    List<String> uniqueNoStringList = uniqueNoNode.InnerText.Split(new char[] { ',' }).ToList();
                    foreach (String noStr in uniqueNoStringList)
                    {
                        // LabDeviceUniqueNumberType
                        int noInt = 0;
                        // A token that does not parse leaves noInt at 0, so "1,x,3" yields the
                        // enum values for 1, 0 and 3, and an empty UniqueNo element yields one
                        // entry with value 0; the cast itself accepts any integer, defined member
                        // or not.
                        int.TryParse(noStr, out noInt);
                        response.UniqueNoList.Add((LabDeviceUniqueNumberType)noInt);
                    }
                }

                XmlNode deviceListNode = responseNode.SelectSingleNode("LabDevice_List");
                if (deviceListNode != null)
                {
                    XmlNodeList nodles = deviceListNode.SelectNodes("LabDevice_Info");
                    // Each LabDevice_Info element holds Base64 text of UTF-8 JSON; it is decoded,
                    // deserialized into ACalLabDeviceInfo with Json.NET and converted to a
                    // LabDevice, and the devices keep document order.
                    foreach (XmlNode node in nodles)
                    {
                        LabDevice deviceInfo = new LabDevice();

                        string jsonInnerText = node.InnerText;

                        //解码
                        string decodeJsonText = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(jsonInnerText));
                        // Bad Base64 or JSON in any one entry throws, and the catch then returns
                        // null for the whole response even if earlier devices were already added.
                        ACalLabDeviceInfo aCalLabDeviceInfo = JsonConvert.DeserializeObject<ACalLabDeviceInfo>(decodeJsonText);

                        //转换
                        deviceInfo = ACalLabDeviceConverter.GetLabDevice(aCalLabDeviceInfo);

                        response.LabDeviceList.Add(deviceInfo);
                    }
                }

                XmlNode pagingInfoNode = responseNode.SelectSingleNode("PagingInfo");
                if (pagingInfoNode != null)
                {
                    // PagingInfo is created only when its element exists; each of the three counts
                    // is assigned only if its child element is present and parses as a long,
                    // otherwise it keeps the value QueryPagingInfo starts with.
                    response.PagingInfo = new QueryPagingInfo();

                    XmlNode childNode = null;
                    string innerText = null;

                   
                    childNode = pagingInfoNode.SelectSingleNode("ItemsCount");
                    if (childNode != null)
                    {
                        innerText = childNode.InnerText;

                        long num = 0;
                        // Text such as "12" sets ItemsCount to 12, while "12.0" or an empty
                        // element fails TryParse and leaves the field unchanged.
                        if (long.TryParse(innerText, out num))
                        {
                            response.PagingInfo.ItemsCount = num;
                        }
                    }

                    childNode = pagingInfoNode.SelectSingleNode("QueryPageNumber");
                    if (childNode != null)
                    {
                        innerText = childNode.InnerText;

                        long num = 0;
                        if (long.TryParse(innerText, out num))
                        {
                            response.PagingInfo.QueryPageNumber = num;
                        }
                    }
                    childNode = pagingInfoNode.SelectSingleNode("ItemsCountPerPage");
                    if (childNode != null)
                    {
                        innerText = childNode.InnerText;

                        long num = 0;
                        if (long.TryParse(innerText, out num))
                        {
                            response.PagingInfo.ItemsCountPerPage = num;
                        }
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                // Exceptions from XPath, Base64 decoding, JSON or the converter are logged, and
                // the whole result becomes null.
                Cal2Logger.Instance.Exception(ex);
                response.ErrorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 保存标准仪表信息
        /// </summary>
        public static Boolean SaveLabDevice(SearchLabDeviceResponseMsg response, Boolean showMsg = false)
        {
            // The result stays false for a null response, so in that case there is no DAO call and
            // no message box.
            Boolean isSaveSuccess = false;
            if (response != null)
            {
                try
                {
                    // 保存标准仪表信息
                    isSaveSuccess = LabDeviceDAO.SaveUserPluginLabDevices(
                        response.LabDeviceList,
                        response.UniqueNoList,
                        response.IsNewNotExistDevice);
                }
                catch (Exception ex)
                {
                    // A DAO exception is logged and reported as failure, so the caller sees false
                    // and, when showMsg is set, the failure message.
                    Cal2Logger.Instance.Exception(ex);
                    isSaveSuccess = false;
                }

                // Message boxes appear only when showMsg is true, and MessageBox.Show is modal, so
                // it blocks the calling thread until the user closes it.
                if (showMsg)
                {
                    if (isSaveSuccess)
                    {
                        MessageBox.Show("同步标准仪表信息成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show("同步标准仪表信息失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            return isSaveSuccess;
        }
    }
}
