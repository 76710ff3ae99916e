/*
 * Holds a test specification whose structured settings live in one XML string, SepcificationData,
 * and converts between that string and the unmapped properties the UI edits. BuildProfileXML
 * serializes the reference interfaces, per-category UUT interfaces, data fetch schemas, cluster
 * test support and test profiles into that string; LoadProfiles parses it back and also fills the
 * display strings UUTTypeScopeBindValue and UUTDataCollectionMethodBindValue. The two are not
 * exact inverses: BuildProfileXML reads TestProfiles objects while LoadProfiles fills only the
 * TestProfilesIDList and TestProgramIDList ID lists, and cluster entries set to false are dropped
 * on save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.IO;
using Cal2.Wpf.ModuleBase.Configuration;
namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 測試規格 (Specification) 
    /// </summary>
    public class TestSpecification
    {
        #region 對應給程式
        /// <summary>
        /// 序號 (*,PK)
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 測試規格
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 說明
        /// </summary>
        public string Description { get; set; }

       

        /// <summary>
        /// 規格類型範圍
        /// </summary>
        public string ScopeOriginalData { get; set; }

        /// <summary>
        /// 對應的規格定義(XML)
        /// </summary>
        public string SepcificationData { get; set; }
        
        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 最後更新時間
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 建立人
        /// </summary>
        public string Operator { get; set; }
        

        /// <summary>
        /// 是否啟動
        /// </summary>
        public bool IsEnable { get; set; }
        
        #endregion

        #region 類型對應資料庫TestSpecification  specficationData 
        /// <summary>
        /// 規格類型範圍
        /// </summary>
        [NotMappedAttribute]
        public string UUTTypeScopeBindValue
        {
            set;
            get;
        }

        /// <summary>
        /// 可支援的標準設備介面 (包含數量)
        /// </summary>
        [NotMappedAttribute]
        public Dictionary<string,string> ReferenceDeviceInterfaces
        {
            get;
            set;
        }

        /// <summary>
        /// 需要的UUT設備介面清單 (Soltuion 根據此存放通訊設定)
        /// </summary>
        [NotMappedAttribute]
        public Dictionary<int,Dictionary<string,string>> NeedDeviceCategories
        {
            get;
            set;
        }

        /// <summary>
        /// 可支援的Cluster 解決方案 (int=UUTType, bool=可否)
        /// </summary>
        [NotMappedAttribute]
        public Dictionary<int, bool> SupportClusterTestList
        {
            get;
            set;
        }

        /// <summary>
        /// 待測件資訊來源定義方式
        /// </summary>
        [NotMappedAttribute]
        public List<UUTDataCollectionMethod> UUTDataFetchSchemas
        {
            get;
            set;
        }
        

        /// <summary>
        /// 待測件資訊來源定義方式(編輯操作用)
        /// </summary>
        [NotMappedAttribute]
        public string UUTDataCollectionMethodBindValue
        {
            set;
            get;
        }
        /// <summary>
        /// UUT通訊配置 (Solution 根據此存放通訊設定)
        /// </summary>
        [NotMappedAttribute]
        public ObservableCollection<UUTConfiguration> TestProfiles
        {
            get;
            set;
        }

        /// <summary>
        /// 測試流程
        /// </summary>
        [NotMappedAttribute]
        public List<String> TestProfilesIDList
        {
            get;
            private set;
        }


        /// <summary>
        /// 測試流程
        /// </summary>
        [NotMappedAttribute]
        public List<String> TestProgramIDList
        {
            get;
            private set;
        }


        /// <summary>
        /// 配置程式
        /// </summary>
        [NotMappedAttribute]
        public String ConfigurationProgram
        {
            get;
            set;
        }

        /// <summary>
        /// 測試程式
        /// </summary>
        [NotMappedAttribute]
        public String TestProgram
        {
            get;
            set;
        }

        #endregion

        #region Method
        /// <summary>
        /// 寫入
        /// </summary>
        public void BuildProfileXML()
        {
            // Every collection property read here must be non-null, since each is enumerated with
            // foreach; dictionary keys become element names and must be valid XML names or
            // XElement throws.
            XDocument xDoc = new XDocument();
            XElement xSpecRoot = new XElement("SepcificationData");
            xDoc.Add(xSpecRoot);
            //參考設備清單
            XElement xReference = new XElement("ReferenceDeviceInterfaces");
           
            foreach (var item in ReferenceDeviceInterfaces)
            {
                // The key becomes the element name and the value its text, so {"Source":"2"} gives
                // <Source>2</Source>.
                XElement xRefDevice = new XElement(item.Key, item.Value);
                xReference.Add(xRefDevice);
            }

            //UUT需求清單
            XElement xUUTDevices = new XElement("UUTDeviceInterfaceList");
            
            foreach (var pair in NeedDeviceCategories)
            {
                // Categories with no interfaces are left out, so they are absent from
                // NeedDeviceCategories after LoadProfiles.
                if (pair.Value.Count > 0)
                {
                    XElement xCategory = new XElement("DeviceCategory");
                    xCategory.SetAttributeValue("CategoryID", pair.Key);
                    foreach (var item in pair.Value)
                    {
                        XElement x = new XElement(item.Key, item.Value);
                        xCategory.Add(x);
                    }
                    xUUTDevices.Add(xCategory);
                }
                
            }
            //支援Cluster Test 解決方案
            string result = "";
            foreach (var item in SupportClusterTestList)
            {
                // Only supported types are written, as "type|1": {3:true, 5:false, 7:true} gives
                // "3|1,7|1", so false entries do not survive a save and load.
                if (item.Value == true)
                {
                    string temp = item.Key + "|" + (item.Value ? "1" : "0");
                    if (result == "") result = temp;
                    else result += "," + temp;
                }

            }
            XElement xClusterTest = new XElement("SupportClusterTestSolution", result);
            //UUT Data Fetch
            result = "";
            // IDs are joined with commas, so methods with IDs 1 and 3 give "1,3"; an empty list
            // gives an empty element.
            foreach (var item in UUTDataFetchSchemas)
            {
                if (result == "") result = item.ID.ToString();
                else result += "," + item.ID.ToString();
            }
            XElement xDataFetch = new XElement("UUTDataFetchSchemas", result);

            //流程定義
            result = "";
            // Each profile is written as "ID|ProgramID", or "ID|" with nothing after the bar when
            // it has no TestProgramDefinition: profile A with program P1 and profile B without
            // give "A|P1,B|".
            foreach (var item in TestProfiles)
            {
                if (result == "")
                {
                    if (item.TestProgramDefinition != null)
                    {
                        result = item.ID + "|" + item.TestProgramDefinition.ProgramID;
                    }
                    else
                    {
                        result = item.ID + "|"??"";
                    }
                   
                }

                else
                {
                    if (item.TestProgramDefinition != null)
                    {
                        result = result + "," + item.ID + "|" + item.TestProgramDefinition.ProgramID;
                    }
                    else
                    {
                        result += "," + item.ID + "|";
                    }
                    
                }
            }
            XElement xConfig = new XElement("TestProfiles", result);

            // Children are added in a fixed order, but LoadProfiles looks each one up by name, so
            // the order does not matter when reading.
            xSpecRoot.Add(xReference, xUUTDevices, xDataFetch, xClusterTest, xConfig);
            this.SepcificationData = xDoc.ToString(SaveOptions.None);

        }

        /// <summary>
        /// 讀取
        /// </summary>
        public void LoadProfiles()
        {
            // SepcificationData must be well-formed XML; UUTDataFetchSchemas is the one child read
            // without a null check, so it must be present.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(SepcificationData));
            XDocument doc = XDocument.Load(stream);
            XElement xRoot = doc.Root;
            //跟原始資料類別轉換
            string result = "";
            // Every comma-separated item of ScopeOriginalData must parse as an int or int.Parse
            // throws; each is mapped to its UUT type name, and the names are joined by commas in
            // the same order.
            string[] typeIDList = ScopeOriginalData.Split(',');
            for (int i = 0; i < typeIDList.Length; i++)
            {
                if (i == 0) result = UUTTypeHelper.GetUUTType(int.Parse(typeIDList[i])).Name;
                else result = result + "," + UUTTypeHelper.GetUUTType(int.Parse(typeIDList[i])).Name;
            }
            this.UUTTypeScopeBindValue = result;
            //測試流程
            XElement xProfiles = xRoot.Element("TestProfiles");
            if (xProfiles!=null)
            {
                // Items are split on the bar; one with no bar is skipped, while "B|" keeps B with
                // an empty program ID. An empty element splits to one empty item and leaves both
                // lists empty; if the element is missing, both lists keep their previous values.
                string[] idList = xProfiles.Value.Split(',');
                TestProfilesIDList = new List<string>();
                TestProgramIDList = new List<string>();
                for (int i = 0; i < idList.Length; i++)
                {
                    string[] idPair = idList[i].Split('|');
                    if (idPair.Length < 2)continue;
                    TestProfilesIDList.Add(idPair[0]);
                    TestProgramIDList.Add(idPair[1]);
                }

            }
            //參考設備定義
            XElement xReference = xRoot.Element("ReferenceDeviceInterfaces");
            if (xReference != null)
            {
                ReferenceDeviceInterfaces = new Dictionary<string, string>();
                // Rebuilds the dictionary from element local names to their text; two elements
                // with the same name make Add throw.
                foreach (var item in xReference.Elements())
                {
                    ReferenceDeviceInterfaces.Add(item.Name.LocalName, item.Value);
                }
            }
            //UUT所需設備
            XElement xUUTDevices = xRoot.Element("UUTDeviceInterfaceList");
            if (xUUTDevices != null)
            {
                NeedDeviceCategories = new Dictionary<int, Dictionary<string, string>>();
                foreach (var item in xUUTDevices.Elements())
                {
                    // Each child must have an int CategoryID attribute; duplicate IDs make Add
                    // throw.
                    int key = int.Parse(item.Attribute("CategoryID").Value);
                    Dictionary<string, string> idList = new Dictionary<string, string>();
                    foreach (var i in item.Elements())
                    {
                        idList.Add(i.Name.LocalName, i.Value);
                    }
                    NeedDeviceCategories.Add(key, idList);
                }

            }

            //UUT資料擷取來源
            result = "";
            // Empty entries are dropped, so an empty element yields no methods and an empty bind
            // value, while "1,3" yields two parsed methods and their names joined by a comma.
            string[] datafetch = xRoot.Element("UUTDataFetchSchemas").Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            //準備轉換
            UUTDataFetchSchemas = new List<UUTDataCollectionMethod>();
            for (int i = 0; i < datafetch.Length; i++)
            {
                UUTDataCollectionMethod method = UUTDataCollectionMethod.Parse(int.Parse(datafetch[i]));
                if (i == 0) result = method.Name;
                else result = result + "," + method.Name;
                UUTDataFetchSchemas.Add(method);
            }
            UUTDataCollectionMethodBindValue = result;

            //支援的 Cluster Test 清單
            XElement xCluster = xRoot.Element("SupportClusterTestSolution");
            if (xCluster != null)
            {
                SupportClusterTestList = new Dictionary<int, bool>();
                // Only items with a part after the bar become entries, true when that part is "1":
                // "3|1,7|1" gives {3:true, 7:true}, and empty text gives an empty dictionary.
                string[] ClusterTypeIDList = xCluster.Value.Split(',');
                if (ClusterTypeIDList.Length > 0)
                {
                    for (int i = 0; i < ClusterTypeIDList.Length; i++)
                    {
                        var SupportType = ClusterTypeIDList[i].Split('|');
                        if (SupportType.Length > 1)
                        {
                            SupportClusterTestList.Add(int.Parse(SupportType[0]), SupportType[1].Equals("1"));
                        }

                    }
                }
               
            }
            #endregion
        }
    }
}
