/*
 * Implements INetworkEnvironmentDevice over an HTTP platform instead of a device link, so many
 * communication members are empty or return fixed values. The real work is getting a token and the
 * latest reading. Open trades PlatformKey for a token at the Token endpoint and keeps it until the
 * key is assigned again. GetLastDataBySN or GetLastDataByPoint then send the key and token as
 * headers and return the reading only if it is recent enough. UsingDevice and UsingPoint exclude
 * each other, and IsExist picks the endpoint from whichever one is set. Every request goes through
 * HttpGetRequest, and the localized status is left in lastMessage for GetLastMessage.
 */
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Environment;
using Cal2.Device.NetworkEnvironmentDevicePlatform.Data;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Selbera.Comm.Core;

namespace Cal2.Device.NetworkEnvironmentDevicePlatform
{
    public partial class NetworkDeviceBase : INetworkEnvironmentDevice
    {
        #region Fields
        /// <summary>
        /// Localized text of the latest outcome from Open or a data fetch; it stays null until one
        /// of them sets it, and Open leaves it unchanged when it reuses a cached token.
        /// </summary>
        private string lastMessage;
        /// <summary>
        /// Set by the PlatformKey setter and cleared only after a token request succeeds, so Open
        /// asks for a new token even while an old one is cached.
        /// </summary>
        private bool isKeyChanged = false;  
        /// <summary>
        /// Empty until Open succeeds; after that it is sent as the exto header with every data
        /// request.
        /// </summary>
        private string _PlatformToken = string.Empty;
        private string _PlatformUrl = string.Empty;
        private string _PlatformKey = string.Empty;
        private string _UsingDevice = string.Empty;
        private string _UsingPoint = string.Empty;
        private DateTime? _DataUtcDateTime = null;
        private int? _CollectionInterval = null;

        #endregion
        #region Property
        public string PlatformToken
        {
            get
            {
                return _PlatformToken;
            }
        }
        public string PlatformUrl
        {
            get
            {
                return _PlatformUrl;
            }
            set
            {
                _PlatformUrl = value;
            }
        }
        /// <summary>
        /// Assigning any value, even the current one, marks the cached token stale for the next
        /// Open.
        /// </summary>
        public string PlatformKey
        {
            get
            {
                return _PlatformKey;
            }
            set
            {
                _PlatformKey = value;
                isKeyChanged = true;
            }
        }
        /// <summary>
        /// Choosing a serial clears the point code, so the setters never leave both selectors
        /// non-empty and IsExist takes the serial path.
        /// </summary>
        public string UsingDevice
        {
            get
            {
                return _UsingDevice;
            }
            set
            {
                _UsingDevice = value;
                _UsingPoint = string.Empty;
            }
        }
        /// <summary>
        /// Setting a point code clears the serial, so IsExist switches to GetLastDataByPoint and
        /// GetDeviceCode returns an empty string.
        /// </summary>
        public string UsingPoint
        {
            get
            {
                return _UsingPoint;
            }
            set
            {
                _UsingPoint = value;
                _UsingDevice = string.Empty;
            }
        }

        /// <summary>
        /// Holds the reading's timestamp after the fetch methods convert it to local time; it is
        /// null if the last successful reply had none.
        /// </summary>
        public DateTime? DataUtcDateTime
        {
            get
            {
                return _DataUtcDateTime;
            }
        }
        /// <summary>
        /// Interval from the last successful reply, divided by 1000 and never less than 1.
        /// </summary>
        public int? CollectionInterval
        {
            get
            {
                return _CollectionInterval;
            }
        }


        /// <summary>
        /// Reports the protected flag, which stays false unless a derived class sets it.
        /// </summary>
        public bool IsSupportMeasurementPoint
        {
            get
            {
                return _IsSupportMeasurementPoint;
            }
        }

        #endregion
        #region Method
        public string GetLastMessage()
        {
            return lastMessage;
        }
        #endregion

    }
    public partial class NetworkDeviceBase : INetworkEnvironmentDevice
    {
        protected bool _IsSupportMeasurementPoint = false;
        /// <summary>
        /// Returned by DeviceID; this class never assigns it, so it stays empty unless a derived
        /// class does.
        /// </summary>
        protected string _DeviceID = string.Empty;



        #region Constructors (1) 

        public NetworkDeviceBase()
        {
            
        }

        #endregion Constructors 

        #region Properties (20) 

        /// <summary>
        /// No device object stands behind this class, so the instance is null and the address is
        /// fixed at 0xFF.
        /// </summary>
        public Selbera.Comm.Devices.BaseDevice DeviceCommInstance =>  null;

        /// <summary>
        /// Only stored here; requests are built from PlatformUrl, not from these settings.
        /// </summary>
        public Selbera.Comm.Core.CommSettings CommSettings
        {
            get =>  _CommSettings;
            set => _CommSettings = value;
        }

        public int DeviceAddress => 0xFF;

