/*
 * Parses a measurement-standard search response and can store its contents locally. The file and
 * string loaders load an XmlDocument with external resolution off and pass it to
 * ParseResponseXmlCore. That method reads the IsNewNotExist flag, a comma-separated UniqueNo list,
 * and the Base64-encoded JSON entries under MeasurementStandard_List, converting each entry to
 * MeasurementStandardInfo. IsSuccess is set only after every entry converts.
 * SaveMeasurementStandard forwards the list, keys and flag to MeasurementStandarDAO and can report
 * the outcome in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Cal2.DataAccess.DataClass;
using System.Linq;
using Cal2.UserPlugs.UserPlugsBase;
using UserPlugsBase;
using Newtonsoft.Json;
using BrasaVo.Common.Models;
using BrasaVo.Converters;

namespace Cal2.UserPlugin
{
    // 响应 报文
    public class SearchMeasurementStandardResponseMsg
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
        /// 是否新增云端不存在的本地计量标准
        /// </summary>
        public Boolean IsNewNotExist
        {
            get;
            set;
        }

        /// <summary>
        /// 计量标准的唯一性依据
        /// </summary>
        public List<MeasurementStandardUniqueNumberType> UniqueNoList
        {
            get;
            set;
        }
        
        /// <summary>
        /// 计量标准集合
        /// </summary>
        public ObservableCollection<MeasurementStandardInfo> MeasurementStandardList
        {
            get;set;
        }

        /// <summary>
        /// 从响应XML文件对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static SearchMeasurementStandardResponseMsg ParsingResponseXml(string reponseFile)
        {
            if (!File.Exists(reponseFile)) return null;

            XmlDocument doc = new XmlDocument();
            // Clearing the resolver keeps Load from fetching external DTDs or entities.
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
        public static SearchMeasurementStandardResponseMsg ParsingResponseXmlFromContent(string content)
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
        private static SearchMeasurementStandardResponseMsg ParseResponseXmlCore(XmlDocument xmlDocRequest)
        {
            SearchMeasurementStandardResponseMsg response = new SearchMeasurementStandardResponseMsg();
            response.MeasurementStandardList = new ObservableCollection<MeasurementStandardInfo>();
            try
            {
                // UserPlugin_MeasurementStandardsResponse_Msg
                
                // <IsNewNotExist>1</IsNewNotExist>
                XmlNode isNewNotExistNode = xmlDocRequest.SelectSingleNode("//UserPlugin_MeasurementStandardsResponse_Msg/IsNewNotExist");
                if (isNewNotExistNode != null)
                {
                    // Only the exact text "1" sets IsNewNotExist; anything else, an empty element
                    // included, leaves it false.
                    response.IsNewNotExist = isNewNotExistNode.InnerText == "1";
                }

                // 计量标准唯一标识
                XmlNode uniqueNoNode = xmlDocRequest.SelectSingleNode("//UserPlugin_MeasurementStandardsResponse_Msg/UniqueNo");
                // Without a UniqueNo element the list stays null, and SaveMeasurementStandard
                // passes that null to the DAO.
                if (uniqueNoNode != null)
                {
                    response.UniqueNoList = new List<MeasurementStandardUniqueNumberType>();
                    List<String> uniqueNoStringList = uniqueNoNode.InnerText.Split(new char[] { ',' }).ToList();
                    foreach (String noStr in uniqueNoStringList)
                    {
                        // MeasurementStandardUniqueNumberType
                        int noInt = 0;
                        // Tokens that do not parse become 0, so "2,,5" gives the enum values for
                        // 2, 0 and 5; the cast also accepts numbers outside the defined members.
                        int.TryParse(noStr, out noInt);
                        response.UniqueNoList.Add((MeasurementStandardUniqueNumberType)noInt);
                    }
                }

                XmlNode msListNode = xmlDocRequest.SelectSingleNode("//UserPlugin_MeasurementStandardsResponse_Msg/MeasurementStandard_List");
                // A missing MeasurementStandard_List makes the whole result null even though the
                // flag and keys were already read, whereas an empty list element gives a
                // successful response with no entries.
                if (msListNode == null) {
                    return null;
                }
                
                XmlNodeList nodles = msListNode.SelectNodes("MeasurementStandard_Info");
                foreach (XmlNode node in nodles)
                {
                    MeasurementStandardInfo msInfo = new MeasurementStandardInfo();

                    string jsonInnerText = node.InnerText;

                    //解码
                    string decodeJsonText = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(jsonInnerText));
                    ACalMeasurementStandardInfo aCalMeasurementStandareInfo = JsonConvert.DeserializeObject<ACalMeasurementStandardInfo>(decodeJsonText);

                    //转换
                    msInfo = ACalMeasurementStandardConverter.GetMeasurementStandards(aCalMeasurementStandareInfo);

                    response.MeasurementStandardList.Add(msInfo);
                }
                // IsSuccess becomes true only here, after every entry has been decoded and
                // converted, so every non-null result has it set.
                response.IsSuccess = true;
                return response;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // Any exception is logged, and the caller receives null instead of the partly
                // built response.
                response.ErrorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 保存计量标准信息
        /// </summary>
        public static Boolean SaveMeasurementStandard(SearchMeasurementStandardResponseMsg response, Boolean showMsg = false)
        {
            // False is returned for a null response, with no DAO call and no message shown.
            Boolean isSaveSuccess = false;
            if (response != null)
            {
                try
                {
                    // 计量标准信息
                    isSaveSuccess = MeasurementStandarDAO.SaveUserPluginMeasurementStandards(
                        response.MeasurementStandardList,
                        response.UniqueNoList,
                        response.IsNewNotExist);
                }
                catch (Exception ex)
                {
                    // DAO exceptions are logged and counted as failure, which the failure message
                    // box reports when showMsg is true.
                    Cal2Logger.Instance.Exception(ex);
                    isSaveSuccess = false;
                }

                if (showMsg)
                {
                    if (isSaveSuccess)
                    {
                        MessageBox.Show("同步计量标准信息成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show("同步计量标准信息失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            return isSaveSuccess;
        }
    }
}
