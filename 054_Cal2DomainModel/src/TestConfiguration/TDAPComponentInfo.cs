/*
 * Describes one TDAP component as read from its ComponentConfig.xml, together with UI state that
 * TDAPComponentHelper reads and updates. The constructor fixes the identity, the executable path
 * and the supported instruments. Checked decides whether CreateComponentInstance starts or tears
 * down the component. ServiceConnectState receives the ConnectTDAPServer result, and
 * RestComponentInfo resets DUTCount and DUTFactoryNoList.
 */
using Cal2.Windows.Mvvm;
using System.Collections.Generic;

namespace Cal2.DomainModel.TestConfiguration
{
    public class TDAPComponentInfo : SimpleViewModel
    {
        #region 字段
        /// <summary>
        /// Defaults to true, so CreateComponentInstance starts every loaded component unless it is
        /// unchecked first.
        /// </summary>
        private bool _Checked = true;

        /// <summary>
        /// Used as the key in TDAPComponentHelper's instance dictionary, so two configs with the
        /// same ID share one entry there.
        /// </summary>
        private string _ID;

        /// <summary>
        /// 组件名称
        /// </summary>
        private string _Name;

        /// <summary>
        /// 组件版本号
        /// </summary>
        private string _Version;

        /// <summary>
        /// 组件描述
        /// </summary>
        private string _Description;

        /// <summary>
        /// 是否内嵌在TDAPServer之中的
        /// </summary>
        private bool _IsEmbedded;

        /// <summary>
        /// 可执行文件名
        /// </summary>
        private string _ExeFile;

        /// <summary>
        /// 支持仪器类型列表
        /// </summary>
        private List<EmbeddedComponent> _EmbeddedComponents;

        /// <summary>
        /// 组件配置文件
        /// </summary>
        private string _ConfigFilePath;

        /// <summary>
        /// 组件连接服务器是否成功
        /// </summary>
        private bool _ServiceConnectState;

        /// <summary>
        /// 等待的检定器数量
        /// </summary>
        private int _DUTCount;

        /// <summary>
        /// 等待的检定器编号
        /// </summary>
        private string _DUTFactoryNoList;
        #endregion

        #region 属性
        /// <summary>
        /// 组件ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// 组件名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// 组件版本号
        /// </summary>
        public string Version
        {
            get { return _Version; }
        }

        /// <summary>
        /// 组件描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// 是否内嵌在TDAPServer之中的
        /// </summary>
        public bool IsEmbedded
        {
            get { return _IsEmbedded; }
        }

        /// <summary>
        /// 可执行文件名
        /// </summary>
        public string ExeFile
        {
            // Holds the full path built by LoadComponentConfigs. For embedded components it names
            // the assembly to load; otherwise it names the program to launch.
            get { return _ExeFile; }
        }

        /// <summary>
        /// 组件配置文件
        /// </summary>
        public string ConfigFilePath
        {
            // LoadComponentConfigs does not set this, so it starts null.
            get { return _ConfigFilePath; }
            set { _ConfigFilePath = value; }
        }

        /// <summary>
        /// 支持仪器类型列表
        /// </summary>
        public List<EmbeddedComponent> EmbeddedComponents
        {
            // This is the same list passed to the constructor, not a copy. The helper filters
            // components by its InstrumentType entries and matches entry points against them.
            get { return _EmbeddedComponents; }
        }

        /// <summary>
        /// 选中状态
        /// </summary>
        public bool Checked
        {
            get { return _Checked; }
            // Unchecking a component makes the next CreateComponentInstance call dispose or end
            // its running instance.
            set { SetPropertyValue(ref _Checked, value, () => Checked); }
        }

        /// <summary>
        /// 连接服务器状态
        /// </summary>
        public bool ServiceConnectState
        {
            get { return _ServiceConnectState; }
            set { SetPropertyValue(ref _ServiceConnectState, value, () => ServiceConnectState); }
        }

        /// <summary>
        /// 等待的检定器数量
        /// </summary>
        public int DUTCount
        {
            get { return _DUTCount; }
            set { SetPropertyValue(ref _DUTCount, value, () => DUTCount); }
        }

        /// <summary>
        /// 等待的检定器编号
        /// </summary>
        public string DUTFactoryNoList
        {
            get { return _DUTFactoryNoList; }
            set { SetPropertyValue(ref _DUTFactoryNoList, value, () => DUTFactoryNoList); }
        }
        #endregion

        #region 构造函数

        public TDAPComponentInfo(string id, string name, string version, string description, bool isEmbedded, string exeFile, List<EmbeddedComponent> components)
        {
            _ID = id;
            _Name = name;
            _Version = version;
            _Description = description;
            _IsEmbedded = isEmbedded;
            _ExeFile = exeFile;
            _EmbeddedComponents = components;
        }
        #endregion
    }
}
