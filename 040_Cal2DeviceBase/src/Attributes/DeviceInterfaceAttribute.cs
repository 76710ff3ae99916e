/*
 * Describes one device interface: its logical index, physical ID, display name and group. Each
 * name is first taken from its literal argument and then replaced by a localized string when
 * LanguageHelper returns a non-empty one for the given resource ID. The longer constructors chain
 * to the seven-argument one, then also record a technical indicator and parse "key:value" items
 * into SolutionDeviceArugments. Every other property is a plain settable value that is filled in
 * after construction.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Device.Base.Attributes
{
    /// <summary>
    /// 此标签描述被标记的方法或属性在机箱相应的方法或属性
    /// </summary>
    [Serializable]
    public class DeviceInterfaceAttribute : Attribute
    {
        /// <summary>
        /// 接口索引号
        /// </summary>
        public int InterfaceIndex { get; set; }

        /// <summary>
        /// 接口编号
        /// </summary>
        public string InterfaceID { get; set; }

        /// <summary>
        /// 接口名称。显示在设备接口树的根节点
        /// </summary>
        public string InterfaceName { get; set; }

        /// <summary>
        /// 接口所属的分类名称，显示在接口分类名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 接口所属的分类名称的序号
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// 接口在当前方案里被引用的机箱名称
        /// </summary>
        public string SolutionTemplatepName { get; set; }

        /// <summary>
        /// 接口在当前方案里被引用的机箱序号（暂无意义）
        /// </summary>
        public int SolutionTemplateIndex { get; set; }

        /// <summary>
        /// 接口被勾选，表示允许设备使用此接口
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 表示设备接口被哪些方案里的机箱引用
        /// </summary>
        private Dictionary<string, string> _SolutionDeviceArugments = null;
        /// <summary>
        /// Read-only view of the parsed "key:value" items; it is null unless one of the two longest
        /// constructors ran, so callers must check for null before reading it.
        /// </summary>
        public Dictionary<string, string> SolutionDeviceArugments
        {
            get { return _SolutionDeviceArugments; }
        }

        /// <summary>
        /// 表示设备接口的技术指标
        /// </summary>
        public string TechnicalIndicator { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// 后三个字段有意义的条件是这个字段为真
        /// </summary>
        public bool InVisible { get; set; }

        /// <summary>
        /// Leaves every property at its default; SolutionDeviceArugments stays null.
        /// </summary>
        public DeviceInterfaceAttribute()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="interfaceIndex">接口的逻辑序号，是接口的唯一标识</param>
        /// <param name="interfaceID">接口的物理号</param>
        /// <param name="interfaceName">接口名称</param>
        /// <param name="resxInterfaceName">资源化接口名称</param>
        /// <param name="groupIndex">分类序号</param>
        /// <param name="groupName">分类名称</param>
        /// <param name="resxGroupName">资源化分类名称</param>
        public DeviceInterfaceAttribute(int interfaceIndex, string interfaceID, string interfaceName, string resxInterfaceName,
            int groupIndex, string groupName, string resxGroupName)
        {
    
            this.InterfaceIndex = interfaceIndex;
            this.InterfaceID = interfaceID;
            this.InterfaceName = interfaceName;

            this.GroupIndex = groupIndex;
            this.GroupName = groupName;

            // The literal name is assigned first so that it stays in place when the resource
            // lookup yields null or an empty string; a non-empty localized string overrides it.
            string resxStr = LanguageHelper.Instance.GetString(resxInterfaceName);
            if (!string.IsNullOrEmpty(resxStr))
            {
                this.InterfaceName = resxStr;
            }

            resxStr = LanguageHelper.Instance.GetString(resxGroupName);
            if (!string.IsNullOrEmpty(resxStr))
            {
                this.GroupName = resxStr;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="interfaceIndex">接口的逻辑序号，是接口的唯一标识</param>
        /// <param name="interfaceID">接口的物理号</param>
        /// <param name="interfaceName">接口名称</param>
        /// <param name="resxInterfaceName">资源化接口名称</param>
        /// <param name="groupIndex">分类序号</param>
        /// <param name="groupName">分类名称</param>
        /// <param name="resxGroupName">资源化分类名称</param>
        /// <param name="technicalIndicator">接口的技术指标</param>
        /// <param name="solutionDeviceArugments">每项形如"0:device01"</param>
        public DeviceInterfaceAttribute(int interfaceIndex, string interfaceID, string interfaceName, string resxInterfaceName,
            int groupIndex, string groupName, string resxGroupName, string technicalIndicator, params string[] solutionDeviceArugments)
            : this(interfaceIndex, interfaceID, interfaceName, resxInterfaceName,  groupIndex,
            groupName, resxGroupName)
        {
            // Runs after the chained constructor, so the names and groups are already set and
            // localized at this point.
            this.TechnicalIndicator = technicalIndicator;

            _SolutionDeviceArugments = new Dictionary<string, string>();

            // Each item is split on ':' and the first two parts become key and value, so
            // "0:device01" gives key "0" and value "device01". An item with no colon is skipped.
            // In "a:b:c" only "b" is kept as the value. A key that repeats makes Dictionary.Add
            // throw.
            for (int i = 0; i < solutionDeviceArugments.Length; i++)
            {
                string[] rst = solutionDeviceArugments[i].Split(':');

                if (rst.Length < 2)
                    continue;

                this._SolutionDeviceArugments.Add(rst[0], rst[1]);
            }
        }

        /// <summary>
        /// Same as the overload above, but it also sets InVisible; the parsing of the solution
        /// items is identical.
        /// </summary>
        public DeviceInterfaceAttribute(int interfaceIndex, string interfaceID, string interfaceName, string resxInterfaceName,
          int groupIndex, string groupName, string resxGroupName, string technicalIndicator,bool inVisible, params string[] solutionDeviceArugments)
            : this(interfaceIndex, interfaceID, interfaceName, resxInterfaceName, groupIndex,
            groupName, resxGroupName)
        {
            this.TechnicalIndicator = technicalIndicator;
            this.InVisible = inVisible;

            _SolutionDeviceArugments = new Dictionary<string, string>();

            for (int i = 0; i < solutionDeviceArugments.Length; i++)
            {
                string[] rst = solutionDeviceArugments[i].Split(':');

                if (rst.Length < 2)
                    continue;

                this._SolutionDeviceArugments.Add(rst[0], rst[1]);
            }
        }
    }
}
