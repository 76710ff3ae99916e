/*
 * Represents one configured communication line, either network or serial, and is numbered,
 * labelled and ordered for display. DisplayName and Description are computed from the other
 * properties, and Refsh announces both of them. BuildXML and LoadConfig round-trip the line as
 * Base64 of its binary serialization. GetCommunicationConfiguration copies the connection fields
 * into a fresh CommunicationConfiguration.
 */
using System;
using System.IO;
using System.IO.Ports;
using Cal2.Core.Interfaces;
using Cal2.Device.Communications;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.Communications
{
    /// <summary>
    /// Needed because BuildXML serializes the whole object in binary form.
    /// </summary>
    [Serializable]
    public class CommunicationLine : SimpleViewModel, ISequencedObject
    {
        #region 私有属性

        private int _No;

        private CommunicationMode _CommMode;

        private string _IPAddress;

        private string _Port;

        private string _SerialPort;

        private SerialPortConfig _SerialPortConfig;

        private bool _IsChecked;

        private string _Remark;

        private int _SequenceNumber;

        #endregion 私有属性

        #region 公开属性

        /// <summary>
        /// 编号
        /// </summary>
        public int No
        {
            get { return _No; }
            set { SetPropertyValue(ref _No, value, () => No); }
        }

        /// <summary>
        /// 通讯方式
        /// </summary>
        public CommunicationMode CommMode
        {
            get { return _CommMode; }
            set { SetPropertyValue(ref _CommMode, value, () => CommMode); }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        /// <summary>
        /// 端口
        /// </summary>
        public string Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => Port); }
        }

        /// <summary>
        /// 串口
        /// </summary>
        public string SerialPort
        {
            get { return _SerialPort; }
            set { SetPropertyValue(ref _SerialPort, value, () => SerialPort); }
        }

        /// <summary>
        /// 串口配置参数
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, () => SerialPortConfig); }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, () => IsChecked); }
        }

        /// <summary>
        /// 表示通讯行是可以否被系统识别
        /// </summary>
        public bool IsValid
        {
            // A line counts as recognized only when No is positive; zero or a negative number
            // marks it as not usable.
            get { return No > 0; }
        }

        /// <summary>
        /// 名，ex: #1串口1
        /// </summary>
        public string DisplayName
        {
            // For example, No = 3 with Remark "A" gives "#3A", and an invalid line gives an empty
            // string.
            get
            {
                if (this.IsValid)
                    return string.Format("#{0}{1}", No, Remark);
                else
                    return "";
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { SetPropertyValue(ref _Remark, value, () => Remark); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                string desc = "";
                // Returns an empty string when no mode is set.
                if (this.CommMode != null)
                {
                    // Compares the mode IDs rather than the object references. The network text is
                    // "<IP>：<Port>" because the format uses only arguments 1 and 2.
                    if (this.CommMode.ID == CommunicationMode.Network.ID)
                        desc = string.Format("{1}：{2}",
                            this.CommMode.ToString(),
                            this.IPAddress,
                            this.Port);
                    else
                    {
                        string stopbits = "";
                        // Maps StopBits to short text; StopBits.None and any other value print as
                        // "None".
                        switch (this.SerialPortConfig.StopBits)
                        {
                            case StopBits.One: stopbits = "1"; break;
                            case StopBits.Two: stopbits = "2"; break;
                            case StopBits.OnePointFive: stopbits = "1.5"; break;
                            default: stopbits = "None"; break;
                        }

                        // Serial text looks like "COM3，9600-8-1-None", in the order port, baud
                        // rate, data bits, stop bits and parity.
                        desc = string.Format("{1}，{2}-{3}-{4}-{5}", this.CommMode.ToString(),
                            this.SerialPort,
                            this.SerialPortConfig.Baudrate,
                            this.SerialPortConfig.DataBits,
                            stopbits,
                            this.SerialPortConfig.Parity);
                    }
                }

                return desc;
            }
        }

        #endregion

        #region 构造函数

        public CommunicationLine()
        {
            // Created here so that Description's serial branch has settings to read on a new line.
            this.SerialPortConfig = new SerialPortConfig();
        }

        #endregion

        /// <summary>
        /// Returns Base64 of binary-serialized bytes, not XML.
        /// </summary>
        public string BuildXML()
        {
            using (MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// The "as" cast returns null when the decoded object is not a CommunicationLine.
        /// </summary>
        public static CommunicationLine LoadConfig(string config)
        {
            object m = SerializerFactory.BinaryDeserialize(typeof(CommunicationLine),
                Convert.FromBase64String(config));
            return m as CommunicationLine;
        }

        /// <summary>
        /// Builds a new object on every read, so changing the result does not change this line.
        /// </summary>
        public CommunicationConfiguration GetCommunicationConfiguration
        {
            get
            {
                CommunicationConfiguration commCfg = new CommunicationConfiguration
                {
                    CommunicationMode = this.CommMode,
                    IPAddress = this.IPAddress,
                    Port = this.Port,
                    SerialPort = this.SerialPort,
                    SerialPortConfig = this.SerialPortConfig
                };
                return commCfg;
            }
        }

        /// <summary>
        /// DisplayName and Description have no setters, so call this after changing No, Remark, the
        /// mode, the address, the port or the serial settings to update bound views.
        /// </summary>
        public void Refsh()
        {
            this.RaisePropertyChanged(() => this.DisplayName);
            this.RaisePropertyChanged(() => this.Description);
        }


        /// <summary>
        /// Order key required by ISequencedObject.
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
    }
}
