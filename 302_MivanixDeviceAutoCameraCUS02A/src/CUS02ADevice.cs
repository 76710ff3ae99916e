/*
 * Exposes a networked camera recognizer through the solution-device, device, recognizer, tapper
 * and status interfaces, and reports one numeric reading together with its image.
 * InitializeCommunication builds socket settings, Open turns them into a CUS02ABase connection,
 * and StartRecognizer opens that connection and starts a background thread that polls preview
 * results about every 200 ms. The polling thread caches the latest value and image in fields and
 * updates the shared status object; ReadResult either samples that cache (preview) or queries the
 * device directly (analysis) and returns a median. Device queries in UpdateRecognizeResult and
 * several getters are serialized through _lock.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.CUS02A;

namespace Cal2.Device.AutoCamera.CUS02A
{
    [ConfigurableDevice("6750")]
    public class CUS02ADevice : IInstrumentRecognizer, ISolutionDevice, IDevice, IDisposable, IIntegratedTapper, IIgnoreAddStdInstrument, IAIRCommStatus,ISupportRecognizeType
    {
        
        /// <summary>
        /// Holds this instance typed as ISolutionDevice, so the class can call its own explicitly
        /// implemented members such as CommSettings, StartPostbackData and StopDataRecieve.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Latest image written by the polling thread. It stays null until the first response, and
        /// is set back to null after more than three consecutive misses or after an exception in
        /// the loop.
        /// </summary>
        private byte[] imageData;

        /// <summary>
        /// 辨识时取样到的图片，用于保存分析图
        /// </summary> 
        private byte[] anaylazeValueImageData;
     

        /// <summary>
        /// 追踪网络情况
        /// </summary>
        private Cal2.MetrologyBase.DataCollector networkQuality;

        public CUS02ADevice()
        {
            // Assigned here so that every explicit-interface call made through the field reaches
            // this same object.
            ISolutionDeviceInterface = this;
        }

        #region ISolutionDevice members
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "CUS02A";
            }
        }

        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        
        /// <summary>
        /// Takes _lock so the presence check cannot interleave with a polling request on the same
        /// connection.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return this.IsExist();
            }
        }

        /// <summary>
        /// Virtual so a derived device can change the check. It depends on Open having created the
        /// comm instance.
        /// </summary>
        protected virtual bool IsExist()
        {
            return _XmasCommInstance.IsExist();
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CUS02A");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        /// <summary>
        /// No error state is tracked, so this always reports false, and ErrorMsgList returns a new
        /// empty collection on every call.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// The device code is the serial number read from the connected device under _lock.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _XmasCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return String.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Initialization, keyboard locking, trouble clearing and reset perform no device action
        /// and always report success.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }
        //as read data(image, when) thread sleep time .
        int _SyncReceiveInterval = 10;
        /// <summary>
        /// Minimum pause in milliseconds between polls. The polling loop reads it on each pass, so
        /// a new value applies from the next iteration.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// Once asynchronous receive has been registered, nothing is started. Otherwise SyncRead
        /// starts the polling thread, and it does nothing if one already exists.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                }
                else
                {
                    SyncRead();
                }
            }
        }

        /// <summary>
        /// Aborts the polling thread and clears its field, so that a later StartPostbackData can
        /// create a fresh thread. Any exception is logged and not rethrown.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                try
                {
                    if (((IDevice)this).IsASyncReceived)
                    {
                    }
                    else
                    {
                        if (this.SyncDataUploadThread != null)
                        {
                            this.SyncDataUploadThread.Abort();
                            SyncDataUploadThread = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only Custom is listed as supported and default. InitializeCommunication acts only when
        /// the configuration's mode is Network, and for any other mode CommSettings is left
        /// unchanged.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.Custom };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.Custom; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException when the address or port
                // text is malformed. The connection itself is retried up to 4 times, each with a
                // 3000 ms connect timeout.
                var socketCommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                socketCommSettings.MaxConnectRetryCount = 4;
                socketCommSettings.SocketConnectTimeout = TimeSpan.FromMilliseconds(3000);
                ISolutionDeviceInterface.CommSettings = socketCommSettings;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only IInstrumentRecognizer is acknowledged. Every other type returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IInstrumentRecognizer))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region :::::::::::IDevice members:::::::::::::
        /// <summary>
        /// SetDeviceAddress ignores its argument, so DeviceAddress is always 1.
        /// </summary>
        private int _DeviceIndex = 1;
        /// <summary>
        /// ImageQuality is reset to MaxImageQuality each time the polling thread starts, and it is
        /// copied into the status on every poll.
        /// </summary>
        private int ImageQuality = 50;
        private int MaxImageQuality = 50;
        public int DeviceAddress
        {
            get { return _DeviceIndex; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return true;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }



        protected CUS02ABase _XmasCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _XmasCommInstance; }
        }

        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        /// <summary>
        /// Reports offline before the first Open, while no comm instance exists yet.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_XmasCommInstance == null)
                    return false;
                else
                    return _XmasCommInstance.Connected;
            }
        }

        /// <summary>
        /// Forwards straight to the comm instance, so this is usable only after Open.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return _XmasCommInstance.Enabled;
            }
            set
            {
                _XmasCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Throws when no settings exist. When an earlier connection is still connected, it is
        /// closed and then replaced by a new instance with RetryCount 2. Any exception during open
        /// sets resetAppStatus, is logged, and makes the call return false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (_XmasCommInstance != null && _XmasCommInstance.Connected)
                    _XmasCommInstance.Close();

                _XmasCommInstance = new CUS02ABase(ISolutionDeviceInterface.CommSettings) { RetryCount = 2 };
                return _XmasCommInstance.Open();
            }
            catch (Exception ex)
            {
                lock (lockResetTestStatus)
                {
                    resetAppStatus = true;
                }
                Cal2Logger.Instance.Debug(ex.Message + Environment.NewLine + ex.StackTrace);

                return false;
            }
        }

         void IDevice.OnBeforeClose() { }

         /// <summary>
         /// Stops the polling thread before closing, so the loop is not left issuing requests on
         /// the connection being closed.
         /// </summary>
         void IDevice.Close()
        {
         
            ISolutionDeviceInterface.StopDataRecieve();
            if (_XmasCommInstance != null)
            {
                _XmasCommInstance.Close();
            }
        }
        /// <summary>
        /// When set by RegisterAsyncReceivedHandler, StartPostbackData and StopDataRecieve skip the
        /// polling thread entirely.
        /// </summary>
        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            _IsASyncReceived = false;
        }
        #endregion Implementation of IDevice

        #region IDisposable members
        /// <summary>
        /// Disposing only closes the device. The object can be opened again afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDevice)this).Close();
        }
        #endregion

        /// <summary>
        /// Serializes device requests between the polling thread and the direct calls from readers.
        /// Field initializers run before the constructor, so its position in the class does not
        /// matter.
        /// </summary>
        private object _lock = new object();

        #region IInstrumentRecognizer 成员

        /// <summary>
        /// The recognizer always reports a single reading channel.
        /// </summary>
        int IInstrumentRecognizer.Count
        {
            get { return 1; }
        }

        public byte[] ShowingMapData
        {
            get { return imageData; }
        }

        public byte[] ValueMapData
        {
            get { return anaylazeValueImageData; }
        }

        /// <summary>
        /// True only while the polling thread exists and is still alive.
        /// </summary>
        public bool IsStartReading
        {
            get { return SyncDataUploadThread != null && SyncDataUploadThread.IsAlive; }
        }
        /// <summary>
        /// Target period of the polling loop in milliseconds. It also feeds the DataCollector,
        /// which is built with 0.8 × 200 = 160.
        /// </summary>
        private int fixedRefreshRate = 200;
        /// <summary>
        /// The return value of Open is not checked. The preview mode is set before polling starts,
        /// so the first poll already requests preview data.
        /// </summary>
        public void StartRecognizer()
        {
            ((IDevice)this).Open();
            readingMode = ReadingModeOfIntelligentRecognizer.Preview;
            ISolutionDeviceInterface.StartPostbackData();
        }

        /// <summary>
        /// Read by the polling thread on each pass. Value holds the latest preview reading and is
        /// NaN until a response arrives or after the cache is cleared.
        /// </summary>
        ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview;
        double value = double.NaN;
        /// <summary>
        /// 辨识数值
        /// </summary>
        /// <param name="readingMode"></param>
        /// <param name="collectCount"></param>
        /// <param name="setPoint">仅判别机有</param>
        /// <returns></returns>
        public double ReadValue(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1, double? setPoint = null)
        {
            // Returns only the numeric part of ReadResult. A missing reading comes back as NaN.
            return  ReadResult(readingMode,collectCount,setPoint).Value;
         
           
        }
        /// <summary>
        /// 获取辨识结果Valid检查手动测试结果
        /// </summary>
        /// <param name="readingMode"></param>
        /// <param name="collectCount"></param>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public RecognizeResult ReadResult(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1, double? setPoint = null)
        {
            // Analysis mode queries the device directly for result images. Every other mode
            // samples the cached preview value. Value and RawValue are the same number, and
            // StrValue is left empty.
            var retValue = readingMode == ReadingModeOfIntelligentRecognizer.Analysis ? ReadAnalysisData(collectCount, setPoint) : ReadPreviewValue(collectCount);
            return new RecognizeResult() { Value = retValue, RawValue = retValue, StrValue = String.Empty };
        }
        /// <summary>
        /// Published through IAIRCommStatus.AIRStatus. The polling thread changes its fields in
        /// place rather than replacing the object.
        /// </summary>
        Cal2.Device.Base.InstrumentRecognizer.AIRCommStatus _Status = new Cal2.Device.Base.InstrumentRecognizer.AIRCommStatus(false, false, 0);

        /// <summary>
        /// resetAppStatus is set under this lock in four cases: when Open fails, when a poll gets
        /// no response, when an exception occurs, and when an image arrives while none was cached.
        /// When the polling thread sees the flag set, it fetches its request delegate again.
        /// </summary>
        readonly object lockResetTestStatus = new object();
        bool resetAppStatus = false;

        /// <summary>
        /// With collectCount ≤ 1 it returns the cached value at once, possibly NaN. Otherwise it
        /// samples the cache every 200 ms, skips NaN, and stops at collectCount samples or after
        /// (collectCount+1)×200 ms. For example, collectCount 5 gives a 1200 ms budget. The samples
        /// come from the cache, so two of them may repeat a single poll's value.
        /// </summary>
        private double ReadPreviewValue(int collectCount)
        {
            if (collectCount > 1)
            {
                var data = new List<Double>();
                var timeout = TimeSpan.FromMilliseconds((collectCount + 1) * 200);
                var endTime = (DateTime.Now + timeout);
                while (DateTime.Now < endTime && data.Count < collectCount)
                {
                    if (!Double.IsNaN(value))
                    {
                        data.Add(value);
                    }
                    Thread.Sleep(200);
                }
                return GetMedianValue(data);
            }
            else
                return value;
        }

        /// <summary>
        /// Clears the previous analysis image, then requests ResultImage data while the connection
        /// is up. Only items that carry an image are kept. The budget is collectCount+9 seconds,
        /// for example 12 s for 3 samples. IsOpened(1) waits up to one second on each pass, and
        /// exceptions are logged while the loop continues.
        /// </summary>
        private double ReadAnalysisData(int collectCount, double? setPoint)
        {
            anaylazeValueImageData = null;
            var collectedData = new List<RecognizeResult>();
            var method = GetUpdateMenthod();
            var timeout = TimeSpan.FromSeconds(collectCount + 9);
            var endTime = DateTime.Now + timeout;
            while (DateTime.Now < endTime && collectedData.Count < collectCount)
            {
                try
                {
                    if (IsOpened(1))
                    {
                        var item = method(ReadingModeOfIntelligentRecognizer.Analysis, setPoint);
                        if (item != null && item.ImageData != null)
                        {
                            collectedData.Add(item);
                        }
                        Thread.Sleep(200);
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

            }

            // The median is taken by Value. When it is missing or NaN, the first kept item
            // supplies both the image and the value. With nothing kept, the result is NaN and the
            // analysis image stays null.
            var medianData = GetMedianValue(collectedData);
            double result;
            if (medianData != null && !Double.IsNaN(medianData.Value))
            {
                this.anaylazeValueImageData = medianData.ImageData;
                result = medianData.Value;
            }
            else
            {
                var firstResult = collectedData.FirstOrDefault(t => t.ImageData != null);
                if (firstResult != null)
                {
                    this.anaylazeValueImageData = firstResult.ImageData;
                    result = firstResult.Value;
                }
                else
                {
                    result = double.NaN;
                }
            }
            return result;
        }

        /// <summary>
        /// Sorts the caller's list in place and, for an even count, picks the lower of the two
        /// middle values. For 4 items the index is 2, giving element [1]; for 5 items the index is
        /// 3, giving element [2]. An empty list yields NaN. The count, the median and all values
        /// are logged.
        /// </summary>
        private double GetMedianValue(List<double> collectData)
        {
            var retValue = double.NaN;
            if (collectData?.Count > 1)
            {
                collectData.Sort();
                int index = 0;
                if (collectData.Count % 2 == 0)
                {
                    index = collectData.Count / 2;
                }
                else
                {
                    index = (collectData.Count + 1) / 2;
                }
                retValue = collectData[index - 1];
            }
            else if (collectData.Count == 1)
            {
                retValue = collectData[0];
            }
            Cal2Logger.Instance.Debug($"CollectData:Count:{collectData?.Count};Middle:{retValue};All:{String.Join(",", collectData)}");
            return retValue;
        }

        /// <summary>
        /// Same selection as the numeric version, but OrderBy produces a new sorted list, so the
        /// caller's order is left unchanged. An empty list yields null.
        /// </summary>
        private RecognizeResult GetMedianValue(List<RecognizeResult> collectData)
        {
            RecognizeResult retValue = null;
            if (collectData?.Count > 1)
            {
                var sortedData = collectData.OrderBy(t => t.Value).ToList();
                int index = 0;
                if (sortedData.Count % 2 == 0)
                {
                    index = sortedData.Count / 2;
                }
                else
                {
                    index = (sortedData.Count + 1) / 2;
                }
                retValue = sortedData[index - 1];
            }
            else if (collectData.Count == 1)
            {
                retValue = collectData[0];
            }
            Cal2Logger.Instance.Debug($"CollectData:Count:{collectData?.Count};Middle:{retValue};All:{String.Join(",", collectData)}");
            return retValue;
        }
        #endregion

        #region interface methods no use but must contains
        /// <summary>
        /// These members are required by the interfaces and have no effect. ClearObjectInfo always
        /// reports success.
        /// </summary>
        public void SaveCaptureImage(string folderPath)
        {

        }

        public void SetCameraParameter(AutoCameraParameter parameter)
        {
        }
  

        public void SetTargetObjectInfo(AutoReaderDutInfo dutInfo)
        {
        }

        public bool ClearObjectInfo()
        {
            return true;
        }

        #endregion

        #region private helper methods

        Thread SyncDataUploadThread = null;
        /// <summary>
        /// Creates the thread only when none is stored. The loop never exits on its own and ends
        /// only when StopDataRecieve aborts it.
        /// </summary>
        private void SyncRead()
        {
            if (SyncDataUploadThread == null)
            {
                SyncDataUploadThread = new Thread(() =>
                {
                    var method = GetUpdateMenthod();
                    var connectFailedCount = 0L;
                    ImageQuality = MaxImageQuality;
                    // Recreated on each thread start. It receives the round-trip time in
                    // milliseconds of every request.
                    networkQuality = new DataCollector(fixedRefreshRate * 0.8, 30, TimeSpan.FromSeconds(3), true);
                    Stopwatch recognizeSW = new Stopwatch();
                    while (true)
                    {
                        var sleepTime = _SyncReceiveInterval;
                        // The pause fills out the 200 ms period after the previous request, but
                        // never drops below _SyncReceiveInterval. A request that took 150 ms gives
                        // a 50 ms pause. One that took 195 ms computes 5, which is raised to the
                        // 10 ms minimum. One that took 300 ms computes a negative value and also
                        // gets 10 ms.
                        var expectedSleepTime = fixedRefreshRate - (int)recognizeSW.Elapsed.TotalMilliseconds;
                        if (expectedSleepTime > _SyncReceiveInterval)
                            sleepTime = expectedSleepTime;

                        Thread.Sleep(sleepTime);
                        // Restarted after the sleep, so the stopwatch measures only the device
                        // request. The finally block stops it, which keeps the elapsed time fixed
                        // for the next pacing calculation.
                        recognizeSW.Restart();
                        try
                        {
                            _Status.IsOpen = _XmasCommInstance.Connected;
                            _Status.ImageQuality = ImageQuality;
                            var result = method(this.readingMode, null);
                            recognizeSW.Stop();
                            _Status.ImageElapsedTime = recognizeSW.ElapsedMilliseconds;
                            networkQuality.Add(recognizeSW.ElapsedMilliseconds);
                            _Status.HasResponse = result.HasResponse;
                            if (_Status.HasResponse)
                            {
                                // An image arriving while none was cached, at start or after the
                                // cache was cleared, marks the status for reset.
                                if (imageData == null && result.ImageData != null)
                                {
                                    lock (lockResetTestStatus)
                                    {
                                        resetAppStatus = true;
                                    }
                                }
                                imageData = result.ImageData;
                                value = result.Value;
                                connectFailedCount = 0;
                                // The delegate is fetched again while the flag is set.
                                // GetUpdateMenthod always returns a delegate to the same method.
                                if (resetAppStatus)
                                {
                                    method = GetUpdateMenthod();
                                }
                            }
                            else
                            {
                                lock (lockResetTestStatus)
                                {
                                    resetAppStatus = true;
                                }
                                // A fourth consecutive miss clears the cached value and image, so
                                // readers get NaN instead of a stale reading. The counter then
                                // starts over, and each miss adds a 50 ms pause.
                                connectFailedCount++;
                                if (connectFailedCount > 3)
                                {
                                    //port is close reset status
                                    value = double.NaN;
                                    imageData = null;
                                    connectFailedCount = 0;
                                }
                                Thread.Sleep(50);

                            }

                            Cal2Logger.Instance.Debug(DateTime.Now.ToString("HH:mm:ss.fff") + " =  " + value);
                        }
                        catch (Exception ex)
                        {
                            // On any exception the cache is cleared, the status is marked as
                            // having no response, and the loop waits 200 ms before the next pass.
                            value = double.NaN;
                            imageData = null;
                            connectFailedCount = 0;
                            _Status.IsOpen = _XmasCommInstance.Connected;
                            _Status.ImageElapsedTime = recognizeSW.ElapsedMilliseconds;
                            _Status.HasResponse = false;
                            lock (lockResetTestStatus)
                            {
                                resetAppStatus = true;
                            }
                            Thread.Sleep(200);
                            Cal2Logger.Instance.Debug(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                        finally
                        {
                            recognizeSW.Stop();
                        }
                    }
                });
                SyncDataUploadThread.IsBackground = true;
                SyncDataUploadThread.Name = GetType().Name + "Thread";
                SyncDataUploadThread.Start();
            }
        }

        /// <summary>
        /// Returns a delegate bound to UpdateRecognizeResult for this instance.
        /// </summary>
        private Func<ReadingModeOfIntelligentRecognizer, double?, RecognizeResult> GetUpdateMenthod()
        {
            return UpdateRecognizeResult;
        }


        /// <summary>
        /// Holds _lock only for the device request. Preview mode requests Preview data and Analysis
        /// mode requests ResultImage data. HasResponse is true only when the reply is correct and
        /// carries a result; in that case the value and image are copied and DutInfo is a new empty
        /// object. Otherwise Value stays NaN.
        /// </summary>
        RecognizeResult UpdateRecognizeResult(ReadingModeOfIntelligentRecognizer readingModeOfIntelligentRecognizer, double? setPoint = null)
        {
            iResponse<AnalysisData> analysisData = null;
            lock (_lock)
            {
                if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Preview)
                {
                    analysisData = _XmasCommInstance.GetAnalysisData(ImageDataType.Preview);

                }
                else if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Analysis)
                {
                    analysisData = _XmasCommInstance.GetAnalysisData(ImageDataType.ResultImage);
                }
            }
            var result = new RecognizeResult()
            {
                HasResponse = analysisData.IsCorrect && analysisData.Result != null,
                Value = double.NaN
            };
            if (result.HasResponse)
            {
                result.Value = analysisData.Result.Value;
                result.ImageData = analysisData.Result.ImageData;
                result.DutInfo = new AutoReaderDutInfo();
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Waits up to 3 s for a connection before sending the knock. After a reply it sleeps
        /// tapCount×(tapIntervals−1)+200 ms before returning, for example 3×99+200 = 497 ms for 3
        /// taps at interval 100. No connection, no reply or any exception returns false.
        /// </summary>
        bool IIntegratedTapper.Tap(int tapCount, int tapIntervals, int tapStrength)
        {
            try
            {
                if (this.IsOpened(3))
                {
                    var ret = _XmasCommInstance.SetKnock(tapCount, tapIntervals, tapStrength);
                    if (ret != null)
                    {
                        Thread.Sleep(tapCount * (tapIntervals - 1) + 200);
                        return ret.IsCorrect;
                    }
                    else
                        return false;
                }
            }
            catch { }
            return false;
        }


        AIRCommStatus IAIRCommStatus.AIRStatus
        {
            get { return _Status; }
        }

        /// <summary>
        /// Returns at once when already connected. Otherwise it rechecks every interval
        /// milliseconds until the connection is up or waitTime seconds have passed. A missing comm
        /// instance counts as not connected.
        /// </summary>
        private bool IsOpened(int waitTime = 3, int interval = 200)
        {

            var isOpen = _XmasCommInstance?.Connected ?? false;
            var timeout = DateTime.Now + TimeSpan.FromSeconds(waitTime);
            while (!isOpen && DateTime.Now <= timeout)
            {
                Thread.Sleep(interval);
                isOpen = _XmasCommInstance?.Connected ?? false;
            }
            return isOpen;
        }

        List<MeterType> _SupportTypes=null;

        /// <summary>
        /// Builds a new list holding only Number on every read and stores it in the field.
        /// </summary>
        List<MeterType> ISupportRecognizeType.SupportTypes
        {
            get
            {
                _SupportTypes = new List<MeterType> { MeterType.Number };
                return _SupportTypes;
            }
        }
    }
}
