/*
 * Holds one station's communication settings for a digital barometer and works out which settings
 * panel is shown and whether the verify button is shown. The device model is stored only as the
 * key CommDUTModelID, and CommunicationDUTModel looks that key up in MeteorologicalDeviceHelper's
 * lists on each read. The verify button's visibility depends on both the communication type and
 * the model. The CommTypeID setter and a non-null CommunicationDUTModel assignment both recompute
 * it, so whichever runs last decides. Visibility, verification and model-object properties carry
 * JsonIgnore, and Clone copies only the other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Device.Communications;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Domain
{
    public class DigitalBarometerCommunicationConfig : SimpleViewModel, ICloneable
    {
        private string _StationName;
        /// <summary>
        /// Starts at NA, which matches the collapsed panel and verify defaults below.
        /// </summary>
        private int _CommTypeID = CommunicationMode.NA.ID;
        private string _IPAddress = "127.0.0.1";
        private int _Port = 8000;
        private string _SerialPort;
        private SerialPortConfig _SerialPortConfig;
        private Visibility _NetworkConfigVisibility = Visibility.Collapsed;
        private Visibility _SerialPortConfigVisibility = Visibility.Collapsed;
        private Visibility _VerifyVisibility = Visibility.Collapsed;
        private bool? _IsVerified = null;
        private bool _IsVerifyCommandEnable = true;

        public DigitalBarometerCommunicationConfig()
        {
            SerialPortConfig = new SerialPortConfig();
        }



        public object Clone()
        {
            DigitalBarometerCommunicationConfig Result = new DigitalBarometerCommunicationConfig();
            Result.StationName = this.StationName;
            // Assigned while the copy's CommDUTModelID is still null, so this setter sees
            // UnknownDevice and collapses the verify button; the model assignment below recomputes
            // it. Example: a Network source with a known model ends with the network panel and the
            // verify button Visible.
            Result.CommTypeID = this.CommTypeID;
            Result.IPAddress = this.IPAddress;
            Result.Port = this.Port;
            Result.SerialPort = this.SerialPort;
            Result.SerialPortConfig = this.SerialPortConfig;
            Result.CommDUTModelID = this.CommDUTModelID;
            // If the source's key matches no device, the getter returns null, and this assignment
            // empties the CommDUTModelID copied just above.
            Result.CommunicationDUTModel = this.CommunicationDUTModel;

            return Result;
        }

        public string StationName
        {
            get { return _StationName; }
            set
            {
                SetPropertyValue(ref _StationName, value, () => this.StationName);
            }
        }

        public int CommTypeID
        {
            get { return _CommTypeID; }
            set
            {
                // Panels and the verify button are recomputed only when SetPropertyValue returns
                // true.
                if (SetPropertyValue(ref _CommTypeID, value, () => this.CommTypeID))
                {
                    // hide all
                    NetworkConfigVisibility = Visibility.Collapsed;
                    SerialPortConfigVisibility = Visibility.Collapsed;

                    // show according to communication type
                    if (value == CommunicationMode.Network.ID)
                    {
                        NetworkConfigVisibility = Visibility.Visible;
                    }
                    if (value == CommunicationMode.SerialPort.ID)
                    {
                        SerialPortConfigVisibility = Visibility.Visible;
                    }

                    // 改變驗證按鈕的顯示
                    VerifyVisibility = (value == CommunicationMode.NA.ID || this.CommunicationDUTModel == MeteorologicalDeviceHelper.UnknownDevice) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                SetPropertyValue(ref _IPAddress, value, () => this.IPAddress);
            }
        }

        public int Port
        {
            get { return _Port; }
            set
            {
                SetPropertyValue(ref _Port, value, () => this.Port);
            }
        }

        public string SerialPort
        {
            get { return _SerialPort; }
            set
            {
                SetPropertyValue(ref _SerialPort, value, () => this.SerialPort);
            }
        }

        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set
            {
                SetPropertyValue(ref _SerialPortConfig, value, () => this.SerialPortConfig);
            }
        }

        /// <summary>
        /// Auto-property without notification; assigning it directly neither updates
        /// VerifyVisibility nor notifies CommunicationDUTModel bindings.
        /// </summary>
        public string CommDUTModelID
        {
            get;
            set;
        }

        [JsonIgnore()]
        public Visibility NetworkConfigVisibility
        {
            get { return _NetworkConfigVisibility; }
            set
            {
                SetPropertyValue(ref _NetworkConfigVisibility, value, () => this.NetworkConfigVisibility);
            }
        }

        [JsonIgnore()]
        public Visibility SerialPortConfigVisibility
        {
            get { return _SerialPortConfigVisibility; }
            set
            {
                SetPropertyValue(ref _SerialPortConfigVisibility, value, () => this.SerialPortConfigVisibility);
            }
        }

        [JsonIgnore()]
        public Visibility VerifyVisibility
        {
            get { return _VerifyVisibility; }
            set
            {
                SetPropertyValue(ref _VerifyVisibility, value, () => this.VerifyVisibility);
            }
        }

        [JsonIgnore()]
        public bool? IsVerified
        {
            get { return _IsVerified; }
            set
            {
                SetPropertyValue(ref _IsVerified, value, () => this.IsVerified);
            }
        }

        [JsonIgnore()]
        public bool IsVerifyCommandEnable
        {
            get { return _IsVerifyCommandEnable; }
            set
            {
                SetPropertyValue(ref _IsVerifyCommandEnable, value, () => this.IsVerifyCommandEnable);
            }
        }

        [JsonIgnore()]
        public CommunicableDUTDeviceInfo CommunicationDUTModel
        {
            get
            {
                // A null or empty key maps to UnknownDevice without a search.
                if (string.IsNullOrEmpty(CommDUTModelID)) return MeteorologicalDeviceHelper.UnknownDevice;
                // The list is rebuilt on each read: standard devices, then work devices, then
                // UnknownDevice. The first PrimaryKey equal to the key wins, and a key found in
                // none of them yields null.
                List<CommunicableDUTDeviceInfo> list = new List<CommunicableDUTDeviceInfo>();
                list.AddRange(MeteorologicalDeviceHelper.StandardDigitalBarometer);
                list.AddRange(MeteorologicalDeviceHelper.WorkDigitalBarometer);
                list.Add(MeteorologicalDeviceHelper.UnknownDevice);

                return (from i in list
                        where (i.PrimaryKey == CommDUTModelID)
                        select i).FirstOrDefault();
            }
            set
            {
                // A null model empties the key, so later reads return UnknownDevice, but this
                // branch raises no notification and leaves VerifyVisibility as it was.
                if (value == null)
                {
                    CommDUTModelID = string.Empty;
                }
                else
                {
                    // Takes the key from the model and notifies. It then shows the verify button
                    // only when a mode other than NA is set and the model is not UnknownDevice,
                    // the same rule the CommTypeID setter uses.
                    CommDUTModelID = value.PrimaryKey;
                    // Raised by name because the value lives in CommDUTModelID rather than a field
                    // of its own.
                    this.RaisePropertyChanged("CommunicationDUTModel");

                    // 改變驗證按鈕的顯示
                    VerifyVisibility = (CommTypeID == CommunicationMode.NA.ID || value == MeteorologicalDeviceHelper.UnknownDevice) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }
    }
}
