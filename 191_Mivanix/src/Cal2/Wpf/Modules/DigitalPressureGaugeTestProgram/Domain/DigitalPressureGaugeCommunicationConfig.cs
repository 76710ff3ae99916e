using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EnvironmentParameter.Interface;
using Cal2.Wpf.ModuleBase.RegisteredServices.Interface;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain
{
    /// <summary>
    /// Communication settings for one gauge; the visibility and check-state properties are marked
    /// JsonIgnore, so only the connection fields and model key are saved.
    /// </summary>
    public class DigitalPressureGaugeCommunicationConfig : SimpleViewModel, ICloneable
    {
        private string _StationName;
        /// <summary>
        /// 远程站名称
        /// </summary>
        public string StationName
        {
            get { return _StationName; }
            set
            {
                SetPropertyValue(ref _StationName, value, () => StationName);
            }
        }

        /// <summary>
        /// 通讯模式
        /// </summary>
        private int _CommTypeID = Cal2.Device.Communications.CommunicationMode.NA.ID;

        public int CommTypeID
        {
            get
            {
                return _CommTypeID;
            }
            set
            {
                // The visibility is worked out again only when the value actually changes, since
                // SetPropertyValue returns false otherwise.
                if (SetPropertyValue(ref _CommTypeID, value, () => CommTypeID))
                {
                    
                    // Reset to hidden first, so leaving Network mode hides the network settings
                    // again.
                    NetworkConfigVisibility = System.Windows.Visibility.Collapsed;
                    if (value == CommunicationMode.Network.ID)
                    {
                        NetworkConfigVisibility = System.Windows.Visibility.Visible;
                    }

                    // The check button shows only when both a mode and a known model are chosen;
                    // the model setter applies the same rule.
                    VerifyVisibility =
                    (value != CommunicationMode.NA.ID
                    && CommunicationDUTModel != MeteorologicalDeviceHelper.UnknownDevice) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }

        private string _IPAddress = "127.0.0.1";
        /// <summary>
        /// TCP通讯IP地址
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                SetPropertyValue(ref _IPAddress, value, () => IPAddress);
            }
        }

        private int _Port = 8000;
        /// <summary>
        /// TCP通讯端口号
        /// </summary>
        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                SetPropertyValue(ref _Port, value, () => Port);
            }    
        }
        /// <summary>
        /// 通讯设备型号PrimaryKey
        /// </summary>
        public string CommDUTModelID { get; set; }

        private Visibility _NetworkConfigVisibility = Visibility.Collapsed;
        /// <summary>
        /// 网络通信面板可见性
        /// </summary>
        [JsonIgnore]
        public System.Windows.Visibility NetworkConfigVisibility
        {
            get { return _NetworkConfigVisibility; }
            set
            {
                SetPropertyValue(ref _NetworkConfigVisibility, value, () => NetworkConfigVisibility);
            }
        }


        private Visibility _VerifyVisibility = Visibility.Collapsed;
        /// <summary>
        /// 校验按钮是否可见
        /// </summary>
        [JsonIgnore]
        public Visibility VerifyVisibility
        {
            get { return _VerifyVisibility; }
            set
            {
                SetPropertyValue(ref _VerifyVisibility, value, () => VerifyVisibility);
            }
        }

        private bool? _IsVerified;
        /// <summary>
        /// 是否校验通过
        /// </summary>
        [JsonIgnore]
        public bool? IsVerified
        {
            get { return _IsVerified; }
            set
            {
                SetPropertyValue(ref _IsVerified, value, () => IsVerified);
            }
        }

        private bool _IsVerifyCommandEnable = true;
        /// <summary>
        /// 是否能进行通信校验
        /// </summary>
        [JsonIgnore]
        public bool IsVerifyCommandEnable
        {
            get { return _IsVerifyCommandEnable; }
            set
            {
                SetPropertyValue(ref _IsVerifyCommandEnable, value, () => IsVerifyCommandEnable);
            }
        }


        /// <summary>
        /// 通讯设备型号
        /// </summary>
        [JsonIgnore]
        public CommunicableDUTDeviceInfo CommunicationDUTModel
        {
            get
            {
                // An empty key means the unknown device, so this getter never gives null for an
                // empty key.
                if (string.IsNullOrEmpty(CommDUTModelID))
                    return MeteorologicalDeviceHelper.UnknownDevice;
                else
                {
                    // The unknown device is added to the list so its own key also resolves; a key
                    // matching no device gives null.
                    List<CommunicableDUTDeviceInfo> allUUTpressureGaugeInfo = new List<CommunicableDUTDeviceInfo>();
                    allUUTpressureGaugeInfo.AddRange(MeteorologicalDeviceHelper.DigitalPressureGauge);//获取所有的数字压力计标准型号
                    allUUTpressureGaugeInfo.Add(MeteorologicalDeviceHelper.UnknownDevice);//添加未知型号
                    return allUUTpressureGaugeInfo.FirstOrDefault(i => i.PrimaryKey == CommDUTModelID);
                }
            }
            set
            {
                // Setting null empties the key but raises no change notification and leaves the
                // check button's visibility as it was.
                if (value == null)
                {
                    CommDUTModelID = string.Empty;
                }
                else
                {
                    CommDUTModelID = value.PrimaryKey;
                    this.RaisePropertyChanged("CommunicationDUTModel");

                    VerifyVisibility =
                      (CommTypeID != CommunicationMode.NA.ID
                      && value != MeteorologicalDeviceHelper.UnknownDevice) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }

            }
        }



        /// <summary>
        /// 克隆一个对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            DigitalPressureGaugeCommunicationConfig retConfig = new DigitalPressureGaugeCommunicationConfig();
            retConfig.StationName = this.StationName;
            // The mode is set before the model, so VerifyVisibility is worked out twice; the model
            // setter gives the final value.
            retConfig.CommTypeID = this.CommTypeID;
            retConfig.IPAddress = this.IPAddress;
            retConfig.Port = this.Port;
            retConfig.CommDUTModelID = this.CommDUTModelID;
            // This sets CommDUTModelID again through the setter to recompute VerifyVisibility; the
            // check result and enable flag are not copied.
            retConfig.CommunicationDUTModel = this.CommunicationDUTModel;
            return retConfig;
        }
    }
}
