/*
 * Describes one input parameter of a device method: serial number, owning method name, name, data
 * type and description, each of the texts paired with a resource ID, plus a ScriptMethod used as a
 * converter. Both constructors build ConvertInputParameterCommand, which calls ConvertParameter,
 * which in turn raises DoConfig and passes this parameter, so a subscriber can set up the
 * conversion. The command is kept out of XML by XmlIgnore, and the event is kept out of
 * [Serializable] serialization by NonSerialized. Every other property setter goes through
 * SetPropertyValue.
 */
using System;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;

namespace Cal2.Device.Base.Core {
    /// <summary>《XDevice 输入参数》
    /// </summary>
    [Serializable]
    public class XDeviceInputParameter : SimpleViewModel {

        #region Methods

        /// <summary>
        /// With no subscriber, running the command does nothing. Otherwise each handler receives
        /// this instance and can change its properties, such as Converter, directly.
        /// </summary>
        private void ConvertParameter() {
            if (DoConfig != null)
                DoConfig(this);
        }

        #endregion

        #region Event

        /// <summary>
        /// Putting the attribute on the event's backing field keeps the subscribed handlers, and
        /// the objects they point to, from being serialized along with the parameter.
        /// </summary>
        [field: NonSerialized] //事件委托不能放在可序列化类中
        public event ConfigInputParameterConverterDelegate DoConfig;

        #endregion

        #region Structors

        /// <summary> 
        /// </summary>
        public XDeviceInputParameter() {
            // This constructor is the one XML deserialization uses, so the command is rebuilt
            // here; it is not restored from the file.
            ConvertInputParameterCommand = new DelegateCommand(ConvertParameter);
        }

        /// <summary> construct
        /// </summary>
        /// <param name="sn">序号</param>
        /// <param name="desc">描述</param>
        public XDeviceInputParameter(int sn, string name, string nameResxID, string dataType, string dataTypeResxID, string desc, string descResxID) {
            // MethodName and Converter are not set by this constructor and stay null until they
            // are assigned.
            this.SerialNumber = sn;
            this.Name = name;
            this.NameResxID = nameResxID;
            this.DataType = dataType;
            this.DataTypeResxID = dataTypeResxID;
            this.Description = desc;
            this.DescriptionResxID = descResxID;

            this.ConvertInputParameterCommand = new DelegateCommand(ConvertParameter);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain field with no change notification. The command is created in both constructors, so
        /// it is not null unless a caller assigns null.
        /// </summary>
        private DelegateCommand _ConvertInputParameterCommand;
        [XmlIgnore]
        public DelegateCommand ConvertInputParameterCommand
        {
            get { return _ConvertInputParameterCommand; }
            set { _ConvertInputParameterCommand = value; }
        }


        private int _SerialNumber;
        /// <summary>序号 serial number </summary>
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

        private string _Name;
        /// <summary>name</summary>
        public string Name {
            get { return _Name; }
            set {
                SetPropertyValue(ref _Name, value, "Name");
            }
        }

        private string _NameResxID;
        /// <summary>name</summary>
        public string NameResxID
        {
            get { return _NameResxID; }
            set
            {
                SetPropertyValue(ref _NameResxID, value, "NameResxID");
            }
        }

        private string _DataType;
        /// <summary>数据类型 </summary>
        public string DataType {
            get { return _DataType; }
            set {
                SetPropertyValue(ref _DataType, value, "DataType");
            }
        }
        private string _DataTypeResxID;
        /// <summary>数据类型 </summary>
        public string DataTypeResxID {
            get { return _DataTypeResxID; }
            set {
                SetPropertyValue(ref _DataTypeResxID, value, "DataTypeResxID");
            }
        }

        private string _Description;
        /// <summary>description</summary>
        public string Description {
            get { return _Description; }
            set {
                SetPropertyValue(ref _Description, value, "Description");
            }
        }

        private string _DescriptionResxID;
        /// <summary>description</summary>
        public string DescriptionResxID {
            get { return _DescriptionResxID;}
            set {
                SetPropertyValue(ref _DescriptionResxID, value, "DescriptionResxID");
            }
        }

        /// <summary>
        /// Null unless assigned; neither constructor sets it.
        /// </summary>
        private ScriptMethod _Converter;
        /// <summary></summary>
        public ScriptMethod Converter {
            get { return _Converter; }
            set {
                SetPropertyValue(ref _Converter, value, "Converter");
            }
        }

        #endregion
    }//End XDeviceInputParameter
}
