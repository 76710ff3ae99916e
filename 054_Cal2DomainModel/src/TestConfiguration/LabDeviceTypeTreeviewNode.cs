/*
 * Leaf node in the lab device tree, labelled with a DeviceType's name and holding that type. It is
 * parented by its classification node and uses the shared icon.
 */
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Device.Base;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 维护标准设备集合设备类型树形框节点
    /// </summary>
    public class LabDeviceTypeTreeviewNode : TreeViewNode
    {
        public LabDeviceTypeTreeviewNode(DeviceType type, LabDeviceClassificationTreeviewNode parent)
            : base(type.Name, type, parent)
        {
            this.Icon = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeIconString(0);
        }
    }
}
