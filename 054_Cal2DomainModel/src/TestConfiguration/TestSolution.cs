/*
 * Holds a test solution's persisted settings, whose device setup is stored as three XML strings,
 * and converts between those strings and the in-memory lists the UI binds to.
 * GetSoltuionDeviceList rebuilds the solution's devices from SolutionDeviceConfigXML by cloning
 * system devices and numbering them from 1; the Set methods then use that numbering to restore
 * each reference and UUT category's selected device from ReferenceConfigXML and UUTConfigXML.
 * BuildConfigData runs the other way, rewriting all three strings from the current lists and
 * storing each selection as its device's SequenceNumber - 1. Loading therefore needs the device
 * list built first, and SetUUTDeviceGroups must create the groups before SetUUTDevices fills them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.IO;
using Cal2.Core.Extensions;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Test Solution 解決方案
    /// </summary>
    public class TestSolution
    {
        /// <summary>
        /// 解決方案ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 解決方案代號
        /// </summary>
        public string SolutionCode { get; set; }

        /// <summary>
        /// 解決方案名稱
        /// </summary>
        public string SolutionName { get; set; }

        /// <summary>
        /// 所使用的Test Specification
        /// </summary>
        public string TestSepcificationID { get; set; }

        /// <summary>
        /// 設備配置資訊
        /// </summary>
        public string SolutionDeviceConfigXML { get; set; }

        /// <summary>
        /// 標準設備配置資訊
        /// </summary>
        public string ReferenceConfigXML { get; set; }

        /// <summary>
        /// 待測件資料來源
        /// </summary>
        public int DataCollectionMethod { get; set; }

        /// <summary>
        /// 待測件資訊
        /// </summary>
        public string UUTConfigXML { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 最後更新時間
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 建立人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 是否啟動
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 解決方案描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 解決方案版本 (使用者每次新增時 +1)
        /// </summary>
        public int SolutionVersion { get; set; }

        /// <summary>
        /// 是使用者建立的
        /// </summary>
        public bool IsUserSolution { get; set; }

        #region For Program Use (unmapped)
        /// <summary>
        /// 測試規格
        /// </summary>
        [NotMappedAttribute]
        public TestSpecification Sepcification { get; set; }

        /// <summary>
        /// 可使用的設備清單，綁定到  SolutionDevices
        /// </summary>
        [NotMappedAttribute]
        public ObservableCollection<ConfigurableDevice> SolutionDevices { get; set; }

        /// <summary>
        /// 標準設備清單
        /// </summary>
        [NotMappedAttribute]
        public ObservableCollection<DeviceCategory> ReferenceDeviceCategoires { get; set; }

        /// <summary>
        /// 待測件資料選定方式
        /// </summary>
        private UUTDataCollectionMethod _SelectedDataCollectionMethod;

        [NotMappedAttribute]
        public UUTDataCollectionMethod SelectedDataCollectionMethod
        {
            get
            {
                // Parsed from DataCollectionMethod on first read and cached; later changes to
                // DataCollectionMethod are not seen until the setter assigns null to the cache.
                if (_SelectedDataCollectionMethod == null)
                {
                    _SelectedDataCollectionMethod = UUTDataCollectionMethod.Parse(this.DataCollectionMethod);
                }
                return _SelectedDataCollectionMethod;
               
            }
            set
            {
                _SelectedDataCollectionMethod = value;
            }
        }

        /// <summary>
        /// 待測件設備群組
        /// </summary>
        [NotMappedAttribute]
        public ObservableCollection<DeviceGroup> UUTDeviceGroups { get; set; }
        #endregion
        #region Method
        /// <summary>
        /// 設定參考設備的選定值
        /// </summary>
        /// <param name="dicts"></param>
        /// <param name="SolutionDeviceList"></param>
        public void SetReferenceDeviceCategoiresSelectedItem(ObservableCollection<DeviceCategory> dicts, ObservableCollection<ConfigurableDevice> SolutionDeviceList)
        {
            // ReferenceConfigXML must hold a well-formed document such as BuildConfigData writes.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ReferenceConfigXML));
            XDocument doc = XDocument.Load(stream);
            XElement xRoot = doc.Root;
            // Each DeviceCategory child of the root is matched to an entry of dicts by its
            // CategoryKey attribute.
            var deviceList = xRoot.Elements("DeviceCategory");
            foreach (XElement item in deviceList)
            {
                string categoryKey = item.Attribute("CategoryKey").Value;

                // First throws InvalidOperationException when no category has the key, and this
                // call sits outside the try, so that exception reaches the caller.
                var category = dicts.First(dc => dc.Key.Equals(categoryKey));
                if (category != null)
                {
                    // Errors inside this block are swallowed and leave that category's selection
                    // unchanged: a missing DeviceIndex attribute makes Attribute return null so
                    // .Value throws, and a negative index throws from the indexer.
                    try
                    {
                        if (item.Attribute("DeviceIndex").Value != null )
                        {
                            int index;
                            // A non-numeric DeviceIndex clears the selection.
                            if (!int .TryParse(item.Attribute("DeviceIndex").Value,out index))
                            {
                                category.SelectedConfigurableDevice = null;
                            }
                            else
                            {
                                // DeviceIndex is the saved SequenceNumber - 1, so it indexes the
                                // list built by GetSoltuionDeviceList: a device numbered 3 was
                                // saved as 2 and reloads SolutionDeviceList[2]. An index at or
                                // past Count, or a category with no ConfigurableDeviceList, keeps
                                // the current selection.
                                if (category.ConfigurableDeviceList != null && index < SolutionDeviceList.Count)
                                {
                                    category.SelectedConfigurableDevice = SolutionDeviceList[index];
                                }
                            }
                          
                        }
                       
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 設定待測件設備群組
        /// </summary>
        /// <param name="groupSepcification"></param>
        /// <param name="showGroupNo"></param>
        /// <returns></returns>
        public ObservableCollection<DeviceGroup> SetUUTDeviceGroups(DeviceGroup groupSepcification, bool showGroupNo)
        {
            ObservableCollection<DeviceGroup> result = new ObservableCollection<DeviceGroup>();
            // UUTConfigXML must be well-formed XML; with no UUTDeviceGroup children under its
            // root, an empty collection is returned.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(UUTConfigXML));
            XDocument doc = XDocument.Load(stream);
            XElement xRoot = doc.Root;
            // The XML contributes only how many groups there are; each group's content comes from
            // groupSepcification.
            var deviceList = xRoot.Elements("UUTDeviceGroup");
            foreach (XElement item in deviceList)
            {
                DeviceGroup resultGroup = ObjectCloner.Clone(groupSepcification); //因為之前設置BindValue變數時是共用的，所以有一方修改到，另一方也會跟著變，無法區分哪筆記錄是誰的
                result.Add(resultGroup);
            }

            // Numbers the groups from 1 in document order: index++ yields 0 and leaves index at 1
            // for the first group, so three elements give GroupNo 1, 2, 3. This second pass
            // re-enumerates the same elements, so it visits exactly the groups just added.
            int index = 0;
            foreach (XElement item in deviceList)
            {
                DeviceGroup group = result[index++];
                group.GroupNo = index;
                group.IsShowGroupNo = showGroupNo;
            }
            return result;
        }

        /// <summary>
        /// 設定待測件設備
        /// </summary>
        /// <param name="deviceGroupList"></param>
        /// <param name="SolutionDeviceList"></param>
        public void SetUUTDevices(ObservableCollection<DeviceGroup> deviceGroupList, ObservableCollection<ConfigurableDevice> SolutionDeviceList)
        {
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(UUTConfigXML));
            XDocument doc = XDocument.Load(stream);
            XElement xRoot = doc.Root;
            var deviceGroups = xRoot.Elements("UUTDeviceGroup");
            // Groups are paired with deviceGroupList by position, not by the saved
            // DeviceGroupIndex attribute; XML groups beyond the list's length are skipped, and
            // list groups beyond the XML keep their current selections.
            int Cursor = 0;
            foreach (XElement item in deviceGroups)
            {
                if (Cursor < deviceGroupList.Count) //防止使用者之後修改Specification，工作站上的資料有變更的狀況
                {
                    DeviceGroup group = deviceGroupList[Cursor++];
                    // Within a group, categories are matched by CategoryKey against that group's
                    // own DeviceCategoires.
                    var deviceList = item.Elements("DeviceCategory");
                    foreach (XElement i in deviceList)
                    {
                        string categoryKey = i.Attribute("CategoryKey").Value;

                        // Every CategoryKey must exist in the group's categories, because this
                        // loop has no catch. A missing DeviceIndex attribute means no selection.
                        var category = group.DeviceCategoires.First(dc => dc.Key.Equals(categoryKey));
                        if (category != null)
                        {
                            int id;
                            // Casting the XAttribute to string yields null rather than throwing,
                            // and TryParse then fails; non-numeric text clears the selection the
                            // same way.
                            if (!int.TryParse((string)i.Attribute("DeviceIndex"), out id))
                            {
                                category.SelectedConfigurableDevice = null;
                            }
                            else
                            {
                                // A negative id passes this check and makes the indexer throw
                                // ArgumentOutOfRangeException to the caller; an id at or past
                                // Count keeps the current selection.
                                if (category.ConfigurableDeviceList != null && id < SolutionDeviceList.Count)
                                {
                                    category.SelectedConfigurableDevice = SolutionDeviceList[id];
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取得SolutionDevices
        /// </summary>
        /// <param name="SystemDeviceList"></param>
        /// <param name="solutionDeviceConfigXML"></param>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetSoltuionDeviceList(ObservableCollection<ConfigurableDevice> SystemDeviceList, string solutionDeviceConfigXML)
        {
            var result = new ObservableCollection<ConfigurableDevice>();
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(solutionDeviceConfigXML));
            XDocument doc = XDocument.Load(stream);
            XElement xRoot = doc.Root;
            // The root's SolutionDevice elements are read in document order; one without a
            // DeviceID attribute makes .Value throw NullReferenceException.
            var SolutionDevices = xRoot.Elements("SolutionDevice");
            int SeqNum = 0;
            foreach (XElement item in SolutionDevices)
            {
                string deviceID = item.Attribute("DeviceID").Value ;
                // Each DeviceID must match a system device's ID or First throws
                // InvalidOperationException; the same system device listed twice yields two
                // separate clones.
                var systemDevice = SystemDeviceList.First(dev => dev.ID.Equals(deviceID));
                if (systemDevice != null)
                {
                    ConfigurableDevice solutionDevice = ObjectCloner.Clone(systemDevice); //因為之前設置BindValue變數時是共用的，所以有一方修改到，另一方也會跟著變，無法區分哪筆記錄是誰的

                    // Numbers devices 1, 2, 3 in document order, counting only added devices;
                    // BuildConfigData saves selections as SequenceNumber - 1, which is the
                    // device's position in the returned list.
                    solutionDevice.SequenceNumber = ++SeqNum;
                    XAttribute commAttr = item.Attribute("Communication");
                    // Without a Communication attribute the device keeps the
                    // CurrentCommunicationConfig that ObjectCloner.Clone produced.
                    if (commAttr != null)
                        solutionDevice.CurrentCommunicationConfig = Cal2.Device.Communications.CommunicationConfiguration.LoadConfig(commAttr.Value);
                    result.Add(solutionDevice);
                }
            }

            return result;
        }

        /// <summary>
        /// 將現有資料存回案底(儲存時,將設定值存到solution中)
        /// </summary>
        /// <param name="solutionDevices"></param>
        /// <param name="referenceDeviceCategoires"></param>
        /// <param name="uutDeviceGroups"></param>
        public void BuildConfigData(ObservableCollection<ConfigurableDevice> solutionDevices,
                                    ObservableCollection<DeviceCategory> referenceDeviceCategoires,
                                    ObservableCollection<DeviceGroup> uutDeviceGroups)
        {
            //解決方案設備
            SolutionDeviceConfigXML = "";
            // Each of the three sections is first reset to an empty string, so passing null for a
            // collection leaves that XML string empty instead of keeping the old one.
            if (solutionDevices != null) //回存
            {
                XDocument doc = new XDocument();
                XElement xdata = new XElement("SolutionDevicesData");
                doc.Add(xdata);

                for (int i = 0; i < solutionDevices.Count; i++)
                {
                    XElement device = new XElement("SolutionDevice");
                    device.SetAttributeValue("DeviceID", solutionDevices[i].ID);
                    if (solutionDevices[i].CurrentCommunicationConfig != null)
                    {
                        // The communication settings are stored as the text of an attribute, which
                        // XAttribute escapes on output; GetSoltuionDeviceList reads it back
                        // through LoadConfig.
                        device.SetAttributeValue("Communication", solutionDevices[i].CurrentCommunicationConfig.BuildXML());
                    }
                    xdata.Add(device);
                }
                // SaveOptions.None writes the document indented.
                SolutionDeviceConfigXML = doc.ToString(SaveOptions.None);
            }
            //標準設備組態
            ReferenceConfigXML = "";
            if (referenceDeviceCategoires != null) //參考設備清單
            {
                XDocument doc = new XDocument();
                XElement xdata = new XElement("ReferenceDeviceCategoryData");
                doc.Add(xdata);

                for (int i = 0; i < referenceDeviceCategoires.Count; i++)
                {
                    
                    XElement category = new XElement("DeviceCategory");
                    category.SetAttributeValue("CategoryKey", referenceDeviceCategoires[i].Key);
                    // Only a category with a selected device gets DeviceIndex, written as
                    // SequenceNumber - 1: a device numbered 2 is saved as 1.
                    if (referenceDeviceCategoires[i].SelectedConfigurableDevice != null)
                        category.SetAttributeValue("DeviceIndex", referenceDeviceCategoires[i].SelectedConfigurableDevice.SequenceNumber-1);
                    //Communication Setting
                    XElement settings = new XElement("CommunicationSettings");
                    // An empty CommunicationSettings element is written for each category; nothing
                    // in this class reads it back.
                    category.Add(settings);
                    //加入XML
                    xdata.Add(category);
                }
                ReferenceConfigXML = doc.ToString(SaveOptions.None);
            }
            //待測件 解決方案
            if (this.SelectedDataCollectionMethod != null)
                this.DataCollectionMethod = this.SelectedDataCollectionMethod.ID;

            // UUT groups are written in list order with DeviceGroupIndex = GroupNo - 1, so GroupNo
            // 1 becomes 0; SetUUTDevices pairs groups by element order, not by that attribute.
            UUTConfigXML = "";
            if (uutDeviceGroups != null)//待測件設備清單
            {
                XDocument doc = new XDocument();
                XElement xdata = new XElement("UUTDeviceGroupData");
                doc.Add(xdata);
                
                for (int i = 0; i < uutDeviceGroups.Count; i++)
                {
                    
                    XElement device = new XElement("UUTDeviceGroup");
                    device.SetAttributeValue("DeviceGroupIndex", uutDeviceGroups[i].GroupNo -1);
                    //設備所連接設備
                    if (uutDeviceGroups[i].DeviceCategoires != null)
                    {
                        // A group with null DeviceCategoires is still written, as an empty
                        // UUTDeviceGroup element.
                        for (int j = 0; j < uutDeviceGroups[i].DeviceCategoires.Count; j++)
                        {
                            DeviceCategory category = uutDeviceGroups[i].DeviceCategoires[j];
                            XElement dcategory = new XElement("DeviceCategory");
                            dcategory.SetAttributeValue("CategoryKey", category.Key);
                            if (category.SelectedConfigurableDevice != null)
                              dcategory.SetAttributeValue("DeviceIndex", category.SelectedConfigurableDevice.SequenceNumber-1);
                            //Communication Setting
                            XElement settings = new XElement("CommunicationSettings");
                            dcategory.Add(settings);
                            device.Add(dcategory);
                        }
                    }
                    xdata.Add(device);
                }
                UUTConfigXML = doc.ToString(SaveOptions.None);
            }
        }
        #endregion
    }
}
