/*
 * Describes one value returned by a device method: serial number, owning method name, data type
 * and description with resource IDs, the command that produces it, and a list of ScriptMethod data
 * processors. Both constructors build ConfigCommand, which calls Config, which raises DoConfig
 * with this instance so a subscriber can edit it. The command is excluded from XML and the event
 * is excluded from [Serializable] serialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;


namespace Cal2.Device.Base.Core {
    /// <summary>《XDevice 返回值配置文件》
    /// </summary>
    [Serializable]
    public class XDeviceReturnValue : SimpleViewModel {
        #region Structor

        /// <summary>
        /// </summary>
        public XDeviceReturnValue() {
            // This constructor is the one XML deserialization uses, so ConfigCommand is rebuilt
            // here and not read from the file.
            ConfigCommand = new DelegateCommand(Config);
        }


        /// <summary> construct
        /// </summary>
        /// <param name="sn">序号</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="desc">描述</param>
        public XDeviceReturnValue(int sn, string dataType, string dataTypeResxID, string desc, string descResxID) {
            // MethodName, CommandIndex (0) and DataProcessorList (null) keep their defaults here.
            this.SerialNumber = sn;
            this.DataType = dataType;
            this.DataTypeResxID = dataTypeResxID;
            this.Description = desc;
            this.DescriptionResxID = descResxID;

            this.ConfigCommand = new DelegateCommand(Config);
        }
        #endregion        
        #region Methods

        private void Config() {
            // Does nothing when no handler is attached.
            if (DoConfig != null)
                DoConfig(this);
        }

        #endregion

        #region Events


        /// <summary>
        /// Keeps the handlers and the objects they refer to from being serialized with the value.
        /// </summary>
        [field: NonSerialized] //事件委托不能放在可序列化类中
        public event ConfigXDeviceReturnValueDelegate DoConfig;


        #endregion

        #region Properties

        private DelegateCommand _ConfigCommand;
        [XmlIgnore]
        public DelegateCommand ConfigCommand {
            get { return _ConfigCommand; }
            // Plain field with no change notification.
            set { _ConfigCommand = value; }
        }

        private int _SerialNumber;
        /// <summary> 序号 serial number </summary>
        public int SerialNumber {
            get { return _SerialNumber; }
            set {
                SetPropertyValue(ref _SerialNumber, value, "SerialNumber");
            }
        }

        private string _MethodName;
        /// <summary>method name</summary>
        public string MethodName {
            get { return _MethodName; }
            set {
                SetPropertyValue(ref _MethodName, value, "MethodName");
            }
        }

        private string _DataType;
        /// <summary> output parameter type </summary>
        public string DataType {
            get { return _DataType; }
            set {
                SetPropertyValue(ref _DataType, value, "DataType");
            }
        }

        private string _DataTypeResxID;
        /// <summary> output parameter type </summary>
        public string DataTypeResxID {
            get { return _DataTypeResxID; }
            set {
                SetPropertyValue(ref _DataTypeResxID, value, "DataTypeResxID");
            }
        }

        private string _Description;
        /// <summary> description</summary>
        public string Description {
            get { return _Description; }
            set {
                SetPropertyValue(ref _Description, value, "Description");
            }
        }

        /// <summary>
        /// Auto-property: unlike the other texts it does not go through SetPropertyValue, so
        /// changing it sends no property-change notice.
        /// </summary>
        public string DescriptionResxID { get; set; }

        private int _CommandIndex;
        /// <summary>返回值对应第几条命令
        /// 对应 XDeviceMethod的Command成员，Index字段。
        /// 如果仪器没有指令没有返回值，那么该值为0，否则应>=1
        /// </summary>
        public int CommandIndex {
            // Example: 2 refers to the second command of the owning XDeviceMethod, because that
            // class keeps each command's Index equal to its position plus one.
            get { return _CommandIndex; }
            set {
                SetPropertyValue(ref _CommandIndex, value, "CommandIndex");
            }
        }

        /// <summary>脚本方法列表</summary>
        private ObservableCollection<ScriptMethod> _DataProcessorList;
        /// <summary> 数据转换处理方法列表</summary>
        public ObservableCollection<ScriptMethod> DataProcessorList {
            // Null until assigned; neither constructor creates the list.
            get { return _DataProcessorList; }
            set {
                SetPropertyValue(ref _DataProcessorList, value, "DataProcessorList");
            }
        }

        #endregion
    }//End XDeviceReturnValue
}
