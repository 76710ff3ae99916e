/*
 * Holds one command sent to a device: its Index, its text, whether the text is hexadecimal, and
 * whether a reply is expected. Each setter goes through SetPropertyValue.
 */
using System;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.Core {

    /// <summary>《XDevice Command 配置文件》
    /// </summary>
    [Serializable]
    public class XDeviceUserCommand:SimpleViewModel {

        #region 成员属性

        private int _Index;
        /// <summary>
        /// XDeviceMethod keeps this equal to the command's position plus one, and
        /// XDeviceReturnValue.CommandIndex refers to it.
        /// </summary>
        public int Index {
            get { return _Index; }
            set {
                SetPropertyValue(ref _Index, value, "Index");
            }
        }

        private string _Content;
        /// <summary> 命令文本
        /// </summary>
        public string Content {
            get { return _Content; }
            set { 
                SetPropertyValue(ref _Content, value, "Content");
            }
        }

        private bool _IsHexCommand;
        /// <summary> 是否16进制命令
        /// </summary>
        public bool IsHexCommand {
            get { return _IsHexCommand; }
            set {
                SetPropertyValue(ref _IsHexCommand, value, "IsHexCommand");
            }
        }

        private bool _HasReturnValue;
        /// <summary>该命令是否有返回值，
        ///     true: 有返回值
        ///     false: 无返回值
        /// </summary>
        public bool HasReturnValue {
            // Commands created by XDeviceMethod.NewCommand and by XDeviceInfo.MethodList start
            // with this set to true.
            get { return _HasReturnValue; }
            set {
                SetPropertyValue(ref _HasReturnValue, value, "HasReturnValue");
            }
        }
        #endregion
    }//End XDeviceUserCommand
}