        public bool SupportDeviceAddress =>  false;
        /// <summary>
        /// get device online state
        /// </summary>
        public bool Online =>  false;
        public bool Enabled { get; set; }

        public bool IsHandlingAsyncMessage =>  false;
        public bool IsASyncReceived =>  false;
        public bool SupportConfigUsbLocation =>  false;

        #endregion Properties 

        #region Methods (14)
        private Selbera.Comm.Core.CommSettings _CommSettings;
        #region Selbera interface method
        public void SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// Returns true only when the URL and key are set and either a token is cached with the key
        /// unchanged, or the Token endpoint answers code "0" with non-empty content. Here the key
        /// travels in the query string, while the data calls send it as a header.
        /// </summary>
        public bool Open()
        {
            bool result = false;
            if (!string.IsNullOrEmpty(_PlatformUrl) && !string.IsNullOrEmpty(_PlatformKey))
            {
                // A cached token is reused without a request unless PlatformKey has been assigned
                // since the last successful fetch.
                if (string.IsNullOrEmpty(_PlatformToken)||isKeyChanged)
                {
                    var rmtk = HttpGetRequest<ResponseMessage<string>>(_PlatformUrl + "/api/ExternalPlatforms/Token?key=" + _PlatformKey);
                    if (rmtk != null)
                    {
                        lastMessage = rmtk.GetResponseMessage();
                        // A success code with empty content still returns false and leaves the
                        // token and the changed-key flag as they were.
                        if (rmtk.IsSuccess && !string.IsNullOrEmpty(rmtk.Content))
                        {
                            _PlatformToken = rmtk.Content;
                            isKeyChanged = false;
                            result = true;
                        }

                    }
                    else
                    {
                        // A null reply means HttpGetRequest failed, hit a non-success status or
                        // got JSON it could not parse into a reply.
                        lastMessage = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_SERVER_ERROR");
                    }
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }


        public void OnBeforeClose()
        {
          
        }

        /// <summary>
        /// The token stays cached, so a later Open returns true without a request as long as the
        /// key is unchanged.
        /// </summary>
        public void Close()
        {

        } 

        public void RegisterAsyncReceivedHandler()
        {
            
        }

        public void UnRegisiterAsyncReceivedHandler()
        {

        } 
        #region IDisposable interface

        public void Dispose()
        {

        }

        #endregion
        #endregion
        
        #region Selbera extend method
        /// <summary>
        /// meas device id
        /// </summary>
        public string DeviceID
        {
            get => _DeviceID;
        }

        /// <summary>
        /// device measure interval, default is 2s,.
        /// </summary>
        public virtual int GetDelayInterval() => 2;

        /// <summary>
        /// Uses the serial endpoint when UsingDevice is non-empty, otherwise the point endpoint. On
        /// a failed or stale fetch the methods return an empty result, not null, so its Data is
        /// null and the check gives false. Any exception is logged and treated as absence.
        /// </summary>
        public bool IsExist()
        {
            try
            {
                EnviromentResult result = null;
                if (!string.IsNullOrEmpty(UsingDevice))
                {
                    result = GetLastDataBySN();
                }
                else
                {
                    result = GetLastDataByPoint();
                }
                // Data?.Count is a nullable int, and comparing null with > gives false, so a
                // missing list counts as no data.
                return (result?.Data?.Count > 0);
            }
            catch (Exception err)
            {
                
                Cal2Logger.Instance.Exception(err);
            }
            return false;
        } 
        /// <summary>
        /// Returns only the serial; when a point is selected this is empty because the UsingPoint
        /// setter cleared it.
        /// </summary>
        public string GetDeviceCode()
        {
            return UsingDevice;
        }
        #endregion
        #endregion
    }
    public partial class NetworkDeviceBase
    {
        /// <summary>
        /// The configuration is ignored; the connection is defined only by PlatformUrl, PlatformKey
        /// and the token from Open.
        /// </summary>
        public void InitializeCommunication(CommunicationConfiguration config)
        {
        }


        /// <summary>
        /// Needs the URL, key, token and serial to be set, so Open must have succeeded first.
        /// Otherwise it returns an empty EnviromentResult without a request and leaves lastMessage
        /// untouched.
        /// </summary>
        protected EnviromentResult GetLastDataBySN()
        {
            EnviromentResult result = new EnviromentResult();
            if (!string.IsNullOrEmpty(_PlatformUrl)
            && !string.IsNullOrEmpty(_PlatformKey)
            && !string.IsNullOrEmpty(_PlatformToken)
            && !string.IsNullOrEmpty(_UsingDevice))
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("key", _PlatformKey);
                headers.Add("exto", _PlatformToken);
                var rmtk = HttpGetRequest<ResponseMessage<EnviromentResult>>(_PlatformUrl + "/api/ExternalPlatforms/lastDataBySN?sn=" + _UsingDevice, headers);
                if (rmtk != null)
                {
                    lastMessage = rmtk.GetResponseMessage();
                    if (rmtk.IsSuccess)
                    {
                        // Integer division truncates and the floor is 1: 500 gives 1, 1500 gives 1
                        // and 5000 gives 5.
                        if (rmtk.Content.CollectionInterval < 1000)
                            _CollectionInterval = 1;
                        else
                            _CollectionInterval = (int)(rmtk.Content.CollectionInterval / 1000);
                        // A value whose kind is UTC or unspecified is turned into local time so it
                        // can be compared with DateTime.Now below.
                        if (rmtk.Content.UtcDateTime != null)
                        {
                            _DataUtcDateTime = rmtk.Content.UtcDateTime.Value.ToLocalTime();
                        }
                        else
                        {
                            _DataUtcDateTime = null;
                        }
                        // Both fields are updated before the freshness test, so they describe the
                        // latest reply even when it is rejected. _CollectionInterval is always set
                        // by this point, so a missing timestamp alone leads to an empty result
                        // with the success text still in lastMessage.
                        if (_DataUtcDateTime != null && _CollectionInterval != null)
                        {
                            // Fresh means no older than the larger of 60 seconds and
                            // GetDelayInterval() times the interval. With the default 2 and a raw
                            // interval of 5000, the limit is max(60, 10) = 60 s; with 60000 it is
                            // max(60, 120) = 120 s. A timestamp ahead of the clock has a negative
                            // age and passes.
                            if ((DateTime.Now - _DataUtcDateTime.Value).TotalSeconds <= Math.Max(60, GetDelayInterval() * _CollectionInterval.Value))
                            {
                                result = rmtk.Content;
                            }
                            else
                            {
                                lastMessage = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_DEVICE_OFFLINE");
                            }
                        }
                    }
                }
                else
                {
                    lastMessage = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_SERVER_ERROR");
                }
            }
            return result;
        }
        /// <summary>
        /// Same flow, staleness rule and field updates as GetLastDataBySN, but it is gated on
        /// UsingPoint and queries the LastDataByPoint endpoint with pointCode.
        /// </summary>
        protected EnviromentResult GetLastDataByPoint()
        {
            EnviromentResult result = new EnviromentResult();
            if (!string.IsNullOrEmpty(_PlatformUrl)
            && !string.IsNullOrEmpty(_PlatformKey)
            && !string.IsNullOrEmpty(_PlatformToken)
            && !string.IsNullOrEmpty(_UsingPoint))
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("key", _PlatformKey);
                headers.Add("exto", _PlatformToken);
                var rmtk = HttpGetRequest<ResponseMessage<EnviromentResult>>(_PlatformUrl + "/api/ExternalPlatforms/LastDataByPoint?pointCode=" + _UsingPoint, headers);
                if (rmtk != null)
                {
                    lastMessage = rmtk.GetResponseMessage();
                    if (rmtk.IsSuccess)
                    {
                        if (rmtk.Content.CollectionInterval < 1000)
                            _CollectionInterval = 1;
                        else
                            _CollectionInterval = (int)(rmtk.Content.CollectionInterval / 1000);
                        if (rmtk.Content.UtcDateTime != null)
                        {
                            _DataUtcDateTime = rmtk.Content.UtcDateTime.Value.ToLocalTime();
                        }
                        else
                        {
                            _DataUtcDateTime = null;
                        }
                        if (_DataUtcDateTime != null && _CollectionInterval != null)
                        {
                            if ((DateTime.Now - _DataUtcDateTime.Value).TotalSeconds <= Math.Max(60, GetDelayInterval() * _CollectionInterval.Value))
                            {
                                result = rmtk.Content;
                            }
                            else
                            {
                                lastMessage = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_DEVICE_OFFLINE");
                            }
                        }
                    }
                }
                else
                {
                    lastMessage = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_MESSAGE_SERVER_ERROR");
                }
            }
            return result;
        }
        /// <summary>
        /// Makes a blocking GET with a new HttpClient for each call and deserializes the body into
        /// T. An empty URL, a transport error, a non-success status, invalid JSON or a JSON null
        /// all end in default(T), which is null for the reply types used here. Exceptions are
        /// logged, not thrown.
        /// </summary>
        private T HttpGetRequest<T>(string url, Dictionary<string, string> headers = null)
        {
            if (!string.IsNullOrEmpty(url))
            {
                using (HttpClient client = new HttpClient())
                {
                    try
                    {
                        if (headers?.Count > 0)
                        {
                            foreach (var item in headers)
                            {
                                // Headers go into the client's defaults, which affect only this
                                // request because each call owns its client.
                                client.DefaultRequestHeaders.Add(item.Key, item.Value);
                            }
                        }
                        //必须在调用 HttpResponseMessage  之前设置—请求头信息client.DefaultRequestHeaders 
                        var response = client.GetAsync(url).Result;
                        // A non-2xx status throws here and is caught below, so callers cannot tell
                        // it apart from a network error.
                        response.EnsureSuccessStatusCode();

                        var context = response.Content.ReadAsStringAsync().Result;
                        T result = JsonConvert.DeserializeObject<T>(context);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
            return default(T);
        }
    }
}
