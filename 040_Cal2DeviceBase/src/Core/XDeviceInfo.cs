/*
 * Holds one device's configuration in a form that can be written to and read from XML: the
 * end-of-command marker and the list of device methods, each carrying its commands, input
 * parameters and return values. The end marker is stored as the integer EofCharID, and EofChar
 * turns that ID into a TextCommandEof object on first read. Assigning MethodList gives every
 * method that has no commands a default first command. NecessaryMethodList and SugguestMethodList
 * split MethodList by IsNecessary into new sorted copies. Deserialize and Serialize convert
 * between an XML string and an instance through SerializerFactory, using UTF-8.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;

namespace Cal2.Device.Base.Core {
    /// <summary>《XDevice 配置文件》
    /// </summary>
    [Serializable]
    public class XDeviceInfo : SimpleViewModel {

        #region 属性

        /// <summary>
        /// Only this ID goes into the XML; EofChar is derived from it and marked XmlIgnore.
        /// </summary>
        private int _EofCharID;
        public int EofCharID {
            get { return _EofCharID; }
            set {
                SetPropertyValue(ref _EofCharID, value, "EofCharID");
            }
        }

        private TextCommandEof _EofChar;
        [XmlIgnore]
        public TextCommandEof EofChar {
            get { 
                // The object is parsed from EofCharID once, on the first read after construction
                // or deserialization, and the cached object is returned after that.
                if (_EofChar == null)
                    _EofChar = TextCommandEof.Parse(this.EofCharID);
                return _EofChar;
            }
            set {
                // The ID is written back only when SetPropertyValue reports a change, so EofCharID
                // and EofChar stay in step; a null value is stored as the ID of
                // TextCommandEof.NULL.
                if (SetPropertyValue(ref _EofChar, value, "EofChar")) {
                    if (value == null)
                        this.EofCharID = TextCommandEof.NULL.ID;
                    else
                        this.EofCharID = value.ID;
                }
            }
        }

        private ObservableCollection<XDeviceMethod> _methodList = new ObservableCollection<XDeviceMethod>();
        /// <summary>表示该设备所有可能的功能的列表。</summary>
        public ObservableCollection<XDeviceMethod> MethodList {
            get {
                return _methodList;
            }
            set {
                if (SetPropertyValue(ref _methodList, value, "MethodList")) {
                    // A null list is stored without any fix-up. Example: a method arriving with
                    // Commands null or empty ends up with one command, Index 1 and HasReturnValue
                    // true, so every method in the list has at least one command to edit.
                    if (value != null) {
                        foreach (XDeviceMethod item in _methodList) {
                            //当json 接口中没有 commands 集合时，自动添加一个
                            if (item.Commands == null || item.Commands.Count == 0) {
                                item.Commands = new ObservableCollection<XDeviceUserCommand>();
                                item.Commands.Add(new XDeviceUserCommand { Index = 1, HasReturnValue = true});//默认为返回值有值 
                            }
                             
                        }
                    }
                }
            }
        }
        /// <summary>必要功能列表</summary>
        public ObservableCollection<XDeviceMethod> NecessaryMethodList {
            get {
                // Each read builds a new collection. Adding or removing entries in it does not
                // change MethodList, but the method objects in it are shared. Entries are ordered
                // by SerialNumber, so serial numbers 3, 1, 2 come out as 1, 2, 3.
                if (MethodList == null)
                    return null;
                else
                    return new ObservableCollection<XDeviceMethod>(MethodList.Where(t => t.IsNecessary==true).OrderBy(t=>t.SerialNumber));
            }
        }
        /// <summary>可选功能列表</summary>
        public ObservableCollection<XDeviceMethod> SugguestMethodList {
            get {
                if (MethodList == null)
                    return null;
                else
                    return new ObservableCollection<XDeviceMethod>(MethodList.Where(t => t.IsNecessary==false).OrderBy(t => t.SerialNumber));
            }
        }
        #endregion

        #region 构造函数

        /// <summary></summary>
        public XDeviceInfo() { }        
        #endregion

        #region 反序列化

        /// <summary>反序列化 采用 .net xml 接口，必须带 XmlIgnore 特性
        /// </summary> 
        /// <param name="configXml"></param>
        /// <returns></returns>
        public static XDeviceInfo Deserialize(string configXml) {
            // The string is encoded as UTF-8 bytes before parsing. Encoding.GetBytes throws
            // ArgumentNullException for a null string, and the "as" cast returns null if the
            // result is not an XDeviceInfo.
            return SerializerFactory.XmlDeserialize(typeof(XDeviceInfo), Encoding.UTF8.GetBytes(configXml)) as XDeviceInfo;
        }

        /// <summary>序列化 采用 .net xml 接口，必须带 XmlIgnore 特性
        /// </summary>
        /// <param name="xdevice"></param>
        /// <returns></returns>
        public static string Serialize(XDeviceInfo xdevice) {
            // Produces the XML text that Deserialize reads back, using the same UTF-8 encoding.
            return SerializerFactory.XmlSerialize(xdevice, Encoding.UTF8);
        }
        #endregion
    } 
}
