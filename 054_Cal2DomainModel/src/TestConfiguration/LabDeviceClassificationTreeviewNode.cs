/*
 * Builds tree nodes for browsing lab device categories. GetLabDeviceClassificationNodeList creates
 * a three-level tree: one localized "all instruments" root, a node under it for each available
 * LabDeviceClassification, and a LabDeviceTypeTreeviewNode for each DeviceType of that
 * classification. Every node at all three levels gets the same icon string from UUTTypeHelper.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Device.Base;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 维护标准设备集合类别树形框节点
    /// </summary>
    public class LabDeviceClassificationTreeviewNode : TreeViewNode
    {
        /// <summary>
        /// The classification's Name becomes the node label, and the classification object itself
        /// is passed to the base node so it can be read back from the node later.
        /// </summary>
        public LabDeviceClassificationTreeviewNode(LabDeviceClassification labDeviceCategory, TreeViewNode parent)
            : base(labDeviceCategory.Name, labDeviceCategory, parent)
        {
            this.Icon = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeIconString(0);
        }

        public static ObservableCollection<TreeViewNode> GetLabDeviceClassificationNodeList()
        {
            // 设置所有节点
            TreeViewNode temperatureCalibratorTreeviewNode = new TreeViewNode(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            temperatureCalibratorTreeviewNode.Icon = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeIconString(0);
            // The returned collection holds only the root; classification and type nodes are
            // reached through each node's Nodes.
            ObservableCollection<TreeViewNode> nodeList = new ObservableCollection<TreeViewNode>();
            nodeList.Add(temperatureCalibratorTreeviewNode);

            // 获取设备类别
            List<LabDeviceClassification> labDeviceClassificationList = LabDeviceClassification.GetAvailibleLabDeviceTypes();

            foreach (LabDeviceClassification labDeviceClassification in labDeviceClassificationList)
            {
                LabDeviceClassificationTreeviewNode treeViewNode = new LabDeviceClassificationTreeviewNode(labDeviceClassification, temperatureCalibratorTreeviewNode);
                temperatureCalibratorTreeviewNode.Nodes.Add(treeViewNode);

                // 获取设备类别下的设备类型
                foreach (DeviceType deviceType in labDeviceClassification.DeviceTypes)
                {
                    LabDeviceTypeTreeviewNode labDeviceTypeTreeviewNode = new LabDeviceTypeTreeviewNode(deviceType, treeViewNode);
                    treeViewNode.Nodes.Add(labDeviceTypeTreeviewNode);
                }
            }
            
            // Called after every child is attached, so the root is selected and expanded with its
            // whole subtree already in place.
            temperatureCalibratorTreeviewNode.SelectAndExpand();
            return nodeList;
        }
    }
}
